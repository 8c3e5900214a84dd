/*
 * Starts small levels from text through TestSetup and checks the grid of cells, the candies in
 * GameControllerScript.GameBricks and the block scripts that result, then calls Hit, JellyFishHit
 * and RemoveLayer on GameField to check how layers peel. The level text has a header, then one
 * line per board row with the top row first; a cell's codes are joined by '|' with the outer layer
 * first and abilities after. The first grid index counts rows from the bottom and the second
 * counts columns from the left, so in a five-row board cells[3,0] is the first cell of the second
 * board line. The last test runs frames with Scene.RunUntilStill until the board settles.
 */
using UnityEngine;
using Xunit;
using Layer = GameFieldElement.AbstractLayer.LayerType;
using Ability = GameFieldElement.AbstractSpecialAbility.SpecialAbilityType;

public class BoardTests
{
    /// <summary>
    /// The four cake codes cul, cur, cdl and cdr make one 2x2 cake at [2,1], [2,2], [1,1] and
    /// [1,2]. tlp4:2 at [0,0] points at the tac acceptor at [4,2].
    /// </summary>
    private const string Cells =
        "moves 10\nscores 100\ncolours 6\nboard\n" +
        "act|spp  act|spp|canb  act|spp|tac  act|spp  act|spp\n" +
        "jel      djl           prs|jel      zf3      mrm\n" +
        "act      cul           cur          act      act\n" +
        "act      cdl           cdr          act      act\n" +
        "act|tlp4:2 stn         act          act      pas\n";

    [Fact]
    public void LevelTextBuildsLayerChainsAbilitiesAndBorders()
    {
        GameControllerScript controller = TestSetup.StartLevel(Cells);
        GameFieldElement[,] cells = controller.gameField.GameFieldElements;

        Assert.Equal(Layer.Jelly, cells[3, 0].Layer.ElementType);
        Assert.Equal(Layer.DoubleJelly, cells[3, 1].Layer.ElementType);
        Assert.Equal(Layer.Prison, cells[3, 2].Layer.ElementType);
        Assert.Equal(Layer.Jelly, cells[3, 2].Layer.Child.ElementType);
        Assert.Null(cells[3, 2].Layer.Child.Child);
        Assert.Equal(Layer.ThreeLayerZefir, cells[3, 3].Layer.ElementType);
        Assert.Equal(Layer.CakeBombUpperLeft, cells[2, 1].Layer.ElementType);
        Assert.Equal(Layer.CakeBombDownRight, cells[1, 2].Layer.ElementType);
        // The block script's type names the outer layer, Prison, not the jelly under it.
        Assert.Equal("Prison", controller.gameField.fieldBlockScripts[3, 2].type);

        Assert.True(cells[4, 1].IsSpawnPoint());
        Assert.Equal(AbstractCandyCannon.CandyCannonSubType.BombCandyCannon, Assert.IsType<AbstractCandyCannon>(cells[4, 1].SpecialAbilities[0]).SubType);
        Assert.True(cells[4, 2].HasTeleportAcceptor());
        Assert.True(cells[0, 0].HasTeleport());
        // In "tlp4:2" the first number is Y, the row, and the second is X, the column.
        Assert.Equal(4, cells[0, 0].GetTeleportCoordinates().Y);
        Assert.Equal(2, cells[0, 0].GetTeleportCoordinates().X);
        Assert.Single(GameControllerScript.Teleporters);
        Assert.Equal(Ability.SpawnPoint, cells[4, 4].SpecialAbilities[0].specialAbilityType);

        // Candies stand where a candy may: also in the prison, not on stone, zefir, cake or hole.
        Assert.NotNull(GameControllerScript.GameBricks[3, 2]);
        Assert.Null(GameControllerScript.GameBricks[0, 1]);
        Assert.Null(GameControllerScript.GameBricks[3, 3]);
        Assert.Null(GameControllerScript.GameBricks[2, 1]);
        Assert.Null(GameControllerScript.GameBricks[0, 4]);

        // Border mask: +1 above, +2 right, +4 below, +8 left; stone and holes have no border.
        Assert.Equal(1 + 2 + 8, controller.gameField.fieldBlockScripts[0, 1].firstLayerIndex);
        Assert.Equal(1 + 8, controller.gameField.fieldBlockScripts[0, 3].firstLayerIndex);
        Assert.Equal(2 + 4, controller.gameField.fieldBlockScripts[4, 0].firstLayerIndex);
    }

