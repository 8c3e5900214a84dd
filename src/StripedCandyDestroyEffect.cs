/*
 * Clears a striped candy's row or column. It collects the reachable cells on both sides of the
 * candy and marks each one for destruction except the candy's own cell. It then hits the candy's
 * own field cell and destroys the candy. Finally it counts the candy toward candy orders twice,
 * once as its regular colour and once as a striped candy.
 */
using System.Collections.Generic;

public class StripedCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript stripedCandy;

    public StripedCandyDestroyEffect(PlaneScript candy)
    {
        stripedCandy = candy;
    }

    /// <summary>
    /// Clears the striped piece's row (Horisontal) or column (Vertical), hitting the empty cells too.
    /// </summary>
    public override float Play(GameControllerScript gameController)
    {
        List<GameControllerScript.VectorXY> cells = new List<GameControllerScript.VectorXY>();
        if (stripedCandy.BrickOrientation == PlaneScript.BrickOrientationEnum.Horisontal)
        {
            // Horizontal candies use the left and right rays and vertical ones use up and down.
            // Both rays write into the same list.
            GameControllerScript.GetLeftSideItemsReachibleByDestroyRay(stripedCandy.positionY, stripedCandy.positionX, cells);
            GameControllerScript.GetRightSideItemsReachibleByDestroyRay(stripedCandy.positionY, stripedCandy.positionX, cells);
            stripedCandy.myEffect = PlaneScript.EffectTypeEnum.StrippedHorizontal;
        }
        else
        {
            GameControllerScript.GetUpSideItemsReachibleByDestroyRay(stripedCandy.positionY, stripedCandy.positionX, cells);
            GameControllerScript.GetDownSideItemsReachibleByDestroyRay(stripedCandy.positionY, stripedCandy.positionX, cells);
            stripedCandy.myEffect = PlaneScript.EffectTypeEnum.StrippedVertical;
        }

        // The striped candy's own bonus, 120 through ScoreManager, is added once here before any
        // other cell is marked.
        ScoreManager.GetScoreManager().BonusOnDestroy(stripedCandy);
        foreach (GameControllerScript.VectorXY cell in cells)
        {
            // Cells may be empty, so there is a null check before Equals. Empty cells still fall
            // through and are marked, and only the candy's own cell is skipped, because it is
            // destroyed separately below.
            if (GameControllerScript.GameBricks[cell.Y, cell.X] != null && GameControllerScript.GameBricks[cell.Y, cell.X].Equals(stripedCandy))
            {
                continue;
            }
            MarkCandyForDestroy(gameController, stripedCandy, cell, true);
        }

        gameController.gameField.Hit(stripedCandy.positionY, stripedCandy.positionX, gameController, true, true, false);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.GetOrderTypeForRegularCandy(stripedCandy.BrickType), 1);
        // The candy is destroyed with a 0.3 delay, while Play returns 0.2 to its caller.
        DestroyCandy(stripedCandy, gameController, 0.3f);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.Striped, 1);
        return 0.2f;
    }
}
