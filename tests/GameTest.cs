using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game keeps static state and the host is one world: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh host and fresh data folders, the start's scenes, typed input
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test gets a new folder, so saves and custom modes never reach another test; Dispose
    /// deletes it with everything in it.
    /// </summary>
    protected readonly string data = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> seen = new List<string>();

    protected GameTest()
    {
        Host.Reset();
        // These point the persistent and streaming data paths at the test's own folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(data, "StreamingAssets"));
        // Every shown line goes into seen, which Saw checks along with Host.logs.
        Commands.output = seen.Add;
        Host.onSceneLoaded = Commands.SceneLoaded;
    }

    public void Dispose()
    {
        // Reset here too, so no object of this test outlives it.
        Host.Reset();
        Directory.Delete(data, true);
    }

    // The title scene, as the start loads it
    protected void Title(bool demo = false)
    {
        Scenes.Register(demo);
        SceneManager.LoadScene(0);
        Commands.Frames(0.6f);
    }

    // Lines typed by the player
    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    // From the title menu into a default mode's level
    protected void Play(string mode)
    {
        Do("click Start", "wait 0.6", "choose Mode Selector " + mode, "click Play", "wait 0.6");
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static T Shown<T>(string name) where T : Component
    {
        return Commands.Find<T>(name);
    }

    // Shown, or written by Debug.Log
    protected bool Saw(string line)
    {
        return seen.Contains(line) || Host.logs.Contains(line);
    }
}
