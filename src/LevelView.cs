/*
 * Draws one level button on the map from a Level model: its position, its number text and shadow,
 * its colour sprite, its star sprite, and an arrow that marks an open level with no stars.
 * Assigning Model subscribes to the level's UpdateView event and redraws at once, and later
 * changes to the model redraw through that event. Pressing the button raises a "level_btn" event
 * carrying the level number.
 */
using UnityEngine;

public class LevelView : MonoBehaviour
{

    [SerializeField]
    private CustomButton levelButton;

    private Level model;

    public Level Model
    {
        get
        {
            return model;
        }

        // Needs Init to have run, since UpdateLevel writes to the text meshes it finds.
        set
        {
            model = value;
            model.UpdateView += UpdateView;
            UpdateLevel();
        }
    }


    private SpriteRenderer stars;
    private TextMesh text;
    private TextMesh textShadow;

    private Transform arrow;

    void Awake()
    {
        Init();
    }

    void Start()
    {
        // Presses that arrive while no model is assigned are ignored.
        levelButton.ButtonPressed += delegate {

            if (model != null)
            {
                ButtonPress data = new ButtonPress();
                data.buttonName = "level_btn";
                data.levelNum = Model.Number;
                Events.instance.Raise(data);
            }

        };

    }


    private void UpdateLevel()
    {
        // Depth -5 matches the map's quest button.
        transform.localPosition = new Vector3(Model.Position.x, Model.Position.y, -5);
        text.text = model.Number.ToString();
        textShadow.text = model.Number.ToString();
        UpdateView();
    }

    void Init()
    {
        if (stars == null)
        {
            stars = transform.FindChild("Stars").GetComponent<SpriteRenderer>();
        }
        if (text == null)
        {
            text = transform.FindChild("Text").GetComponent<TextMesh>();
        }
        if (textShadow == null)
        {
            textShadow = transform.FindChild("TextShadow").GetComponent<TextMesh>();
        }

        if (arrow == null)
        {
            arrow = transform.FindChild("Arrow");
        }
    }

    /// <summary>
    /// The arrow shows only for an open level with no stars; an open level with 2 stars, or a
    /// closed one, hides it. LevelType.None has no case, so the button keeps its current sprite. A
    /// closed level deactivates the button, hides the stars and returns early.
    /// </summary>
    private void UpdateView()
    {

        if (Model.IsOpen && Model.Stars == 0)
        {
            arrow.gameObject.SetActive(true);
        }
        else
        {
            if (arrow.gameObject.activeSelf)
            {
                arrow.gameObject.SetActive(false);
            }
        }

        switch (model.Type)
        {
            case Level.LevelType.Blue:
                SetSprite(levelButton.MyRenderer, "MapBlue");
                break;

            case Level.LevelType.Green:
                SetSprite(levelButton.MyRenderer, "MapGreen");
                break;

            case Level.LevelType.Magenta:
                SetSprite(levelButton.MyRenderer, "MapMagenta");
                break;

            case Level.LevelType.Orange:
                SetSprite(levelButton.MyRenderer, "MapOrange");
                break;

            case Level.LevelType.Red:
                SetSprite(levelButton.MyRenderer, "MapRed");
                break;

        }

        if (!Model.IsOpen)
        {
            levelButton.Active = false;
            stars.gameObject.SetActive(false);
            return;
        }
        else
        {
            levelButton.Active = true;
        }

        // Counts 1 to 3 each pick a sprite; 0 or any other value hides the stars.
        switch (model.Stars)
        {
            case 1:
                SetSprite(stars, "StarOne");
                break;

            case 2:
                SetSprite(stars, "StarTwo");
                break;

            case 3:
                SetSprite(stars, "StarThree");
                break;

            default:
                stars.gameObject.SetActive(false);
                break;
        }
    }

    public void SetSprite(SpriteRenderer renderer, string name)
    {
        renderer.gameObject.SetActive(true);
        renderer.sprite = SpriteManager.Instance.GetSprite(name);
    }

}
