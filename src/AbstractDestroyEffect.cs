using UnityEngine;

/// <summary>
/// One step of destruction that GameControllerScript plays from the DestroyController queues.
/// </summary>
public abstract class AbstractDestroyEffect
{
    /// <summary>
    /// Plays the effect and gives the seconds to wait before the next one.
    /// </summary>
    public abstract float Play(GameControllerScript gameController);

    /// <summary>
    /// Queues and scores the brick at the cell unless it is queued already (a special, chocolate, coil
    /// or diamond scores in its own effect); with hitEmptyCell a cell that holds no brick takes the
    /// hit itself, and so does a live toffee tornado on it.
    /// </summary>
    public static void MarkCandyForDestroy(GameControllerScript gameController, PlaneScript initiator, GameControllerScript.VectorXY cell, bool hitEmptyCell)
    {
        PlaneScript brick = GameControllerScript.GameBricks[cell.Y, cell.X];
        if (brick == null)
        {
            if (hitEmptyCell)
            {
                gameController.gameField.Hit(cell.Y, cell.X, gameController, true, true, true);
            }
            return;
        }
        if (!brick.AddedToDestroyQueue)
        {
            gameController.addCandyToDestroyQueue(brick, initiator);
            if (brick.AddedToDestroyQueue && brick.IsRegularOrBombOrJellyFishOrMysteryCandy() && brick.BrickSuperType != PlaneScript.BrickSuperTypeEnum.JellyFish)
            {
                ScoreManager.GetScoreManager().BonusOnDestroy(brick);
            }
        }
    }

    /// <summary>
    /// Counts the column for refill, empties the cell if it still holds this candy and lets the
    /// candy die after the delay.
    /// </summary>
    protected void DestroyCandy(PlaneScript candy, GameControllerScript gameController, float delay)
    {
        gameController.countOfCandiesDestroyedInHorisontal[candy.positionX]++;
        if (GameControllerScript.GameBricks[candy.positionY, candy.positionX] == candy)
        {
            GameControllerScript.GameBricks[candy.positionY, candy.positionX] = null;
        }
        DestroyController.AdjustCountOfSpecialElementsOnTheField(candy, gameController);
        gameController.DestroyUnityObject(candy, delay);
    }
}
