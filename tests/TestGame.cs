using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does: a fresh engine, a PlayerPrefs file of the test's own, the
/// main scene and one second of start-up.
/// </summary>
public static class TestGame
{
    public static string NewPrefsFile()
    {
        return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    }

    public static Scene Start(string prefsFile = null)
    {
        EngineLoop.Reset();
        PlayerPrefs.FilePath = prefsFile ?? NewPrefsFile();
        var scene = SceneBuilder.Build();
        EngineLoop.Run(1f);
        return scene;
    }

    public static void Click(string name)
    {
        Assert.Null(UiDriver.Click(name));
    }

    /// <summary>Play, then the lobby until the race has started.</summary>
    public static void Play()
    {
        Click("PlayButton");
        EngineLoop.Run(4f);
        Assert.True(GameManager.Instance.GetActivePlayers().All(p => p.isGamePlaying));
    }

    /// <summary>Puts a runner just before the lap finish; the next frames count the lap through the trigger.</summary>
    public static void FinishLap(Controller runner)
    {
        var finish = UnityEngine.Object.FindObjectOfType<LevelFinish>();
        runner.transform.position = new Vector3(finish.transform.position.x - 1.2f, 0, 0);
        EngineLoop.Run(0.1f);
    }

    public static bool Shows(string text)
    {
        return UiDriver.Screen().Contains(text);
    }
}
