/*
 * Destroy effects for a jelly fish candy, played alone or swapped with a second special candy.
 * Each Play first writes the effect tags onto the candies, then calls BonusOnDestroy, then hits
 * the field cell under every candy. Only after that is each candy passed to DestroyCandy, and Play
 * returns 0.2. In the pair effects the second candy carries the JellyFish tag and the
 * JellyFishEffectType variant, while the first ends up tagged Regular.
 */
using UnityEngine;

public class JellyFishDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript jellyFish;

    public JellyFishDestroyEffect(PlaneScript candy)
    {
        jellyFish = candy;
    }

    public override float Play(GameControllerScript gameController)
    {
        // The tags are set before BonusOnDestroy and DestroyCandy receive the candy.
        jellyFish.myEffect = PlaneScript.EffectTypeEnum.JellyFish;
        jellyFish.JellyFishEffectType = PlaneScript.JFEffectTypeEnum.Regular;
        // Unlike the regular candy effect, none of the classes here updates a candy order.
        ScoreManager.GetScoreManager().BonusOnDestroy(jellyFish);
        gameController.gameField.Hit(jellyFish.positionY, jellyFish.positionX, gameController, true, true, false);
        DestroyCandy(jellyFish, gameController, 0.3f);
        return 0.2f;
    }
}

/// <summary>
/// Pair effect whose second candy ends up as a Mega jelly fish; the first is played as a Regular
/// candy.
/// </summary>
public class SuperJellyFishDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript firstCandy;
    private PlaneScript secondCandy;

    public SuperJellyFishDestroyEffect(PlaneScript candy1, PlaneScript candy2)
    {
        firstCandy = candy1;
        secondCandy = candy2;
    }

    public override float Play(GameControllerScript gameController)
    {
        firstCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        secondCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        secondCandy.myEffect = PlaneScript.EffectTypeEnum.JellyFish;
        secondCandy.JellyFishEffectType = PlaneScript.JFEffectTypeEnum.Mega;
        ScoreManager.GetScoreManager().BonusOnDestroy(firstCandy);
        ScoreManager.GetScoreManager().BonusOnDestroy(secondCandy);
        // Each hit uses the position stored on its own candy, read here before either DestroyCandy
        // call.
        gameController.gameField.Hit(firstCandy.positionY, firstCandy.positionX, gameController, true, true, false);
        gameController.gameField.Hit(secondCandy.positionY, secondCandy.positionX, gameController, true, true, false);
        DestroyCandy(firstCandy, gameController, 0.3f);
        DestroyCandy(secondCandy, gameController, 0.3f);
        return 0.2f;
    }
}

/// <summary>
/// Same sequence as the Mega pair, with the second candy's jelly fish variant set to Stripped.
/// </summary>
public class StripedJellyFishDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript firstCandy;
    private PlaneScript secondCandy;

    public StripedJellyFishDestroyEffect(PlaneScript candy1, PlaneScript candy2)
    {
        firstCandy = candy1;
        secondCandy = candy2;
    }

    public override float Play(GameControllerScript gameController)
    {
        firstCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        secondCandy.myEffect = PlaneScript.EffectTypeEnum.JellyFish;
        secondCandy.JellyFishEffectType = PlaneScript.JFEffectTypeEnum.Stripped;
        ScoreManager.GetScoreManager().BonusOnDestroy(firstCandy);
        ScoreManager.GetScoreManager().BonusOnDestroy(secondCandy);
        gameController.gameField.Hit(firstCandy.positionY, firstCandy.positionX, gameController, true, true, false);
        gameController.gameField.Hit(secondCandy.positionY, secondCandy.positionX, gameController, true, true, false);
        DestroyCandy(firstCandy, gameController, 0.3f);
        DestroyCandy(secondCandy, gameController, 0.3f);
        return 0.2f;
    }
}

/// <summary>
/// Same sequence with the Packed variant on the second candy, so the three pair classes differ only
/// in that value.
/// </summary>
public class PackedJellyFishDestroyEffect : AbstractDestroyEffect
{
    private PlaneScript firstCandy;
    private PlaneScript secondCandy;

    public PackedJellyFishDestroyEffect(PlaneScript candy1, PlaneScript candy2)
    {
        firstCandy = candy1;
        secondCandy = candy2;
    }

    public override float Play(GameControllerScript gameController)
    {
        firstCandy.myEffect = PlaneScript.EffectTypeEnum.Regular;
        secondCandy.myEffect = PlaneScript.EffectTypeEnum.JellyFish;
        secondCandy.JellyFishEffectType = PlaneScript.JFEffectTypeEnum.Packed;
        // Score is requested for both candies, the first under its Regular tag and the second as a
        // jelly fish.
        ScoreManager.GetScoreManager().BonusOnDestroy(firstCandy);
        ScoreManager.GetScoreManager().BonusOnDestroy(secondCandy);
        gameController.gameField.Hit(firstCandy.positionY, firstCandy.positionX, gameController, true, true, false);
        gameController.gameField.Hit(secondCandy.positionY, secondCandy.positionX, gameController, true, true, false);
        DestroyCandy(firstCandy, gameController, 0.3f);
        DestroyCandy(secondCandy, gameController, 0.3f);
        return 0.2f;
    }
}
