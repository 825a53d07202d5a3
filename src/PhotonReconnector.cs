/// <summary>Reconnect state of the network client; battle logic pauses while a reconnect runs.</summary>
public class PhotonReconnector
{
    public static bool IsTryingToReconnect;
}
