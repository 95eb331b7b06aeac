/*
 * Drives the first-person player through input and trigger messages to check walking, running,
 * looking, jumping, crouching, ladders, interior sound and death. The mainscript and player come
 * from PlayerKit. There is no real floor, so before each frame Ground sends the body collider into
 * the grounded sensor's OnTriggerStay to make the player count as standing. Other tests check that
 * help texts and cameras register with mainscript and that CameraSwitch cycles and wraps.
 */
using UnityEngine;
using Xunit;
using static PlayerKit;

public class FootTests : EngineTest
{
    static void Ground(fpscontroller p) { Engine.Send(p.grounded, "OnTriggerStay", p.CBody); }

    [Fact]
    public void WalkRunLookJumpAndFallToDeath()
    {
        var m = Main();
        var p = Player(m);
        p.gameObject.SetActive(true);
        Ground(p); Engine.Frame();
        Input.Hold("forward");
        for (int i = 0; i < 5; i++) { Ground(p); Engine.Frame(); }
        // Five grounded frames with forward held settle the walk speed at 3 along +z; holding run
        // as well doubles it to 6.
        Assert.Equal(3f, p.RB.velocity.magnitude, 2);
        Assert.True(p.RB.velocity.z > 2.9f);
        Input.Hold("run");
        for (int i = 0; i < 5; i++) { Ground(p); Engine.Frame(); }
        Assert.Equal(6f, p.RB.velocity.magnitude, 2);
        Input.Release("run"); Input.Release("forward");
        // A Mouse X of 30 for one frame turns the body Tb to a yaw of 30 degrees.
        Input.SetAxis("Mouse X", 30);
        Ground(p); Engine.Frame();
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(30f, p.Tb.eulerAngles.y, 1);
        p.RB.velocity = Vector3.zero;
        Input.Press("jump");
        Ground(p); Engine.Frame();
        Assert.True(p.RB.velocity.y > 0);
        Assert.False(p.died);
        // A downward speed of 30 cut to 0 in the next frame is a fatal landing: died is set on
        // both the player and mainscript, and DeadV is enabled.
        p.RB.velocity = new Vector3(0, -30, 0);
        Engine.Frame();
        p.RB.velocity = Vector3.zero;
        Engine.Frame();
        Assert.True(p.died);
        Assert.True(m.died);
        Assert.True(p.DeadV.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CrouchSlowsAndStandingUpNeedsHeadRoom_LadderClimbsWithoutGravity()
    {
        var m = Main();
        var p = Player(m);
        // The player gets four head sensors from the sens prefab; the test keeps sensList[3]
        // touched to block standing up.
        p.sensNum = 4;
        p.sensPrefab = new GameObject("headsens"); p.sensPrefab.AddComponent<sens>(); p.sensPrefab.AsPrefab();
        p.gameObject.SetActive(true);
        Input.Hold("duck"); Input.Hold("forward");
        for (int i = 0; i < 5; i++) { Ground(p); Engine.Frame(); }
        // Crouching holds duckValue at 0.5 and halves the walk speed to 1.5.
        Assert.Equal(0.5f, p.duckValue, 3);
        Assert.Equal(1.5f, p.RB.velocity.magnitude, 2);
        var top = p.sensList[3].S;
        Input.Release("duck");
        // While the top sensor is touched every frame, rising stops at a duckValue of 0.75. Once
        // it is free, duckValue reaches 1 and the speed returns to 3.
        for (int i = 0; i < 30; i++) { Ground(p); Engine.Send(top, "OnTriggerStay", p.CBody); Engine.Frame(); }
        Assert.Equal(0.75f, p.duckValue, 3);
        for (int i = 0; i < 30; i++) { Ground(p); Engine.Frame(); }
        Assert.Equal(1f, p.duckValue, 3);
        Assert.Equal(3f, p.RB.velocity.magnitude, 2);
        Input.Release("forward");

        var ladder = new GameObject("ladder").AddComponent<ladderscript>();
        // After one frame inside the ladder trigger with forward held and the head pitched −30,
        // the player climbs with gravity off and an upward speed above 1.4.
        ladder.T = ladder.transform; ladder.speed = 1; p.FladderSpeed = 2; p.FyRot = -30; p.Th.localEulerAngles = new Vector3(-30, 0, 0);
        p.CBody.gameObject.layer = 12;
        Engine.Send(ladder, "OnTriggerStay", p.CBody);
        Input.Hold("forward");
        Engine.Frame();
        Assert.True(p.ladder);
        Assert.False(p.RB.useGravity);
        Assert.True(p.RB.velocity.y > 1.4f);
        Input.Release("forward");
        // Six frames without the ladder's trigger message end the ladder state and turn gravity
        // back on.
        for (int i = 0; i < 6; i++) Engine.Frame();
        Assert.False(p.ladder);
        Assert.True(p.RB.useGravity);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InteriorQuietsOutsideAndPicksSoundGroups()
    {
        var m = Main();
        var p = Player(m);
        p.gameObject.SetActive(true);
        var cabin = new GameObject("cabin").AddComponent<interiorscript>();
        var col = cabin.gameObject.AddComponent<BoxCollider>();
        var snd = new GameObject("carsounds").AddComponent<audioBasedOnInteriorsensscript>();
        snd.def = Idle<carscript>();
        snd.defInterior = new[] { cabin };
        var src = snd.gameObject.AddComponent<AudioSource>();
        snd.Sources.Add(src);
        snd.GMain = new UnityEngine.Audio.AudioMixerGroup(); snd.GOutSide = new UnityEngine.Audio.AudioMixerGroup(); snd.GCarSounds = new UnityEngine.Audio.AudioMixerGroup();
        snd.interiorSens = new GameObject("engine sens").AddComponent<sens>();
        // The interior sensor's fields are set again every frame, so the cabin stays sensed for
        // all 100 frames. The car sounds then use GCarSounds, outsideVolume settles at 0.3, and
        // the mixer's Outside value equals SetVolume of it.
        for (int i = 0; i < 100; i++) {
            p.interiorsens.sensed = true; p.interiorsens.T = col; p.interiorsens.T2 = new Collider[] { col }; p.interiorsens.v = 3;
            Engine.Frame();
        }
        Assert.Same(snd.GCarSounds, src.outputAudioMixerGroup);
        Assert.Same(cabin, p.currentInterior);
        Assert.Equal(0.3f, p.outsideVolume, 2);
        float db; p.mixer.GetFloat("Outside", out db);
        Assert.Equal(mainscript.SetVolume(p.outsideVolume), db, 3);

        // With def cleared, a touch on interiorSens routes the source to GMain. After 100 frames
        // with nothing sensed it switches to GOutSide, the interior clears and outsideVolume
        // climbs back to 1.
        snd.def = null;
        Engine.Send(snd.interiorSens, "OnTriggerStay", col);
        Engine.Frame();
        Assert.Same(snd.GMain, src.outputAudioMixerGroup);
        for (int i = 0; i < 100; i++) Engine.Frame();
        Assert.Same(snd.GOutSide, src.outputAudioMixerGroup);
        Assert.Null(p.currentInterior);
        Assert.Equal(1f, p.outsideVolume, 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HelpTextsCamerasAndCameraSwitchRegisterAndWrap()
    {
        var m = Main();
        m.selectedCarHelp = new[] { "W: gas" };
        var h = Make<helptextscript>();
        var cam = new GameObject("cam"); cam.AddComponent<Camera>(); var cs = cam.AddComponent<camscript>();
        // One frame lets the help text and the camera register with mainscript: the help text
        // takes selectedCarHelp, and camscript finds its Camera. Destroying both removes them from
        // the lists.
        Engine.Frame();
        Assert.Contains(h, m.helpTexts);
        Assert.Equal(new[] { "W: gas" }, h.Text);
        Assert.Contains(cs, m.Cams);
        Assert.Same(cam.GetComponent<Camera>(), cs.cam);
        Object.Destroy(h.gameObject); Object.Destroy(cam);
        Engine.Frame();
        Assert.Empty(m.helpTexts);
        Assert.Empty(m.Cams);

        // The switch starts inactive so that its objects and text are set before activation shows
        // the first name. Each NextCamera call hides the current object and moves on, wrapping
        // from B back to A.
        var sw = new GameObject("switch"); sw.SetActive(false);
        var s = sw.AddComponent<CameraSwitch>();
        s.objects = new[] { new GameObject("A"), new GameObject("B") };
        s.text = sw.AddComponent<UnityEngine.UI.Text>();
        sw.SetActive(true);
        Assert.Equal("A", s.text.text);
        s.NextCamera();
        Assert.Equal("B", s.text.text);
        Assert.False(s.objects[0].activeSelf);
        s.NextCamera();
        Assert.Equal("A", s.text.text);
        Assert.False(s.objects[1].activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DeathSkippedWhenFlyingOrOnMassOne()
    {
        var m = Main();
        var p = Player(m);
        p.gameObject.SetActive(true);
        Engine.Frame();
        // With fly on, a fast fall is not fatal; with mass 1, a sudden stop is not fatal either.
        m.fly = true;
        p.RB.velocity = new Vector3(0, -30, 0);
        Engine.Frame();
        Assert.False(p.died);
        m.fly = false;
        p.mass = 1f;
        p.RB.velocity = Vector3.zero;
        Engine.Frame();
        Assert.False(p.died);
        p.mass = 80f;
        // Calling Death directly with mass 80 sets m.died, leaves deathSens at 0.8 and routes the
        // wind source to deathbellGroup.
        p.Death();
        Assert.True(m.died);
        Assert.Equal(0.8f, p.deathSens);
        Assert.Same(p.deathbellGroup, p.SwindSource.outputAudioMixerGroup);
    }
}
