/*
 * Holds fixed game settings and, through one scene instance, switches timing values between fixed
 * defaults and inspector-set seconds when debug mode is on. Awake stores the instance that the
 * static properties read, so lifeAddRate, questRate and openLevelsForTesting depend on Awake
 * having run first. Awake turns debug mode on when a timing check fails or local IAP testing is
 * set, then shows the build label to match.
 */
using UnityEngine;

public class GameDefines : MonoBehaviour
{
#region GameSettings
		public const bool WP8 = false;
		public const bool BLACKBERRY = false;
		public const bool IOS = false;
		public const bool Android = true;
    
    public const string PlatformCode = "Android";
    public const string GameCode = "CSS";

    public const int MaxLevel = 530;
    public const int MapElementCount = 35;
    public const bool NotificationsEnabled = true;
    
    public const int maxLives = 5;
    public static readonly System.TimeSpan lifeRate = new System.TimeSpan(hours:0, minutes:30, seconds:0);

	public static string AdMobUnitId = "ca-app-pub-0000000000000000/0000000000";

    ///////////////////////////////////////////////////////////////

    public const string GameName = "Candy Slash Story";
    public const string GameDescription = "Candy Slash Story is a classic  match 3 puzzle game. Touch and swipe with your finger to switch candy's. Mach 3 candies of the same color to destroy them. Match more than 3 candies to generate super candies.";
    public const string BBAppID = "com.fenterel.candyss";
	public const bool EDITOR = false;
#endregion
#region Debug
    public static bool DebugMode = false;
    public GameObject DevelopmentBuildLabel;
    private int openLevelsTillLevel = 0;
    /// <summary>
    /// Subtracts one from the private field; with the default of 0 this returns -1.
    /// </summary>
    public static int openLevelsForTesting { get { return Instance.openLevelsTillLevel - 1;} }
    public int LifeRateSeconds;
    public int QuestsRateSeconds;
    private static GameDefines Instance;
    public static bool localIapTesting = false;
    
    private static readonly System.TimeSpan questRateLocal = new System.TimeSpan(hours: 72, minutes: 0, seconds: 0);
    public static System.TimeSpan lifeAddRate
    {
        // In debug mode the inspector value is used, so a LifeRateSeconds of 60 gives one minute;
        // otherwise the fixed 30 minutes applies.
        get { return DebugMode ? System.TimeSpan.FromSeconds (Instance.LifeRateSeconds) : lifeRate; }
    }
    
    public static System.TimeSpan questRate
    {
        get { return DebugMode ? System.TimeSpan.FromSeconds(Instance.QuestsRateSeconds) : questRateLocal; }
    }
#endregion

    void Awake()
    {
        Instance = this;
        // The two local rates are set to these same values above, so in this code only
        // AdsManager.rate or localIapTesting can trigger debug mode.
        if (lifeRate != new System.TimeSpan(hours: 0, minutes: 30, seconds: 0) ||
            questRateLocal != new System.TimeSpan(hours: 72, minutes: 0, seconds: 0) ||
            AdsManager.rate != System.TimeSpan.FromMinutes(5) ||
            localIapTesting)
        {
            DebugMode = true;
            Debug.LogError("Times are incorrect");
        }
        // DevelopmentBuildLabel must be assigned in the inspector for this call to work.
        DevelopmentBuildLabel.SetActive(DebugMode);
    }
}
