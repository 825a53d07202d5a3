// Stand-in for the game's time server: answers this machine's UTC clock; only a test's own call moves it on.
using System;

public static class TimeServer
{
    static TimeSpan advanced;

    static TimeServer()
    {
        UnityEngine.Engine.Resetting += () => advanced = TimeSpan.Zero;
    }

    public static DateTime UtcNow
    {
        get { return DateTime.UtcNow + advanced; }
    }

    /// <summary>Test only: the server's clock moves on by the given time.</summary>
    public static void Advance(TimeSpan time)
    {
        advanced += time;
    }
}
