/*
 * Restriction that loses the level once Time.time passes startTime plus maxTime. The clock only
 * runs after a ResetTimer call sets a nonzero start. Time is added or taken by shifting startTime
 * or maxTime, here or from the manager.
 */
using UnityEngine;

/// <summary>
/// Victory condition based on Time
/// </summary>
public class TimeVictoryCondition : AbstractVictoryCondition
{
    public float maxTime;  // max game time
    public float startTime;   // start of game time

    public TimeVictoryCondition(float time)
        : base()
    {
        maxTime = time;
        // 0 means not started: the check below never reports Loose while startTime is 0.
        startTime = 0.0f;
        isRestriction = true;
    }

    public void ResetTimer()
    {
        startTime = Time.time;
    }

    public void ResetTimer(float at_the_end)
    {
        // Places the start so that exactly at_the_end seconds remain: maxTime 60, Time.time 100
        // and at_the_end 5 give startTime 45 and a GetRemainingTime of 5.
        startTime = Time.time - maxTime + at_the_end;
    }

    /// <summary>
    /// Time ended condition
    /// </summary>
    /// <returns></returns>
    protected override VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController)
    {
        if (startTime != 0.0f && startTime + maxTime < Time.time)
        {
            // A loss also turns off the controller's time bonuses.
            gameController.canUseTimeBonuses = false;
            return VictoryConditionManager.VictoryState.Loose;
        }

        return VictoryConditionManager.VictoryState.Win;
    }

    public float GetRemainingTime()
    {
        // Goes negative once the time has run out.
        return maxTime - (Time.time - startTime);
    }

    public override string GetVictoryConditionTooltip()
    {
        string tooltip = maxTime + " seconds";
        return tooltip;
    }

    public override string GetLooseConditionTooltip()
    {
        return "time is up";
    }

    public void EndTheTime()
    {
        // Leaves zero seconds; Loose follows on the first check after Time.time moves past this
        // moment, because the test is strictly greater.
        this.startTime = Time.time - maxTime;
    }
}
