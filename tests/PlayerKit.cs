using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;

/// <summary>Small builders for the player, item and car tests: only what those paths read.</summary>
static class PlayerKit
{
    public static GameObject Off = null;

    /// <summary>A component on an inactive holder: its own Awake/Update never run.</summary>
    public static T Idle<T>() where T : Component
    {
        var g = new GameObject(typeof(T).Name); g.SetActive(false);
        return g.AddComponent<T>();
    }

    public static Transform T(string name, Transform parent, Vector3 local = default(Vector3))
    {
        var t = new GameObject(name).transform; t.parent = parent; t.localPosition = local; return t;
    }

    public static mainscript Main()
    {
        var m = Idle<mainscript>();
        mainscript.M = m;
        m.Settings = new settingsscript.setting {
            FMouseSensXY = 1, FMouseSensX = 1, FMouseSensY = 1, FMouseSensZ = 1, FMouseMove = 1, FMouseRot = 1,
            FFieldOfViewFoot = 70, FFieldOfViewCar = 65, FKeyLookSens = 1, FSound = 1, BHelp = true,
            CSSteer = "wheel", CSGas = "gas", CSBrake = "brake", CSClutch = "clutch", CSHandBrake = "handbrake",
            CFSteerSens = 1, CFGasSens = 1, CFBrakeSens = 1, CFClutchSens = 1, CFHandBrakeSens = 1,
            CFSteerMax = 1, CFGasMax = 1, CFBrakeMax = 1, CFClutchMax = 1, CFHandBrakeMax = 1 };
        m.crsrLocked = true; m.noRandom = true; m.showcrosshair2 = true;
        m.nG = Idle<newGenScript>(); m.nG.firstTerrain = true;
        typeof(mainscript).GetField("OneShotAudios", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new List<AudioSource>());
        m.Audio = new GameObject("audio"); m.Audio.AddComponent<AudioSource>(); m.Audio.AsPrefab();
        m.Mixer = new AudioMixer(); m.defGroup = new AudioMixerGroup();
        m.napszak = Idle<napszakvaltakozas>();
        m.maxCarVelocity = 100; m.tempDifferenceModifier = 10;
        m.defConsumption = 1; m.minCarTemp = -50; m.maxCarTemp = 150; m.minCoolSoundTemp = 1000;
        m.autoShiftMinTime = 0.1f; m.autoShiftStopSpeed = 2;
        return m;
    }

    /// <summary>The player prefab's parts: body, head, camera, foot and interior sensors.</summary>
    public static fpscontroller Player(mainscript m)
    {
        var g = new GameObject("player"); g.SetActive(false);
        var p = g.AddComponent<fpscontroller>();
        p.RB = g.AddComponent<Rigidbody>(); p.RB.mass = 80;
        p.Tb = g.transform;
        p.TdefStandPos = T("stand", p.Tb, new Vector3(0, 1.7f, 0));
        p.TStandHeadPos = T("standhead", p.Tb, new Vector3(0, 1.7f, 0));
        p.TProneHeadPos = T("prone", p.Tb, new Vector3(0, 0.3f, 0));
        p.THeadDir = T("headdir", p.Tb, new Vector3(0, 1.7f, 0));
        p.THeadLean = T("lean", p.Tb, new Vector3(0, 1.7f, 0));
        p.THeadBob = T("bob", p.Tb, new Vector3(0, 1.7f, 0));
        p.Th = T("head", p.Tb, new Vector3(0, 1.7f, 0));
        p.Cam = T("cam", p.Th).gameObject.AddComponent<Camera>();
        p.farCamera = T("far", p.Th).gameObject.AddComponent<Camera>();
        p.skyCamera = T("sky", p.Th).gameObject.AddComponent<Camera>();
        p.defCamscript = Idle<camscript>();
        p.screenshot = Idle<screenshotscript>();
        p.ppc = Idle<postprocesscontrol>();
        p.mixer = new AudioMixer();
        p.interiorsens = T("interiorsens", null).gameObject.AddComponent<sens2>();
        p.grounded = T("feet", p.Tb).gameObject.AddComponent<sens>();
        p.canwalljump = T("wall", p.Tb).gameObject.AddComponent<sens>();
        p.canwalljump2 = T("wall2", p.Tb).gameObject.AddComponent<sens>();
        p.piss = Idle<tankcapscript>();
        p.heatHaze = new GameObject("heathaze");
        p.grasstrail = T("grass", p.Tb).gameObject.AddComponent<ParticleSystem>();
        p.SwindSource = g.AddComponent<AudioSource>();
        p.tnezo = Idle<talajnezo>();
        p.RoadWalk = p.SandWalk = new[] { new AudioClip() };
        p.Feet2 = T("feet2", p.Tb).gameObject.AddComponent<SphereCollider>();
        p.CBody = T("body", p.Tb).gameObject.AddComponent<CapsuleCollider>();
        p.C = new Collider[] { p.CBody };
        p.DeadV = T("dead", p.Tb).gameObject.AddComponent<PostProcessVolume>();
        p.inventory = new List<pickupable> { null, null, null, null };
        p.TInv = T("inv", p.Tb); p.RH = T("righthand", p.Th, new Vector3(0.3f, -0.3f, 0.5f));
        p.TpickedUpPos = T("pickpos", p.Th, new Vector3(0, 0, 1.2f));
        p.TpickedUpParent = T("pickparent", null); p.TpickedUpParent2 = T("pickparent2", null);
        p.FdefMaxSpeed = 3; p.FspeedM = 1; p.FrunM = 2; p.FduckM = 0.5f; p.FProneM = 0.2f; p.ctrlDuckValue = 0.5f;
        p.duckValue = 1; p.FmaxFall = 50; p.FjumpForce = 250; p.deathVelocityChange = 15; p.FleanDist = 0.5f;
        p.FrayRange = 3; p.interiorLerpM = 5; p.defInteriorM = 0.3f; p.FHeadLerp = 10; p.FduckLerp = 5;
        p.maxWeight = 50; p.minWeight = 1; p.pickupForceM = 10; p.maxPickupForce = 20; p.dropDist = 2; p.maxPickupDist = 1;
        p.minThrowForce = 0.1f; p.throwForceM = 10; p.throwForceGain = 2; p.inventorySwapGain = 5;
        p.mind = true;
        m.player = p;
        return p;
    }
}
