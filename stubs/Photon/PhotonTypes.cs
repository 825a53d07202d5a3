// Stand-in for Photon PUN classic: enums, options, rooms, players, streams and the ExitGames Hashtable.
using System;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        /// <summary>
        /// Rooms and players keep their properties locally. RoomInfo copies the options'
        /// properties, and both SetCustomProperties calls merge changes at once and announce them
        /// through SendMonoMessage. They ignore expectedValues and webForward, where PUN sends the
        /// changes to the server.
        /// </summary>
        public Hashtable() { }
        public Hashtable(int size) : base(size) { }

        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum DisconnectCause { DisconnectByServerTimeout }

internal enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }

public enum CloudRegionCode { eu = 0, us = 1 }

public enum PhotonTargets { All, Others, MasterClient, OthersBuffered }

public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

public class TypedLobby
{
    public string Name;
    public LobbyType Type;
    public static readonly TypedLobby Default = new TypedLobby();

    public TypedLobby() { Name = string.Empty; Type = LobbyType.Default; }

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class ServerSettings
{
    public enum HostingOption { NotSet = 0, PhotonCloud = 1, SelfHosted = 2, OfflineMode = 3, BestRegion = 4 }

    public HostingOption HostType = HostingOption.BestRegion;
}

/// <summary>A room as listed in the lobby.</summary>
public class RoomInfo
{
    public string Name { get; internal set; }
    public Hashtable CustomProperties { get; internal set; }
    public int PlayerCount { get; internal set; }
    public byte MaxPlayers { get; set; }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }

    internal RoomInfo(string name, RoomOptions options)
    {
        Name = name;
        CustomProperties = new Hashtable();
        // CustomRoomPropertiesForLobby is not applied: every custom property is copied, so rooms
        // from GetRoomList carry them all, unlike PUN, which lists only the named keys.
        if (options.CustomRoomProperties != null)
            foreach (var pair in options.CustomRoomProperties)
                CustomProperties[pair.Key] = pair.Value;
        MaxPlayers = options.MaxPlayers;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
    }
}

/// <summary>The room the local client is in.</summary>
public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options) : base(name, options) { }

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        Merge(CustomProperties, propertiesToSet);
        PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }

    /// <summary>Sets the keys of changes on target; a null value removes its key.</summary>
    internal static void Merge(Hashtable target, Hashtable changes)
    {
        foreach (var pair in changes)
        {
            if (pair.Value == null) target.Remove(pair.Key);
            else target[pair.Key] = pair.Value;
        }
    }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName;
    public readonly bool IsLocal;
    public Hashtable CustomProperties { get; internal set; }

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        IsLocal = isLocal;
        ID = actorID;
        NickName = name;
        CustomProperties = new Hashtable();
    }

    public bool IsMasterClient { get { return PhotonNetwork.masterClient == this; } }

    /// <summary>Sets the properties at once and raises OnPhotonPlayerPropertiesChanged(object[] { player, changes }).</summary>
    public void SetCustomProperties(Hashtable customProperties, Hashtable expectedValues = null, bool webForward = false)
    {
        Room.Merge(CustomProperties, customProperties);
        PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", this, customProperties);
    }

    public static PhotonPlayer Find(int ID)
    {
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
            if (p.ID == ID) return p;
        return null;
    }
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        this.timestamp = timestamp;
        photonView = view;
    }
}

/// <summary>Values written by SendNext in order, read back by ReceiveNext in the same order.</summary>
public class PhotonStream
{
    private readonly bool write;
    private readonly List<object> data;
    private int currentItem;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting { get { return write; } }
    public int Count { get { return data.Count; } }

    public void SendNext(object obj)
    {
        // Unlike PUN, which logs an error and ignores SendNext on a reading stream and ReceiveNext
        // on a writing one, this stream allows both in either mode.
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        return data[currentItem++];
    }

    public object[] ToArray()
    {
        return data.ToArray();
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }
