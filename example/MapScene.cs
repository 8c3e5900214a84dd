using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds in code what the map's scene holds: the game's settings, a ScrollController with two map
/// pieces (twenty level views each, the quest and arrow buttons), the scene's SpriteManager, the map
/// sheets Map/levelMap&lt;i&gt;, and the friends' requests and inbox with their windows.
/// </summary>
public static class MapScene
{
    /// <summary>
    /// The scene's contact manager and the friends window's list, set by Build.
    /// </summary>
    public static ContactManager contactManager;
    public static ScrollControllerModificated friendsList;

    /// <summary>
    /// The map drawn from the levels as they are, after the pieces are filled.
    /// </summary>
    public static ScrollController Build()
    {
        GameObject defines = Engine.Prefab("GameDefines");
        defines.AddComponent<GameDefines>().DevelopmentBuildLabel = Child(defines, "DevelopmentBuildLabel");
        UnityEngine.Object.Instantiate(defines);
        new GameObject("SpriteManager").AddComponent<SpriteManager>().sprites.AddRange(Sprites("StarOne", "StarTwo", "StarThree", "MapBlue", "MapMagenta", "MapGreen", "MapOrange", "MapRed"));
        for (int i = 0; i < GameDefines.MapElementCount; i++)
        {
            GameObject sheet = Engine.Prefab("levelMap" + i);
            sheet.AddComponent<SpriteManager>().sprites.AddRange(Sprites("MapBackground" + (i + 1)));
            Engine.Register("Map/levelMap" + i, sheet);
        }

        ScrollController scroll = new GameObject("Map").AddComponent<ScrollController>();
        scroll.distance = 157f;
        scroll.maxElementOnScreen = 2;
        GameObject piecePrefab = PiecePrefab();
        for (int slot = 0; slot < scroll.maxElementOnScreen; slot++)
        {
            LevelMapView piece = ((GameObject)UnityEngine.Object.Instantiate(piecePrefab)).GetComponent<LevelMapView>();
            piece.name = "Piece" + slot;
            piece.transform.parent = scroll.transform;
            piece.positionInPack = slot;
            piece.myMainScrollController = scroll;
        }

        GameObject social = new GameObject("Social");
        contactManager = social.AddComponent<ContactManager>();
        social.AddComponent<PubnubAdapter>().contactManager = contactManager;
        new GameObject("UnlockWindow").AddComponent<UnlockNewLevelsWindow>();
        BackgroundWindow background = new GameObject("Background").AddComponent<BackgroundWindow>();
        background.envelope = new GameObject("Envelope");
        background.envelopeText = background.envelope.AddComponent<TextMesh>();
        // The friends window stands beside the map, so its rows and the map's buttons do not overlap.
        GameObject window = new GameObject("PubNubWindow");
        window.AddComponent<PubNubWindow>();
        window.transform.position = new Vector3(100, 0, 0);
        friendsList = Child(window, "List").AddComponent<ScrollControllerModificated>();
        Scene.SetSerialized(friendsList, "itemPrefab", RowPrefab());
        Scene.SetSerialized(friendsList, "contactManager", contactManager);

        Settle();
        return scroll;
    }

    /// <summary>
    /// Frames enough for the pieces to unload, load and fill.
    /// </summary>
    public static void Settle()
    {
        Engine.Frames(6);
    }

    /// <summary>
    /// A press at the point, then a release the given distance to its right.
    /// </summary>
    public static void Tap(Vector3 point, float drag = 0f)
    {
        Engine.MouseDown(point);
        Engine.Frame();
        Engine.MouseUp(point + new Vector3(drag, 0, 0));
        Engine.Frame();
    }

    /// <summary>
    /// A tap on the friends list's row i (rows are stacked 17 units apart from the list's origin).
    /// </summary>
    public static void TapRow(int i)
    {
        Tap(friendsList.transform.position + new Vector3(0, -17 * i, 0));
    }

    public static Transform Piece(ScrollController scroll, int slot)
    {
        return scroll.transform.Find("Piece" + slot);
    }

    public static LevelView View(ScrollController scroll, int slot, int i)
    {
        return Piece(scroll, slot).GetComponentsInChildren<LevelView>(true)[i];
    }

    public static CustomButton LevelButton(LevelView view)
    {
        return view.transform.Find("Button").GetComponent<CustomButton>();
    }

    public static bool Shown(Component owner, string path)
    {
        return owner.transform.Find(path).gameObject.activeSelf;
    }

    public static string Text(LevelView view)
    {
        return view.transform.Find("Text").GetComponent<TextMesh>().text;
    }

    public static string SpriteName(Component owner, string path)
    {
        return owner.transform.Find(path).GetComponent<SpriteRenderer>().sprite.name;
    }

    private static Sprite[] Sprites(params string[] names)
    {
        return names.Select(name => new Sprite { name = name }).ToArray();
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static T Button<T>(GameObject go, Vector3 position) where T : CustomButton
    {
        go.transform.localPosition = position;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Collider2D>().size = new Vector2(10f, 10f);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A row: the button with its collider, a text and an icon; sprite "On" shows it selected.
    /// </summary>
    private static GameObject RowPrefab()
    {
        GameObject row = Engine.Prefab("Row");
        SpriteRenderer sprite = row.AddComponent<SpriteRenderer>();
        row.AddComponent<Collider2D>().size = new Vector2(40, 15);
        SelectableButton button = row.AddComponent<SelectableButton>();
        Scene.SetSerialized(button, "textMesh", Child(row, "Text").AddComponent<TextMesh>());
        Scene.SetSerialized(button, "messageImage", Child(row, "Image").AddComponent<SpriteRenderer>());
        Scene.SetSerialized(button, "background", sprite);
        Scene.SetSerialized(button, "buttonSprites", Sprites("Off", "On"));
        return row;
    }

    private static GameObject PiecePrefab()
    {
        GameObject piece = Engine.Prefab("MapPiece");
        Child(piece, "Background").AddComponent<SpriteRenderer>();
        GameObject sprites = Child(piece, "Sprites");
        GameObject pictures = Child(piece, "Pictures");
        for (int i = 0; i < 3; i++)
        {
            Child(sprites, "Sprite" + i).AddComponent<SpriteRenderer>();
            Child(pictures, "Picture" + i).AddComponent<SpriteRenderer>();
        }
        GameObject quest = Child(piece, "MapTransitionButton");
        Child(quest, "Arrow");
        Button<CustomButton>(quest, Vector3.zero);
        Button<CustomTransitionButton>(Child(piece, "TopTransitionButton"), new Vector3(40f, 75f, -6f));
        Button<CustomTransitionButton>(Child(piece, "BottomTransitionButton"), new Vector3(40f, -75f, -6f));
        for (int i = 0; i < 20; i++)
        {
            GameObject view = Child(piece, "Level" + i);
            Child(view, "Stars").AddComponent<SpriteRenderer>();
            Child(view, "Text").AddComponent<TextMesh>();
            Child(view, "TextShadow").AddComponent<TextMesh>();
            Child(view, "Arrow");
            CustomButton button = Button<CustomButton>(Child(view, "Button"), Vector3.zero);
            typeof(LevelView).GetField("levelButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view.AddComponent<LevelView>(), button);
        }
        piece.AddComponent<LevelMapView>();
        return piece;
    }
}
