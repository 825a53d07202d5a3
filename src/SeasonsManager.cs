using System;
using System.Globalization;

/// <summary>
/// Ranked seasons: fixed-length periods counted from the first season's start, by server time.
/// </summary>
public class SeasonsManager : SingletonPersistent<SeasonsManager>
{
    public string firstSeasonStart = "2018-01-01";
    public int seasonLengthDays = 30;

    private int currentSeasonId;

    public override void Initialize()
    {
        GetCurrentSeasonId(true);
    }

    /// <summary>
    /// The season found at start is kept for the session, so windows agree with each other;
    /// recalculate reads the clock again.
    /// </summary>
    public int GetCurrentSeasonId(bool recalculate = false)
    {
        if (recalculate)
        {
            var start = DateTime.Parse(firstSeasonStart, CultureInfo.InvariantCulture);
            currentSeasonId = (int)((Now() - start).TotalDays / seasonLengthDays) + 1;
        }
        return currentSeasonId;
    }

    public int GetLastSeasonId()
    {
        return GetCurrentSeasonId() - 1;
    }

    private static DateTime Now()
    {
        var timing = SingletonDontDestroy<ServerTiming>.Instance;
        return timing != null && timing.isInitilized ? timing.dateTime : DateTime.UtcNow;
    }
}
