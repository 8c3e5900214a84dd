/*
 * Destroy effects for plain candies. The regular effect hits the field only while isAbleToHit is
 * still set, may add time, and counts the candy toward its colour order. The chocolate and coil
 * effects only tag, score and destroy, with no hit and no order update.
 */
using UnityEngine;

public class RegularCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript regularCandy;

    public RegularCandyDestroyEffect(PlaneScript candy)
    {
        regularCandy = candy;
    }

    public override float Play(GameControllerScript gameController)
    {
        // The super-candy sweeps clear isAbleToHit on the candies they queue, so such a candy gets
        // no hit here.
        if (regularCandy.isAbleToHit)
        {
            gameController.gameField.RegularCandyHit(regularCandy.positionY, regularCandy.positionX, gameController);
        }

        // Five is added only while the game is not over and the controller allows time bonuses.
        if (regularCandy.TimeBonus && !GameControllerScript.gameOver && gameController.canUseTimeBonuses)
        {
            VictoryConditionManager.addTime(5);
        }

        regularCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(regularCandy.BrickType), 1);        
        DestroyCandy(regularCandy, gameController, 0.3f);
        return 0.2f;
    }
}

public class ChocolateCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript regularCandy;

    public ChocolateCandyDestroyEffect(PlaneScript candy)
    {
        regularCandy = candy;
    }

    public override float Play(GameControllerScript gameController)
    {
        regularCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        ScoreManager.GetScoreManager().BonusOnDestroy(regularCandy);
        DestroyCandy(regularCandy, gameController, 0.3f);
        return 0.2f;
    }
}

public class CoilCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript regularCandy;

    public CoilCandyDestroyEffect(PlaneScript candy)
    {
        regularCandy = candy;
    }

    public override float Play(GameControllerScript gameController)
    {
        regularCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        ScoreManager.GetScoreManager().BonusOnDestroy(regularCandy);
        DestroyCandy(regularCandy, gameController, 0.3f);
        return 0.2f;
    }
}
