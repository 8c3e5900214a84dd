using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MapTests : IDisposable
{
    private static List<ButtonPress> raised;

    /// <summary>
    /// Other areas' tests expect the levels as the game starts them.
    /// </summary>
    public void Dispose()
    {
        ResetLevels();
    }

    /// <summary>
    /// Clears LevelsController's private static instance by reflection, so the next use builds fresh
    /// levels (only level 1 open).
    /// </summary>
    private static void ResetLevels()
    {
        typeof(LevelsController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// A new map on fresh levels.
    /// </summary>
    private static ScrollController NewMap()
    {
        ResetLevels();
        TestSetup.NewScene();
        return MapScene.Build();
    }

    /// <summary>
    /// The ButtonPress events raised from now on.
    /// </summary>
    private static List<ButtonPress> Listen()
    {
        if (raised == null)
        {
            raised = new List<ButtonPress>();
            Events.instance.AddListener<ButtonPress>(raised.Add);
        }
        raised.Clear();
        return raised;
    }

    [Fact]
    public void FirstMapsShowLevelOneOpenWithItsArrowAndTheOthersLocked()
    {
        ScrollController scroll = NewMap();

        LevelView first = MapScene.View(scroll, 0, 0);
        Assert.Equal("1", MapScene.Text(first));
        Assert.True(MapScene.Shown(first, "Arrow"));
        Assert.True(MapScene.LevelButton(first).Active);
        for (int i = 1; i < 15; i++)
        {
            LevelView locked = MapScene.View(scroll, 0, i);
            Assert.Equal((i + 1).ToString(), MapScene.Text(locked));
            Assert.False(MapScene.LevelButton(locked).Active);
            Assert.False(MapScene.Shown(locked, "Arrow"));
            Assert.False(MapScene.Shown(locked, "Stars"));
        }
        // A map of 15 levels hides the views it does not need.
        Assert.False(MapScene.View(scroll, 0, 15).gameObject.activeSelf);

        Transform second = MapScene.Piece(scroll, 1);
        Assert.Equal("MapBackground2", MapScene.SpriteName(second, "Background"));
        Assert.Equal("16", MapScene.Text(MapScene.View(scroll, 1, 0)));
        Assert.False(MapScene.LevelButton(MapScene.View(scroll, 1, 0)).Active);
        // Pictures show only on a map whose first level is open; no quest arrow yet.
        Assert.True(MapScene.Shown(MapScene.Piece(scroll, 0), "Pictures/Picture0"));
        Assert.False(MapScene.Shown(second, "Pictures/Picture0"));
        Assert.False(MapScene.Shown(MapScene.Piece(scroll, 0), "MapTransitionButton/Arrow"));
        // The top piece keeps its map's first sprite; only renderer 1 takes the top border.
        Assert.Equal(-45f, second.Find("Sprites/Sprite0").localPosition.y);
        Assert.Equal(78.5f, second.Find("Sprites/Sprite1").localPosition.y);
    }

    [Fact]
    public void CompletingLevelOneWithTwoStarsOpensLevelTwoAndShowsTheStars()
    {
        ScrollController scroll = NewMap();

        LevelsController.Instance.GetLevel(0).Stars = 2;

        LevelView first = MapScene.View(scroll, 0, 0);
        LevelView second = MapScene.View(scroll, 0, 1);
        Assert.True(MapScene.Shown(first, "Stars"));
        Assert.Equal("StarTwo", MapScene.SpriteName(first, "Stars"));
        Assert.False(MapScene.Shown(first, "Arrow"));
        Assert.True(MapScene.LevelButton(second).Active);
        Assert.True(MapScene.Shown(second, "Arrow"));
        Assert.False(MapScene.LevelButton(MapScene.View(scroll, 0, 2)).Active);
    }

    [Fact]
    public void TapOnAnOpenLevelRaisesLevelButtonAndALockedOneNothing()
    {
        ScrollController scroll = NewMap();
        List<ButtonPress> raised = Listen();

        MapScene.Tap(MapScene.View(scroll, 0, 1).transform.position);
        MapScene.Tap(MapScene.View(scroll, 1, 0).transform.position);
        // A drag that ends away from the press is no tap.
        MapScene.Tap(MapScene.View(scroll, 0, 0).transform.position, 25f);
        Assert.Empty(raised);

        MapScene.Tap(MapScene.View(scroll, 0, 0).transform.position);
        ButtonPress press = Assert.Single(raised);
        Assert.Equal("level_btn", press.buttonName);
        Assert.Equal(1, press.levelNum);
        // The tap leaves the level's colour on its button.
        Assert.Equal("MapBlue", MapScene.LevelButton(MapScene.View(scroll, 0, 0)).MyRenderer.sprite.name);
    }

    [Fact]
    public void TopArrowShiftsTheMapByOneAndTheBottomArrowBack()
    {
        ScrollController scroll = NewMap();
        Assert.False(MapScene.Shown(MapScene.Piece(scroll, 0), "BottomTransitionButton"));

        MapScene.Tap(MapScene.Piece(scroll, 1).Find("TopTransitionButton").position);
        MapScene.Settle();

        Assert.Equal(1, scroll.CurrentIndex);
        Assert.Equal("MapBackground2", MapScene.SpriteName(MapScene.Piece(scroll, 0), "Background"));
        Assert.Equal("16", MapScene.Text(MapScene.View(scroll, 0, 0)));
        Assert.Equal("MapBackground3", MapScene.SpriteName(MapScene.Piece(scroll, 1), "Background"));
        Assert.Equal("31", MapScene.Text(MapScene.View(scroll, 1, 0)));

        MapScene.Tap(MapScene.Piece(scroll, 0).Find("BottomTransitionButton").position);
        MapScene.Settle();

        Assert.Equal(0, scroll.CurrentIndex);
        Assert.Equal("1", MapScene.Text(MapScene.View(scroll, 0, 0)));
        Assert.False(MapScene.Shown(MapScene.Piece(scroll, 0), "BottomTransitionButton"));
    }

    [Fact]
    public void QuestButtonShowsWhenTheLastLevelOfAMapIsCompletedAndAsksForTheKeyLevelAfterIt()
    {
        ScrollController scroll = NewMap();
        for (int index = 0; index < 14; index++)
        {
            LevelsController.Instance.GetLevel(index).Stars = 1;
        }
        Assert.False(MapScene.Shown(MapScene.Piece(scroll, 0), "MapTransitionButton/Arrow"));

        LevelsController.Instance.GetLevel(14).Stars = 1;

        // Level 16, the first of map 2, is a key level: completing 15 does not open it, the quest button asks for it.
        Assert.False(LevelsController.Instance.GetLevel(15).IsOpen);
        Assert.True(MapScene.Shown(MapScene.Piece(scroll, 0), "MapTransitionButton/Arrow"));

        // The map drawn again (back from a level) shows it too, until the key level opens with its map's pictures.
        TestSetup.NewScene();
        scroll = MapScene.Build();
        List<ButtonPress> raised = Listen();
        MapScene.Tap(MapScene.Piece(scroll, 0).Find("MapTransitionButton").position);
        ButtonPress press = Assert.Single(raised);
        Assert.Equal(new object[] { "questbutton_btn", 16 }, new object[] { press.buttonName, press.levelNum });
        Assert.True(MapScene.Shown(MapScene.Piece(scroll, 0), "MapTransitionButton/Arrow"));
        Assert.False(MapScene.Shown(MapScene.Piece(scroll, 1), "Pictures/Picture0"));
        LevelsController.Instance.GetLevel(15).Open();
        Assert.False(MapScene.Shown(MapScene.Piece(scroll, 0), "MapTransitionButton/Arrow"));
        Assert.True(MapScene.Shown(MapScene.Piece(scroll, 1), "Pictures/Picture0"));
    }

    [Fact]
    public void LevelWonInTheGameShowsItsStarsOnTheMapAndOpensTheNext()
    {
        ResetLevels();
        PlayTests.Start("moves 1\nscores 50\nstars 50 100000 200000");
        PlayTests.Paint("BNYMG", "GRBNY", "YMGRB", "BNYMG", "RRBRY");
        Scene.Swipe(0, 2, 0, 3);

        TestSetup.NewScene();
        ScrollController scroll = MapScene.Build();

        Assert.Equal("StarOne", MapScene.SpriteName(MapScene.View(scroll, 0, 0), "Stars"));
        Assert.True(MapScene.LevelButton(MapScene.View(scroll, 0, 1)).Active);
    }

    [Fact]
    public void MapShiftStaysInRangeAndTheLastMapShowsItsTwentyLevels()
    {
        ScrollController scroll = NewMap();

        scroll.MapShift(100);
        MapScene.Settle();

        Assert.Equal(GameDefines.MapElementCount - 2, scroll.CurrentIndex);
        Assert.Equal("511", MapScene.Text(MapScene.View(scroll, 1, 0)));
        Assert.True(MapScene.View(scroll, 1, 19).gameObject.activeSelf);
        Assert.Equal("530", MapScene.Text(MapScene.View(scroll, 1, 19)));
        Assert.False(MapScene.Shown(MapScene.Piece(scroll, 1), "TopTransitionButton"));
        // Completing the last level opens nothing past the end: it only shows its stars.
        LevelsController.Instance.GetLevel(529).Open();
        LevelsController.Instance.GetLevel(529).Stars = 3;
        Assert.Equal("StarThree", MapScene.SpriteName(MapScene.View(scroll, 1, 19), "Stars"));
    }
}
