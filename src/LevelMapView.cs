/*
 * Shows one page of the level map inside a scrolling column. It loads the page's sprite sheet from
 * Resources, lays out the background, decorative sprites, pictures and LevelView buttons for its
 * map index, and places itself vertically by that index. The scroll controller calls UpdateView
 * with its current index, and positionInPack adds this view's slot to it; a map index at or past
 * ElementCount hides the piece and releases its sheet. LevelsController.OnlevelStateChange
 * refreshes the pictures and the quest button that leads to the next map. The top and bottom
 * buttons shift the scroll controller by one map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelMapView : MonoBehaviour, IViewUpdate
{
    private SpriteRenderer background;
    private SpriteRenderer[] sprites;
    private SpriteRenderer[] pictures;
    private LevelView[] views;
    private CustomButton transitionButton;
    public ScrollController myMainScrollController;
    /// <summary>
    /// Sprite sheet of the map prefab currently loaded; non-null means its sprites are registered
    /// in the shared SpriteManager and must be removed before another sheet is loaded.
    /// </summary>
    private SpriteManager mySpriteManager;

    private CustomTransitionButton topTransitionButton;
    private CustomTransitionButton bottomTransitionButton;

    /// <summary>
    /// Slot of this view among the pieces on screen, added to the scroll index to get the map
    /// index.
    /// </summary>
    public int positionInPack;

    //Map Index
    private int index;

    /// <summary>
    /// Number of the last level shown on this map; stays 0 until UpdateMapPiece first runs.
    /// </summary>
    private int lastLevelNumber;


    void Awake()
    {
        Init();

        // Asks for the level after this map's last one, e.g. last level 20 gives levelNum 21.
        transitionButton.ButtonPressed += delegate{
            ButtonPress data = new ButtonPress();
            data.buttonName = "questbutton_btn";
            data.levelNum = lastLevelNumber+1;
            Events.instance.Raise(data);
        };

        // Top moves the scroll one map forward, bottom one map back.
        topTransitionButton.ButtonPressed += delegate {
            myMainScrollController.MapShift(1);
        };

        bottomTransitionButton.ButtonPressed += delegate {
            myMainScrollController.MapShift(-1);      
        };

    }

    /// <summary>
    /// Each lookup runs only while its field is still null and finds children by fixed names. The
    /// subscription made here is removed in OnDestroy. Clearing mySpriteManager keeps the first
    /// UpdateMapPiece from unloading a sheet.
    /// </summary>
    private void Init()
    {
        if (views == null)
        {
            views = GetComponentsInChildren<LevelView>();
        }

        if (background == null)
        {

            background = transform.FindChild("Background").GetComponent<SpriteRenderer>();
        }
        if (sprites == null)
        {
            sprites = transform.FindChild("Sprites").GetComponentsInChildren<SpriteRenderer>(true);
        }

        if (pictures == null)
        {
            pictures = transform.FindChild("Pictures").GetComponentsInChildren<SpriteRenderer>(true);
        }

        if (transitionButton == null)
        {
            transitionButton = transform.FindChild("MapTransitionButton").GetComponent<CustomButton>();
        }

        if (topTransitionButton == null)
        {
            topTransitionButton = transform.FindChild("TopTransitionButton").GetComponent<CustomTransitionButton>();
            topTransitionButton.Active = true;

        }

        if (bottomTransitionButton == null)
        {
            bottomTransitionButton = transform.FindChild("BottomTransitionButton").GetComponent<CustomTransitionButton>();
            bottomTransitionButton.Active = true;

        }

        LevelsController.Instance.OnlevelStateChange += LevelChangeState;

        mySpriteManager = null;
    }

    void OnDestroy()
    {
        LevelsController.Instance.OnlevelStateChange -= LevelChangeState;
    }


    /// <summary>
    /// Rebuilds the piece for the current index over several frames. The old sheet is unloaded and
    /// two frames pass, then the new sheet is loaded and two more frames pass before any sprite is
    /// looked up by name.
    /// </summary>
    IEnumerator UpdateMapPiece()
    {
        if (mySpriteManager != null)
        {
            UnloadOldMap();
            yield return null;
            yield return null;
        }
        LoadNewMap(index);

        yield return null;
        yield return null;

        SetBackground();

        Level[] levels = LevelsController.Instance.GetLevels(index);

        // Relies on GetLevels returning at least one level; this number drives both quest button
        // checks.
        lastLevelNumber = levels[levels.Length - 1].Number;

        for (int i = 0; i < views.Length; i++)
        {
            // Views beyond the level count are hidden, e.g. 12 views and 10 levels hide views 10
            // and 11.
            if (i < levels.Length)
            {
                views[i].gameObject.SetActive(true);
                views[i].Model = levels[i];
            }
            else
            {
                views[i].gameObject.SetActive(false);
            }
        }

        SetPictures();
        SetSprites();
        SetTransitionButtons();

        // Pictures stay hidden while the map's first level is closed. LevelChangeState shows them
        // again when a key level on this map changes.
        if (!levels[0].IsOpen)
        {
            foreach (var item in pictures)
            {
                item.gameObject.SetActive(false);
            }
        }


        // The position comes per map index from LevelsController, at depth -5, the same depth
        // LevelView gives its buttons.
        Vector2 buttonPos = LevelsController.Instance.GetButtonPosition(index);
        transitionButton.transform.localPosition = new Vector3(buttonPos.x, buttonPos.y, -5);

        // The arrow shows only when the piece's last level (index lastLevelNumber - 1) is open and
        // starred, the next piece's first level is still closed and this is not the last map.
        if (lastLevelNumber >= GameLevelManagerScript.MaxLevel() || !LevelsController.Instance.GetLevel(lastLevelNumber - 1).IsOpen || LevelsController.Instance.GetLevel(lastLevelNumber - 1).Stars <= 0 || LevelsController.Instance.GetLevel(lastLevelNumber).IsOpen)
        {
            transitionButton.Active = false;
            transitionButton.transform.FindChild("Arrow").gameObject.SetActive(false);
        }
        else
        {
            transitionButton.Active = true;
            transitionButton.transform.FindChild("Arrow").gameObject.SetActive(true);
        }

        // Each piece sits index * distance up the content, e.g. index 3 with distance 100 gives y
        // 300.
        Vector3 newPos = new Vector3(transform.localPosition.x, index * myMainScrollController.distance, transform.localPosition.z);
        transform.localPosition = newPos;
    }

    /// <summary>
    /// Removes each sprite of the loaded sheet from the shared SpriteManager list, forgets the
    /// sheet, then asks Unity to unload unreferenced assets. Does nothing when no sheet is loaded.
    /// </summary>
    public void UnloadOldMap()
    {
        if (mySpriteManager != null)
        {
            //Unload old sprite sheet

            foreach (var item in mySpriteManager.sprites)
            {
                SpriteManager.Instance.sprites.Remove(item);
            }

            mySpriteManager = null;

            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// Loads the prefab at "Map/levelMap" + i, e.g. map 2 from "Map/levelMap2", and appends its
    /// sprites to SpriteManager.Instance so GetSprite can find them by name. Call UnloadOldMap
    /// first, as UpdateMapPiece does, so that only one sheet's sprites are registered at a time.
    /// </summary>
    public void LoadNewMap(int i)
    {

        string pathName = "Map/levelMap" + i;
        GameObject mapPrefab = Resources.Load(pathName) as GameObject;
        mySpriteManager = mapPrefab.GetComponent<SpriteManager>();

        //Load new sprite sheet
        foreach (var item in mySpriteManager.sprites)
        {
            SpriteManager.Instance.sprites.Add(item);
        }
    }

    /// <summary>
    /// Clears every renderer's sprite first, so that no renderer still references the sheet when
    /// UnloadUnusedAssets runs.
    /// </summary>
    public void UnloadResources()
    {
        background.sprite = null;
        foreach (var item in sprites)
        {
            item.sprite = null;
        }
        foreach (var pic in pictures)
        {
            pic.sprite = null;
        }

        UnloadOldMap();
    }

    /// <summary>
    /// The map index is the scroll index plus this slot, e.g. scroll index 4 and slot 2 give map 6.
    /// </summary>
    public void UpdateView(int newindex)
    {
        index = newindex + positionInPack;

        if (newindex + positionInPack < myMainScrollController.ElementCount)
        {
            gameObject.SetActive(true);
            StartCoroutine(UpdateMapPiece());
        }
        else
        {
            Hide();
        }
    }

    private void Hide()
    {
        if (mySpriteManager != null)
        {
            UnloadOldMap();
        }

        gameObject.SetActive(false);

    }

    /// <summary>
    /// Sprite names are 1-based, so map 0 uses "MapBackground1".
    /// </summary>
    private void SetBackground()
    {
        SetSprite(background, "MapBackground" + (index + 1));
        background.transform.localPosition = new Vector3(0, 0, -1);
    }

    /// <summary>
    /// Uses one picture renderer per position, named MapPicture{map}_{n} with both numbers 1-based.
    /// The pictures array must hold at least as many renderers as there are positions.
    /// </summary>
    private void SetPictures()
    {
        Vector2[] positions = LevelsController.Instance.GetPicturesPositions(index);
        for (int i = 0; i < positions.Length; i++)
        {
            SetSprite(pictures[i], string.Format("MapPicture{0}_{1}", index + 1, i + 1), new Vector3(positions[i].x, positions[i].y, -3));
            pictures[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Both buttons start hidden. The bottom one shows only on slot 0 while the scroll index is
    /// above 0. The top one shows only on the last on-screen slot when that slot is not the final
    /// map. E.g. with 3 slots, CurrentIndex 2 and ElementCount 6, slot 2 holds map 4 rather than 5,
    /// so the top button shows.
    /// </summary>
    private void SetTransitionButtons()
    {
        bottomTransitionButton.gameObject.SetActive(false);
        topTransitionButton.gameObject.SetActive(false);
        if (positionInPack == 0)
            if (myMainScrollController.CurrentIndex > 0)
                bottomTransitionButton.gameObject.SetActive(true);

        if ((!((positionInPack + myMainScrollController.CurrentIndex) == (myMainScrollController.ElementCount - 1))) && positionInPack == myMainScrollController.maxElementOnScreen - 1)
            topTransitionButton.gameObject.SetActive(true);

    }

    /// <summary>
    /// Maps 0 and 1 share sprite set 1; from map 2 on the set is index + 1, e.g. map 2 uses
    /// MapSprite3_n.
    /// </summary>
    private void SetSprites()
    {

        Vector2[] positions = LevelsController.Instance.GetSpritesPositions(index);
        int offset = index + 1;
        if (index == 0 || index == 1)
            offset = 1;
        for (int i = 0; i < sprites.Length; i++)
        {
            // Each renderer is hidden first, so any renderer that matches no case below stays
            // hidden.
            sprites[i].gameObject.SetActive(false);

            // On slot 0, renderer 1 becomes the bottom border; this takes precedence over the top
            // border, which renderer 1 shows on the last slot and on the last map.
            if (positionInPack == 0 && i == 1)
            {
                SetSprite(sprites[i], "BottomBorder", new Vector3(0, -78.82462f, -4));
                sprites[i].gameObject.SetActive(true);
            }
            else if (i == 1 && (positionInPack == myMainScrollController.maxElementOnScreen - 1 || index == myMainScrollController.ElementCount - 1))
            {
                SetSprite(sprites[i], "TopBorder", new Vector3(0, 78.5f, -4));
                sprites[i].gameObject.SetActive(true);
            }
            else if (i < positions.Length)
            {
                SetSprite(sprites[i], string.Format("MapSprite{0}_{1}", offset, i + 1), new Vector3(positions[i].x, positions[i].y, -4));
                sprites[i].gameObject.SetActive(true);
            }
        }
    }

    private void SetSprite(SpriteRenderer render, string name)
    {
        render.gameObject.SetActive(true);
        render.sprite = SpriteManager.Instance.GetSprite(name);
    }

    private void SetSprite(SpriteRenderer render, string name, Vector3 position)
    {
        SetSprite(render, name);
        render.transform.localPosition = position;
    }

    /// <summary>
    /// Grows the renderer from scale 0.5 by twice the frame time per step until it passes 1.3, then
    /// shrinks it until it drops to 1, and finally sets it to exactly 1. The y scale follows the x
    /// value.
    /// </summary>
    private IEnumerator PictureEffect(SpriteRenderer render)
    {

        render.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        render.gameObject.SetActive(true);
        while (render.transform.localScale.x < 1.3f)
        {
            render.transform.localScale = new Vector3(render.transform.localScale.x + Time.deltaTime * 2, render.transform.localScale.x + Time.deltaTime * 2, 1);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        while (render.transform.localScale.x > 1)
        {
            render.transform.localScale = new Vector3(render.transform.localScale.x - Time.deltaTime * 2, render.transform.localScale.x - Time.deltaTime * 2, 1);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        render.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// A key level changing on this map shows all of the map's pictures, undoing the hiding done in
    /// UpdateMapPiece. The quest button test below is the inverse of the one in UpdateMapPiece, so
    /// the two must change together.
    /// </summary>
    private void LevelChangeState(Level level)
    {
        if (level.Location == index)
        {
            if (level.KeyLevel)
            {
                for (int i = 0; i < LevelsController.Instance.GetPicturesPositions(index).Length; i++)
                {
                    pictures[i].gameObject.SetActive(true);
                }
            }
        }

        // lastLevelNumber is still 0 before UpdateMapPiece has run, and the check below reads
        // level lastLevelNumber - 1.
        if (lastLevelNumber == 0) return;
        if (lastLevelNumber < GameLevelManagerScript.MaxLevel() && LevelsController.Instance.GetLevel(lastLevelNumber - 1).IsOpen && LevelsController.Instance.GetLevel(lastLevelNumber - 1).Stars > 0 && !LevelsController.Instance.GetLevel(lastLevelNumber).IsOpen)
        {
            transitionButton.Active = true;
            transitionButton.transform.FindChild("Arrow").gameObject.SetActive(true);
        }
        else
        {
            transitionButton.Active = false;
            transitionButton.transform.FindChild("Arrow").gameObject.SetActive(false);
        }


    }
}
