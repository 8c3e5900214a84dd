/*
 * Clears every brick of one colour. DestroySuperCandy scores and hits the super candy, then scans
 * the whole grid, adding each match to superCandy.candys and queueing the matches that can be
 * destroyed. Play tags the super candy Mega, runs the sweep, and then destroys the super candy
 * itself.
 */
using UnityEngine;
using System;

public class SuperCandyDestroyEffect : AbstractDestroyEffect
{

    private PlaneScript superCandy;
    private PlaneScript.BrickTypeEnum brickType;
  
    public SuperCandyDestroyEffect(PlaneScript candySuper, PlaneScript.BrickTypeEnum type)
    {
        superCandy = candySuper;
        brickType = type;
        superCandy.AddedToDestroyQueue = true;
    }

    public static float DestroySuperCandy(GameControllerScript gameController, PlaneScript.BrickTypeEnum brickType, PlaneScript superCandy)
    {
        float timeout = 0.4f;
        ScoreManager.GetScoreManager().BonusOnDestroy(superCandy);
        gameController.gameField.Hit(superCandy.positionY, superCandy.positionX, gameController, true, true, false);

        for (int i = 0; i < GameControllerScript.verticalSize; i++)
        {
            for (int j = 0; j < GameControllerScript.horisontalSize; j++)
            {
                if (GameControllerScript.GameBricks[i, j] != null && GameControllerScript.GameBricks[i, j].BrickType == brickType)
                { 
                    // Matches are listed even when prisoned, and so is the super candy if it has
                    // this colour.
                    superCandy.candys.Add(GameControllerScript.GameBricks[i, j]);
                    // Read before the hit, so a brick in a prison block at scan time is only hit
                    // in this pass, whatever the hit does to the prison.
                    bool wasPrisoned = gameController.gameField.IsPrizonBlock(i, j);
                    gameController.gameField.Hit(i, j, gameController, true, true, false);

                    if (!wasPrisoned)
                    {
                        GameControllerScript.GameBricks[i, j].markedForDestory = true;
                        GameControllerScript.GameBricks[i, j].usedForSuperCandy = true;

                        // Marked bricks that CanBeDestroyed rejects, and the super candy itself,
                        // stay on the grid unqueued.
                        if (gameController.gameField.CanBeDestroyed(i, j) && !GameControllerScript.GameBricks[i, j].Equals(superCandy))
                        {
                            GameControllerScript.GameBricks[i, j].isAbleToHit = false;
                            ScoreManager.GetScoreManager().BonusOnDestroy(GameControllerScript.GameBricks[i, j]);
                            gameController.addCandyToDestroyQueue(GameControllerScript.GameBricks[i, j], null);
                        }
                    }
                }
            }
        }

        // This is always 0.4; the callers shown here ignore it.
        return timeout;
    }

    public override float Play(GameControllerScript gameController)
    {
        superCandy.myEffect = PlaneScript.EffectTypeEnum.Mega;
        DestroySuperCandy(gameController, brickType, superCandy);
        DestroyCandy(superCandy, gameController, 0.2f);
        GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandy, 1);
        return 0.4f;
    }
}