    [Fact]
    public void HitsPeelTheOuterLayer()
    {
        GameControllerScript controller = TestSetup.StartLevel(Cells);
        GameField field = controller.gameField;

        field.Hit(3, 0, controller, true, true, false);
        Assert.Equal(Layer.Active, field.GameFieldElements[3, 0].Layer.ElementType);
        Assert.Equal(1000, GameControllerScript.score);

        // Double jelly loses one level and becomes plain jelly.
        field.Hit(3, 1, controller, true, true, false);
        Assert.Equal(Layer.Jelly, field.GameFieldElements[3, 1].Layer.ElementType);

        // The prison is removed and the jelly it held becomes the top layer.
        field.Hit(3, 2, controller, true, true, false);
        Assert.Equal(Layer.Jelly, field.GameFieldElements[3, 2].Layer.ElementType);

        field.Hit(3, 3, controller, true, true, false);
        Assert.Equal(Layer.TwoLayerZefir, field.GameFieldElements[3, 3].Layer.ElementType);

        // A hit on a plain cell with a candy peels the marmalade next to it.
        field.Hit(2, 4, controller, true, true, false);
        Assert.Equal(Layer.Active, field.GameFieldElements[3, 4].Layer.ElementType);

        // Each quarter takes two hits; the fourth eaten quarter takes the cake away.
        field.Hit(2, 1, controller, true, true, false);
        Assert.Equal(Layer.CakeBombUpperLeftAfterHitY, field.GameFieldElements[2, 1].Layer.ElementType);
        field.Hit(2, 1, controller, true, false, false);
        Assert.Equal(Layer.CakeBombUpperLeftAfterTwoHits, field.GameFieldElements[2, 1].Layer.ElementType);
        // The upper-left quarter has already taken its two hits, so each of the other three
        // quarters gets two more here.
        foreach (int[] quarter in new[] { new[] { 2, 2 }, new[] { 1, 1 }, new[] { 1, 2 } })
        {
            field.Hit(quarter[0], quarter[1], controller, true, false, false);
            field.Hit(quarter[0], quarter[1], controller, true, false, false);
        }
        // Both the first quarter hit and the last one now read Active. The block script of [1,1]
        // is reset as well, so the whole cake is gone.
        Assert.Equal(Layer.Active, field.GameFieldElements[2, 1].Layer.ElementType);
        Assert.Equal(Layer.Active, field.GameFieldElements[1, 2].Layer.ElementType);
        Assert.Equal("Active", field.fieldBlockScripts[1, 1].type);
    }

    [Fact]
    public void JellyfishHitAndLayerRemovalReachTheLayerUnderTheTop()
    {
        GameControllerScript controller = TestSetup.StartLevel(
            "moves 10\nscores 100\ncolours 6\nboard\n" +
            "act|spp  act|spp  act|spp\n" +
            "jel|zef  jel|cul  prs|jel\n" +
            "act      act      act\n");
        GameField field = controller.gameField;
        GameFieldElement[,] cells = field.GameFieldElements;

        // The jelly is cleared and the zefir under it goes, not the outer layer.
        field.JellyFishHit(1, 0, controller);
        Assert.Equal(Layer.Active, cells[1, 0].Layer.ElementType);
        Assert.Equal(Layer.Active, cells[1, 0].Layer.Child.ElementType);

        // The cake quarter under the jelly takes the hit.
        field.JellyFishHit(1, 1, controller);
        Assert.Equal(Layer.Active, cells[1, 1].Layer.ElementType);
        Assert.Equal(Layer.CakeBombUpperLeftAfterHitX, cells[1, 1].Layer.Child.ElementType);

        // The jelly inside the prison is removed even though it is not the top layer. The prison
        // stays, with nothing under it.
        field.RemoveLayer(1, 2, Layer.Jelly);
        Assert.Equal(Layer.Prison, cells[1, 2].Layer.ElementType);
        Assert.Null(cells[1, 2].Layer.Child);
    }

    [Fact]
    public void CandyOnATeleportMovesToItsDestination()
    {
        GameControllerScript controller = TestSetup.StartLevel(
            "moves 10\nscores 100\ncolours 6\nboard\n" +
            "act|spp    act|spp  act|tac\n" +
            "act        act      act\n" +
            "act|tlp2:2 act      stn\n");
        // The candy is kept before the run so that its identity can be compared afterwards.
        PlaneScript traveller = GameControllerScript.GameBricks[0, 0];

        // Column 2 has no spawn point, only the acceptor at its top, so the emptied [2,2] can be
        // refilled only through the teleport at [0,0].
        controller.addCandyToDestroyQueue(GameControllerScript.GameBricks[2, 2], null);
        Scene.RunUntilStill();

        // The candy from [0,0] went through the teleport. [0,0] was then refilled with a new candy
        // that fell from the spawn point in column 0.
        Assert.Same(traveller, GameControllerScript.GameBricks[2, 2]);
        Assert.NotNull(GameControllerScript.GameBricks[0, 0]);
        Assert.NotSame(traveller, GameControllerScript.GameBricks[0, 0]);
    }
}
