using System;
using UnityEngine;

/// <summary>The pause between two ads; its end is kept in PlayerPrefs so it holds across runs.</summary>
public static class AdsCooldown
{
    public const int COOLDOWN_SECONDS = 60;
    private const string CooldownEndKey = "ads.cooldownEnd";

    public static void StartCooldown()
    {
        PlayerPrefs.SetString(CooldownEndKey, ServerTiming.ToUnixTime(Now.AddSeconds(COOLDOWN_SECONDS)).ToString());
    }

    public static bool IsCooldownPassed()
    {
        return Left.TotalSeconds <= 0;
    }

    /// <summary>Time left as text, or empty once the cooldown has passed.</summary>
    public static string GetCooldownAsString()
    {
        return IsCooldownPassed() ? string.Empty : ExtensionMethods.GetStringLeftTime(Left);
    }

    private static TimeSpan Left
    {
        get
        {
            long end = long.Parse(PlayerPrefs.GetString(CooldownEndKey, "0"));
            return ServerTiming.FromUnixTime(end).Subtract(Now);
        }
    }

    private static DateTime Now
    {
        get { return SingletonDontDestroy<ServerTiming>.Instance.dateTime; }
    }
}
