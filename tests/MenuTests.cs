/*
 * Plays the main menu through text commands (click, type, key) and checks what it passes to the
 * game scene, how it parses the seed, when Continue is offered, its distance reset, hardcore
 * toggle, copy and exit buttons, its text lookup and the driving-assist toggles. Menu finds the
 * live menu script after StartGame and at least one frame have run. The menu's state is partly
 * static and partly stored in PlayerPrefs and files under Persistent, so tests set these values
 * themselves before they start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : EngineTest
{
    static mainmenuscript Menu { get { return Object.FindObjectOfType<mainmenuscript>(); } }

    [Fact]
    public void NewGameCarriesTheMenuChoicesIntoTheGameScene()
    {
        // tropical is static and outlives a single test, so it is set before the menu starts.
        mainmenuscript.tropical = true;
        StartGame();
        Engine.Frames(2);
        Assert.Contains("Новая игра", Program.Show());
        // These commands choose seed 12345, the desert biome and car 2 before starting a new game.
        foreach (string line in new[] { "click Seed", "type SeedField 12345", "click desert", "click Car 2", "click Tropical", "click New Game" })
            Program.Command(line);
        // Clicking Tropical is expected to turn the static flag off.
        Assert.False(mainmenuscript.tropical);
        Assert.Equal("SceneNewRandom", SceneManager.GetActiveScene().name);
        DataFromMenuScript dfms = GameObject.Find("DataFromMenu").GetComponent<DataFromMenuScript>();
        // The DataFromMenu object survives into SceneNewRandom and carries the choices, with load
        // left false.
        Assert.Equal((12345, "desert", 2, false), (dfms.seed, dfms.biome, dfms.startcar, dfms.load));
        // The flag is restored so later tests start from the same value.
        mainmenuscript.tropical = true;
    }

    [Fact]
    public void SeedFieldParsingRules()
    {
        StartGame();
        Engine.Frames(1);
        mainmenuscript m = Menu;
        Program.Command("click Seed");
        // Bad input is clamped rather than rejected. Empty text gives 0, non-numeric text or a
        // positive overflow gives int.MaxValue, and a negative overflow or a minus sign followed
        // by other text gives int.MinValue.
        foreach (var (typed, seed) in new[] { ("42", 42), ("", 0), ("abc", int.MaxValue), ("99999999999", int.MaxValue), ("-99999999999", int.MinValue), ("-x", int.MinValue) })
        {
            m.IFseed.Type(typed);
            Assert.Equal(seed, m.DFMS.seed);
            // The field is rewritten with the parsed number, so its text always matches the stored
            // seed.
            Assert.Equal("" + seed, m.IFseed.text);
        }
    }

    [Fact]
    public void ContinueOpensTheLastSaveOnlyWhileItsFileExists()
    {
        StartGame();
        Engine.Frames(1);
        Assert.False(Find<UnityEngine.UI.Button>("Continue").gameObject.activeSelf);
        // Even with index 3 stored, Continue stays hidden until that save's file exists. Index 3
        // maps to save04.tlds, one higher than the index.
        mainscript.ContinueIntSet(3);
        Engine.Frames(1);
        Assert.False(Find<UnityEngine.UI.Button>("Continue").gameObject.activeSelf);
        File.WriteAllText(Path.Combine(Persistent, "save04.tlds"), "");
        Engine.Frames(1);
        Program.Command("click Continue");
        DataFromMenuScript dfms = GameObject.Find("DataFromMenu").GetComponent<DataFromMenuScript>();
        Assert.True(dfms.load);
        // The stored path joins Persistent and the file name with a forward slash.
        Assert.Equal(Persistent + "/save04.tlds", dfms.savefilename);
        Assert.Equal("SceneNewRandom", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DistanceHardcoreDiscordAndExit()
    {
        PlayerPrefs.SetFloat("DistanceDriven", 1234.4f);
        StartGame();
        Engine.Frames(1);
        // The stored 1234.4 is shown as 1234km, with the fraction dropped.
        Assert.Contains(" Distance Driven: 1234km", Program.Show());
        Program.Command("click Reset");
        Assert.Contains(" Distance Driven: 0km", Program.Show());
        Assert.Equal(0f, PlayerPrefs.GetFloat("DistanceDriven"));

        mainscript.hardcore = false;
        // The Home key toggles hardcore mode on each press.
        Program.Command("key Home");
        Assert.True(mainscript.hardcore);
        Assert.Contains("HARDCORE MODE: ON", Program.Show());
        Program.Command("key Home");
        Assert.False(mainscript.hardcore);

        Program.Command("click Discord");
        // Copy places the invite text in the system clipboard.
        Program.Command("click Copy");
        Assert.Equal("https://discord.gg/example", GUIUtility.systemCopyBuffer);

        Program.Command("click Exit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TranslationTakesTheFirstEntryContainingTheText()
    {
        // Lookup returns the first entry that contains the text, so "Game" yields the same text
        // the first test expects on the menu. Text with no match comes back unchanged.
        Assert.Equal("Загрузить игру", mainmenuscript.translate("load game"));
        Assert.Equal("Новая игра", mainmenuscript.translate("Game"));
        Assert.Equal("no such text", mainmenuscript.translate("no such text"));
    }

    [Fact]
    public void AutoClutchAndShiftToggles()
    {
        StartGame();
        Engine.Frames(1);
        mainmenuscript m = Menu;
        Assert.True(m.TAutoClutch.isOn);
        Assert.True(m.TAutoShift.interactable);
        // Auto Shift starts interactable and is turned on here.
        Program.Command("click Auto Shift");
        Assert.True(m.Settings.S.BAutoShift);
        Program.Command("click Auto Clutch");
        Engine.Frames(1);
        Assert.False(m.Settings.S.BAutoClutch);
        // Turning Auto Clutch off also makes Auto Shift uninteractable and switches it off, and
        // the settings file is rewritten with the new value.
        Assert.False(m.TAutoShift.interactable);
        Assert.False(m.TAutoShift.isOn);
        Assert.Contains("<BAutoClutch>false</BAutoClutch>", File.ReadAllText(Path.Combine(Persistent, "settings.tldc")));
    }
}
