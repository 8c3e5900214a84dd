// Stands in for the game server's time service: the machine clock in Unix seconds.
using System;

public class ServerTime
{
    public static readonly ServerTime Instance = new ServerTime();

    public void GetServerTime(Action<int> callback)
    {
        callback((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }
}
