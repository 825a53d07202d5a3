// Stand-in for Photon PUN classic: an offline game server with one local client; messages go by name to all MonoBehaviours.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps all client and server state in static fields. Calls that need the server queue their
/// answer with Later, PhotonHandler runs it a frame later, and every callback goes out through
/// SendMonoMessage. Engine.Resetting restores the initial state.
/// </summary>
public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;

    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static string gameVersion;
    public static bool autoJoinLobby = true;
    public static bool EnableLobbyStatistics;
    public static int sendRateOnSerialize = 10;

    private static ClientState state;
    private static bool offline;
    private static Room currentRoom;
    private static Room lostRoom;
    private static TypedLobby currentLobby;
    private static PhotonPlayer localPlayer;
    private static List<RoomInfo> serverRooms;
    private static int lastViewId;
    internal static double serverTime;
    internal static readonly Queue<Action> pending = new Queue<Action>();

    static PhotonNetwork()
    {
        Clear();
        Engine.Resetting += Clear;
    }

    private static void Clear()
    {
        PhotonServerSettings = new ServerSettings();
        autoJoinLobby = true;
        EnableLobbyStatistics = false;
        state = ClientState.PeerCreated;
        offline = false;
        currentRoom = null;
        lostRoom = null;
        currentLobby = TypedLobby.Default;
        localPlayer = new PhotonPlayer(true, -1, string.Empty);
        serverRooms = new List<RoomInfo>();
        serverTime = 0;
        lastViewId = 0;
        pending.Clear();
    }

    public static ConnectionState connectionState
    {
        get
        {
            if (offline) return ConnectionState.Connected;
            switch (state)
            {
                case ClientState.PeerCreated:
                case ClientState.Disconnected: return ConnectionState.Disconnected;
                case ClientState.ConnectingToMasterserver: return ConnectionState.Connecting;
                case ClientState.Disconnecting: return ConnectionState.Disconnecting;
                default: return ConnectionState.Connected;
            }
        }
    }

    public static bool connected { get { return connectionState == ConnectionState.Connected; } }
    public static bool connectedAndReady { get { return offline || state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby || state == ClientState.Joined; } }
    public static bool inRoom { get { return currentRoom != null; } }
    public static Room room { get { return currentRoom; } }
    public static PhotonPlayer player { get { return localPlayer; } }
    public static PhotonPlayer masterClient { get { return currentRoom != null ? localPlayer : null; } }
    public static bool isMasterClient { get { return offline || currentRoom != null; } }
    public static PhotonPlayer[] playerList { get { return new[] { localPlayer }; } }

    /// <summary>Server time in seconds: advances with the engine's unscaled frame time.</summary>
    public static double time
    {
        get
        {
            // Unlike PUN's server-synchronized clock, this one starts at 0 on each reset. It
            // advances only on frames after PhotonHandler exists, which this call or a queued
            // answer creates.
            PhotonHandler.Ensure();
            return serverTime;
        }
    }

    public static int countOfRooms { get { return serverRooms.Count; } }
    public static int countOfPlayersInRooms { get { return currentRoom != null && !offline ? 1 : 0; } }
    public static int countOfPlayersOnMaster { get { return connected && !offline && currentRoom == null ? 1 : 0; } }
    public static int countOfPlayers { get { return countOfPlayersInRooms + countOfPlayersOnMaster; } }

    /// <summary>Offline mode: connected at once, rooms are local; setting it raises OnConnectedToMaster.</summary>
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && connectionState != ConnectionState.Disconnected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            offline = value;
            currentRoom = null;
            localPlayer.ID = value ? 1 : -1;
            if (value) SendMonoMessage("OnConnectedToMaster");
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        PhotonNetwork.gameVersion = gameVersion;
        if (PhotonServerSettings.HostType == ServerSettings.HostingOption.OfflineMode)
        {
            offlineMode = true;
            return true;
        }
        return Connect();
    }

    private static bool Connect()
    {
        if (offline || connectionState != ConnectionState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        state = ClientState.ConnectingToMasterserver;
        Later(() =>
        {
            state = ClientState.ConnectedToMaster;
            SendMonoMessage("OnConnectedToPhoton");
            ArriveOnMaster();
        });
        return true;
    }

    /// <summary>On the master server the client joins the lobby when autoJoinLobby is set, else it hears OnConnectedToMaster.</summary>
    private static void ArriveOnMaster()
    {
        if (autoJoinLobby) JoinLobby(currentLobby);
        else SendMonoMessage("OnConnectedToMaster");
    }

    public static void Disconnect()
    {
        if (offline)
        {
            offline = false;
            currentRoom = null;
            localPlayer.ID = -1;
            SendMonoMessage("OnDisconnectedFromPhoton");
            return;
        }
        if (state == ClientState.PeerCreated || state == ClientState.Disconnected) return;
        LeaveServerRoom();
        state = ClientState.Disconnecting;
        Later(() =>
        {
            state = ClientState.Disconnected;
            SendMonoMessage("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby() { return JoinLobby(TypedLobby.Default); }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (offline || currentRoom != null || !connectedAndReady) return false;
        currentLobby = typedLobby ?? TypedLobby.Default;
        Later(() =>
        {
            state = ClientState.JoinedLobby;
            SendMonoMessage("OnJoinedLobby");
            // Unlike PUN, this message comes only once, on joining, and later room changes raise
            // none. GetRoomList always reads the current server list, whether or not the client is
            // in a lobby.
            SendMonoMessage("OnReceivedRoomListUpdate");
        });
        return true;
    }

    /// <summary>The rooms on the stand-in server: every room created here is kept (with its player count) until Engine.Reset.</summary>
    public static RoomInfo[] GetRoomList()
    {
        return serverRooms.FindAll(r => r.IsVisible).ToArray();
    }
    /// <summary>Stand-in control for the host or a test: the connection is lost. As PUN does, the client leaves its room,
    /// the objects instantiated by players (views with an owner) are destroyed, and OnConnectionFail and OnDisconnectedFromPhoton are sent.</summary>
    public static void DropConnection()
    {
        if (offline || state == ClientState.PeerCreated || state == ClientState.Disconnected) return;
        lostRoom = currentRoom;
        LeaveServerRoom();
        state = ClientState.Disconnected;
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
            if (view.ownerId != 0) UnityEngine.Object.Destroy(view.gameObject);
        SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServerTimeout);
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    /// <summary>Connects to the master again, then rejoins the room the connection was lost in.</summary>
    public static bool ReconnectAndRejoin()
    {
        if (lostRoom == null || state != ClientState.Disconnected) return false;
        state = ClientState.ConnectingToMasterserver;
        Later(() =>
        {
            state = ClientState.ConnectedToMaster;
            Later(() => { EnterRoom(lostRoom, false); lostRoom = null; });
        });
        return true;
    }

    public static bool CreateRoom(string roomName) { return CreateRoom(roomName, new RoomOptions(), null); }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom()) return false;
        roomOptions = roomOptions ?? new RoomOptions();
        if (offline)
        {
            EnterRoom(new Room(roomName, roomOptions), true);
            return true;
        }
        Later(() =>
        {
            if (roomName != null && FindServerRoom(roomName) != null)
            {
                SendMonoMessage("OnPhotonCreateRoomFailed", (short)32766, "A game with the specified id already exist.");
                return;
            }
            var newRoom = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions);
            serverRooms.Add(newRoom);
            EnterRoom(newRoom, true);
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        if (offline)
        {
            currentRoom = null;
            SendMonoMessage("OnLeftRoom");
            return true;
        }
        state = ClientState.Leaving;
        Later(() =>
        {
            LeaveServerRoom();
            state = ClientState.ConnectedToMaster;
            SendMonoMessage("OnLeftRoom");
            ArriveOnMaster();
        });
        return true;
    }

    /// <summary>A view id owned by the local player, for an object it makes by hand; each id is handed out once.</summary>
    public static int AllocateViewID()
    {
        // Unlike PUN, ids are never reused or checked against MAX_VIEW_IDS. With player ID 1 the
        // first call gives 1001 and the thousandth gives 2000, an id in the next player's range.
        return localPlayer.ID * MAX_VIEW_IDS + ++lastViewId;
    }

    private static bool CanEnterRoom()
    {
        if (currentRoom != null || !connectedAndReady)
        {
            Debug.LogError("Can't enter a room now: client state is " + state);
            return false;
        }
        return true;
    }

    private static Room FindServerRoom(string name)
    {
        return (Room)serverRooms.Find(r => r.Name == name);
    }

    private static void EnterRoom(Room target, bool created)
    {
        currentRoom = target;
        target.PlayerCount = 1;
        localPlayer.ID = 1;
        if (!offline) state = ClientState.Joined;
        if (created) SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
    }

    private static void LeaveServerRoom()
    {
        if (currentRoom == null) return;
        currentRoom.PlayerCount = 0;
        currentRoom = null;
        localPlayer.ID = -1;
    }

    /// <summary>Runs a server answer on the next frame, as the network would deliver it.</summary>
    private static void Later(Action answer)
    {
        PhotonHandler.Ensure();
        pending.Enqueue(answer);
    }

    /// <summary>Calls the method of that name on every MonoBehaviour of the active objects; one argument goes as is, several as one object[].</summary>
    public static void SendMonoMessage(string methodName, params object[] parameters)
    {
        object argument = parameters.Length == 1 ? parameters[0] : parameters;
        foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
        {
            var behaviour = (UnityEngine.MonoBehaviour)found;
            MethodInfo method = FindMethod(behaviour.GetType(), methodName);
            if (method == null) continue;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(methodName + " on " + behaviour.name + " failed: " + e.InnerException);
            }
        }
    }

    private static MethodInfo FindMethod(Type type, string name)
    {
        for (; type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.GetParameters().Length <= 1)
                    return m;
        }
        return null;
    }
}

/// <summary>The frame hook of the stand-in: advances server time, delivers server answers, runs the serialization pass.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    private static PhotonHandler instance;
    private double nextSerialize;

    internal static void Ensure()
    {
        if (instance != null) return;
        var go = new GameObject("PhotonMono");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<PhotonHandler>();
    }

    private void Update()
    {
        PhotonNetwork.serverTime += Time.unscaledDeltaTime;

        // Only answers queued before this frame run now; any they queue wait a frame. So
        // ReconnectAndRejoin takes two frames, where PUN's timing follows the network.
        int count = PhotonNetwork.pending.Count;
        for (int i = 0; i < count; i++)
            PhotonNetwork.pending.Dequeue()();

        if (PhotonNetwork.serverTime >= nextSerialize)
        {
            nextSerialize = PhotonNetwork.serverTime + 1.0 / PhotonNetwork.sendRateOnSerialize;
            if (PhotonNetwork.inRoom || PhotonNetwork.offlineMode)
                foreach (UnityEngine.Object view in FindObjectsOfType(typeof(PhotonView)))
                    ((PhotonView)view).SerializeView();
        }
    }
}
