/*
 * Plays the second blast of a packed candy: it marks the cells around the candy, hits the field
 * cell under it, then removes the candy and returns 0.2.
 */
using UnityEngine;

public class ExplodedPackedCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript packedCandy;

    public ExplodedPackedCandyDestroyEffect(PlaneScript candy)
    {
        packedCandy = candy;
    }

    public override float Play(GameControllerScript gameController)
    {
        // An explodeRadius other than 1 or 2 marks no cells.
        PackedCandyDestroyEffect.DestroyPackedCandy(gameController, packedCandy, packedCandy, packedCandy.explodeRadius);
        gameController.gameField.Hit(packedCandy.positionY, packedCandy.positionX, gameController, true, true, false);
        DestroyCandy(packedCandy, gameController, 0.3f);
        return 0.2f;
    }
}
