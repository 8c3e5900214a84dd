/*
 * Builds the game's scene in code and drives it the way player input would. BuildGame sets the
 * level and wires a GameField and a GameControllerScript onto one object, giving them blank named
 * sprites, prefabs from Engine.Prefab, AudioSources and plain materials. It then runs a frame so
 * the components start. Swipe presses and releases the mouse over two brick positions, and
 * RunUntilStill advances frames until the controller waits for input again. Board and Candy read
 * the static GameBricks grid and the field's block grid into text, so BuildGame must run before
 * either. SetSerialized writes non-public fields and is also used by MapScene.
 */
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds in code what the game's scene and prefabs hold (blank sprites, silent sounds) and plays
/// the mouse, as the engine would.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The game controller and its field on the given level, after their first frame (Start has read
    /// the level and filled the board).
    /// </summary>
    public static GameControllerScript BuildGame(int level)
    {
        // The static level is set before any component exists, so the controller's first frame
        // sees this level.
        GameLevelManagerScript.currentLevel = level;

        GameObject controllerObject = new GameObject("GameController");
        GameField field = controllerObject.AddComponent<GameField>();
        field.block = FieldBlockPrefab();
        field.rotations = new int[16];
        field.firstLayerSprites = Sprites("Border", 16);
        field.jello = Blank("Jelly");
        field.doubleJelloBlock = Blank("DoubleJelly");
        field.prisonBlock = Blank("Prison");
        field.marmalade = Blank("Marmalade");
        field.zefir = Blank("Zefir");
        field.toffeeTornado = Blank("ToffeeTornado");

        GameControllerScript controller = controllerObject.AddComponent<GameControllerScript>();
        controller.gameField = field;
        controller.brickPrefab = BrickPrefab();
        controller.tornadoPrefab = TornadoPrefab();
        controller.GreenCandy = Blank("Green");
        controller.RedCandy = Blank("Red");
        controller.BlueCandy = Blank("Blue");
        controller.BrownCandy = Blank("Brown");
        controller.YellowCandy = Blank("Yellow");
        controller.MagentaCandy = Blank("Magenta");
        controller.MegaCandy = Blank("MegaCandy");
        controller.jfRegularSprites = Sprites("JellyFish", 6);
        controller.jfPSprites = Sprites("JellyFishPacked", 6);
        controller.jfSVSprites = Sprites("JellyFishStriped", 6);
        controller.jfSpriteMega = Blank("JellyFishMega");
        controller.CandyCanonBomb = Blank("CannonBomb");
        controller.CandyCanonCoil = Blank("CannonCoil");
        controller.CandyCanonDiamond = Blank("CannonDiamond");
        controller.CandyCanonCoilBomb = Blank("CannonCoilBomb");
        controller.CandyCanonCoilDiamond = Blank("CannonCoilDiamond");
        controller.CandyCanonDiamondBomb = Blank("CannonDiamondBomb");
        controller.regularSound = controllerObject.AddComponent<AudioSource>();
        controller.strippedSound = controllerObject.AddComponent<AudioSource>();
        controller.packedSound = controllerObject.AddComponent<AudioSource>();
        controller.megaSound = controllerObject.AddComponent<AudioSource>();
        // Each of the 11 slots gets its own Material, so no entry is left null.
        controller.trailMaterials = new Material[11];
        for (int i = 0; i < controller.trailMaterials.Length; i++)
        {
            controller.trailMaterials[i] = new Material();
        }

        // A single frame lets the newly added components start before the controller is handed
        // back.
        Engine.Frame();
        return controller;
    }

    /// <summary>
    /// A press on cell (y, x) and a release on cell (y2, x2), then frames until the board is still.
    /// </summary>
    public static void Swipe(int y, int x, int y2, int x2)
    {
        // GetBrickPositionStatic takes the column first, so the row-first arguments of Swipe are
        // passed in swapped order.
        Engine.MouseDown(GameControllerScript.GetBrickPositionStatic(x, y));
        Engine.Frame();
        Engine.MouseUp(GameControllerScript.GetBrickPositionStatic(x2, y2));
        Engine.Frame();
        // Frames run only after the release, so the swap and any cascades it causes finish before
        // the caller reads the board.
        RunUntilStill();
    }

    /// <summary>
    /// Runs frames until the board takes a swipe again or the level is over (at most two minutes of game time).
    /// </summary>
    public static void RunUntilStill()
    {
        // The loop stops early on gameOver. If the controller never returns to WaitingForInput,
        // the loop returns after 6000 frames anyway.
        for (int i = 0; i < 6000 && !GameControllerScript.gameOver; i++)
        {
            Engine.Frame();
            // The state is checked after each frame, so at least one frame always runs, even when
            // the board was already waiting.
            if (GameControllerScript.gameSubState == GameControllerScript.GameSubStateEnum.WaitingForInput)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The board from the top row down: each cell's candy (colour letter, special mark) and its outer layer.
    /// </summary>
    public static string Board(GameControllerScript controller)
    {
        StringBuilder text = new StringBuilder();
        // The column width is the longest layer type name over every block, so all cells line up.
        int width = 0;
        foreach (FieldBlockScript block in controller.gameField.fieldBlockScripts)
        {
            width = System.Math.Max(width, block.type.Length);
        }
        // Rows print from the top index down, so row 0 comes last, just above the column numbers.
        // Each row label is padded to two characters.
        for (int y = GameControllerScript.verticalSize - 1; y >= 0; y--)
        {
            text.Append(y.ToString().PadLeft(2)).Append(' ');
            for (int x = 0; x < GameControllerScript.horisontalSize; x++)
            {
                string layer = controller.gameField.fieldBlockScripts[y, x].type;
                // Each cell is a space, the candy padded to 4 and the layer padded to width. With
                // width 6, every cell takes 11 characters.
                text.Append(' ').Append(Candy(GameControllerScript.GameBricks[y, x]).PadRight(4)).Append(layer.PadRight(width));
            }
            text.AppendLine();
        }
        // The three spaces match the two-character row label plus its space.
        text.Append("   ");
        for (int x = 0; x < GameControllerScript.horisontalSize; x++)
        {
            // Each column number is padded to width + 4 after its leading space, giving it the
            // same span as a cell. With width 6, that is 11 characters.
            text.Append(' ').Append(x.ToString().PadRight(width + 4));
        }
        return text.AppendLine().ToString();
    }

    /// <summary>
    /// G R B N Y M for the colours, * MegaCandy, D diamond, C chocolate, O coil; then - or | striped
    /// (row or column), # packed, @ exploded packed, j jellyfish, b and the timer for a bomb.
    /// </summary>
    public static string Candy(PlaneScript brick)
    {
        if (brick == null)
        {
            // An empty cell, where there is no brick, prints as a dot.
            return ".";
        }
        // The letter is picked by the BrickType's integer value: 0 gives G and 6 gives *. A value
        // of 11 or more makes Substring throw ArgumentOutOfRangeException.
        string candy = "GRBNYM*DCOW".Substring((int)brick.BrickType, 1);
        switch (brick.BrickSuperType)
        {
            case PlaneScript.BrickSuperTypeEnum.Striped:
                // Horisontal gives "-", and every other orientation gives "|".
                return candy + (brick.BrickOrientation == PlaneScript.BrickOrientationEnum.Horisontal ? "-" : "|");
            case PlaneScript.BrickSuperTypeEnum.Packed:
                return candy + "#";
            case PlaneScript.BrickSuperTypeEnum.ExplodedPacked:
                return candy + "@";
            case PlaneScript.BrickSuperTypeEnum.JellyFish:
                return candy + "j";
            case PlaneScript.BrickSuperTypeEnum.Bomb:
                // A bomb shows the text its timer TextMesh currently holds, so the mark grows as
                // long as that text.
                return candy + "b" + brick.bombTimerTextMesh.text;
            default:
                return candy;
        }
    }

    /// <summary>
    /// A sprite with only a name set, which stands where the game's art would be.
    /// </summary>
    private static Sprite Blank(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// Names run from name0 to name(count-1): Sprites("Gum", 3) gives Gum0, Gum1 and Gum2.
    /// </summary>
    private static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Blank(name + i);
        }
        return sprites;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Creates the child object and returns the component added to it rather than the object.
    /// </summary>
    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static void SetSerialized(object target, string field, object value)
    {
        // Only non-public instance fields declared on the runtime type are found. A name that
        // doesn't match makes GetField return null, so SetValue then throws
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static GameObject BrickPrefab()
    {
        GameObject brick = Engine.Prefab("Brick");
        PlaneScript plane = brick.AddComponent<PlaneScript>();
        plane.myAnim = brick.AddComponent<Animator>();
        plane.myCollider = brick.AddComponent<Collider2D>();
        // The collider is sized to brickSize, so a press at a brick's position lands on that
        // brick.
        plane.myCollider.size = GameControllerScript.brickSize;
        plane.myRenderer = Child<SpriteRenderer>(brick, "Sprite");
        plane.CandyPartSys = Child<ParticleSystem>(brick, "CandyParticles");
        plane.CirclePartSys = Child<ParticleSystem>(brick, "CircleParticles");
        plane.bombPartSys = Child<ParticleSystem>(brick, "BombParticles");
        plane.line = Child<LineRenderer>(brick, "Line");
        plane.line.materials = new[] { new Material() };
        plane.bombTimerTextMesh = Child<TextMesh>(brick, "BombTimer");
        plane.BonusRenderer = Child<SpriteRenderer>(brick, "Bonus");
        // This renderer is a non-public field, so it is reached through SetSerialized.
        SetSerialized(plane, "_chameleonRenderer", Child<SpriteRenderer>(brick, "Chameleon"));
        // Trail hands back both the renderer and, through the out parameter, the child object
        // holding it.
        plane.trail1Renderer = Trail(brick, "Trail1", out plane.trail1GO);
        plane.trail2Renderer = Trail(brick, "Trail2", out plane.trail2GO);
        plane.trail3Renderer = Trail(brick, "Trail3", out plane.trail3GO);
        plane.trail4Renderer = Trail(brick, "Trail4", out plane.trail4GO);

        // The jellyfish is a separate prefab, with an Animator and a Sprite child, that the brick
        // only keeps a reference to.
        GameObject jellyFish = Engine.Prefab("JellyFish");
        jellyFish.AddComponent<Animator>();
        Child<SpriteRenderer>(jellyFish, "Sprite");
        plane.jellyFishPrefab = jellyFish;
        return brick;
    }

    private static TrailRenderer Trail(GameObject brick, string name, out GameObject trailObject)
    {
        trailObject = Child(brick, name);
        TrailRenderer trail = trailObject.AddComponent<TrailRenderer>();
        // Every trail gets two fresh materials.
        trail.materials = new[] { new Material(), new Material() };
        return trail;
    }

    private static GameObject FieldBlockPrefab()
    {
        GameObject block = Engine.Prefab("FieldBlock");
        FieldBlockScript script = block.AddComponent<FieldBlockScript>();
        script.effectsAnimator = block.AddComponent<Animator>();
        script.firstLayer = Child<SpriteRenderer>(block, "FirstLayer");
        script.secondLayer = Child<SpriteRenderer>(block, "SecondLayer");
        script.thirdLayer = Child<SpriteRenderer>(block, "ThirdLayer");
        script.fourthLayer = Child<SpriteRenderer>(block, "FourthLayer");
        script.fifthLayer = Child<SpriteRenderer>(block, "FifthLayer");
        script.sixthLayer = Child<SpriteRenderer>(block, "SixthLayer");
        script.chocolateEm = Child(block, "ChocolateEmitter");
        script.chocEmBlockerRenderer = Child<SpriteRenderer>(block, "ChocolateEmitterBlocker");
        script.chocolateEmGumSprites = Sprites("Gum", 3);
        script.myBottomTeleportRenderer = Child<SpriteRenderer>(block, "BottomTeleport");
        script.myTopTeleportRenderer = Child<SpriteRenderer>(block, "TopTeleport");
        script.arrowSpriteRenderer = Child<SpriteRenderer>(block, "Arrow");
        // The cake-hit particle system is non-public too, so it is also set through SetSerialized.
        SetSerialized(script, "_cakeHit", Child<ParticleSystem>(block, "CakeHit"));
        return block;
    }

    private static GameObject TornadoPrefab()
    {
        GameObject tornado = Engine.Prefab("Tornado");
        tornado.AddComponent<TornadoController>();
        tornado.AddComponent<Animator>();
        Child<SpriteRenderer>(tornado, "Sprite");
        Child<ParticleSystem>(tornado, "Effect");
        return tornado;
    }
}
