/*
 * Runs whole game scenes through the engine to check seeded world generation, the origin shift,
 * F11 AI car spawning, far terrain depth, near-road building choice, hole cutting and the pause
 * menu. NewGame, StartGame, Run and Until are inherited helpers. Run plays scripted steps such as
 * key presses, button clicks and frame counts, and Until steps frames until a condition holds.
 * After each step the tests read state from newGenScript and mainscript.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests : EngineTest
{
    [Fact]
    public void NewGameWithSeedGeneratesTheSameWorldAgain()
    {
        // The test records the tile at the generator's own position and the first three road
        // centres, and the same seed must rebuild both exactly. The heights must also vary, so a
        // flat tile cannot pass.
        newGenScript ng = NewGame(12345);
        Assert.Equal("SceneNewRandom", SceneManager.GetActiveScene().name);
        Assert.Equal(12345, ng.iSeed);
        Assert.Equal(12345, UnityEngine.Object.FindObjectOfType<DataFromMenuScript>().seed);
        Transform tile = ng.PlacedGenTerrains.First(t => t.position == ng.transform.position);
        float[] heights = tile.GetComponent<MeshFilter>().mesh.vertices.Select(v => v.y).ToArray();
        Vector3[] roads = ng.roads.Take(3).Select(r => r.ct.pos).ToArray();
        Assert.Contains(heights, h => h != heights[0]);
        Assert.Empty(Engine.Exceptions);

        ng = NewGame(12345);
        tile = ng.PlacedGenTerrains.First(t => t.position == ng.transform.position);
        Assert.Equal(heights, tile.GetComponent<MeshFilter>().mesh.vertices.Select(v => v.y).ToArray());
        Assert.Equal(roads, ng.roads.Take(3).Select(r => r.ct.pos).ToArray());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithoutMenuDataTheSeedIsRandomAndTheWorldMovesBackToTheOrigin()
    {
        // Loaded without menu data, the scene picks a random seed, hands it to the generator and
        // shows it in the seed field; reloading the scene picks a different seed.
        StartGame();
        Engine.LoadSceneNow("SceneNewRandom");
        int seed = mainscript.M.seed;
        Assert.Equal(seed, mainscript.M.nG.iSeed);
        Assert.Equal("" + seed, mainscript.M.menu.IF_Seed.text);
        Engine.LoadSceneNow("SceneNewRandom");
        Assert.NotEqual(seed, mainscript.M.seed);

        // a player 1000 out is shifted past the origin, the generator with him
        Engine.Frame();
        mainscript m = mainscript.M;
        m.player.transform.position = new Vector3(1000, 0, 0);
        Vector3 local = m.nG.transform.InverseTransformPoint(m.player.transform.position);
        // After one frame, the player at x 1000 sits at −900, a shift of 1900. The generator moved
        // by the same amount, so the player's position in generator space is unchanged.
        Engine.Frame();
        Assert.Equal(-900f, m.player.transform.position.x, 2);
        Assert.Equal(local, m.nG.transform.InverseTransformPoint(m.player.transform.position));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void F11SpawnsAnAICarOnALoadedRoad()
    {
        newGenScript ng = NewGame(777);
        // The test waits until all roadDist roads exist, then sets roadDrawDist to 0 so every road
        // piece unloads.
        Until(() => ng.roads.Count == ng.roadDist);
        // only the last roads of the list loaded: their run reaches the end of the list
        ng.roadDrawDist = 0;
        Until(() => ng.roads.All(r => r.g == null));
        // no road loaded: F11 has nowhere to spawn
        Run("key F11");
        Assert.Empty(Engine.Exceptions);
        // Each of the last three roads gets a GameObject at its world position, so those roads
        // count as loaded again.
        foreach (newGenScript.road r in ng.roads.Skip(ng.roads.Count - 3)) r.g = new GameObject("Road") { transform = { position = ng.transform.TransformPoint(r.ct.pos) } };
        // the road pieces hold a roadscript too: the AI car is the one that saves itself
        Func<roadscript> AI = () => UnityEngine.Object.FindObjectsOfType<roadscript>().FirstOrDefault(r => r.GetComponent<tosaveitemscript>() != null);
        // Placement can fail, so F11 is pressed up to 30 times, with roadDrawDist reset to 0
        // before each press. The car lands 3 above one of the loaded roads and is flagged
        // removeFromMemory.
        for (int i = 0; i < 30 && AI() == null; i++) { ng.roadDrawDist = 0; Run("key F11"); }
        Assert.Empty(Engine.Exceptions);
        roadscript ai = AI();
        Assert.Contains(ng.roads, r => r.g != null && r.g.transform.position + Vector3.up * 3 == ai.transform.position);
        Assert.True(ai.GetComponent<tosaveitemscript>().removeFromMemory);
    }

    [Fact]
    public void FarTerrainDepthDistanceFollowsTheDrawDistance()
    {
        newGenScript ng = NewGame(5);
        // The three cases agree with twice the draw distance but no less than 1000: 600 gives
        // 1200, 2000 gives 4000, and 300 gives 1000 rather than 600.
        ng.RefReshDist(600, 20, 200);
        Assert.Equal(1200f, ng.farTerrainDepthDistance);
        ng.RefReshDist(2000, 20, 200);
        Assert.Equal(4000f, ng.farTerrainDepthDistance);
        ng.RefReshDist(300, 20, 200);
        Assert.Equal(1000f, ng.farTerrainDepthDistance);
    }

    [Fact]
    public void BuildingAfterTheLastTypeIsAnyOtherTypeAndHoleCutsGoOnPastADestroyedTile()
    {
        // three building types of equal weight, chances cumulative as FStart leaves them; the last one was Barn
        newGenScript g = PlayerKit.Idle<newGenScript>();
        g.nwgh = g.gameObject.AddComponent<newgenhelperscript>();
        foreach (string s in new[] { "House", "Shop", "Barn" })
            g.NearRoadBuildingTypes.Add(new newGenScript.nearRoadBuildingType { s = s, chance = g.NearRoadBuildingTypes.Count + 1, helpPos = new List<Vector3>() });
        // maxNearRoadBuilding is private, so reflection sets it to match the three types.
        typeof(newGenScript).GetField("maxNearRoadBuilding", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g, 3);
        g.rndNearBuilding = new System.Random(1);
        List<string> picks = new List<string>();
        for (int i = 0; i < 30; i++)
        {
            // lastNearBuilding is reset to Barn before every pick. Across 30 picks from seed 1,
            // House and Shop both appear and Barn never does.
            g.lastNearBuilding = g.NearRoadBuildingTypes[2];
            newGenScript.road r = new newGenScript.road(null, null);
            g.GenerateOneNearRoadBuilding(r);
            picks.Add(r.buildings.Single().t.s);
        }
        Assert.Contains("House", picks);
        Assert.Contains("Shop", picks);
        Assert.DoesNotContain("Barn", picks);

        // every placed tile goes back for hole cutting; one of them is destroyed before its result returns
        newGenScript ng = NewGame(3);
        // refreshholes sends every placed tile back for hole cutting. One tile is then destroyed
        // and removed from PlacedGenTerrains, and within 600 frames toDig and readyTerrain must
        // empty without an exception.
        ng.nwgh.refreshholes = true;
        Engine.Frame();
        Transform gone = ng.PlacedGenTerrains[1];
        UnityEngine.Object.Destroy(gone.gameObject);
        ng.PlacedGenTerrains.Remove(gone);
        Until(() => ng.toDig.Count == 0 && ng.readyTerrain.Count == 0, 600);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PauseMenuPausesAndItsButtonsDoWhatTheySay()
    {
        NewGame(1);
        menuhandler mh = mainscript.M.menu;
        // Escape opens the menu and sets timeScale to 0; after Continue, one more frame passes
        // before time runs again.
        Run("key Escape");
        Assert.True(mh.Menu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("click Continue", "frames 1");
        Assert.False(mh.Menu.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Run("key Escape", "click Settings");
        Assert.True(mh.Settings.gameObject.activeSelf);
        Run("click Back");
        Assert.True(mh.Menu.activeSelf);
        // Main Menu followed by No closes the confirmation. The cheat menu shows only one frame
        // after cheatmode is set. Exit followed by Yes raises QuitRequested, which is cleared
        // before Main Menu followed by Yes loads SceneMenu.
        Run("click Main Menu", "click No");
        Assert.False(mh.SureMainMenu.activeSelf);
        Assert.False(mh.CheatMenu.activeSelf);
        mainscript.M.cheatmode = true;
        Run("frames 1");
        Assert.True(mh.CheatMenu.activeSelf);
        Run("click Exit", "click Yes");
        Assert.True(Engine.QuitRequested);
        Engine.QuitRequested = false;
        Run("click Main Menu", "click Yes");
        Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }
}
