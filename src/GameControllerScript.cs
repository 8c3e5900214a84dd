/*
 * Start turns the level matrix into the field and the bricks. Update then drives every frame: a
 * press and release on neighbouring cells becomes a swap. Once the bricks arrive, the swap becomes
 * a pair effect or matched lines. Queued effects play one per frame, each followed by the wait it
 * returns. The board then settles by dropping, teleporting, spawning and matching until nothing
 * changes, and only then does the move end and the victory check run. The board and its lists are
 * static, so the destroy effects read and change them directly, and Start must reset them for each
 * level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Plays one level: builds the board from the level file, turns a swipe into a swap, matches lines,
/// plays the destroy effects, lets candies fall and refills, and ends each move with the level's rules.
/// The board is indexed [y, x]; row 0 is the bottom one and candies fall toward it.
/// </summary>
public class GameControllerScript : MonoBehaviour
{
    /// <summary>
    /// The constructor takes y before x, matching the [y, x] indexing of GameBricks.
    /// </summary>
    public class VectorXY
    {
        public int X;
        public int Y;

        public VectorXY(int y, int x)
        {
            Y = y;
            X = x;
        }
    }

    /// <summary>
    /// Win and Loose end the level; bricks play their effects only in Gameplay.
    /// </summary>
    public enum GameStateEnum
    {
        Gameplay,
        Win,
        Loose
    }

    /// <summary>
    /// WaitingForInput is the still board that takes a swipe; BrickIsMovingDown covers the settling.
    /// </summary>
    public enum GameSubStateEnum
    {
        WaitingForInput,
        Swapping,
        SwappingBack,
        BrickIsMovingDown
    }

    /// <summary>
    /// Set in Awake; GetRandomBrickTypeExceptGivenOne reads the level's colours through it.
    /// </summary>
    public static GameControllerScript instance;
    /// <summary>
    /// A null entry is an empty cell. Each brick's positionY and positionX must name the cell that
    /// holds it, which PlaceBrick keeps in step.
    /// </summary>
    public static PlaneScript[,] GameBricks;
    public static int verticalSize;
    public static int horisontalSize;
    /// <summary>
    /// The world position of cell (0, 0); Start sets it so the board is centred on the origin.
    /// </summary>
    public static Vector2 fieldStart;
    /// <summary>
    /// World units per cell, used both to place bricks and to turn a touch back into a cell.
    /// </summary>
    public static Vector2 brickSize = new Vector2(15, 15);
    public static int score;
    public static int moves;
    public static bool gameOver;
    public static GameStateEnum gameState;
    public static GameSubStateEnum gameSubState;
    /// <summary>
    /// BoardIsMoving treats the board as busy until Time.time reaches this.
    /// </summary>
    public static float endSuperEffectTime;
    /// <summary>
    /// CreateGameBrick takes a brick object from here before it instantiates a new one.
    /// </summary>
    public static Queue<GameObject> CandiesPool = new Queue<GameObject>();
    public static List<VectorXY> Teleporters = new List<VectorXY>();
    public static List<VectorXY> ChocolateSpawners = new List<VectorXY>();
    public static List<ToffeeTornado> ToffeeTornados = new List<ToffeeTornado>();
    public static List<VectorXY> ToffeTornadoCracks = new List<VectorXY>();

    public GameField gameField;
    public GameObject brickPrefab;
    public GameObject tornadoPrefab;

    public float speed = 1;
    public float maxSpeed = 1000;
    public float acceleration = 0.05f;

    public Sprite GreenCandy;
    public Sprite RedCandy;
    public Sprite BlueCandy;
    public Sprite BrownCandy;
    public Sprite YellowCandy;
    public Sprite MagentaCandy;
    public Sprite MegaCandy;

    public Sprite[] jfRegularSprites;
    public Sprite[] jfPSprites;
    public Sprite[] jfSVSprites;
    public Sprite jfSpriteMega;

    public Sprite CandyCanonBomb;
    public Sprite CandyCanonCoil;
    public Sprite CandyCanonDiamond;
    public Sprite CandyCanonCoilBomb;
    public Sprite CandyCanonCoilDiamond;
    public Sprite CandyCanonDiamondBomb;

    public AudioSource regularSound;
    public AudioSource strippedSound;
    public AudioSource packedSound;
    public AudioSource megaSound;

    /// <summary>
    /// Trail materials by BrickTypeEnum value.
    /// </summary>
    public Material[] trailMaterials;

    /// <summary>
    /// Per column: the candies destroyed there, which its spawn point makes again.
    /// </summary>
    public int[] countOfCandiesDestroyedInHorisontal;
    /// <summary>
    /// FruitCandyDestroyEffect adds one for each diamond collected.
    /// </summary>
    public int cherrysHave;
    public bool canUseTimeBonuses = true;

    /// <summary>
    /// The level's colours, its bomb and coil limits and the bombs' starting timer.
    /// </summary>
    public List<PlaneScript.BrickTypeEnum> colours = new List<PlaneScript.BrickTypeEnum>();
    public int maxBombsOnField;
    public int maxCoilsOnField;
    public int bombTimer;
    /// <summary>
    /// The level's starting candies: y, x and the codes of colour, super type and orientation (0 when
    /// left out).
    /// </summary>
    public List<int[]> startingCandies = new List<int[]>();
    /// <summary>
    /// CreateGameBrick raises these, and DestroyController.AdjustCountOfSpecialElementsOnTheField
    /// lowers them when such a brick leaves or is turned into chocolate.
    /// </summary>
    public int cherriesOnField;
    public int bombsOnField;
    public int coilsOnField;

    /// <summary>
    /// The cell under the press, or null; a release swaps only while it is set.
    /// </summary>
    private VectorXY pressedCell;
    /// <summary>
    /// The pair from TrySwap, kept for FinishSwap and for the swap back.
    /// </summary>
    private PlaneScript swappedFirst;
    private PlaneScript swappedSecond;
    /// <summary>
    /// No effect and no settling step runs before Time.time reaches this; the last played effect's
    /// return value sets it.
    /// </summary>
    private float nextEffectTime;
    /// <summary>
    /// The end of a move takes three still frames. moveMade is set by an accepted swap, moveEnded
    /// follows EndMove, and victoryCheckPending follows one frame later.
    /// </summary>
    private bool moveMade;
    private bool moveEnded;
    private bool victoryCheckPending;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads the level, builds the field and its candies and sets the level's rules up.
    /// </summary>
    void Start()
    {
        // Static state outlives the previous level's controller, so it is reset before the level
        // is read.
        score = 0;
        moves = 0;
        gameOver = false;
        gameState = GameStateEnum.Gameplay;
        gameSubState = GameSubStateEnum.WaitingForInput;
        endSuperEffectTime = 0;
        CandiesPool.Clear();
        Teleporters.Clear();
        ChocolateSpawners.Clear();
        ToffeeTornados.Clear();
        ToffeTornadoCracks.Clear();
        DestroyController.Clear();

        string[,] matrix = GameLevelManagerScript.ReadLevel(GameLevelManagerScript.currentLevel, this);
        verticalSize = matrix.GetLength(0);
        horisontalSize = matrix.GetLength(1);
        // With 9 columns, -(9 - 1) * 15 / 2 = -60, so column 0 sits at x = -60 and column 8 at
        // +60.
        fieldStart = new Vector2(-(horisontalSize - 1) * brickSize.x / 2, -(verticalSize - 1) * brickSize.y / 2);
        GameBricks = new PlaneScript[verticalSize, horisontalSize];
        countOfCandiesDestroyedInHorisontal = new int[horisontalSize];
        // The field must be set before the loop, which reads its elements and where candies are
        // allowed.
        gameField.SetLevelSettings(horisontalSize, verticalSize, matrix);
        gameField.SetTheField();

        for (int y = 0; y < verticalSize; y++)
        {
            for (int x = 0; x < horisontalSize; x++)
            {
                GameFieldElement element = gameField.GameFieldElements[y, x];
                if (element.HasTeleport())
                {
                    Teleporters.Add(new VectorXY(y, x));
                }
                if (element.HasAbility(GameFieldElement.AbstractSpecialAbility.SpecialAbilityType.ChocolateSpawner))
                {
                    ChocolateSpawners.Add(new VectorXY(y, x));
                }
                if (element.Layer.ElementType == GameFieldElement.AbstractLayer.LayerType.ToffeeTornado)
                {
                    ToffeeTornados.Add(new ToffeeTornado(y, x));
                }
                if (gameField.CandyIsAllowedAtThisPosition(y, x))
                {
                    // Cells are filled bottom row first and left to right, so the cells
                    // ColourMakingNoLine looks at (to the left and below) already hold their
                    // bricks.
                    int[] candy = startingCandies.FirstOrDefault(c => c[0] == y && c[1] == x);
                    GameBricks[y, x] = candy != null ? CreateGameBrick(y, x, 0, PlaneScript.getBrickTypeByInt(candy[2]), PlaneScript.getBrickSuperTypeByInt(candy[3]), PlaneScript.getBrickOrientationTypeByInt(candy[4]), 1)
                        : CreateGameBrick(y, x, 0, ColourMakingNoLine(y, x), PlaneScript.BrickSuperTypeEnum.Regular, PlaneScript.BrickOrientationEnum.Horisontal, 1);
                }
            }
        }

        VictoryConditionManager.SetJellyCount(this);
        VictoryConditionManager.ResetTimer();
    }

    /// <summary>
    /// Leaves out a colour if the two cells to the left or the two below already have it. For
    /// example, with red at (3, 2) and (3, 3), cell (3, 4) cannot be red.
    /// </summary>
    private PlaneScript.BrickTypeEnum ColourMakingNoLine(int y, int x)
    {
        List<PlaneScript.BrickTypeEnum> allowed = colours.Where(c =>
            !(x >= 2 && SameColour(y, x - 1, c) && SameColour(y, x - 2, c)) &&
            !(y >= 2 && SameColour(y - 1, x, c) && SameColour(y - 2, x, c))).ToList();
        return allowed[Random.Range(0, allowed.Count)];
    }

    private static bool SameColour(int y, int x, PlaneScript.BrickTypeEnum colour)
    {
        return GameBricks[y, x] != null && GameBricks[y, x].BrickType == colour;
    }

    void Update()
    {
        if (gameOver)
        {
            return;
        }
        // A press is taken only on a still board; the swap is then decided by the cell under the
        // release.
        if (Input.GetMouseButtonDown(0) && gameSubState == GameSubStateEnum.WaitingForInput)
        {
            pressedCell = CellAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        if (Input.GetMouseButtonUp(0) && pressedCell != null)
        {
            VectorXY releasedCell = CellAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (releasedCell != null && gameSubState == GameSubStateEnum.WaitingForInput)
            {
                TrySwap(pressedCell, releasedCell);
            }
            pressedCell = null;
        }

        // Until the last effect's wait is over, nothing below runs, input excepted.
        if (Time.time < nextEffectTime)
        {
            return;
        }
        // Super effects come out first. Playing one puts the board back into settling, which keeps
        // a new swipe out.
        AbstractDestroyEffect effect = DestroyController.NextEffect();
        if (effect != null)
        {
            nextEffectTime = Time.time + effect.Play(this);
            gameSubState = GameSubStateEnum.BrickIsMovingDown;
            return;
        }
        if (BoardIsMoving())
        {
            return;
        }

        // The swap is resolved only once both swapped bricks have stopped.
        switch (gameSubState)
        {
            case GameSubStateEnum.Swapping:
                FinishSwap();
                return;
            case GameSubStateEnum.SwappingBack:
                gameSubState = GameSubStateEnum.WaitingForInput;
                return;
        }
        // The || stops at the first step that reports work, so only one kind of step runs per
        // frame, in this order. Diagonal slides happen only once nothing falls straight, teleports
        // or spawns. Exploded wrapped candies go before matching because FindMatches clears the
        // mark they are found by.
        if (DropCandies(false) || GameField.CheckIfAnyCandyCanBeTeleported(this) || SpawnCandies() || DropCandies(true) || ExplodePackedCandies() || MatchLines(null, null))
        {
            gameSubState = GameSubStateEnum.BrickIsMovingDown;
            return;
        }
        // A move ends only after an accepted swap has settled completely, so EndMove runs once per
        // move.
        if (moveMade)
        {
            moveMade = false;
            moveEnded = true;
            EndMove();
            return;
        }
        if (moveEnded)
        {
            // A toffee tornado that has just arrived hits its cell on the next frame.
            moveEnded = false;
            victoryCheckPending = true;
            return;
        }
        // A timed level is checked on every still frame, not only after a move.
        if (victoryCheckPending || VictoryConditionManager.TimeConditionAvailable())
        {
            victoryCheckPending = false;
            CheckVictory();
        }
        gameSubState = GameSubStateEnum.WaitingForInput;
    }

    private VectorXY CellAt(Vector3 point)
    {
        // Adding 0.5 before the floor rounds to the nearest cell centre. With fieldStart.x = -60,
        // x = -52 gives 8/15 + 0.5 ≈ 1.03, so column 1, whose centre is at -45.
        int x = Mathf.FloorToInt((point.x - fieldStart.x) / brickSize.x + 0.5f);
        int y = Mathf.FloorToInt((point.y - fieldStart.y) / brickSize.y + 0.5f);
        return x >= 0 && x < horisontalSize && y >= 0 && y < verticalSize ? new VectorXY(y, x) : null;
    }

    /// <summary>
    /// Swaps two neighbouring candies that may be picked; the swap is resolved once both have arrived.
    /// </summary>
    private void TrySwap(VectorXY a, VectorXY b)
    {
        // A distance of exactly 1 means orthogonal neighbours only; diagonal swipes and a release
        // on the pressed cell are ignored.
        if (Mathf.Abs(a.X - b.X) + Mathf.Abs(a.Y - b.Y) != 1)
        {
            return;
        }
        PlaneScript first = GameBricks[a.Y, a.X];
        PlaneScript second = GameBricks[b.Y, b.X];
        if (first == null || second == null || !gameField.IsSelectable(a.Y, a.X) || !gameField.IsSelectable(b.Y, b.X)
            || !first.IsCandyAllowedToBeMoved() || !second.IsCandyAllowedToBeMoved())
        {
            return;
        }
        swappedFirst = first;
        swappedSecond = second;
        // The grid is swapped at once; FinishSwap judges the new layout when the sliding ends.
        Swap(first, second);
        gameSubState = GameSubStateEnum.Swapping;
    }

    private void Swap(PlaneScript first, PlaneScript second)
    {
        // First's cell is saved because placing first at second's cell overwrites it.
        int y = first.positionY;
        int x = first.positionX;
        PlaceBrick(first, second.positionY, second.positionX);
        PlaceBrick(second, y, x);
    }

    /// <summary>
    /// Moves the grid entry, the brick's cell and its animation target together. The old cell is
    /// not cleared, so a caller that moves a brick away must null it.
    /// </summary>
    private void PlaceBrick(PlaneScript brick, int y, int x)
    {
        GameBricks[y, x] = brick;
        brick.positionY = y;
        brick.positionX = x;
        Vector3 position = GetBrickPosition(x, y);
        brick.startMoving(position.x, position.y);
    }

    /// <summary>
    /// Two specials (or a MegaCandy and a candy) play their pair effect, else lines are matched; a swap
    /// that makes nothing goes back and costs no move.
    /// </summary>
    private void FinishSwap()
    {
        // A pair effect goes to the super queue, so it plays before anything the same move
        // destroys.
        AbstractDestroyEffect pairEffect = PairEffect(swappedFirst, swappedSecond);
        if (pairEffect != null)
        {
            DestroyController.AddSuperCandyDestroyEffect(pairEffect);
        }
        else if (!MatchLines(swappedFirst, swappedSecond))
        {
            Swap(swappedFirst, swappedSecond);
            gameSubState = GameSubStateEnum.SwappingBack;
            return;
        }
        // Only an accepted swap counts as a move.
        moves++;
        moveMade = true;
        gameSubState = GameSubStateEnum.BrickIsMovingDown;
    }

    /// <summary>
    /// The checks run in order of priority. A jellyfish pairs with a MegaCandy, Striped or Packed.
    /// A MegaCandy pairs with another special, or with a plain candy whose colour it then uses. Two
    /// Packed pair, and Striped with Packed always passes the striped one first. Any other pair
    /// gives null, and lines are matched instead.
    /// </summary>
    private static AbstractDestroyEffect PairEffect(PlaneScript a, PlaneScript b)
    {
        PlaneScript.BrickSuperTypeEnum typeA = a.BrickSuperType;
        PlaneScript.BrickSuperTypeEnum typeB = b.BrickSuperType;
        if (typeA == PlaneScript.BrickSuperTypeEnum.JellyFish || typeB == PlaneScript.BrickSuperTypeEnum.JellyFish)
        {
            PlaneScript jellyFish = typeA == PlaneScript.BrickSuperTypeEnum.JellyFish ? a : b;
            PlaneScript other = jellyFish == a ? b : a;
            switch (other.BrickSuperType)
            {
                case PlaneScript.BrickSuperTypeEnum.MegaCandy:
                    return new SuperJellyFishDestroyEffect(other, jellyFish);
                case PlaneScript.BrickSuperTypeEnum.Striped:
                    return new StripedJellyFishDestroyEffect(other, jellyFish);
                case PlaneScript.BrickSuperTypeEnum.Packed:
                    return new PackedJellyFishDestroyEffect(other, jellyFish);
            }
        }
        if (typeA == PlaneScript.BrickSuperTypeEnum.MegaCandy || typeB == PlaneScript.BrickSuperTypeEnum.MegaCandy)
        {
            PlaneScript mega = typeA == PlaneScript.BrickSuperTypeEnum.MegaCandy ? a : b;
            PlaneScript other = mega == a ? b : a;
            switch (other.BrickSuperType)
            {
                case PlaneScript.BrickSuperTypeEnum.MegaCandy:
                    return new TwoSuperCandyDestroyEffect(a, b);
                case PlaneScript.BrickSuperTypeEnum.Packed:
                    return new SuperAndPackedCandyDestroyEffect(mega, other);
                case PlaneScript.BrickSuperTypeEnum.Striped:
                    return new SuperAndStripedCandyDestroyEffect(mega, other);
            }
            return other.IsCandy() ? new SuperCandyDestroyEffect(mega, other.BrickType) : null;
        }
        if (typeA == PlaneScript.BrickSuperTypeEnum.Packed && typeB == PlaneScript.BrickSuperTypeEnum.Packed)
        {
            return new TwoPackedCandyDestroyEffect(a, b);
        }
        if (typeA == PlaneScript.BrickSuperTypeEnum.Striped && typeB == PlaneScript.BrickSuperTypeEnum.Packed)
        {
            return new StripedAndPackedCandyDestroyEffect(a, b);
        }
        if (typeA == PlaneScript.BrickSuperTypeEnum.Packed && typeB == PlaneScript.BrickSuperTypeEnum.Striped)
        {
            return new StripedAndPackedCandyDestroyEffect(b, a);
        }
        return null;
    }

    /// <summary>
    /// Queues every line of three or more of one colour. A line of four leaves a Striped candy, five a
    /// MegaCandy and two crossing lines a Packed one, on the swapped candy when it is in the match; it
    /// cannot be destroyed until lines are matched again on the settled board.
    /// </summary>
    private bool MatchLines(PlaneScript first, PlaneScript second)
    {
        List<Match> matches = FindMatches();
        foreach (Match match in matches)
        {
            PlaneScript.BrickSuperTypeEnum special = PlaneScript.BrickSuperTypeEnum.Regular;
            // Length is checked before crossing, so five in a row gives a MegaCandy even inside a
            // cross. A 3+3 L gives Packed, and a row of four gives Striped.
            if (match.longestLine >= 5)
            {
                special = PlaneScript.BrickSuperTypeEnum.MegaCandy;
            }
            else if (match.horizontal && match.vertical)
            {
                special = PlaneScript.BrickSuperTypeEnum.Packed;
            }
            else if (match.longestLine == 4)
            {
                special = PlaneScript.BrickSuperTypeEnum.Striped;
            }
            // With no swapped candy in the match (a cascade passes null), the special goes on the
            // match's centre.
            PlaneScript keeper = match.bricks.Contains(first) ? first : (match.bricks.Contains(second) ? second : match.center);

            foreach (PlaneScript brick in match.bricks)
            {
                // Queues and scores each brick. A candy held in place only has its cell hit and is
                // not queued.
                AbstractDestroyEffect.MarkCandyForDestroy(this, null, new VectorXY(brick.positionY, brick.positionX), false);
            }
            // A special is made only where the keeper was really queued. The new brick takes the
            // keeper's cell, and the keeper's own effect leaves it there, because DestroyCandy
            // empties a cell only while it still holds the dying candy.
            if (special != PlaneScript.BrickSuperTypeEnum.Regular && keeper.AddedToDestroyQueue)
            {
                // A MegaCandy gets its own type; Striped and Packed keep the keeper's colour.
                PlaneScript.BrickTypeEnum type = special == PlaneScript.BrickSuperTypeEnum.MegaCandy ? PlaneScript.BrickTypeEnum.MegaCandyBrick : keeper.BrickType;
                PlaneScript.BrickOrientationEnum orientation = match.horizontal ? PlaneScript.BrickOrientationEnum.Horisontal : PlaneScript.BrickOrientationEnum.Vertical;
                GameBricks[keeper.positionY, keeper.positionX] = CreateGameBrick(keeper.positionY, keeper.positionX, 0, type, special, orientation, 1);
                GameBricks[keeper.positionY, keeper.positionX].isAllowedForDestroy = false;
            }
        }
        // True for any match found, even if held candies meant nothing was queued.
        return matches.Count > 0;
    }

    /// <summary>
    /// Runs of three or more along rows and columns; runs that share a brick join one Match.
    /// </summary>
    private static List<Match> FindMatches()
    {
        List<Match> matches = new List<Match>();
        foreach (PlaneScript brick in GameBricks)
        {
            if (brick != null)
            {
                brick.match = null;
                // A special a line made is kept from the effects of that line's candies until now.
                brick.isAllowedForDestroy = true;
            }
        }
        // Rows are scanned before columns, so a column run that crosses a row run joins that row's
        // Match.
        for (int y = 0; y < verticalSize; y++)
        {
            AddRuns(matches, y, 0, 0, 1, horisontalSize, true);
        }
        for (int x = 0; x < horisontalSize; x++)
        {
            AddRuns(matches, 0, x, 1, 0, verticalSize, false);
        }
        return matches;
    }

    /// <summary>
    /// i runs one past the end, where current is null, so a run that reaches the edge is still
    /// closed and recorded. For R R R G: i = 3 breaks the run, 3 - 0 = 3 records cells 0 to 2, and
    /// start moves to 3.
    /// </summary>
    private static void AddRuns(List<Match> matches, int y, int x, int dy, int dx, int length, bool horizontal)
    {
        int start = 0;
        for (int i = 1; i <= length; i++)
        {
            PlaneScript first = GameBricks[y + start * dy, x + start * dx];
            PlaneScript current = i < length ? GameBricks[y + i * dy, x + i * dx] : null;
            // The run goes on while the next brick exists, is not queued and is the same type as
            // the run's first brick.
            if (current != null && first != null && !current.AddedToDestroyQueue && first.isSameType(current))
            {
                continue;
            }
            if (i - start >= 3 && !first.AddedToDestroyQueue)
            {
                List<PlaneScript> run = new List<PlaneScript>();
                for (int k = start; k < i; k++)
                {
                    run.Add(GameBricks[y + k * dy, x + k * dx]);
                }
                // Only the first Match found among the run's bricks is taken; bricks already in
                // another Match stay there.
                Match match = run.Select(b => b.match).FirstOrDefault(m => m != null);
                if (match == null)
                {
                    match = new Match();
                    // The middle brick: index 1 of 3, index 2 of 4.
                    match.center = run[run.Count / 2];
                    matches.Add(match);
                }
                else
                {
                    // On a join the centre becomes the shared brick. A row at y = 2 over x = 3..5
                    // and a column at x = 3 over y = 2..4 put it at (2, 3).
                    match.center = run.First(b => b.match != null);
                }
                foreach (PlaneScript brick in run)
                {
                    if (brick.match == null)
                    {
                        brick.match = match;
                        match.bricks.Add(brick);
                    }
                }
                // A 3+3 cross ends with both flags set and longestLine 3, which gives Packed.
                match.horizontal |= horizontal;
                match.vertical |= !horizontal;
                match.longestLine = Mathf.Max(match.longestLine, run.Count);
            }
            start = i;
        }
    }

    private bool BoardIsMoving()
    {
        // The board counts as busy during a timed super effect, while canTeleport is false and
        // while a toffee tornado moves.
        if (Time.time < endSuperEffectTime || !gameField.canTeleport || ToffeeTornados.Any(t => t.IsMoving))
        {
            return true;
        }
        foreach (PlaneScript brick in GameBricks)
        {
            if (brick != null && (brick.IsMoving || brick.IsDying))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each empty cell takes the nearest movable candy above it in its column, if the way is free.
    /// With diagonal (once nothing falls or spawns) one such cell takes instead a candy from a
    /// neighbouring column one row up, which slides round the corner of what blocks the way.
    /// </summary>
    private bool DropCandies(bool diagonal)
    {
        bool moved = false;
        // Each column is walked bottom-up. A brick pulled down leaves its cell null, so the same
        // pass can fill the cells above it too.
        for (int x = 0; x < horisontalSize; x++)
        {
            for (int y = 0; y < verticalSize; y++)
            {
                if (GameBricks[y, x] != null || !gameField.CandyIsAllowedAtThisPosition(y, x))
                {
                    continue;
                }
                for (int y2 = y + 1; y2 < verticalSize; y2++)
                {
                    PlaneScript brick = GameBricks[y2, x];
                    if (brick == null)
                    {
                        continue;
                    }
                    // The nearest brick above is the only candidate. If it may not move, or its
                    // way is not allowed, it still ends the search, so nothing passes it.
                    if (brick.IsCandyAllowedToBeMoved() && gameField.IsBlockAllowedToMoveLikeThis(x, y, y2 - 1))
                    {
                        GameBricks[y2, x] = null;
                        PlaceBrick(brick, y, x);
                        moved = true;
                    }
                    break;
                }
                // Tries the left neighbour first, then the right one.
                for (int side = -1; diagonal && side <= 1; side += 2)
                {
                    PlaneScript brick = ItemIsInMatrixAndNotNull(y + 1, x + side) ? GameBricks[y + 1, x + side] : null;
                    if (brick != null && brick.IsCandyAllowedToBeMoved() && gameField.IsBlockAllowedToMoveLikeThis(x, y, y))
                    {
                        // The midpoint of the two cells; the move is started again to the same
                        // target with it, so the candy goes round the corner.
                        Vector3 corner = (GetBrickPosition(x + side, y + 1) + GetBrickPosition(x, y)) * 0.5f;
                        GameBricks[y + 1, x + side] = null;
                        PlaceBrick(brick, y, x);
                        brick.startMoving(brick.moveToX, brick.moveToY, corner.x, corner.y);
                        // One diagonal slide per frame; the next frame can drop straight again
                        // into the cell it left.
                        return true;
                    }
                }
            }
        }
        return moved;
    }

    /// <summary>
    /// Each free spawn point makes a candy above itself that falls in: its cannon's kind when the
    /// cannon is ready, else a candy of the level's colours.
    /// </summary>
    private bool SpawnCandies()
    {
        bool spawned = false;
        for (int x = 0; x < horisontalSize; x++)
        {
            if (gameField.RowHasSpawnBlocker(x))
            {
                continue;
            }
            for (int y = 0; y < verticalSize; y++)
            {
                // Only empty spawn points where a candy may be created get one.
                if (GameBricks[y, x] != null || !gameField.IsSpawnPoint(y, x) || !gameField.IsCandyAllowedToBeCreatedHere(y, x))
                {
                    continue;
                }
                PlaneScript.BrickSuperTypeEnum superType = PlaneScript.BrickSuperTypeEnum.Regular;
                if (gameField.IsCandyCannonAndReadyToProduceCandy(y, x, this))
                {
                    // The first cannon on the cell that does not answer Regular sets the kind.
                    superType = gameField.GameFieldElements[y, x].SpecialAbilities.OfType<AbstractCandyCannon>().Select(c => c.CandyToProduce(this)).First(t => t != PlaneScript.BrickSuperTypeEnum.Regular);
                }
                PlaneScript.BrickTypeEnum type = RandomColour();
                // A diamond and a coil candy get their own types; every other kind keeps the
                // random colour.
                if (superType == PlaneScript.BrickSuperTypeEnum.Cherry)
                {
                    type = PlaneScript.BrickTypeEnum.Fruit;
                }
                else if (superType == PlaneScript.BrickSuperTypeEnum.CoilCandy)
                {
                    type = PlaneScript.BrickTypeEnum.CoilCandy;
                }
                // A yOffset of 1 makes the candy start one cell above and fall in.
                GameBricks[y, x] = CreateGameBrick(y, x, 1, type, superType, PlaneScript.BrickOrientationEnum.Horisontal, 1);
                // The column's count goes down by one per spawn and never below zero.
                if (countOfCandiesDestroyedInHorisontal[x] > 0)
                {
                    countOfCandiesDestroyedInHorisontal[x]--;
                }
                spawned = true;
            }
        }
        return spawned;
    }

    /// <summary>
    /// A wrapped candy that has exploded once explodes again when the board has settled.
    /// </summary>
    private bool ExplodePackedCandies()
    {
        bool exploded = false;
        foreach (PlaneScript brick in GameBricks)
        {
            // isAllowedForDestroy must be true again before queuing, or addCandyToDestroyQueue
            // would return at once.
            if (brick != null && brick.BrickSuperType == PlaneScript.BrickSuperTypeEnum.ExplodedPacked && !brick.isAllowedForDestroy)
            {
                brick.isAllowedForDestroy = true;
                addCandyToDestroyQueue(brick, null);
                exploded = true;
            }
        }
        return exploded;
    }

    /// <summary>
    /// The end of a move: toffee tornados move, bombs count down, chocolate spawners spread and the
    /// per-move flags are cleared; the level's rules are checked once the board is still again.
    /// </summary>
    private void EndMove()
    {
        // A copy is walked, so the loop stays valid if MoveEnd changes the list.
        foreach (ToffeeTornado toffeeTornado in ToffeeTornados.ToArray())
        {
            toffeeTornado.MoveEnd(this);
        }
        foreach (PlaneScript brick in GameBricks)
        {
            if (brick != null && brick.BrickSuperType == PlaneScript.BrickSuperTypeEnum.Bomb)
            {
                // The bomb's timer lives only in its text, which is read back, lowered by one and
                // written again.
                brick.bombTimerTextMesh.text = (int.Parse(brick.bombTimerTextMesh.text) - 1).ToString();
            }
        }
        foreach (VectorXY spawner in ChocolateSpawners)
        {
            List<PlaneScript> neighbours = new List<PlaneScript>();
            // Each spawner turns one random neighbour, above, below, right or left, into
            // chocolate.
            foreach (VectorXY cell in new[] { new VectorXY(spawner.Y + 1, spawner.X), new VectorXY(spawner.Y - 1, spawner.X), new VectorXY(spawner.Y, spawner.X + 1), new VectorXY(spawner.Y, spawner.X - 1) })
            {
                if (ItemIsInMatrixAndNotNull(cell.Y, cell.X) && gameField.ChocolateCanBeCreatedHere(cell.Y, cell.X) && GameBricks[cell.Y, cell.X].CanBeConvertedToChocolate())
                {
                    neighbours.Add(GameBricks[cell.Y, cell.X]);
                }
            }
            if (neighbours.Count > 0)
            {
                PlaneScript brick = neighbours[Random.Range(0, neighbours.Count)];
                // The count is adjusted before the super type changes, since it reads the old
                // type; a bomb turned into chocolate lowers bombsOnField.
                DestroyController.AdjustCountOfSpecialElementsOnTheField(brick, this);
                brick.BrickSuperType = PlaneScript.BrickSuperTypeEnum.Chocolate;
                brick.BrickType = PlaneScript.BrickTypeEnum.Chocolate;
                // Clears a bomb's timer from the new chocolate.
                brick.bombTimerTextMesh.text = "";
            }
        }
        gameField.SetWasMarmaladeToFalse();
        gameField.SetSelectedForJellyFishToFalse();
    }

    private void CheckVictory()
    {
        VictoryConditionManager.VictoryState state = VictoryConditionManager.CheckVictoryCondition(this);
        if (state == VictoryConditionManager.VictoryState.Win || state == VictoryConditionManager.VictoryState.Loose)
        {
            gameOver = true;
            gameState = state == VictoryConditionManager.VictoryState.Win ? GameStateEnum.Win : GameStateEnum.Loose;
            if (gameState == GameStateEnum.Win)
            {
                // GetLevel is given one less than currentLevel, so level 3 keeps its stars at 2.
                LevelsController.Instance.GetLevel(GameLevelManagerScript.currentLevel - 1).Stars = VictoryConditionManager.GetStars();
            }
        }
    }

    /// <summary>
    /// A brick from CandiesPool, else a new one from the brick prefab, placed at cell (y, x). With a
    /// yOffset it starts that many cells higher and falls in.
    /// </summary>
    public PlaneScript CreateGameBrick(int y, int x, int yOffset, PlaneScript.BrickTypeEnum type, PlaneScript.BrickSuperTypeEnum superType, PlaneScript.BrickOrientationEnum orientation, int explodeRadius)
    {
        // The grid is not set here; the caller assigns the returned brick to its cell.
        GameObject brickObject = CandiesPool.Count > 0 ? CandiesPool.Dequeue() : (GameObject)Instantiate(brickPrefab);
        PlaneScript brick = brickObject.GetComponent<PlaneScript>();
        brick.myGameController = this;
        brick.positionY = y;
        brick.positionX = x;
        // Regular first: only a Regular brick takes its colour's sprite from BrickType.
        brick.BrickSuperType = PlaneScript.BrickSuperTypeEnum.Regular;
        brick.BrickType = type;
        brick.BrickSuperType = superType;
        brick.BrickOrientation = orientation;
        brick.explodeRadius = explodeRadius;
        brick.myEffect = PlaneScript.EffectTypeEnum.None;
        brick.myRenderer.enabled = true;
        // A pooled brick may still show an old timer, so every non-bomb has it cleared.
        brick.bombTimerTextMesh.text = superType == PlaneScript.BrickSuperTypeEnum.Bomb ? bombTimer.ToString() : "";
        brickObject.transform.position = GetBrickPosition(x, y + yOffset);
        if (yOffset != 0)
        {
            Vector3 position = GetBrickPosition(x, y);
            brick.startMoving(position.x, position.y);
        }
        // Raised here and lowered by DestroyController.AdjustCountOfSpecialElementsOnTheField, so
        // these counts follow the board.
        if (superType == PlaneScript.BrickSuperTypeEnum.Cherry)
        {
            cherriesOnField++;
        }
        else if (superType == PlaneScript.BrickSuperTypeEnum.Bomb)
        {
            bombsOnField++;
        }
        else if (superType == PlaneScript.BrickSuperTypeEnum.CoilCandy)
        {
            coilsOnField++;
        }
        return brick;
    }

    /// <summary>
    /// The brick starts dying after the delay; its KillMe plays the effect and ends in SilentDie.
    /// </summary>
    public void DestroyUnityObject(PlaneScript brick, float delay)
    {
        StartCoroutine(KillBrick(brick, delay));
    }

    private IEnumerator KillBrick(PlaneScript brick, float delay)
    {
        // With no delay, the coroutine runs up to IsDying within StartCoroutine, so the brick
        // starts dying in the same frame.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        brick.IsDying = true;
    }

    /// <summary>
    /// Queues the brick's destroy effect, chosen by its super type. A candy held by prison or
    /// marmalade stays; only its cell takes the hit.
    /// </summary>
    public void addCandyToDestroyQueue(PlaneScript brick, PlaneScript initiator)
    {
        // A brick already queued, or a special made by the current match, is left alone, so
        // repeated hits do nothing.
        if (brick == null || brick.AddedToDestroyQueue || !brick.isAllowedForDestroy)
        {
            return;
        }
        if (!gameField.CanBeDestroyed(brick.positionY, brick.positionX))
        {
            // A held candy is not marked, so MatchLines makes no special on it and a later hit can
            // still destroy it.
            gameField.Hit(brick.positionY, brick.positionX, this, true, true, false);
            return;
        }
        // The flag is set before queuing, so effects that reach this brick again do not queue it
        // twice.
        brick.AddedToDestroyQueue = true;
        switch (brick.BrickSuperType)
        {
            case PlaneScript.BrickSuperTypeEnum.Striped:
                DestroyController.AddSuperCandyDestroyEffect(new StripedCandyDestroyEffect(brick));
                break;
            case PlaneScript.BrickSuperTypeEnum.Packed:
                DestroyController.AddSuperCandyDestroyEffect(new PackedCandyDestroyEffect(brick));
                break;
            case PlaneScript.BrickSuperTypeEnum.ExplodedPacked:
                DestroyController.AddSuperCandyDestroyEffect(new ExplodedPackedCandyDestroyEffect(brick));
                break;
            case PlaneScript.BrickSuperTypeEnum.MegaCandy:
                // A MegaCandy set off by a candy of one of the level's colours clears that colour;
                // set off by anything else, including a null initiator, it takes a random level
                // colour.
                bool colourOfInitiator = initiator != null && colours.Contains(initiator.BrickType);
                DestroyController.AddSuperCandyDestroyEffect(new SuperCandyDestroyEffect(brick, colourOfInitiator ? initiator.BrickType : RandomColour()));
                break;
            case PlaneScript.BrickSuperTypeEnum.JellyFish:
                DestroyController.AddSuperCandyDestroyEffect(new JellyFishDestroyEffect(brick));
                break;
            case PlaneScript.BrickSuperTypeEnum.Chocolate:
                DestroyController.AddRegularCandyDestroyEffect(new ChocolateCandyDestroyEffect(brick));
                break;
            case PlaneScript.BrickSuperTypeEnum.CoilCandy:
                DestroyController.AddRegularCandyDestroyEffect(new CoilCandyDestroyEffect(brick));
                break;
            case PlaneScript.BrickSuperTypeEnum.Cherry:
                DestroyController.AddRegularCandyDestroyEffect(new FruitCandyDestroyEffect(brick));
                break;
            default:
                DestroyController.AddRegularCandyDestroyEffect(new RegularCandyDestroyEffect(brick));
                break;
        }
    }

    public void AddCoilCandiesWhichCanBeAffectedByHitToDestroyQueue(int y, int x)
    {
        // Cells off the board or empty are ignored, so callers may pass any neighbour.
        if (ItemIsInMatrixAndNotNull(y, x) && GameBricks[y, x].BrickSuperType == PlaneScript.BrickSuperTypeEnum.CoilCandy)
        {
            addCandyToDestroyQueue(GameBricks[y, x], null);
        }
    }

    public void AddChocolateWhichCanBeAffectedByHitToDestroyQueue(int y, int x)
    {
        if (ItemIsInMatrixAndNotNull(y, x) && GameBricks[y, x].BrickSuperType == PlaneScript.BrickSuperTypeEnum.Chocolate)
        {
            addCandyToDestroyQueue(GameBricks[y, x], null);
        }
    }

    /// <summary>
    /// A diamond that has come to rest on a diamond trap is collected.
    /// </summary>
    public bool CheckIfDiamondShouldBeAddedToDestroyQueue(PlaneScript brick)
    {
        // Only answers the question; queuing is left to the caller.
        return brick.BrickSuperType == PlaneScript.BrickSuperTypeEnum.Cherry && !brick.AddedToDestroyQueue
            && gameField.GameFieldElements[brick.positionY, brick.positionX].HasAbility(GameFieldElement.AbstractSpecialAbility.SpecialAbilityType.DiamondTrap);
    }

    /// <summary>
    /// Once all four quarters of the hit cell's cake have taken their two hits, the cake goes.
    /// </summary>
    public void HitCandyBomb(int y, int x)
    {
        // The hit quarter's layer type gives the whole cake. An UpperLeft quarter at (y, x) gives
        // (y, x), (y, x + 1), (y - 1, x) and (y - 1, x + 1).
        CakeBomb cakeBomb = new CakeBomb(y, x, gameField.GameFieldElements[y, x].Layer.ElementType);
        foreach (VectorXY piePiece in cakeBomb.PiePieces)
        {
            // A single quarter off the board or not yet eaten keeps the cake.
            if (!gameField.IsItemIsInMatrix(piePiece.Y, piePiece.X) || !CakeBomb.IsEaten(gameField.GameFieldElements[piePiece.Y, piePiece.X].Layer.ElementType))
            {
                return;
            }
        }
        gameField.RemoveCandyBombLayers(cakeBomb);
    }

    public bool isCellEmpty(int y, int x)
    {
        return GameBricks[y, x] == null;
    }

    public ToffeeTornado CheckIfToffeeTornadoHere(int y, int x)
    {
        return ToffeeTornados.FirstOrDefault(t => t.positionY == y && t.positionX == x);
    }

    public TornadoController GiveMeTornado(int y, int x)
    {
        GameObject tornado = (GameObject)Instantiate(tornadoPrefab, GetBrickPosition(x, y), Quaternion.identity);
        return tornado.GetComponent<TornadoController>();
    }

    public Material GetTrailRendererMaterial(PlaneScript.BrickTypeEnum type)
    {
        // The modulo wraps values past the end: with 4 materials, type value 6 takes index 2.
        return trailMaterials[(int)type % trailMaterials.Length];
    }

    public Vector3 GetBrickPosition(int x, int y)
    {
        return GetBrickPositionStatic(x, y);
    }

    public static Vector3 GetBrickPositionStatic(int x, int y)
    {
        // The inverse of CellAt: with fieldStart.x = -60, column 2 is at x = -30.
        return new Vector3(fieldStart.x + x * brickSize.x, fieldStart.y + y * brickSize.y, 0);
    }

    public static bool ItemIsInMatrixAndNotNull(int y, int x)
    {
        // The bounds are checked first, and && stops before an out-of-range index.
        return y >= 0 && y < verticalSize && x >= 0 && x < horisontalSize && GameBricks[y, x] != null;
    }

    private PlaneScript.BrickTypeEnum RandomColour()
    {
        // colours must not be empty.
        return colours[Random.Range(0, colours.Count)];
    }

    public static PlaneScript.BrickTypeEnum GetRandomBrickTypeExceptGivenOne(PlaneScript.BrickTypeEnum type)
    {
        // A type that is not one of the level's colours leaves all of them to choose from.
        List<PlaneScript.BrickTypeEnum> others = instance.colours.Where(c => c != type).ToList();
        return others[Random.Range(0, others.Count)];
    }

    /// <summary>
    /// The colour of the candy burst.
    /// </summary>
    public static Color TypeToColor(PlaneScript.BrickTypeEnum type)
    {
        switch (type)
        {
            case PlaneScript.BrickTypeEnum.GreenBrick:
                return Color.green;
            case PlaneScript.BrickTypeEnum.RedBrick:
                return Color.red;
            case PlaneScript.BrickTypeEnum.BlueBrick:
                return new Color(0, 0, 1);
            case PlaneScript.BrickTypeEnum.BrownBrick:
                return new Color(0.6f, 0.4f, 0.2f);
            case PlaneScript.BrickTypeEnum.YellowBrick:
                return new Color(1, 1, 0);
            case PlaneScript.BrickTypeEnum.MagentaBrick:
                return new Color(1, 0, 1);
            default:
                // Any type that is not one of the six colours bursts white.
                return Color.white;
        }
    }

    public static void GetLeftSideItemsReachibleByDestroyRay(int y, int x, List<VectorXY> list)
    {
        // Each ray includes the start cell, so left plus right lists (y, x) twice.
        AddRay(y, x, 0, -1, list);
    }

    public static void GetRightSideItemsReachibleByDestroyRay(int y, int x, List<VectorXY> list)
    {
        AddRay(y, x, 0, 1, list);
    }

    public static void GetUpSideItemsReachibleByDestroyRay(int y, int x, List<VectorXY> list)
    {
        AddRay(y, x, 1, 0, list);
    }

    public static void GetDownSideItemsReachibleByDestroyRay(int y, int x, List<VectorXY> list)
    {
        // Down goes toward row 0.
        AddRay(y, x, -1, 0, list);
    }

    /// <summary>
    /// The cells from (y, x), itself included, to the edge of the board in one direction.
    /// </summary>
    private static void AddRay(int y, int x, int dy, int dx, List<VectorXY> list)
    {
        for (; y >= 0 && y < verticalSize && x >= 0 && x < horisontalSize; y += dy, x += dx)
        {
            list.Add(new VectorXY(y, x));
        }
    }

    public static void GetItemsAffectedByExplosionOfPackedCandy(int y, int x, List<VectorXY> list)
    {
        AddSquare(y, x, 1, list);
    }

    public static void GetItemsAffectedByDoubleExplosionOfPackedCandy(int y, int x, List<VectorXY> list)
    {
        AddSquare(y, x, 2, list);
    }

    /// <summary>
    /// The cells of the board within radius of (y, x) in both directions: 3x3 for 1, 5x5 for 2.
    /// </summary>
    private static void AddSquare(int y, int x, int radius, List<VectorXY> list)
    {
        for (int i = y - radius; i <= y + radius; i++)
        {
            for (int j = x - radius; j <= x + radius; j++)
            {
                // Cells off the board are left out, so radius 1 at a corner gives 4 cells, not 9.
                if (i >= 0 && i < verticalSize && j >= 0 && j < horisontalSize)
                {
                    list.Add(new VectorXY(i, j));
                }
            }
        }
    }

    /// <summary>
    /// Counts into every candy order of the level.
    /// </summary>
    public static void UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType type, int count)
    {
        // A level with no candy order condition counts nothing.
        foreach (CandyOrderVictoryCondition condition in VictoryConditionManager.victoryConditions.OfType<CandyOrderVictoryCondition>())
        {
            condition.UpdateOrder(type, count);
        }
    }

    /// <summary>
    /// Counts the brick's colour and its special kind.
    /// </summary>
    public static void UpdateCandyOrderFromDestroyedCandy(PlaneScript brick)
    {
        // The colour is always counted, so a red striped candy counts both Red and Striped. A type
        // that is not a colour gives None.
        UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(brick.BrickType), 1);
        switch (brick.BrickSuperType)
        {
            case PlaneScript.BrickSuperTypeEnum.Striped:
                UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Striped, 1);
                break;
            case PlaneScript.BrickSuperTypeEnum.Packed:
            // A wrapped candy counts as Packed whether it has exploded or not.
            case PlaneScript.BrickSuperTypeEnum.ExplodedPacked:
                UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Packed, 1);
                break;
            case PlaneScript.BrickSuperTypeEnum.MegaCandy:
                UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandy, 1);
                break;
        }
    }
}
