/*
 * Draws one cell of the game field by stacking six sprite renderers, plus overlay objects for
 * teleports, an arrow, a chocolate emitter and a gum counter. ReDraw first clears the six layer
 * sprites. It then walks the cell's GameFieldElement layer chain from the top layer through each
 * Child, putting sprites taken from the shared GameField onto a fixed renderer for each layer
 * type. After that it turns on one overlay for each special ability. Each overlay property stores
 * a bool, toggles a child object and sets a matching parameter on effectsAnimator. setFirstLayer
 * needs firstLayerIndex to be a valid index into the GameField's parallel rotation and sprite
 * collections before ReDraw reaches any layer other than Passive or Stone.
 */
using UnityEngine;

public class FieldBlockScript : MonoBehaviour
{
    /// <summary>
    /// Base sprite of the cell. It is set only through setFirstLayer, which also rotates this
    /// renderer's transform.
    /// </summary>
    public SpriteRenderer firstLayer;

    /// <summary>
    /// Holds the Jelly and DoubleJelly sprites in ReDraw.
    /// </summary>
    public SpriteRenderer secondLayer;

    /// <summary>
    /// Holds Marmalade and the plate of each cake bomb quarter.
    /// </summary>
    public SpriteRenderer thirdLayer;

    /// <summary>
    /// Shared by every Zefir strength, by Prison and by the Y part of cake bombs. When the chain
    /// holds more than one of these, the one met later in the Child chain wins.
    /// </summary>
    public SpriteRenderer fourthLayer;

    /// <summary>
    /// Holds the X part of cake bombs and the toffee tornado.
    /// </summary>
    public SpriteRenderer fifthLayer;

    /// <summary>
    /// Holds the candy cannon sprite, chosen by the cannon's subtype.
    /// </summary>
    public SpriteRenderer sixthLayer;

    /// <summary>
    /// Shown or hidden by ChocoladeEmitterShow.
    /// </summary>
    public GameObject chocolateEm;

    /// <summary>
    /// Its game object is toggled by BottomTeleporterOn; the top renderer below is toggled by
    /// TopTeleporterOn.
    /// </summary>
    public SpriteRenderer myBottomTeleportRenderer;

    public SpriteRenderer myTopTeleportRenderer;

    public Sprite[] teleportBottomSprites;

    public Sprite[] teleportTopSprites;

    public SpriteRenderer arrowSpriteRenderer;

    /// <summary>
    /// Indexed by GumNum minus one, so element 0 is the sprite for a count of 1.
    /// </summary>
    public Sprite[] chocolateEmGumSprites;

    /// <summary>
    /// Shows the sprite chosen by GumNum, or nothing when the count is zero or less.
    /// </summary>
    public SpriteRenderer chocEmBlockerRenderer;

    /// <summary>
    /// Source of the shared layer sprites and of the rotations used by setFirstLayer.
    /// </summary>
    public GameField myGameField;

    /// <summary>
    /// Particle effect played for every damaged cake bomb state that ReDraw meets.
    /// </summary>
    [SerializeField]
    private ParticleSystem _cakeHit;

    private int gumNum;

    /// <summary>
    /// Stays -1 until assigned, and is passed unchanged to setFirstLayer. A layer that draws the
    /// base while it is still -1 indexes the GameField collections with a negative index, which
    /// throws.
    /// </summary>
    public int firstLayerIndex = -1;

    /// <summary>
    /// Set by ReDraw to the ElementType name of the top layer only, never of a Child layer.
    /// </summary>
    public string type;

    /// <summary>
    /// Backing flags for the overlay properties; their getters return these stored values, not
    /// whether the overlay objects are active.
    /// </summary>
    private bool topTeleporterOn;

    private bool bottomTeleporterOn;

    private bool arrow;

    private bool chocolateEmitterShow;

    /// <summary>
    /// Model of the cell that ReDraw reads. Its Layer must not be null when ReDraw runs, because
    /// the type name and the loop read it before any null test.
    /// </summary>
    public GameFieldElement myGameFieldElement;

    /// <summary>
    /// Receives the Top Teleporter, Bottom Teleporter, Arrow State and Emmiter State bools from the
    /// overlay setters.
    /// </summary>
    public Animator effectsAnimator;

