/*
 * Runs one reusable piece on the game grid. It handles the piece's colour and special kind, its
 * sprite, its movement to a target cell, teleporting, and its destruction animations. The
 * IsMoving, IsDying, IsChameleonCandy and BrickSuperType setters start or stop coroutines by name
 * (MoveMe, KillMe, ChameleonEffect, ExplodedBrickAnimation, JFResting), so callers change state
 * through those properties. While dying, KillMe runs once per frame and dispatches on myEffect.
 * Each effect steps the shared effectTimer through start, run and finish phases, then sets
 * myEffect to None. The None case calls SilentDie, which resets every flag, renderer and effect
 * object and puts the GameObject back into GameControllerScript.CandiesPool.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlaneScript : MonoBehaviour
{
    /// <summary>
    /// Picks which axis a CoconutWheel_2 flight crosses: Horisontal sweeps along the piece's row,
    /// Vertical along its column. getBrickOrientationTypeByInt maps 1 to Vertical and 2 to
    /// Horisontal.
    /// </summary>
    public enum BrickOrientationEnum
    {
        Vertical,
        Horisontal
    }
    /// <summary>
    /// The explicit numbers here are not the codes getBrickSuperTypeByInt reads. That method maps
    /// 0, 2, 4 and 5 to different members than a plain cast would.
    /// </summary>
    public enum BrickSuperTypeEnum
    {
        Regular = 0,
        Striped = 1,
        Packed = 2,
        MegaCandy = 3,
        Cherry = 4,
        ExplodedPacked = 5,
        Chocolate = 6,
        CoilCandy = 7,
        Bomb = 8,
        MysteryCandy = 9,
        JellyFish = 10,
        CoconutWheel = 11
    }
    /// <summary>
    /// Only the first seven members have their own sprite in the BrickType setter, and only the six
    /// colours have their own index in TypeToJFSprite. The rest fall back to the green sprite and
    /// index 0.
    /// </summary>
    public enum BrickTypeEnum
    {
        GreenBrick,
        RedBrick,
        BlueBrick,
        BrownBrick,
        YellowBrick,
        MagentaBrick,
        MegaCandyBrick,
        Fruit,
        Chocolate,
        CoilCandy,
        CoconutWheel
    }
    /// <summary>
    /// Read only by CoconutWheel_2. It picks the edge the wheel starts from and the sign of its
    /// per-frame step.
    /// </summary>
    public enum Direction { Left, Right, Up, Down }
    /// <summary>
    /// KillMe switches on this value every frame while the piece is dying. An effect ends by
    /// setting it to None (or by chaining to the next StrippedPacked stage), and the None case then
    /// calls SilentDie.
    /// </summary>
    public enum EffectTypeEnum
    {
        //анимация при взрыве обычной конфетки
        Regular = 0,

        //анимация при взрыве полосатой конфетки по вертикали
        StrippedVertical = 1,

        //анимация при взрыве полосатой лонфеки по горизонтали
        StrippedHorizontal = 2,

        //анимация при взрыве обёрнутой конфетки
        Packed = 3,

        //анимация при взрыве мегаконфеты
        Mega = 4,
        None = 5,

        //анимация при взрыве обёрнутой полосатой конфетки, первая составляющая
        StrippedPacked = 6,

        //анимация при взрыве обёрнутой полосатой конфетки, вторая составляющая
        StrippedPackedSecond = 7,

        //анимация при взрыве обёрнутой полосатой конфетки, третья составляющая
        StrippedPackedThird = 8,

        //анимация при взрыве конфетки со взрывчаткой
        Bomb = 9,

        //анимация для конфетки с эффектом желейной рыбки
        JellyFish = 10,

        //анимация для конфетки с эффектом кокосового колеса
        CoconutWheel = 11,

        //анимация для колеса - второй эффект
        CoconutWheel_2 = 12,
    }
    /// <summary>
    /// Picks the jellyfish sprite set in TypeToJFSprite. It also decides what a flying jellyfish
    /// does to its target cell when it arrives in JellyFishDieEffect.
    /// </summary>
    public enum JFEffectTypeEnum
    {
        Regular,
        Stripped,
        Packed,
        Mega
    }
    /// <summary>
    /// Устанавливает тип генерации конфеты при взрыве
    /// </summary>
    public EffectTypeEnum myEffect = EffectTypeEnum.None;
    private float deltaPos = 3F;
    /// <summary>
    /// Ignored by every effect except CoconutWheel_2.
    /// </summary>
    public PlaneScript.Direction myDirection = PlaneScript.Direction.Up;
    public GameControllerScript myGameController;
    public BrickOrientationEnum BrickOrientation = BrickOrientationEnum.Horisontal;
    private PlaneScript.BrickTypeEnum _brickType;
    /// <summary>
    /// Grid column (positionX) and row (positionY). Grid arrays are indexed [positionY, positionX],
    /// and SilentDie sets both to -1 while the piece sits in the pool.
    /// </summary>
    public int positionX, positionY;
    private bool isMoving = false;
    /// <summary>
    /// Bookkeeping flags for the destroy pipeline. SilentDie returns each of them to the default
    /// shown here. In this class, only MoveMe sets markedForDestory and AddedToDestroyQueue to
    /// true, when a diamond reaches its cell.
    /// </summary>
    public bool AddedToDestroyQueue;
    public bool markedForDestory = false;
    public bool usedForSuperCandy = false;
    public bool destroySuperAbilityApplied = false;
    public bool isAllowedForDestroy = true;
    /// <summary>
    /// Both startMoving overloads clear this flag. Nothing in this class sets it back to true.
    /// </summary>
    public bool canMoveToNextPos = true;
    public bool isAbleToUseSuperAbility = true;
    public bool isAbleToProduceExplodedCandy = true;
    public bool isAbleToHit = true;
    public ParticleSystem CandyPartSys;
    public ParticleSystem CirclePartSys;
    /// <summary>
    /// Backing field for IsChameleonCandy. It is changed only through the setter, so the
    /// ChameleonEffect coroutine always matches it.
    /// </summary>
    bool _isChameleonCandy;
    public PlaneScript.BrickTypeEnum ChameleonBrickType;
    public bool IsChameleonCandy
    {
        get
        {
            return _isChameleonCandy;
        }
        set
        {
            // Returning on an unchanged value stops a second ChameleonEffect from starting, and
            // stops a needless reset of the overlay.
            if (_isChameleonCandy == value) return;
            _isChameleonCandy = value;
            if (value)
                StartCoroutine("ChameleonEffect");
            else
            {
                StopCoroutine("ChameleonEffect");
                // Puts the overlay back to the 200-degree angle the animation starts from, with
                // full white colour. Turning the effect on again therefore begins from a clean
                // state.
                _chameleonRenderer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 200));
                _chameleonRenderer.color = Color.white;
                _chameleonRenderer.enabled = false;
            }
        }
    }
    /// <summary>
    /// Backing field for BrickSuperType. Assign through the property so the jellyfish visual and
    /// the exploded pulse stay in sync.
    /// </summary>
    private BrickSuperTypeEnum brickSuperType = BrickSuperTypeEnum.Regular;
    /// <summary>
    /// Set to Regular each time the piece becomes a JellyFish. Any other value must be assigned
    /// afterwards, and it is read when the small jellyfish are spawned.
    /// </summary>
    public JFEffectTypeEnum JellyFishEffectType;
    //массив конфет, которые кушает жлейная рыбка
    private List<GameControllerScript.VectorXY> jellyFishTargets = null;
    /// <summary>
    /// Animator on the spawned jellyfish visual. It is cleared whenever that visual is destroyed,
    /// which also ends JFResting's loop.
    /// </summary>
    private Animator myJellyFishAnimator;
    //массив маленьких рыбок
    private GameObject[] jFKids = new GameObject[3];
    /// <summary>
    /// One arrival flag per small jellyfish, indexed like jFKids. JellyFishDieEffect stops steering
    /// a jellyfish and hitting its target once its flag is set.
    /// </summary>
    private bool[] killedTarget = new bool[3];
    //запущена анимация для упакованной конфеты, которая не взорвалась
    private bool explodedAnimationRunning = false;
    public SpriteRenderer myRenderer;
    public Collider2D myCollider;
    /// <summary>
    /// World-space destination of the current move. MoveMe reads these every frame, so changing
    /// them during a move retargets it.
    /// </summary>
    public float moveToX, moveToY;
    /// <summary>
    /// Optional intermediate point. MoveMe goes here first while withTurn is set, then clears these
    /// and continues to moveToX/moveToY.
    /// </summary>
    public float moveToTurnX, moveToTurnY;
    /// <summary>
    /// Текущий тип конфеты
    /// </summary>
    public PlaneScript.BrickTypeEnum BrickType
    {
        // Setting the value changes the sprite only while the super type is Regular. Set BrickType
        // before turning a piece into a JellyFish, because that setter builds the jellyfish sprite
        // from the current BrickType.
        get
        {
            return _brickType;
        }
        set
        {
            // Special kinds keep whatever sprite they already have; only the stored type changes
            // for them.
            if (BrickSuperType == BrickSuperTypeEnum.Regular)
            {
                if (value == PlaneScript.BrickTypeEnum.GreenBrick)
                    myRenderer.sprite = GameControllerScript.instance.GreenCandy;
                else if (value == PlaneScript.BrickTypeEnum.RedBrick)
                    myRenderer.sprite = GameControllerScript.instance.RedCandy;
                else if (value == PlaneScript.BrickTypeEnum.BlueBrick)
                    myRenderer.sprite = GameControllerScript.instance.BlueCandy;
                else if (value == PlaneScript.BrickTypeEnum.BrownBrick)
                    myRenderer.sprite = GameControllerScript.instance.BrownCandy;
                else if (value == PlaneScript.BrickTypeEnum.YellowBrick)
                    myRenderer.sprite = GameControllerScript.instance.YellowCandy;
                else if (value == PlaneScript.BrickTypeEnum.MagentaBrick)
                    myRenderer.sprite = GameControllerScript.instance.MagentaCandy;
                else if (value == PlaneScript.BrickTypeEnum.MegaCandyBrick)
                    myRenderer.sprite = GameControllerScript.instance.MegaCandy;
                else
                    myRenderer.sprite = GameControllerScript.instance.GreenCandy;
            }

            // The stored type is always updated, even when the sprite is left alone, so colour
            // checks such as isSameType see the new value.
            _brickType = value;
        }
    }
    /// <summary>
    /// Starting or stopping movement is done through this setter, which owns the MoveMe coroutine.
    /// </summary>
    public bool IsMoving
    {
        get
        {
            return isMoving;
        }
        set
        {
            // Acts only on a real change. Calling startMoving while already moving just leaves the
            // running MoveMe to pick up the new target on its next frame.
            if (value != isMoving)
            {
                isMoving = value;
                if (value == true)
                {
                    StartCoroutine("MoveMe");
                }
                else
                {
                    StopCoroutine("MoveMe");
                }
            }
        }
    }
    /// <summary>
    /// Changing the kind tears down or builds the matching visuals. A jellyfish visual is destroyed
    /// when leaving JellyFish, the pulse coroutine starts for ExplodedPacked, and a jellyfish
    /// visual is built when entering JellyFish.
    /// </summary>
    public BrickSuperTypeEnum BrickSuperType
    {
        get
        {
            return brickSuperType;
        }
        set
        {
            // The old jellyfish visual is removed before anything else. Reassigning JellyFish to a
            // piece that already is one therefore destroys and rebuilds it through the check
            // below.
            if (brickSuperType == BrickSuperTypeEnum.JellyFish) //раньше это бы рыбка
            {
                Destroy(myJellyFish);
                myJellyFish = null;
                myJellyFishAnimator = null;
            }
            brickSuperType = value;
            
            if (value == BrickSuperTypeEnum.ExplodedPacked)
            {
                StartCoroutine("ExplodedBrickAnimation");
            }
            else if (explodedAnimationRunning)
            {
                // The pulse is stopped only if it was flagged as running. Leaving ExplodedPacked
                // at any other time needs no stop call.
                StopCoroutine("ExplodedBrickAnimation");
                explodedAnimationRunning = false;
            }
            // The null check reads myJellyFish after the cleanup above, so a fresh visual is
            // created both for a new jellyfish and for a reassigned one.
            if (value == BrickSuperTypeEnum.JellyFish && myJellyFish == null)
            {
                // The visual is spawned at the piece's position rotated 45 degrees and then
                // parented to this transform, so it follows the piece's movement.
                myJellyFish = Instantiate(jellyFishPrefab, transform.position, Quaternion.Euler(0, 0, 45)) as GameObject;
                JellyFishEffectType = JFEffectTypeEnum.Regular;
                myJellyFish.GetComponentInChildren<SpriteRenderer>().sprite = TypeToJFSprite(BrickType, JellyFishEffectType);
                myJellyFishAnimator = myJellyFish.GetComponent<Animator>();
                myJellyFish.transform.parent = transform;
                // The idle timer loop keeps running only while this piece stays a JellyFish and
                // its animator exists.
                StartCoroutine("JFResting");
                // Clearing the candy sprite leaves only the jellyfish visual on screen.
                myRenderer.sprite = null;
            }
        }
    }
    public GameObject jellyFishPrefab;
    private GameObject myJellyFish;

    /// <summary>
    /// Считает время анимации Idle для желейной рыбки
    /// </summary>
    /// <returns></returns>
    private IEnumerator JFResting()
    {
        // The timer starts at 0 and is counted down each frame. It only triggers once negative and
        // while the animator's JFState is 0. For example, on the second frame the timer is about
        // -0.02, so the resting animation fires and the timer is reset.
        float timer = 0.0f;
        while (BrickSuperType == BrickSuperTypeEnum.JellyFish && myJellyFishAnimator != null)
        {
            if (myJellyFishAnimator.GetInteger("JFState") == 0 && timer < 0)
            {
                if (myJellyFishAnimator != null)
                    myJellyFishAnimator.SetBool("ShowRestingAnim", true);
                // Random.Range with int arguments excludes the upper bound, so the next idle plays
                // 3 to 14 whole seconds later.
                timer = UnityEngine.Random.Range(3, 15);
                // ShowRestingAnim stays true for exactly one frame, which makes it behave as a
                // one-shot trigger for the animator.
                yield return null;
                if (myJellyFishAnimator != null)
                    myJellyFishAnimator.SetBool("ShowRestingAnim", false);
            }
            else
                timer -= Time.deltaTime;
            // One frame passes per loop, so the countdown advances by Time.deltaTime each frame.
            yield return null;
        }
    }

    /// <summary>
    /// По указанному типу конфеты и типу эффекта, возвращает спрайт из массива
    /// </summary>
    /// <param name="type">Текущ тип конфеты</param>
    /// <param name="superType">текущий тип эффекта</param>
    /// <returns></returns>
    private Sprite TypeToJFSprite(BrickTypeEnum type, JFEffectTypeEnum superType)
    {
        // j is the colour's slot in the controller's jellyfish sprite arrays: Brown 0, Green 1,
        // Magenta 2, Blue 3, Red 4, Yellow 5. Each of the three arrays must hold at least six
        // entries.
        int j = 0;

        switch (type)
        {
            case BrickTypeEnum.BlueBrick:
                j = 3;
                break;
            case BrickTypeEnum.BrownBrick:
                j = 0;
                break;
            case BrickTypeEnum.GreenBrick:
                j = 1;
                break;
            case BrickTypeEnum.MagentaBrick:
                j = 2;
                break;
            case BrickTypeEnum.RedBrick:
                j = 4;
                break;
            case BrickTypeEnum.YellowBrick:
                j = 5;
                break;
            // Non-colour types such as Fruit or Chocolate use slot 0, the brown sprite.
            default:
                break;
        }

        // Mega uses one shared sprite whatever the colour. The other three effect types pick from
        // their array by j.
        switch (superType)
        {
            case JFEffectTypeEnum.Regular:
                return myGameController.jfRegularSprites[j];
            case JFEffectTypeEnum.Mega:
                return myGameController.jfSpriteMega;
            case JFEffectTypeEnum.Packed:
                return myGameController.jfPSprites[j];
            case JFEffectTypeEnum.Stripped:
                return myGameController.jfSVSprites[j];
            default:
                break;
        }

        // Reached only for an effect value outside the four handled cases, which gives the
        // jellyfish a null sprite.
        return null;
    }
    //совпадают ли конфеты
    public bool isSameType(PlaneScript planeScript)
    {
        // Both pieces must be candies, and neither may be MegaCandy or CoconutWheel; otherwise
        // they never match. Only then is the colour compared.
        if (!IsCandy() || BrickSuperType == BrickSuperTypeEnum.MegaCandy ||BrickSuperType == BrickSuperTypeEnum.CoconutWheel)//обычные не берутся
            return false;
        if (!planeScript.IsCandy() || planeScript.BrickSuperType == BrickSuperTypeEnum.MegaCandy || planeScript.BrickSuperType == BrickSuperTypeEnum.CoconutWheel)//оборачиваемая не может быть мегконфетой
            return false;
        // Two Striped and Packed pieces of the same colour count as the same type; the special
        // kind is not compared.
        return BrickType == planeScript.BrickType;
    }
    //задать дэстинейшн конфеты для движения
    public void startMoving(float x, float y)
    {
        // Sets a straight move to world point (x, y). If the piece is already moving, only the
        // target changes, because IsMoving does nothing on an unchanged value.
        moveToX = x;
        moveToY = y;
        IsMoving = true;
        canMoveToNextPos = false;
    }
    /// <summary>
    /// Moves through a turn point first. MoveMe steers to (turnX, turnY), clears withTurn, then
    /// continues to (x, y).
    /// </summary>
    public void startMoving(float x, float y, float turnX, float turnY)
    {
        moveToX = x;
        moveToY = y;
        moveToTurnX = turnX;
        moveToTurnY = turnY;
        // Must be set before IsMoving. MoveMe checks it on its first frame to decide which point
        // to approach.
        withTurn = true;
        IsMoving = true;
        canMoveToNextPos = false;
    }
    bool withTurn;
    /// <summary>
    /// Backing field for IsDying. KillMe loops on it, and the Packed effect clears it directly to
    /// leave the loop without going through the setter.
    /// </summary>
    private bool isDying = false;
    public bool IsDying
    {
        get
        {
            return isDying;
        }
        set
        {

            if (value != isDying)
            {
                isDying = value;
                // Any change resets effectTimer. The next effect therefore starts at its "timer ==
                // 0" first phase, which every KillMe case depends on.
                effectTimer = 0;
                if (value == true)
                {
                    StartCoroutine("KillMe");
                }
                else
                {

                    StopCoroutine("KillMe");
                }
            }
        }
    }

    /// <summary>
    /// Local colour table used only to tint the ring particles in the Packed effect. Candy
    /// particles elsewhere use GameControllerScript.TypeToColor. Unknown types, including Fruit and
    /// CoilCandy, give opaque white.
    /// </summary>
    Color TypeToColor(BrickTypeEnum type)
    {
        if (type == BrickTypeEnum.BlueBrick)
            return new Color(0, 0, 1, 1);
        if (type == BrickTypeEnum.GreenBrick)
            return new Color(0, 1, 0, 1);
        if (type == BrickTypeEnum.RedBrick)
            return new Color(1, 0, 0, 1);
        if (type == BrickTypeEnum.MagentaBrick)
            return new Color(0.5f, 0, 0.5f, 1);
        if (type == BrickTypeEnum.YellowBrick)
            return new Color(0.5f, 0.5f, 0, 1);
        if (type == BrickTypeEnum.BrownBrick)
            return new Color(1f, 0.7f, 0.1f, 1);
        if (type == BrickTypeEnum.Chocolate)
            return new Color(1f, 0.7f, 0.3f, 1);
        return new Color(1, 1, 1, 1);
    }
    /// <summary>
    /// Является ли элемент конфетой
    /// </summary>
    /// <returns></returns>
    public bool IsCandy()
    {
        // True for nine of the twelve super types. Only Cherry, Chocolate and CoilCandy are not
        // candies.
        return BrickSuperType == BrickSuperTypeEnum.ExplodedPacked || BrickSuperType == BrickSuperTypeEnum.Packed || BrickSuperType == BrickSuperTypeEnum.Striped ||
               BrickSuperType == BrickSuperTypeEnum.MegaCandy || BrickSuperType == BrickSuperTypeEnum.Regular ||
               BrickSuperType == BrickSuperTypeEnum.Bomb || BrickSuperType == BrickSuperTypeEnum.JellyFish ||
               BrickSuperType == BrickSuperTypeEnum.MysteryCandy || BrickSuperType == BrickSuperTypeEnum.CoconutWheel;
    }
    /// <summary>
    /// Может ли конфета срабатывать при взаимодействии
    /// </summary>
    /// <returns></returns>
    public bool CanBeMixed()
    {
        // True only for Regular, Striped, Packed, MegaCandy and ExplodedPacked. Every other kind
        // is excluded from mixing.
        return BrickSuperType != BrickSuperTypeEnum.Cherry &&
               BrickSuperType != BrickSuperTypeEnum.Chocolate &&
               BrickSuperType != BrickSuperTypeEnum.CoilCandy &&
               BrickSuperType != BrickSuperTypeEnum.Bomb &&
               BrickSuperType != BrickSuperTypeEnum.MysteryCandy &&
               BrickSuperType != BrickSuperTypeEnum.JellyFish && 
               BrickSuperType != BrickSuperTypeEnum.CoconutWheel;
    }

    /// <summary>
    /// The exact opposite of CanBeAffectedByHit: Chocolate and CoilCandy return false here and true
    /// there.
    /// </summary>
    public bool CanBeDestroyedByCandyHit()
    {
        return BrickSuperType != BrickSuperTypeEnum.CoilCandy &&
                BrickSuperType != BrickSuperTypeEnum.Chocolate;
    }
    /// <summary>
    /// Можно ли двигать конфету
    /// </summary>
    /// <returns></returns>
    public bool IsCandyAllowedToBeMoved()
    {
        // Reads the field cell at [row, column] from this piece's stored position. A prison or
        // marmalade layer on that cell, or a Chocolate piece, cannot be moved.
        if (myGameController.gameField.GameFieldElements[positionY, positionX].Layer.IsPrisonOrMarmalade() 
            || BrickSuperType == BrickSuperTypeEnum.Chocolate)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Проверяет, не упала ли конфетка на другую фигуру во время движения
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool PathIsClear(int x, int y)
    {
        // x and y are grid coordinates of a cell. While the piece is still higher than that cell's
        // world y, the path counts as blocked. For example, at y = 12 over a cell at y = 10 this
        // returns false, and at y = 10 or lower it returns true.
        var cellPosition = myGameController.GetBrickPosition(x, y);
        if (transform.position.y > cellPosition.y)
            return false;
        return true;
    }
    /// <summary>
    /// True only for Chocolate and CoilCandy.
    /// </summary>
    public bool CanBeAffectedByHit()
    {
        return BrickSuperType == BrickSuperTypeEnum.Chocolate || BrickSuperType == BrickSuperTypeEnum.CoilCandy;
    }
    /// <summary>
    /// Можно ли перенести конфету телепортом
    /// </summary>
    /// <returns></returns>
    public bool CanBeTeleported()
    {
        // The null check on the field cell comes before the Layer access. Because &&
        // short-circuits, an empty cell returns false instead of being dereferenced.
        return BrickSuperType != BrickSuperTypeEnum.Chocolate &&
               myGameController.gameField.GameFieldElements[positionY, positionX] != null &&
               !myGameController.gameField.GameFieldElements[positionY, positionX].Layer.IsPrisonOrMarmalade();
    }
    //возвращает являтется ли обычной, взрывчаткой, желейной рыбой или мистериной
    public bool IsRegularOrBombOrJellyFishOrMysteryCandy()
    {
        // True for the kinds treated as having no line, wrap or colour super effect.
        // JellyFishDieEffect uses this to decide whether a target may be replaced by a Packed or
        // Striped piece.
        return BrickSuperType == BrickSuperTypeEnum.Regular || 
                BrickSuperType == BrickSuperTypeEnum.Bomb ||
                BrickSuperType == BrickSuperTypeEnum.JellyFish ||
                BrickSuperType == BrickSuperTypeEnum.MysteryCandy;
    }
    /// <summary>
    /// Every kind except Chocolate, CoilCandy and Cherry may be turned into chocolate.
    /// </summary>
    public bool CanBeConvertedToChocolate()
    {
        if ( BrickSuperType == BrickSuperTypeEnum.Chocolate || 
            BrickSuperType == BrickSuperTypeEnum.CoilCandy ||
            BrickSuperType == BrickSuperTypeEnum.Cherry)
            return false;
        return true;
    }
    //эффект смены места конфеты
    public IEnumerator Teleport(int x, int y)
    {
        // Marks the teleport as playing so ExplodedBrickAnimation pauses its pulse and does not
        // fight over the scale.
        isTeleportEffectPlaying = true;
        // Shrinks by 0.4 and drops 1 unit per step, about one frame each. From scale 1 the steps
        // are 0.6, 0.2 and then -0.2, so the loop runs three times and the piece sinks 3 units.
        while (transform.localScale.y > 0)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y - 1, transform.position.z);
            transform.localScale = new Vector3(transform.localScale.x - 0.4f, transform.localScale.y - 0.4f, transform.localScale.z);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // The grid move is committed only during gameplay. Otherwise the piece stays in its old
        // cell and only its scale is restored below.
        if (GameControllerScript.gameState == GameControllerScript.GameStateEnum.Gameplay)
        {
            GameControllerScript.GameBricks[y, x] = this;
            GameControllerScript.GameBricks[positionY, positionX] = null;
            positionX = x;
            positionY = y;
            // Clearing the field directly, not through IsMoving, means startMoving's IsMoving =
            // true sees a change and starts MoveMe.
            isMoving = false;
            // The piece reappears at the cell one row index above the destination (y + 1) and then
            // moves into cell y.
            transform.position = myGameController.GetBrickPosition(x, y + 1);
            startMoving(myGameController.GetBrickPosition(x, y).x, myGameController.GetBrickPosition(x, y).y);
            // The teleport flag is released only after the grid arrays and position are updated.
            myGameController.gameField.canTeleport = true;//можно активировать тик только, когда все сменилось
            GameControllerScript.gameSubState = GameControllerScript.GameSubStateEnum.BrickIsMovingDown;
            // Grows back in 0.4 steps from the negative scale left by the shrink loop: -0.2, 0.2,
            // 0.6, 1.0.
            while (transform.localScale.y < 1)
            {
                transform.localScale = new Vector3(transform.localScale.x + 0.4f, transform.localScale.y + 0.4f, transform.localScale.z);
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
        // Forces an exact scale of 1, because repeated float steps can stop slightly away from it.
        // This also applies when the gameplay branch was skipped.
        transform.localScale = new Vector3(1, 1, 1);
        isTeleportEffectPlaying = false;
    }
    public ParticleSystem bombPartSys;
    private float currVelosityX;
    private float currVelosityY;
    public int explodeRadius;
    public LineRenderer line;

    /// <summary>
    /// Выполняет анимации
    /// </summary>
    /// <returns></returns>
    private IEnumerator KillMe()
    {
        // Runs every frame while dying. Each case is a small state machine on effectTimer: 0 means
        // start, below a threshold means advance, and otherwise the case cleans up and moves
        // myEffect on. Outside gameplay the piece is removed at once through SilentDie.
        while (isDying)
        {
            if (GameControllerScript.gameState == GameControllerScript.GameStateEnum.Gameplay)
            {
                if (isDying)
                {
                    switch (myEffect)
                    {
                        // None is the final stop for every effect. SilentDie sets IsDying false,
                        // which ends this loop.
                        case EffectTypeEnum.None:
                            SilentDie();
                            break;
                        //если имеет эффект желейной рыбы                        
                        case EffectTypeEnum.JellyFish:
                            // The jellyfish effect ends itself inside JellyFishDieEffect by
                            // setting myEffect to None once all three targets are hit.
                            JellyFishDieEffect();
                            break;
                        //бомба
                        case EffectTypeEnum.Bomb:
                            // This case only keeps the bomb particles playing and never changes
                            // myEffect. The loop continues until IsDying is cleared or myEffect is
                            // changed from outside this case.
                            if (!bombPartSys.isPlaying)
                                bombPartSys.Play();
                            break;
                        //шарик кокосового колеса
                        case EffectTypeEnum.CoconutWheel:
                            
                            // Spins the sprite at 1000 degrees per second clockwise, pushes it to
                            // local z 3, and grows it by 5 per second up to 1.5. Like Bomb, this
                            // case never sets myEffect itself.
                            myRenderer.transform.localRotation *= Quaternion.Euler(0, 0, -1000 * Time.deltaTime);
                            if (myRenderer.transform.localPosition.z < 3)
                                myRenderer.transform.localPosition = new Vector3(0, 0, 3);
                            if (myRenderer.transform.localScale.x < 1.5f)
                                myRenderer.transform.localScale += new Vector3(Time.deltaTime * 5, Time.deltaTime * 5, 1);

                           
                            break;
                        //колесо кокосовое, скачет через полосу сверху вниз, биты выполняют анимацию
                        case EffectTypeEnum.CoconutWheel_2:
                            // First frame: the piece jumps to the edge of its row or column
                            // opposite its travel direction. flightDist is the distance between
                            // the two edge cells, and four trails are placed at offsets of 3, 1,
                            // -1 and -3 across the flight line.
                            if (effectTimer == 0f)
                            {
                                // Left at zero only if no branch below assigns it; every branch
                                // does, so the piece always jumps to an edge cell.
                                Vector2 newPos = Vector2.zero;
                                if(BrickOrientation == BrickOrientationEnum.Horisontal)
                                {
                                    trail1Renderer.transform.localPosition = new Vector3(0, 3, 0);
                                    trail2Renderer.transform.localPosition = new Vector3(0, 1, 0);
                                    trail3Renderer.transform.localPosition = new Vector3(0, -1, 0);
                                    trail4Renderer.transform.localPosition = new Vector3(0, -3, 0);
                                    if(myDirection == Direction.Right)
                                    {
                                        newPos = myGameController.GetBrickPosition(0, positionY);
                                        // Moving Right starts at column 0; any other direction in
                                        // a horizontal sweep starts at the last column.
                                        flightDist = Mathf.Abs(newPos.x - myGameController.GetBrickPosition(GameControllerScript.horisontalSize - 1, positionY).x);
                                    }
                                    else
                                    {

                                        newPos = myGameController.GetBrickPosition(GameControllerScript.horisontalSize - 1, positionY);
                                        flightDist = Mathf.Abs(myGameController.GetBrickPosition(0, positionY).x - newPos.x);
                                    }
                                }
                                else
                                {
                                    trail1Renderer.transform.localPosition = new Vector3(3, 0, 0);
                                    trail2Renderer.transform.localPosition = new Vector3(1, 0, 0);
                                    trail3Renderer.transform.localPosition = new Vector3(-1, 0, 0);
                                    trail4Renderer.transform.localPosition = new Vector3(-3, 0, 0);
                                    if(myDirection == Direction.Up)
                                    {
                                        newPos = myGameController.GetBrickPosition(positionX, 0);
                                        flightDist = Mathf.Abs(newPos.y - myGameController.GetBrickPosition(positionX, GameControllerScript.verticalSize - 1).y);

                                    }
                                    else
                                    {
                                        newPos = myGameController.GetBrickPosition(positionX, GameControllerScript.verticalSize - 1);
                                        flightDist = Mathf.Abs( myGameController.GetBrickPosition(positionX, 0).y - newPos.y);
                                    }
                                }
                                // The jump happens before the trails are enabled, so the trails do
                                // not draw a streak from the old position.
                                transform.position = newPos;
                                strippedSound.time = 0;
                                strippedSound.Play();
                                // Each trail gets a colour material in slot 0 and reuses trail3's
                                // second material in slot 1, so trail3 must carry at least two
                                // materials. trail3's own line reads that slot before replacing
                                // its array.
                                trail1Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickTypeEnum.RedBrick), trail3Renderer.materials[1] };
                                trail1Renderer.startWidth = 4;
                                trail1Renderer.endWidth = 3;
                                trail2Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickTypeEnum.YellowBrick), trail3Renderer.materials[1] };
                                trail2Renderer.startWidth = 4;
                                trail2Renderer.endWidth = 3;
                                trail3Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickTypeEnum.GreenBrick), trail3Renderer.materials[1] };
                                trail3Renderer.startWidth = 4;
                                trail3Renderer.endWidth = 3;
                                trail4Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickTypeEnum.BlueBrick), trail3Renderer.materials[1] };
                                trail4Renderer.startWidth = 4;
                                trail4Renderer.endWidth = 3;

                                trail1Renderer.enabled = true;
                                trail2Renderer.enabled = true;
                                trail3Renderer.enabled = true;
                                trail4Renderer.enabled = true;

                                // Adding the first frame's time moves the state machine out of the
                                // start phase even though no distance is covered this frame.
                                effectTimer += Time.deltaTime;
                            }
                            else if (effectTimer < 0.2f)
                            {
                                // The step is scaled so the full flightDist is spread over 0.2
                                // seconds. For example, with flightDist 70 and deltaTime 0.02 each
                                // frame moves 7 units, over about nine moving frames (timer 0.02
                                // through 0.18).
                                float delta = flightDist * Time.deltaTime / 0.2f;
                                switch (myDirection)
                                {
                                    case Direction.Left:
                                        transform.position += new Vector3(-delta, 0);
                                        break;
                                    case Direction.Right:
                                        transform.position += new Vector3(delta, 0);
                                        break;
                                    case Direction.Down:
                                        transform.position += new Vector3(0, -delta);
                                        break;
                                    case Direction.Up:
                                        transform.position += new Vector3(0, delta);
                                        break;
                                }
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                // Finish: trails are hidden and returned to the piece's centre,
                                // and widths go back to 10/8, the same defaults SilentDie uses.
                                trail1Renderer.enabled = false;
                                trail2Renderer.enabled = false;
                                trail3Renderer.enabled = false;
                                trail4Renderer.enabled = false;

                                trail1GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail2GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail3GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail4GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail1Renderer.startWidth = 10;
                                trail1Renderer.endWidth = 8;
                                trail2Renderer.startWidth = 10;
                                trail2Renderer.endWidth = 8;
                                trail3Renderer.startWidth = 10;
                                trail3Renderer.endWidth = 8;
                                trail4Renderer.startWidth = 10;
                                trail4Renderer.endWidth = 8;


                                // Resetting the timer and switching to None makes SilentDie run on
                                // the next frame.
                                effectTimer = 0f;
                                myEffect = EffectTypeEnum.None;
                            }
                            break;
                        #region Using
                        //обычная конфета
                        case EffectTypeEnum.Regular:
                            // Plays a colour-matched particle burst and the regular sound once,
                            // then waits until roughly 0.2 seconds have passed before stopping the
                            // particles.
                            if (effectTimer == 0)
                            {
                                myRenderer.enabled = false;
                                CandyPartSys.startColor = GameControllerScript.TypeToColor(BrickType);
                                CandyPartSys.Play();
                                myRenderer.enabled = false;
                                if (regularSound != null && !regularSound.isPlaying)
                                    regularSound.Play();
                                effectTimer += Time.deltaTime;

                            }
                            else if (effectTimer < 0.2f)
                            {
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                // Stopping the particles here lets the burst fade out naturally.
                                // SilentDie later clears anything left.
                                CandyPartSys.Stop();
                                effectTimer = 0;
                                myEffect = EffectTypeEnum.None;
                            }
                            break;
                        //для мегаконфеты обращаемся сюда, потом начинаем проверку для остальных
                        case EffectTypeEnum.Mega:
                            // With no target candies there is nothing to link, so the effect ends
                            // at once and the line is hidden.
                            if (candys.Count > 0)
                            {
                                // The first frame plays the mega sound and calls MegaCandyEffect
                                // with no line positions yet, which sizes the line and places
                                // every vertex at this piece.
                                if (effectTimer == 0)
                                {
                                    megaSound.time = 0;
                                    megaSound.Play();
                                    //очищаем  и включаем линии
                                    line.renderer.enabled = true;
                                    MegaCandyEffect();
                                    effectTimer += Time.deltaTime;
                                }
                                else if (effectTimer < 0.4f)
                                {
                                    // For the first 0.2 seconds the line ends slide toward the
                                    // targets. From 0.2 to 0.4 seconds the final pass also starts
                                    // white particles on each target.
                                    if (effectTimer < 0.2f)
                                    {
                                        MegaCandyEffect();
                                    }
                                    else
                                    {
                                        MegaCandyEffect(true);
                                    }
                                    effectTimer += Time.deltaTime;
                                    // Line alpha follows the timer: about 0.2 at 0.1 seconds and
                                    // 0.78 at 0.39 seconds, so the line fades in over the effect.
                                    line.renderer.materials[0].SetColor("_TintColor", new Color(1, 1, 1, effectTimer * 2));
                                }
                                else
                                {
                                    // Finish: target particles are stopped and cleared, the line
                                    // is emptied and hidden, the target list is cleared, and
                                    // _megaCandyLinePos is nulled so the next use rebuilds the
                                    // line.
                                    foreach (var c in candys)
                                    {
                                        c.CandyPartSys.Stop();
                                        c.CandyPartSys.Clear(true);
                                    }
                                    //очищаем список конфет
                                    line.SetVertexCount(0);
                                    candys.Clear();
                                    myEffect = EffectTypeEnum.None;
                                    line.renderer.enabled = false;
                                    line.SetVertexCount(0);
                                    _megaCandyLinePos = null;
                                    effectTimer = 0;
                                }
                            }
                            else
                            {
                                myEffect = EffectTypeEnum.None;
                                line.renderer.enabled = false;
                            }
                            break;
                        //конфета - упакованная.
                        case EffectTypeEnum.Packed:
                            // Plays the packed sound, ring particles and half-transparent candy
                            // particles together. The sprite is hidden only if the piece is
                            // already an ExplodedPacked.
                            if (effectTimer == 0)
                            {
                                packedSound.time = 0;
                                packedSound.Play();
                                if (BrickSuperType == BrickSuperTypeEnum.ExplodedPacked)
                                    myRenderer.enabled = false;

                                CirclePartSys.Play();
                                // Subtracting 0.5 alpha from the type colour makes the candy
                                // particles half as opaque as the ring.
                                CandyPartSys.startColor = GameControllerScript.TypeToColor(BrickType) - new Color(0, 0, 0, 0.5f);
                                CandyPartSys.Play();
                                CirclePartSys.startColor = TypeToColor(BrickType);
                                effectTimer += Time.deltaTime;

                            }
                            else if (effectTimer < 0.2f)
                            {
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                CirclePartSys.Stop();
                                CandyPartSys.Stop();
                                effectTimer = 0;
                                // An ExplodedPacked piece leaves the loop by clearing isDying
                                // directly. SilentDie is not called, so the piece stays on the
                                // board with myEffect still Packed.
                                if (BrickSuperType == BrickSuperTypeEnum.ExplodedPacked)
                                {
                                    isDying = false;

                                }
                                else
                                    myEffect = EffectTypeEnum.None;
                            }
                            break;
                        //конфета, полосатая по горизонтали
                        case EffectTypeEnum.StrippedHorizontal:
                            // Sends trail3 and trail4 out in opposite directions along the local x
                            // axis, using the piece's own colour material.
                            if (effectTimer == 0)
                            {
                                strippedSound.time = 0;
                                strippedSound.Play();
                                trail3Renderer.enabled = true;
                                trail4Renderer.enabled = true;
                                trail3Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };
                                trail4Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };
                                effectTimer += Time.deltaTime;

                            }
                            else if (effectTimer < 0.2f)
                            {
                                // 100 * deltaTime / 0.2 is 500 units per second. Over the roughly
                                // 0.18 seconds of movement each trail travels about 90 units from
                                // the centre.
                                trail3GO.transform.localPosition += new Vector3(100 * Time.deltaTime / 0.2f, 0, 0);
                                trail4GO.transform.localPosition -= new Vector3(100 * Time.deltaTime / 0.2f, 0, 0);
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                trail3Renderer.enabled = false;
                                trail4Renderer.enabled = false;
                                trail3GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail4GO.transform.localPosition = new Vector3(0, 0, 0);
                                effectTimer = 0;
                                myEffect = EffectTypeEnum.None;
                            }
                            break;
                        //конфета, полосатая по вертикали
                        case EffectTypeEnum.StrippedVertical:
                            // Same as the horizontal case, but trail1 and trail2 move along the
                            // local y axis.
                            if (effectTimer == 0)
                            {
                                //стартуем
                                strippedSound.time = 0;
                                strippedSound.Play();
                                trail1Renderer.enabled = true;
                                trail2Renderer.enabled = true;
                                trail1Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };
                                trail2Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };
                                effectTimer += Time.deltaTime;

                            }
                            else if (effectTimer < 0.2f)
                            {
                                // Trail1 moves up and trail2 down at 500 units per second each.
                                trail1GO.transform.localPosition += new Vector3(0, 100 * Time.deltaTime / 0.2f, 0);
                                trail2GO.transform.localPosition -= new Vector3(0, 100 * Time.deltaTime / 0.2f, 0);
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                trail1Renderer.enabled = false;
                                trail2Renderer.enabled = false;
                                trail1GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail2GO.transform.localPosition = new Vector3(0, 0, 0);
                                effectTimer = 0;
                                myEffect = EffectTypeEnum.None;

                            }
                            break;
                        case EffectTypeEnum.StrippedPacked:
                            //увеличиваемся
                            if (effectTimer == 0)
                            {
                                effectTimer += Time.deltaTime;
                                // The first of three chained stages. The sprite is pushed to local
                                // z 4 and the piece then grows for about 0.1 seconds before the
                                // trail stage takes over.
                                myRenderer.transform.localPosition = new Vector3(0, 0, 4);
                            }
                            else if (effectTimer < 0.1f)
                            {
                                // Scale rises by 15 per second, so 0.1 seconds adds about 1.5,
                                // taking a normal piece from 1 to about 2.5.
                                transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime * 15, transform.localScale.y + Time.deltaTime * 15, transform.localScale.z);
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                effectTimer = 0;
                                // Chains to the trail stage instead of None, so the piece is not
                                // released yet.
                                myEffect = EffectTypeEnum.StrippedPackedSecond;
                            }
                            break;
                        //растягиваем по горизонтали и по вертикали
                        case EffectTypeEnum.StrippedPackedSecond:
                            // All four trails fire at once, two vertical and two horizontal,
                            // widened to 28 while the piece is enlarged.
                            if (effectTimer == 0)
                            {
                                strippedSound.time = 0;
                                strippedSound.Play();
                                trail1Renderer.enabled = true;
                                trail2Renderer.enabled = true;
                                trail3Renderer.enabled = true;
                                trail4Renderer.enabled = true;
                                trail1Renderer.startWidth = 28;
                                trail1Renderer.endWidth = 28;
                                trail2Renderer.startWidth = 28;
                                trail2Renderer.endWidth = 28;
                                trail3Renderer.startWidth = 28;
                                trail3Renderer.endWidth = 28;
                                trail4Renderer.startWidth = 28;
                                trail4Renderer.endWidth = 28;
                                trail1Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };
                                trail2Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };
                                trail3Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };
                                trail4Renderer.materials = new Material[] { myGameController.GetTrailRendererMaterial(BrickType), trail3Renderer.materials[1] };

                                effectTimer += Time.deltaTime;

                            }
                            else if (effectTimer < 0.3f)
                            {
                                // This stage runs for 0.3 seconds at the same 500 units per
                                // second, so each trail reaches about 150 units from the centre.
                                trail1GO.transform.localPosition += new Vector3(0, 100 * Time.deltaTime / 0.2f, 0);
                                trail2GO.transform.localPosition -= new Vector3(0, 100 * Time.deltaTime / 0.2f, 0);
                                trail3GO.transform.localPosition += new Vector3(100 * Time.deltaTime / 0.2f, 0, 0);
                                trail4GO.transform.localPosition -= new Vector3(100 * Time.deltaTime / 0.2f, 0, 0);
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                trail1Renderer.enabled = false;
                                trail2Renderer.enabled = false;
                                trail3Renderer.enabled = false;
                                trail4Renderer.enabled = false;
                                // Widths are set to 8/8 here. SilentDie later restores the 10/8
                                // defaults.
                                trail1Renderer.startWidth = 8;
                                trail1Renderer.endWidth = 8;
                                trail2Renderer.startWidth = 8;
                                trail2Renderer.endWidth = 8;
                                trail3Renderer.startWidth = 8;
                                trail3Renderer.endWidth = 8;
                                trail4Renderer.startWidth = 8;
                                trail4Renderer.endWidth = 8;
                                trail1GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail2GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail3GO.transform.localPosition = new Vector3(0, 0, 0);
                                trail4GO.transform.localPosition = new Vector3(0, 0, 0);
                                effectTimer = 0;
                                // Chains to the shrink stage.
                                myEffect = EffectTypeEnum.StrippedPackedThird;
                            }
                            break;
                        //уменьшаемся
                        case EffectTypeEnum.StrippedPackedThird:
                            if (effectTimer == 0)
                            {
                                effectTimer += Time.deltaTime;
                            }
                            else if (effectTimer < 0.1f)
                            {
                                // Shrinks at the same 15 per second rate as the growth stage. Any
                                // small difference left by uneven frame times is corrected when
                                // SilentDie sets the scale to 1.
                                transform.localScale = new Vector3(transform.localScale.x - Time.deltaTime * 15, transform.localScale.y - Time.deltaTime * 15, transform.localScale.z);
                                effectTimer += Time.deltaTime;
                            }
                            else
                            {
                                // The sprite's z offset from the first stage is undone before the
                                // piece is released.
                                myRenderer.transform.localPosition = new Vector3(0, 0, 0);
                                effectTimer = 0;
                                myEffect = EffectTypeEnum.None;
                            }
                            break;
                            #endregion
                    }
                }
            }
            else if (isDying)
            {
                // Outside gameplay, running effects are skipped and the piece is released
                // immediately.
                SilentDie();
            }
            // One pass per frame; effectTimer advances by Time.deltaTime inside the cases.
            yield return null;
        }
        // Reached after the Packed case clears isDying or the coroutine loop otherwise ends,
        // leaving the timer at 0 for the next effect.
        effectTimer = 0;
    }
    /// <summary>
    /// Shared by all KillMe cases and JellyFishDieEffect. Only one effect runs at a time, and every
    /// case treats exactly 0 as its start phase.
    /// </summary>
    private float effectTimer;
    /// <summary>
    /// Null means the mega line has not been built for the current effect. MegaCandyEffect builds
    /// it on the first call, and both SilentDie and the Mega finish clear it.
    /// </summary>
    private Vector3[] _megaCandyLinePos;
    /// <summary>
    /// Shows the chameleon overlay and plays a one-second spin and fade whenever the whole-second
    /// part of the level time is a multiple of 3.
    /// </summary>
    private IEnumerator ChameleonEffect()
    {
        _chameleonRenderer.enabled = true;
        bool playAnim = false;
        float timer = 0;
        while (_isChameleonCandy)
        {
            // For example, at 3.02 seconds (int 3) the animation starts and runs until about 4.02.
            // At that point 4 % 3 is 1, so the next run waits until 6 seconds.
            if ((int)Time.timeSinceLevelLoad % 3 == 0)
                playAnim = true;
            if (playAnim)
            {
                // The inner loop does not recheck _isChameleonCandy. Turning the flag off ends the
                // animation only through the setter's StopCoroutine.
                while (timer < 1f)
                {
                    // Clamping stops the timer at exactly 1, so the inner loop always finishes
                    // with the overlay fully faded out.
                    timer = Mathf.Clamp(timer + Time.deltaTime, 0, 1f);
                    // Alpha rises linearly over the first 0.2 seconds and falls over the last 0.2
                    // seconds. For example, timer 0.1 gives 0.5 and timer 0.9 gives 0.5, and in
                    // between the alpha is left as it is.
                    if (timer < 0.2f || timer > 0.8f)
                    {
                        var color = _chameleonRenderer.color;
                        if (timer < 0.2f)
                            color.a = timer / 0.2f;
                        else
                            color.a = (1- timer) / 0.2f;
                        _chameleonRenderer.color = color;
                    }
                    // Rotation sweeps from 200 to 600 degrees over the second.
                    _chameleonRenderer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 200 + 400 * timer));
                    yield return null;
                }
                timer = 0;
                playAnim = false;
            }
            yield return null;
        }
        // Reached only if the outer loop ends on its own; the setter's stop path hides the overlay
        // itself.
        _chameleonRenderer.enabled = false;
    }
    /// <summary>
    /// Called every frame from KillMe. It plays the candy burst, then on the first call spawns
    /// three small jellyfish aimed at targets chosen by the game field. On later calls it steers
    /// them and, as each one arrives, changes and hits its target cell. Once all three have arrived
    /// it sets myEffect to None.
    /// </summary>
    private void JellyFishDieEffect()
    {
        if (effectTimer == 0)
        {
            myRenderer.enabled = false;
            CandyPartSys.startColor = GameControllerScript.TypeToColor(BrickType);
            CandyPartSys.Play();
            myRenderer.enabled = false;
            if (regularSound != null && !regularSound.isPlaying)
                regularSound.Play();
            effectTimer += Time.deltaTime;

        }
        else if (effectTimer < 0.2f)
        {
            effectTimer += Time.deltaTime;
        }
        else
        {
            // After the burst time has passed, the particles are stopped but myEffect is left
            // alone; only the arrival check below ends the effect.
            if(CandyPartSys.isPlaying)
                CandyPartSys.Stop();
        }
        //анимация - создаём рыбок
        bool killed = true;
        // A null target list marks the first call. GetJellyFishTargets(3) must return at least
        // three entries, since indexes 0 to 2 are read.
        if (jellyFishTargets == null)
        {
            jellyFishTargets = myGameController.gameField.GetJellyFishTargets(3);
            for (int i = 0; i < 3; i++)
            {
                // The three jellyfish start one unit below, level with and one unit above the
                // piece, 2 units nearer on z, and are rotated 45 degrees like the big one.
                jFKids[i] = Instantiate(jellyFishPrefab, transform.position + new Vector3(0, i - 1, -2), Quaternion.Euler(0, 0, 45)) as GameObject;
                jFKids[i].GetComponentInChildren<SpriteRenderer>().sprite = TypeToJFSprite(BrickType, JellyFishEffectType);
                //запускаем полёт конфетки
                jFKids[i].GetComponent<Animator>().SetInteger("JFState", 1);
                Vector3 vec = myGameController.GetBrickPosition(jellyFishTargets[i].X, jellyFishTargets[i].Y);
                vec.z = jFKids[i].transform.position.z;
            }
            // The big jellyfish visual is removed once its three children are out.
            Destroy(myJellyFish);
            killed = false;
            // Keeps endSuperEffectTime one second in the future for as long as the jellyfish fly.
            // The later branch refreshes it every frame.
            GameControllerScript.endSuperEffectTime = Time.time + 1;
        }
        else
        {
            GameControllerScript.endSuperEffectTime = Time.time + 1;
            //анимация движения рыбок
            for (int i = 0; i < 3; i++)
            {
                // Jellyfish that have already hit their target are skipped, so each target is
                // changed and hit only once.
                if (!killedTarget[i])
                {
                    Vector3 target = myGameController.GetBrickPosition(jellyFishTargets[i].X, jellyFishTargets[i].Y);
                    //если не долетели до цели
                    if (Vector3.Magnitude(target - jFKids[i].transform.position) > 10)//10 - минимальная общая дист до цели для полного долёта
                    {
                        // Any jellyfish more than 10 units from its target keeps the effect alive
                        // this frame.
                        killed = false;
                        // Vector3.Angle is unsigned, so the sign of the dot product with the
                        // jellyfish's up axis picks the turn side. For example, a target 60
                        // degrees off to the left with deltaTime 0.02 gives a turn of Lerp(0, 60,
                        // 0.1) = 6 degrees this frame.
                        float angle = Vector3.Angle(target - jFKids[i].transform.position, jFKids[i].transform.right);
                        float side = Vector3.Dot(target - jFKids[i].transform.position, jFKids[i].transform.up);
                        float turnAngle = Mathf.Lerp(0f, angle * Mathf.Sign(side), Time.deltaTime * 5);
                        jFKids[i].transform.rotation = jFKids[i].transform.rotation * Quaternion.Euler(0f, 0f, turnAngle);
                        // Each jellyfish flies forward along its own right axis at 25 units per
                        // second, about 0.5 units per frame at deltaTime 0.02.
                        jFKids[i].transform.Translate(Vector3.right * Time.deltaTime * 25, Space.Self);
                    }
                    else //иначе
                    {
                        //в любом случае наносим удар
                        switch (JellyFishEffectType)
                        {
                            // Mega turns any candy on the target cell into a new Regular
                            // jellyfish. The BrickSuperType setter builds its visual.
                            case JFEffectTypeEnum.Mega:
                                //если на вакантной позиции - конфета, преобразуем её в желейную рыбу
                                if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X] != null)
                                {
                                    if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].IsCandy())
                                    {
                                        GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].BrickSuperType = BrickSuperTypeEnum.JellyFish;
                                        GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].JellyFishEffectType = JFEffectTypeEnum.Regular;
                                    }
                                }
                                break;
                            // Packed replaces a plain candy with a Packed piece of the same
                            // colour. Striped does the same with a Striped piece. Pieces that
                            // already carry a line, wrap or colour effect are left as they are.
                            case JFEffectTypeEnum.Packed:
                                //если на вакантной позиции - конфета, преобразуем её в обёрнутую
                                if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X] != null)
                                {
                                    if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].IsCandy())
                                    {
                                        // The colour is read before the old piece is destroyed, so
                                        // the new piece keeps it.
                                        BrickTypeEnum restoreType = GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].BrickType;
                                        //если взлетевшая конфета не имеет супер-эффектов (выполняем проверку на обычность, а не на типы!)
                                        if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].IsRegularOrBombOrJellyFishOrMysteryCandy())
                                        {
                                            // Special-element counts are adjusted before the old
                                            // piece is destroyed, with a 0.2 second delay, and
                                            // replaced in GameBricks. The new piece gets a random
                                            // orientation, because Random.Range(1, 3) gives 1 or
                                            // 2.
                                            DestroyController.AdjustCountOfSpecialElementsOnTheField(GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X], myGameController);
                                            //уничтожаем её
                                            myGameController.DestroyUnityObject(GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X], 0.2f);
                                            //создаём вместо неё обёрнутую
                                            GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X] = myGameController.CreateGameBrick(jellyFishTargets[i].Y, jellyFishTargets[i].X,
                                                0, restoreType, BrickSuperTypeEnum.Packed, getBrickOrientationTypeByInt(UnityEngine.Random.Range(1, 3)), 1);
                                        }
                                    }
                                }
                                break;
                            // Same replacement as Packed, creating a Striped piece.
                            case JFEffectTypeEnum.Stripped:
                                //если на вакантной позиции - конфета, преобразуем её в полосатую
                                if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X] != null)
                                {
                                    if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].IsCandy())
                                    {
                                        BrickTypeEnum restoreType = GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].BrickType;
                                        //если взлетевшая конфета не имеет супер-эффектов
                                        if (GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X].IsRegularOrBombOrJellyFishOrMysteryCandy())
                                        {
                                            DestroyController.AdjustCountOfSpecialElementsOnTheField(GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X], myGameController);
                                            //уничтожаем её
                                            myGameController.DestroyUnityObject(GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X], 0.2f);
                                            //создаём вместо неё полосатую
                                            GameControllerScript.GameBricks[jellyFishTargets[i].Y, jellyFishTargets[i].X] = myGameController.CreateGameBrick(jellyFishTargets[i].Y, jellyFishTargets[i].X,
                                                0, restoreType, BrickSuperTypeEnum.Striped, getBrickOrientationTypeByInt(UnityEngine.Random.Range(1, 3)), 1);
                                        }
                                    }
                                }
                                break;
                        }
                        // Every jellyfish, whatever its effect type, marks its target cell for
                        // destruction and hits the field at that cell.
                        AbstractDestroyEffect.MarkCandyForDestroy(myGameController, null, jellyFishTargets[i], false);
                        //в любом случае убираем препятствие
                        myGameController.gameField.JellyFishHit(jellyFishTargets[i].Y, jellyFishTargets[i].X, myGameController);
                        // The jellyfish object lingers for 0.3 seconds after the hit before it is
                        // destroyed.
                        Destroy(jFKids[i], 0.3f);
                        killedTarget[i] = true;
                    }
                }
            }
        }
        //если каждая рыбка достигла, очищаем данные
        if (killed)
        {
            // All three have arrived. myEffect becomes None so the next KillMe frame runs
            // SilentDie, and the target and arrival arrays are reset for the next use.
            myEffect = EffectTypeEnum.None;
            for (int i = 0; i < 3; i++)
            {
                jellyFishTargets[i] = null;
                Destroy(jFKids[i]);
                jFKids[i] = null;
                killedTarget[i] = false;
            }           
            jellyFishTargets = null;
            // Moving endSuperEffectTime one second into the past releases the hold set during the
            // flight.
            GameControllerScript.endSuperEffectTime = Time.time - 1;
        }
    }
    /// <summary>
    /// Draws lines from this piece to every entry in candys. Vertices at even indexes 0, 2, 4 and
    /// so on chase a candy, and odd vertices stay at the piece's position from the first call. With
    /// three candies the line has six vertices and zig-zags centre-candy-centre.
    /// </summary>
    private void MegaCandyEffect(bool final = false)
    {
        // The first call sizes the line to two vertices per candy and places them all at this
        // piece, so the arms grow out from the centre.
        if (_megaCandyLinePos == null)
        {
            line.SetVertexCount(candys.Count * 2);
            _megaCandyLinePos = new Vector3[candys.Count * 2];
            for (int i = 0; i < _megaCandyLinePos.Length; i++)
            {
                _megaCandyLinePos[i] = transform.position;
                line.SetPosition(i, transform.position);
            }
        }
        else
        {
            // j starts at -1, so j + 1 walks 0, 2, 4 and so on, one even vertex per candy.
            int j = -1;
            foreach (var c in candys)
            {
                // Skips candies beyond the size fixed on the first call, in case the list grew
                // after the line was built.
                if (j + 1 >= _megaCandyLinePos.Length)
                    continue;
                // Each frame the vertex moves 10 * deltaTime of the remaining way to its candy.
                // That is about a sixth of the gap at 60 frames per second, so it eases in.
                _megaCandyLinePos[j + 1] = Vector3.Lerp(_megaCandyLinePos[j + 1], c.transform.position, Time.deltaTime * 10);
                line.SetPosition(j + 1, _megaCandyLinePos[j + 1]);
                // On the final pass, each target candy's particle system is started in white once,
                // if it is not already playing.
                if (final)
                if (!c.CandyPartSys.isPlaying)
                {
                    c.CandyPartSys.startColor = new Color(1, 1, 1, 1);
                    c.CandyPartSys.Play();
                }
                j += 2;
            }
        }
    }
    /// <summary>
    /// Moves the piece toward its target each frame during gameplay, through the turn point first
    /// if one is set. The loop ends by clearing isMoving directly, on arrival or when gameplay
    /// stops.
    /// </summary>
    private IEnumerator MoveMe()
    {
        while (isMoving)
        {
            // Yields before the first step, so movement begins on the frame after IsMoving becomes
            // true.
            yield return null;
            if (GameControllerScript.gameState == GameControllerScript.GameStateEnum.Gameplay)
            {
                if (withTurn)
                {
                    // Once the turn point is reached it is cleared and withTurn is dropped, so the
                    // next frame heads for moveToX/moveToY.
                    if (CandyAtPosition(moveToTurnX, moveToTurnY))
                    {
                        moveToTurnX = 0;
                        moveToTurnY = 0;
                        withTurn = false;
                    }
                }
                else
                {
                    if (CandyAtPosition(moveToX, moveToY))
                    {
                        // On arrival the controller decides whether this piece is a diamond to
                        // collect. If so, it is removed from GameBricks at its cell and a fruit
                        // destroy effect plays, with a FakeDestroyEffect registered alongside.
                        if (myGameController.CheckIfDiamondShouldBeAddedToDestroyQueue(this))
                        {
                            markedForDestory = true;
                            AddedToDestroyQueue = true;
                            GameControllerScript.GameBricks[positionY, positionX] = null;
                            new FruitCandyDestroyEffect(this).Play(myGameController);
                            DestroyController.AddSuperCandyDestroyEffect(new FakeDestroyEffect());
                        }
                        // Clearing the field ends the loop without going through the IsMoving
                        // setter.
                        isMoving = false;
                    }
                }
            }
            else
            {
                // Leaving gameplay stops the move where it is; the piece does not snap to its
                // target.
                isMoving = false;
            }
        }

    }
    /// <summary>
    /// Пульсация взорванной обёрнутой конфеты, пока она в этом состоянии
    /// </summary>
    /// <returns></returns>
    private IEnumerator ExplodedBrickAnimation()
    {
        // Pulses the scale between 0.8 and 1 for as long as the piece stays ExplodedPacked.
        explodedAnimationRunning = true;
        while (BrickSuperType == BrickSuperTypeEnum.ExplodedPacked)
        {
            //ждём окончания телепорта
            while (isTeleportEffectPlaying)
                yield return new WaitForFixedUpdate();
            // The phase flips every 0.2 seconds. For example, Time.time 1.33 gives floor(6.65) =
            // 6, phase 0, and the piece shrinks. Each frame the scale moves half of the remaining
            // way toward 0.8 or 1.
            int pulsePhase = Mathf.FloorToInt(Time.time * 5) % 2;
            if (pulsePhase == 0)
                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.8f, 0.8f, 0.8f), 0.5f);
            else if (pulsePhase == 1)
                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), 0.5f);
            yield return null;
        }
    }
    float lerpVal = 0.1f;
    /// <summary>
    /// Set only while Teleport runs; ExplodedBrickAnimation waits on it.
    /// </summary>
    private bool isTeleportEffectPlaying;
    /// <summary>
    /// Returns true and snaps exactly to the target once the summed x and y distance is under 0.1.
    /// Otherwise it takes one smoothed step and returns false. For example, 0.04 off on x and 0.05
    /// on y (0.09 total) counts as arrived.
    /// </summary>
    public bool CandyAtPosition(float toX, float toY)
    {
        if (Mathf.Abs(toX - transform.position.x) + Mathf.Abs(toY - transform.position.y) < 0.1)
        {
            transform.position = new Vector3(toX, toY, transform.position.z);
            lerpVal = 0.1f;
            return true;
        }
        else
        {
            // A zero frame time is skipped, so no step is taken on that frame.
            if (Time.deltaTime != 0)
            {
                // Each axis is smoothed separately, with its own velocity kept between calls. The
                // controller's acceleration is the smoothing time, maxSpeed caps the speed, and
                // the frame time is multiplied by speed.
                float x = Mathf.SmoothDamp(transform.position.x, toX, ref currVelosityX, myGameController.acceleration, myGameController.maxSpeed, Time.deltaTime * myGameController.speed);
                float y = Mathf.SmoothDamp(transform.position.y, toY, ref currVelosityY, myGameController.acceleration, myGameController.maxSpeed, Time.deltaTime * myGameController.speed);
                transform.position = new Vector3(x, y, transform.position.z);
            }
        }
        return false;
    }
    /// <summary>
    /// Полностью очищает все данные о конфетах.
    /// </summary>
    public void SilentDie()
    {
        // jFKids is created with the object and never reassigned, so this cleanup runs on every
        // call. It removes the big and small jellyfish, clears the targets and arrival flags, and
        // stops the idle loop.
        if (jFKids != null)
        {
            myJellyFishAnimator = null;
            Destroy(myJellyFish);
            myJellyFish = null;
            for (int i = 0; i < 3; i++)
            {
                if (jellyFishTargets != null)
                {
                    if (jellyFishTargets[i] != null)
                        jellyFishTargets[i] = null;
                }
                Destroy(jFKids[i]);
                jFKids[i] = null;
                killedTarget[i] = false;
            }
            jellyFishTargets = null;
            StopCoroutine("JFResting");
        }

        // Undoes the sprite spin, offset and scale left by the CoconutWheel and StrippedPacked
        // effects.
        myRenderer.transform.localRotation = Quaternion.identity;
        myRenderer.transform.localPosition = new Vector3(0, 0, 0);
        myRenderer.transform.localScale = new Vector3(1, 1, 1);
        _megaCandyLinePos = null;
        // Goes through the setter, so effectTimer is reset and the KillMe coroutine is stopped.
        IsDying = false;
        StopCoroutine("KillMe");
        StopCoroutine("MoveMe");

        // All particle systems are stopped and cleared, so a reused piece shows no leftover
        // particles.
        bombPartSys.Stop();
        bombPartSys.Clear();

        CirclePartSys.Stop();
        CandyPartSys.Clear(true);
        CandyPartSys.Stop();
        CirclePartSys.Clear(true);
        myRenderer.enabled = false;
        effectTimer = 0;
        // Destroy-pipeline flags go back to their field defaults, so a reused piece starts fresh.
        markedForDestory = false;
        isAllowedForDestroy = true;
        AddedToDestroyQueue = false;
        isAbleToHit = true;
        isAbleToUseSuperAbility = true;
        isAbleToProduceExplodedCandy = true;
        usedForSuperCandy = false;
        destroySuperAbilityApplied = false;
        // The mega line is emptied and hidden and the target list cleared, so the next Mega effect
        // rebuilds from scratch.
        line.SetVertexCount(0);
        candys.Clear();
        line.renderer.enabled = false;
        line.SetVertexCount(0);
        bombTimerTextMesh.text = "";
        // Trails are hidden, reset to the 10/8 widths, and moved back to the centre.
        trail1Renderer.enabled = false;
        trail2Renderer.enabled = false;
        trail3Renderer.enabled = false;
        trail4Renderer.enabled = false;
        trail1Renderer.startWidth = 10;
        trail1Renderer.endWidth = 8;
        trail2Renderer.startWidth = 10;
        trail2Renderer.endWidth = 8;
        trail3Renderer.startWidth = 10;
        trail3Renderer.endWidth = 8;
        trail4Renderer.startWidth = 10;
        trail4Renderer.endWidth = 8;
        trail1GO.transform.localPosition = new Vector3(0, 0, 0);
        trail2GO.transform.localPosition = new Vector3(0, 0, 0);
        trail3GO.transform.localPosition = new Vector3(0, 0, 0);
        trail4GO.transform.localPosition = new Vector3(0, 0, 0);

        IsMoving = false;
        // The pooled piece is parked off-screen with grid coordinates of -1, which mark it as off
        // the board.
        gameObject.transform.position = new Vector3(-100, -100, -100);
        transform.localScale = new Vector3(1, 1, 1);
        positionX = -1;
        positionY = -1;
        moveToTurnX = -1;
        moveToTurnY = -1;
        match = null;
        // Uses the setters so any jellyfish visual, exploded pulse or chameleon overlay is torn
        // down as well.
        BrickSuperType = BrickSuperTypeEnum.Regular;
        IsChameleonCandy = false;
        transform.localScale = new Vector3(1, 1, 1);
        timeBonus = false;
        // Hides the bonus badge, and the GameObject is then queued into the pool unless the pool
        // already holds it, so one call or many release it once.
        BonusRenderer.renderer.enabled = false;
        //возвращаем конфету в пул
        if (!GameControllerScript.CandiesPool.Contains(gameObject))
            GameControllerScript.CandiesPool.Enqueue(gameObject);
    }
    //вызывается при первом обновлении объекта
    private void Start()
    {        
        // Without a controller, the component is disabled, which stops Unity's per-frame calls to
        // it.
        if (myGameController == null)
            enabled = false;
        // Sounds are shared from the controller singleton rather than owned by each piece.
        regularSound = GameControllerScript.instance.regularSound;
        strippedSound = GameControllerScript.instance.strippedSound;
        packedSound = GameControllerScript.instance.packedSound;
        megaSound = GameControllerScript.instance.megaSound;
        timeBonus = false;        
        // Same sprite reset as in SilentDie, so a newly created piece starts like a recycled one.
        myRenderer.transform.localRotation = Quaternion.identity;
        myRenderer.transform.localPosition = new Vector3(0, 0, 0);
        myRenderer.transform.localScale = new Vector3(1, 1, 1);
        BonusRenderer.renderer.enabled = false;
    }
    /// <summary>
    /// Targets linked by the Mega effect. The Mega case ends at once if the list is empty, and both
    /// the effect's finish and SilentDie clear it.
    /// </summary>
    public List<PlaneScript> candys = new List<PlaneScript>();
    private AudioSource regularSound;
    private AudioSource strippedSound;
    private AudioSource packedSound;
    private AudioSource megaSound;
    /// <summary>
    /// Overlay sprite shown and animated by ChameleonEffect while IsChameleonCandy is true.
    /// </summary>
    [SerializeField]
    private SpriteRenderer _chameleonRenderer;
    #region Для эффектов полоски
    /// <summary>
    /// trail1/trail2 are used for vertical streaks and trail3/trail4 for horizontal ones; all four
    /// are used in StrippedPackedSecond and CoconutWheel_2. The effects move the GameObjects, and
    /// their renderers are switched on and off.
    /// </summary>
    public GameObject trail1GO;
    public GameObject trail2GO;
    public GameObject trail3GO;
    public GameObject trail4GO;
    public TrailRenderer trail1Renderer;
    public TrailRenderer trail2Renderer;
    public TrailRenderer trail3Renderer;
    public TrailRenderer trail4Renderer;
    #endregion
    public Animator myAnim;
    public Match match;
    /// <summary>
    /// Its text is emptied when the piece is released in SilentDie.
    /// </summary>
    public TextMesh bombTimerTextMesh;
    public SpriteRenderer BonusRenderer;
    bool timeBonus;
    /// <summary>
    /// Setting this also shows or hides the bonus sprite, keeping the flag and the visual in step.
    /// SilentDie and Start set the field directly and hide the sprite themselves.
    /// </summary>
    public bool TimeBonus
    {
        get
        {
            return timeBonus;
        }
        set
        {
            timeBonus = value;
            BonusRenderer.renderer.enabled = timeBonus;
        }
    }


    /// <summary>
    /// Distance between the first and last cell of the row or column, set on the first
    /// CoconutWheel_2 frame and used to size each step.
    /// </summary>
    private float flightDist;
    public float angleToTarget = 0f;
    public float currentAngleToTarget = 0f;

    public Vector3 TargetPosVector3;

    /// <summary>
    /// Превращает число в тип
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static PlaneScript.BrickTypeEnum getBrickTypeByInt(int type)
    {
        // Codes 1 to 6 map to the six colours. Any other value, 0 included, gives GreenBrick.
        switch (type)
        {
            case 1: return BrickTypeEnum.GreenBrick;
            case 2: return BrickTypeEnum.RedBrick;
            case 3: return BrickTypeEnum.BlueBrick;
            case 4: return BrickTypeEnum.BrownBrick;
            case 5: return BrickTypeEnum.YellowBrick;
            case 6: return BrickTypeEnum.MagentaBrick;
            default: return BrickTypeEnum.GreenBrick;
        }
    }
    /// <summary>
    /// Превращает число в тип
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static PlaneScript.BrickSuperTypeEnum getBrickSuperTypeByInt(int type)
    {
        // This mapping is not the enum's own numbering: 0 gives Packed, 2 gives Regular, 4 gives
        // ExplodedPacked and 5 gives Cherry. Codes 1, 3 and 6 to 11 do agree with the enum values.
        // Unknown codes give Regular.
        switch (type)
        {
            case 0: return BrickSuperTypeEnum.Packed;
            case 1: return BrickSuperTypeEnum.Striped;
            case 2: return BrickSuperTypeEnum.Regular;
            case 3: return BrickSuperTypeEnum.MegaCandy;
            case 4: return BrickSuperTypeEnum.ExplodedPacked;
            case 5: return BrickSuperTypeEnum.Cherry;
            case 6: return BrickSuperTypeEnum.Chocolate;
            case 7: return BrickSuperTypeEnum.CoilCandy;
            case 8: return BrickSuperTypeEnum.Bomb;
            case 9: return BrickSuperTypeEnum.MysteryCandy;
            case 10: return BrickSuperTypeEnum.JellyFish;
            case 11: return BrickSuperTypeEnum.CoconutWheel;
            default: return BrickSuperTypeEnum.Regular;
        }
    }
    /// <summary>
    /// Превращает число в тип Ориентации
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static PlaneScript.BrickOrientationEnum getBrickOrientationTypeByInt(int type)
    {
        // 1 gives Vertical and 2 gives Horisontal. Every other value, including 0, falls back to
        // Vertical.
        switch (type)
        {
            case 1: return BrickOrientationEnum.Vertical;
            case 2: return BrickOrientationEnum.Horisontal;
            default: return BrickOrientationEnum.Vertical;
        }
    }
}
