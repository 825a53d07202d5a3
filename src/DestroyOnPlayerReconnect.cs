using UnityEngine;

/// <summary>Wreck of a player who left: kept until the same player (device id, else nickname) joins again.</summary>
public class DestroyOnPlayerReconnect : MonoBehaviour
{
    public string playerNickname;
    public string playerDeviceID;

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        string deviceId = player.GetPropertyDef("player.id", string.Empty) as string;
        if (string.IsNullOrEmpty(playerDeviceID) ? player.NickName == playerNickname : deviceId == playerDeviceID)
        {
            Destroy(gameObject);
        }
    }
}
