/*
 * Holds the level's conditions in one static list and combines them into a single game state.
 * Restrictions such as moves, time and bombs can only lose the level, while goals such as score,
 * cherries and jellies must all be met to win. The list is filled after ClearVictoryConditions,
 * and each CheckVictoryCondition call refreshes the lastState of the conditions it evaluates,
 * which the UpdateLooseCondition methods then use to colour text meshes. Other static helpers find
 * conditions by type to adjust time or moves, report limits or build tooltips, and star thresholds
 * map the static score to a 0 to 3 rating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Victory condition manager. Calculates victory 
/// </summary>
public class VictoryConditionManager
{
    /// <summary>
    /// Shared by all static methods; it keeps its contents across levels until
    /// ClearVictoryConditions empties it.
    /// </summary>
    public static List<AbstractVictoryCondition> victoryConditions = new List<AbstractVictoryCondition>();   // for multiconditions
    /// <summary>
    /// EndWithBonuses is returned when a goal is still open but a cherry or jelly goal is met and
    /// no restriction has been lost.
    /// </summary>
    public enum VictoryState { Win, Loose, NotReached, EndWithBonuses};
    private static AbstractVictoryCondition lastLoose = null;  // Last condition made false
    public static int firstStar;
    public static int secondStar;
    public static int thirdStar;
    /// <summary>
    /// Enabled lets goals win at any time and allows EndWithBonuses; Limited lets goals win early
    /// but never gives EndWithBonuses; Disabled makes a win wait until a restriction has run out.
    /// </summary>
    public enum EarlyVictoryMode { Enabled, Disabled, Limited }
    /// <summary>
    /// Restored to Enabled by ClearVictoryConditions.
    /// </summary>
    private static EarlyVictoryMode earlyVictoryMode = EarlyVictoryMode.Enabled;

    /// <summary>
    /// Checks the victory conditions
    /// </summary>
    /// <returns></returns>
    public static VictoryState CheckVictoryCondition(GameControllerScript gameController)
    {

        // Example with a 20-move limit and a 1000-point goal: at move 20 with 800 points the
        // result is Loose, and with 1200 points it is Win. At move 10 with 1200 points it is Win,
        // unless the mode is Disabled, which returns NotReached.
        bool restrictionLost = false;
        bool goalUnmet = false;

        // check restrictions loose
        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            // Only restrictions are evaluated here, and the first Loose stops the loop, so
            // restrictions after it keep their previous lastState.
            if (condition.isRestriction)
            {
                if (condition.CheckVictoryCondition(gameController) == VictoryState.Loose)
                {
                    VictoryConditionManager.lastLoose = condition;
                    restrictionLost = true;
                    break;
                }
            }
        }
        // In Disabled mode goals are not checked at all until a restriction is lost, so on this
        // path their lastState is not refreshed.
        if (!restrictionLost)
        {
            if(earlyVictoryMode == EarlyVictoryMode.Disabled)
                return VictoryState.NotReached;
        }
        VictoryConditionManager.lastLoose = null;

        // check winning conditions states
        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            // Every goal is checked without stopping early, so each goal's lastState is refreshed
            // for the progress text.
            if (!condition.isRestriction)
            {

                if(condition.CheckVictoryCondition(gameController) != VictoryState.Win)
                {
                    goalUnmet = true;
                }
            }
        }

        // A lost restriction with any goal still open is a loss.
        if (goalUnmet && restrictionLost)
            return VictoryState.Loose;

        // All goals are met here, which also holds when the list has no goals. In Disabled mode
        // this line is only reached after a restriction was lost, so the win comes when the moves
        // or time run out.
        if(!goalUnmet && (restrictionLost || earlyVictoryMode != EarlyVictoryMode.Disabled))
            return VictoryState.Win;

        // Only Enabled mode can end with bonuses, and only while no restriction is lost, since
        // that case already returned Loose above.
        if(earlyVictoryMode == EarlyVictoryMode.Enabled)
            if (goalUnmet && isBonusesEndReached(gameController))
                return VictoryState.EndWithBonuses;

        return VictoryState.NotReached;
    }

    /// <summary>
    /// True when any cherry or jelly condition checks as Win. Each check here also updates that
    /// condition's lastState, and the loop stops at the first match.
    /// </summary>
    public static bool isBonusesEndReached(GameControllerScript gameController)
    {
        bool isGoalReached = false;
        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is CherryVictoryCondition && condition.CheckVictoryCondition(gameController) == VictoryState.Win)
            {
                isGoalReached = true;
                break;
            }
            if (condition is JellyVictoryCondition && condition.CheckVictoryCondition(gameController) == VictoryState.Win)
            {
                isGoalReached = true;
                break;
            }
        }

        return isGoalReached;
    }

    /// <summary>
    /// Adds seconds to every time condition's limit without moving its start, so the remaining time
    /// grows by the same amount.
    /// </summary>
    public static void addMaxTime(int time)
    {

        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is TimeVictoryCondition)
            {
                ((TimeVictoryCondition)condition).maxTime += time;
            }
        }
    }

    /// <summary>
    /// Moves each time condition's start forward by the given seconds but never past the current
    /// time, so the remaining time cannot exceed maxTime. With maxTime 60, start 10 and Time.time
    /// 50, adding 15 gives start 25 and 35 seconds left, while adding 45 clamps the start to 50 and
    /// leaves 60.
    /// </summary>
    public static void addTime(int time)
    {

        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is TimeVictoryCondition)
            {
                if(((TimeVictoryCondition)condition).startTime + time < Time.time)
                    ((TimeVictoryCondition)condition).startTime += time;
                else 
                    ((TimeVictoryCondition)condition).startTime = Time.time;

            }
        }
    }

    /// <summary>
    /// Applies TimeVictoryCondition.ResetTimer(float) to each time condition, leaving the given
    /// number of seconds.
    /// </summary>
    public static void ResetTimer(float time)
    {
        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is TimeVictoryCondition)
            {
                ((TimeVictoryCondition)condition).ResetTimer(time);
            }
        }
    }

    /// <summary>
    /// Starts each time condition's clock at the current Time.time.
    /// </summary>
    public static void ResetTimer()
    {
        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is TimeVictoryCondition)
            {
                ((TimeVictoryCondition)condition).ResetTimer();
            }
        }
    }

    /// <summary>
    /// Reads only the first time condition; -1 means the level has none, but a real remaining time
    /// can also be negative once it has expired.
    /// </summary>
    public static float GetRemainingTime()
    {
        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is TimeVictoryCondition)
            {
                return ((TimeVictoryCondition)condition).GetRemainingTime();
            }
        }
        return -1.0f;
    }

    /// <summary>
    /// Called on an instance, it sets every time condition to zero remaining seconds.
    /// </summary>
    public void EndTheTime()
    {
        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is TimeVictoryCondition)
            {
                ((TimeVictoryCondition)condition).EndTheTime();
            }
        }
    }

    /// <summary>
    /// Raises each moves condition's limit by 5.
    /// </summary>
    public static void addTurns(int time)
    {

        foreach (AbstractVictoryCondition condition in VictoryConditionManager.victoryConditions)
        {
            if (condition is MovesVictoryCondition)
            {
                ((MovesVictoryCondition)condition).maxMoves += 5;
            }
        }
    }

    /// <summary>
    /// Clear conditions manager list
    /// </summary>
    public static void ClearVictoryConditions()
    {
        // Call this before adding the next level's conditions, since AddVictoryCondition appends
        // to whatever the list still holds.
        victoryConditions.Clear();
        firstStar = 0;
        secondStar = 0;
        thirdStar = 0;

        VictoryConditionManager.earlyVictoryMode = EarlyVictoryMode.Enabled;
    }

    /// <summary>
    /// Add victory condition to list
    /// </summary>
    /// <param name="victoryCondition"></param>
    public static void AddVictoryCondition(AbstractVictoryCondition victoryCondition)
    {
        // There is no duplicate check; with two conditions of one type, the first-match helpers
        // such as GetCherryNeed read only the earlier one.
        victoryConditions.Add(victoryCondition);
    }

    /// <summary>
    /// Concat all conditions to one string
    /// </summary>
    /// <returns></returns>
    public static string GetVictoryConditionsTooltip()
    {
        string goals = string.Empty;
        string restrictions = string.Empty;
        string temp = string.Empty;
        // Conditions with an empty tooltip, such as bombs, are skipped; goals and restrictions
        // keep their list order.
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            temp = condition.GetVictoryConditionTooltip();
            if (temp != string.Empty)
            {
                if (!condition.isRestriction)
                {
                    if (goals == string.Empty)
                        goals = temp;
                    else
                        goals = goals + "\n" + temp;
                }
                else
                {
                    if (restrictions == string.Empty)
                        restrictions = temp;
                    else
                        restrictions = restrictions + " and " + temp;
                }
            }
        }

        // The restriction part is always appended after a line break and " in ", e.g. "Reach 1000
        // points" followed by " in 20 moves and 60 seconds" for a score goal with moves and time
        // limits; with no restrictions the text ends in " in ".
        goals = goals + "\n in " + restrictions;

        return goals;
    }

    /// <summary>
    /// Concat all conditions to one string
    /// </summary>
    /// <returns></returns>
    public static string GetLooseConditionsTooltip()
    {
        string goals = string.Empty;
        string tmp = string.Empty;
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            tmp = condition.GetLooseConditionTooltip();
            if (tmp != string.Empty)
            {
                // Only goals contribute, each on its own line, e.g. "Score: 800/1000" and
                // "Diamonds: 3/5"; restriction texts such as "moves ended" are left out.
                if (!condition.isRestriction)
                {
                    if (goals == string.Empty)
                        goals = tmp;
                    else
                        goals = goals + "\n" + tmp;
                }
            }
        }

        return goals;
    }

    /// <summary>
    /// Update loose state in textmesh
    /// </summary>
    /// <param name="text"></param>
    public static void UpdateLooseConditionScoresState(TextMesh text)
    {
        // There is no early return: with several score conditions the last one in the list sets
        // the text, and with none the mesh is left unchanged.
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is ScoresVictoryCondition)
            {
                text.text = condition.GetLooseConditionTooltip();
                // The colour follows lastState from the most recent check, so it reflects the
                // state only as of the last CheckVictoryCondition call.
                if (condition.lastState == VictoryConditionManager.VictoryState.Win)
                    text.color = Color.green;
                else
                    text.color = Color.red;
            }
        }
    }

    public static void UpdateLooseConditionOtherState(TextMesh text)
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            // Shows only the first jelly or cherry goal in the list, and blanks the text when
            // there is neither.
            if (condition is JellyVictoryCondition || condition is CherryVictoryCondition)
            {
                text.text = condition.GetLooseConditionTooltip();
                if (condition.lastState == VictoryConditionManager.VictoryState.Win)
                    text.color = Color.green;
                else
                    text.color = Color.red;
                return;
            }
        }
        text.text = string.Empty;
    }

    public static void UpdateLooseConditionBombState(TextMesh text)
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is BombVictoryCondition)
            {
                // The bomb text appears only after a check has returned Loose for the first bomb
                // condition; otherwise it is cleared.
                if (condition.lastState == VictoryConditionManager.VictoryState.Loose)
                {
                    text.text = condition.GetLooseConditionTooltip();
                    text.color = Color.red;
                }
                else
                {
                    text.text = string.Empty;
                }
                return;
            }
        }
        text.text = string.Empty;
    }

    public static void SetStarsCondidion(int first, int second, int third)
    {
        firstStar = first;
        secondStar = second;
        thirdStar = third;
    }

    public static int GetStars()
    {
        // Checked from the highest threshold down, so the thresholds are meant as first ≤ second ≤
        // third: with 1000, 2000 and 3000, a score of 2500 gets 2 and 500 gets 0. After
        // ClearVictoryConditions all three are 0, so any score of 0 or more gets 3.
        if (GameControllerScript.score >= thirdStar)
            return 3;
        if (GameControllerScript.score >= secondStar)
            return 2;
        if (GameControllerScript.score >= firstStar)
            return 1;

        return 0;
    }

    /// <summary>
    /// Target of the first cherry goal, or 0 when there is none.
    /// </summary>
    public static int GetCherryNeed()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is CherryVictoryCondition)
            {
                return ((CherryVictoryCondition)condition).cherryNeed;
            }
        }
        return 0;
    }

    /// <summary>
    /// First moves limit, including any raises from addTurns, or 0 when there is none.
    /// </summary>
    public static int GetMovesLimit()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is MovesVictoryCondition)
            {
                return ((MovesVictoryCondition)condition).maxMoves;
            }
        }
        return 0;
    }

    /// <summary>
    /// The mode holds until the next ClearVictoryConditions.
    /// </summary>
    public static void SetEarlyVictoryEnabled(EarlyVictoryMode mode)
    {
       
        earlyVictoryMode = mode;
    }

    public static bool HasJellyCondition()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is JellyVictoryCondition)
            {
                return true;
            }
        }
        return false;
    }

    public static bool HasBombCondition()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is BombVictoryCondition)
            {
                return true;
            }
        }
        return false;
    }

    public static bool TimeConditionAvailable()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is TimeVictoryCondition)
            {
                return true;
            }
        }
        return false;
    }

    public static bool BombConditionAvailable()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is BombVictoryCondition)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches CandyOrderVictoryCondition by type only; no other helper here reads it.
    /// </summary>
    public static bool HasCandieOrderCondition()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is CandyOrderVictoryCondition)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rescans the board with the same timer test as BombVictoryCondition instead of reading
    /// lastState, so it reflects the current board even without a fresh check.
    /// </summary>
    public static bool IsEndOfGameCausedByBombExplosion()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is BombVictoryCondition)
            {
                for (int i = 0; i < GameControllerScript.verticalSize; i++)
                    for (int j = 0; j < GameControllerScript.horisontalSize; j++)
                    {
                        if (GameControllerScript.GameBricks[i, j] != null && GameControllerScript.GameBricks[i, j].BrickSuperType == PlaneScript.BrickSuperTypeEnum.Bomb)
                        {
                            int bombtimer = Convert.ToInt32(GameControllerScript.GameBricks[i, j].bombTimerTextMesh.text);
                            if (bombtimer <= 0)
                            {
                                return true;
                            }
                        }
                    }
            }
        }
        return false;
    }

    public static int GetMaxCherriesInField()
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is CherryVictoryCondition)
            {
                return ((CherryVictoryCondition)condition).maxCherriesInField;
            }
        }
        // 1 matches the CherryVictoryCondition constructor's default for maxCherries.
        return 1;
    }

    /// <summary>
    /// Records the starting jelly total in each jelly condition; call this once the field is built
    /// and before the first progress text is shown.
    /// </summary>
    public static void SetJellyCount(GameControllerScript gameController)
    {
        foreach (AbstractVictoryCondition condition in victoryConditions)
        {
            if (condition is JellyVictoryCondition)
            {
                ((JellyVictoryCondition)condition).SetJellyCount(gameController);
            }
        }
    }
}
