using UnityEngine;

/// <summary>
/// Base of the game's windows. The statics point at the scene's windows; each registers itself in
/// Awake.
/// </summary>
public class Window : MonoBehaviour
{
    public static BackgroundWindow backgroundWindow;
    public static UnlockNewLevelsWindow unlockNewLevelsWindow;
    public static PubNubWindow pubNubWindow;
    /// <summary>
    /// The key level the player is asking friends to unlock.
    /// </summary>
    public static int levelSet;

    /// <summary>
    /// True while the window is shown.
    /// </summary>
    public bool WindowActive
    {
        get { return gameObject.activeSelf; }
    }
}
