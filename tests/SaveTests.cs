/*
 * Drives saving and loading end to end through the menu scripts: saving a new game into a slot and
 * loading it back, the slot list's labels, colours and buttons, deleting a slot, and loading from
 * a missing file or with unknown item ids. ItemPrefab marks item 5 of itemdatabase as an item that
 * saves itself; it is applied again after a load, before saved items are spawned. WriteSave writes
 * a binary save file straight into Persistent under the slot's two-digit, one-based name.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : EngineTest
{
    /// <summary>
    /// Finds the save screen that is present, or null when there is none.
    /// </summary>
    static saveloadscreenscript Screen { get { return UnityEngine.Object.FindObjectOfType<saveloadscreenscript>(); } }

    /// <summary>Item 5 as the game's prefab holds it: an object that saves itself.</summary>
    static GameObject ItemPrefab()
    {
        // This changes the database's prefab itself, so every copy instantiated afterwards carries
        // tosaveitemscript with id 5.
        GameObject prefab = itemdatabase.d.items[5];
        prefab.AddComponent<tosaveitemscript>().id = 5;
        return prefab;
    }

    [Fact]
    public void SavedGameShowsInTheSlotListLoadsBackAndContinues()
    {
        NewGame(777);
        // Positions are taken relative to nG's transform, and the checks after loading compare
        // offsets from it, not world positions.
        Vector3 pos = mainscript.M.nG.transform.position + new Vector3(12f, 3f, -7f);
        mainscript.M.player.transform.position = pos;
        Vector3 itemPos = pos + new Vector3(2f, 0f, 1f);
        UnityEngine.Object.Instantiate(ItemPrefab(), itemPos, Quaternion.identity).GetComponent<tosaveitemscript>().manualStart = true;
        Engine.Frames(1);
        Run("key Escape", "click Save Game", "click Slot 2", "click Save");
        Assert.Contains(Screen.ButtonTexts[1].text, Program.Show());
        // The slot label is the two-digit slot number followed by today's date in year.month.day
        // form.
        Assert.StartsWith(" 02. " + DateTime.Now.ToString("yyyy.MM.dd."), Screen.ButtonTexts[1].text);
        // The continue index is 1, which is zero-based for slot 2.
        Assert.Equal(1, mainscript.ContinueIntGet());
        float time = saveloadmanagerscript.S.save.time;
        Assert.True(time > 0f);

        Run("click Back", "click Main Menu", "click Yes");
        Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
        Run("click Load Game", "click Slot 2", "click Load");
        ItemPrefab();
        Assert.Equal("SceneNewRandom", SceneManager.GetActiveScene().name);
        Engine.Frames(2);
        Assert.Equal(777, mainscript.M.seed);
        // After two frames the restored time must lie within 0.1 of the saved time.
        Assert.InRange(mainscript.M.napszak.t - time, 0f, 0.1f);
        Assert.Equal(pos - mainscript.M.nG.transform.position, mainscript.M.player.transform.position - mainscript.M.nG.transform.position);
        // Saved items come back over later frames, so the test waits for item 5 to appear.
        Until(() => UnityEngine.Object.FindObjectsOfType<tosaveitemscript>().Any(t => t.id == 5));
        tosaveitemscript back = UnityEngine.Object.FindObjectsOfType<tosaveitemscript>().First(t => t.id == 5);
        Assert.Equal(itemPos - pos, back.transform.position - mainscript.M.player.transform.position);
        // Exactly one saved entry has id 5, so the loaded item is not saved twice.
        Assert.Single(saveloadmanagerscript.S.save.items, i => i.Id == 5);
        Assert.Empty(Engine.Exceptions);

        Run("key Escape", "click Main Menu", "click Yes", "click Continue");
        Assert.Equal("SceneNewRandom", SceneManager.GetActiveScene().name);
        Assert.True(mainscript.M.load);
    }

    void WriteSave(int slot, string version)
    {
        // Slot 0 is written as save01.tlds and slot 10 as save11.tlds; 37 km driven appears as
        // 0037 km in the list.
        using (FileStream f = File.Create(Path.Combine(Persistent, "save" + (slot + 1).ToString("00") + ".tlds")))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(f, new mainsaveclass { date = "2026.01.02. 03:04", version = version, distDriven = 37 });
    }

    [Fact]
    public void SlotListRules()
    {
        // A save from another version gets the old-version button colour, and one from
        // Application.version does not.
        WriteSave(0, "0.9");
        WriteSave(10, Application.version);
        // An unreadable file shows the placeholder label, like an empty slot.
        File.WriteAllText(Path.Combine(Persistent, "save03.tlds"), "broken");
        // Slot index 10 is the continue slot, so its text takes ContinueTextColor.
        mainscript.ContinueIntSet(10);
        StartGame();
        Run("frames 1", "click Load Game");
        saveloadscreenscript s = Screen;
        Assert.Equal(" 01. 2026.01.02. 03:04      0037 km", s.ButtonTexts[0].text);
        Assert.Equal(s.OldVersionButtonColor, s.ButtonImages[0].color);
        Assert.Equal(" 03. ____.__.__. __:__      ____ km", s.ButtonTexts[2].text);
        Assert.Equal(s.ContinueTextColor, s.ButtonTexts[10].color);
        Assert.Equal(s.DefTextColor, s.ButtonTexts[0].color);

        // An existing save selected from the load screen shows only the Load button.
        Run("click Slot 11");
        Assert.True(s.BLoad.activeSelf);
        Assert.False(s.BDelete.activeSelf);
        Assert.False(s.BSave.activeSelf);
        Run("click Slot 1", "click Delete");
        Assert.False(File.Exists(Path.Combine(Persistent, "save01.tlds")));
        Assert.Equal(" 01. ____.__.__. __:__      ____ km", s.ButtonTexts[0].text);
        Assert.Equal("ERROR", s.ITS(11));
        // a screen opened before its Start ran reads the saves from the same folder
        saveloadscreenscript fresh = Scenes.SaveScreen(s.transform.parent, null, null);
        fresh.PressedOpen(null);
        Assert.Equal(" 11. 2026.01.02. 03:04      0037 km", fresh.ButtonTexts[10].text);
    }

    [Fact]
    public void MissingSaveGoesBackToTheMenuAndAnUnknownItemBindsNothing()
    {
        NewGame(5);
        // Loading a file that does not exist ends in the menu scene.
        saveloadmanagerscript.S.Load(Path.Combine(Persistent, "nothing.tlds"));
        Engine.Frame();
        Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);

        NewGame(5);
        var known = new itemclass { Id = 5, t = new customtransform(Vector3.zero, Vector3.zero, Vector3.one) };
        GameObject first = saveloadmanagerscript.S.SpawnItem(known, Vector3.zero);
        Assert.NotNull(first);
        var unknown = new itemclass { Id = 999, t = known.t };
        // An id that is not in the database spawns nothing and gives null.
        Assert.Null(saveloadmanagerscript.S.SpawnItem(unknown, Vector3.zero));

        // a loaded batch with an unknown item first still restores the items after it
        ItemPrefab().AddComponent<ammoscript>();
        var saved = new itemclass { Id = 5, t = known.t, c = new scriptholder { ammo = new ammoscript.saveclass { ammo = 7 } } };
        var lost = new itemclass { Id = 999, t = known.t, c = new scriptholder { ammo = new ammoscript.saveclass { ammo = 3 } } };
        // The test waits until masikmag is false before queuing items.
        Until(() => !saveloadmanagerscript.S.masikmag);
        // The unknown item is queued ahead of the known one.
        saveloadmanagerscript.S.toSpawn.AddRange(new[] { lost, saved });
        Engine.Frame();
        Assert.Empty(Engine.Exceptions);
        // The known item still gets its saved ammo of 7, even though the unknown item came before
        // it.
        Assert.Equal(7, UnityEngine.Object.FindObjectsOfType<tosaveitemscript>().Single(t => t.item == saved).GetComponent<ammoscript>().ammo);
    }
}
