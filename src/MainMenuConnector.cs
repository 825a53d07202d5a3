using System;

/// <summary>Connects the menu to the game server under the player's name when an action needs it, then runs the action.</summary>
public class MainMenuConnector : SingletonObject<MainMenuConnector>
{
    private Action pendingAction;

    public void JoinPhotonAndExecute(Action action)
    {
        PhotonNetwork.player.NickName = SingletonObject<PlayerInfo>.Instance.PlayerName;
        if (PhotonNetwork.connectedAndReady)
        {
            action();
            return;
        }
        pendingAction = action;
        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            PhotonNetwork.ConnectUsingSettings(SingletonDontDestroy<Constants>.Instance.photonVersion);
    }

    void Update()
    {
        if (pendingAction != null && PhotonNetwork.connectedAndReady)
        {
            var action = pendingAction;
            pendingAction = null;
            action();
        }
    }
}
