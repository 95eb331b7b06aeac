// The start's builder of "SceneNewRandom": the game scene.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Gives each empty engine-typed field of a script (GameObject, Transform, Material, AudioClip,
    /// AudioMixer, engine components) a blank object of its own under parent, named after the field;
    /// fields of the given script types get that script.
    /// </summary>
    public static T Fill<T>(T mb, Transform parent, params Type[] scripts) where T : MonoBehaviour
    {
        // Wire runs first, so UI fields get their objects and change handlers. The loop below then
        // finds them already set and skips them. Without this, the UnityEngine.UI types would
        // match the engine-component branch and get bare components with no handler.
        Wire(mb, parent);
        // Only public instance fields are seen, so private or static references are never filled.
        foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // Fields of non-engine types (lists, numbers, arrays) and fields that already hold an
            // object are left alone. This is why a caller can assign a reference first and keep
            // it, as BuildGame does with fp.RB and fp.Cam.
            if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || (f.GetValue(mb) as UnityEngine.Object) != null) continue;
            object v = null;
            if (t == typeof(GameObject)) v = Obj(f.Name, parent);
            else if (t == typeof(Transform)) v = Obj(f.Name, parent).transform;
            else if (t == typeof(Material)) v = new Material(Shader.Find("Standard"));
            else if (t == typeof(AudioClip)) v = AudioClip.Create(f.Name, 1f);
            else if (t == typeof(AudioMixer) || t == typeof(AudioMixerGroup)) v = Activator.CreateInstance(t);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Namespace ?? "").StartsWith("UnityEngine") || Array.IndexOf(scripts, t) >= 0)
                v = Obj(f.Name, parent).AddComponent(t);
            // v stays null for every type that no branch matches, for example Texture2D or Mesh.
            // Such fields are not written.
            if (v != null) f.SetValue(mb, v);
        }
        // Returning the script lets a call be chained, as with the tank body and caps further
        // down.
        return mb;
    }

    static GameObject Tile(string name)
    {
        // A tile prefab with mesh components and a MeshCollider. One call's result is shared by
        // all three near or all three far terrain kinds.
        return Prefab(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
    }

    /// <summary>The player's four inventory slots (keys i1-i4), blank step sounds, and its walking, carrying and throwing values.</summary>
    public static void PlayerValues(fpscontroller fp)
    {
        // The list is built from a four-element array of nulls, so Count is 4 from the start with
        // every slot empty, not 0.
        fp.inventory = new System.Collections.Generic.List<pickupable>(new pickupable[4]);
        // The chained assignment gives both surfaces the same one-clip array, so a change to one
        // element shows on both.
        fp.RoadWalk = fp.SandWalk = new[] { AudioClip.Create("Step", 1f) };
        fp.mass = 80; fp.FdefMaxSpeed = 3; fp.FspeedM = 1; fp.FrunM = 2; fp.FduckM = 0.5f; fp.FProneM = 0.2f; fp.FGripM = 0.5f;
        fp.FairM = 100; fp.FjumpForce = 250; fp.FinverseDuck = 0.5f; fp.FmaxFall = 50; fp.deathVelocityChange = 15;
        fp.ctrlDuckValue = 0.5f; fp.duckValue = 1; fp.FleanDist = 0.5f; fp.FHeadLerp = 10; fp.FduckLerp = 5;
        fp.walkBobSpeed = 10; fp.walkBobSpeedRB = 1; fp.maxWalkBob = 0.05f; fp.walkbobSoundF = 0.04f; fp.stepSound = 1;
        fp.FrayRange = 3; fp.CanGetOutDist = 3; fp.interiorLerpM = 5; fp.defInteriorM = 0.3f; fp.inventorySwapGain = 5;
        fp.maxWeight = 50; fp.minWeight = 1; fp.pickupForceM = 10; fp.maxPickupForce = 20; fp.maxPickupDist = 1; fp.dropDist = 2;
        fp.minThrowForce = 0.1f; fp.maxThrowForce = 1; fp.throwForceM = 10; fp.throwForceGain = 2;
    }

    public static void BuildGame()
    {
        AirPlaneSpawnScript planes = Obj("AirPlanes").AddComponent<AirPlaneSpawnScript>();
        planes.AirPlanePrefab = new[] { Prefab("AirPlane1"), Prefab("AirPlane2") };
        planes.minSpawnTime = 60; planes.maxSpawnTime = 120; planes.destroyDistance = 3000; planes.spawnDistance = 2000;
        itemdatabase db = Add<itemdatabase>("itemdatabase", planes.transform);
        RenderSettings.skybox = new Material(Shader.Find("Standard"));
        // One AI car prefab, carrying the save, condition and tank scripts, serves all three
        // traffic fields below.
        GameObject aiCar = Prefab("AICar", typeof(tosaveitemscript), typeof(partconditionscript), typeof(tankscript));
        // AI traffic comes from these; gcar02full stays empty so the mod's conversions of it stop early
        db.gcar01full = db.gcar03full = db.gbus = aiCar;
        db.gerror = Prefab("error", typeof(tosaveitemscript));
        // This runs after the named assignments above, and the null check keeps those. Every other
        // field typed exactly GameObject gets a blank prefab named after itself; for example, cola
        // gets a prefab named "cola". GameObject arrays do not match the type test and stay null.
        foreach (FieldInfo f in typeof(itemdatabase).GetFields())
            if (f.FieldType == typeof(GameObject) && f.GetValue(db) == null && f.Name != "gcar02full") f.SetValue(db, Prefab(f.Name));

        // the pause menu and the HUD
        Transform canvas = Obj("Canvas").transform;
        canvas.gameObject.AddComponent<Canvas>();
        // menuhandler sits on its own root object, while its menu, settings, save screen and HUD
        // all sit under the canvas.
        menuhandler mh = Obj("MenuHandler").AddComponent<menuhandler>();
        mh.Menu = Obj("Menu", canvas);
        Transform menu = mh.Menu.transform;
        Btn("Continue", menu, () => mh.PressedContinue());
        Btn("Settings", menu, () => mh.PressedSettings());
        mh.ButtonMainMenu = Btn("Main Menu", menu, () => mh.PressedMainMenu()).gameObject;
        mh.SureMainMenu = Obj("SureMainMenu", menu);
        Btn("Yes", mh.SureMainMenu.transform, () => mh.PressedMainMenuYes());
        Btn("No", mh.SureMainMenu.transform, () => mh.PressedMainMenuNo());
        mh.ButtonExit = Btn("Exit", menu, () => mh.PressedExit()).gameObject;
        mh.SureExit = Obj("SureExit", menu);
        Btn("Yes", mh.SureExit.transform, () => mh.PressedExitYes());
        Btn("No", mh.SureExit.transform, () => mh.PressedExitNo());
        mh.Settings = Settings(canvas, mh);
        // Obj makes active objects, so the two confirmation panels are hidden only after their
        // buttons are built, and they start closed.
        mh.SureMainMenu.SetActive(false);
        mh.SureExit.SetActive(false);
        // This scene has no main menu script, so SaveScreen receives null for it and builds its
        // own DataFromMenu prefab.
        mh.SaveLoad = SaveScreen(canvas, null, mh);
        Btn("Save Game", menu, () => mh.SaveLoad.PressedOpen());
        Transform hud = Obj("HUD", canvas).transform;
        mh.GSteerValues = Obj("SteerValues", hud);
        // Reflection sets the five steering readouts by field name. A name that is not a public
        // field makes GetField return null, and the SetValue call then throws.
        foreach (string n in new[] { "TSteer", "TThrottle", "TBrake", "TClutch", "THandBrake" })
            typeof(menuhandler).GetField(n).SetValue(mh, Label(n, mh.GSteerValues.transform, ""));
        // Fill comes last, so the menu, panels, settings, save screen and readouts set above are
        // kept. Only the remaining empty fields get objects under the HUD.
        Fill(mh, hud);

        // the player
        GameObject pl = Obj("Player");
        fpscontroller fp = pl.AddComponent<fpscontroller>();
        // RB and Cam are assigned before Fill, so Fill finds them set and adds no second Rigidbody
        // or Camera.
        fp.RB = pl.AddComponent<Rigidbody>();
        fp.mind = true;
        pl.AddComponent<visszarako>().rb = true;
        fp.Cam = Add<Camera>("Cam", pl.transform);
        fp.Cam.tag = "MainCamera";
        // Each listed script type gets a child of the player for any field of that type.
        // Engine-typed fields get blanks, and Wire gives UI fields their objects.
        Fill(fp, pl.transform, typeof(sens), typeof(sens2), typeof(screenshotscript), typeof(camscript), typeof(tankcapscript), typeof(postprocessingscript), typeof(postprocesscontrol), typeof(talajnezo));
        // each camera holds its depth post effect, off until the screenshot turns it on
        foreach (camscript c in pl.GetComponentsInChildren<camscript>())
        {
            // The camscript objects that Fill made carry nothing else, so their Camera and
            // postprocessingscript are added here.
            c.cam = c.gameObject.AddComponent<Camera>();
            c.depth = c.gameObject.AddComponent<postprocessingscript>();
            c.depth.enabled = false;
        }
        PlayerValues(fp);
        // Nothing in this method assigns fp.tnezo, so this line relies on Fill having filled it;
        // if it stayed null, the line would throw.
        fp.tnezo.rayDist = 2;
        var profile = ScriptableObject.CreateInstance<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
        profile.AddSettings<UnityEngine.Rendering.PostProcessing.DepthOfField>();
        profile.AddSettings<UnityEngine.Rendering.PostProcessing.MotionBlur>();
        // One profile with depth-of-field and motion-blur settings serves both PMain and PC64, so
        // a change to it shows in both. fp.ppc is only reached after Fill has run.
        fp.ppc.PMain = fp.ppc.PC64 = profile;
        tankscript body = Fill(pl.AddComponent<tankscript>(), pl.transform);
        // Each cap found under the player gets its own blanks under its own transform, and its
        // Tank points at the single body created on the line above.
        foreach (tankcapscript cap in pl.GetComponentsInChildren<tankcapscript>()) Fill(cap, cap.transform).Tank = body;
        // This runs after Fill, so whatever Fill may have put in secCam is dropped and the player
        // starts without it.
        fp.secCam = null;

        // the world generator
        newGenScript ng = Obj("newGenScript").AddComponent<newGenScript>();
        // The generator starts disabled, so Unity calls neither its Start nor its Update until
        // something enables it; Awake still runs.
        ng.enabled = false;
        ng.gameObject.AddComponent<visszarako>();
        ng.nwgh = ng.gameObject.AddComponent<newgenhelperscript>();
        ng.nwgh.stuffGenerateEnabled = ng.nwgh.destroyEnabled = true;
        ng.terrainMaterial = new Material(Shader.Find("Standard"));
        ng.genTerrainPrefab = ng.grassTerrainPrefab = ng.desertTerrainPrefab = Tile("Terrain");
        ng.farTerrainPrefab = ng.grassFarTerrainPrefab = ng.desertFarTerrainPrefab = Tile("FarTerrain");
        ng.roadStart = Obj("RoadStart", ng.transform).transform;
        string[] roads = { "Up", "Left", "Straight", "Right", "Down" };
        // The two arrays pair by index: index 1 gives RoadLeft the rotation (0, -15, 0).
        // Reordering one array without the other pairs roads with the wrong turn. Every kind's
        // next piece starts 100 units ahead along z.
        Vector3[] turns = { new Vector3(-5, 0, 0), new Vector3(0, -15, 0), Vector3.zero, new Vector3(0, 15, 0), new Vector3(5, 0, 0) };
        for (int i = 0; i < roads.Length; i++)
        {
            GameObject p = Prefab("Road" + roads[i], typeof(roadscript));
            // Each road prefab gets a child named Help in its helper list, as the buildings and
            // the start building do below.
            p.GetComponent<roadscript>().helperObjs.Add(Obj("Help", p.transform).transform);
            ng.RoadTypes.Add(new newGenScript.RoadType { prefab = p, next = new newGenScript.customTransform(new Vector3(0, 0, 100), turns[i]), helpPos = new System.Collections.Generic.List<Vector3>() });
        }
        foreach (string b in new[] { "House", "Shop" })
        {
            GameObject house = Prefab(b, typeof(buildingscript));
            house.GetComponent<buildingscript>().helpPos.Add(Obj("Help", house.transform).transform);
            ng.NearRoadBuildingTypes.Add(new newGenScript.nearRoadBuildingType { g = house, chance = 1, mind = 300, maxd = 800, s = b, helpPos = new System.Collections.Generic.List<Vector3>() });
        }
        ng.spawnAbles.Add(new newGenScript.spawnAble { prefab = Prefab("Tree"), chance = 1 });
        // The world has one tree type and one biome with a single noise layer, and the master
        // scales on the next line are all 1.
        ng.Biomes.Add(new newGenScript.Biome { BMinHeight = 0, BXScale = 1, BYScale = 1, Noises = new System.Collections.Generic.List<newGenScript.Noise> { new newGenScript.Noise { NHeight = 50, NXScale = 500, NYScale = 500 } } });
        ng.MHeight = ng.MXScale = ng.MYScale = 1;
        ng.roadDist = 50; ng.straightChance = 0.6f; ng.turnElevationChance = 0.5f; ng.maxLeft = -3; ng.maxRight = 3;
        ng.NRDist = 10; ng.NRFarDist = 40; ng.chance = 2;
        ng.farRes = 10; ng.farTerrainDistance = 6000; ng.farTerrainRefreshTime = 10;
        ng.startbuilding = Add<buildingscript>("StartBuilding", ng.transform);
        ng.startbuilding.startHouse = true;
        ng.startbuilding.helpPos.Add(Obj("Help", ng.startbuilding.transform).transform);
        ng.startSpawnItems = Obj("StartSpawnItems").transform;
        // The start items holder is inactive, so its contents stay hidden until something
        // activates it.
        ng.startSpawnItems.gameObject.SetActive(false);
        ng.Car01Start = Obj("Car01Start");
        ng.Car02Start = Obj("Car02Start");
        ng.Car03Start = Obj("Car03Start");
        ng.Car01Start.SetActive(false);
        ng.Car03Start.SetActive(false);
        // start car 2 is looked up (GetComponentInChildren skips inactive objects) before it is shown:
        // its holder stays active with a disabled car script, enough for makeRHD
        carscript car2 = Add<carscript>("Car02", ng.Car02Start.transform);
        car2.enabled = false;
        ng.TerrainParent = Obj("Terrains").transform;
        ng.FarTerrainParent = Obj("FarTerrains").transform;

        // the tropical sea, shown by the mod (itemdatabase.Start) once its tiles are made water
        GameObject sea = Obj("newMapSea");
        sea.SetActive(false);
        newNewRandomMapGenRegi regi = sea.AddComponent<newNewRandomMapGenRegi>();
        regi.TerrainPrefab = Prefab("SeaTile", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
        // controlDist is given as a product, 250 * 250 = 62500.
        regi.gridSize = 500; regi.genDistance = 2; regi.genDist2 = 2; regi.controlDist = 250 * 250;

        // the main script
        mainscript m = Obj("mainscript").AddComponent<mainscript>();
        m.gameObject.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
        m.menu = mh;
        m.nG = ng;
        m.player = fp;
        // carscript's m is not public, so reflection points the disabled start car at the new
        // mainscript. If the field were missing, GetField would return null and this line would
        // throw.
        typeof(carscript).GetField("m", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(car2, m);
        // the day cycle, in seconds: dawn 1, day 4 (dusk its last 1), night 2
        m.napszak = m.gameObject.AddComponent<napszakvaltakozas>();
        // The day cycle component sits on mainscript's object, but Fill puts its blank references
        // under a separate napszak object.
        Fill(m.napszak, Obj("napszak").transform);
        napszakvaltakozas nap = m.napszak;
        nap.reggelTime = 1; nap.daytime = 4; nap.esteTime = 1; nap.nighttime = 2;
        nap.midnightAngleR = -20; nap.dayAngleMin = 10; nap.dayAngleMax = 170; nap.midnightAngleE = 200; nap.minMoonAngle = 20; nap.maxMoonAngle = 160;
        nap.dayIntensity = 1; nap.noonIntensity = 1.2f; nap.nightIntensity = 0.1f; nap.dayAmbient = 1; nap.nightAmbient = 0.1f;
        nap.minExposure = 0.2f; nap.maxExposure = 1; nap.minReflection = 0.2f; nap.maxReflection = 1; nap.fogDensityDay = 0.001f; nap.fogDensityNight = 0.01f;
        nap.tempDay = 25; nap.tempNight = 10; nap.tempAddNoon = 5; nap.heatHazeTempMin = 40; nap.heatHazeTempMax = 80;
        nap.dayAmbientSoundVolumeDay = nap.nightAmbientSoundVolumeNight = 1;
        m.Audio = Prefab("Audio", typeof(AudioSource));
        m.Sorry = Prefab("Sorry");
        Material mat = new Material(Shader.Find("Standard"));
        // A single condition entry with an empty tipus uses one material for all five wear states
        // and has white as its only colour.
        m.conditionmaterials.Add(new mainscript.conditionmaterial { tipus = "", New = mat, Used = mat, Middle = mat, Old = mat, Rusty = mat, colors = new System.Collections.Generic.List<Color> { Color.white } });
        m.autoSaveInterval = 300; m.canAutosaveTime = 5; m.InventoryTime = 2;
        // Filled last, so menu, nG, player, napszak, Audio, Sorry and the condition list set above
        // are kept.
        Fill(m, m.transform);
        Obj("CustomSpace");

        saveloadmanagerscript sl = Obj("saveloadmanager").AddComponent<saveloadmanagerscript>();
        sl.M = m;
        // The save manager gets both the main script and the start building that the generator
        // holds.
        sl.startHouse = ng.startbuilding;
    }
}
