using UnityEngine;

/// <summary>
/// Reconnect state of the network client; battle logic pauses while a reconnect runs. When the connection
/// drops in a battle it counts the disconnect and rejoins the room, and once the own ship is back the marked values of the own objects are restored.
/// </summary>
public class PhotonReconnector : MonoBehaviour
{
    public static bool IsTryingToReconnect;

    void OnConnectionFail(DisconnectCause cause)
    {
        IsTryingToReconnect = true;
        SingletonObject<PlayerInfo>.Instance.DisconnectCount++;
        PhotonNetwork.ReconnectAndRejoin();
    }

    void Update()
    {
        var player = SingletonObject<NetworkManager>.Instance.LocalPlayer;
        if (IsTryingToReconnect && PhotonNetwork.inRoom && player != null && player.isLife)
        {
            SingletonObject<RecoveryManager>.Instance.RecoveryClasses();
            IsTryingToReconnect = false;
        }
    }
}
