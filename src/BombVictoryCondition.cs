/*
 * Marks the level lost as soon as any bomb brick on the board shows a timer of zero or less. It
 * sets itself up as a restriction, so the manager only acts on its Loose result.
 */
using System;

/// <summary>
/// Victory condition based on bomb timers
/// </summary>
public class BombVictoryCondition : AbstractVictoryCondition
{
    public BombVictoryCondition() 
        : base()
    {
        isRestriction = true;
    }

    /// <summary>
    /// Bomb timer equals zero
    /// </summary>
    /// <returns></returns>
    protected override VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController)
    {

        // Scans every cell row by row, and the first bomb whose timer is 0 or below ends the scan
        // with Loose, so one expired bomb is enough.
        for (int i = 0; i < GameControllerScript.verticalSize; i++)
            for (int j = 0; j < GameControllerScript.horisontalSize; j++ )
            {
                if (GameControllerScript.GameBricks[i, j] != null && GameControllerScript.GameBricks[i, j].BrickSuperType == PlaneScript.BrickSuperTypeEnum.Bomb)
                {
                    // The remaining count is read back from the bomb's displayed text;
                    // Convert.ToInt32 turns null into 0, which counts as expired, and throws on
                    // text that is not an integer.
                    int bombtimer = Convert.ToInt32(GameControllerScript.GameBricks[i, j].bombTimerTextMesh.text);
                    if (bombtimer <= 0)
                    {
                        return VictoryConditionManager.VictoryState.Loose;
                    }
                }
            }

        // Reached when there are no bombs or every bomb is still above zero, e.g. timers 3 and 1.
        return VictoryConditionManager.VictoryState.NotReached;
    }

    public override string GetLooseConditionTooltip()
    {
        if (GetVictoryCondition(null) == VictoryConditionManager.VictoryState.Loose)
        { }
        // The text is the same whatever the board holds.
        return "Bomb exploded";
    }
}
