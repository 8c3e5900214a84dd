/// <summary>
/// The window that asks friends for keys to a key level.
/// </summary>
public class UnlockNewLevelsWindow : Window
{
    void Awake()
    {
        unlockNewLevelsWindow = this;
    }

    /// <summary>
    /// A key from any friend is valid while that key level is still locked.
    /// </summary>
    public bool IsUnlockKeyValid(string friendId, int level)
    {
        return !LevelsController.Instance.GetLevel(level - 1).IsOpen;
    }
}
