/*
 * Restriction that ends the level once the controller's static move counter reaches the limit,
 * which the manager can raise through addTurns.
 */
using UnityEngine;

/// <summary>
/// Victory condition based on moves
/// </summary>
public class MovesVictoryCondition : AbstractVictoryCondition
{
    public int maxMoves;

    public MovesVictoryCondition(int moves)
        : base()
    {
        maxMoves = moves;
        // Marked as a restriction, so the manager reads only its Loose result.
        isRestriction = true;
    }

    /// <summary>
    /// Check loose condition - end of moves
    /// </summary>
    /// <returns></returns>
    protected override VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController)
    {
        // With maxMoves 20, move 19 is still allowed and move 20 gives Loose.
        if (GameControllerScript.moves >= maxMoves)
        {
            return VictoryConditionManager.VictoryState.Loose;
        }

        // Win here only means the limit is not yet reached; for restrictions the manager acts only
        // on Loose.
        return VictoryConditionManager.VictoryState.Win;
    }

    public override string GetVictoryConditionTooltip()
    {
        string tooltip = maxMoves + " moves";
        return tooltip;
    }

    public override string GetLooseConditionTooltip()
    {
        return "moves ended";
    }
}
