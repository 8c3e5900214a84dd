using System;
using System.Collections.Generic;

/// <summary>
/// One cell of the board: a chain of layers (Layer is the outermost) and the special abilities
/// that sit on the cell. SetTheField builds it from the level's tokens.
/// </summary>
public class GameFieldElement
{
    /// <summary>
    /// The outermost layer; its Child is the layer below it. Null until SetTheField adds one.
    /// </summary>
    public AbstractLayer Layer;

    public List<AbstractSpecialAbility> SpecialAbilities = new List<AbstractSpecialAbility>();

    public bool SelectedForJellyFish;

    public bool wasMarmalade;

    /// <summary>
    /// Puts a new outermost layer of this type on top of the current chain.
    /// </summary>
    public void AddLayer(AbstractLayer.LayerType layerType)
    {
        AbstractLayer layer = new AbstractLayer();
        layer.ElementType = layerType;
        layer.Child = Layer;
        Layer = layer;
    }

    public bool HasSpawnBlocker()
    {
        return HasAbility(AbstractSpecialAbility.SpecialAbilityType.SpawnBlocker);
    }

    public bool IsSpawnPoint()
    {
        return HasAbility(AbstractSpecialAbility.SpecialAbilityType.SpawnPoint);
    }

    public bool HasTeleport()
    {
        return HasAbility(AbstractSpecialAbility.SpecialAbilityType.Teleport);
    }

    public bool HasTeleportAcceptor()
    {
        return HasAbility(AbstractSpecialAbility.SpecialAbilityType.TeleportAcceptor);
    }

