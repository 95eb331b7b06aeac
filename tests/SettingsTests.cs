/*
 * Drives the settings screen through typed UI commands and checks four things: changed values
 * persist, loaded values are clamped or reset, a wheel axis can be bound, and changes reach a
 * running game. Each test starts the game, lets one frame pass, then opens the screen with a
 * Settings click and looks up the settingsscript instance. Changes are made either by setting UI
 * controls directly or by issuing clicks. The assertions read both the controls and the values
 * held under S.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests : EngineTest
{
    static settingsscript OpenSettings()
    {
        Program.Command("click Settings");
        return Object.FindObjectOfType<settingsscript>();
    }

    [Fact]
    public void ChangedSettingSurvivesLeavingTheScreenAndANewStart()
    {
        StartGame();
        Engine.Frames(1);
        settingsscript s = OpenSettings();
        s.SDrawDistance.value = 1500f;
        Program.Command("click TFog");
        Program.Command("click Back");
        Assert.False(s.gameObject.activeSelf);

        // A second StartGame is expected to load what was saved when the screen closed: draw
        // distance 1500 and fog off.
        StartGame();
        Engine.Frames(1);
        s = OpenSettings();
        Assert.Equal(1500f, s.S.FDrawDistance);
        Assert.Equal(1500f, s.SDrawDistance.value);
        Assert.False(s.TFog.isOn);
        // Reset All is expected to restore the defaults used here: draw distance 600 and fog on.
        Program.Command("click Reset All");
        Assert.Equal(600f, s.S.FDrawDistance);
        Assert.True(s.TFog.isOn);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LoadedValuesAreClampedAndAnOldVersionGetsTheDefaultSnow()
    {
        StartGame();
        Engine.Frames(1);
        settingsscript s = OpenSettings();
        s.S.FDrawDistance = 99999f;
        s.S.FTerrainSize = 1f;
        s.S.BSnow = true;
        s.S.BHighRate = true;
        s.SaveSettings();
        s.LoadSettings();
        // Loading clamps out-of-range values: 99999 comes back as 3000 and 1 comes back as 200.
        // BSnow survives the round trip, while BHighRate is expected to come back false.
        Assert.Equal((3000f, 200f, true, false), (s.S.FDrawDistance, s.S.FTerrainSize, s.S.BSnow, s.S.BHighRate));

        string file = Path.Combine(Persistent, "settings.tldc");
        // Rewriting the stored version tag to 0.9 makes the next load treat the file as older, and
        // BSnow is reset.
        File.WriteAllText(file, File.ReadAllText(file).Replace("<version>1.0</version>", "<version>0.9</version>"));
        s.LoadSettings();
        Assert.False(s.S.BSnow);

        // Contents that cannot be parsed are expected to leave the defaults in place, draw
        // distance 600, without an exception.
        File.WriteAllText(file, "not a settings file");
        s.LoadSettings();
        Assert.Equal(600f, s.S.FDrawDistance);
    }

    [Fact]
    public void WheelAxisBindingAndCalibration()
    {
        StartGame();
        Engine.Frames(1);
        settingsscript s = OpenSettings();
        // Binding waits for the next axis that moves: Joy7 at 0.5 is taken and the wheel prompt
        // closes.
        Program.Command("click Bind Steer");
        Engine.Frames(1);
        Assert.True(s.GSettingWheel.activeSelf);
        Input.SetAxis("Joy7", 0.5f);
        Engine.Frames(1);
        Assert.Equal("Joy7", s.S.CSSteer);
        Assert.False(s.GSettingWheel.activeSelf);

        s.SSteerDead.value = 0.2f;
        Input.SetAxis("Joy7", 0.6f);
        Engine.Frames(1);
        // With a 0.2 dead zone, input 0.6 reads 0.5, matching (0.6 − 0.2) / (1 − 0.2). Input 0.1
        // lies inside the dead zone and reads 0.
        Assert.Equal(0.5f, s.DSSteer.value, 3);
        Input.SetAxis("Joy7", 0.1f);
        Engine.Frames(1);
        Assert.Equal(0f, s.DSSteer.value, 3);
    }

    [Fact]
    public void SettingsChangedInTheGameReachTheRunningGame()
    {
        StartGame();
        foreach (string line in new[] { "frames 1", "click New Game", "frames 2", "key Escape", "click Settings" })
            Program.Command(line);
        settingsscript s = Object.FindObjectOfType<settingsscript>();
        // The terrain size slider is locked while a game is running.
        Assert.False(s.STerrainSize.interactable);
        s.SDrawDistance.value = 1000f;
        s.SSound.value = 0.5f;
        Program.Command("click TAutoShift");
        Program.Command("click Back");
        Assert.Equal(1000f, mainscript.M.Settings.FDrawDistance);
        // The road is drawn at twice the chosen draw distance, so 1000 gives 2000.
        Assert.Equal(2000f, mainscript.M.nG.roadDrawDist);
        Assert.Same(mainscript.M.carHelpAutoShift, mainscript.M.selectedCarHelp);
        Assert.True(mainscript.M.menu.Menu.activeSelf);
        // the sound setting reaches the mixer in decibels: paused at the -60 dB floor, half volume -6 dB
        float db;
        Program.Command("frames 1");
        mainscript.M.Mixer.GetFloat("MasterVolume", out db);
        Assert.Equal(-60f, db, 2);
        Program.Command("click Continue");
        Program.Command("frames 1");
        mainscript.M.Mixer.GetFloat("MasterVolume", out db);
        // 20 · log10(0.5) ≈ −6.02.
        Assert.Equal(-6.02f, db, 2);
        Assert.Empty(Engine.Exceptions);
    }
}
