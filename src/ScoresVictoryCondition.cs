/*
 * Goal met once the controller's static score reaches a fixed target, keeping the last score it
 * read for the progress text.
 */
using UnityEngine;

/// <summary>
/// Victory condition based on scores value
/// </summary>
public class ScoresVictoryCondition : AbstractVictoryCondition
{
    private int scoresToWin;
    private int lastScores;

    public ScoresVictoryCondition(int scores)
        : base()
    {
        scoresToWin = scores;
        lastScores = 0;
    }

    /// <summary>
    /// Check if scores more than maximum
    /// </summary>
    /// <returns></returns>
    protected override VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController)
    {
        lastScores = GameControllerScript.score;

        // Reaching the target exactly counts: with 1000 needed, a score of 1000 wins and any
        // higher score keeps it won.
        if (scoresToWin <= lastScores)
        {
            return VictoryConditionManager.VictoryState.Win;
        }
        return VictoryConditionManager.VictoryState.NotReached;
    }

    public override string GetVictoryConditionTooltip()
    {
        string tooltip = "Reach " + scoresToWin + " points";
        return tooltip;
    }

    public override string GetLooseConditionTooltip()
    {
        // Shows the score from the latest check, e.g. "Score: 800/1000"; before any check it reads
        // 0.
        return "Score: " + lastScores.ToString() + "/" + scoresToWin.ToString();
    }
}
