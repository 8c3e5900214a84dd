// Stands in for a friend as the Facebook sign-in service reports it.

/// <summary>
/// Installed tells whether the friend has the game too.
/// </summary>
public class FacebookFriend
{
    public string Name;
    public string ID;
    public bool Installed;

    public FacebookFriend(string name, string id, bool installed)
    {
        Name = name;
        ID = id;
        Installed = installed;
    }
}
