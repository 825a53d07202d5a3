using System.Linq;
using UnityEngine;

/// <summary>Room-wide RPCs (chat), the game-begun flag and the flag that ends every bullet in flight.</summary>
public class NetworkObjectManager : Photon.MonoBehaviour
{
    public static NetworkObjectManager instance;

    public bool GameHasBegun;
    public bool destroyAllBulletsOnUpdate;

    void Awake()
    {
        instance = this;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        photonView.RPC(methodName, target, parameters);
    }

    /// <summary>Chat line from the player owning ownerId: own team in the allies colour, others in the enemy colour.</summary>
    [PunRPC]
    void OnGetChatMessage(string message, int ownerId)
    {
        var sender = SingletonObject<NetworkManager>.Instance.Players.FirstOrDefault(p => !p.isBot() && p.photonView.ownerId == ownerId);
        if (sender == null)
        {
            return;
        }
        var local = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        Color color = sender.Team == local.Team ? HudManager.Instance.alliesColor : HudManager.Instance.enemyColor;
        ChatController.Instance.ShowChatMessage(sender.NickName + ": " + message, color);
        if (ChatController.Instance.MessageSound != null)
        {
            SingletonObject<SoundManager>.Instance.PlayOneSound(ChatController.Instance.MessageSound);
        }
    }
}
