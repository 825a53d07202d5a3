using System;
using System.Linq;
using UnityEngine;
using I2.Loc;

/// <summary>
/// The player's profile: name, statistics, Elo, tutorial stage, purchases and offer timers. Every
/// value lives in PlayerPrefs, so it is saved when set and loaded when read.
/// </summary>
public class PlayerInfo : SingletonObject<PlayerInfo>
{
    public const int NicknameMinLength = 3;
    public const int NicknameMaxLength = 16;

    // Developer switches granted by promo codes; kept for the session only.
    public bool CanSeeBots { get; set; }
    public bool DevPlay { get; set; }

    /// <summary>A new player is named "Player" and a random number until renamed once.</summary>
    public string PlayerName
    {
        get
        {
            if (!PlayerPrefs.HasKey("player.name"))
            {
                PlayerPrefs.SetString("player.name", "Player" + UnityEngine.Random.Range(1000, 10000));
            }
            return PlayerPrefs.GetString("player.name");
        }
        set
        {
            PlayerPrefs.SetString("player.name", value);
            playerNameIsRenamed = true;
        }
    }

    public bool playerNameIsRenamed
    {
        get { return PlayerPrefs.GetInt("player.renamed", 0) == 1; }
        set { PlayerPrefs.SetInt("player.renamed", value ? 1 : 0); }
    }

    /// <summary>Nickname rules: 3 to 16 letters, digits or underscores.</summary>
    public bool CheckNewNickaname(string nickname, out string error)
    {
        error = null;
        if (string.IsNullOrEmpty(nickname) || nickname.Length < NicknameMinLength)
        {
            error = string.Format(ScriptLocalization.Get("common/NICKNAME_TOO_SHORT"), NicknameMinLength);
        }
        else if (nickname.Length > NicknameMaxLength)
        {
            error = string.Format(ScriptLocalization.Get("common/NICKNAME_TOO_LONG"), NicknameMaxLength);
        }
        else if (!nickname.All(c => char.IsLetterOrDigit(c) || c == '_'))
        {
            error = ScriptLocalization.Get("common/NICKNAME_BAD_SYMBOLS");
        }
        return error == null;
    }

    /// <summary>Level is the rank from experience; the others are counted by AddPlayerStat.</summary>
    public int GetPlayerStat(PlayerStatsEnum stat)
    {
        if (stat == PlayerStatsEnum.Level)
        {
            return SingletonObject<CurrencyManager>.Instance.CurrentLevel;
        }
        return PlayerPrefs.GetInt("player.stat." + stat, 0);
    }

    public void AddPlayerStat(PlayerStatsEnum stat)
    {
        PlayerPrefs.SetInt("player.stat." + stat, GetPlayerStat(stat) + 1);
    }

    public int Elo
    {
        get { return PlayerPrefs.GetInt("player.elo", 0); }
        set { PlayerPrefs.SetInt("player.elo", value); }
    }

    public int Elo_v2
    {
        get { return PlayerPrefs.GetInt("player.elo2", 0); }
        set { PlayerPrefs.SetInt("player.elo2", value); }
    }

    public int TrueElo
    {
        get { return PlayerPrefs.GetInt("player.trueElo", 0); }
        set { PlayerPrefs.SetInt("player.trueElo", value); }
    }

    public PlayerTutorialStage CurrentTutorialStage
    {
        get { return (PlayerTutorialStage)PlayerPrefs.GetInt("player.tutorial", (int)PlayerTutorialStage.BEGIN); }
        set { PlayerPrefs.SetInt("player.tutorial", (int)value); }
    }

    public bool RateUs
    {
        get { return PlayerPrefs.GetInt("player.rateUs", 0) == 1; }
        set { PlayerPrefs.SetInt("player.rateUs", value ? 1 : 0); }
    }

    public int DisconnectCount
    {
        get { return PlayerPrefs.GetInt("player.disconnects", 0); }
        set { PlayerPrefs.SetInt("player.disconnects", value); }
    }

    /// <summary>Results of the last matches as sent with the statistics.</summary>
    public string LastMatchesStats
    {
        get { return PlayerPrefs.GetString("player.lastMatches", string.Empty); }
        set { PlayerPrefs.SetString("player.lastMatches", value); }
    }

    /// <summary>True once any in-app purchase was bought.</summary>
    public bool IsPaidUser
    {
        get { return PlayerPrefs.GetInt("player.paid", 0) == 1; }
    }

    public bool isIAPBought(string iapKey)
    {
        return PlayerPrefs.GetInt("iap.bought." + iapKey, 0) == 1;
    }

    public void setIAPBought(string iapKey)
    {
        PlayerPrefs.SetInt("iap.bought." + iapKey, 1);
        PlayerPrefs.SetInt("player.paid", 1);
    }

    /// <summary>Starts the offer's timer on first sight; it then ends hours later on server time.</summary>
    public void TryInitPackageTimer(string iapKey, int hours)
    {
        string key = "package.timer." + iapKey;
        if (!PlayerPrefs.HasKey(key))
        {
            long end = ServerTiming.ToUnixTime(ServerTiming.Instance.dateTime.AddHours(hours));
            PlayerPrefs.SetString(key, end.ToString());
        }
    }

    /// <summary>Time left on the offer, negative once over; zero if it never started.</summary>
    public TimeSpan GetRemainingPackageTimer(string iapKey)
    {
        string end = PlayerPrefs.GetString("package.timer." + iapKey, string.Empty);
        if (string.IsNullOrEmpty(end))
        {
            return TimeSpan.Zero;
        }
        return ServerTiming.FromUnixTime(long.Parse(end)) - ServerTiming.Instance.dateTime;
    }

    public string GetRemainingStarterPackageTimerAsString(string iapKey)
    {
        return ExtensionMethods.GetStringLeftTime(GetRemainingPackageTimer(iapKey));
    }
}
