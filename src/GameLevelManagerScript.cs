/*
 * Holds the level count, the key-level list and the number of the level being played, and turns a
 * level's text resource into game settings and a board grid. ReadLevel first resets what a level
 * file can set on VictoryConditionManager and on the given GameControllerScript. It then applies
 * each header line in file order until a "board" line. Every line after that is a board row, and
 * the rows are flipped so that the file's last line becomes row 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Knows the levels: how many there are, which are key levels, and reads a level file (the
/// README describes its format).
/// </summary>
public class GameLevelManagerScript
{
    /// <summary>
    /// The levels a player opens with keys from friends: the first level of every map but the first one.
    /// </summary>
    public static List<int> keyLevels = Enumerable.Range(1, GameDefines.MapElementCount - 1)
        .Select(map => map * (GameDefines.MaxLevel / GameDefines.MapElementCount) + 1).ToList();

    /// <summary>
    /// The level GameControllerScript plays.
    /// </summary>
    public static int currentLevel = 1;

    public static int MaxLevel()
    {
        return GameDefines.MaxLevel;
    }

    /// <summary>
    /// Reads Resources "Levels/&lt;number&gt;": sets the level's victory conditions, stars, colours,
    /// bomb and coil limits and starting candies, and returns its cells indexed [y, x] with row 0 at
    /// the bottom.
    /// </summary>
    public static string[,] ReadLevel(int number, GameControllerScript gameController)
    {
        // The result is null both when no resource has that path and when the resource is not a
        // TextAsset, and both cases throw below.
        TextAsset levelFile = Resources.Load("Levels/" + number) as TextAsset;
        if (levelFile == null)
        {
            throw new ArgumentException("No level file for level " + number);
        }

        // These resets stop a previous level's victory conditions, colours, limits and starting
        // candies from carrying over, since the keyword cases below only add to them or overwrite
        // them.
        VictoryConditionManager.ClearVictoryConditions();
        gameController.colours.Clear();
        gameController.maxBombsOnField = 0;
        gameController.maxCoilsOnField = 0;
        gameController.startingCandies.Clear();
        List<string[]> rows = new List<string[]>();
        bool board = false;
        // Trim also removes a trailing '\r', so files with CRLF line endings parse the same. Blank
        // lines and lines starting with '#' are skipped in both the header and the board.
        foreach (string line in levelFile.text.Split('\n').Select(l => l.Trim()).Where(l => l != string.Empty && !l.StartsWith("#")))
        {
            // Runs of spaces or tabs count as one separator, so board columns may be aligned
            // freely.
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Once "board" is seen, every later line is taken as a row, even one that starts with
            // a keyword.
            if (board)
            {
                rows.Add(words);
                continue;
            }
            // A keyword with too few arguments throws IndexOutOfRangeException when a missing word
            // is read.
            switch (words[0])
            {
                case "moves":
                    VictoryConditionManager.AddVictoryCondition(new MovesVictoryCondition(int.Parse(words[1])));
                    break;
                case "scores":
                    VictoryConditionManager.AddVictoryCondition(new ScoresVictoryCondition(int.Parse(words[1])));
                    break;
                case "jelly":
                    VictoryConditionManager.AddVictoryCondition(new JellyVictoryCondition());
                    break;
                case "cherries":
                    VictoryConditionManager.AddVictoryCondition(new CherryVictoryCondition(int.Parse(words[1]), int.Parse(words[2])));
                    break;
                case "time":
                    // Invariant culture makes "1.5" parse the same on any device locale; the
                    // int.Parse calls use the current culture.
                    VictoryConditionManager.AddVictoryCondition(new TimeVictoryCondition(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "bomb":
                    VictoryConditionManager.AddVictoryCondition(new BombVictoryCondition());
                    break;
                case "order":
                    List<CandyOrderVictoryCondition.CandyOrderElement> orders = new List<CandyOrderVictoryCondition.CandyOrderElement>();
                    // Words after the keyword are read as type/count pairs, so "order Striped 3
                    // Packed 2" gives two elements, and a trailing unpaired word is ignored.
                    // Enum.Parse throws on a name that is not in CandyOrderType.
                    for (int i = 1; i + 1 < words.Length; i += 2)
                    {
                        orders.Add(new CandyOrderVictoryCondition.CandyOrderElement((CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType)Enum.Parse(typeof(CandyOrderVictoryCondition.CandyOrderElement.CandyOrderType), words[i]), int.Parse(words[i + 1])));
                    }
                    VictoryConditionManager.AddVictoryCondition(new CandyOrderVictoryCondition(orders));
                    break;
                case "stars":
                    VictoryConditionManager.SetStarsCondidion(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]));
                    break;
                case "colours":
                    // "colours 4" adds brick types 1 to 4 in order, and "colours 0" adds none.
                    for (int i = 1; i <= int.Parse(words[1]); i++)
                    {
                        gameController.colours.Add(PlaneScript.getBrickTypeByInt(i));
                    }
                    break;
                case "bombs":
                    gameController.maxBombsOnField = int.Parse(words[1]);
                    gameController.bombTimer = int.Parse(words[2]);
                    break;
                case "coils":
                    gameController.maxCoilsOnField = int.Parse(words[1]);
                    break;
                case "candy":
                    // The numbers after the keyword get a 0 appended, so "candy 3 4" is stored as
                    // [3, 4, 0].
                    gameController.startingCandies.Add(words.Skip(1).Concat(new[] { "0" }).Select(int.Parse).ToArray());
                    break;
                case "board":
                    board = true;
                    break;
                default:
                    // Any keyword not handled above stops loading, and the exception message
                    // includes the line.
                    throw new FormatException("Unknown line in level " + number + ": " + line);
            }
        }

        // The width comes from the first row, so a shorter later row throws and a longer one is
        // cut off. A file with no board rows throws at rows[0].
        string[,] matrix = new string[rows.Count, rows[0].Length];
        for (int row = 0; row < rows.Count; row++)
        {
            for (int x = 0; x < rows[0].Length; x++)
            {
                // With 3 rows, file row 0 goes to matrix row 2 and file row 2 to matrix row 0.
                matrix[rows.Count - 1 - row, x] = rows[row][x];
            }
        }
        return matrix;
    }
}
