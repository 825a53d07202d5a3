using UnityEngine;

/// <summary>
/// The player's way into a battle: the tier the player plays at, and once a room is joined, its map
/// is loaded.
/// </summary>
public class Matchmaking : SingletonObject<Matchmaking>
{
    public TopPanelViewer topPanelViewer;

    /// <summary>Set for a match without real matchmaking, such as the tutorial.</summary>
    public bool TestMode;

    public bool MatchmakingIsProgress { get; protected set; }

    /// <summary>The tier of the current ship.</summary>
    public int PlayerTier
    {
        get { return SingletonObject<InventoryManager>.Instance.GetCurrentShip().tier; }
    }

    public void CancelMatchmaking()
    {
        MatchmakingIsProgress = false;
        if (PhotonNetwork.inRoom) PhotonNetwork.LeaveRoom();
    }

    void OnJoinedRoom()
    {
        MatchmakingIsProgress = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene((string)PhotonNetwork.room.CustomProperties[ServerGameSettings.MapKey]);
    }
}
