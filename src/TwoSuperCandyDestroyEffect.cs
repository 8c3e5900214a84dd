/*
 * Plays two swapped super candies as a sweep of the whole board. Both are scored first, then every
 * non-cherry cell is hit. Each destroyable candy other than the pair is marked and listed in both
 * candies' candys lists; unless prison or marmalade applies, it is also scored, counted, demoted
 * to Regular and queued. Both super candies are then tagged Mega, destroyed and counted.
 */
using UnityEngine;

public class TwoSuperCandyDestroyEffect : AbstractDestroyEffect
{
	private PlaneScript firstCandy;
	private PlaneScript secondCandy;
	
	public TwoSuperCandyDestroyEffect(PlaneScript candy1, PlaneScript candy2)
	{
		firstCandy = candy1;
		secondCandy = candy2;
		firstCandy.AddedToDestroyQueue = true;
		secondCandy.AddedToDestroyQueue = true;
	}
	
	public override float Play(GameControllerScript gameController)
	{
        ScoreManager.GetScoreManager().BonusOnDestroy(firstCandy);
        ScoreManager.GetScoreManager().BonusOnDestroy(secondCandy);

        for (int i = 0; i < GameControllerScript.verticalSize; i++)
		{
			for (int j = 0; j < GameControllerScript.horisontalSize; j++)
			{
                if (GameControllerScript.GameBricks[i, j] != null && GameControllerScript.GameBricks[i, j].BrickSuperType != PlaneScript.BrickSuperTypeEnum.Cherry)
                {
                    // Prison state is read before the hit, so a candy that starts the pass in a
                    // prison block is hit but not marked.
                    bool wasPrisoned = gameController.gameField.IsPrizonBlock(i, j);
                    gameController.gameField.Hit(i, j, gameController, true, true, false);

                    if (!wasPrisoned && gameController.gameField.CanBeDestroyed(i, j))
                    {
                        GameControllerScript.GameBricks[i, j].markedForDestory = true;
                        GameControllerScript.GameBricks[i, j].usedForSuperCandy = true;

                        // The two super candies are marked but handled by DestroyCandy below, not
                        // queued.
                        if ((!GameControllerScript.GameBricks[i, j].Equals(firstCandy)) && (!GameControllerScript.GameBricks[i, j].Equals(secondCandy)))
                        {
                            // Checked again after the hit, at the brick's stored position: a candy
                            // now in a prison block, on a marmalade layer or on a former marmalade
                            // cell is marked and listed but not queued.
                            if (!gameController.gameField.IsPrizonBlock(GameControllerScript.GameBricks[i, j].positionY, GameControllerScript.GameBricks[i, j].positionX) &&
                                    !gameController.gameField.GameFieldElements[GameControllerScript.GameBricks[i, j].positionY, GameControllerScript.GameBricks[i, j].positionX].Layer.IsMarmalade() &&
                                    !gameController.gameField.GameFieldElements[GameControllerScript.GameBricks[i, j].positionY, GameControllerScript.GameBricks[i, j].positionX].wasMarmalade)
                            {
                                ScoreManager.GetScoreManager().BonusOnDestroy(GameControllerScript.GameBricks[i, j]);
                                GameControllerScript.UpdateCandyOrderFromDestroyedCandy(GameControllerScript.GameBricks[i, j]);
                                // The demotion comes after the order update, so
                                // UpdateCandyOrderFromDestroyedCandy gets the brick before it is
                                // demoted.
                                GameControllerScript.GameBricks[i, j].BrickSuperType = PlaneScript.BrickSuperTypeEnum.Regular;
                                GameControllerScript.GameBricks[i, j].isAbleToHit = false;
                                gameController.addCandyToDestroyQueue(GameControllerScript.GameBricks[i, j], null);
                            }

                            if (GameControllerScript.GameBricks[i, j] != null)
                            {
                                firstCandy.candys.Add(GameControllerScript.GameBricks[i, j]);
                                secondCandy.candys.Add(GameControllerScript.GameBricks[i, j]);
                            }
                        }
                    }
                }
			}
		}
		
		DestroyCandy(firstCandy, gameController, 0.3f);
        firstCandy.myEffect = PlaneScript.EffectTypeEnum.Mega;
        secondCandy.myEffect = PlaneScript.EffectTypeEnum.Mega;
        DestroyCandy(secondCandy, gameController, 0.3f);
		
		// MegaCandy counts 2, one per super candy, and the pair combo counts once.
		GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandy, 2);
		GameControllerScript.UpdateCandyOrder(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType.MegaCandyAndMegaCandy, 1);
        return 0.4f;
	}
}
