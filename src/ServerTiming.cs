using System;

/// <summary>
/// The game's clock, read from the time server (a stand-in answering this machine's UTC clock).
/// </summary>
public class ServerTiming : SingletonDontDestroy<ServerTiming>
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public bool isInitilized;

    public DateTime dateTime
    {
        get { return TimeServer.UtcNow; }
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
