// Stands in for the Facebook sign-in service: the host or a test signs a user in with a friends list.
using System.Collections.Generic;

public static class FacebookAPI
{
    /// <summary>
    /// The signed-in user's id; empty until SignIn.
    /// </summary>
    public static string UserID { get; private set; } = string.Empty;
    public static bool FriendsCollected { get; private set; }
    public static List<FacebookFriend> FacebookFriends { get; private set; } = new List<FacebookFriend>();

    /// <summary>
    /// Host call: the user with this id is signed in and their friends are collected, replacing
    /// any user signed in before.
    /// </summary>
    public static void SignIn(string userId, params FacebookFriend[] friends)
    {
        UserID = userId;
        FacebookFriends = new List<FacebookFriend>(friends);
        FriendsCollected = true;
    }

    /// <summary>
    /// An unknown ID gets a generic label, so the UI text always has a name.
    /// </summary>
    public static string GetFriendsNameByID(string id)
    {
        foreach (FacebookFriend friend in FacebookFriends)
        {
            if (friend.ID == id)
            {
                return friend.Name;
            }
        }

        return "your friend";
    }
}
