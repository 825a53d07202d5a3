/*
 * Waits, polling once per second, until the SantaClaus list is complete and LeagueRewardsLogic has
 * finished working, then sends the player's stats to the web database if the rank is high enough
 * and the player isn't flagged naughty. Sending writes two records, "players" and "seasons", both
 * keyed by the player GUID and its MD5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatisticsSender : MonoBehaviour
{
    public static PlayerStatisticsSender Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Instance is assigned in Awake so that other objects can use it from their own Start. If
    /// several instances exist, the last one to wake overwrites it.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        StartCoroutine(SendStatisticsRoutine());
    }

    IEnumerator SendStatisticsRoutine()
    {
        // The two waits run one after the other, so the league check starts only after the Santa
        // list completes. If either never reports done, the coroutine never ends and nothing is
        // sent.
        while (!SingletonObject<SantaClaus>.Instance.IsMakingSantaListComplete())
        {
            yield return new WaitForSeconds(1);
        }

        while (!SingletonObject<LeagueRewardsLogic>.Instance.IsFinishedWorking())
        {
            yield return new WaitForSeconds(1);
        }

        // Rank 2 gives false and rank 3 gives true.
        bool needSend = SingletonObject<CurrencyManager>.Instance.CurrentLevel > 2; //3 ранг и выше
        if (SingletonObject<SantaClaus>.Instance.IsNaughty)
        {
            needSend = false;
        }

        if (needSend)
        {
            SendStatistics();
        }
    }

    /// <summary>
    /// Calling this directly skips the waits and the rank and naughty checks done in
    /// SendStatisticsRoutine.
    /// </summary>
    public void SendStatistics()
    {
        SingletonPersistent<WebDatabase>.Instance.SetValues("players", new Dictionary<string, object>
        {
            {"id", WebDatabase.PlayerGUID},
            {"idMD5", WebDatabase.PlayerGUID.MD5()},
            {"nickname", SingletonObject<PlayerInfo>.Instance.PlayerName },
            {"rank", SingletonObject<CurrencyManager>.Instance.CurrentLevel},
            {"level", SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Level) },
            {"victories", SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Wins) },
            {"defeats", SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Loose) },
            {"kills", SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.PlayerKills) },
            {"deaths", SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.PlayerDeaths) },
            {"disconnects", SingletonObject<PlayerInfo>.Instance.DisconnectCount },
            {"invitedFriends", FriendInvitePackageWindowLogic.FriendCodeRewardReceived },
            {"lastMatches", SingletonObject<PlayerInfo>.Instance.LastMatchesStats },
            {"elo", SingletonObject<PlayerInfo>.Instance.Elo_v2},
            {"trueElo", SingletonObject<PlayerInfo>.Instance.TrueElo}
        });
        SingletonPersistent<WebDatabase>.Instance.SetValues("seasons", new Dictionary<string, object>
        {
            {"id", WebDatabase.PlayerGUID},
            {"idMD5", WebDatabase.PlayerGUID.MD5()},
            {"nickname", SingletonObject<PlayerInfo>.Instance.PlayerName },
            {"rank", SingletonObject<CurrencyManager>.Instance.CurrentLevel},
            {"season", SingletonPersistent<SeasonsManager>.Instance.GetCurrentSeasonId(true)},
            {"elo", SingletonObject<PlayerInfo>.Instance.Elo_v2}
        });
    }
}
