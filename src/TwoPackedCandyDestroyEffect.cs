/*
 * Plays two swapped packed candies. Each candy in turn runs the size-2 blast with the other as
 * initiator, so neither marks its partner. Each is then replaced in its grid cell by an
 * ExplodedPacked brick built with 2 as the last argument, where PackedCandyDestroyEffect uses 1.
 * The old objects are then counted and destroyed, and the packed orders updated.
 */
using UnityEngine;

public class TwoPackedCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript firstCandy;
    private PlaneScript secondCandy;

    public TwoPackedCandyDestroyEffect(PlaneScript candy1, PlaneScript candy2)
    {
        firstCandy = candy1;
        secondCandy = candy2;
        firstCandy.AddedToDestroyQueue = true;
        secondCandy.AddedToDestroyQueue = true;
    }

    public override float Play(GameControllerScript gameController)
    {
        PackedCandyDestroyEffect.DestroyPackedCandy(gameController, firstCandy, secondCandy, 2);
        GameControllerScript.GameBricks[firstCandy.positionY, firstCandy.positionX] =
        gameController.CreateGameBrick(firstCandy.positionY, firstCandy.positionX, 0, firstCandy.BrickType, PlaneScript.BrickSuperTypeEnum.ExplodedPacked, PlaneScript.BrickOrientationEnum.Horisontal, 2);
        // Cleared right after creation, before the second blast runs, so the flag is already set
        // when that blast scans cells.
        GameControllerScript.GameBricks[firstCandy.positionY, firstCandy.positionX].isAllowedForDestroy = false;

        PackedCandyDestroyEffect.DestroyPackedCandy(gameController, secondCandy, firstCandy, 2);
        GameControllerScript.GameBricks[secondCandy.positionY, secondCandy.positionX] =
        gameController.CreateGameBrick(secondCandy.positionY, secondCandy.positionX, 0, secondCandy.BrickType, PlaneScript.BrickSuperTypeEnum.ExplodedPacked, PlaneScript.BrickOrientationEnum.Horisontal, 2);
        GameControllerScript.GameBricks[secondCandy.positionY, secondCandy.positionX].isAllowedForDestroy = false;

        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(firstCandy.BrickType), 1);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(secondCandy.BrickType), 1);

        DestroyCandy(firstCandy, gameController, 0.3f);
        DestroyCandy(secondCandy, gameController, 0.3f);
        // Packed counts 2, one per candy; PackedAndPacked counts the pair once.
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Packed, 2);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.PackedAndPacked, 1);
        return 0.2f;
    }
}
