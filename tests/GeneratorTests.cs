/*
 * Checks the older world generators, which use background worker threads, by setting up each
 * generator's prefabs and fields on an inactive object and then activating it. Run steps frames
 * with a short sleep between them, so the workers get time, until a condition holds. StopsWith
 * destroys the generator objects and requires every worker thread to end within five seconds. The
 * assertions read road counts, tile positions, vertex counts and spawned props, and, for the
 * seeded generators, whether the same seed gives the same output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The older world generators, each from its own Start/Update around the player.</summary>
public class GeneratorTests : EngineTest
{
    /// <summary>A road piece prefab: len long, its end marker raised by climb and turned by yaw, one helper point 5 along.</summary>
    static GameObject Road(string name, float yaw, float climb = 0, float len = 10)
    {
        var go = new GameObject(name);
        var rs = go.AddComponent<roadscript>();
        // TNR is the piece's end marker: with straight pieces 7 long, 29 pieces put the last end
        // at z 203 in the terrain manager test.
        rs.TNR = new GameObject("TNR").transform;
        rs.TNR.SetParent(go.transform, false);
        rs.TNR.localPosition = new Vector3(0, climb, len);
        rs.TNR.localRotation = Quaternion.Euler(0, yaw, 0);
        var h = new GameObject("helper").transform;
        h.SetParent(go.transform, false);
        h.localPosition = new Vector3(0, 0, 5);
        rs.helperObjs.Add(h);
        return go;
    }

    static GameObject Tile()
    {
        // A tile object with a mesh filter, collider and renderer, registered as a prefab for the
        // generators to copy.
        return new GameObject("tile", typeof(MeshFilter), typeof(MeshCollider), typeof(MeshRenderer)).AsPrefab();
    }

    static void Run(int frames, Func<bool> done)
    {
        // Sleeping 2 ms between frames gives the workers time. The loop stops early once done
        // holds and never fails on its own, so the asserts that follow judge the outcome.
        for (int i = 0; i < frames && !done(); i++) { Engine.Frame(); Thread.Sleep(2); }
    }

    /// <summary>Destroys a generator's objects: their endless workers end with them.</summary>
    static void StopsWith(Thread[] workers, params Object[] objects)
    {
        foreach (Object o in objects) Object.Destroy(o);
        Engine.Frame();
        // Join(5000) returns false for a thread still running after five seconds, which fails the
        // test.
        Assert.All(workers, t => Assert.True(t.Join(5000)));
    }

    static Thread FarWorker(newFarTerrainScript far)
    {
        // TH1 is private, so reflection reads it for StopsWith to join.
        return (Thread)typeof(newFarTerrainScript).GetField("TH1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(far);
    }

    [Fact]
    public void TerrainManagerBuildsRoadTilesHolesAndScenery()
    {
        var m = SampleSceneTests.Main();
        var start = Road("start", 0, 0, 7).GetComponent<roadscript>();
        var rock = new GameObject("rock").AsPrefab();
        var go = new GameObject("newRandom");
        go.SetActive(false);
        var tm = go.AddComponent<terrainManager>();
        // straightChance 1 makes every new piece an RF, 7 long; drawDistance 1 and gridSize 100
        // set the tile area.
        tm.RF = Road("RF", 0, 0, 7).AsPrefab(); tm.RL = Road("RL", -15).AsPrefab(); tm.RR = Road("RR", 15).AsPrefab();
        tm.RU = Road("RU", 0, 1).AsPrefab(); tm.RD = Road("RD", 0, -1).AsPrefab();
        tm.straightChance = 1; tm.drawDistance = 1; tm.gridSize = 100; tm.resolution = 11; tm.width = 2;
        tm.LRT = start; tm.startRoads.Add(start); tm.prefab = Tile();
        tm.noises.Add(new terrainManager.cnoise { a = 10, f = 0.01f });
        tm.SPAWN = new GameObject("spawn").AddComponent<stuffspawn>();
        tm.SPAWN.items.Add(new stuffspawn.Item(rock, 0.01f));
        var hole = new GameObject("hole", typeof(MeshRenderer), typeof(MeshFilter)).AddComponent<digholescript>();
        // The hole's mesh is a 4 by 4 square lying 1 below its origin. The manager takes it into
        // DigHole, disables it and its renderer, and cuts its triangles out of the tile beneath.
        hole.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-2, -1, 2), new Vector3(2, -1, 2), new Vector3(-2, -1, -2), new Vector3(2, -1, -2) } };
        go.SetActive(true);
        Run(3000, () => tm.terrains.Count >= 4 && tm.spawnedStuff.Count > 0);
        Assert.Contains(tm, m.terrainGenerators);
        Assert.Equal(29, tm.roads.Count); // up to twice the draw grid ahead, 10 a frame
        // 29 straight pieces of length 7 end at 29 × 7 = 203.
        Assert.Equal(203f, tm.LRT.transform.position.z, 3);
        Assert.Single(tm.DigHole);
        Assert.False(hole.enabled || hole.GetComponent<Renderer>().enabled);
        Assert.True(tm.terrains.Count >= 4);
        // A resolution of 11 gives 11 × 11 = 121 vertices. A whole grid of 10 × 10 cells has 600
        // triangle indices, so the centre tile having fewer shows the hole removed some.
        Assert.Equal(121, tm.terrains[0].GetComponent<MeshFilter>().mesh.vertices.Length);
        GameObject centre = tm.terrains.FirstOrDefault(t => t.transform.position == Vector3.zero);
        Assert.True(centre.GetComponent<MeshFilter>().mesh.triangles.Length < 600); // the hole's triangles dropped
        Assert.NotEmpty(tm.spawnedStuff);
        Assert.Same(tm.stuffParent, tm.spawnedStuff[0].transform.parent);
        Assert.Empty(Engine.Exceptions);
        // mapCucc and mapCucc2 are the manager's worker threads.
        StopsWith(new[] { tm.mapCucc, tm.mapCucc2 }, go);
    }

    [Fact]
    public void MapGeneratorLaysKmOfRoadThenTerrain()
    {
        var start = Road("start", 0).GetComponent<roadscript>();
        var go = new GameObject("mapgen");
        go.SetActive(false);
        var mg = go.AddComponent<mapgeneratorscript>();
        mg.RF = Road("RF", 0).AsPrefab(); mg.RL = Road("RL", -15).AsPrefab(); mg.RR = Road("RR", 15).AsPrefab();
        mg.RU = Road("RU", 0, 1).AsPrefab(); mg.RD = Road("RD", 0, -1).AsPrefab();
        // With km 1, the generator lays 10 roads and then clears generate. T and E stay within
        // their min and max bounds, and the five counters of piece kinds add up to 10.
        mg.km = 1; mg.straightChance = 0.5f; mg.turnElevationRatio = 0.5f; mg.minT = -2; mg.maxT = 2; mg.minE = -1; mg.maxE = 1;
        mg.startRoads.Add(start); mg.startGenerate = true; mg.terrain = true;
        var rt = new GameObject("terrain").AddComponent<randomterrain>();
        rt.prefab = Tile(); rt.size = 100; rt.resolution = 5; rt.width = 1; rt.followRoad = true; rt.farRoadDist = 30; rt.nearRoadDist = 5;
        rt.noises.Add(new randomterrain.cnoise { a = 10, f = 1 });
        mg.terraingen = rt;
        go.SetActive(true);
        SampleSceneTests.Logged(() => Engine.Frames(11));
        Assert.Equal(10, mg.roads.Count);
        Assert.False(mg.generate);
        Assert.InRange(mg.T, mg.minT, mg.maxT);
        Assert.InRange(mg.E, mg.minE, mg.maxE);
        Assert.Equal(10, mg.dbegyenes + mg.dbbal + mg.dbjobb + mg.dbfel + mg.dble);
        int tiles = rt.terrainsPos.Count;
        Assert.True(tiles > 0);
        // The terrain builds one tile per listed position per frame, so tiles + 1 frames finish
        // them all; resolution 5 gives 5 × 5 = 25 vertices per tile.
        SampleSceneTests.Logged(() => Engine.Frames(tiles + 1));
        Assert.Equal(tiles, rt.terrains.Count);
        Assert.Equal(25, rt.terrains[0].GetComponent<MeshFilter>().mesh.vertices.Length);
        // A terrainscript given two filters copies the first filter's mesh into the second within
        // a frame and then disables itself.
        var copy = new GameObject("copy", typeof(MeshFilter)).AddComponent<terrainscript>();
        copy.filter1 = rt.terrains[0].GetComponent<MeshFilter>();
        copy.filter2 = copy.GetComponent<MeshFilter>();
        Engine.Frame();
        Assert.Same(copy.filter1.mesh, copy.filter2.mesh);
        Assert.False(copy.enabled);
        mg.startGenerate = true; // a second road gets its own terrain
        SampleSceneTests.Logged(() => Engine.Frames(100));
        // The road list is rebuilt rather than extended, so it still holds 10, and every listed
        // terrain position gets its tile.
        Assert.Equal(10, mg.roads.Count);
        Assert.True(rt.terrains.Count > 0);
        Assert.Equal(rt.terrainsPos.Count, rt.terrains.Count);
        Assert.Empty(Engine.Exceptions);
    }

    static randomNoiseScript Noise(float seed)
    {
        // One biome with one noise layer; FSeed fixes the pattern.
        var rnd = new GameObject("noise").AddComponent<randomNoiseScript>();
        rnd.FSeed = seed; rnd.MHeight = 1; rnd.MXScale = 1; rnd.MYScale = 1;
        rnd.Biomes.Add(new randomNoiseScript.Biome { BXScale = 500, BYScale = 500, Noises = new List<randomNoiseScript.Noise> { new randomNoiseScript.Noise { NHeight = 50, NXScale = 100, NYScale = 100 } } });
        return rnd;
    }

    [Fact]
    public void NewRandomMapGenPoolsTilesAroundThePlayerWithPropsAndFarTerrain()
    {
        var m = SampleSceneTests.Main();
        var go = new GameObject("gen");
        go.SetActive(false);
        var gen = go.AddComponent<newNewRandomMapGen>();
        gen.parent = go.transform; gen.rnd = Noise(3.3f); gen.TerrainPrefab = Tile();
        // genDistance 1 keeps a 2 by 2 block of four tiles, each 100 wide with 5 × 5 vertices.
        gen.gridSize = 100; gen.resolution = 5; gen.genDistance = 1; gen.genDist2 = 1; gen.controlDist = 100 * 100;
        var far = new GameObject("far").AddComponent<newFarTerrainScript>();
        far.nrmg = gen; far.farViewDistance = 3000; far.resolution = 9; far.fromPlayerDist = 100; far.nearDownPush = 10;
        far.T = new Transform[9]; far.mf = new MeshFilter[9];
        for (int i = 0; i < 9; i++) { far.mf[i] = new GameObject("far" + i, typeof(MeshFilter)).GetComponent<MeshFilter>(); far.T[i] = far.mf[i].transform; }
        far.enabled = false; // started by the generator's first move, as in the scene
        gen.nfts = far;
        var spawn = new GameObject("props").AddComponent<stuffSpawnOnTerrain>();
        // The prop spawner reads both the generator's noise and the generator itself.
        spawn.rns = gen.rnd; spawn.rnd = gen; spawn.maxChance = 2; spawn.fs = 1.5f;
        spawn.SpawnableObjects.Add(new stuffSpawnOnTerrain.newSpawnable { prefab = new GameObject("bush").AsPrefab(), chance = 1 });
        gen.spawnScript = spawn;
        go.SetActive(true);
        Run(3000, () => gen.Terrains.Count == 4 && gen.Terrains.All(t => t.childCount == 25));
        Assert.Equal(4, gen.Terrains.Count);
        Assert.Equal(25, gen.Terrains[0].GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal(25, gen.Terrains[0].childCount); // a bush on every vertex
        var cells = gen.Terrains.Select(t => t.position).ToList();
        // Moving the player 1000 along x makes the same four tiles move rather than new ones
        // appear. The far terrain, now enabled, runs until szam reaches 9 and moved clears.
        far.enabled = true;
        m.player.transform.position = new Vector3(1000, 0, 0);
        Run(3000, () => gen.Terrains.All(t => t.position.x >= 800) && !far.moved && far.szam >= 9);
        Assert.Equal(4, gen.Terrains.Count); // moved, not added
        Assert.All(gen.Terrains, t => Assert.DoesNotContain(t.position, cells));
        Assert.Equal(9, far.mf[8].mesh.vertices.Length); // 9 / 3 a side
        // gen.TH2, gen.TH3, the spawner's th and the far terrain's TH1 are all workers that must
        // end once their objects are destroyed.
        StopsWith(new[] { gen.TH2, gen.TH3, spawn.th, FarWorker(far) }, go, far.gameObject, spawn.gameObject);
    }

    [Fact]
    public void FarTerrainUploadsEveryTileOfAMoveMadeWhileItsWorkerBuilds()
    {
        var go = new GameObject("gen");
        go.SetActive(false);
        var gen = go.AddComponent<newNewRandomMapGen>();
        gen.rnd = Noise(3.3f);
        var far = new GameObject("far").AddComponent<newFarTerrainScript>();
        far.nrmg = gen; far.farViewDistance = 3000; far.resolution = 900; far.fromPlayerDist = 100; far.nearDownPush = 10;
        far.T = new Transform[9]; far.mf = new MeshFilter[9];
        for (int i = 0; i < 9; i++) { far.mf[i] = new GameObject("far" + i, typeof(MeshFilter)).GetComponent<MeshFilter>(); far.T[i] = far.mf[i].transform; }
        far.upd();
        SpinWait.SpinUntil(() => far.szam >= 3, 10000); // the worker builds tile 2
        // The player moves to x 500 while the worker is still building for the first place. After
        // moved clears, each of the 9 tiles must be built for its new position V2, and its
        // vertices must be the ones uploaded to the mesh filter.
        gen.playerPos = new Vector3(500, 0, 0);
        far.upd();
        Run(3000, () => !far.moved);
        for (int i = 0; i < 9; i++)
        {
            Assert.Equal(far.V2[i], far.m[i].p); // built for the new place
            Assert.Equal(far.m[i].v, far.mf[i].mesh?.vertices); // and uploaded
        }
    }

    [Fact]
    public void RegionalMapGenPlacesThenMovesTilesAroundThePlayer()
    {
        var m = SampleSceneTests.Main();
        var go = new GameObject("newMap");
        go.SetActive(false);
        var gen = go.AddComponent<newNewRandomMapGenRegi>();
        // The tiles are 100 wide in a 2 by 2 block. Around the origin they sit at x −100 and 0;
        // with the player at z 1000, the same four tiles move to z 900 and 1000.
        gen.TerrainPrefab = Tile(); gen.gridSize = 100; gen.genDistance = 1; gen.genDist2 = 1; gen.controlDist = 100 * 100;
        go.SetActive(true);
        Run(3000, () => gen.Terrains.Count == 4);
        Assert.Equal(new[] { -100f, 0f }, gen.Terrains.Select(t => t.position.x).Distinct().OrderBy(x => x));
        m.player.transform.position = new Vector3(0, 0, 1000);
        Run(3000, () => gen.Terrains.All(t => t.position.z >= 900));
        Assert.Equal(4, gen.Terrains.Count);
        Assert.Equal(new[] { 900f, 1000f }, gen.Terrains.Select(t => t.position.z).Distinct().OrderBy(z => z));
        Assert.Empty(Engine.Exceptions);
        StopsWith(new[] { gen.TH1 }, go);
    }

    static List<string> NewMap(float seed)
    {
        // Builds the map generator with two flat tiles and a road maker, runs 60 frames and
        // returns a fingerprint of the result. The fingerprint lists each prop's name, position
        // and rotation, followed by the prefab name of each road node, so equal seeds must give
        // equal lists.
        SampleSceneTests.Main();
        var go = new GameObject("NewMapGenerator");
        go.SetActive(false);
        var nm = go.AddComponent<newMapRandomGenerator>();
        nm.FSeed = seed; nm.maxC = 0.5f;
        var palm = new GameObject("palm", typeof(spawnedstuff)).AsPrefab();
        var stone = new GameObject("stone", typeof(spawnedstuff)).AsPrefab();
        nm.SpawnableObjects.Add(new newMapRandomGenerator.newSpawnable { prefab = palm, chance = 1 });
        // Props are drawn between palm, with chance 1, and stone, with chance 3.
        nm.SpawnableObjects.Add(new newMapRandomGenerator.newSpawnable { prefab = stone, chance = 3 });
        var verts = new List<Vector3>();
        // 25 vertices spaced 25 apart from −50 to 50, shared by two tiles at x 0 and 100.
        for (int x = 0; x < 5; x++) for (int z = 0; z < 5; z++) verts.Add(new Vector3(x * 25 - 50, 0, z * 25 - 50));
        for (int i = 0; i < 2; i++)
        {
            var tile = new GameObject("tile" + i, typeof(MeshFilter), typeof(terrainRandomStuffSpawn));
            tile.transform.SetParent(go.transform);
            tile.transform.localPosition = new Vector3(i * 100, 0, 0);
            tile.GetComponent<MeshFilter>().mesh = new Mesh { vertices = verts.ToArray() };
        }
        var road = go.AddComponent<newRoadScript>();
        road.nm = nm; road.chForward = 0.5f; road.chTurn = 0.5f; road.makeCount = 20; road.controlDist = 50;
        road.RF = Road("RF", 0).AsPrefab(); road.RL = Road("RL", -15).AsPrefab(); road.RR = Road("RR", 15).AsPrefab();
        road.RU = Road("RU", 0).AsPrefab(); road.RD = Road("RD", 0).AsPrefab();
        // Every piece advances 10 ahead, and ERL and ERR turn by −15 and 15 about y, matching the
        // yaw of the RL and RR prefabs.
        road.VRF = road.VRL = road.VRR = road.VRU = road.VRD = new Vector3(0, 0, 10);
        road.ERL = new Vector3(0, -15, 0); road.ERR = new Vector3(0, 15, 0);
        go.SetActive(true);
        Engine.Frames(60);
        Assert.All(go.GetComponentsInChildren<terrainRandomStuffSpawn>(), t => Assert.True(t.allSpawned));
        Assert.Equal(10, go.GetComponentsInChildren<roadscript>().Length); // the nodes around the player, one a frame
        // Every spawned prop in the hierarchy is also listed in SpawnedStuffs.
        Assert.Equal(nm.SpawnedStuffs.Count, go.GetComponentsInChildren<spawnedstuff>().Length);
        return nm.SpawnedStuffs.Select(t => t.name + t.position + t.rotation.eulerAngles).Concat(road.roads.Select(r => r.prefab.name)).ToList();
    }

    [Fact]
    public void NewMapRandomGeneratorGivesTheSameRoadAndPropsForTheSameSeed()
    {
        List<string> a = NewMap(12.5f);
        Assert.Contains(a, s => s.StartsWith("stone"));
        var road = GameObject.Find("NewMapGenerator").GetComponent<newRoadScript>();
        for (int k = 1; k <= 40; k++) // the player walks along the road, node by node
        {
            // Each step puts the player on node k and gives 3 frames. At the end, the placed
            // window runs from selectedRoad − 9 to selectedRoad + 9, 19 nodes, each with exactly
            // one piece at its own position.
            mainscript.M.player.transform.position = road.transform.TransformPoint(road.roads[k].pos);
            Engine.Frames(3);
        }
        Engine.Frames(20);
        var placed = Enumerable.Range(0, road.roads.Count).Where(i => road.roads[i].placed != null);
        Assert.InRange(road.selectedRoad, 35, 40);
        Assert.Equal(Enumerable.Range(road.selectedRoad - 9, 19), placed); // the window around the player's node
        roadscript[] pieces = road.GetComponentsInChildren<roadscript>();
        Assert.Equal(19, pieces.Select(r => r.transform.position).Distinct().Count());
        Assert.Equal(19, pieces.Length); // each placed once
        // The generator is destroyed and rebuilt: seed 12.5 again must give the same list, and
        // seed 40.25 a different one.
        Object.Destroy(GameObject.Find("NewMapGenerator"));
        Engine.Frame();
        Assert.Equal(a, NewMap(12.5f));
        Object.Destroy(GameObject.Find("NewMapGenerator"));
        Engine.Frame();
        Assert.NotEqual(a, NewMap(40.25f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpawnedStuffLeavesTheGeneratorsListWhenDestroyed()
    {
        SampleSceneTests.Main();
        NewMap(7);
        // rnd is a static field of newMapRandomGenerator that returns the generator instance built
        // here; destroying one prop removes it from SpawnedStuffs within a frame.
        var nm = newMapRandomGenerator.rnd;
        int n = nm.SpawnedStuffs.Count;
        var prop = nm.SpawnedStuffs[0].GetComponent<spawnedstuff>();
        Assert.False(prop.enabled); // no terrainManager "newRandom" in this scene: it stops looking
        Object.Destroy(prop.gameObject);
        Engine.Frame();
        Assert.Equal(n - 1, nm.SpawnedStuffs.Count);
        Assert.Empty(Engine.Exceptions);
    }
}
