/*
 * Builds level 1 in a fresh, seeded scene and checks that every cell holds a brick on an Active
 * block, with no three equal bricks in a row or column.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void ShippedLevelStartsWithACandyInEveryCellAndNoLine()
    {
        TestSetup.NewScene();
        GameControllerScript controller = Scene.BuildGame(1);

        Assert.Equal(7, GameControllerScript.verticalSize);
        for (int y = 0; y < GameControllerScript.verticalSize; y++)
        {
            for (int x = 0; x < GameControllerScript.horisontalSize; x++)
            {
                Assert.NotNull(GameControllerScript.GameBricks[y, x]);
                Assert.Equal("Active", controller.gameField.fieldBlockScripts[y, x].type);
                // Each cell is tested as the right end of a triple, so every horizontal triple is
                // checked once while x - 2 stays in range.
                if (x >= 2)
                {
                    Assert.False(GameControllerScript.GameBricks[y, x].isSameType(GameControllerScript.GameBricks[y, x - 1]) && GameControllerScript.GameBricks[y, x].isSameType(GameControllerScript.GameBricks[y, x - 2]));
                }
                // The same check runs upward, with y - 2 kept inside the grid.
                if (y >= 2)
                {
                    Assert.False(GameControllerScript.GameBricks[y, x].isSameType(GameControllerScript.GameBricks[y - 1, x]) && GameControllerScript.GameBricks[y, x].isSameType(GameControllerScript.GameBricks[y - 2, x]));
                }
            }
        }
    }
}
