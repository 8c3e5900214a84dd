/*
 * Plays a super candy swapped with a striped candy. Every non-cherry brick of the striped candy's
 * colour is queued for destruction, with the striped candy as second argument; regular-like bricks
 * are first swapped for new striped ones. The queued bricks are listed in superCandy.candys, and
 * then both swapped candies are tagged, destroyed and counted.
 */
using UnityEngine;
using System;

public class SuperAndStripedCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript superCandy;
    private PlaneScript stripedCandy;

    public SuperAndStripedCandyDestroyEffect(PlaneScript candySuper, PlaneScript candyStriped)
    {
        superCandy = candySuper;
        stripedCandy = candyStriped;
        superCandy.AddedToDestroyQueue = true;
        stripedCandy.AddedToDestroyQueue = true;
    }

    public override float Play(GameControllerScript gameController)
    {
        float timeout = 0.4f;
        for (int i = 0; i < GameControllerScript.verticalSize; i++)
        {
            for (int j = 0; j < GameControllerScript.horisontalSize; j++)
            {
                if (GameControllerScript.GameBricks[i, j] != null &&
                    GameControllerScript.GameBricks[i, j].BrickType == stripedCandy.BrickType &&
                    GameControllerScript.GameBricks[i, j].BrickSuperType != PlaneScript.BrickSuperTypeEnum.Cherry)
                {
                    // Bricks that pass IsRegularOrBombOrJellyFishOrMysteryCandy are rebuilt as
                    // striped; other special bricks keep their type but are still queued below.
                    if (GameControllerScript.GameBricks[i, j].IsRegularOrBombOrJellyFishOrMysteryCandy())
                    {
                        // The old object is removed before the new brick is stored in the same
                        // cell, so the code after this block reads the replacement.
                        gameController.DestroyUnityObject(GameControllerScript.GameBricks[i, j], 0);
                        // Random.Range with ints excludes its upper bound, so the orientation
                        // comes from 1 or 2.
                        GameControllerScript.GameBricks[i, j] = gameController.CreateGameBrick(i, j, 0, stripedCandy.BrickType, PlaneScript.BrickSuperTypeEnum.Striped,
                            PlaneScript.getBrickOrientationTypeByInt(UnityEngine.Random.Range(1, 3)), 1);
                    };

                    gameController.addCandyToDestroyQueue(GameControllerScript.GameBricks[i, j], stripedCandy);
                    GameControllerScript.GameBricks[i, j].isAbleToHit = false;
                    GameControllerScript.GameBricks[i, j].markedForDestory = true;
                    GameControllerScript.GameBricks[i, j].usedForSuperCandy = true;
                    // The striped candy matches its own colour but is kept out of the list.
                    if (!GameControllerScript.GameBricks[i, j].Equals(stripedCandy))
                    {
                        superCandy.candys.Add(GameControllerScript.GameBricks[i, j]);
                    }
                }
            }
        }

        superCandy.myEffect = PlaneScript.EffectTypeEnum.Mega;
        DestroyCandy(superCandy, gameController, 0.6f);
        DestroyCandy(stripedCandy, gameController, 0.3f);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandy, 1);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandyAndStriped, 1);

        return timeout;
    }
}
