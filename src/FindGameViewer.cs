using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Script for Find Game viewer
/// </summary>
public class FindGameViewer : SingletonObject<FindGameViewer>
{
    [Header("Objects")]
    public RectTransform roomRowPrefab;
    public RectTransform roomContent;
    public ScrollRect roomViewer;
    public Button updateListButton;
    public Text updateTextInfo;
    public GameObject updateProcessSpiner;
    public Text debugInfo;
    /// <summary> row height </summary>
    protected float rowHeight;
    /// <summary> rooms list </summary>
    protected RoomInfo[] currentRooms;
    protected List<RoomRowDrawable> roomDrawables;
    /// <summary> update list in progress </summary>
    protected bool updateInProgress;
    /// <summary> default time </summary>
    TimedUpdate refresh;
    static System.Action cnn;

    [Header("Settings")]
    public int maxRoomInList = 20;
    public int tierDelta = 1;

    /// <summary>
    /// Default initialization
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        roomDrawables = new List<RoomRowDrawable>();
        // Rows are created once, up to maxRoomInList, and reused; later lists never show more
        // rooms than that.
        for (int i = 0; i < maxRoomInList; i++)
        {
            GameObject go = Instantiate(roomRowPrefab.gameObject, roomContent.transform);
            go.SwitchActive(false);
            go.transform.localScale = new Vector3(1, 1, 1);
            roomDrawables.Add(go.GetComponent<RoomRowDrawable>());
        }
        // The prefab needs a LayoutElement; its preferred height sizes the scroll content.
        rowHeight = roomRowPrefab.GetComponent<LayoutElement>().preferredHeight;
    }

    /// <summary> Open view </summary>
    public virtual void OpenWindow()
    {
        MainMenuConnector.Instance.JoinPhotonAndExecute(() =>
        {
            // The lobby is an SQL lobby named after the game, joined only once the connection
            // exists.
            PhotonNetwork.JoinLobby(
                new TypedLobby(SingletonDontDestroy<Constants>.Instance.gameName,
                LobbyType.SqlLobby));
        });
        ClearRoomList();
    }

    /// <summary> Update room list </summary>
    public virtual void UpdateRoomListButton()
    {
        // Ignores presses while an update runs, so two coroutines never fill the rows at once.
        if (!updateInProgress)
        {
            StartCoroutine(UpdateRoomList(2.5f));
        }
    }

    /// <summary> Coroutine методы обновления списка комнат</summary>
    protected virtual IEnumerator UpdateRoomList(float delay)
    {
        updateInProgress = true;
        roomViewer.gameObject.SwitchActive(false);
        updateProcessSpiner.gameObject.SwitchActive(true);
        updateListButton.gameObject.SwitchActive(false);
        updateTextInfo.gameObject.SwitchActive(false);

        yield return new WaitForSeconds(delay);
        currentRooms = PhotonNetwork.GetRoomList();
        // Sorts by the mode stored under ModeKey (0 if absent), with tutorial rooms taking the key 9.
        currentRooms = currentRooms
            .OrderBy(x => x.CustomProperties.GetValue<int>(ServerGameSettings.ModeKey, 0) == (int)GameModeEnum.Tutorial ? 9 : x.CustomProperties.GetValue<int>(ServerGameSettings.ModeKey, 0))
            .ToArray();

        if (currentRooms.Length > 0)
        {
            // Rows of a longer earlier list are hidden; this list's rows come back one per frame.
            ClearRoomList();
            roomViewer.gameObject.SwitchActive(true);
            // Content height counts all rooms, even beyond maxRoomInList, so it can be taller than
            // the drawn rows.
            roomContent.sizeDelta = new Vector2(roomContent.sizeDelta.x, currentRooms.Length * rowHeight);

            // Draws one row per frame to spread the work.
            for (int i = 0; i < Mathf.Clamp(currentRooms.Length, 0, maxRoomInList); i++)
            {
                roomDrawables[i].gameObject.SwitchActive(true);
                roomDrawables[i].Draw(i + 1, currentRooms[i]);
                yield return null;
            }
            updateProcessSpiner.gameObject.SwitchActive(false);
        }
        else
        {
            roomViewer.gameObject.SwitchActive(false);
            updateProcessSpiner.gameObject.SwitchActive(false);
            updateListButton.gameObject.SwitchActive(true);
            updateTextInfo.gameObject.SwitchActive(true);
        }
        updateInProgress = false;
        Debug.Log(string.Join(" - ", new string[] { "countOfPlayers", PhotonNetwork.countOfPlayers.ToString(),
                    "countOfPlayersInRooms", PhotonNetwork.countOfPlayersInRooms.ToString(),
                    "countOfPlayersOnMaster", PhotonNetwork.countOfPlayersOnMaster.ToString(),
                    "countOfRooms", PhotonNetwork.countOfRooms.ToString() }));
        debugInfo.text = "Players: " + PhotonNetwork.countOfPlayers +
            " Rooms: " + PhotonNetwork.countOfRooms +
            " Battles: " + currentRooms.Count(x => x.CustomProperties.GetValue<int>(ServerGameSettings.ModeKey, 0) == (int)GameModeEnum.F8test)
            + " Tutorials: " + currentRooms.Count(x => x.CustomProperties.GetValue<int>(ServerGameSettings.ModeKey, 0) == (int)GameModeEnum.Tutorial);

    }

    /// <summary> Clears room list </summary>
    protected virtual void ClearRoomList()
    {
        foreach (Transform child in roomContent.transform)
        {
            child.gameObject.SwitchActive(false);
        }
    }

    /// <summary> event received room list when updated </summary>
    protected virtual void OnReceivedRoomListUpdate()
    {
        // Bursts of room list updates within 2 seconds cause a single refresh, run without delay;
        // while another update runs, the refresh waits 2 more seconds.
        if (refresh == null)
            refresh = new TimedUpdate(2f, delegate ()
            {
                if (updateInProgress) return;
                StartCoroutine(UpdateRoomList(0));
                refresh = null;
            });
    }

    /// <summary> force exit connection </summary>
    public void Stop()
    {
        // Stops lobby statistics before disconnecting; nothing happens when already disconnected.
        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            PhotonNetwork.EnableLobbyStatistics = false;
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary> Update method </summary>
    void Update()
    {
        // The refresh timer only advances while this object updates.
        if (refresh != null)
            refresh.Update();
    }
}
