/*
 * Creates Photon rooms whose settings are kept in custom room properties under the short keys
 * below. Room rows read those keys again through the same constants. Tier, mode, map, password and
 * ranked are listed for the lobby, so the room list can show and filter on them. The clan ids stay
 * visible only inside the room.
 */
using ExitGames.Client.Photon;

/// <summary>Creates game rooms; their settings go in room properties that the lobby can read.</summary>
public static class ServerGameSettings
{
    /// <summary>
    /// Photon's SQL lobby filters only on properties named C0 through C9, which is why these keys
    /// are short.
    /// </summary>
    public const string TierKey = "C0";
    public const string ModeKey = "C1";
    public const string MapKey = "C2";
    public const string PasswordKey = "C3";
    public const string RankedKey = "C4";
    public const string BlueClanKey = "C5";
    public const string RedClanKey = "C6";

    public static bool CreateRoom(GameLevelInfo level, GameModeEnum mode, string roomName, int tier, string password,
        bool isVisible, bool isRanked, string blueClanId, string redClanId)
    {
        var options = new RoomOptions
        {
            IsVisible = isVisible,
            IsOpen = true,
            MaxPlayers = level.maxPlayersCount,
            CustomRoomProperties = new Hashtable
            {
                { TierKey, tier },
                { ModeKey, (int)mode },
                { MapKey, level.sceneName },
                { PasswordKey, password },
                { RankedKey, isRanked },
                { BlueClanKey, blueClanId },
                { RedClanKey, redClanId }
            },
            CustomRoomPropertiesForLobby = new[] { TierKey, ModeKey, MapKey, PasswordKey, RankedKey }
        };
        // A test match (the tutorial) is played alone when there is no server connection.
        if (SingletonObject<Matchmaking>.Instance.TestMode && PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            // In offline mode no server assigns a name, so the local player's nickname is set
            // before the room is created.
            PhotonNetwork.player.NickName = SingletonObject<PlayerInfo>.Instance.PlayerName;
            PhotonNetwork.offlineMode = true;
        }
        // The room is created in an SQL lobby named after the game, the same lobby where its
        // listed properties can be queried.
        return PhotonNetwork.CreateRoom(roomName, options,
            new TypedLobby(SingletonDontDestroy<Constants>.Instance.gameName, LobbyType.SqlLobby));
    }
}