    /// <summary>
    /// A count above zero shows chocolateEmGumSprites[count - 1]; for example, 3 shows element 2.
    /// Zero or a negative count clears the sprite. A count larger than the array length throws
    /// IndexOutOfRangeException after gumNum has already been stored.
    /// </summary>
    public int GumNum
    {
        get
        {
            return this.gumNum;
        }
        set
        {
            this.gumNum = value;
            if (value <= 0)
            {
                this.chocEmBlockerRenderer.sprite = null;
                return;
            }
            this.chocEmBlockerRenderer.sprite = this.chocolateEmGumSprites[value - 1];
        }
    }

    /// <summary>
    /// Stores the flag, shows or hides the top teleport renderer's object, and sets the animator
    /// parameter, in that order.
    /// </summary>
    public bool TopTeleporterOn
    {
        get
        {
            return this.topTeleporterOn;
        }
        set
        {
            this.topTeleporterOn = value;
            this.myTopTeleportRenderer.gameObject.SetActive(value);
            // The animator is enabled on every set, including when value is false, so it runs with
            // the new parameter even if it had been disabled.
            this.effectsAnimator.enabled = true;
            this.effectsAnimator.SetBool("Top Teleporter", value);
        }
    }

    /// <summary>
    /// Same pattern as TopTeleporterOn, for the bottom renderer and the Bottom Teleporter
    /// parameter.
    /// </summary>
    public bool BottomTeleporterOn
    {
        get
        {
            return this.bottomTeleporterOn;
        }
        set
        {
            this.bottomTeleporterOn = value;
            this.myBottomTeleportRenderer.gameObject.SetActive(value);
            this.effectsAnimator.enabled = true;
            this.effectsAnimator.SetBool("Bottom Teleporter", value);
        }
    }

    /// <summary>
    /// Same pattern, for arrowSpriteRenderer's object and the Arrow State parameter; ReDraw sets it
    /// for a DiamondTrap ability.
    /// </summary>
    public bool Arrow
    {
        get
        {
            return this.arrow;
        }
        set
        {
            this.arrow = value;
            this.arrowSpriteRenderer.gameObject.SetActive(value);
            this.effectsAnimator.enabled = true;
            this.effectsAnimator.SetBool("Arrow State", value);
        }
    }

    /// <summary>
    /// Same pattern, but it toggles the chocolateEm object itself and the Emmiter State parameter;
    /// ReDraw sets it for a ChocolateSpawner ability.
    /// </summary>
    public bool ChocoladeEmitterShow
    {
        get
        {
            return this.chocolateEmitterShow;
        }
        set
        {
            this.chocolateEmitterShow = value;
            this.chocolateEm.SetActive(value);
            this.effectsAnimator.enabled = true;
            this.effectsAnimator.SetBool("Emmiter State", value);
        }
    }

    public FieldBlockScript()
    {
    }

