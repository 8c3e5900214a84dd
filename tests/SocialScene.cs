using UnityEngine;

/// <summary>
/// A player's game started on the map scene as the example builds it, with its contact manager,
/// background window and friends list at hand.
/// </summary>
public class SocialScene
{
    public ContactManager contacts;
    public BackgroundWindow background;
    public ScrollControllerModificated list;

    /// <summary>
    /// A fresh scene and PlayerPrefs with this player signed in; nothing built yet.
    /// </summary>
    public static void SignIn(string id, params FacebookFriend[] friends)
    {
        TestSetup.NewScene();
        FacebookAPI.SignIn(id, friends);
    }

    /// <summary>
    /// The game started for this player, once the scene has settled (Start has loaded the boxes and
    /// the server's answer has arrived).
    /// </summary>
    public static SocialScene Player(string id, params FacebookFriend[] friends)
    {
        SignIn(id, friends);
        return Build();
    }

    /// <summary>
    /// Quits and starts the game again on the same PlayerPrefs, with the boxes emptied as in a new
    /// process.
    /// </summary>
    public static SocialScene Restart(SocialScene scene)
    {
        Engine.Quit();
        scene.contacts.ClearInboxMessages();
        ContactManager.outboxLivesRequests.Clear();
        Engine.Reset();
        return Build();
    }

    public static SocialScene Build()
    {
        MapScene.Build();
        SocialScene scene = new SocialScene();
        scene.contacts = MapScene.contactManager;
        scene.background = Window.backgroundWindow;
        scene.list = MapScene.friendsList;
        return scene;
    }

    public static FacebookFriend Friend(string name, string id)
    {
        return new FacebookFriend(name, id, true);
    }

    /// <summary>
    /// What a player's adapter hands the server.
    /// </summary>
    public static void Mail(string from, string to, string text, int level = 0)
    {
        SocialAPI.Instance.SendMessage(new[] { new SocialAPIMessage(from, to, text, 0, level) });
    }
}
