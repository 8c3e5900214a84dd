using UnityEngine;

/// <summary>
/// The in-game debug console; here its lines go to the log.
/// </summary>
public static class DebugConsole
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }
}
