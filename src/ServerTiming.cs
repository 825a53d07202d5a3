using System;

/// <summary>
/// The game's clock. Stands in for the time server: initialised from this machine's UTC clock
/// and moving with real time; timeOffset shifts it (e.g. to move past a timer).
/// </summary>
public class ServerTiming : SingletonDontDestroy<ServerTiming>
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public bool isInitilized;
    public TimeSpan timeOffset;

    public DateTime dateTime
    {
        get { return DateTime.UtcNow + timeOffset; }
    }

    protected override void Awake()
    {
        base.Awake();
        isInitilized = true;
    }

    public static DateTime FromUnixTime(long unixTime)
    {
        return UnixEpoch.AddSeconds(unixTime);
    }

    public static long ToUnixTime(DateTime date)
    {
        return (long)(date.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }
}
