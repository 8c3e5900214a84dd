/// <summary>
/// Abstract Victory Condition, define methods and fields
/// </summary>
public abstract class AbstractVictoryCondition
{
    /// <summary>
    /// True for conditions that can only end the level as lost, such as moves, time and bombs.
    /// False for goals, which must all reach Win.
    /// </summary>
    public bool isRestriction = false;   // is this rule means loose or win
    /// <summary>
    /// Result of the latest check, read by the status texts. It stays NotReached until the first
    /// check.
    /// </summary>
    public VictoryConditionManager.VictoryState lastState = VictoryConditionManager.VictoryState.NotReached;

    protected abstract VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController);

    protected AbstractVictoryCondition() { }

    /// <summary>
    /// Check and get victory state
    /// </summary>
    /// <param name="gameController"></param>
    /// <returns></returns>
    public VictoryConditionManager.VictoryState CheckVictoryCondition(GameControllerScript gameController)
    {
        // Caching the result here keeps lastState in step with each check made through this
        // method.
        lastState = GetVictoryCondition(gameController);
        return this.lastState;
    }

    /// <summary>
    /// Get current victory condition
    /// </summary>
    /// <returns></returns>
    public virtual string GetVictoryConditionTooltip()
    {
        return string.Empty;
    }

    /// <summary>
    /// Get current loose condition
    /// </summary>
    /// <returns></returns>
    public virtual string GetLooseConditionTooltip()
    {
        return string.Empty;
    }
}