    /// <summary>
    /// Uses one index into two parallel GameField collections: a rotation in degrees about Z, and
    /// the base sprite. For i = 2 the renderer is set to rotations[2] degrees and shows
    /// firstLayerSprites[2]. The rotation replaces any earlier one rather than adding to it.
    /// </summary>
    public void setFirstLayer(int i)
    {
        this.firstLayer.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, this.myGameField.rotations[i]));
        this.firstLayer.sprite = this.myGameField.firstLayerSprites[i];
    }

    private void SetLayer(int layer, Sprite sprite)
    {
        if (layer == 2)
        {
            return;
        }
        if (layer == 3)
        {
            return;
        }
        if (layer != 4)
        {
            return;
        }
    }

    /// <summary>
    /// Rebuilds the cell's look from myGameFieldElement. Layer sprites are cleared first, but their
    /// enabled flags are left as they were. Overlay flags are only ever switched on here, so
    /// overlays set by an earlier call are not turned off by a later one.
    /// </summary>
    public void ReDraw()
    {
        // Because of this clearing, a chain made only of layer types that draw nothing, such as
        // Passive or Stone, leaves every layer empty, including the base.
        this.firstLayer.sprite = null;
        this.secondLayer.sprite = null;
        this.thirdLayer.sprite = null;
        this.fourthLayer.sprite = null;
        this.fifthLayer.sprite = null;
        this.sixthLayer.sprite = null;
        GameFieldElement.AbstractLayer layer = this.myGameFieldElement.Layer;
        this.type = layer.ElementType.ToString();
        // Visits the top layer and then each Child in turn. A later layer that uses the same
        // renderer overwrites the sprite set by an earlier one.
        do
        {
            switch (layer.ElementType)
            {
                // Passive and Stone draw nothing, not even the base layer.
                case GameFieldElement.AbstractLayer.LayerType.Passive:
                case GameFieldElement.AbstractLayer.LayerType.Stone:
                    {
                        break;
                    }
                // Active and StoneSite show only the base sprite.
                case GameFieldElement.AbstractLayer.LayerType.Active:
                case GameFieldElement.AbstractLayer.LayerType.StoneSite:
                    {
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                // Jelly and DoubleJelly share the second layer with different sprites, and both
                // also draw the base.
                case GameFieldElement.AbstractLayer.LayerType.Jelly:
                    {
                        this.secondLayer.enabled = true;
                        this.secondLayer.sprite = this.myGameField.jello;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                // Each of the seven Zefir cases uses the fourth layer; only the sprite taken from
                // myGameField differs between them.
                case GameFieldElement.AbstractLayer.LayerType.Zefir:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.zefir;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.OneLayerZefir:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.oneLayerZefir;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.TwoLayerZefir:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.twoLayerZefir;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.ThreeLayerZefir:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.threeLayerZefir;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.FourLayerZefir:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.fourLayerZefir;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.FiveLayerZefir:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.fiveLayerZefir;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.SixLayerZefir:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.sixLayerZefir;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                // Marmalade uses the third layer, the same renderer as the cake bomb plates.
                case GameFieldElement.AbstractLayer.LayerType.Marmalade:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.marmalade;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                // Prison also uses the fourth layer, so it and a Zefir layer overwrite each other
                // depending on their order in the chain.
                case GameFieldElement.AbstractLayer.LayerType.Prison:
                    {
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.prisonBlock;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.DoubleJelly:
                    {
                        this.secondLayer.enabled = true;
                        this.secondLayer.sprite = this.myGameField.doubleJelloBlock;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                // Each cake bomb quarter puts its plate on the third layer, its Y part on the
                // fourth and its X part on the fifth. The intact state shows all three and plays
                // no effect.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeft:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperLeftPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombUpperLeftY;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombUpperLeftX;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                // After an X hit the fifth layer is emptied and disabled. The AfterHitY states
                // clear the fourth layer instead, and AfterTwoHits clears both, leaving only the
                // plate. Every damaged state plays _cakeHit, so each ReDraw while the cell stays
                // damaged plays it again.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitX:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperLeftPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombUpperLeftY;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterHitY:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperLeftPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombUpperLeftX;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterTwoHits:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperLeftPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                // Same plate, Y and X layout as the upper-left quarter, using the upper-right
                // sprites.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRight:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperRightPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombUpperRightY;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombUpperRightX;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitX:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperRightPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombUpperRightY;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterHitY:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperRightPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombUpperRightX;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterTwoHits:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombUpperRightPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                // Same layout, using the lower-left sprites named DownLeft.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeft:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownLeftPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombDownLeftY;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombDownLeftX;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitX:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownLeftPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombDownLeftY;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterHitY:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownLeftPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombDownLeftX;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterTwoHits:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownLeftPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                // Same layout, using the lower-right sprites named DownRight.
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRight:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownRightPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombDownRightY;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombDownRightX;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitX:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownRightPlate;
                        this.fourthLayer.enabled = true;
                        this.fourthLayer.sprite = this.myGameField.cakeBombDownRightY;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterHitY:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownRightPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.cakeBombDownRightX;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                case GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterTwoHits:
                    {
                        this.thirdLayer.enabled = true;
                        this.thirdLayer.sprite = this.myGameField.cakeBombDownRightPlate;
                        this.fourthLayer.enabled = false;
                        this.fourthLayer.sprite = null;
                        this.fifthLayer.enabled = false;
                        this.fifthLayer.sprite = null;
                        this.setFirstLayer(this.firstLayerIndex);
                        this.PlayCakeHit();
                        break;
                    }
                // The tornado sits on the fifth layer, the same renderer as the cake bomb X parts.
                case GameFieldElement.AbstractLayer.LayerType.ToffeeTornado:
                    {
                        this.fifthLayer.enabled = true;
                        this.fifthLayer.sprite = this.myGameField.toffeeTornado;
                        this.setFirstLayer(this.firstLayerIndex);
                        break;
                    }
            }
            // Moves one layer down; the loop ends once Child is null.
            layer = layer.Child;
        }
        while (layer != null);
        // Each special ability turns on one overlay, and several can show at once. A continue
        // inside the nested switches moves on to the next ability.
        foreach (GameFieldElement.AbstractSpecialAbility specialAbility in this.myGameFieldElement.SpecialAbilities)
        {
            switch (specialAbility.specialAbilityType)
            {
                // A Teleport source is shown with the bottom renderer, and a TeleportAcceptor with
                // the top one.
                case GameFieldElement.AbstractSpecialAbility.SpecialAbilityType.Teleport:
                    {
                        this.BottomTeleporterOn = true;
                        continue;
                    }
                case GameFieldElement.AbstractSpecialAbility.SpecialAbilityType.TeleportAcceptor:
                    {
                        this.TopTeleporterOn = true;
                        continue;
                    }
                case GameFieldElement.AbstractSpecialAbility.SpecialAbilityType.CandyCannon:
                    {
                        // The sixth layer is enabled before the subtype is checked. An unlisted
                        // subtype therefore leaves it enabled with the sprite that was cleared at
                        // the start of ReDraw.
                        this.sixthLayer.enabled = true;
                        switch (((AbstractCandyCannon)specialAbility).SubType)
                        {
                            case AbstractCandyCannon.CandyCannonSubType.BombCandyCannon:
                                {
                                    // Cannon sprites come from GameControllerScript.instance
                                    // rather than from myGameField, so that instance must exist
                                    // when a cell with a cannon is redrawn.
                                    this.sixthLayer.sprite = GameControllerScript.instance.CandyCanonBomb;
                                    continue;
                                }
                            case AbstractCandyCannon.CandyCannonSubType.CoilCandyCannon:
                                {
                                    this.sixthLayer.sprite = GameControllerScript.instance.CandyCanonCoil;
                                    continue;
                                }
                            case AbstractCandyCannon.CandyCannonSubType.DiamondCandyCannon:
                                {
                                    this.sixthLayer.sprite = GameControllerScript.instance.CandyCanonDiamond;
                                    continue;
                                }
                            case AbstractCandyCannon.CandyCannonSubType.CoilAndBombCandyCannon:
                                {
                                    this.sixthLayer.sprite = GameControllerScript.instance.CandyCanonCoilBomb;
                                    continue;
                                }
                            case AbstractCandyCannon.CandyCannonSubType.CoilAndDiamondCandyCannon:
                                {
                                    this.sixthLayer.sprite = GameControllerScript.instance.CandyCanonCoilDiamond;
                                    continue;
                                }
                            case AbstractCandyCannon.CandyCannonSubType.BombAndDiamondCandyCannon:
                                {
                                    this.sixthLayer.sprite = GameControllerScript.instance.CandyCanonDiamondBomb;
                                    continue;
                                }
                            default:
                                {
                                    continue;
                                }
                        }
                    }
                case GameFieldElement.AbstractSpecialAbility.SpecialAbilityType.DiamondTrap:
                    {
                        this.Arrow = true;
                        continue;
                    }
                case GameFieldElement.AbstractSpecialAbility.SpecialAbilityType.ChocolateSpawner:
                    {
                        this.ChocoladeEmitterShow = true;
                        continue;
                    }
                default:
                    {
                        continue;
                    }
            }
        }
    }

    /// <summary>
    /// Called from each damaged cake bomb case in ReDraw.
    /// </summary>
    private void PlayCakeHit()
    {
        this._cakeHit.Play();
    }
}
