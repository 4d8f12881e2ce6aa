// Test helpers: a fresh start of the game through the example's host, with its own save folder.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>A new save folder with the given PlayerPrefs already stored, and a fresh engine.</summary>
    public static string Fresh(params (string key, int value)[] prefs)
    {
        Engine.Reset();
        string dir = Directory.CreateTempSubdirectory("game-test").FullName;
        Application.persistentDataPath = dir;
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
        return dir;
    }

    /// <summary>Starts the game from scene 0, as launching the app does.</summary>
    public static GameMaster Start(Options o = null, params (string key, int value)[] prefs)
    {
        o = o ?? new Options();
        o.DataPath = Fresh(prefs);
        Host.Start(o);
        return Gm;
    }

    public static GameMaster Gm { get { return UnityEngine.Object.FindObjectOfType<GameMaster>(); } }

    /// <summary>Runs frames until the condition holds, failing after the given game time.</summary>
    public static void Until(Func<bool> condition, float seconds = 10f, string what = "condition")
    {
        for (float t = 0; !condition(); t += Host.FrameLength)
        {
            Assert.True(t < seconds, what + " not reached in " + seconds + " s");
            Engine.Frame(Host.FrameLength);
        }
    }

    public static void NoErrors() { Assert.Empty(Engine.Errors); }
}
