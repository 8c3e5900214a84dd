using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (as the engine's scripts do), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene for each test, with PlayerPrefs in a file of its own.
/// </summary>
public static class TestSetup
{
    /// <summary>
    /// A server mailbox file of the run's own, before any test reaches the server.
    /// </summary>
    [ModuleInitializer]
    internal static void NewMailbox()
    {
        Environment.SetEnvironmentVariable("MAILBOX_PATH", Path.Combine(Path.GetTempPath(), "mailbox-" + Guid.NewGuid() + ".json"));
    }

    public static void NewScene()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"));
        UnityEngine.Random.InitState(1);
    }

    /// <summary>
    /// The game started on level 1 given as text (the level file format), after its first frame.
    /// </summary>
    public static GameControllerScript StartLevel(string levelText)
    {
        NewScene();
        Engine.Register("Levels/1", new TextAsset(levelText));
        return Scene.BuildGame(1);
    }
}
