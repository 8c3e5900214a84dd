public class FruitCandyDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript fruitCandy;

    public FruitCandyDestroyEffect(PlaneScript candy)
    {
        fruitCandy = candy;
    }

    /// <summary>
    /// The diamond is collected: it counts toward the diamond goal and leaves the board.
    /// </summary>
    public override float Play(GameControllerScript gameController)
    {
        gameController.cherrysHave++;
        fruitCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        ScoreManager.GetScoreManager().BonusOnDestroy(fruitCandy);
        DestroyCandy(fruitCandy, gameController, 0.3f);
        return 0.2f;
    }
}
