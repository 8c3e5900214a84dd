/// <summary>
/// Holds the ad rate, which GameDefines checks against its literal.
/// </summary>
public static class AdsManager
{
    public static readonly System.TimeSpan rate = new System.TimeSpan(hours: 0, minutes: 5, seconds: 0);
}
