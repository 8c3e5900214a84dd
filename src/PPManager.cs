using UnityEngine;

/// <summary>
/// PlayerPrefs access shared by the social code.
/// </summary>
public static class PPManager
{
    private const string LAST_MESSAGE_TIME_KEY = "last_message_time";

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The server time of the newest inbox message seen; 0 before the first.
    /// </summary>
    public static int GetLastMessageTime()
    {
        return PlayerPrefs.GetInt(LAST_MESSAGE_TIME_KEY, 0);
    }

    public static void SetLastMessageTime(int time)
    {
        PlayerPrefs.SetInt(LAST_MESSAGE_TIME_KEY, time);
        Save();
    }
}
