using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh stand-in player with the repository's Data folder and an empty
/// persistent data folder of its own.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Persistent = Path.Combine(Path.GetTempPath(), "runden-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(Persistent);
        Application.persistentDataPath = Persistent;
        Application.dataPath = Program.FindData();
        Time.timeScale = 1f;
    }

    /// <summary>Starts the program as the start does: the menu scene is loaded.</summary>
    protected static void StartGame() { Program.Start(Application.dataPath); }

    static readonly System.Reflection.FieldInfo OneShotAudios = typeof(mainscript).GetField("OneShotAudios", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

    /// <summary>The one-shot sound pool that mainscript.FStart makes, and the prefab its sounds are copied from.</summary>
    public static void OneShots(mainscript m)
    {
        m.Audio = new GameObject("OneShot");
        m.Audio.AddComponent<AudioSource>();
        m.Audio.AsPrefab();
        OneShotAudios.SetValue(null, new System.Collections.Generic.List<AudioSource>());
    }

    /// <summary>The sources of the one-shot pool, the newest last.</summary>
    protected static System.Collections.Generic.List<AudioSource> Shots() { return (System.Collections.Generic.List<AudioSource>)OneShotAudios.GetValue(null); }

    protected static void Run(params string[] lines) { foreach (string l in lines) Program.Command(l); }

    /// <summary>Runs frames (the generators work on their threads meanwhile) until done holds.</summary>
    protected static void Until(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++) { Engine.Frame(); System.Threading.Thread.Sleep(5); }
        Assert.True(done());
    }

    /// <summary>A new game with a typed seed, from the menu, run until tiles and roads stand around the player.</summary>
    protected static newGenScript NewGame(int seed)
    {
        StartGame();
        Run("frames 1", "click Seed", "type SeedField " + seed, "click New Game");
        newGenScript ng = mainscript.M.nG;
        Until(() => ng.PlacedGenTerrains.Count >= 4 && System.Linq.Enumerable.Count(ng.roads, r => r.g != null) >= 3);
        return ng;
    }

    protected static T Find<T>(string name) where T : Component
    {
        foreach (T c in Resources.FindObjectsOfTypeAll<T>()) if (c.name == name) return c;
        return null;
    }

    /// <summary>A new object with one component, awake as if it had been in the scene.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Persistent, true); } catch (IOException) { }
    }
}
