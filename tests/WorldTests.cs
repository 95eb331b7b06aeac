using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

/// <summary>Jobs 12-14: day and night with its lights and effects, creatures, buildings and loot.</summary>
public class WorldTests : EngineTest
{
    // The few parts of the game's main object that these jobs read; its own Update stays off.
    static mainscript Main()
    {
        mainscript m = Make<mainscript>("Main");
        m.enabled = false;
        mainscript.M = m;
        mainscript.hardcore = false;
        m.Settings = new settingsscript.setting();
        GameObject p = new GameObject("Player");
        p.SetActive(false);
        m.player = p.AddComponent<fpscontroller>();
        m.player.M = m;
        m.player.Th = p.transform;
        m.napszak = m.gameObject.AddComponent<napszakvaltakozas>();
        m.napszak.enabled = false;
        return m;
    }

    static Material Mat() { return new Material(Shader.Find("Standard")); }
    static T On<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

    static napszakvaltakozas Sky(mainscript m)
    {
        napszakvaltakozas n = m.napszak;
        n.Sun = Make<Light>("Sun");
        n.stars = Make<ParticleSystem>("Stars");
        n.stars2 = Make<ParticleSystem>("Stars2");
        n.starMaterial = Mat(); n.planeTrailMaterial = Mat(); n.Mheathaze = Mat();
        RenderSettings.skybox = Mat();
        n.sunFlare = new GameObject("Flare");
        n.DayAmbientSound = Make<AudioSource>("Day");
        n.NightAmbientSound = Make<AudioSource>("Night");
        n.daytime = 10; n.nighttime = 4; n.reggelTime = 2; n.esteTime = 2;
        n.fogDensityDay = 0.001f; n.fogDensityNight = 0.02f;
        n.tempDay = 25; n.tempNight = 5; n.dayAmbient = 1; n.nightAmbient = 0.1f;
        n.dayAmbientSoundVolumeDay = 1; n.nightAmbientSoundVolumeNight = 1;
        n.enabled = true;
        return n;
    }

    [Fact]
    public void DayTurnsToNightAndBackWithLampsFogTemperatureSoundsAndFocus()
    {
        mainscript m = Main();
        m.kozlampakOn = true;
        m.crsrLocked = true;
        m.Settings.BDof = true;
        napszakvaltakozas n = Sky(m);
        GameObject lamp = new GameObject("Lamp");
        kozlampa k = On<kozlampa>(lamp);
        k.LIGHT = new GameObject("LampLight");
        soundplayscript owl = Make<soundplayscript>("Owl");
        owl.SSource = On<AudioSource>(owl.gameObject);
        owl.findNap = true; owl.este = true; owl.chance = 1; owl.minTime = owl.maxTime = 100;
        owl.minVolume = owl.maxVolume = owl.minPitch = owl.maxPitch = 1;
        owl.minLerpEste = -1; owl.maxLerpEste = 2;
        owl.clipsEste.Add(AudioClip.Create("owl", 3));
        PostProcessProfile prof = ScriptableObject.CreateInstance<PostProcessProfile>();
        DepthOfField dof = prof.AddSettings<DepthOfField>();
        prof.AddSettings<MotionBlur>();
        postprocesscontrol pp = Make<postprocesscontrol>("Cam");
        On<PostProcessVolume>(m.gameObject);
        pp.h = pp.transform; pp.PMain = prof;
        pp.minFocusDistance = 1; pp.maxFocusDistance = 100; pp.nightFocusDistance = 20; pp.focusLerp = 50;

        Engine.Frames(2);
        Assert.True(n.nappal);
        Assert.False(k.LIGHT.activeSelf);
        Assert.Equal(0.001f, RenderSettings.fogDensity);
        Assert.Equal(1f, n.DayAmbientSound.volume);
        Assert.Null(owl.SSource.clip);

        Engine.Frames(450);
        Assert.True(n.este);
        Assert.True(k.LIGHT.activeSelf);
        Assert.Equal(0.02f, RenderSettings.fogDensity);
        Assert.Equal(5f, n.temp);
        Assert.Equal(0.1f, RenderSettings.ambientLight.r, 3);
        Assert.False(n.sunFlare.activeSelf);
        Assert.Equal("owl", owl.SSource.clip.name);
        Assert.Equal(20f, dof.focusDistance.value, 1);

        Engine.Frames(170);
        Assert.True(n.reggeledik);
        Assert.True(k.LIGHT.activeSelf);
        Engine.Frames(100);
        Assert.True(n.nappal);
        Assert.False(k.LIGHT.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
