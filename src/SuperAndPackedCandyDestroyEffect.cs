/*
 * Plays a super candy swapped with a packed candy as two colour sweeps, both run through
 * DestroySuperCandy from the super candy. One sweep clears the packed candy's colour and the other
 * a random different colour.
 */
using UnityEngine;

public class SuperAndPackedCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript superCandy;
    private PlaneScript packedCandy;

    public SuperAndPackedCandyDestroyEffect(PlaneScript candySuper, PlaneScript candyPacked)
    {
        superCandy = candySuper;
        packedCandy = candyPacked;
        // Clearing both flags makes any PackedCandyDestroyEffect.Play on this candy skip the
        // ExplodedPacked brick and its blast.
        packedCandy.isAbleToProduceExplodedCandy = false;
        packedCandy.isAbleToUseSuperAbility = false;
        superCandy.AddedToDestroyQueue = true;
    }

    public override float Play(GameControllerScript gameController)
    {
        PlaneScript.BrickTypeEnum secondBrickType = GameControllerScript.GetRandomBrickTypeExceptGivenOne(packedCandy.BrickType);
        packedCandy.myEffect = PlaneScript.EffectTypeEnum.None;
        packedCandy.BrickSuperType = PlaneScript.BrickSuperTypeEnum.Regular;
        // Each sweep also scores the super candy and hits its cell, so both of these happen twice.
        SuperCandyDestroyEffect.DestroySuperCandy(gameController, packedCandy.BrickType, superCandy);
        SuperCandyDestroyEffect.DestroySuperCandy(gameController, secondBrickType, superCandy);
        superCandy.myEffect = PlaneScript.EffectTypeEnum.Mega;
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(packedCandy.BrickType), 1);
        DestroyCandy(superCandy, gameController, 0.5f);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Packed, 1);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandy, 1);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandyAndPacked, 1);

        return 0.4f;
    }
}
