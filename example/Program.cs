using System;
using UnityEngine;

/// <summary>
/// Starts the game on a level (the first argument, default 1), prints the board, then plays the moves
/// typed one a line as "y x y2 x2" (swipe the candy at row y, column x onto its neighbour at y2, x2)
/// until the level is over or the input ends.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int level = args.Length > 0 ? int.Parse(args[0]) : 1;
        UnityEngine.Random.InitState(level);
        GameControllerScript controller = Scene.BuildGame(level);
        Console.WriteLine("Level " + level + ": " + VictoryConditionManager.GetVictoryConditionsTooltip().Replace("\n", " "));
        Console.Write(Scene.Board(controller));

        string line;
        while (!GameControllerScript.gameOver && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int[] cell = new int[4];
            if (words.Length != 4 || !Array.TrueForAll(words, w => int.TryParse(w, out _)))
            {
                Console.WriteLine("A move is four numbers: y x y2 x2");
                continue;
            }
            for (int i = 0; i < 4; i++)
            {
                cell[i] = int.Parse(words[i]);
            }
            if (!OnBoard(cell[0], cell[1]) || !OnBoard(cell[2], cell[3]))
            {
                Console.WriteLine("That cell is off the board");
                continue;
            }
            if (Math.Abs(cell[0] - cell[2]) + Math.Abs(cell[1] - cell[3]) != 1)
            {
                Console.WriteLine("The two cells are not neighbours");
                continue;
            }
            Scene.Swipe(cell[0], cell[1], cell[2], cell[3]);
            Console.Write(Scene.Board(controller));
            PrintStatus();
        }
    }

    private static bool OnBoard(int y, int x)
    {
        return y >= 0 && y < GameControllerScript.verticalSize && x >= 0 && x < GameControllerScript.horisontalSize;
    }

    private static void PrintStatus()
    {
        string state = GameControllerScript.gameOver ? GameControllerScript.gameState.ToString() : "playing";
        Console.WriteLine("score " + GameControllerScript.score + ", moves left " + (VictoryConditionManager.GetMovesLimit() - GameControllerScript.moves)
            + ", stars " + VictoryConditionManager.GetStars() + ", " + state);
        Console.WriteLine(VictoryConditionManager.GetLooseConditionsTooltip().Replace("\n", ", "));
    }
}
