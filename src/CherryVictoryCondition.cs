/*
 * Goal that is met when the controller's collected count equals the target given at construction,
 * and that keeps the last count it read for the progress text.
 */
using UnityEngine;

/// <summary>
/// Victory condition based on cherry count
/// </summary>
public class CherryVictoryCondition : AbstractVictoryCondition
{
    public int cherryNeed;
    public int maxCherriesInField;
    public int lastCherry;

    /// <summary>
    /// maxCherries defaults to 1 and is only stored here; the manager exposes it through
    /// GetMaxCherriesInField.
    /// </summary>
    public CherryVictoryCondition(int cherryNeedCondition, int maxCherries = 1)
        : base()
    {
        cherryNeed = cherryNeedCondition;
        maxCherriesInField = maxCherries;
        lastCherry = 0;
    }

    /// <summary>
    /// Cherry count victory
    /// </summary>
    /// <returns></returns>
    protected override VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController)
    {
        lastCherry = gameController.cherrysHave;
        // Win needs an exact match: with cherryNeed 5, a count of 5 wins, while 4 or 6 both give
        // NotReached.
        if (cherryNeed == lastCherry)
        {
            return VictoryConditionManager.VictoryState.Win;
        }
        return VictoryConditionManager.VictoryState.NotReached;
    }

    public override string GetVictoryConditionTooltip()
    {
        string tooltip = "Collect " + cherryNeed + " diamonds";
        return tooltip;
    }

    public override string GetLooseConditionTooltip()
    {
        // Uses the count from the latest check, e.g. "Diamonds: 3/5"; before any check it shows 0.
        return "Diamonds: " + lastCherry.ToString() + "/" + cherryNeed.ToString();
    }
}
