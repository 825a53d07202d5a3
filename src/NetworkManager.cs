using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Players in the battle room, the local one among them, and the room's game mode.</summary>
public class NetworkManager : SingletonObject<NetworkManager>
{
    public List<BaseNetworkPlayer> Players = new List<BaseNetworkPlayer>();
    public BaseNetworkPlayer LocalPlayer;
    public GameModeEnum CurrentMode = GameModeEnum.TeamDeathmatch;
    /// <summary>Local player object made on Start when the scene holds none (its ship is spawned later).</summary>
    public GameObject playerPrefab;

    protected override void Awake()
    {
        base.Awake();
        // The room created by the menus carries the mode; without a room the inspector value stays.
        if (PhotonNetwork.room != null)
        {
            CurrentMode = (GameModeEnum)PhotonNetwork.room.CustomProperties.GetValue<int>(ServerGameSettings.ModeKey, (int)CurrentMode);
        }
    }

    void Start()
    {
        if (playerPrefab != null && LocalPlayer == null)
        {
            // Made by hand, so its view gets an id owned by the local player, as PUN hands out.
            Instantiate(playerPrefab).GetComponent<PhotonView>().viewID = PhotonNetwork.AllocateViewID();
        }
    }

    /// <summary>A rejoin after a lost connection makes the local player again.</summary>
    void OnJoinedRoom()
    {
        Start();
    }

    public BaseNetworkPlayer GetPlayerFromPhoton(PhotonPlayer player)
    {
        return Players.FirstOrDefault(p => !p.isBot() && p.photonView.ownerId == player.ID);
    }

    public BaseNetworkPlayer GetPlayerByViewId(int viewId)
    {
        return Players.FirstOrDefault(p => p.photonView.viewID == viewId);
    }
}
