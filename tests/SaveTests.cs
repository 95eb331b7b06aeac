using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : EngineTest
{
    static void Run(params string[] lines) { foreach (string l in lines) Program.Command(l); }

    static void Until(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++) { Engine.Frame(); Thread.Sleep(5); }
        Assert.True(done());
    }

    static saveloadscreenscript Screen { get { return UnityEngine.Object.FindObjectOfType<saveloadscreenscript>(); } }

    static void NewGame(int seed)
    {
        StartGame();
        Run("frames 1", "click Seed", "type SeedField " + seed, "click New Game");
        Until(() => mainscript.M.nG.PlacedGenTerrains.Count >= 4);
    }

    [Fact]
    public void SavedGameShowsInTheSlotListLoadsBackAndContinues()
    {
        NewGame(777);
        Vector3 pos = mainscript.M.nG.transform.position + new Vector3(12f, 3f, -7f);
        mainscript.M.player.transform.position = pos;
        Run("key Escape", "click Save Game", "click Slot 2", "click Save");
        Assert.Contains(Screen.ButtonTexts[1].text, Program.Show());
        Assert.StartsWith(" 02. " + DateTime.Now.ToString("yyyy.MM.dd."), Screen.ButtonTexts[1].text);
        Assert.Equal(1, mainscript.ContinueIntGet());
        float time = saveloadmanagerscript.S.save.time;
        Assert.True(time > 0f);

        Run("click Back", "click Main Menu", "click Yes");
        Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
        Run("click Load Game", "click Slot 2", "click Load");
        Assert.Equal("SceneNewRandom", SceneManager.GetActiveScene().name);
        Engine.Frames(2);
        Assert.Equal(777, mainscript.M.seed);
        Assert.InRange(mainscript.M.napszak.t - time, 0f, 0.1f);
        Assert.Equal(pos - mainscript.M.nG.transform.position, mainscript.M.player.transform.position - mainscript.M.nG.transform.position);
        Assert.Empty(Engine.Exceptions);

        Run("key Escape", "click Main Menu", "click Yes", "click Continue");
        Assert.Equal("SceneNewRandom", SceneManager.GetActiveScene().name);
        Assert.True(mainscript.M.load);
    }
}
