/// <summary>
/// The ad events GAHelper.AdMobAction reports, e.g. "AdMob:FailedToLoad".
/// </summary>
public enum AdMobAction
{
    Requested,
    Loaded,
    FailedToLoad,
    Opened,
    Closed,
    LeftApplication
}
