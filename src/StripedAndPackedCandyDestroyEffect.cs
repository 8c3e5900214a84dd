/*
 * Plays a striped candy swapped with a packed one as a cross three cells wide. Play gathers
 * destroy-ray cells along the three rows and three columns through the packed candy and marks each
 * of them with the striped candy as source. It then tags, hits, counts and destroys both candies.
 * The constructor flags both candies as queued straight away, before Play runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StripedAndPackedCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript stripedCandy;
    private PlaneScript secondBrick;

    public StripedAndPackedCandyDestroyEffect(PlaneScript candyStriped, PlaneScript candyPacked)
    {
        stripedCandy = candyStriped;
        secondBrick = candyPacked;
        stripedCandy.AddedToDestroyQueue = true;
        secondBrick.AddedToDestroyQueue = true;
    }

    public override float Play(GameControllerScript gameController)
    {
        List<GameControllerScript.VectorXY> bricks = new List<GameControllerScript.VectorXY>();

        // Rows y+1, y and y-1 and columns x-1, x and x+1 each get a ray in both senses; for a
        // packed candy at (4, 4) the rays cover rows 3 to 5 and columns 3 to 5. Left rays start at
        // x on the outer rows but at x-1 on the middle row, and right rays start at x+1.
        GameControllerScript.GetLeftSideItemsReachibleByDestroyRay(secondBrick.positionY + 1, secondBrick.positionX, bricks);
        GameControllerScript.GetLeftSideItemsReachibleByDestroyRay(secondBrick.positionY, secondBrick.positionX - 1, bricks);
        GameControllerScript.GetLeftSideItemsReachibleByDestroyRay(secondBrick.positionY - 1, secondBrick.positionX, bricks);
        GameControllerScript.GetRightSideItemsReachibleByDestroyRay(secondBrick.positionY + 1, secondBrick.positionX + 1, bricks);
        GameControllerScript.GetRightSideItemsReachibleByDestroyRay(secondBrick.positionY, secondBrick.positionX + 1, bricks);
        GameControllerScript.GetRightSideItemsReachibleByDestroyRay(secondBrick.positionY - 1, secondBrick.positionX + 1, bricks);
        GameControllerScript.GetUpSideItemsReachibleByDestroyRay(secondBrick.positionY + 1, secondBrick.positionX - 1, bricks);
        GameControllerScript.GetUpSideItemsReachibleByDestroyRay(secondBrick.positionY + 1, secondBrick.positionX, bricks);
        GameControllerScript.GetUpSideItemsReachibleByDestroyRay(secondBrick.positionY + 1, secondBrick.positionX + 1, bricks);
        GameControllerScript.GetDownSideItemsReachibleByDestroyRay(secondBrick.positionY - 1, secondBrick.positionX - 1, bricks);
        GameControllerScript.GetDownSideItemsReachibleByDestroyRay(secondBrick.positionY - 1, secondBrick.positionX, bricks);
        GameControllerScript.GetDownSideItemsReachibleByDestroyRay(secondBrick.positionY - 1, secondBrick.positionX + 1, bricks);

        foreach (GameControllerScript.VectorXY itemLocation in bricks)
        {
            // Either swapped candy met in a collected cell is skipped; both are removed by
            // DestroyCandy below instead.
            if (GameControllerScript.GameBricks[itemLocation.Y, itemLocation.X] != null &&
                (GameControllerScript.GameBricks[itemLocation.Y, itemLocation.X].Equals(stripedCandy) ||
                 GameControllerScript.GameBricks[itemLocation.Y, itemLocation.X].Equals(secondBrick)))
            {
                continue;
            }

            MarkCandyForDestroy(gameController, stripedCandy, itemLocation, true);
        }

        // The tags are set after the marking loop but before the hits and the removal.
        stripedCandy.myEffect = PlaneScript.EffectTypeEnum.StrippedPacked;
        secondBrick.myEffect = PlaneScript.EffectTypeEnum.None;
        gameController.gameField.Hit(stripedCandy.positionY, stripedCandy.positionX, gameController, true, true, false);
        gameController.gameField.Hit(secondBrick.positionY, secondBrick.positionX, gameController, true, true, false);
        // Colour orders are counted for both candies, and the three special-type orders once each
        // after removal.
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(stripedCandy.BrickType), 1);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(secondBrick.BrickType), 1);
        DestroyCandy(stripedCandy, gameController, 0.3f);
        DestroyCandy(secondBrick, gameController, 0.5f);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Striped, 1);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Packed, 1);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.StripedAndPacked, 1);
        return 0.2f;
    }
}
