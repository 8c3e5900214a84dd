/*
 * Keeps a stack of layers for each board cell (jelly, zefir counts, prison, marmalade, cake bomb
 * pieces, toffee tornado and others) and changes those stacks when cells are hit. SetLevelSettings
 * stores the size and the raw string matrix and allocates the grids. SetTheField then parses each
 * cell string into a layer chain plus special abilities, creates one block object per cell and
 * redraws it. The hit entry points (RegularCandyHit, Hit, JellyFishHit, ToffeeTornadoHit) pass
 * through SwitchBlock/SwitchLayer or JellyHit/NonJellyHit, which change one layer and ask the
 * cell's FieldBlockScript to redraw. Shared state includes the static
 * GameControllerScript.GameBricks grid, a static self-reference and the per-cell flags
 * wasMarmalade and SelectedForJellyFish, each reset by its own board-wide method; FieldReset
 * clears everything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;


/// <summary>
/// Every grid in this class is indexed [y, x], that is [row, column], with rows 0..Heigth-1 and
/// columns 0..Width-1.
/// </summary>
public class GameField : MonoBehaviour {

    public GameObject[] blocks;
    /// <summary>
    /// Prefab that SetTheField instantiates once per cell; its FieldBlockScript component is
    /// fetched and used right away, so the prefab needs one.
    /// </summary>
    public GameObject block;

    /// <summary>
    /// Sprites for layer types, exposed as public fields so they can be set on the component.
    /// </summary>
    public Sprite jello;
    public Sprite passive;
    public Sprite activeBlock;
    public Sprite zefir;
    public Sprite stoneBlock;
    public Sprite prisonBlock;
    public Sprite doubleJelloBlock;


    public Sprite oneLayerZefir;
    public Sprite twoLayerZefir;
    public Sprite threeLayerZefir;
    public Sprite fourLayerZefir;
    public Sprite fiveLayerZefir;
    public Sprite sixLayerZefir;

    public Sprite marmalade;
    public Sprite chocoladeEmitter;

    public Sprite candyCannonDiamond;
    public Sprite candyCannonCoil;
    public Sprite candyCannonBomb;
    public Sprite candyCannonCoilBomb;


    public Sprite cakeBombUpperLeftPlate;
    public Sprite cakeBombUpperRightPlate;
    public Sprite cakeBombUpperLeftX;
    public Sprite cakeBombUpperRightX;
    public Sprite cakeBombUpperLeftY;
    public Sprite cakeBombUpperRightY;
    public Sprite cakeBombDownLeftPlate;
    public Sprite cakeBombDownRightPlate;
    public Sprite cakeBombDownLeftX;
    public Sprite cakeBombDownRightX;
    public Sprite cakeBombDownLeftY;
    public Sprite cakeBombDownRightY;

    public Sprite toffeeTornado;

    /// <summary>
    /// One-at-a-time latch for TeleportCandy. A call that passes the latch sets it to false. Only
    /// the occupied-target and exhausted-acceptor paths set it back to true, so after a teleport
    /// coroutine starts it stays false within this class.
    /// </summary>
    public bool canTeleport = true;

    public int[] rotations;

    public Sprite[] firstLayerSprites;

    /// <summary>
    /// Column count and the second index of every grid; set by SetLevelSettings and zeroed by
    /// FieldReset.
    /// </summary>
    private int width;
    public int Width
    {
        get { return width; }
        set { width = value; }
    }

    /// <summary>
    /// Row count and the first index of every grid; set by SetLevelSettings and zeroed by
    /// FieldReset.
    /// </summary>
    private int heigth;
    public int Heigth
    {
        get { return heigth; }
        set { heigth = value; }
    }

    /// <summary>
    /// Raw cell strings given to SetLevelSettings. IsItemIsInMatrix takes its bounds from this
    /// array's dimensions, so after FieldReset empties it every cell counts as out of range.
    /// </summary>
    private string[,] field;

    /// <summary>
    /// Per-cell renderer scripts; every method that changes a layer calls ReDraw on the matching
    /// entry.
    /// </summary>
    public FieldBlockScript[,] fieldBlockScripts;
    public GameObject[,] fieldBlocks;
    /// <summary>
    /// Head of each cell's layer chain plus its abilities and flags; a cell's Layer is the top
    /// layer and Child links lead downward.
    /// </summary>
    public GameFieldElement[,] GameFieldElements;

    // Use this for initialization
    void Start()
    {
        // Publishes this instance for the static GetRef; if several GameField components start,
        // the last one to run Start is returned.
        GameField.gameFieldReference = this;
    }

    /// <summary>
    /// Applies a jelly step and a non-jelly step to the same cell. For example, Jelly under
    /// TwoLayerZefir ends as Active under OneLayerZefir, and the cell is redrawn if either step
    /// changed something.
    /// </summary>
    public void JellyFishHit(int y, int x, GameControllerScript gameController)
    {
        // Clears the mark set by PopulateArrayWithRandomElements, so this cell can be picked again
        // by a later GetJellyFishTargets call.
        GameFieldElements[y, x].SelectedForJellyFish = false;
        // The single | is not short-circuiting, so NonJellyHit runs even when JellyHit already
        // changed a layer; with || the second step would be skipped.
        if (GameFieldElements[y,x] != null && GameFieldElements[y,x].Layer != null && (JellyHit(y, x) | NonJellyHit(y, x, true, gameController)))
        {
            fieldBlockScripts[y, x].ReDraw();
        }
    }
    /// <summary>
    /// Passes toffeeAffected false, so a ToffeeTornado layer is skipped and the first other
    /// hittable layer below it is changed instead. The result is ignored and no redraw happens
    /// here.
    /// </summary>
    public void ToffeeTornadoHit(int y, int x, GameControllerScript gameController)
    {
        if (GameFieldElements[y, x].Layer != null)
        {
            NonJellyHit(y, x, false, gameController);
        }
    }

    /// <summary>
    /// Walks from the top layer down and changes only the first Jelly or DoubleJelly it meets:
    /// Jelly becomes Active and DoubleJelly becomes Jelly, each scored once. Returns false when no
    /// jelly layer exists, including an empty chain.
    /// </summary>
    private bool JellyHit(int y, int x)
    {
        bool hasJelly = false;
        GameFieldElement.AbstractLayer currentLayer = GameFieldElements[y, x].Layer;
        while (currentLayer != null && hasJelly == false)
        {
            switch (currentLayer.ElementType)
            {
                case GameFieldElement.AbstractLayer.LayerType.Jelly:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.Active;
                    // MatchJelly takes the column first and the row second, the reverse of this
                    // class's (y, x) order.
                    ScoreManager.GetScoreManager().MatchJelly(x, y);
                    hasJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.DoubleJelly:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.Jelly;
                    ScoreManager.GetScoreManager().MatchJelly(x, y);
                    hasJelly = true;
                    break;
            }
            // Moves on even after a hit; the loop condition is what stops the walk once hasJelly
            // is true.
            currentLayer = currentLayer.Child;
        }

        return hasJelly;
    }

    /// <summary>
    /// Stops after the first layer that changes. Zefir counts step down by one (for example
    /// SixLayer -&gt; FiveLayer). Single-hit blockers are removed through SwitchLastLayer2, wherever
    /// they lie in the chain.
    /// </summary>
    private bool NonJellyHit(int y, int x, bool toffeeAffected, GameControllerScript gameController)
    {
        bool hasNonJelly = false;
        GameFieldElement.AbstractLayer currentLayer = GameFieldElements[y, x].Layer;
        // Tracks the layer above currentLayer so SwitchLastLayer2 can unlink a layer from the
        // middle of the chain; it stays null while the top layer is examined.
        GameFieldElement.AbstractLayer ParentLayer = null;
        while (currentLayer != null && hasNonJelly == false)
        {
            switch (currentLayer.ElementType)
            {
                case GameFieldElement.AbstractLayer.LayerType.TwoLayerZefir:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.OneLayerZefir;
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.ThreeLayerZefir:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.TwoLayerZefir;
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.FourLayerZefir:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.ThreeLayerZefir;
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.FiveLayerZefir:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.FourLayerZefir;
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.SixLayerZefir:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.FiveLayerZefir;
                    hasNonJelly = true;
                    break;
                // Single-hit layers are removed rather than stepped down. For a bottom layer,
                // SwitchLastLayer2 turns it into Active instead.
                case GameFieldElement.AbstractLayer.LayerType.Prison:
                case GameFieldElement.AbstractLayer.LayerType.Zefir:
                case GameFieldElement.AbstractLayer.LayerType.Marmalade:
                case GameFieldElement.AbstractLayer.LayerType.OneLayerZefir:
                    SwitchLastLayer2(y, x, currentLayer, ParentLayer);
                    hasNonJelly = true;
                    break;
                // When toffeeAffected is false, hasNonJelly stays false and the walk goes on to
                // the tornado's child.
                case GameFieldElement.AbstractLayer.LayerType.ToffeeTornado:
                    if (toffeeAffected)
                    {
                        SwitchLastLayer2(y, x, currentLayer, ParentLayer);
                        hasNonJelly = true;
                    }
                    break;
                // Unlike SwitchLayer, which picks AfterHitX or AfterHitY from the hit direction,
                // this path always records the first hit as AfterHitX.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeft:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitX;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRight:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitX;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeft:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitX;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRight:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitX;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;
                // A second hit on either one-hit variant moves to AfterTwoHits. AfterTwoHits,
                // Active, jelly and StoneSite layers match no case and are passed over without
                // change.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitY:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitY:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitY:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitY:
                    currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    hasNonJelly = true;
                    break;

            }
            // Advanced for every examined layer, so ParentLayer is always the direct parent of the
            // next currentLayer.
            ParentLayer = currentLayer;
            currentLayer = currentLayer.Child;
        }
        return hasNonJelly;
    }

    /// <summary>
    /// Unlinks layer from its cell's chain. A layer with a child is bypassed, through
    /// parentLayer.Child or through the element's head when parentLayer is null. A bottom layer is
    /// changed to Active instead, so the chain never becomes empty. Example: Prison→Jelly with
    /// Prison on top leaves Jelly as head; Jelly→Prison turns that Prison into Active.
    /// </summary>
    private void SwitchLastLayer2(int y, int x, GameFieldElement.AbstractLayer layer, GameFieldElement.AbstractLayer parentLayer)
    {
        if (layer.Child != null)
        {
            if (parentLayer != null)
            {
                parentLayer.Child = layer.Child;
            }
            else
            {
                GameFieldElements[y, x].Layer = layer.Child;
            }
        }
        else
        {
            layer.ElementType = GameFieldElement.AbstractLayer.LayerType.Active;
        }
    }
    /// <summary>
    /// Hit for an ordinary matched candy. Unless the cell's top layer is prison or marmalade, each
    /// neighbour topped by zefir, toffee tornado or cake bomb is hit first, and coil candies around
    /// the cell are queued. The cell itself is then hit in every case.
    /// </summary>
    public void RegularCandyHit(int y, int x, GameControllerScript gameController)
    {
        if (GameFieldElements[y, x] != null && !GameFieldElements[y, x].Layer.IsPrisonOrMarmalade())
        {


            // Vertical neighbours get xAxisIsTheSame true and horizontal ones false. SwitchLayer
            // uses this to choose a cake bomb's AfterHitY or AfterHitX state.
            if (IsItemIsInMatrix(y - 1, x) && GameFieldElements[y - 1, x].Layer.FirstlayerIsZefirOrToffeeTornadoOrCakeBomb())
            {
                // toffeTornadoAffected is false here, so an adjacent toffee tornado that has a
                // live object is left untouched.
                SwitchBlock(y - 1, x, gameController, true, true, false);
            }

            if (IsItemIsInMatrix(y + 1, x) && GameFieldElements[y + 1, x].Layer.FirstlayerIsZefirOrToffeeTornadoOrCakeBomb())
            {
                SwitchBlock(y + 1, x, gameController, true, true, false);
            }

            if (IsItemIsInMatrix(y, x - 1) && GameFieldElements[y, x - 1].Layer.FirstlayerIsZefirOrToffeeTornadoOrCakeBomb())
            {
                SwitchBlock(y, x - 1, gameController, true, false, false);
            }

            if (IsItemIsInMatrix(y, x + 1) && GameFieldElements[y, x + 1].Layer.FirstlayerIsZefirOrToffeeTornadoOrCakeBomb())
            {
                SwitchBlock(y, x + 1, gameController, true, false, false);
            }


            gameController.AddCoilCandiesWhichCanBeAffectedByHitToDestroyQueue(y + 1, x);
            gameController.AddCoilCandiesWhichCanBeAffectedByHitToDestroyQueue(y - 1, x);
            gameController.AddCoilCandiesWhichCanBeAffectedByHitToDestroyQueue(y, x + 1);
            gameController.AddCoilCandiesWhichCanBeAffectedByHitToDestroyQueue(y, x - 1);
            
        }
        
        // Runs even when the guard above was false; SwitchBlock itself returns early for a null
        // element.
        Hit(y, x, gameController, true, true, false);
    }
    /// <summary>
    /// Public entry for hits coming from elsewhere; all flags are passed straight through to
    /// SwitchBlock.
    /// </summary>
    public void Hit(int y, int x, GameControllerScript gameController, bool affectCakeBomb, bool xAxisIsTheSame, bool toffeTornadoAffected)
    {
        SwitchBlock(y, x, gameController, affectCakeBomb, xAxisIsTheSame, toffeTornadoAffected);
    }
    /// <summary>
    /// Hits one cell: it may spread the hit to adjacent marmalade, queues neighbouring chocolate,
    /// scores jelly, and then lets SwitchLayer change the top layer.
    /// </summary>
    private void SwitchBlock(int y, int x, GameControllerScript gameController, bool affectCakeBomb, bool xAxisIsTheSame, bool toffeTornadoAffected)
    {

        // Returns early when the cell has no element, or when a brick is present and its
        // CanBeAffectedByHit() returns true. Layers change only when there is no brick or the
        // brick returns false.
        if (this.GameFieldElements[y, x] == null || (GameControllerScript.ItemIsInMatrixAndNotNull(y, x) && GameControllerScript.GameBricks[y, x].CanBeAffectedByHit()))
        {
            return;
        }

        // Adjacent marmalade is hit only when this cell has a brick and its top layer is not
        // prison, marmalade, zefir, tornado or cake bomb. It also must not have been marmalade
        // earlier in this pass, which SwitchLayer records in wasMarmalade. This stops a cleared
        // marmalade cell from spreading the hit on to its own marmalade neighbours.
        if    (!this.GameFieldElements[y, x].Layer.IsPrisonOrMarmalade()
            && !this.GameFieldElements[y, x].Layer.FirstlayerIsZefirOrToffeeTornadoOrCakeBomb()
            && GameControllerScript.ItemIsInMatrixAndNotNull(y, x)
            && !this.GameFieldElements[y, x].wasMarmalade)
        {


            if (IsItemIsInMatrix(y - 1, x) && GameFieldElements[y - 1, x].Layer.FirstlayerIsMarmalade())
            {
                // Neighbour marmalade is hit with affectCakeBomb false, so a cake bomb exposed
                // under it is not also hit in the same call.
                SwitchLayer(y - 1, x, gameController, false, true, toffeTornadoAffected);
            }

            if (IsItemIsInMatrix(y + 1, x) && GameFieldElements[y + 1, x].Layer.FirstlayerIsMarmalade())
            {
                SwitchLayer(y + 1, x, gameController, false, true, toffeTornadoAffected);
            }

            if (IsItemIsInMatrix(y, x - 1) && GameFieldElements[y, x - 1].Layer.FirstlayerIsMarmalade())
            {
                SwitchLayer(y, x - 1, gameController, false, false, toffeTornadoAffected);
            }

            if (IsItemIsInMatrix(y, x + 1) && GameFieldElements[y, x + 1].Layer.FirstlayerIsMarmalade())
            {
                SwitchLayer(y, x + 1, gameController, false, false, toffeTornadoAffected);
            }

        }





        // Checked against the state before this hit's layer change, so chocolate is queued only if
        // the cell had a brick and was not prison or marmalade before the change.
        if (!GameFieldElements[y, x].Layer.IsPrisonOrMarmalade() && GameControllerScript.ItemIsInMatrixAndNotNull(y, x))
        {
            gameController.AddChocolateWhichCanBeAffectedByHitToDestroyQueue(y + 1, x);
            gameController.AddChocolateWhichCanBeAffectedByHitToDestroyQueue(y - 1, x);
            gameController.AddChocolateWhichCanBeAffectedByHitToDestroyQueue(y, x + 1);
            gameController.AddChocolateWhichCanBeAffectedByHitToDestroyQueue(y, x - 1);
        }

        // Scoring happens here and not in SwitchLayer, so it uses the state before SwitchLayer
        // turns Jelly into Active or DoubleJelly into Jelly.
        if (GameFieldElements[y, x].Layer.FirstlayerIsJelly())
        {
            ScoreManager.GetScoreManager().MatchJelly(x, y);
        }
        this.SwitchLayer(y, x, gameController, true, xAxisIsTheSame, toffeTornadoAffected);
    }

    /// <summary>
    /// Changes only the top layer. Zefir counts step down by one, jelly steps down, and single-hit
    /// layers are popped by SwitchLastLayer. Then, if affectCakeBomb is set, a cake bomb piece now
    /// on top advances one stage. Returns whether anything changed and redraws only then.
    /// </summary>
    public bool SwitchLayer(int y, int x, GameControllerScript gameController, bool affectCakeBomb, bool xAxisIsTheSame, bool toffeTornadoAffected)
    {

        // Recorded before the switch, because popping the marmalade can expose a different top
        // layer.
        if (this.GameFieldElements[y, x].Layer.IsMarmalade())
        {
              GameFieldElements[y, x].wasMarmalade = true;
        }

        bool changeMade = false;
        switch (this.GameFieldElements[y, x].Layer.ElementType)
        {
            case GameFieldElement.AbstractLayer.LayerType.Jelly:
                this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.Active;
                changeMade = true;
                break;
            case GameFieldElement.AbstractLayer.LayerType.TwoLayerZefir:
                this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.OneLayerZefir;
                changeMade = true;
                break;
            case GameFieldElement.AbstractLayer.LayerType.DoubleJelly:
                this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.Jelly;
                changeMade = true;
                break;
            case GameFieldElement.AbstractLayer.LayerType.ThreeLayerZefir:
                this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.TwoLayerZefir;
                changeMade = true;
                break;
            case GameFieldElement.AbstractLayer.LayerType.FourLayerZefir:
                this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.ThreeLayerZefir;
                changeMade = true;
                break;
            case GameFieldElement.AbstractLayer.LayerType.FiveLayerZefir:
                this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.FourLayerZefir;
                changeMade = true;
                break;
            case GameFieldElement.AbstractLayer.LayerType.SixLayerZefir:
                this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.FiveLayerZefir;
                changeMade = true;
                break;
            case GameFieldElement.AbstractLayer.LayerType.ToffeeTornado:
                // A tornado layer with a live object at this cell is never removed here: the
                // object is hit only when toffeTornadoAffected is true, and changeMade stays false
                // so no redraw follows. Without an object the layer is popped.
                ToffeeTornado toffeTornado = gameController.CheckIfToffeeTornadoHere(y, x);
                if (toffeTornado != null)
                {
                    if (toffeTornadoAffected)
                    {
                        toffeTornado.Hit();
                    }
                    
                }
                else
                {
                    this.SwitchLastLayer(y, x);
                    changeMade = true;
                }
                break;
            case GameFieldElement.AbstractLayer.LayerType.Prison:
            case GameFieldElement.AbstractLayer.LayerType.Zefir:
            case GameFieldElement.AbstractLayer.LayerType.Marmalade:
            case GameFieldElement.AbstractLayer.LayerType.OneLayerZefir:
                this.SwitchLastLayer(y, x);
                changeMade = true;
                break;
        }


        // Reads the top layer after the first switch, so a popped layer can expose a bomb piece
        // that is hit in the same call. Example: Prison over CakeBombUpperLeft with xAxisIsTheSame
        // true loses the prison and ends as CakeBombUpperLeftAfterHitY.
        if (affectCakeBomb)
        {
            switch (this.GameFieldElements[y, x].Layer.ElementType)
            {
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeft:
                    // xAxisIsTheSame true means the hit came from the same column, that is a
                    // vertical neighbour or a direct hit, and gives the Y variant; a hit from the
                    // same row gives the X variant.
                    if (xAxisIsTheSame)
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitY;
                    }
                    else
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitX;
                    }

                    //Вызов эфекта
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;

                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRight:
                    if (xAxisIsTheSame)
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitY;
                    }
                    else
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitX;
                    }
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;

                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeft:
                    if (xAxisIsTheSame)
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitY;
                    }
                    else
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitX;
                    }
                    
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;

                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRight:
                    if (xAxisIsTheSame)
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitY;
                    }
                    else
                    {
                        this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitX;
                    }
                    
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;

                // Any second hit moves to AfterTwoHits whatever the first axis was. Later hits
                // match no case and change nothing here.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitY:
                    this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;

                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitY:
                    this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;

                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitY:
                    this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;

                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitX:
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitY:
                    this.GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterTwoHits;
                    gameController.HitCandyBomb(y, x);
                    changeMade = true;
                    break;
            }
         }    

        if (changeMade)
        {
            fieldBlockScripts[y, x].ReDraw();
        }

        return changeMade;
    }

    /// <summary>
    /// Pops the top layer, or turns it into Active when it is the only one left, so a cell always
    /// keeps at least one layer.
    /// </summary>
    private void SwitchLastLayer(int y, int x)
    {
        if (GameFieldElements[y, x].Layer.Child != null)
        {
            GameFieldElements[y, x].Layer = GameFieldElements[y, x].Layer.Child;
        }
        else
        {
            GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.Active;
        }
    }

    /// <summary>
    /// Same steps as SwitchLastLayer: pop the head, or set a lone layer to Active.
    /// </summary>
    private void SwitchLastLayer3(int y, int x)
    {
        if (GameFieldElements[y, x].Layer.Child != null)
        {
            GameFieldElements[y, x].Layer = GameFieldElements[y, x].Layer.Child;
        }
        else
        {
            GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.Active;
        }
    }


    /// <summary>
    /// Adds the layer through the element and redraws; cells without an element are ignored.
    /// </summary>
    public void AddLayer(int y, int x, GameFieldElement.AbstractLayer.LayerType layerType)
    {
        if (GameFieldElements[y, x] != null)
        {
            
            GameFieldElements[y, x].AddLayer(layerType);
            fieldBlockScripts[y, x].ReDraw();
        }
        
    }
    /// <summary>
    /// Same as AddLayer but without a redraw, so the cell keeps its old look until CallRedraw or
    /// another redrawing method runs.
    /// </summary>
    public void AddToffeeLayer(int y, int x, GameFieldElement.AbstractLayer.LayerType layerType)
    {
        if (GameFieldElements[y, x] != null)
        {

            GameFieldElements[y, x].AddLayer(layerType);
        }

    }
    public void CallRedraw(int y, int x)
    {
        fieldBlockScripts[y, x].ReDraw();
    }



    /// <summary>
    /// Logs each layer type from the top of the chain to the bottom, one line each.
    /// </summary>
    public void PrintLayers(int y, int x)
    {
        GameFieldElement.AbstractLayer currentLayer = GameFieldElements[y, x].Layer;
        GameFieldElement.AbstractLayer parentLayer = GameFieldElements[y, x].Layer;
        while (currentLayer != null)
        {
            Debug.Log(currentLayer.ElementType);
            parentLayer = currentLayer;
            currentLayer = parentLayer.Child;

        }
    }

    /// <summary>
    /// Unlinks a matching top layer, then walks down unlinking matching layers below it. If the
    /// chain ends up empty, Layer is null and no redraw is made.
    /// </summary>
    public void RemoveLayer(int y, int x, GameFieldElement.AbstractLayer.LayerType layerType)
    {
        if (GameFieldElements[y, x] != null)
        {
            if (GameFieldElements[y, x].Layer.ElementType == layerType)
            {
                GameFieldElements[y, x].Layer = GameFieldElements[y, x].Layer.Child;
            }

            GameFieldElement.AbstractLayer currentLayer = GameFieldElements[y, x].Layer;
            GameFieldElement.AbstractLayer parentLayer = GameFieldElements[y, x].Layer;
            while (currentLayer != null)
            {
                if (currentLayer.ElementType == layerType)
                {
                    parentLayer.Child = currentLayer.Child;
                    currentLayer = currentLayer.Child;
                }
                else
                {
                    parentLayer = currentLayer;
                    currentLayer = parentLayer.Child;
                }
            }
            if (GameFieldElements[y, x].Layer != null)
            {
                fieldBlockScripts[y, x].ReDraw();
            }
        }

    }


    /// <summary>
    /// Strips every matching layer, starting with any run of matching layers on top. Example:
    /// removing Prison from Prison→Jelly→Prison→Prison→Active leaves Jelly→Active. The chain can
    /// end up empty, and then no redraw happens.
    /// </summary>
    public void RemoveLayer2(int y, int x, GameFieldElement.AbstractLayer.LayerType layerType)
    {
        if (GameFieldElements[y, x] != null)
        {
            while (GameFieldElements[y, x].Layer != null && GameFieldElements[y, x].Layer.ElementType == layerType)
            {
                GameFieldElements[y, x].Layer = GameFieldElements[y, x].Layer.Child;
            }

            GameFieldElement.AbstractLayer currentLayer = GameFieldElements[y, x].Layer;
            GameFieldElement.AbstractLayer childLayer = null;
            if (currentLayer != null)
            {
                childLayer = currentLayer.Child;
            }
            
            while (childLayer != null)
            {
                if (childLayer.ElementType == layerType)
                {
                    // current does not advance after an unlink, so two matching layers in a row
                    // are both removed.
                    currentLayer.Child = childLayer.Child;
                }
                else
                {
                    currentLayer = childLayer;
                }
                childLayer = currentLayer.Child;
            }
            if (GameFieldElements[y, x].Layer != null)
            {
                fieldBlockScripts[y, x].ReDraw();
            }
        }

    }

    /// <summary>
    /// Same removal as RemoveLayer2, but a chain emptied by it is replaced with a single new Active
    /// layer, so the cell always keeps a layer and is always redrawn.
    /// </summary>
    public void RemoveLayerAndAddActiveIfNull(int y, int x, GameFieldElement.AbstractLayer.LayerType layerType)
    {
        if (GameFieldElements[y, x] != null)
        {
            while (GameFieldElements[y, x].Layer != null && GameFieldElements[y, x].Layer.ElementType == layerType)
            {
                GameFieldElements[y, x].Layer = GameFieldElements[y, x].Layer.Child;
            }

            if (GameFieldElements[y, x].Layer == null)
            {
                GameFieldElements[y, x].Layer = new GameFieldElement.AbstractLayer();
                GameFieldElements[y, x].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.Active;
            }

            GameFieldElement.AbstractLayer currentLayer = GameFieldElements[y, x].Layer;
            GameFieldElement.AbstractLayer childLayer = null;
            if (currentLayer != null)
            {
                childLayer = currentLayer.Child;
            }

            while (childLayer != null)
            {
                if (childLayer.ElementType == layerType)
                {
                    currentLayer.Child = childLayer.Child;
                }
                else
                {
                    currentLayer = childLayer;
                }
                childLayer = currentLayer.Child;
            }
            if (GameFieldElements[y, x].Layer != null)
            {
                fieldBlockScripts[y, x].ReDraw();
            }
        }

    }


    /// <summary>
    /// Turns the cell into a chocolate spawner. It adds the ability, replaces the whole layer chain
    /// with one StoneSite layer (earlier layers are dropped) and registers the cell in the static
    /// spawner list in (y, x) order. A second call on the same cell adds a second ability and a
    /// second list entry.
    /// </summary>
    public void AddChocolateSpawner(int y, int x)
    {
        if (GameFieldElements[y, x] != null)
        {
            GameFieldElements[y, x].SpecialAbilities.Add(new GameFieldElement.ChocolateSpawner());

            GameFieldElement.AbstractLayer currentLayer = new GameFieldElement.AbstractLayer();
            currentLayer.ElementType = GameFieldElement.AbstractLayer.LayerType.StoneSite;

            GameFieldElements[y, x].Layer = currentLayer;
            GameControllerScript.ChocolateSpawners.Add(new GameControllerScript.VectorXY(y, x));
            fieldBlockScripts[y, x].ReDraw();
        }
    }

    /// <summary>
    /// Returns false only for an in-range cell whose top layer is prison or marmalade; out-of-range
    /// coordinates return true.
    /// </summary>
    public bool CanBeDestroyed(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].Layer.IsPrisonOrMarmalade())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Out-of-range or element-less cells return false; otherwise the top layer decides.
    /// </summary>
    public bool CandyIsAllowedAtThisPosition(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].Layer.IsCandyAllowedAtThisPosition())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Like CandyIsAllowedAtThisPosition, but also requires a brick at the cell in
    /// GameControllerScript.GameBricks.
    /// </summary>
    public bool CandyIsAllowedAtThisPositionAndNotNull(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && GameControllerScript.GameBricks[y, x] != null && this.GameFieldElements[y, x].Layer.IsCandyAllowedAtThisPosition())
        {

            return true;
        }
        return false;
    }

    public bool IsCandyAllowedToBeCreatedHere(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].Layer.IsCandyAllowedToBeCreatedHere())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the column first, then the start and end rows. It checks every row from y through y2
    /// inclusive in column x and fails on a layer that forbids movement or on a chocolate brick.
    /// Example: y=2, y2=4 checks rows 2, 3 and 4. When y is greater than y2 it returns true without
    /// checking anything.
    /// </summary>
    public bool IsBlockAllowedToMoveLikeThis(int x, int y, int y2)
    {
        while (y < y2 + 1)
        {
            if (this.GameFieldElements[y, x].Layer.IsBlockNotAllowedToMoveLikeThis() || (GameControllerScript.ItemIsInMatrixAndNotNull(y, x) && GameControllerScript.GameBricks[y, x].BrickSuperType == PlaneScript.BrickSuperTypeEnum.Chocolate))
            {
                return false;
            }
            y++;
        }

        return true;
    }

    /// <summary>
    /// Builds every cell from its string and then creates the visuals. The two passes are separate
    /// because SetBorderLayer reads neighbouring elements, which must all exist first. Needs
    /// SetLevelSettings to have run.
    /// </summary>
    public void SetTheField()
    {
        for (int i = 0; i < heigth; i++)
        {
            for (int j = 0; j < width; j++)
            {

                GameFieldElement gameFieldElement = new GameFieldElement();
                // Tokens are walked from last to first and each new layer is put on top, so the
                // first token ends up as the head. Example: "a|b|c" gives a→b→c.
                string[] stringLayers = field[i, j].Split('|');
                for (int k = stringLayers.Count() - 1; k >= 0; k--)
                {
                    // Tokens containing any of these seven substrings become special abilities
                    // instead of layers, so they do not take a place in the chain.
                    if (stringLayers[k].Contains("spb") || stringLayers[k].Contains("dmt") || stringLayers[k].Contains("tlp") || stringLayers[k].Contains("tac")
                        || stringLayers[k].Contains("spp") || stringLayers[k].Contains("chs") || stringLayers[k].Contains("can"))
                    {
                        
                        gameFieldElement.SpecialAbilities.Add(GameFieldElement.CreateSpecialAbility(stringLayers[k], i, j));
                    }
                    else
                    {
                        GameFieldElement.AbstractLayer newCurrentLayer = GameFieldElement.CreateLayer(stringLayers[k], i, j);
                        if (gameFieldElement.Layer == null)
                        {
                            gameFieldElement.Layer = newCurrentLayer;
                        }
                        else
                        {
                            newCurrentLayer.Child = gameFieldElement.Layer;
                            gameFieldElement.Layer = newCurrentLayer;
                        }
                    }
                    
                }
                GameFieldElements[i, j] = gameFieldElement;
            }
        }

        for (int i = 0; i < heigth; i++)
        {
            for (int j = 0; j < width; j++)
            {
                // Column j moves along world x and row i along world y from fieldStart, at z 5.
                // Example: fieldStart (0,0) and brickSize (1,1) place cell i=2, j=3 at (3,2,5).
                Vector3 position = new Vector3(GameControllerScript.fieldStart.x + j * GameControllerScript.brickSize.x, GameControllerScript.fieldStart.y + i * GameControllerScript.brickSize.y, 5);
                fieldBlocks[i, j] = (GameObject)Instantiate(block, position, transform.rotation);
                fieldBlockScripts[i, j] = fieldBlocks[i, j].GetComponent<FieldBlockScript>();
                fieldBlockScripts[i, j].myGameField = this;
                fieldBlockScripts[i, j].myGameFieldElement = GameFieldElements[i, j];
                // The border mask is stored before ReDraw so the first draw can use it.
                fieldBlockScripts[i, j].firstLayerIndex = SetBorderLayer(i, j);
                fieldBlockScripts[i, j].ReDraw();
            }
        }
    }

    /// <summary>
    /// True when the cell's top layer is one of the listed playable or obstacle types; any other
    /// type, such as an empty or unused cell type, gives false.
    /// </summary>
    private bool IsLayerWithBorder(int y, int x)
    {
        switch (GameFieldElements[y, x].Layer.ElementType)
        {
            case GameFieldElement.AbstractLayer.LayerType.Active:
            case GameFieldElement.AbstractLayer.LayerType.Jelly:
            case GameFieldElement.AbstractLayer.LayerType.DoubleJelly:
            case GameFieldElement.AbstractLayer.LayerType.StoneSite:
            case GameFieldElement.AbstractLayer.LayerType.Prison:
            case GameFieldElement.AbstractLayer.LayerType.Zefir:
            case GameFieldElement.AbstractLayer.LayerType.Marmalade:
            case GameFieldElement.AbstractLayer.LayerType.OneLayerZefir:
            case GameFieldElement.AbstractLayer.LayerType.TwoLayerZefir:
            case GameFieldElement.AbstractLayer.LayerType.ThreeLayerZefir:
            case GameFieldElement.AbstractLayer.LayerType.FourLayerZefir:
            case GameFieldElement.AbstractLayer.LayerType.FiveLayerZefir:
            case GameFieldElement.AbstractLayer.LayerType.SixLayerZefir:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeft:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRight:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitX:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitX:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitY:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitY:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterTwoHits:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterTwoHits:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeft:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRight:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitX:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitX:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitY:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitY:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterTwoHits:
            case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterTwoHits:
            case GameFieldElement.AbstractLayer.LayerType.ToffeeTornado:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Builds a 4-bit mask (0–15) of neighbours that have a border layer: +1 for row y+1, +4 for
    /// row y-1, +2 for column x+1, +8 for column x-1. Example: border layers at y+1 and x-1 give
    /// 1+8=9. Edges of the board add nothing.
    /// </summary>
    public int SetBorderLayer(int y, int x)
    {
        int borderLayer = 0;
        if (y + 1 < heigth && IsLayerWithBorder(y + 1, x))
        {
            borderLayer += 1;
        }
        if (y - 1 >= 0 && IsLayerWithBorder(y - 1, x))
        {
            borderLayer += 4;
        }
        if (x + 1 < width && IsLayerWithBorder(y, x + 1))
        {
            borderLayer += 2;
        }
        if (x - 1 >= 0 && IsLayerWithBorder(y, x - 1))
        {
            borderLayer += 8;
        }

        return borderLayer;
    }

    public bool IsSelectable(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].Layer.IsSelectable())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for in-range cells whose top layer is prison or marmalade.
    /// </summary>
    public bool IsPrizonBlock(int y, int x)
    {
        return IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].Layer.IsPrisonOrMarmalade();
    }

    public bool ChocolateCanBeCreatedHere(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].Layer.ChocolateCanBeCreatedHere())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the matrix by reference and allocates the grids as [iheigth, iwidth].
    /// IsItemIsInMatrix later takes its bounds from the matrix, so the matrix dimensions should
    /// match iheigth and iwidth. Must run before SetTheField.
    /// </summary>
    public void SetLevelSettings(int iwidth, int iheigth, string[,] matrix)
    {
        width = iwidth;
        heigth = iheigth;
        field = matrix;

        fieldBlocks = new GameObject[heigth, width];
        GameFieldElements = new GameFieldElement[heigth, width];
        fieldBlockScripts = new FieldBlockScript[heigth, width];
    }

    /// <summary>
    /// Destroys every instantiated block and replaces all grids with 0×0 arrays. After this every
    /// bounds check fails until SetLevelSettings runs again; the static reference returned by
    /// GetRef is kept.
    /// </summary>
    public void FieldReset()
    {
        for (int i = 0; i < heigth; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (fieldBlocks[i, j] != null)
                {
                    Destroy(fieldBlocks[i, j]);
                }
                
            }
        }
        fieldBlocks = new GameObject[0, 0];
        field = new string[0, 0];
        GameFieldElements = new GameFieldElement[0, 0];
        fieldBlockScripts = new FieldBlockScript[0, 0];
        width = 0;
        heigth = 0;

    }

    /// <summary>
    /// Counts cells whose layer chain HasJelly reports; every element in the grid must be non-null.
    /// </summary>
    public  int JellyCount()
    {
        int jellycount = 0;

        for (int i = 0; i < heigth; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (this.GameFieldElements[i, j].Layer.HasJelly())
                {
                    jellycount++;
                }
            }
        }

        return jellycount;
    }

    /// <summary>
    /// Set by Start; null until some GameField has started.
    /// </summary>
    private static GameField gameFieldReference;
    public static GameField GetRef()
    {
        return gameFieldReference;
    }

    /// <summary>
    /// Scans every row i in column x and returns true at the first in-range cell whose element
    /// reports a spawn blocker.
    /// </summary>
    public bool RowHasSpawnBlocker(int x)
    {
        for (int i = 0; i < heigth; i++)
        {
            if (IsItemIsInMatrix(i, x) 
                && this.GameFieldElements[i, x].HasSpawnBlocker())
            {
                return true;
            }
        }
        return false;
    }

    public bool IsSpawnPoint(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].IsSpawnPoint())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The element's check receives the controller; out-of-range cells return false.
    /// </summary>
    public bool IsCandyCannonAndReadyToProduceCandy(int y, int x, GameControllerScript gameController)
    {
        if (IsItemIsInMatrix(y, x) && this.GameFieldElements[y, x].IsCandyCannonAndReadyToProduceCandy(gameController))
        {
            return true;

        }
        return false;
    }

    public bool isTeleport(int y, int x)
    {
        if (IsItemIsInMatrix(y, x) && GameFieldElements[y, x].HasTeleport())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tries to move the candy standing on a teleport cell to that teleport's target. A moving
    /// candy returns true at once without any change. A blocked or disallowed target returns false.
    /// Otherwise the canTeleport latch is taken, and the call may hand back early or consume one
    /// unit from the acceptor column's counter before starting the Teleport coroutine.
    /// </summary>
    public bool TeleportCandy(PlaneScript candy, GameControllerScript gameController)
    {
        if (candy != null && candy.CanBeTeleported() && this.GameFieldElements[candy.positionY, candy.positionX].HasTeleport())
        {
            if (!candy.IsMoving)
            {
                GameControllerScript.VectorXY newPosition = GameFieldElements[candy.positionY, candy.positionX].GetTeleportCoordinates();
                int y = newPosition.Y;
                int x = newPosition.X;

                // The target must have no brick and must allow candy. gameController.gameField is
                // used here rather than this instance.
                if (GameControllerScript.GameBricks[y, x] == null && gameController.gameField.CandyIsAllowedAtThisPosition(y, x))
                {

                    if (!canTeleport)
                    {
                        return false;
                    }
                    canTeleport = false;

                    // When the controller reports the target not empty, the latch is released and
                    // true is returned without moving the candy.
                    if (!(gameController.isCellEmpty(y, x)))
                    {
                        canTeleport = true;
                        return true;
                    }

                    // A spawn-point acceptor takes one unit from its column's counter per
                    // teleport. Example: counter 1 becomes 0 and the teleport starts; the next
                    // candy sees 0, releases the latch and gets false.
                    if (GameFieldElements[y, x].IsSpawnPoint() && GameFieldElements[y, x].HasTeleportAcceptor())
                    {
                        if (gameController.countOfCandiesDestroyedInHorisontal[x] <= 0)
                        {
                            canTeleport = true;
                            return false;
                        }
                        gameController.countOfCandiesDestroyedInHorisontal[x]--;
                    }
                    candy.StartCoroutine(candy.Teleport(x, y));
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Calls TeleportCandy for every registered teleporter, with no early exit, and returns true if
    /// any call did. The latch set by one call affects the calls after it in the same pass unless
    /// something resets canTeleport.
    /// </summary>
    public static bool CheckIfAnyCandyCanBeTeleported(GameControllerScript gameController)
    {
        bool candyWasTeleported = false;
        foreach (GameControllerScript.VectorXY teleporter in GameControllerScript.Teleporters)
        {
            if (gameController.gameField.TeleportCandy(GameControllerScript.GameBricks[teleporter.Y, teleporter.X], gameController))
            {
                candyWasTeleported = true;
            }
        }
        return candyWasTeleported;
    }

    /// <summary>
    /// Bounds come from the raw field matrix. A cell inside those bounds still counts as outside
    /// when it has no element.
    /// </summary>
    public bool IsItemIsInMatrix(int y, int x)
    {
        if ((y < 0) || (y >= field.GetLength(0))
            || (x < 0) || (x >= field.GetLength(1)))
            return false;

        if (GameFieldElements[y, x] == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Moves random entries from source to target until target holds count items or source is
    /// empty; source is consumed. Each picked cell is marked SelectedForJellyFish, so later
    /// GetJellyFishTargets calls skip it until the mark is cleared.
    /// </summary>
    private void PopulateArrayWithRandomElements(List<GameControllerScript.VectorXY> target, List<GameControllerScript.VectorXY> source, int count)
    {
        while (target.Count() < count && source.Count() > 0)
        {
            // Unity's integer Random.Range excludes the upper bound, so the index always lies
            // within source.
            int random = Random.Range(0, source.Count());
            GameFieldElements[source[random].Y, source[random].X].SelectedForJellyFish = true;
            target.Add(source[random]);
            source.RemoveAt(random);
        }
    }

    /// <summary>
    /// Clears the selection mark that PopulateArrayWithRandomElements sets, so every cell can be
    /// targeted again.
    /// </summary>
    public void SetSelectedForJellyFishToFalse()
    {
        for (int i = 0; i < heigth; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (GameFieldElements[i, j] != null)
                {
                    this.GameFieldElements[i, j].SelectedForJellyFish = false;
                }
            }
        }
    }

    /// <summary>
    /// Clears wasMarmalade on every cell. SwitchLayer sets that flag, and SwitchBlock reads it to
    /// stop marmalade from spreading a hit twice.
    /// </summary>
    public void SetWasMarmaladeToFalse()
    {
        for (int i = 0; i < heigth; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (GameFieldElements[i, j] != null)
                {
                    this.GameFieldElements[i, j].wasMarmalade = false;
                }
            }
        }
    }


    /// <summary>
    /// Chooses up to count random cells that are not yet selected, in three tiers: jelly cells
    /// first, then jelly-free cells with a brick, then jelly-free cells without one. Each tier only
    /// fills what is still missing. Example: count=3 with two free jelly cells takes both, then one
    /// random brick cell. The result can hold fewer than count items.
    /// </summary>
    public List<GameControllerScript.VectorXY> GetJellyFishTargets(int count)
    {
        List<GameControllerScript.VectorXY> targets = new List<GameControllerScript.VectorXY>();
        List<GameControllerScript.VectorXY> resultTargets = new List<GameControllerScript.VectorXY>();

        for (int i = 0; i < heigth; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (this.GameFieldElements[i, j] != null && (this.GameFieldElements[i, j].Layer.HasJelly() && this.GameFieldElements[i, j].SelectedForJellyFish == false))
                {
                    targets.Add(new GameControllerScript.VectorXY(i, j));
                }
            }
        }


        PopulateArrayWithRandomElements(resultTargets, targets, count);

        if (resultTargets.Count() < count)
        {
            targets.Clear();

            // The later tiers scan column by column using the controller's board sizes instead of
            // this class's Width and Heigth.
            for (int j = 0; j < GameControllerScript.horisontalSize; j++)
            {
                for (int i = 0; i < GameControllerScript.verticalSize; i++)
                {
                    if (GameControllerScript.GameBricks[i, j]!= null && !this.GameFieldElements[i, j].Layer.HasJelly() && this.GameFieldElements[i, j].SelectedForJellyFish == false)
                    {
                        targets.Add(new GameControllerScript.VectorXY(i, j));
                    }
                }
            }
            PopulateArrayWithRandomElements(resultTargets, targets, count);
        }

        if (resultTargets.Count() < count)
        {
            targets.Clear();

            for (int j = 0; j < GameControllerScript.horisontalSize; j++)
            {
                for (int i = 0; i < GameControllerScript.verticalSize; i++)
                {
                    if (GameControllerScript.GameBricks[i, j] == null && !this.GameFieldElements[i, j].Layer.HasJelly() && this.GameFieldElements[i, j].SelectedForJellyFish == false)
                    {
                        targets.Add(new GameControllerScript.VectorXY(i, j));
                    }
                }
            }
            PopulateArrayWithRandomElements(resultTargets, targets, count);
        }
        return resultTargets;
    }

    /// <summary>
    /// Pops the top layer of each pie-piece cell, whatever its type, and redraws it. A lone layer
    /// becomes Active instead of being removed.
    /// </summary>
    public void RemoveCandyBombLayers(CakeBomb cakeBomb)
    {
        foreach(GameControllerScript.VectorXY piePiece in cakeBomb.PiePieces)
        {
            if (GameFieldElements[piePiece.Y, piePiece.X].Layer.Child != null)
            {
                GameFieldElements[piePiece.Y, piePiece.X].Layer = GameFieldElements[piePiece.Y, piePiece.X].Layer.Child;
            }
            else
            {
                GameFieldElements[piePiece.Y, piePiece.X].Layer.ElementType = GameFieldElement.AbstractLayer.LayerType.Active;
            }

            fieldBlockScripts[piePiece.Y, piePiece.X].ReDraw();
        }
    }
}
