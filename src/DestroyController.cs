using System.Collections.Generic;

/// <summary>
/// The destroy effects waiting to be played; super effects are played before regular ones.
/// </summary>
public static class DestroyController
{
    private static Queue<AbstractDestroyEffect> superEffects = new Queue<AbstractDestroyEffect>();
    private static Queue<AbstractDestroyEffect> regularEffects = new Queue<AbstractDestroyEffect>();

    public static void AddRegularCandyDestroyEffect(AbstractDestroyEffect effect)
    {
        regularEffects.Enqueue(effect);
    }

    public static void AddSuperCandyDestroyEffect(AbstractDestroyEffect effect)
    {
        superEffects.Enqueue(effect);
    }

    /// <summary>
    /// The next effect to play, or null when none is waiting.
    /// </summary>
    public static AbstractDestroyEffect NextEffect()
    {
        if (superEffects.Count > 0)
        {
            return superEffects.Dequeue();
        }
        return regularEffects.Count > 0 ? regularEffects.Dequeue() : null;
    }

    public static void Clear()
    {
        superEffects.Clear();
        regularEffects.Clear();
    }

    /// <summary>
    /// The field's count of diamonds, bombs and coil candies goes down by this brick.
    /// </summary>
    public static void AdjustCountOfSpecialElementsOnTheField(PlaneScript brick, GameControllerScript gameController)
    {
        switch (brick.BrickSuperType)
        {
            case PlaneScript.BrickSuperTypeEnum.Cherry:
                gameController.cherriesOnField--;
                break;
            case PlaneScript.BrickSuperTypeEnum.Bomb:
                gameController.bombsOnField--;
                break;
            case PlaneScript.BrickSuperTypeEnum.CoilCandy:
                gameController.coilsOnField--;
                break;
        }
    }
}
