// Stands in for the game server's time service: the machine clock in Unix seconds.
using System;

public class ServerTime
{
    public static readonly ServerTime Instance = new ServerTime();

    /// <summary>
    /// A test sets this to play an unreachable server, which answers time 0.
    /// </summary>
    public static bool Offline = false;

    public void GetServerTime(Action<int> callback)
    {
        callback(Offline ? 0 : (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }
}
