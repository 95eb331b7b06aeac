/*
 * Builds the item catalogue, a car prefab, the map generator and the save manager as inactive
 * objects, starts the catalogue, and checks what its start-up adds. That covers mod items and
 * categories, the tropical map's textures, colours and water, a delayed cheat-button click, and a
 * saved spawned item. Web requests resolve from the web folder under the data path through
 * UnityWebRequest.WebRoot; setting it null makes every request fail host resolution. Each test
 * builds Game, then TropicalScene where needed, then Catalogue, and only then calls Start, so
 * everything the catalogue reads exists before it wakes. The water and setURLtexture tests stand
 * alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The item catalogue, the mod's content, the tropical map, water, setURLtexture.</summary>
public class ContentTests : EngineTest
{
    /// <summary>
    /// The local folder that web requests are served from.
    /// </summary>
    static string WebRoot { get { return Path.Combine(Application.dataPath, "web"); } }

    /// <summary>
    /// Creates a named object with the given components under parent. Passing false to SetParent
    /// keeps its local transform at the defaults rather than preserving a world position.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] comps)
    {
        var go = new GameObject(name, comps);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Makes a holder child, and under it a part object with partscript, tosaveitemscript, a
    /// renderer, a mesh filter and a box collider. It stamps the save id and returns the T
    /// component, adding one only if the object has none.
    /// </summary>
    static T Part<T>(GameObject parent, string holder, string name, int id) where T : Component
    {
        var p = Child(Child(parent, holder), name, typeof(partscript), typeof(tosaveitemscript), typeof(MeshRenderer), typeof(MeshFilter), typeof(BoxCollider));
        p.GetComponent<tosaveitemscript>().id = id;
        return p.GetComponent<T>() ?? p.AddComponent<T>();
    }

    /// <summary>A car prefab holding what the mod's car edits read before they reach the inactive copies' children.</summary>
    static GameObject Car()
    {
        // Root with save id 15, carrying the tank, condition and rigidbody components alongside
        // carscript.
        var car = new GameObject("car", typeof(tosaveitemscript), typeof(partconditionscript), typeof(tankscript), typeof(Rigidbody));
        var c = car.AddComponent<carscript>();
        car.GetComponent<tosaveitemscript>().id = 15;
        Child(car, "Kaszni", typeof(MeshRenderer));
        c.TsteerWheel = Child(Child(car, "steer"), "wheel").transform;
        c.PedalClutch = Child(Child(car, "clutch"), "pedal").transform;
        c.PedalGas = Child(Child(car, "gas"), "pedal").transform;
        c.PedalBrake = Child(Child(car, "brake"), "pedal").transform;
        c.blood1 = Child(car, "blood");
        c.EngineMove = Child(car, "enginemove").transform;
        c.centerOfMass = Child(car, "com").transform;
        c.KmhObj = Child(car, "kmh");
        c.Ttemp = Child(car, "temp", typeof(Text)).GetComponent<Text>();
        c.Tgear = Child(car, "gear", typeof(Text)).GetComponent<Text>();
        c.TmotorRpm = Child(car, "rpm", typeof(Text)).GetComponent<Text>();
        c.TTank = Child(car, "tank", typeof(Text)).GetComponent<Text>();
        c.TDistance = Child(car, "dist", typeof(Text)).GetComponent<Text>();
        // Six gears whose ratio equals their index, 0 to 5, each paired with a TransmissionPos
        // child.
        c.gears = Enumerable.Range(0, 6).Select(i => new carscript.gearc { ratio = i }).ToArray();
        for (int i = 0; i < 6; i++) c.TransmissionPos.Add(Child(car, "tpos" + i).transform);
        c.interiorLightswitch = Child(car, "switch", typeof(MeshRenderer), typeof(AudioSource)).AddComponent<usablescript>();
        // One slot under slots/headlight serves both as the car's only headlight and as its
        // kmhmeter, and its T is set to its own transform.
        var slot = Child(Child(Child(car, "slots"), "headlight"), "slot", typeof(partslotscript)).GetComponent<partslotscript>();
        c.headlights.Add(slot);
        c.kmhmeter = slot;
        slot.T = slot.transform;
        return car;
    }

    internal static GameObject Item(string name, params Type[] comps)
    {
        // Appends tosaveitemscript to the requested components, so every catalogue item can be
        // saved.
        return new GameObject(name, comps.Concat(new[] { typeof(tosaveitemscript) }).ToArray());
    }

    internal static mainscript Game()
    {
        // Each object here is made inactive before its component is added, so none of these
        // scripts wakes during setup. BSnow starts true in both settings records, so the tropical
        // start has something to turn off.
        var m = SampleSceneTests.Main();
        var gen = new GameObject("nG");
        gen.SetActive(false);
        m.nG = gen.AddComponent<newGenScript>();
        m.nG.terrainMaterial = new Material(Shader.Find("Standard"));
        var set = new GameObject("settings");
        set.SetActive(false);
        m.SettingObj = set.AddComponent<settingsscript>();
        m.SettingObj.S = new settingsscript.setting { BSnow = true };
        m.SettingObj.TSnow = new GameObject("TSnow").AddComponent<Toggle>();
        m.Settings = new settingsscript.setting { BSnow = true, FMirrorDrawDistance = 100 };
        var menu = new GameObject("menu");
        menu.SetActive(false);
        m.menu = menu.AddComponent<menuhandler>();
        m.menu.CheatMenu = new GameObject("cheat");
        var sl = new GameObject("save");
        sl.SetActive(false);
        saveloadmanagerscript.S = sl.AddComponent<saveloadmanagerscript>();
        // A save with an empty item list, so the test can count the items the start-up registers.
        saveloadmanagerscript.S.save = new mainsaveclass { items = new List<itemclass>() };
        return m;
    }

    /// <summary>The catalogue as the game scene holds it: under the plane spawner, with its prefabs set.</summary>
    static itemdatabase Catalogue()
    {
        // The spawner and the catalogue under it both start inactive; Start wakes them in order.
        var spawner = new GameObject("AirPlanes");
        spawner.SetActive(false);
        var planes = spawner.AddComponent<AirPlaneSpawnScript>();
        planes.AirPlanePrefab = new[] { Plane("Jet"), Plane("Propeller Plane") };
        var go = new GameObject("itemdatabase");
        go.SetActive(false);
        go.transform.SetParent(spawner.transform);
        var d = go.AddComponent<itemdatabase>();
        d.gerror = Item("error", typeof(MeshFilter), typeof(MeshRenderer));
        d.gerror.GetComponent<MeshFilter>().mesh = new Mesh();
        // All three car fields point at one car prefab.
        d.gcar01 = d.gcar02 = d.gcar02full = Car();
        d.gSzanko = Item("sled", typeof(BoxCollider));
        Child(d.gSzanko, "sled mesh");
        d.gSzanko.AddComponent<szankoscript>().Colliders = Child(d.gSzanko, "colliders");
        d.ggold = Item("gold", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
        d.gbus = Item("bus", typeof(tankscript), typeof(carscript));
        d.gmagnum = Item("magnum");
        Child(d.gmagnum, "gun", typeof(weaponscript));
        d.gbbgun = Item("bbgun");
        Child(d.gbbgun, "gun", typeof(weaponscript)).GetComponent<weaponscript>().weaponIcon = new Sprite();
        d.gcar03engine = Item("engine3", typeof(AudioSource));
        Child(d.gcar03engine, "engine mesh");
        d.gcar03engine.AddComponent<enginescript>();
        // Every set GameObject field of itemdatabase goes through AsPrefab; empty fields are
        // skipped.
        foreach (var f in typeof(itemdatabase).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            var g = (GameObject)f.GetValue(d);
            if (g != null) g.AsPrefab();
        }
        // Scene templates the mod clones: a bass guitar, a lawn mower, the Volga's body parts.
        var bass = new GameObject("guitar");
        Child(bass, "Bass", typeof(MeshFilter), typeof(MeshRenderer));
        bass.SetActive(false);
        var mower = new GameObject("lawnmower");
        Child(mower, "mower mesh", typeof(MeshFilter), typeof(MeshRenderer));
        mower.SetActive(false);
        var gaz = new GameObject("gaz");
        Child(gaz, "wood", typeof(MeshRenderer));
        Child(gaz, "metal", typeof(MeshRenderer));
        gaz.SetActive(false);
        return d;
    }

    /// <summary>
    /// A prefab with a body child whose mesh filter holds an empty mesh.
    /// </summary>
    static GameObject Plane(string name)
    {
        var p = new GameObject(name);
        Child(p, "body", typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>().mesh = new Mesh();
        return p.AsPrefab();
    }

    static void Start(itemdatabase d)
    {
        // Clears mainscript.loadTexture, then activates the spawner before the catalogue. The
        // spawner's scripts therefore wake first, and the catalogue wakes under an active parent.
        mainscript.loadTexture = null;
        d.transform.parent.gameObject.SetActive(true);
        d.gameObject.SetActive(true);
    }

    /// <summary>The tropical map's parts as the game scene holds them: the regional generator and the spawnables.</summary>
    static newNewRandomMapGenRegi TropicalScene(mainscript m)
    {
        // Built inactive; the tropical start is expected to activate it, and the offline run to
        // leave it off.
        var map = new GameObject("newMap");
        map.SetActive(false);
        var regi = map.AddComponent<newNewRandomMapGenRegi>();
        regi.TerrainPrefab = new GameObject("terrain", typeof(MeshRenderer), typeof(BoxCollider)).AsPrefab();
        // Terrain scale is 100 by 1 by 100; the tropical start is expected to flatten only the
        // height, to 0.001.
        regi.TerrainPrefab.transform.localScale = new Vector3(100, 1, 100);
        regi.gridSize = 100; regi.genDistance = 1; regi.genDist2 = 1;
        var grass = new GameObject("grass", typeof(grassscript)).AsPrefab();
        Child(grass, "blades", typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        var rock = new GameObject("rock", typeof(randomRock)).AsPrefab();
        // The rock's two materials are told apart by their texture names. The first is expected to
        // take a sand colour, the second to stay white.
        var sand = new Material(Shader.Find("Standard")) { mainTexture = new Texture2D(1, 1) { name = "Sand01" } };
        var stone = new Material(Shader.Find("Standard")) { mainTexture = new Texture2D(1, 1) { name = "stone" } };
        rock.GetComponent<randomRock>().materials = new[] { sand, stone };
        var tree = new GameObject("fa01").AsPrefab();
        Child(tree, "trunk", typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        // The assertions rely on this spawnAbles order: 0 snowman, 1 grass, 2 rock, 3 tree.
        foreach (var p in new[] { new GameObject("snowman").AsPrefab(), grass, rock, tree })
            m.nG.spawnAbles.Add(new newGenScript.spawnAble { prefab = p });
        return regi;
    }

    [Fact]
    public void CatalogueBuildsTheModsItemsAndTheTropicalMapStarts()
    {
        var m = Game();
        mainmenuscript.tropical = true;
        UnityWebRequest.WebRoot = WebRoot;
        var regi = TropicalScene(m);
        var d = Catalogue();
        // Logged captures the log of the start-up and the 60 frames that follow.
        SampleSceneTests.Logged(() => { Start(d); Engine.Frames(60); });
        Assert.Same(d, itemdatabase.d);
        // 137 catalogue entries are expected, with category 44 filled and the mod items at fixed
        // indexes from 127 on.
        Assert.Equal(137, d.items.Length);
        Assert.NotNull(d.categories[44]);
        Assert.Equal("Tesla Cybertruck", d.items[127].name);
        Transform truck = d.items[127].transform.Find("cybertruck");
        Assert.Equal(4, truck.GetComponent<MeshFilter>().mesh.vertices.Length); // Data/Managed/tesla.obj
        Assert.Equal("Bass Guitar", d.items[130].name);
        Assert.Equal("Lawn Mower", d.items[131].name);
        Assert.Equal("GAZ 24 Volga", d.items[132].name);
        Assert.Equal("Ikarus 280 Bus", d.items[133].name);
        // The catalogue object's first child must be inactive after start-up.
        Assert.False(d.transform.GetChild(0).gameObject.activeSelf);
        // the tropical map: the downloaded sand texture on the flattened, watery terrain
        var terrain = regi.TerrainPrefab;
        // The 1-pixel texture served from the web folder becomes the terrain's main texture, tiled
        // 250 times each way. The collider turns into a trigger and the height is squashed to
        // 0.001.
        Assert.Equal(1, terrain.GetComponent<MeshRenderer>().material.mainTexture.width);
        Assert.Equal(new Vector2(250, 250), terrain.GetComponent<MeshRenderer>().material.mainTextureScale);
        Assert.True(terrain.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(new Vector3(100, 0.001f, 100), terrain.transform.localScale);
        Assert.NotNull(terrain.GetComponent<water>());
        Assert.True(regi.gameObject.activeSelf);
        Assert.NotEmpty(regi.Terrains);
        // Snow must be off in all three places: the live settings, the settings object's copy and
        // the toggle.
        Assert.False(m.Settings.BSnow || m.SettingObj.S.BSnow || m.SettingObj.TSnow.isOn);
        // The snowman prefab is switched off and the grass goes green. The sand rock is tinted
        // (0.46, 0.35, 0.275), the stone stays white and the terrain material turns (1.5, 1, 0.5).
        Assert.False(m.nG.spawnAbles[0].prefab.activeSelf);
        Assert.Equal(Color.green, m.nG.spawnAbles[1].prefab.GetComponentInChildren<MeshRenderer>(true).sharedMaterial.color);
        Assert.Equal(new Color(0.46f, 0.35f, 0.275f), m.nG.spawnAbles[2].prefab.GetComponent<randomRock>().materials[0].color);
        Assert.Equal(Color.white, m.nG.spawnAbles[2].prefab.GetComponent<randomRock>().materials[1].color);
        Assert.Equal(new Color(1.5f, 1f, 0.5f), m.nG.terrainMaterial.color);
        // a second later the Volga is spawned by the house and registered for saving
        Assert.Single(saveloadmanagerscript.S.save.items);
    }

    [Fact]
    public void WaltTruckCheatButtonIsClickedASecondLater()
    {
        var m = Game();
        mainmenuscript.tropical = false;
        // A button under the cheat menu with a text label child; each click increments clicks.
        var walt = new GameObject("walt", typeof(Button));
        walt.transform.SetParent(m.menu.CheatMenu.transform);
        Child(walt, "label", typeof(Text)).GetComponent<Text>().text = "Walt truck";
        int clicks = 0;
        walt.GetComponent<Button>().onClick.AddListener(() => clicks++);
        var d = Catalogue();
        SampleSceneTests.Logged(() => { Start(d); Engine.Frames(45); });
        // No click after 45 frames but exactly one after 55, so the click lands between those
        // frames and fires only once.
        Assert.Equal(0, clicks);
        SampleSceneTests.Logged(() => Engine.Frames(10));
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void TropicalMapRoutinesKeepTheFootprintAndUseTheMapsLayer()
    {
        var m = Game();
        mainmenuscript.tropical = false;
        UnityWebRequest.WebRoot = WebRoot;
        var regi = TropicalScene(m);
        // An uneven scale shows that the routines flatten only y and keep the 100 and 300.
        regi.TerrainPrefab.transform.localScale = new Vector3(100, 2, 300);
        var d = Catalogue();
        SampleSceneTests.Logged(() => Start(d));
        foreach (string routine in new[] { "LoadTerrainTextureAlphaBlended", "downTest2", "downTest3" })
        {
            // The layer is reset to 0 before each routine, so the check afterwards proves that
            // routine set it to 1. LoadTerrainTextureAlphaBlended is checked only for the scale.
            regi.TerrainPrefab.layer = 0;
            // Each private coroutine is found by name through reflection and started on the
            // catalogue.
            d.StartCoroutine((System.Collections.IEnumerator)typeof(itemdatabase).GetMethod(routine, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(d, null));
            Engine.Frame();
            Assert.Equal(new Vector3(100, 0.001f, 300), regi.TerrainPrefab.transform.localScale);
            if (routine != "LoadTerrainTextureAlphaBlended") Assert.Equal(1, regi.TerrainPrefab.layer);
        }
    }

    [Fact]
    public void TropicalMapOfflineKeepsTheSnowyMap()
    {
        var m = Game();
        mainmenuscript.tropical = true;
        // With no web root every request fails at host resolution. The map must then stay the
        // snowy one: generator inactive, no water, snow on, grass white.
        UnityWebRequest.WebRoot = null;
        var regi = TropicalScene(m);
        var d = Catalogue();
        string log = SampleSceneTests.Logged(() => { Start(d); Engine.Frames(2); });
        Assert.Contains("Cannot resolve destination host", log);
        Assert.False(regi.gameObject.activeSelf);
        Assert.Null(regi.TerrainPrefab.GetComponent<water>());
        Assert.True(m.Settings.BSnow);
        Assert.Equal(Color.white, m.nG.spawnAbles[1].prefab.GetComponentInChildren<MeshRenderer>().sharedMaterial.color);
        // not tropical at all: white terrain and the snow toggle shown
        mainmenuscript.tropical = false;
        m.SettingObj.TSnow.gameObject.SetActive(false);
        d = Catalogue();
        SampleSceneTests.Logged(() => { Start(d); Engine.Frames(2); });
        Assert.Equal(Color.white, m.nG.terrainMaterial.color);
        Assert.True(m.SettingObj.TSnow.gameObject.activeSelf);
    }

    [Fact]
    public void WaterSlowsAndLiftsABodyOncePerStep()
    {
        // The water has a box trigger, and the body has two colliders on one rigidbody.
        var w = new GameObject("sea", typeof(BoxCollider)).AddComponent<water>();
        var body = new GameObject("box", typeof(Rigidbody));
        var rb = body.GetComponent<Rigidbody>();
        var c1 = body.AddComponent<BoxCollider>();
        var c2 = body.AddComponent<SphereCollider>();
        rb.velocity = new Vector3(10, -10, 0);
        Engine.Frame();
        // Stays from both colliders of the one body arrive in the same step. The expected values
        // hold only if the body is treated once; a second pass would already bring x down to
        // 9.216.
        Engine.Send(w, "OnTriggerStay", c1);
        Engine.Send(w, "OnTriggerStay", c2);
        Assert.Equal(9.6f, rb.velocity.x, 3); // 2/s drag over one 0.02 s step, once
        Assert.Equal(-9.6f + 9.81f * 0.8f * 0.02f, rb.velocity.y, 3); // lifted against 0.8 of gravity
        Engine.Frame();
        Engine.Send(w, "OnTriggerStay", c1);
        // After a new step, one stay applies the 0.96 factor again: 9.6 × 0.96 = 9.216.
        Assert.Equal(9.216f, rb.velocity.x, 3);
        // A collider with no rigidbody staying in the water must not throw.
        Engine.Send(w, "OnTriggerStay", new GameObject("static", typeof(BoxCollider)).GetComponent<BoxCollider>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SetUrlTextureLoadsOntoEachCopysOwnRenderer()
    {
        UnityWebRequest.WebRoot = WebRoot;
        // The prefab's material has no texture; each instance must load the texture onto its own
        // renderer's material.
        var prefab = new GameObject("gauge", typeof(MeshRenderer)).AsPrefab();
        prefab.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        prefab.AddComponent<setURLtexture>().URL = "https://i.pinimg.com/originals/af/73/12/af73123434812b2e25e92723ad02da7f.jpg";
        var a = Object.Instantiate(prefab);
        var b = Object.Instantiate(prefab);
        Engine.Frame();
        Assert.NotNull(a.GetComponent<MeshRenderer>().material.mainTexture);
        // The two copies must end up with different material objects, each textured, while the
        // prefab's shared material keeps no texture.
        Assert.NotSame(a.GetComponent<MeshRenderer>().material, b.GetComponent<MeshRenderer>().material);
        Assert.NotNull(b.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.Null(prefab.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
        // Pointing the prefab at an unreachable host makes the next copy log the resolution
        // failure and keep an untextured material.
        prefab.GetComponent<setURLtexture>().URL = "https://nowhere.example/missing.png";
        var c = Object.Instantiate(prefab);
        Assert.Contains("Cannot resolve destination host", SampleSceneTests.Logged(() => Engine.Frame()));
        Assert.Null(c.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.Empty(Engine.Exceptions);
    }
}
