/*
 * Builds test fixtures for the player, item and car tests: a configured mainscript registered as
 * mainscript.M, a player rig, and a car with an engine in its slot. Each root object is inactive
 * while it is built, so the components' own Awake and Update wait until a test activates them.
 * Player and Car take the mainscript that Main returned, and Player links itself back through
 * m.player. Parts fills public fields by reflection, giving each named field a child of the
 * component and choosing what to store from the field's type.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;

/// <summary>Small builders for the player, item and car tests: only what those paths read.</summary>
static class PlayerKit
{
    /// <summary>A component on an inactive holder: its own Awake/Update never run.</summary>
    public static T Idle<T>() where T : Component
    {
        // The holder is deactivated before AddComponent, so Unity defers the component's Awake
        // until the holder is activated.
        var g = new GameObject(typeof(T).Name); g.SetActive(false);
        return g.AddComponent<T>();
    }

    public static Transform T(string name, Transform parent, Vector3 local = default(Vector3))
    {
        // The parent is set before localPosition, so the offset is measured from the parent; with
        // a null parent the object sits at the scene root and the local and world positions are
        // the same.
        var t = new GameObject(name).transform; t.parent = parent; t.localPosition = local; return t;
    }

    public static mainscript Main()
    {
        var m = Idle<mainscript>();
        // Registered as the static instance before the rest of the setup, so later builders and
        // tests reach this object through mainscript.M.
        mainscript.M = m;
        // Every sensitivity and max factor is 1, and each control has a fixed name; fields left
        // out keep their defaults.
        m.Settings = new settingsscript.setting {
            FMouseSensXY = 1, FMouseSensX = 1, FMouseSensY = 1, FMouseSensZ = 1, FMouseMove = 1, FMouseRot = 1,
            FFieldOfViewFoot = 70, FFieldOfViewCar = 65, FKeyLookSens = 1, FSound = 1, BHelp = true,
            CSSteer = "wheel", CSGas = "gas", CSBrake = "brake", CSClutch = "clutch", CSHandBrake = "handbrake",
            CFSteerSens = 1, CFGasSens = 1, CFBrakeSens = 1, CFClutchSens = 1, CFHandBrakeSens = 1,
            CFSteerMax = 1, CFGasMax = 1, CFBrakeMax = 1, CFClutchMax = 1, CFHandBrakeMax = 1 };
        m.crsrLocked = true; m.noRandom = true; m.showcrosshair2 = true;
        m.nG = Idle<newGenScript>(); m.nG.firstTerrain = true;
        EngineTest.OneShots(m);
        m.Mixer = new AudioMixer(); m.defGroup = new AudioMixerGroup();
        // The current temperature of 20 lies midway between the night value of 10 and the day
        // value of 30.
        m.napszak = Idle<napszakvaltakozas>(); m.napszak.temp = 20; m.napszak.tempNight = 10; m.napszak.tempDay = 30;
        m.menu = Idle<menuhandler>();
        // Each name must be a public field of menuhandler; otherwise GetField returns null and
        // SetValue throws. All five Text components share the menu's GameObject.
        foreach (string n in new[] { "TSteer", "TThrottle", "TBrake", "TClutch", "THandBrake" })
            typeof(menuhandler).GetField(n).SetValue(m.menu, m.menu.gameObject.AddComponent<UnityEngine.UI.Text>());
        m.maxCarVelocity = 100; m.tempDifferenceModifier = 10;
        m.defConsumption = 1; m.minCarTemp = -50; m.maxCarTemp = 150; m.minCoolSoundTemp = 1000;
        m.autoShiftMinTime = 0.1f; m.autoShiftStopSpeed = 2;
        return m;
    }

    /// <summary>The player prefab's parts: body, head, camera, foot and interior sensors.</summary>
    public static fpscontroller Player(mainscript m)
    {
        // The root stays inactive, so fpscontroller's Awake does not run while its fields are
        // filled in.
        var g = new GameObject("player"); g.SetActive(false);
        var p = g.AddComponent<fpscontroller>();
        p.RB = g.AddComponent<Rigidbody>(); p.RB.mass = 80;
        p.Tb = g.transform;
        // The standing and head anchors all sit 1.7 above the body's origin, and the prone head
        // sits at 0.3.
        p.TdefStandPos = T("stand", p.Tb, new Vector3(0, 1.7f, 0));
        p.TStandHeadPos = T("standhead", p.Tb, new Vector3(0, 1.7f, 0));
        p.TProneHeadPos = T("prone", p.Tb, new Vector3(0, 0.3f, 0));
        p.THeadDir = T("headdir", p.Tb, new Vector3(0, 1.7f, 0));
        p.THeadLean = T("lean", p.Tb, new Vector3(0, 1.7f, 0));
        p.THeadBob = T("bob", p.Tb, new Vector3(0, 1.7f, 0));
        p.Th = T("head", p.Tb, new Vector3(0, 1.7f, 0));
        // The three cameras are children of the head transform, so they move with it.
        p.Cam = T("cam", p.Th).gameObject.AddComponent<Camera>();
        p.farCamera = T("far", p.Th).gameObject.AddComponent<Camera>();
        p.skyCamera = T("sky", p.Th).gameObject.AddComponent<Camera>();
        p.defCamscript = Idle<camscript>();
        p.screenshot = Idle<screenshotscript>();
        p.ppc = Idle<postprocesscontrol>();
        p.mixer = new AudioMixer();
        // The interior sensor has no parent, so it sits at the scene root instead of moving with
        // the player.
        p.interiorsens = T("interiorsens", null).gameObject.AddComponent<sens2>();
        p.grounded = T("feet", p.Tb).gameObject.AddComponent<sens>();
        p.canwalljump = T("wall", p.Tb).gameObject.AddComponent<sens>();
        p.canwalljump2 = T("wall2", p.Tb).gameObject.AddComponent<sens>();
        p.piss = Idle<tankcapscript>();
        p.heatHaze = new GameObject("heathaze");
        p.grasstrail = T("grass", p.Tb).gameObject.AddComponent<ParticleSystem>();
        p.SwindSource = g.AddComponent<AudioSource>();
        p.tnezo = Idle<talajnezo>();
        p.Feet2 = T("feet2", p.Tb).gameObject.AddComponent<SphereCollider>();
        p.CBody = T("body", p.Tb).gameObject.AddComponent<CapsuleCollider>();
        // Only the body capsule is listed in C; the Feet2 sphere is left out.
        p.C = new Collider[] { p.CBody };
        p.DeadV = T("dead", p.Tb).gameObject.AddComponent<PostProcessVolume>();
        p.TInv = T("inv", p.Tb); p.RH = T("righthand", p.Th, new Vector3(0.3f, -0.3f, 0.5f));
        p.TpickedUpPos = T("pickpos", p.Th, new Vector3(0, 0, 1.2f));
        p.TpickedUpParent = T("pickparent", null); p.TpickedUpParent2 = T("pickparent2", null);
        Scenes.PlayerValues(p); // as the start's player holds them
        p.mind = true;
        // The link back from the mainscript lets code that starts from mainscript.M find this
        // player.
        m.player = p;
        return p;
    }

    /// <summary>Gives each named field of c a fresh object of its type on a child of c.</summary>
    public static void Parts(Component c, params string[] names)
    {
        foreach (string n in names) {
            // GetField finds public fields only; a name that is not a public field gives null, and
            // reading FieldType then throws.
            var f = c.GetType().GetField(n);
            var t = T(n, c.transform);
            // A Transform field gets the child itself and a GameObject field gets the child's
            // GameObject. Renderer is abstract, so a Renderer field gets a MeshRenderer. Any other
            // type is added as a component of that exact type; for example, an AudioSource field
            // gets a new AudioSource on a child named after the field.
            object v = f.FieldType == typeof(Transform) ? (object)t
                : f.FieldType == typeof(GameObject) ? t.gameObject
                : f.FieldType == typeof(Renderer) ? t.gameObject.AddComponent<MeshRenderer>()
                : t.gameObject.AddComponent(f.FieldType);
            f.SetValue(c, v);
        }
    }

    /// <summary>A car as its prefab holds it: body, fuel tank, driver seat, engine in its slot, two driven wheels.</summary>
    public static carscript Car(mainscript m)
    {
        // The car root stays inactive for the same reason as the player, so carscript's own setup
        // waits until a test activates it.
        var g = new GameObject("car"); g.SetActive(false);
        var c = g.AddComponent<carscript>();
        c.RB = g.AddComponent<Rigidbody>(); c.RB.mass = 1000;
        c.Tank = g.AddComponent<tankscript>();
        // The fuel tank holds 20 of its 40 capacity, so it starts half full.
        c.Tank.F = new mainscript.fluid { fuel = 1, maxC = 40, C = 20 };
        Parts(c, "psSmoke", "KmhObj", "Cam", "CamRot", "RLamp1", "RLamp2", "HLamp1", "HLamp2", "FLamp1", "FLamp2",
            "fekLight1", "fekLight2", "reverseLight1", "reverseLight2", "SBrake", "centerOfMass", "TsteerWheel",
            "interiorLightswitch", "SSounds", "SHornSound", "SReverseSound", "SValtoSound", "LinteriorLight", "SinteriorLightSource");
        // Parts gave KmhObj an active child object, so it is switched off here.
        c.KmhObj.SetActive(false);
        // There are five gears in order: ratio -3, a gear with the default ratio, then 3, 2 and 1.
        c.gears = new[] { new carscript.gearc { ratio = -3 }, new carscript.gearc(), new carscript.gearc { ratio = 3 }, new carscript.gearc { ratio = 2 }, new carscript.gearc { ratio = 1 } };
        c.differentialRatio = 4; c.startingTime = 0.1f; c.brakePower = 1000; c.steerAngle = 30;
        c.valtoSounds = new[] { new AudioClip() };
        var seat = T("seat", g.transform, new Vector3(0, 1, 0)).gameObject.AddComponent<seatscript>();
        // The same seat is both driverSeat0 and driverSeat1, and it points back at this car.
        seat.sitPos = T("sitpos", seat.transform); seat.Car = c; seat.driverSeat0 = seat.driverSeat1 = true; seat.rotLimit = 120;
        seat.gameObject.AddComponent<BoxCollider>();
        c.driverSeat = seat;
        foreach (string w in new[] { "RL", "RR" }) c.WHDriven.Add(T(w, g.transform).gameObject.AddComponent<WheelCollider>());
        c.EngineSlot = T("engineslot", g.transform).gameObject.AddComponent<partslotscript>();
        var e = T("engine", c.EngineSlot.transform).gameObject.AddComponent<enginescript>();
        // The engine's part is marked as started, and its slot is disabled.
        c.EngineSlot.part = e.gameObject.AddComponent<partscript>(); c.EngineSlot.part.started = true; c.EngineSlot.enabled = false;
        // The engine's oil tank is full, at 5 of 5.
        e.T = e.gameObject.AddComponent<tankscript>(); e.T.F = new mainscript.fluid { oil = 1, maxC = 5, C = 5 };
        Parts(e, "SMotor", "SAlap", "TMove");
        e.SStart = e.SStop = new AudioClip();
        e.FuelConsumption = new mainscript.fluid { fuel = 1, C = 1 };
        // Keyframe(time, value) gives flat tangents, so the torque peaks at 200 Nm at 3000 rpm,
        // which matches maxNm. Between two keys the curve eases: at 1500 rpm it gives (50 + 200) /
        // 2 = 125 Nm.
        e.torqueCurve = new AnimationCurve(new Keyframe(0, 50), new Keyframe(3000, 200), new Keyframe(6000, 150));
        // The starter speed of 600 rpm is above the shutdown speed of 300 rpm, and maxRpm matches
        // the curve's last key at 6000.
        e.maxRpm = 6000; e.maxNm = 200; e.maxNmBrake = 50; e.starterRpm = 600; e.shutdownRpm = 300; e.startNm = 100; e.startSpeed = 5;
        e.minSuppliedFuel = 0.15f; e.rpmChange = 5; e.outputchangeUp = 5; e.brakechangeUp = 5; e.consumptionM = 1; e.modifier = 1;
        e.OilConsumptionModifier = 1; e.minOptimalTemp2 = 110; e.maxOptimalTemp2 = 140; e.temp = 20;
        // The automatic shift window of 1500 to 4500 rpm lies inside the curve's range.
        e.autoShiftMinRpm = 1500; e.autoShiftMaxRpm = 4500;
        c.lowFuelValue = 5; c.lowOilValue = 1; c.ledOilTestRpm = 400; c.ledBatteryTestRpm = 400;
        return c;
    }
}
