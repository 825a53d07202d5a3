using UnityEngine;

/// <summary>Friend invite rewards; the count of rewards received is kept in PlayerPrefs.</summary>
public class FriendInvitePackageWindowLogic : MonoBehaviour
{
    public static int FriendCodeRewardReceived
    {
        get { return PlayerPrefs.GetInt("friendCodeRewardReceived", 0); }
        set { PlayerPrefs.SetInt("friendCodeRewardReceived", value); }
    }
}
