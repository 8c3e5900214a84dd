/*
 * Goal met when the field holds no jellies. It records the jelly total once through SetJellyCount
 * and rereads the live count on every check to report progress.
 */
using UnityEngine;

/// <summary>
/// Victory condition based on jelly count on field
/// </summary>
public class JellyVictoryCondition : AbstractVictoryCondition
{
    private int jellyCountOnLevel;
    private int lastJellyCount;

    public JellyVictoryCondition()
        : base()
    {

    }

    /// <summary>
    /// Call after the field is filled: the tooltip uses this stored total as its denominator, and
    /// it stays 0 until then.
    /// </summary>
    public void SetJellyCount(GameControllerScript gameController)
    {
        jellyCountOnLevel = gameController.gameField.JellyCount();
    }

    /// <summary>
    /// Jelly victory
    /// </summary>
    /// <returns></returns>
    protected override VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController)
    {
        lastJellyCount = gameController.gameField.JellyCount();
        // Any remaining jelly keeps the goal open, so it is Win only at exactly zero.
        if (lastJellyCount != 0)
        {
            return VictoryConditionManager.VictoryState.NotReached;
        }
        return VictoryConditionManager.VictoryState.Win;
    }

    public override string GetVictoryConditionTooltip()
    {
        string tooltip = "Destroy all jellies";
        return tooltip;
    }

    public override string GetLooseConditionTooltip()
    {
        // Cleared jellies are the total minus those remaining: starting with 10 and 4 left gives
        // "Jellies: 6/10".
        return "Jellies: " + (jellyCountOnLevel - lastJellyCount).ToString() + "/" + jellyCountOnLevel.ToString();
    }
}
