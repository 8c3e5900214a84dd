/*
 * Plays short match-three levels end to end. Each test starts a level from a rule text and a board
 * layout through TestSetup, then sets candy colours with Paint. It drives input frame by frame
 * through Scene or Engine, then checks GameControllerScript's static board, moves, score and game
 * state. Cells are addressed as GameBricks[y, x], with y = 0 the bottom row, while
 * GetBrickPositionStatic takes x first. Every test starts its own level first, because the board
 * and counters it reads are static.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Super = PlaneScript.BrickSuperTypeEnum;

public class PlayTests
{
    /// <summary>
    /// A 5x5 jelly board (top row spawns) whose colours make no line, for the tests to paint on.
    /// </summary>
    internal static GameControllerScript Start(string rules)
    {
        // The rule text passed in comes first and the shared colour count and 5x5 layout are
        // appended, so callers give only moves, goals and extra rules.
        GameControllerScript controller = TestSetup.StartLevel(rules + "\ncolours 6\nboard\n" +
            "jel|spp jel|spp jel|spp jel|spp jel|spp\njel jel jel jel jel\njel jel jel jel jel\njel jel jel jel jel\njel jel jel jel jel\n");
        // The painted pattern has no three of a colour in a row or column, so the board is still
        // before any swipe; tests repaint only the rows they need.
        Paint("BNYMG", "GRBNY", "YMGRB", "BNYMG", "GRBNY");
        return controller;
    }

    /// <summary>
    /// Colours by letter (G R B N Y M), top row first.
    /// </summary>
    internal static void Paint(params string[] rows)
    {
        // Rows are given top first, so with five rows row 0 lands on y = 4 and row 4 on y = 0; a
        // single row, as in Paint("RRBRY"), paints only the bottom row.
        for (int r = 0; r < rows.Length; r++)
        {
            for (int x = 0; x < rows[r].Length; x++)
            {
                // The letter's index in "GRBNYM" plus one is the type number: 'G' gives 1 and 'M'
                // gives 6. A letter not in the string gives 0. Only the brick's type changes, so a
                // special candy painted over keeps its super type.
                GameControllerScript.GameBricks[rows.Length - 1 - r, x].BrickType = PlaneScript.getBrickTypeByInt("GRBNYM".IndexOf(rows[r][x]) + 1);
            }
        }
    }

    /// <summary>
    /// Takes y before x to match GameBricks indexing and hands the swipe to Scene, which plays it
    /// until the board settles.
    /// </summary>
    private static void Swipe(int y, int x, int y2, int x2)
    {
        Scene.Swipe(y, x, y2, x2);
    }

    /// <summary>
    /// Runs the swipe only up to the frame the swap is resolved.
    /// </summary>
    private static void SwipeUntilResolved(int y, int x, int y2, int x2)
    {
        // Press on the first cell and release on the second one frame later, the same gesture a
        // swipe makes.
        Engine.MouseDown(GameControllerScript.GetBrickPositionStatic(x, y));
        Engine.Frame();
        Engine.MouseUp(GameControllerScript.GetBrickPositionStatic(x2, y2));
        // Stops at the first frame the swap has resolved into falling candies, so a special candy
        // it created can be read before the fall or refill moves anything; after 100 frames it
        // returns without failing.
        for (int i = 0; i < 100 && GameControllerScript.gameSubState != GameControllerScript.GameSubStateEnum.BrickIsMovingDown; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Jelly is read from the field's layer, not from the brick, so it stays readable after the
    /// candy on the cell is gone.
    /// </summary>
    private static bool HasJelly(GameControllerScript controller, int y, int x)
    {
        return controller.gameField.GameFieldElements[y, x].Layer.HasJelly();
    }

    [Fact]
    public void SwapMakingALineDestroysItRefillsAndCountsTheMove()
    {
        GameControllerScript controller = Start("moves 20\nscores 100000");
        // Only the bottom row changes: swapping B at x = 2 with R at x = 3 turns RRBRY into RRRBY,
        // a red line on x = 0 to 2.
        Paint("BNYMG", "GRBNY", "YMGRB", "BNYMG", "RRBRY");

        Swipe(0, 2, 0, 3);

        Assert.Equal(1, GameControllerScript.moves);
        // The lower bound is 3 * 20 + 3 * 1000 = 3060, one candy and one jelly for each line cell;
        // ">=" allows for anything scored before the board stops.
        Assert.True(GameControllerScript.score >= 3 * 20 + 3 * 1000);
        Assert.False(HasJelly(controller, 0, 0) || HasJelly(controller, 0, 1) || HasJelly(controller, 0, 2));
        // The blue moved into x = 3 was not part of the line, so that cell keeps its jelly.
        Assert.True(HasJelly(controller, 0, 3));
        foreach (PlaneScript brick in GameControllerScript.GameBricks)
        {
            Assert.NotNull(brick);
        }
    }

    [Fact]
    public void SwapMakingNothingGoesBackAndCostsNoMove()
    {
        Start("moves 20\nscores 100000");
        // The cells (2,2) and (2,3) hold G and R of "YMGRB"; swapping them makes no line, so the
        // same objects must come back to their cells.
        PlaneScript first = GameControllerScript.GameBricks[2, 2];
        PlaneScript second = GameControllerScript.GameBricks[2, 3];

        Swipe(2, 2, 2, 3);

        Assert.Same(first, GameControllerScript.GameBricks[2, 2]);
        Assert.Same(second, GameControllerScript.GameBricks[2, 3]);
        Assert.Equal(0, GameControllerScript.moves);
        Assert.Equal(0, GameControllerScript.score);
    }

    [Fact]
    public void LongerAndCrossingLinesLeaveSpecialCandies()
    {
        // Four in a row leave a striped candy on the swapped cell (kept from the swapped column-striped candy's effect), five a MegaCandy, two crossing lines a packed one.
        GameControllerScript controller = Start("moves 20\nscores 100000");
        // With the red striped candy put on (1,2), the swap moves it down to (0,2) and the bottom
        // row reads R R R R Y, four reds.
        Paint("BNYMG", "GRBNY", "YMGRB", "BNRMG", "RRBRY");
        GameControllerScript.GameBricks[1, 2].SilentDie();
        GameControllerScript.GameBricks[1, 2] = controller.CreateGameBrick(1, 2, 0, PlaneScript.BrickTypeEnum.RedBrick, Super.Striped, PlaneScript.BrickOrientationEnum.Vertical, 1);
        // Read while the candies start to fall, before the board settles: the four-line leaves a
        // horizontal striped candy where the swap ended.
        SwipeUntilResolved(1, 2, 0, 2);
        Assert.Equal(Super.Striped, GameControllerScript.GameBricks[0, 2].BrickSuperType);
        Assert.Equal(PlaneScript.BrickOrientationEnum.Horisontal, GameControllerScript.GameBricks[0, 2].BrickOrientation);
        PlaneScript made = GameControllerScript.GameBricks[0, 2];
        Engine.Frame();
        // The line scores its three plain candies; the swapped column-striped one scores in its own effect, with its jelly and the four candies it destroys.
        Assert.Equal(3 * 20 + 120 + 1000 + 4 * 20, GameControllerScript.score);
        // On the bottom row the new candy cannot fall, so after everything settles it must still
        // be the same object.
        Scene.RunUntilStill();
        Assert.Same(made, GameControllerScript.GameBricks[0, 2]);

        Start("moves 20\nscores 100000");
        // The bottom row RRBRR becomes RRRRR after the swap, five in a row, which must leave a
        // MegaCandy.
        Paint("BNYMG", "GRBNY", "YMGRB", "BNRMG", "RRBRR");
        SwipeUntilResolved(1, 2, 0, 2);
        Assert.Equal(Super.MegaCandy, GameControllerScript.GameBricks[0, 2].BrickSuperType);

        Start("moves 20\nscores 100000");
        // Swapping (0,3) R with (0,2) B gives R R R B Y on the bottom row and reds on (0,2), (1,2)
        // and (2,2), so two lines cross at (0,2) and leave a red packed candy.
        Paint("BNYMG", "GRBNY", "YMRRB", "BNRMG", "RRBRY");
        SwipeUntilResolved(0, 3, 0, 2);
        Assert.Equal(Super.Packed, GameControllerScript.GameBricks[0, 2].BrickSuperType);
        Assert.Equal(PlaneScript.BrickTypeEnum.RedBrick, GameControllerScript.GameBricks[0, 2].BrickType);
    }

    [Fact]
    public void CandiesSlideRoundAStoneIntoTheCellsUnderIt()
    {
        // A three-wide board with four rows; its second line puts a stn cell on y = 2, x = 1,
        // above the cells the test checks.
        TestSetup.StartLevel("moves 20\nscores 100000\ncolours 6\nboard\n" +
            "act|spp act|spp act|spp\nact stn act\nact act act\nact act act\n");
        // Two rows paint only y = 1 (GBR) and y = 0 (RRB).
        Paint("GBR", "RRB");

        // Swapping R at (1,2) with B at (0,2) makes RRR on the bottom row. Column x = 1 empties
        // under the stn cell and cannot be refilled straight from above.
        Swipe(1, 2, 0, 2);

        // Both cells under the stn cell must end up filled, so candies came in from the side
        // columns.
        Assert.NotNull(GameControllerScript.GameBricks[1, 1]);
        Assert.NotNull(GameControllerScript.GameBricks[0, 1]);
    }

    [Fact]
    public void ALineThroughAJellyfishSendsItToTheJellies()
    {
        // The candy rule puts a JellyFish on (0,0), as the next line checks. The layout has jelly
        // on (1,0) and (1,3).
        GameControllerScript controller = TestSetup.StartLevel("moves 20\nscores 100000\ncolours 6\ncandy 0 0 2 10\nboard\n" +
            "act|spp act|spp act|spp act|spp\njel act act jel\nact act act act\n");
        Assert.Equal(Super.JellyFish, GameControllerScript.GameBricks[0, 0].BrickSuperType);
        // Painting changes only the type, so (0,0) stays a JellyFish, now red. The swap of (0,2)
        // and (0,3) gives RRRB, a line through it.
        Paint("RRBR");

        Swipe(0, 2, 0, 3);

        // Its jelly is cleared once the line is matched, so both jelly cells must be empty.
        Assert.Equal(0, controller.gameField.JellyCount());
    }

    [Fact]
    public void SwappedSpecialsPlayTheirPairEffect()
    {
        // Each pair: the two pieces put on (2,1) and (2,2), and the cells its effect must clear.
        var pairs = new List<(Super, Super, System.Func<int, int, PlaneScript.BrickTypeEnum, bool>)>
        {
            (Super.Striped, Super.Packed, (y, x, c) => (y >= 1 && y <= 3) || x <= 2),
            (Super.Packed, Super.Packed, (y, x, c) => true),
            (Super.MegaCandy, Super.MegaCandy, (y, x, c) => true),
            (Super.MegaCandy, Super.Regular, (y, x, c) => c == PlaneScript.BrickTypeEnum.GreenBrick),
            (Super.MegaCandy, Super.Packed, (y, x, c) => c == PlaneScript.BrickTypeEnum.GreenBrick),
            (Super.MegaCandy, Super.Striped, (y, x, c) => c == PlaneScript.BrickTypeEnum.GreenBrick && !(y == 2 && x == 2)),
            (Super.JellyFish, Super.MegaCandy, (y, x, c) => y == 2 && (x == 1 || x == 2)),
            (Super.JellyFish, Super.Striped, (y, x, c) => y == 2 && (x == 1 || x == 2)),
            (Super.JellyFish, Super.Packed, (y, x, c) => y == 2 && (x == 1 || x == 2)),
        };
        foreach (var pair in pairs)
        {
            // Each pair gets a fresh level, so one pair's leftovers cannot change the next.
            GameControllerScript controller = Start("moves 20\nscores 1000000");
            PlaneScript.BrickTypeEnum[,] colours = new PlaneScript.BrickTypeEnum[5, 5];
            foreach (int x in new[] { 1, 2 })
            {
                Super super = x == 1 ? pair.Item1 : pair.Item2;
                // A MegaCandy gets the MegaCandyBrick type and every other piece is green, so the
                // green rules in Item3 cover the other green candies on the board.
                PlaneScript.BrickTypeEnum colour = super == Super.MegaCandy ? PlaneScript.BrickTypeEnum.MegaCandyBrick : PlaneScript.BrickTypeEnum.GreenBrick;
                GameControllerScript.GameBricks[2, x].SilentDie();
                GameControllerScript.GameBricks[2, x] = controller.CreateGameBrick(2, x, 0, colour, super, PlaneScript.BrickOrientationEnum.Horisontal, 1);
            }
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 5; x++)
                {
                    // Colours are read after both pieces are placed and before the swipe, the
                    // state the MegaCandy effects choose their targets from.
                    colours[y, x] = GameControllerScript.GameBricks[y, x].BrickType;
                }
            }

            Swipe(2, 1, 2, 2);

            // Exactly one move shows the swap was taken as a play and not sent back.
            Assert.True(GameControllerScript.moves == 1, pair.Item1 + "+" + pair.Item2 + " made no move");
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 5; x++)
                {
                    // Cells Item3 leaves out are not checked: jelly there may stay or go.
                    Assert.False(pair.Item3(y, x, colours[y, x]) && HasJelly(controller, y, x), pair.Item1 + "+" + pair.Item2 + " left jelly at " + y + "," + x);
                }
            }
        }
    }

    [Fact]
    public void SpawnPointsRefillTheirColumnUnlessBlocked()
    {
        // A four-wide board with spawn marks on columns 0, 1 and 3 of its top row; column 3 also
        // carries spb, and column 2 has none.
        TestSetup.StartLevel("moves 20\nscores 100000\ncolours 6\nboard\n" +
            "act|spp act|spp act act|spp|spb\nact act act act\nact act act act\n");
        // Rows land on y = 2 (GRBN), y = 1 (YMGR) and y = 0 (BRRY).
        Paint("GRBN", "YMGR", "BRRY");

        // Swapping R at (1,3) with Y at (0,3) gives B R R R on the bottom row, emptying x = 1 to 3
        // there.
        Swipe(1, 3, 0, 3);

        Assert.Equal(1, GameControllerScript.moves);
        Assert.NotNull(GameControllerScript.GameBricks[2, 1]);
        // Column 2 has no spawn mark, so after its candies fall its top cell stays empty.
        Assert.Null(GameControllerScript.GameBricks[2, 2]);
        // Column 3's top cell has a spawn mark but also spb, and it stays empty as well.
        Assert.Null(GameControllerScript.GameBricks[2, 3]);
        // The bottom cell of column 3 is refilled by the candy falling from above it.
        Assert.NotNull(GameControllerScript.GameBricks[0, 3]);
    }

    [Fact]
    public void CannonDiamondsAreCollectedOnTheTrapUntilTheGoalIsMet()
    {
        // The rule "cherries 2 1" and the cand and dmt marks are read by the level loader; the
        // checks expect two collected, none left on the field, and a win.
        GameControllerScript controller = TestSetup.StartLevel("moves 20\ncherries 2 1\ncolours 6\nboard\n" +
            "act|spp act|spp|cand act|spp\nact act act\nact act|dmt act\n");
        // Rows land on y = 2 (GRB), y = 1 (BRY) and y = 0 (RBG).
        Paint("GRB", "BRY", "RBG");

        // Swapping R at (0,0) with B at (0,1) puts reds on (0,1), (1,1) and (2,1), a column line
        // under the cand cell.
        Swipe(0, 0, 0, 1);

        Assert.Equal(2, controller.cherrysHave);
        Assert.Equal(0, controller.cherriesOnField);
        Assert.Equal(Super.Regular, GameControllerScript.GameBricks[2, 1].BrickSuperType);
        Assert.Equal(GameControllerScript.GameStateEnum.Win, GameControllerScript.gameState);
    }

    [Fact]
    public void BombsCountDownEachMoveAndLoseAtZero()
    {
        // The bomb candy replaces (4,4) on the top row, away from the bottom row where the lines
        // are made.
        GameControllerScript controller = Start("moves 20\nscores 100000\nbomb\nbombs 1 2");
        GameControllerScript.GameBricks[4, 4].SilentDie();
        PlaneScript bomb = controller.CreateGameBrick(4, 4, 0, PlaneScript.BrickTypeEnum.GreenBrick, Super.Bomb, PlaneScript.BrickOrientationEnum.Horisontal, 1);
        GameControllerScript.GameBricks[4, 4] = bomb;

        // The bottom row is painted RRBRY so the swipe makes a line; the bomb on (4,4) is painted
        // green.
        Paint("BNYMG", "GRBNY", "YMGRB", "BNYMG", "RRBRY");
        Swipe(0, 2, 0, 3);
        Assert.Equal("1", bomb.bombTimerTextMesh.text);
        Assert.False(GameControllerScript.gameOver);

        // The first move's refill changed the board, so the same line is painted again before the
        // second move.
        Paint("BNYMG", "GRBNY", "YMGRB", "BNYMG", "RRBRY");
        Swipe(0, 2, 0, 3);
        Assert.Equal("0", bomb.bombTimerTextMesh.text);
        // The counter shown on the bomb drops by one each move; at "0" the level is lost.
        Assert.Equal(GameControllerScript.GameStateEnum.Loose, GameControllerScript.gameState);
    }

    [Fact]
    public void LevelEndsByItsGoalsAndMoves()
    {
        // A met candy order wins; a met score wins on the last move; an unmet score loses when the moves run out.
        foreach (string rules in new[] { "moves 20\norder Red 3", "moves 1\nscores 50", "moves 1\nscores 100000" })
        {
            // Start rebuilds the level, so each rule set plays on a fresh board with the same
            // one-line move.
            Start(rules);
            Paint("BNYMG", "GRBNY", "YMGRB", "BNYMG", "RRBRY");
            Swipe(0, 2, 0, 3);
            Assert.True(GameControllerScript.gameOver, rules);
            // The one rule set with the 100000 score goal must lose after its only move; the other
            // two must win.
            Assert.Equal(rules.Contains("100000") ? GameControllerScript.GameStateEnum.Loose : GameControllerScript.GameStateEnum.Win, GameControllerScript.gameState);
        }
    }

    [Fact]
    public void EndOfMoveMovesTornadosAndSpreadsChocolate()
    {
        // The layout puts the tft cell at (1,3) and an sts|chs cell at (1,4), beside it.
        TestSetup.StartLevel("moves 20\nscores 100000\ncolours 6\nboard\n" +
            "act|spp act|spp act|spp act|spp act|spp\nact act act act act\nact act act act act\nact act act tft sts|chs\nact act act act act\n");
        // Only the bottom row is painted so the swipe's RRRBY line is on y = 0.
        Paint("RRBRY");
        ToffeeTornado tornado = Assert.Single(GameControllerScript.ToffeeTornados);

        Swipe(0, 2, 0, 3);

        // Two cracks after one move, and the tornado no longer on (1,3), show it has moved.
        Assert.Equal(2, GameControllerScript.ToffeTornadoCracks.Count);
        Assert.False(tornado.positionY == 1 && tornado.positionX == 3);
        Assert.Null(GameControllerScript.GameBricks[tornado.positionY, tornado.positionX]);
        // Chocolate must have spread to the cell above or below (1,4).
        Assert.Contains(Super.Chocolate, new[] { GameControllerScript.GameBricks[2, 4].BrickSuperType, GameControllerScript.GameBricks[0, 4].BrickSuperType });
    }

    [Fact]
    public void ATornadoClearedOnItsWayDoesNotLand()
    {
        GameControllerScript controller = TestSetup.StartLevel("moves 20\nscores 100000\ncolours 6\nboard\n" +
            "act|spp act|spp act|spp\nact act act\nact tft act\n");
        ToffeeTornado tornado = Assert.Single(GameControllerScript.ToffeeTornados);
        // MoveEnd chooses where the tornado goes, so the candy that is there can be taken before
        // anything hits it.
        tornado.MoveEnd(controller);
        PlaneScript candy = GameControllerScript.GameBricks[tornado.positionY, tornado.positionX];
        Engine.Frame();

        // Clearing the tornado before it lands must leave the target cell's candy where it was.
        tornado.Clear();
        Engine.Frames(50);

        Assert.Same(candy, GameControllerScript.GameBricks[tornado.positionY, tornado.positionX]);
    }

    [Fact]
    public void AStripedRayThroughTheTornadoRemovesIt()
    {
        GameControllerScript controller = TestSetup.StartLevel("moves 20\nscores 100000\ncolours 6\nboard\n" +
            "act|spp act|spp act|spp act|spp act|spp\nact act act act act\nact act act act act\nact act act act tft\n");
        // The tft cell is at (0,4), the right end of the bottom row; only x = 0 to 3 are painted.
        Paint("RRBR");
        GameControllerScript.GameBricks[0, 0].SilentDie();
        // The horizontal striped red on (0,0) joins the line, so its ray runs along y = 0 to the
        // tft cell.
        GameControllerScript.GameBricks[0, 0] = controller.CreateGameBrick(0, 0, 0, PlaneScript.BrickTypeEnum.RedBrick, Super.Striped, PlaneScript.BrickOrientationEnum.Horisontal, 1);

        // Swapping B at (0,2) with R at (0,3) gives the line R R R on x = 0 to 2.
        Swipe(0, 2, 0, 3);

        // The ray removes the tornado; the single crack is what it leaves.
        Assert.Empty(GameControllerScript.ToffeeTornados);
        Assert.Single(GameControllerScript.ToffeTornadoCracks);
    }
}
