/// <summary>
/// The player's and friends' social ids; this Android build takes them from Facebook.
/// </summary>
public static class SocialFeaturesHelper
{
    public static string SelfID
    {
        get { return FacebookAPI.UserID; }
    }

    public static string GetFriendsName(string id)
    {
        return FacebookAPI.GetFriendsNameByID(id);
    }
}