    /// <summary>
    /// True when one of the cell's candy cannons may produce a candy now.
    /// </summary>
    public bool IsCandyCannonAndReadyToProduceCandy(GameControllerScript gameController)
    {
        foreach (AbstractSpecialAbility specialAbility in SpecialAbilities)
        {
            AbstractCandyCannon candyCannon = specialAbility as AbstractCandyCannon;
            if (candyCannon != null && candyCannon.IsReadyToProduceCandy(gameController))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The destination of this cell's teleport. Call it only when HasTeleport is true.
    /// </summary>
    public GameControllerScript.VectorXY GetTeleportCoordinates()
    {
        foreach (AbstractSpecialAbility specialAbility in SpecialAbilities)
        {
            Teleport teleport = specialAbility as Teleport;
            if (teleport != null)
            {
                return teleport.Destination;
            }
        }
        return default(GameControllerScript.VectorXY);
    }

    public bool HasAbility(AbstractSpecialAbility.SpecialAbilityType specialAbilityType)
    {
        foreach (AbstractSpecialAbility specialAbility in SpecialAbilities)
        {
            if (specialAbility.specialAbilityType == specialAbilityType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Makes the layer named by a level token (act, pas, stn, sts, jel, djl, zef, zf1..zf6, prs,
    /// mrm, tft, cul, cur, cdl, cdr). Cell (y, x) is only used in the error message.
    /// </summary>
    public static AbstractLayer CreateLayer(string token, int y, int x)
    {
        AbstractLayer layer = new AbstractLayer();
        switch (token)
        {
            case "act": layer.ElementType = AbstractLayer.LayerType.Active; break;
            case "pas": layer.ElementType = AbstractLayer.LayerType.Passive; break;
            case "stn": layer.ElementType = AbstractLayer.LayerType.Stone; break;
            case "sts": layer.ElementType = AbstractLayer.LayerType.StoneSite; break;
            case "jel": layer.ElementType = AbstractLayer.LayerType.Jelly; break;
            case "djl": layer.ElementType = AbstractLayer.LayerType.DoubleJelly; break;
            case "zef": layer.ElementType = AbstractLayer.LayerType.Zefir; break;
            case "zf1": layer.ElementType = AbstractLayer.LayerType.OneLayerZefir; break;
            case "zf2": layer.ElementType = AbstractLayer.LayerType.TwoLayerZefir; break;
            case "zf3": layer.ElementType = AbstractLayer.LayerType.ThreeLayerZefir; break;
            case "zf4": layer.ElementType = AbstractLayer.LayerType.FourLayerZefir; break;
            case "zf5": layer.ElementType = AbstractLayer.LayerType.FiveLayerZefir; break;
            case "zf6": layer.ElementType = AbstractLayer.LayerType.SixLayerZefir; break;
            case "prs": layer.ElementType = AbstractLayer.LayerType.Prison; break;
            case "mrm": layer.ElementType = AbstractLayer.LayerType.Marmalade; break;
            case "tft": layer.ElementType = AbstractLayer.LayerType.ToffeeTornado; break;
            case "cul": layer.ElementType = AbstractLayer.LayerType.CakeBombUpperLeft; break;
            case "cur": layer.ElementType = AbstractLayer.LayerType.CakeBombUpperRight; break;
            case "cdl": layer.ElementType = AbstractLayer.LayerType.CakeBombDownLeft; break;
            case "cdr": layer.ElementType = AbstractLayer.LayerType.CakeBombDownRight; break;
            default: throw UnknownToken(token, y, x);
        }
        return layer;
    }

    /// <summary>
    /// Makes the special ability named by a level token (spp, spb, dmt, tac, chs, tlp&lt;y&gt;:&lt;x&gt;,
    /// canb, canc, cand, cancb, cancd, canbd). Cell (y, x) is only used in the error message.
    /// </summary>
    public static AbstractSpecialAbility CreateSpecialAbility(string token, int y, int x)
    {
        switch (token)
        {
            case "spp": return new AbstractSpecialAbility(AbstractSpecialAbility.SpecialAbilityType.SpawnPoint);
            case "spb": return new AbstractSpecialAbility(AbstractSpecialAbility.SpecialAbilityType.SpawnBlocker);
            case "dmt": return new AbstractSpecialAbility(AbstractSpecialAbility.SpecialAbilityType.DiamondTrap);
            case "tac": return new AbstractSpecialAbility(AbstractSpecialAbility.SpecialAbilityType.TeleportAcceptor);
            case "chs": return new ChocolateSpawner();
            case "canb": return new AbstractCandyCannon(AbstractCandyCannon.CandyCannonSubType.BombCandyCannon);
            case "canc": return new AbstractCandyCannon(AbstractCandyCannon.CandyCannonSubType.CoilCandyCannon);
            case "cand": return new AbstractCandyCannon(AbstractCandyCannon.CandyCannonSubType.DiamondCandyCannon);
            case "cancb": return new AbstractCandyCannon(AbstractCandyCannon.CandyCannonSubType.CoilAndBombCandyCannon);
            case "cancd": return new AbstractCandyCannon(AbstractCandyCannon.CandyCannonSubType.CoilAndDiamondCandyCannon);
            case "canbd": return new AbstractCandyCannon(AbstractCandyCannon.CandyCannonSubType.BombAndDiamondCandyCannon);
        }

        // tlp<y>:<x> is a teleport to cell (y, x).
        if (token.StartsWith("tlp"))
        {
            string[] coordinates = token.Substring(3).Split(':');
            int destinationY;
            int destinationX;
            if (coordinates.Length == 2 && int.TryParse(coordinates[0], out destinationY) && int.TryParse(coordinates[1], out destinationX))
            {
                return new Teleport(new GameControllerScript.VectorXY(destinationY, destinationX));
            }
        }
        throw UnknownToken(token, y, x);
    }

    private static FormatException UnknownToken(string token, int y, int x)
    {
        return new FormatException("Unknown level token '" + token + "' at cell (" + y + ", " + x + ")");
    }

    /// <summary>
    /// One layer of a cell. The predicates look at this layer as the outermost one; "chain" means
    /// this layer and the layers below it.
    /// </summary>
    public class AbstractLayer
    {
        public enum LayerType
        {
            Active,
            Passive,
            Stone,
            StoneSite,
            Jelly,
            DoubleJelly,
            Zefir,
            OneLayerZefir,
            TwoLayerZefir,
            ThreeLayerZefir,
            FourLayerZefir,
            FiveLayerZefir,
            SixLayerZefir,
            Prison,
            Marmalade,
            ToffeeTornado,
            CakeBombUpperLeft,
            CakeBombUpperLeftAfterHitX,
            CakeBombUpperLeftAfterHitY,
            CakeBombUpperLeftAfterTwoHits,
            CakeBombUpperRight,
            CakeBombUpperRightAfterHitX,
            CakeBombUpperRightAfterHitY,
            CakeBombUpperRightAfterTwoHits,
            CakeBombDownLeft,
            CakeBombDownLeftAfterHitX,
            CakeBombDownLeftAfterHitY,
            CakeBombDownLeftAfterTwoHits,
            CakeBombDownRight,
            CakeBombDownRightAfterHitX,
            CakeBombDownRightAfterHitY,
            CakeBombDownRightAfterTwoHits
        }

        public LayerType ElementType;

        public AbstractLayer Child;

        public bool IsPrisonOrMarmalade()
        {
            return ElementType == LayerType.Prison || ElementType == LayerType.Marmalade;
        }

        /// <summary>
        /// True when a Marmalade layer is anywhere in the chain.
        /// </summary>
        public bool IsMarmalade()
        {
            return ChainHas(LayerType.Marmalade);
        }

        public bool FirstlayerIsMarmalade()
        {
            return ElementType == LayerType.Marmalade;
        }

        public bool FirstlayerIsJelly()
        {
            return ElementType == LayerType.Jelly || ElementType == LayerType.DoubleJelly;
        }

        public bool FirstlayerIsZefirOrToffeeTornadoOrCakeBomb()
        {
            switch (ElementType)
            {
                case LayerType.Zefir:
                case LayerType.OneLayerZefir:
                case LayerType.TwoLayerZefir:
                case LayerType.ThreeLayerZefir:
                case LayerType.FourLayerZefir:
                case LayerType.FiveLayerZefir:
                case LayerType.SixLayerZefir:
                case LayerType.ToffeeTornado:
                case LayerType.CakeBombUpperLeft:
                case LayerType.CakeBombUpperLeftAfterHitX:
                case LayerType.CakeBombUpperLeftAfterHitY:
                case LayerType.CakeBombUpperLeftAfterTwoHits:
                case LayerType.CakeBombUpperRight:
                case LayerType.CakeBombUpperRightAfterHitX:
                case LayerType.CakeBombUpperRightAfterHitY:
                case LayerType.CakeBombUpperRightAfterTwoHits:
                case LayerType.CakeBombDownLeft:
                case LayerType.CakeBombDownLeftAfterHitX:
                case LayerType.CakeBombDownLeftAfterHitY:
                case LayerType.CakeBombDownLeftAfterTwoHits:
                case LayerType.CakeBombDownRight:
                case LayerType.CakeBombDownRightAfterHitX:
                case LayerType.CakeBombDownRightAfterHitY:
                case LayerType.CakeBombDownRightAfterTwoHits:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when Jelly or DoubleJelly is anywhere in the chain.
        /// </summary>
        public bool HasJelly()
        {
            return ChainHas(LayerType.Jelly) || ChainHas(LayerType.DoubleJelly);
        }

        /// <summary>
        /// A candy may stand here: a free cell, or one whose candy is held by prison or marmalade.
        /// </summary>
        public bool IsCandyAllowedAtThisPosition()
        {
            return IsFree() || IsPrisonOrMarmalade();
        }

        public bool IsCandyAllowedToBeCreatedHere()
        {
            return IsFree();
        }

        public bool IsSelectable()
        {
            return IsFree();
        }

        public bool ChocolateCanBeCreatedHere()
        {
            return IsFree();
        }

        public bool IsToffeTornadoAllowedToMoveHere()
        {
            return IsFree();
        }

        /// <summary>
        /// A falling candy can't pass this cell. Passive (a hole) lets candies fall through.
        /// </summary>
        public bool IsBlockNotAllowedToMoveLikeThis()
        {
            return ElementType == LayerType.Stone
                || ElementType == LayerType.StoneSite
                || IsPrisonOrMarmalade()
                || FirstlayerIsZefirOrToffeeTornadoOrCakeBomb();
        }

        /// <summary>
        /// Nothing covers the cell: the outer layer is Active, Jelly or DoubleJelly.
        /// </summary>
        private bool IsFree()
        {
            return ElementType == LayerType.Active || FirstlayerIsJelly();
        }

        private bool ChainHas(LayerType layerType)
        {
            for (AbstractLayer layer = this; layer != null; layer = layer.Child)
            {
                if (layer.ElementType == layerType)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A marker on a cell (spawn point, teleport, cannon ...). The subclasses carry extra data.
    /// </summary>
    public class AbstractSpecialAbility
    {
        public enum SpecialAbilityType
        {
            Teleport,
            TeleportAcceptor,
            CandyCannon,
            DiamondTrap,
            ChocolateSpawner,
            SpawnPoint,
            SpawnBlocker
        }

        public SpecialAbilityType specialAbilityType;

        public AbstractSpecialAbility(SpecialAbilityType type)
        {
            specialAbilityType = type;
        }
    }

    public class ChocolateSpawner : AbstractSpecialAbility
    {
        public ChocolateSpawner()
            : base(SpecialAbilityType.ChocolateSpawner)
        {
        }
    }

    /// <summary>
    /// Sends a candy on this cell to Destination.
    /// </summary>
    public class Teleport : AbstractSpecialAbility
    {
        public GameControllerScript.VectorXY Destination;

        public Teleport(GameControllerScript.VectorXY destination)
            : base(SpecialAbilityType.Teleport)
        {
            Destination = destination;
        }
    }
}
