using UnityEngine;

/// <summary>
/// Lazily created singleton holding the Level models of the map. It opens the next level when one
/// is completed, unless the next one is a key level, and reports every open and complete through
/// OnlevelStateChange.
/// </summary>
public class LevelsController
{
    /// <summary>
    /// Raised after a level opens or is completed.
    /// </summary>
    public event Level.LevelHandler OnlevelStateChange;

    /// <summary>
    /// Column offsets of the winding path the levels follow up a map piece.
    /// </summary>
    private static readonly float[] pathX = { -30f, -10f, 10f, 30f, 10f, -10f };

    private static LevelsController instance;

    private Level[] levels;
    private Level[][] maps;

    /// <summary>
    /// Builds levels 1 .. MaxLevel, MaxLevel / MapElementCount to a map and the rest on the last map,
    /// and opens level 1.
    /// </summary>
    private LevelsController()
    {
        int maxLevel = GameLevelManagerScript.MaxLevel();
        int perMap = maxLevel / GameDefines.MapElementCount;

        levels = new Level[maxLevel];
        maps = new Level[GameDefines.MapElementCount][];

        for (int map = 0; map < maps.Length; map++)
        {
            int first = map * perMap + 1;
            int last = map == maps.Length - 1 ? maxLevel : (map + 1) * perMap;
            maps[map] = new Level[last - first + 1];

            for (int i = 0; i < maps[map].Length; i++)
            {
                int number = first + i;
                // Spread evenly over y -60 .. 50, leaving the top of the piece to the map button.
                float y = -60f + 110f * (i + 0.5f) / maps[map].Length;
                Level.LevelType type = (Level.LevelType)((number - 1) % 5 + 1);

                Level level = new Level(number, map, new Vector3(pathX[i % pathX.Length], y, 0), type);
                level.OpenLevelEvent += LevelOpened;
                level.CompleteLevelEvent += LevelCompleted;

                maps[map][i] = level;
                levels[number - 1] = level;
            }
        }

        levels[0].OpenSilent();
    }

    /// <summary>
    /// Gives the LevelsController singleton instance (creates if null).
    /// </summary>
    public static LevelsController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelsController();
            }
            return instance;
        }
    }

    /// <summary>
    /// The levels of one map, lowest number first.
    /// </summary>
    public Level[] GetLevels(int map)
    {
        return maps[map];
    }

    /// <summary>
    /// The level at that index in the level list: index 0 is level 1.
    /// </summary>
    public Level GetLevel(int index)
    {
        return levels[index];
    }

    /// <summary>
    /// Where the map's transition button sits: above the map's last level.
    /// </summary>
    public Vector2 GetButtonPosition(int map)
    {
        return new Vector2(0f, 65f);
    }

    /// <summary>
    /// Where the map's two pictures sit.
    /// </summary>
    public Vector2[] GetPicturesPositions(int map)
    {
        return new Vector2[] { new Vector2(-35f, -25f), new Vector2(35f, 25f) };
    }

    /// <summary>
    /// Where the map's three decoration sprites sit.
    /// </summary>
    public Vector2[] GetSpritesPositions(int map)
    {
        return new Vector2[] { new Vector2(35f, -45f), new Vector2(-35f, 45f), new Vector2(0f, 0f) };
    }

    private void LevelOpened(Level level)
    {
        if (OnlevelStateChange != null)
        {
            OnlevelStateChange(level);
        }
    }

    /// <summary>
    /// Opens the next level first, so listeners of the complete see the map as it now is.
    /// </summary>
    private void LevelCompleted(Level level)
    {
        if (level.Number < levels.Length)
        {
            Level next = GetLevel(level.Number);
            if (!next.KeyLevel)
            {
                next.Open();
            }
        }

        if (OnlevelStateChange != null)
        {
            OnlevelStateChange(level);
        }
    }
}
