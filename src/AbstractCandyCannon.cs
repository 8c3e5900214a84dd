/// <summary>
/// A cell ability that produces diamonds, bombs or coil candies (one kind, or a pair of kinds)
/// while the field holds fewer of that kind than its limit.
/// </summary>
public class AbstractCandyCannon : GameFieldElement.AbstractSpecialAbility
{
    public enum CandyCannonSubType
    {
        BombCandyCannon,
        CoilCandyCannon,
        DiamondCandyCannon,
        CoilAndBombCandyCannon,
        CoilAndDiamondCandyCannon,
        BombAndDiamondCandyCannon
    }

    public CandyCannonSubType SubType;

    public AbstractCandyCannon(CandyCannonSubType subType)
        : base(SpecialAbilityType.CandyCannon)
    {
        SubType = subType;
    }

    /// <summary>
    /// The kind this cannon may produce now (Cherry for a diamond, Bomb or CoilCandy). A pair
    /// cannon gives the first of its two kinds that is ready. Regular when none is ready.
    /// </summary>
    public PlaneScript.BrickSuperTypeEnum CandyToProduce(GameControllerScript gameController)
    {
        PlaneScript.BrickSuperTypeEnum first = PlaneScript.BrickSuperTypeEnum.Regular;
        PlaneScript.BrickSuperTypeEnum second = PlaneScript.BrickSuperTypeEnum.Regular;
        switch (SubType)
        {
            case CandyCannonSubType.BombCandyCannon:
                first = PlaneScript.BrickSuperTypeEnum.Bomb;
                break;
            case CandyCannonSubType.CoilCandyCannon:
                first = PlaneScript.BrickSuperTypeEnum.CoilCandy;
                break;
            case CandyCannonSubType.DiamondCandyCannon:
                first = PlaneScript.BrickSuperTypeEnum.Cherry;
                break;
            case CandyCannonSubType.CoilAndBombCandyCannon:
                first = PlaneScript.BrickSuperTypeEnum.CoilCandy;
                second = PlaneScript.BrickSuperTypeEnum.Bomb;
                break;
            case CandyCannonSubType.CoilAndDiamondCandyCannon:
                first = PlaneScript.BrickSuperTypeEnum.CoilCandy;
                second = PlaneScript.BrickSuperTypeEnum.Cherry;
                break;
            case CandyCannonSubType.BombAndDiamondCandyCannon:
                first = PlaneScript.BrickSuperTypeEnum.Bomb;
                second = PlaneScript.BrickSuperTypeEnum.Cherry;
                break;
        }

        if (IsKindReady(first, gameController))
        {
            return first;
        }
        if (IsKindReady(second, gameController))
        {
            return second;
        }
        return PlaneScript.BrickSuperTypeEnum.Regular;
    }

    public bool IsReadyToProduceCandy(GameControllerScript gameController)
    {
        return CandyToProduce(gameController) != PlaneScript.BrickSuperTypeEnum.Regular;
    }

    /// <summary>
    /// A kind is ready while the field holds fewer of it than its limit. Diamonds are also held
    /// back once the field has as many as the diamond goal still needs.
    /// </summary>
    private static bool IsKindReady(PlaneScript.BrickSuperTypeEnum kind, GameControllerScript gameController)
    {
        switch (kind)
        {
            case PlaneScript.BrickSuperTypeEnum.Cherry:
                return gameController.cherriesOnField < VictoryConditionManager.GetMaxCherriesInField()
                    && gameController.cherriesOnField < VictoryConditionManager.GetCherryNeed() - gameController.cherrysHave;
            case PlaneScript.BrickSuperTypeEnum.Bomb:
                return gameController.bombsOnField < gameController.maxBombsOnField;
            case PlaneScript.BrickSuperTypeEnum.CoilCandy:
                return gameController.coilsOnField < gameController.maxCoilsOnField;
            default:
                return false;
        }
    }
}
