/*
 * Builds small scenes around a stripped-down mainscript and checks how several systems respond.
 * These are: the cycle kept by napszakvaltakozas with its lamps, fog, sounds and focus; effects
 * driven by settings; flickering lights and props; light switches that buildings remember;
 * vultures and the night terror; and loot spawners. Main sets the static mainscript.M and an
 * inactive player that the other components read, so it must run before any of them is made.
 * Raycasts and sphere overlaps come from the hosts set on Physics: Ground answers downward rays
 * with flat ground at y = 0, and each creature test supplies its own overlap list. Most tests run
 * frames through Engine and end by checking that Engine.Exceptions is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

/// <summary>Day and night with its lights and effects, creatures, buildings and loot.</summary>
public class WorldTests : EngineTest
{
    // The few parts of the game's main object that these tests read; its own Update stays off.
    static mainscript Main()
    {
        mainscript m = Make<mainscript>("Main");
        m.enabled = false;
        mainscript.M = m;
        // hardcore is static, so it is reset here. The test that sets it also restores false at
        // its end.
        mainscript.hardcore = false;
        m.Settings = new settingsscript.setting();
        GameObject p = new GameObject("Player");
        // The player object is inactive so its own updates never run, while its fields, such as
        // Th, still serve the code under test.
        p.SetActive(false);
        m.player = p.AddComponent<fpscontroller>();
        m.player.M = m;
        m.player.Th = p.transform;
        m.napszak = m.gameObject.AddComponent<napszakvaltakozas>();
        // napszak starts disabled. Sky enables it after filling in its fields, and tests that skip
        // Sky set its flags by hand.
        m.napszak.enabled = false;
        OneShots(m);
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
        // These phase lengths set where the day-night test's frame counts land: n.nappal, then
        // n.este, then n.reggeledik.
        n.daytime = 10; n.nighttime = 4; n.reggelTime = 2; n.esteTime = 2;
        n.fogDensityDay = 0.001f; n.fogDensityNight = 0.02f;
        n.tempDay = 25; n.tempNight = 5; n.dayAmbient = 1; n.nightAmbient = 0.1f;
        n.dayAmbientSoundVolumeDay = 1; n.nightAmbientSoundVolumeNight = 1;
        // It is enabled only after every field is set, so its first update sees a complete setup.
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
        // Every random range is collapsed to one value and chance is 1, so the owl's outcome does
        // not depend on random draws.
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
        // At night the depth of field is expected to focus at nightFocusDistance, which is 20.
        pp.minFocusDistance = 1; pp.maxFocusDistance = 100; pp.nightFocusDistance = 20; pp.focusLerp = 50;

        Engine.Frames(2);
        // After two frames n.nappal holds: the lamp is off, fog is at the day value 0.001, the day
        // ambient sound is at full volume, and the owl has no clip yet.
        Assert.True(n.nappal);
        Assert.False(k.LIGHT.activeSelf);
        Assert.Equal(0.001f, RenderSettings.fogDensity);
        Assert.Equal(1f, n.DayAmbientSound.volume);
        Assert.Null(owl.SSource.clip);

        // 450 more frames reach n.este. Fog, temperature and ambient light take their night values
        // of 0.02, 5 and 0.1. The lamp is lit, the flare is hidden, the owl has its clip, and
        // focus sits at 20.
        Engine.Frames(450);
        Assert.True(n.este);
        Assert.True(k.LIGHT.activeSelf);
        Assert.Equal(0.02f, RenderSettings.fogDensity);
        Assert.Equal(5f, n.temp);
        Assert.Equal(0.1f, RenderSettings.ambientLight.r, 3);
        Assert.False(n.sunFlare.activeSelf);
        Assert.Equal("owl", owl.SSource.clip.name);
        Assert.Equal(20f, dof.focusDistance.value, 1);

        // 170 frames later n.reggeledik is set and the lamp is still lit. 100 more frames return
        // to n.nappal with the lamp off.
        Engine.Frames(170);
        Assert.True(n.reggeledik);
        Assert.True(k.LIGHT.activeSelf);
        Engine.Frames(100);
        Assert.True(n.nappal);
        Assert.False(k.LIGHT.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EffectsFollowTheSettings()
    {
        mainscript m = Main();
        m.Settings.BReflection = true;
        m.Settings.BFog = true;
        grassscript grass = Make<grassscript>("Grass");
        ReflectionProbe rp = Make<ReflectionProbe>("Probe");
        reflectionsscript refl = On<reflectionsscript>(rp.gameObject);
        postprocessingscript haze = Make<postprocessingscript>("HazeCam");
        Camera hc = On<Camera>(haze.gameObject);
        haze.depthText = true;
        snowfollowplayer snow = Make<snowfollowplayer>("Snow");
        snow.snow = new GameObject("Flakes");
        snow.localSpace = new GameObject("Local").transform;
        snow.systems = new[] { On<ParticleSystem>(snow.snow) };
        ParticleSystem.EmissionModule em = snow.systems[0].emission;
        em.rateOverTimeMultiplier = 50;
        snow.minSnowTimeMinutes = 2; snow.maxSnowTimeMinutes = 4; snow.forward = 2; snow.visszarakas = 100; snow.minSnowing = 0; snow.maxSnowing = 0.0001f;
        Engine.Frames(1);
        Assert.False(grass.gameObject.activeSelf);
        // The grass registers itself in m.Grasss even while it is hidden.
        Assert.Contains(grass.gameObject, m.Grasss);
        Assert.True(rp.enabled);
        // With BReflection on, the probe stays enabled, is time-sliced per face and joins
        // m.reflections.
        Assert.Equal(UnityEngine.Rendering.ReflectionProbeTimeSlicingMode.IndividualFaces, rp.timeSlicingMode);
        Assert.Contains(refl, m.reflections);
        // The haze camera gets a depth texture only once BHeatHaze is on and FStart is called
        // again.
        Assert.Equal(DepthTextureMode.None, hc.depthTextureMode);
        m.Settings.BHeatHaze = true;
        haze.FStart();
        Assert.Equal(DepthTextureMode.Depth, hc.depthTextureMode);
        Assert.False(snow.snow.activeSelf);

        disablefogoncamera nofog = Make<disablefogoncamera>("SkyCam");
        // OnPreRender turns global fog off around this camera's render and OnPostRender turns it
        // back on. The message carries a null argument.
        Engine.Send(nofog, "OnPreRender", null);
        Assert.False(RenderSettings.fog);
        Engine.Send(nofog, "OnPostRender", null);
        Assert.True(RenderSettings.fog);

        // With BSnow on and localSpace moved 500 away, one frame is enough for several changes.
        // The snow shows and sits at (9, 0, 0) for a player at (3, 0, 0). localSpace returns to
        // the origin, and emission stays at 50.
        m.Settings.BSnow = true;
        snow.localSpace.position = new Vector3(0, 0, 500);
        m.player.transform.position = new Vector3(3, 0, 0);
        Engine.Frames(1);
        Assert.True(snow.snow.activeSelf);
        Assert.Equal(new Vector3(9, 0, 0), snow.snow.transform.position);
        Assert.Equal(Vector3.zero, snow.localSpace.position);
        Assert.Equal(50f, snow.systems[0].emission.rateOverTimeMultiplier);

        // Destroying the grass and the probe removes them from both lists after one frame.
        Object.Destroy(grass.gameObject);
        Object.Destroy(rp.gameObject);
        Engine.Frames(1);
        Assert.Empty(m.Grasss);
        Assert.Empty(m.reflections);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ScopeCameraStaysOnWhileLookedThrough()
    {
        mainscript m = Main();
        tavcsoscript scope = Make<tavcsoscript>("Scope");
        scope.Cam = Make<Camera>("ScopeCam");
        scope.CamS = scope.Cam.gameObject;
        scope.CamR = new GameObject("Lens");
        scope.defM = Mat();
        scope.defRt = new RenderTexture(64, 64, 16);
        scope.R = new Renderer[] { On<MeshRenderer>(scope.CamR) };
        scope.heathaze = Make<postprocessingscript>("Haze");
        m.Settings.BHeatHaze = true;
        scope.V = 2;
        // After two frames the scope camera object is on and the lens object is off. The camera
        // renders into rt and the renderer uses M. One frame later both objects have switched.
        Engine.Frames(2);
        Assert.True(scope.CamS.activeSelf);
        Assert.False(scope.CamR.activeSelf);
        Assert.Same(scope.rt, scope.Cam.targetTexture);
        Assert.Same(scope.M, scope.R[0].material);
        Engine.Frames(1);
        Assert.False(scope.CamS.activeSelf);
        Assert.True(scope.CamR.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LightsFlickerAndPropsPickTheirLooks()
    {
        lightdither dither = Make<lightdither>("Candle");
        Light l = On<Light>(dither.gameObject);
        dither.dithers.Add(new lightdither.dither { speed = 1, speed2 = 1, minThershold = 0, maxThershold = 1, minValue = 0, maxValue = 2 });
        dither.dithers.Add(new lightdither.dither { speed = 1, speed2 = 1, minThershold = 2, maxThershold = 3, minValue = 5, maxValue = 6 });
        Engine.Frames(1);
        // After one frame the light's intensity equals the first entry's value plus 5.
        Assert.Equal(dither.dithers[0].value + 5f, l.intensity, 4);
        HashSet<float> seen = new HashSet<float>();
        // Sampled every 5 frames, 20 times, the intensity takes more than five distinct values.
        for (int i = 0; i < 20; i++) { Engine.Frames(5); seen.Add(l.intensity); }
        Assert.True(seen.Count > 5, "the flame flickers as time goes on");
        dither.max = true;
        Engine.Frames(1);
        // Setting max pins the intensity at 5. Setting min instead leaves only the first entry's
        // value.
        Assert.Equal(5f, l.intensity);
        dither.max = false; dither.min = true;
        Engine.Frames(1);
        Assert.Equal(dither.dithers[0].value, l.intensity);

        keepcandlelight candle = Make<keepcandlelight>("Stick");
        candle.Fire = new GameObject("Fire").transform;
        // The fire starts at (0, 0, 2). After the stick moves to (5, 1, 0), the fire sits 2 above
        // it at (5, 3, 0).
        candle.Fire.position = new Vector3(0, 0, 2);
        followrot fr = Make<followrot>("Follow");
        fr.TR1 = new GameObject("a").transform; fr.TR2 = new GameObject("b").transform;
        fr.TT1 = new GameObject("c").transform; fr.TT2 = new GameObject("d").transform;
        fr.TT1.rotation = Quaternion.Euler(0, 90, 0);
        turdscript turd = Make<turdscript>("Turd");
        turd.M = new[] { Mat() };
        turd.R = new Renderer[] { On<MeshRenderer>(turd.gameObject) };
        turd.G = new[] { new GameObject("g1"), new GameObject("g2"), new GameObject("g3") };
        cigiscript cigi = Make<cigiscript>("Cigi");
        cigi.R.AddRange(new Renderer[] { On<MeshRenderer>(new GameObject("c1")), On<MeshRenderer>(new GameObject("c2")) });
        Engine.Frames(1);
        candle.transform.position = new Vector3(5, 1, 0);
        Engine.Frames(1);
        Assert.Equal(new Vector3(5, 3, 0), candle.Fire.position);
        // followrot gives TR1 the 90-degree yaw of TT1.
        Assert.Equal(90f, fr.TR1.eulerAngles.y, 3);
        // turdscript puts its single material on its renderer and leaves exactly one of its three
        // G objects active.
        Assert.Same(turd.M[0], turd.R[0].material);
        Assert.Single(turd.G, g => g.activeSelf);
        Assert.Single(cigi.R, r => r.enabled);
        // cigiscript enables exactly one renderer: the one at index tipus.
        Assert.True(cigi.R[cigi.tipus].enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SwitchLightsLampsAndKeepsItsStateInTheBuilding()
    {
        Main();
        buildingscript b = Make<buildingscript>("House");
        flashlightscript sw = Make<flashlightscript>("Switch");
        sw.building = b;
        b.buttons.Add(sw);
        sw.mON = Mat(); sw.mOFF = Mat();
        sw.sound = AudioClip.Create("click", 0.2f);
        flashlightscript.Lamp lamp = new flashlightscript.Lamp
        {
            Lights = new[] { new GameObject("Lit") }, nLights = new[] { new GameObject("Unlit") },
            R = new Renderer[] { On<MeshRenderer>(new GameObject("Bulb")) }, Sources = new AudioSource[0],
            Working = new[] { new GameObject("Whole") }, nWorking = new[] { new GameObject("Shards") },
            breaktrigger = new[] { Make<breakablescript>("Glass") }
        };
        sw.Lamps.Add(lamp);
        Engine.Frames(1);
        // After one frame each breaktrigger points back to the switch, the lamps are off, and the
        // building's memory holds one button.
        Assert.Same(sw, lamp.breaktrigger[0].lamp);
        Assert.False(lamp.Lights[0].activeSelf);
        Assert.Single(b.memory.buttons);

        // TURN shows Lights, hides nLights, puts mON on the bulb renderer and stores value true in
        // memory.
        sw.TURN();
        Assert.True(lamp.Lights[0].activeSelf);
        Assert.False(lamp.nLights[0].activeSelf);
        Assert.Same(sw.mON, lamp.R[0].material);
        Assert.True(b.memory.buttons[0].value);

        // Breaking hides both light sets, shows nWorking and records broken as { true }.
        sw.Break(lamp.breaktrigger[0]);
        Assert.False(lamp.Lights[0].activeSelf);
        Assert.False(lamp.nLights[0].activeSelf);
        Assert.True(lamp.nWorking[0].activeSelf);
        Assert.Equal(new[] { true }, b.memory.buttons[0].broken);

        // SET restores the state from the value and the list: off and unbroken, so nLights show
        // again.
        sw.SET(false, new List<bool> { false });
        Assert.False(lamp.broken);
        Assert.True(lamp.nLights[0].activeSelf);
        Assert.False(b.memory.buttons[0].value);
        Assert.Empty(Engine.Exceptions);
    }

    // Flat ground at y = 0: rays pointing down from above it hit it; nothing else is hit.
    static void Ground()
    {
        // A ray that is not close to straight down, or that starts above max, finds nothing. The
        // returned distance equals the start height.
        Physics.RaycastHost = (ray, max, mask) => ray.direction.y < -0.9f && ray.origin.y >= 0 && ray.origin.y <= max
            ? new RaycastHit { point = new Vector3(ray.origin.x, 0, ray.origin.z), distance = ray.origin.y } : (RaycastHit?)null;
    }

    static vultureAI Vulture()
    {
        new GameObject("CustomSpace");
        GameObject g = new GameObject("Vulture");
        // The object stays inactive while its fields are filled, so the component's Awake and
        // OnEnable run only at SetActive(true), with everything in place.
        g.SetActive(false);
        vultureAI v = g.AddComponent<vultureAI>();
        v.RB = g.AddComponent<Rigidbody>();
        v.anim = g.AddComponent<Animator>();
        GameObject feet = new GameObject("Feet");
        feet.SetActive(false);
        v.groundedsens = feet.AddComponent<sens>();
        // The feet sensor reports ground from the start. Its object stays inactive, so its own
        // updates do not run.
        v.groundedsens.sensed = true;
        v.AION = v.alive = true;
        // Food starts at 2 against maxFood 10 and foodlimitM 0.5. By day the tests expect the bird
        // to begin by searching for food.
        v.maxFood = 10; v.foodlimitM = 0.5f; v.food = 2; v.foodDrain = 0.1f; v.foodGain = 5;
        v.scanDistance = 100; v.flyDist = 10; v.flyHeight = 15; v.minDist = 1; v.maxSpeed = 10; v.FdefWalkSpeed = 100;
        g.SetActive(true);
        return v;
    }

    [Fact]
    public void VultureSmellsCarrionFliesThereEatsThenSitsAndSleepsAtNight()
    {
        mainscript m = Main();
        m.napszak.nappal = true;
        Ground();
        GameObject carrion = new GameObject("Carrion");
        carrion.transform.position = new Vector3(40, 0, 0);
        On<smellsourcescript>(carrion);
        Collider[] near = { On<BoxCollider>(carrion) };
        // Only colliders within the queried radius of the point are returned, so the carrion at x
        // 40 falls inside scanDistance 100.
        Physics.OverlapSphereHost = (p, r, mask) => near.Where(c => (c.transform.position - p).magnitude <= r).ToArray();
        vultureAI v = Vulture();

        Engine.Frames(2);
        Assert.True(v.stateSearchFood);
        Assert.Same(carrion, v.selectedSmell.gameObject);
        // The flight target T is the carrion position lifted by flyHeight 15.
        Assert.Equal(new Vector3(40, 15, 0), v.T.position);
        Assert.True(v.go && v.fly);
        Assert.True(v.RB.velocity.x > 0);

        // Half a unit from the carrion, the vulture stops and eats.
        v.transform.position = new Vector3(40.5f, 0, 0);
        Engine.Frames(2);
        Assert.True(v.stateEat);
        Assert.False(v.go || v.fly);
        // After 100 frames food reaches maxFood 10, and eating gives way to sitting.
        Engine.Frames(100);
        Assert.False(v.stateEat);
        Assert.Equal(10f, v.food, 0);
        Assert.True(v.stateSit);
        Assert.False(v.stateSearchPlace || v.stateSleep);

        m.napszak.nappal = false; m.napszak.este = true;
        Engine.Frames(1);
        Assert.True(v.stateSleep);
        float fed = v.food;
        // While it sleeps, food does not drain.
        Engine.Frames(10);
        Assert.Equal(fed, v.food);
        m.napszak.este = false; m.napszak.reggeledik = true;
        // Setting m.napszak.reggeledik wakes it within two frames.
        Engine.Frames(2);
        Assert.False(v.stateSleep);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HungryVultureRoostsAtDuskAndSearchesWhenNothingSmells()
    {
        mainscript m = Main();
        Ground();
        GameObject tree = new GameObject("Tree");
        tree.transform.position = new Vector3(0, 0, 30);
        Collider[] near = { On<BoxCollider>(tree) };
        // Every overlap query returns the tree. The lambda captures the variable near, so
        // assigning it an empty array later changes what the host returns.
        Physics.OverlapSphereHost = (p, r, mask) => near;
        m.napszak.esteledik = true;
        vultureAI v = Vulture();
        Engine.Frames(2);
        Assert.True(v.stateSearchPlace);
        // With m.napszak.esteledik set, the vulture searches for a place, picks the tree and aims
        // 15 above it.
        Assert.Equal(new Vector3(0, 0, 30), v.selectedPos);
        Assert.Equal(new Vector3(0, 15, 30), v.T.position);
        v.transform.position = new Vector3(0, 0, 29.5f);
        m.napszak.esteledik = false; m.napszak.este = true;
        // Half a unit from the tree, switching to m.napszak.este puts it to sleep.
        Engine.Frames(2);
        Assert.True(v.stateSleep);

        m.napszak.este = false; m.napszak.nappal = true;
        near = new Collider[0];
        Engine.Frames(2);
        Assert.True(v.stateSearchFood);
        Assert.Null(v.selectedSmell);
        // With no smell source found, the search target is 20 ahead of the vulture and 15 up.
        Assert.Equal(v.transform.position + v.transform.forward * 20 + Vector3.up * 15, v.T.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RiddenVultureTakesOffOnJumpAloneAndStopsPushingOnceDead()
    {
        Main();
        Ground();
        vultureAI v = Vulture();
        // With AION off, it answers input: holding jump is expected to lift it straight up.
        v.AION = false; v.Cam = new GameObject("VultureCam"); v.Angle = 30;
        Input.Hold("jump");
        Engine.Frames(2);
        Assert.True(v.go && v.fly);
        Assert.True(v.RB.velocity.y > 0); // pushed straight up off the ground
        v.alive = false;
        Engine.Frame();
        // Velocity is sampled one frame after death and must not change over three more frames, so
        // no force is applied once it is dead.
        Vector3 dead = v.RB.velocity;
        Engine.Frames(3);
        Assert.False(v.go || v.turn || v.fly);
        Assert.Equal(dead, v.RB.velocity);
        Assert.Empty(Engine.Exceptions);
    }

    static nightterrorscript Terror(Vector3 at)
    {
        GameObject g = new GameObject("NightTerror");
        // Built inactive for the same reason as Vulture: every field is set before the component
        // activates.
        g.SetActive(false);
        g.transform.position = at;
        nightterrorscript t = g.AddComponent<nightterrorscript>();
        t.R = g.AddComponent<MeshRenderer>();
        t.Source = g.AddComponent<AudioSource>();
        t.Source.clip = AudioClip.Create("steps", 2);
        t.sounds = new[] { t.Source.clip };
        t.def = new GameObject("def"); t.angry = new GameObject("angry"); t.angry2 = new GameObject("angry2"); t.angryhead = new GameObject("head");
        t.breakable = g.AddComponent<breakablescript>();
        t.defgib = new GameObject("gib"); t.angrygib = new GameObject("agib"); t.angrygib2 = new GameObject("agib2");
        // Each min and max pair is equal, so every range has one value: chase distances 2 and 10,
        // and speed, volume and pitch of 1.
        t.minchasedist1 = t.maxchasedist1 = 2; t.minchasedist2 = t.maxchasedist2 = 10;
        t.minsearchspeed = t.maxsearchspeed = 1; t.minchasespeed = t.maxchasespeed = 1;
        t.minchasevolume = t.maxchasevolume = 1; t.minchasepitch = t.maxchasepitch = 1;
        t.raydist = 5; t.radius = 1.5f; t.height = 4;
        g.SetActive(true);
        return t;
    }

    [Fact]
    public void NightTerrorCreepsUpOnlyUnseenAtNight()
    {
        mainscript m = Main();
        m.crsrLocked = true;
        m.napszak.este = true;
        Ground();
        nightterrorscript t = Terror(new Vector3(0, 0, -20));
        Engine.Frames(1);
        // After one frame it is listed in m.nightTerrors, shows def, and uses defgib as its
        // breakable's gib.
        Assert.Contains(t, m.nightTerrors);
        Assert.True(t.def.activeSelf && !t.angry.activeSelf);
        Assert.Same(t.defgib, t.breakable.Gib);

        Assert.False(t.upd()); // 20 away: beyond its chase range of 10
        t.transform.position = new Vector3(0, 0, -8);
        // At 8 away, inside its range, upd returns true and moves it along +z toward the player.
        // The ground keeps it at y 0, and its steps play.
        Assert.True(t.upd());
        Assert.True(t.transform.position.z > -8 && t.transform.position.y == 0);
        Assert.True(t.Source.isPlaying);
        Vector3 was = t.transform.position;
        // The player turning to face it, a 180-degree yaw, stops it: upd returns false and it
        // stays where it was.
        m.player.Th.rotation = Quaternion.Euler(0, 180, 0);
        Engine.Frames(1);
        Assert.False(t.upd());
        Assert.Equal(was, t.transform.position);
        m.player.Th.rotation = Quaternion.identity;
        m.napszak.este = false;
        // With m.napszak.este off, upd returns false.
        Assert.False(t.upd());
        m.napszak.este = true;
        m.player.Bsitting = true;
        Engine.Frames(1);
        // While the player sits, upd returns true but the creature does not move.
        Assert.True(t.upd());
        Assert.Equal(was, t.transform.position);
        m.player.Bsitting = false;

        // With the raycast host cleared, rays find no ground. After upd, the creature is destroyed
        // within a frame and leaves m.nightTerrors.
        Physics.RaycastHost = null;
        t.upd();
        Engine.Frames(1);
        Assert.True(t == null);
        Assert.Empty(m.nightTerrors);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HardcoreTerrorChasesByDayAndKills()
    {
        mainscript m = Main();
        // hardcore is static, so the test restores false at its end.
        mainscript.hardcore = true;
        m.crsrLocked = true;
        m.Audio.name = "bell";
        m.player.SwindSource = On<AudioSource>(m.player.gameObject);
        m.player.DeadV = On<PostProcessVolume>(m.player.gameObject);
        Ground();
        nightterrorscript t = Terror(new Vector3(0, 0, 12));
        Engine.Frames(1);
        // In hardcore it starts evil, shows angry instead of def, and is not added to
        // m.nightTerrors.
        Assert.True(t.evil);
        Assert.True(t.angry.activeSelf && !t.def.activeSelf);
        Assert.DoesNotContain(t, m.nightTerrors);
        Engine.Frames(100);
        // Within 100 frames it reaches the player from 12 away. vterror ends at 3, and both m.died
        // and m.player.died are set.
        Assert.Equal(3, m.player.vterror);
        Assert.True(m.died);
        Assert.True(m.player.died);
        mainscript.hardcore = false;
        Assert.Empty(Engine.Exceptions);
    }

    static void Save()
    {
        GameObject g = new GameObject("SaveLoad");
        g.SetActive(false);
        saveloadmanagerscript.S = g.AddComponent<saveloadmanagerscript>();
        // The empty lists let a building add its memory entry and let spawned items be recorded.
        saveloadmanagerscript.S.save = new mainsaveclass { buildings = new List<buildingclass>(), items = new List<itemclass>() };
    }

    // Loot prefabs as the catalogue holds them: 0 error, 1 ammo box, 2 canister, 3 fender (a part), 4 hubcap.
    static GameObject[] Catalogue()
    {
        GameObject g = new GameObject("Catalogue");
        g.SetActive(false);
        itemdatabase.d = g.AddComponent<itemdatabase>();
        GameObject ammo = new GameObject("ammobox"); ammo.AddComponent<ammoscript>();
        // The canister's fluid capacity is 20.
        GameObject can = new GameObject("canister"); can.AddComponent<tankscript>().F.maxC = 20;
        GameObject part = new GameObject("fender"); part.AddComponent<partconditionscript>().enabled = false;
        GameObject[] items = { new GameObject("error"), ammo, can, part, new GameObject("hubcap") };
        foreach (GameObject i in items) i.AsPrefab();
        itemdatabase.d.items = items;
        // Fifty empty category slots, which the category test fills by index.
        itemdatabase.d.categories = new itemdatabase.category[50];
        return items;
    }

    static newRandomStuffSpawnScript.item Loot(GameObject g, int chance, params Transform[] places)
    {
        // chance is the item's weight, and each place wraps one transform.
        return new newRandomStuffSpawnScript.item { G = g, chance = chance, fluids = new mainscript.fluid[0],
            places = places.Select(t => new newRandomStuffSpawnScript.place { T = t }).ToArray() };
    }

    [Fact]
    public void BuildingRollsLootAndLightsOnFirstVisitAndComesBackFromMemory()
    {
        Main();
        Save();
        GameObject[] db = Catalogue();
        GameObject house = new GameObject("House");
        buildingscript b = house.AddComponent<buildingscript>();
        // Both light chances are 1, and the test expects the first visit to leave the light on.
        b.randomLight = b.randomLight2 = 1;
        flashlightscript sw = new GameObject("Switch").AddComponent<flashlightscript>();
        sw.transform.parent = house.transform;
        sw.building = b;
        sw.sound = AudioClip.Create("click", 0.2f);
        sw.Lamps.Add(new flashlightscript.Lamp { Lights = new[] { new GameObject("Lit") }, nLights = new GameObject[0], R = new Renderer[0],
            Sources = new AudioSource[0], Working = new GameObject[0], nWorking = new GameObject[0], breaktrigger = new breakablescript[0] });
        sw.Lamps[0].Lights[0].transform.parent = sw.transform;
        b.buttons.Add(sw);
        newRandomStuffSpawnScript spawner = new GameObject("Shelf").AddComponent<newRandomStuffSpawnScript>();
        spawner.transform.parent = house.transform;
        Transform shelf = new GameObject("Top").transform;
        shelf.parent = spawner.transform;
        shelf.localPosition = new Vector3(0, 2, 0);
        spawner.chanceToSpawn = 1;
        spawner.items = new[] { Loot(db[1], 1, shelf) };
        // With iNotWorn and ir1 5 to ir2 6, the spawned box is expected to hold exactly 5.
        spawner.items[0].iNotWorn = true; spawner.items[0].ir1 = 5; spawner.items[0].ir2 = 6;
        house.AsPrefab();

        GameObject h1 = Object.Instantiate(house, new Vector3(100, 0, 0), Quaternion.identity);
        // Both calls use the same building id, 7.
        h1.GetComponent<buildingscript>().SpawnStuff(7);
        h1.GetComponent<buildingscript>().RefreshFromMemory(7);
        Engine.Frames(1);
        // The first visit creates exactly one memory entry, with id 7 and the switch stored as on.
        buildingclass mem = saveloadmanagerscript.S.save.buildings.Single();
        Assert.Equal(7, mem.id);
        Assert.True(mem.buttons.Single().value);
        flashlightscript sw1 = h1.GetComponentInChildren<flashlightscript>();
        Assert.True(sw1.Lamps[0].Lights[0].activeSelf);
        ammoscript box = Object.FindObjectsOfType<ammoscript>().Single();
        Assert.Equal(5, box.ammo);
        // The box lands at the house position plus the shelf's local offset: (100, 0, 0) + (0, 2,
        // 0).
        Assert.Equal(new Vector3(100, 2, 0), box.transform.position);
        // The spawner object is left inactive after spawning.
        Assert.False(h1.GetComponentInChildren<newRandomStuffSpawnScript>(true).gameObject.activeSelf);

        sw1.TURN();
        // TURN writes the new off state into that same memory entry.
        Assert.False(mem.buttons[0].value);
        Object.Destroy(h1);
        Engine.Frames(1);
        // A second instance with id 7 reuses the memory: no new entry, no second box, and the
        // switch and lamp come back off.
        GameObject h2 = Object.Instantiate(house, new Vector3(100, 0, 0), Quaternion.identity);
        h2.GetComponent<buildingscript>().SpawnStuff(7);
        h2.GetComponent<buildingscript>().RefreshFromMemory(7);
        Engine.Frames(1);
        Assert.Single(saveloadmanagerscript.S.save.buildings);
        Assert.Single(Object.FindObjectsOfType<ammoscript>());
        Assert.False(h2.GetComponentInChildren<flashlightscript>().ON);
        Assert.False(h2.GetComponentInChildren<flashlightscript>().Lamps[0].Lights[0].activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NewSpawnerPicksByWeightAndRandomizesAmmoConditionAndFluids()
    {
        Main();
        GameObject[] db = Catalogue();
        newRandomStuffSpawnScript sp = Make<newRandomStuffSpawnScript>("Spot");
        Transform p1 = new GameObject("p1").transform, p2 = new GameObject("p2").transform;
        p1.position = new Vector3(1, 0, 0); p2.position = new Vector3(2, 0, 0);
        p2.parent = p1.parent = sp.transform;
        sp.chanceToSpawn = 1;
        // The weights are 1 and 6, so the ammo box is one share in seven, about 29 of 200 spawns.
        // The hubcap entry has no places.
        sp.items = new[] { Loot(db[1], 1, p1, p2), Loot(db[4], 6) };
        sp.items[0].fr1 = 3; sp.items[0].fr2 = 4;
        for (int i = 0; i < 200; i++) sp.Spawn();
        ammoscript[] boxes = Object.FindObjectsOfType<ammoscript>();
        Assert.InRange(boxes.Length, 10, 50); // one share of seven
        // With fr1 3 and fr2 4, every box holds 3 ammo.
        Assert.All(boxes, a => Assert.Equal(3, a.ammo));
        Assert.Contains(boxes, a => a.transform.position.x == 1);
        Assert.Contains(boxes, a => a.transform.position.x == 2);
        // After spawning, the weights are stored as running totals: 1, then 1 + 6 = 7.
        Assert.Equal(new[] { 1, 7 }, sp.items.Select(i => i.chance));

        newRandomStuffSpawnScript tank = Make<newRandomStuffSpawnScript>("Tank");
        tank.chanceToSpawn = 1;
        tank.items = new[] { Loot(db[2], 1), Loot(db[3], 0) };
        tank.items[0].fluids = new[] { new mainscript.fluid { fuel = 1 } };
        // With fr1 and fr2 both 8, the canister holds C 8 of the given fluid: fuel 1 and no h2o.
        tank.items[0].fr1 = tank.items[0].fr2 = 8;
        tank.items[1].ir1 = 1; tank.items[1].ir2 = 3;
        for (int i = 0; i < 20; i++) tank.Spawn();
        tankscript can = Object.FindObjectsOfType<tankscript>().First();
        Assert.Equal(1f, can.F.fuel);
        Assert.Equal(0f, can.F.h2o);
        Assert.Equal(8f, can.F.C);
        partconditionscript fender = Resources.FindObjectsOfTypeAll<partconditionscript>().First(p => p.gameObject.name == "fender(Clone)");
        Assert.True(fender.randomStart);
        Assert.Equal(1, fender.randomMin);
        // The fender carries ir1 and ir2 over as randomMin 1 and randomMax 3, with randomStart
        // set.
        Assert.Equal(3, fender.randomMax);

        newRandomStuffSpawnScript never = Make<newRandomStuffSpawnScript>("Never");
        // chanceToSpawn is left unset here, and Spawn creates nothing.
        never.items = new[] { Loot(db[4], 1) };
        int before = Object.FindObjectsOfType<GameObject>().Length;
        never.Spawn();
        Assert.Equal(before, Object.FindObjectsOfType<GameObject>().Length);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CategoryPickReachesEverySubcategory()
    {
        Main();
        Catalogue();
        itemdatabase.d.categories[1] = new itemdatabase.category(new[] { 2 }, false);
        itemdatabase.d.categories[2] = new itemdatabase.category(new[] { 3 }, false);
        // Category 3 holds item 1 plus subcategories 1 and 2, which hold items 2 and 3. 300 picks
        // reach all three and never item 0.
        itemdatabase.d.categories[3] = new itemdatabase.category(new[] { 1 }, false) { categories = new[] { 1, 2 } };
        newRandomStuffSpawnScript sp = Make<newRandomStuffSpawnScript>("Spot");
        List<int> got = Enumerable.Range(0, 300).Select(i => sp.selectId(3)).ToList();
        Assert.DoesNotContain(0, got);
        Assert.Contains(1, got);
        Assert.Contains(2, got);
        Assert.Contains(3, got);

        sp.chanceToSpawn = 1;
        // An entry with prefab car draws from the car category, which holds only item 4, the
        // hubcap.
        sp.items = new[] { new newRandomStuffSpawnScript.item { prefab = "car", fluids = new mainscript.fluid[0], places = new newRandomStuffSpawnScript.place[0] } };
        itemdatabase.d.categories[(int)itemdatabase.k.car] = new itemdatabase.category(new[] { 4 }, false);
        sp.Spawn();
        Assert.NotNull(GameObject.Find("hubcap(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OldSpawnerPicksByWeightAtWeightedPlaces()
    {
        Main();
        GameObject[] db = Catalogue();
        Transform p1 = new GameObject("p1").transform, p2 = new GameObject("p2").transform;
        p2.position = new Vector3(0, 0, 5);
        for (int i = 0; i < 200; i++)
        {
            randomStuffSpawnScript r = Make<randomStuffSpawnScript>("Old");
            // Each of the 200 spawners has chanceNoSpawn 2 against stuff weights 3 and 5 and place
            // weights 1 and 3, and rolls twice.
            r.chanceNoSpawn = 2;
            r.stuffs.Add(new randomStuffSpawnScript.stuff { prefab = db[1], chance = 3 });
            r.stuffs.Add(new randomStuffSpawnScript.stuff { prefabs = new List<GameObject> { db[4], db[3] }, chance = 5 });
            r.places.Add(new randomStuffSpawnScript.place { t = p1, chance = 1 });
            r.places.Add(new randomStuffSpawnScript.place { t = p2, chance = 3 });
            r.Spawn(7, 8, 0, 0);
            r.Spawn(7, 8, 0, 0);
        }
        ammoscript[] boxes = Object.FindObjectsOfType<ammoscript>();
        int hubcaps = Object.FindObjectsOfType<GameObject>().Count(g => g.name == "hubcap(Clone)");
        Assert.InRange(boxes.Length, 50, 135);
        Assert.InRange(hubcaps, 10, 90);
        // Every box spawned by Spawn(7, 8, 0, 0) holds 7, and boxes appear at both places.
        Assert.All(boxes, b => Assert.Equal(7, b.ammo));
        Assert.Contains(boxes, b => b.transform.position.z == 5);
        Assert.Contains(boxes, b => b.transform.position.z == 0);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpawnersGiveEachWeightShareOneRollValue()
    {
        Main();
        GameObject[] db = Catalogue();
        Transform p1 = new GameObject("p1").transform, p2 = new GameObject("p2").transform;
        p2.position = new Vector3(0, 0, 5);
        for (int i = 0; i < 40; i++) // equal weights: the last entry and the last place come up too
        {
            randomStuffSpawnScript r = Make<randomStuffSpawnScript>("Old");
            r.stuffs.Add(new randomStuffSpawnScript.stuff { prefab = db[1], chance = 1 });
            r.stuffs.Add(new randomStuffSpawnScript.stuff { prefab = db[4], chance = 1 });
            r.places.Add(new randomStuffSpawnScript.place { t = p1, chance = 1 });
            r.places.Add(new randomStuffSpawnScript.place { t = p2, chance = 1 });
            r.Spawn();
        }
        GameObject[] made = Object.FindObjectsOfType<GameObject>().Where(g => g.name.EndsWith("(Clone)")).ToArray();
        Assert.Contains(made, g => g.name == "hubcap(Clone)");
        Assert.Contains(made, g => g.transform.position.z == 5);

        // Boxes from the first half are counted first, so only the new spawner's boxes are
        // measured.
        int boxes = Object.FindObjectsOfType<ammoscript>().Length;
        newRandomStuffSpawnScript sp = Make<newRandomStuffSpawnScript>("Spot");
        sp.chanceToSpawn = 1;
        sp.items = new[] { Loot(db[1], 1), Loot(db[4], 1) };
        for (int i = 0; i < 600; i++) sp.Spawn();
        Assert.InRange(Object.FindObjectsOfType<ammoscript>().Length - boxes, 240, 350); // half of 600
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StuffSpawnPicksInListOrder()
    {
        stuffspawn s = Make<stuffspawn>("Props");
        GameObject rock = new GameObject("rock").AsPrefab(), bush = new GameObject("bush").AsPrefab();
        s.items.Add(new stuffspawn.Item(rock, 0.2f));
        s.items.Add(new stuffspawn.Item(bush, 0.6f));
        // Fixed roll values: 0.1 picks rock, 0.5 picks bush and 0.7 picks nothing. A roll of 0 is
        // also expected to pick nothing.
        Assert.Same(rock, s.randomItem(0.1f));
        Assert.Same(bush, s.randomItem(0.5f));
        Assert.Null(s.randomItem(0.7f));
        Assert.Null(s.randomItem(0f));
        // Over 200 free rolls, each outcome appears, including no pick.
        GameObject[] picks = Enumerable.Range(0, 200).Select(i => s.randomItem()).ToArray();
        Assert.Contains(rock, picks);
        Assert.Contains(bush, picks);
        Assert.Contains(null, picks);
        // Generate parents the new object to the given transform and gives it a yaw between 0 and
        // 180.
        GameObject g = s.Generate(rock, Vector3.one, s.transform);
        Assert.Same(s.transform, g.transform.parent);
        Assert.InRange(g.transform.eulerAngles.y, 0f, 180f);
    }
}
