using System.Reflection;
using UnityEngine;

/// <summary>
/// A player's social scene built in code: the contact manager, the server adapter, the windows and
/// the friends/inbox list, as the game's scene holds them.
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
    /// The game started for this player, after its first frame (Start has loaded the boxes and asked
    /// the server for messages).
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
        SocialScene scene = new SocialScene();
        GameObject social = new GameObject("Social");
        scene.contacts = social.AddComponent<ContactManager>();
        social.AddComponent<PubnubAdapter>().contactManager = scene.contacts;
        new GameObject("UnlockWindow").AddComponent<UnlockNewLevelsWindow>();

        scene.background = new GameObject("Background").AddComponent<BackgroundWindow>();
        scene.background.envelope = new GameObject("Envelope");
        scene.background.envelopeText = scene.background.envelope.AddComponent<TextMesh>();

        GameObject window = new GameObject("PubNubWindow");
        window.AddComponent<PubNubWindow>();
        GameObject listObject = new GameObject("List");
        listObject.transform.parent = window.transform;
        scene.list = listObject.AddComponent<ScrollControllerModificated>();
        Set(scene.list, "itemPrefab", RowPrefab());
        Set(scene.list, "contactManager", scene.contacts);

        Engine.Frame();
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

    /// <summary>
    /// A tap on the list's row i (rows are stacked 17 units apart from the list's origin).
    /// </summary>
    public static void TapRow(int i)
    {
        Engine.MouseDown(new Vector3(0, -17 * i, 0));
        Engine.Frame();
        Engine.MouseUp(new Vector3(0, -17 * i, 0));
        Engine.Frame();
    }

    /// <summary>
    /// A row: the button with its collider, a text and an icon; sprite "On" shows it selected.
    /// </summary>
    private static GameObject RowPrefab()
    {
        GameObject row = Engine.Prefab("Row");
        GameObject text = new GameObject("Text");
        text.transform.parent = row.transform;
        GameObject image = new GameObject("Image");
        image.transform.parent = row.transform;

        SpriteRenderer sprite = row.AddComponent<SpriteRenderer>();
        row.AddComponent<Collider2D>().size = new Vector2(40, 15);
        SelectableButton button = row.AddComponent<SelectableButton>();
        Set(button, "textMesh", text.AddComponent<TextMesh>());
        Set(button, "messageImage", image.AddComponent<SpriteRenderer>());
        Set(button, "background", sprite);
        Sprite off = new Sprite();
        off.name = "Off";
        Sprite on = new Sprite();
        on.name = "On";
        Set(button, "buttonSprites", new[] { off, on });
        return row;
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
