/*
 * Tests the screenshot capture, scene and URL loading, level reset, the grass-shader sample
 * helpers, mesh release and aircraft spawning on the EngineTest harness. Each test builds objects,
 * steps frames with Engine.Frame or Frames, and then checks object state, the files written to
 * Persistent, and Engine.Exceptions. Main builds an inactive mainscript with an inactive player at
 * a given position and registers it as mainscript.M. Logged captures whatever an action writes to
 * the console.
 */
using System;
using System.IO;
using System.Linq;
using GarviFen.GrassShader;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The screenshot and the sample-scene helpers.</summary>
public class SampleSceneTests : EngineTest
{
    /// <summary>
    /// Both objects stay inactive, so neither Awake runs, and only the player link is set. The
    /// player's position still takes effect, because inactive transforms keep their position.
    /// </summary>
    internal static mainscript Main(Vector3 playerPos = default(Vector3))
    {
        var go = new GameObject("mainscript");
        go.SetActive(false);
        var m = go.AddComponent<mainscript>();
        var p = new GameObject("player");
        p.SetActive(false);
        m.player = p.AddComponent<fpscontroller>();
        p.transform.position = playerPos;
        mainscript.M = m;
        return m;
    }

    internal static string Logged(Action a)
    {
        var old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        // Console.Out is restored in finally, so output written after the action is not captured
        // even when the action throws. In that case the exception propagates and no text is
        // returned.
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    [Fact]
    public void ScreenShotKeyWritesImagesWithAndWithoutPostEffect()
    {
        var shot = Make<screenshotscript>();
        var cam = new GameObject("cam").AddComponent<postprocessingscript>();
        // One frame is stepped before psnext is given and the key is pressed.
        Engine.Frame();
        shot.psnext = cam;
        Input.Press("ScreenShot");
        Engine.Frames(6);
        // Sorting by length puts the plain image first, because the depth image's name is the same
        // with _depth added.
        string[] files = Directory.GetFiles(Persistent).Select(Path.GetFileName).OrderBy(f => f.Length).ToArray();
        Assert.Equal(2, files.Length);
        Assert.Matches("^TLDSCRNSHT_.*[0-9]\\.png$", files[0]);
        // The depth image must share the plain image's base name.
        Assert.Equal(files[0].Replace(".png", "_depth.png"), files[1]);
        // After the capture the post effect is disabled and the countdown in grab is back to 0.
        Assert.False(cam.enabled);
        Assert.Equal(0, shot.grab);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ScreenShotKeyInANewGameWritesBothImages()
    {
        StartGame();
        // The script steps a frame, starts a new game through the menu, lets it settle, presses
        // the screenshot key and waits five frames.
        Run("frames 1", "click New Game", "frames 5", "key ScreenShot", "frames 5");
        Assert.Equal(2, Directory.GetFiles(Persistent, "TLDSCRNSHT_*.png").Length);
    }

    [Fact]
    public void ScreenShotWaitsForAPostEffectAndKeepsItDuringACapture()
    {
        var shot = Make<screenshotscript>();
        Input.Press("ScreenShot");
        Engine.Frames(3);
        Assert.Equal(4, shot.grab); // no post effect yet: the countdown stalls
        Assert.Empty(Directory.GetFiles(Persistent));
        // Two post effects: a becomes the current one and b is handed over later as the next one.
        var a = new GameObject("a").AddComponent<postprocessingscript>();
        var b = new GameObject("b").AddComponent<postprocessingscript>();
        shot.ps = a;
        Engine.Frame();
        shot.psnext = b; // mid-capture: adopted only once the countdown ends
        // Four more frames finish the countdown. Both files are written, b becomes ps, and psnext
        // is cleared.
        Engine.Frames(4);
        Assert.Equal(2, Directory.GetFiles(Persistent).Length);
        Assert.Same(b, shot.ps);
        Assert.Null(shot.psnext);
    }

    [Fact]
    public void SceneAndUrlLoaderClosesPauseMenuLoadsSceneAndOpensUrl()
    {
        // The built counter shows how many times the registered scene's builder has run.
        int built = 0;
        Engine.RegisterScene("Other", () => { built++; new GameObject("other"); });
        var root = new GameObject("loader");
        var pauseGo = new GameObject("pause");
        // The pause menu is a child of the loader's root.
        pauseGo.transform.SetParent(root.transform);
        var pause = pauseGo.AddComponent<PauseMenu>();
        pause.menu = new GameObject("menu");
        var loader = root.AddComponent<SceneAndURLLoader>();
        // The game looks paused here; the load must put timeScale back to 1.
        Time.timeScale = 0f;
        loader.SceneLoad("Other");
        Engine.Frame();
        Assert.Equal(1, built);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(GameObject.Find("other"));
        // The loader's root is gone after the scene load, because it was not carried over.
        Assert.Null(GameObject.Find("loader"));
        // Opening a link writes an OpenURL line with the address to the console, which Logged
        // captures.
        Assert.Contains("OpenURL https://example.org/x", Logged(() => loader.LoadURL("https://example.org/x")));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelResetReloadsTheFirstLoadedScene()
    {
        int built = 0;
        Engine.RegisterScene("Level", () => { built++; new GameObject("reset").AddComponent<LevelReset>(); });
        SceneManager.LoadScene("Level");
        Engine.Frame();
        // A click on the reset object reloads the scene.
        Object.FindObjectOfType<LevelReset>().OnPointerClick(new PointerEventData(null));
        Engine.Frame();
        Assert.Equal(2, built);
        // A second build with a single LevelReset shows that the old scene's objects were
        // replaced, not added to.
        Assert.Single(Object.FindObjectsOfType<LevelReset>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GrassShaderHelpersFollowTurnAndMove()
    {
        // The MainCamera tag is what lets the follower find this camera.
        var camGo = new GameObject("cam") { tag = "MainCamera" };
        camGo.AddComponent<Camera>();
        camGo.transform.position = new Vector3(1, 2, 3);
        var follow = Make<CameraFollow>();
        var rot = Make<RotateAxis>();
        var mover = Make<SimpleMover>();
        var facing = mover.gameObject.AddComponent<RotateInMovementDir>();
        Input.SetAxis("Horizontal", 1f);
        Engine.Frame();
        Assert.Same(camGo.transform, follow.follow);
        Assert.Equal(Vector3.zero, follow.transform.position); // takes the camera, moves next frame
        // Fifty frames in total make one second, since 5 units per second over that time gives x =
        // 5. The follower ends at (1, 22, 3), which is 20 above the camera at (1, 2, 3).
        Engine.Frames(49);
        Assert.Equal(new Vector3(1, 22, 3), follow.transform.position);
        // With Horizontal at 1 the mover heads along +x, so the facing object turns 90 degrees
        // away from forward.
        Assert.Equal(90f, Vector3.Angle(Vector3.forward, facing.transform.forward), 1);
        Assert.Equal(5f, mover.transform.position.x, 2); // 5/s for 1 s
        Assert.Equal(0.5f, mover.transform.position.y); // no ground hit: height is absolute
        Assert.Equal(90f, Vector3.Angle(Vector3.up, rot.transform.up), 1); // 90 degrees in 1 s about z
        Input.SetAxis("Horizontal", 0f);
        Quaternion kept = facing.transform.rotation;
        Engine.Frames(2);
        Assert.Equal(kept, facing.transform.rotation); // no movement: facing kept
    }

    [Fact]
    public void ReleaseMeshOnDestroyDestroysTheMesh()
    {
        var go = new GameObject("road");
        var mesh = new Mesh();
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<releaseMeshOnDestroy>();
        Object.Destroy(go);
        Engine.Frame();
        // Unity's overloaded equality reports a destroyed object as null, so this checks that the
        // mesh itself was destroyed.
        Assert.True(mesh == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AirPlanesSpawnAroundThePlayerFlyWithItAndAreRemovedFarAway()
    {
        // The player starts at x = 1000, so the spawn centre is away from the world origin.
        Main(new Vector3(1000, 0, 0));
        var prefab = new GameObject("plane").AsPrefab();
        var trail = new GameObject("trail");
        trail.transform.SetParent(prefab.transform);
        trail.AddComponent<ParticleSystem>();
        var s = new GameObject("planes");
        s.SetActive(false);
        var sp = s.AddComponent<AirPlaneSpawnScript>();
        sp.AirPlanePrefab = new[] { prefab };
        // Equal minimum and maximum spawn times fix the interval at 6 s, and the destroy distance
        // lies 500 beyond the spawn distance.
        sp.height = 300; sp.speed = 1000; sp.rate = 7; sp.spawnDistance = 2000; sp.destroyDistance = 2500;
        sp.minSpawnTime = 6; sp.maxSpawnTime = 6;
        s.SetActive(true);
        Engine.Frame();
        Assert.Single(sp.Planes);
        Transform plane = sp.Planes[0];
        Assert.Same(sp.PlaneCustomSpace, plane.parent);
        // The custom simulation space sits at the player's position raised by the height, so
        // (1000, 0, 0) plus 300 up.
        Assert.Equal(new Vector3(1000, 300, 0), sp.PlaneCustomSpace.position);
        var ps = plane.GetComponentInChildren<ParticleSystem>();
        Assert.Same(sp.PlaneCustomSpace, ps.main.customSimulationSpace);
        // The trail's emission rate is set from rate.
        Assert.Equal(7f, ps.emission.rateOverTime.constant);
        Vector3 p0 = plane.localPosition;
        mainscript.M.player.transform.position = new Vector3(5000, 0, 0);
        Engine.Frame();
        // At a speed of 1000 and 0.02 s per frame, the plane moves 20 units in its local space,
        // while the space itself jumps 4000 along with the player.
        Assert.Equal(20f, Vector3.Distance(p0, plane.localPosition), 1); // flies on, carried along with the player
        Assert.Equal(5000f, sp.PlaneCustomSpace.position.x);
        Engine.Frames(250); // at most 4.5 km of flight: past 2.5 km from the player it is removed
        Assert.True(plane == null);
        Assert.Empty(sp.Planes);
        mainscript.M.player.transform.position = Vector3.zero; // spawn points are taken around the world origin
        Engine.Frames(60); // 6 s after the first, the next one comes
        Assert.Single(sp.Planes);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AirPlanesPastTheDestroyDistanceTogetherAreEachQueuedOnce()
    {
        Main();
        var s = new GameObject("planes");
        s.SetActive(false);
        var sp = s.AddComponent<AirPlaneSpawnScript>();
        sp.AirPlanePrefab = new[] { new GameObject("plane").AsPrefab() };
        // A spawn time of 1000 s keeps new planes from arriving during the test.
        sp.height = 300; sp.spawnDistance = 10; sp.destroyDistance = 100; sp.minSpawnTime = sp.maxSpawnTime = 1000;
        s.SetActive(true);
        Engine.Frame();
        // Two planes are added by hand at x = 500, far beyond the destroy distance of 100 from the
        // player at the origin.
        for (int i = 0; i < 2; i++)
            sp.Planes.Add(Object.Instantiate(sp.AirPlanePrefab[0], new Vector3(500, 300, i), Quaternion.identity, sp.PlaneCustomSpace).transform);
        Engine.Frames(2); // one removed a frame
        // Both hand-placed planes are gone after two frames, and only one plane is left.
        Assert.Single(sp.Planes);
        Assert.Empty(sp.ToDestroy); // no removed plane left in the queue
        Assert.Empty(Engine.Exceptions);
    }
}
