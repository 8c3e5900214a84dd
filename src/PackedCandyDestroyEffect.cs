/*
 * Explodes a packed candy. DestroyPackedCandy is the shared blast: it tags and scores the centre
 * brick, collects the affected cells for size 1 or 2, and hands every other cell to
 * MarkCandyForDestroy. Play can first leave an ExplodedPacked brick in the candy's grid cell, then
 * runs the blast, hits the cell, updates the candy orders and destroys the old candy object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PackedCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript packedCandy;

    public PackedCandyDestroyEffect(PlaneScript candy)
    {
        packedCandy = candy;
    }

    public static void DestroyPackedCandy(GameControllerScript gameController, PlaneScript gameBrick, PlaneScript initiator, int size)
    {
        gameBrick.myEffect = PlaneScript.EffectTypeEnum.Packed;
        ScoreManager.GetScoreManager().BonusOnDestroy(gameBrick);

        List<GameControllerScript.VectorXY> list = new List<GameControllerScript.VectorXY>();

        // The size picks the area; any value other than 1 or 2 leaves the list empty and marks
        // nothing.
        if (size == 1)
        {
            GameControllerScript.GetItemsAffectedByExplosionOfPackedCandy(gameBrick.positionY, gameBrick.positionX, list);
        }

        if (size == 2)
        {
            GameControllerScript.GetItemsAffectedByDoubleExplosionOfPackedCandy(gameBrick.positionY, gameBrick.positionX, list);
        }

        foreach (GameControllerScript.VectorXY itemLocation in list)
        {
            // Cells still holding the centre brick or the initiator are skipped, so a paired candy
            // is not marked by its partner's blast.
            if (GameControllerScript.GameBricks[itemLocation.Y, itemLocation.X] != null && (GameControllerScript.GameBricks[itemLocation.Y, itemLocation.X].Equals(gameBrick) || GameControllerScript.GameBricks[itemLocation.Y, itemLocation.X].Equals(initiator)))
            {
                 continue;
            }

            MarkCandyForDestroy(gameController, gameBrick, itemLocation, true);
        }
    }

    public override float Play(GameControllerScript gameController)
    {
        if (packedCandy.isAbleToProduceExplodedCandy)
        {
            // The grid now holds the new brick, while packedCandy still refers to the old object,
            // which the rest of Play hits and destroys. Clearing the flag stops a later Play on
            // this candy from replacing the cell a second time.
            GameControllerScript.GameBricks[packedCandy.positionY, packedCandy.positionX] = 
            gameController.CreateGameBrick(packedCandy.positionY, packedCandy.positionX, 0, packedCandy.BrickType, PlaneScript.BrickSuperTypeEnum.ExplodedPacked, PlaneScript.BrickOrientationEnum.Horisontal, 1);
            GameControllerScript.GameBricks[packedCandy.positionY, packedCandy.positionX].isAllowedForDestroy = false;
            packedCandy.isAbleToProduceExplodedCandy = false;
        }

        // SuperAndPackedCandyDestroyEffect clears both flags, so in that case Play only hits,
        // counts and destroys.
        if (packedCandy.isAbleToUseSuperAbility)
        {
            DestroyPackedCandy(gameController, packedCandy, packedCandy, 1);
        }

        gameController.gameField.Hit(packedCandy.positionY, packedCandy.positionX, gameController, true, true, false);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(packedCandy.BrickType), 1);
        DestroyCandy(packedCandy, gameController, 0.3f);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Packed, 1);

        return 0.2f;
    }
}
