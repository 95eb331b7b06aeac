/*
 * Drives carscript and the vehicle scripts around it one engine frame at a time, feeding in
 * collisions, rigidbody velocities, pressed inputs and canned raycast hits, then checking the
 * fields, audio shots and active states they leave behind. Most tests start from Ready, which
 * activates a player and a car and runs one frame, so their start-up has finished before the test
 * changes anything. Raycasts are answered by assigning Physics.RaycastHost and cleared right
 * after, so later frames stop seeing the same hit. Every test ends by checking that no frame
 * threw.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static PlayerKit;

public class CarRulesTests : EngineTest
{
    /// <summary>
    /// Builds a player and a car on the given main script and gives the car the result of
    /// Idle&lt;audioBasedOnInteriorsensscript&gt;() as its groupScript. It then activates both and
    /// runs one frame; the player comes back through the out parameter.
    /// </summary>
    static carscript Ready(mainscript m, out fpscontroller p)
    {
        p = Player(m); var c = Car(m);
        c.groupScript = Idle<audioBasedOnInteriorsensscript>();
        p.gameObject.SetActive(true); c.gameObject.SetActive(true);
        Engine.Frame();
        return c;
    }

    [Fact]
    public void ImpactPicksClipTierBySpeed_HardStopBloodiesAndHonks()
    {
        var m = Main();
        // Four distinct clips, one per collide tier, so Assert.Same can tell which tier each
        // impact picked.
        var clips = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
        m.collide0 = new[] { clips[0] }; m.collide1 = new[] { clips[1] }; m.collide2 = new[] { clips[2] }; m.collide3 = new[] { clips[3] };
        var c = Ready(m, out var p);
        // With collisionSoundM at 0.1, the upper tiers are expected at speed times 0.1: 3 gives
        // 0.3, 6 gives 0.6 and 8 gives 0.8. The slowest tier, at speed 1, is expected at full
        // volume 1.
        c.collisionSoundM = 0.1f;
        var wall = T("wall", null).gameObject.AddComponent<BoxCollider>();
        var at = new ContactPoint(new Vector3(1, 2, 3), Vector3.up, wall, wall, 0);
        // Each tuple holds the impact speed along z, the expected clip and the expected volume;
        // the newest entry in Shots() must also sit at the contact point.
        foreach (var (v, clip, vol) in new[] { (1f, clips[0], 1f), (3f, clips[1], 0.3f), (6f, clips[2], 0.6f), (8f, clips[3], 0.8f) }) {
            Engine.Send(c, "OnCollisionEnter", new Collision(wall, new Vector3(0, 0, v), at));
            var s = Shots()[Shots().Count - 1];
            Assert.Same(clip, s.clip);
            Assert.Equal(vol, s.volume, 4);
            Assert.Equal(at.point, s.transform.position);
        }
        int n = Shots().Count;
        // An impact at 0.4 is below every tier, so no new shot may be added.
        Engine.Send(c, "OnCollisionEnter", new Collision(wall, new Vector3(0, 0, 0.4f), at));
        Assert.Equal(n, Shots().Count);

        // Both blood objects start inactive, so the final assertion can only pass if the hard stop
        // switched them on.
        Parts(c, "blood1", "blood2"); c.SBlood01 = clips[0]; c.EngineSlot.cantUnCraft = true; c.interiorLightswitch.SSource = c.interiorLightswitch.gameObject.AddComponent<AudioSource>(); c.blood1.SetActive(false); c.blood2.SetActive(false);
        c.driving = true;
        // A frame at speed followed by a frame at rest makes a sudden stop. Dropping from 10 must
        // leave blood1 off, while dropping from 20 must turn on both blood objects and set
        // hornHit.
        c.RB.velocity = new Vector3(0, 0, 10); Engine.Frame();
        c.RB.velocity = Vector3.zero; Engine.Frame();
        Assert.False(c.blood1.activeSelf);
        c.RB.velocity = new Vector3(0, 0, 20); Engine.Frame();
        c.RB.velocity = Vector3.zero; Engine.Frame();
        Assert.True(c.blood1.activeSelf && c.blood2.activeSelf && c.hornHit);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AutopilotTakesNearestRoadPoint_SteersTowardIt_AdvancesAlongTheRoad()
    {
        var m = Main();
        var c = Ready(m, out var p);
        m.napszak.t = 500;
        // Two headlight slots ahead of the car, at x -1 and x +1.
        c.headlights = new List<partslotscript> { T("hl1", c.transform, new Vector3(-1, 0, 2)).gameObject.AddComponent<partslotscript>(), T("hl2", c.transform, new Vector3(1, 0, 2)).gameObject.AddComponent<partslotscript>() };
        m.nG.roads = new List<newGenScript.road>();
        // The road points lie about 300, 40.1 and 67.1 units from the origin, so from there
        // roads[1] is the nearest and the one expected as TNR after the first frame.
        foreach (var v in new[] { new Vector3(0, 0, -300), new Vector3(-3, 0, 40), new Vector3(30, 0, 60) })
            m.nG.roads.Add(new newGenScript.road(null, null) { g = T("road", null, v).gameObject });
        var rs = c.gameObject.AddComponent<roadscript>();
        Engine.Frame();
        Assert.Same(m.nG.roads[1].g.transform, rs.TNR);
        // The second frame is when the autopilot takes the controls: driving, ignition, full
        // throttle and the first-gear button. Steer lands between -0.6 and -0.5, to the left,
        // toward the target at x -3.
        Engine.Frame();
        Assert.True(c.driving && c.iignition);
        Assert.Equal(1f, c.ithrottle);
        Assert.True(c.ig1Down);
        Assert.InRange(c.isteer, -0.6f, -0.5f);
        // Placing the car 5 units short of roads[1] moves the autopilot on to roads[2]. That point
        // lies 33 to the right and 25 ahead, so steering is expected at its full right value of 1.
        c.transform.position = new Vector3(-3, 0, 35);
        Engine.Frame();
        Assert.Same(m.nG.roads[2].g.transform, rs.TNR);
        Assert.Equal(1f, c.isteer);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SledSwapsCollidersForWheelsWhenRidden_SteerFlipsBackward_TrailerRollsFree()
    {
        // The sled object is built inactive so all its fields are assigned before its script
        // starts.
        var m = Main(); Engine.Frame();
        var g = new GameObject("sled"); g.SetActive(false);
        var sz = g.AddComponent<szankoscript>();
        sz.RB = g.AddComponent<Rigidbody>(); sz.Source = g.AddComponent<AudioSource>();
        Parts(sz, "Colliders", "Wheels"); sz.Wheels.SetActive(false);
        sz.wheelColliders = new[] { T("w", g.transform).gameObject.AddComponent<WheelCollider>() };
        sz.seats = new[] { T("seat", g.transform).gameObject.AddComponent<seatscript>() };
        g.SetActive(true);
        // Steer 0.5, throttle 1 and brake 0.25 are set on the main script, and the ridden sled's
        // push and rot below come from them.
        m.isteer = 0.5f; m.ithrottle = 1; m.ibrake = 0.25f;
        Engine.Frame();
        // Unridden, the sled keeps mass 10 and no push.
        Assert.Equal(10f, sz.RB.mass); Assert.Equal(0f, sz.push);
        sz.seats[0].GetIn();
        // Moving along -forward makes the sled travel backward, which is why rot is expected as
        // -0.5, the input steer of 0.5 flipped.
        sz.RB.velocity = -g.transform.forward;
        Engine.Frame();
        Assert.True(sz.Wheels.activeSelf && !sz.Colliders.activeSelf);
        // Push 0.75 equals throttle 1 minus brake 0.25; mass rises to 80 while ridden.
        Assert.Equal(80f, sz.RB.mass); Assert.Equal(0.75f, sz.push); Assert.Equal(-0.5f, sz.rot);
        Assert.Equal(0.01f, sz.wheelColliders[0].motorTorque);
        sz.seats[0].GetOut(); Engine.Frame();
        Assert.True(sz.Colliders.activeSelf && !sz.Wheels.activeSelf);

        // The trailer sits at x 5, so its com child's world position (5, -0.5, 1) differs from the
        // local (0, -0.5, 1) the rigidbody is expected to take.
        var tg = new GameObject("trailer"); tg.SetActive(false);
        var tr = tg.AddComponent<utanfutoscript>();
        tr.RB = tg.AddComponent<Rigidbody>(); tr.CenterOfMass = T("com", tg.transform, new Vector3(0, -0.5f, 1));
        tr.wheels = new List<WheelCollider> { T("w", tg.transform).gameObject.AddComponent<WheelCollider>() };
        // A brake torque of 500 before start lets the test see the trailer clear it to 0 and apply
        // a motor torque of 0.01.
        tr.wheels[0].brakeTorque = 500;
        tg.transform.position = new Vector3(5, 0, 0); tg.SetActive(true);
        Engine.Frame();
        Assert.Equal(new Vector3(0, -0.5f, 1), tr.RB.centerOfMass);
        Assert.Equal(0f, tr.wheels[0].brakeTorque); Assert.Equal(0.01f, tr.wheels[0].motorTorque);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UseLeavesTheSeatUnlessFacingTooFarAhead_IndicatorsToggleAndHornSounds()
    {
        var m = Main();
        var c = Ready(m, out var p);
        // The get-out distance and step settings are fixed on the player, so the seat checks do
        // not depend on defaults.
        p.CanGetOutDist = 2; p.GetOutStepTimesH = p.GetOutStepTimesV = 2; p.GetOutStepH = p.GetOutStepV = 0.5f;
        var col = c.driverSeat.GetComponent<Collider>();
        // The single ray hits the driver seat collider 1 unit away, which is what lets use sit the
        // player down.
        Physics.RaycastHost = (r, max, mask) => new RaycastHit { collider = col, point = col.transform.position, distance = 1 };
        Input.Press("use"); Engine.Frame();
        Physics.RaycastHost = null;
        Assert.True(p.Bsitting && c.driving);
        // Two extra frames separate the sitting press from the next use press.
        Engine.Frames(2);
        // With minGetUpAnlge at 45, use must not stand the player up. Setting it to 0 later lets
        // the same press leave the car.
        c.driverSeat.minGetUpAnlge = 45;
        Input.Press("use"); Engine.Frames(2);
        Assert.True(p.Bsitting);

        // Named lamp materials let the test read which one the renderer holds.
        c.lampOn = new Material((Shader)null) { name = "on" }; c.lampOff = new Material((Shader)null) { name = "off" };
        // A renderer named Index L under the car is the lamp whose material the checks below read.
        var ind = T("Index L", c.transform).gameObject.AddComponent<MeshRenderer>(); ind.material = new Material((Shader)null);
        // indicator is a private float on carscript, so it is read by reflection.
        var indicator = typeof(carscript).GetField("indicator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Input.Press("Period"); Engine.Frame();
        Assert.Equal("on", ind.material.name);
        // The next frame must keep the very same lit material, and 40 more frames later the blink
        // has turned it off.
        var lit = ind.material; Engine.Frame();
        Assert.Same(lit, ind.material);
        Engine.Frames(40);
        Assert.Equal("off", ind.material.name);
        // Comma makes indicator negative and relights the lamp with the same material instance as
        // before.
        Input.Press("Comma"); Engine.Frame();
        Assert.True((float)indicator.GetValue(c) < 0);
        Assert.Same(lit, ind.material);
        Engine.Frames(40);
        Assert.Equal("off", ind.material.name);
        // Thirty frames later the lamp is lit again and indicator has counted into the range -2 to
        // -1. A second Comma press sets it back to 0.
        Engine.Frames(30);
        Assert.Same(lit, ind.material);
        Assert.InRange((float)indicator.GetValue(c), -2f, -1f);
        Input.Press("Comma"); Engine.Frame();
        Assert.Equal(0f, indicator.GetValue(c));
        // With a clip set and ihorn at 1, one frame must start the horn source.
        c.SHornSound.clip = new AudioClip(); m.ihorn = 1; Engine.Frame();
        Assert.True(c.SHornSound.isPlaying);

        c.driverSeat.minGetUpAnlge = 0;
        Input.Press("use"); Engine.Frame();
        // Leaving clears sitting, driving and the player's Car, detaches the player from the car
        // and leaves it with a rigidbody.
        Assert.False(p.Bsitting || c.driving);
        Assert.Null(p.Car);
        Assert.Null(p.transform.parent); Assert.NotNull(p.RB);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WheelDustPointsAgainstTheMotion_GroundSensorWithoutCarMakesNoWheelSounds()
    {
        var m = Main();
        // Smoke is switched on in settings before the sensor starts.
        m.Settings.BSmoke = true;
        new GameObject("CustomSpace");
        var body = new GameObject("body"); body.SetActive(false);
        var rb = body.AddComponent<Rigidbody>();
        // The body is yawed 90 degrees, so a dust direction taken in the body's local axes would
        // be off by 90 degrees.
        body.transform.rotation = Quaternion.Euler(0, 90, 0);
        // tn has no Car set, which is why none of its three sources may play even though clips are
        // assigned.
        var tn = T("tn", body.transform).gameObject.AddComponent<talajnezo>();
        tn.rayDist = 1; tn.sandLayer = tn.sandLayer2 = 9; tn.rateM = 1;
        tn.ps = T("dust", tn.transform).gameObject.AddComponent<ParticleSystem>();
        tn.GroundSource = tn.gameObject.AddComponent<AudioSource>(); tn.GroundSource.clip = new AudioClip();
        tn.SpringSource = tn.gameObject.AddComponent<AudioSource>(); tn.SpringSource.clip = new AudioClip();
        tn.SlideSource = tn.gameObject.AddComponent<AudioSource>();
        var sand = T("sand", null).gameObject.AddComponent<BoxCollider>(); sand.gameObject.layer = 9;
        // Every ray hits the sand collider half a unit away, within rayDist 1; the collider is on
        // layer 9, like sandLayer.
        Physics.RaycastHost = (r, max, mask) => new RaycastHit { collider = sand, point = r.origin + r.direction * 0.5f, distance = 0.5f };
        rb.velocity = new Vector3(3, 0, 1);
        body.SetActive(true);
        Engine.Frames(3);
        Physics.RaycastHost = null;
        Assert.True(tn.ground && !tn.road);
        // The dust direction combines the particle transform's rotation with the shape rotation.
        // It must be within half a degree of -velocity, which is (-3, 0, -1).
        Vector3 dust = tn.ps.transform.rotation * Quaternion.Euler(tn.ps.shape.rotation) * Vector3.forward;
        Assert.InRange(Vector3.Angle(-rb.velocity, dust), 0f, 0.5f);
        Assert.False(tn.GroundSource.isPlaying || tn.SpringSource.isPlaying || tn.SlideSource.isPlaying);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WheelTakesTyreOrRimData_GroundSoundAndSkidFollowSurface_MirrorsAndCenterOfMass()
    {
        var m = Main();
        // Each slip setting gets a distinct value, so the wheel's data can be traced back to its
        // source.
        m.WheelSlip1 = 1; m.WheelSlip2 = 2; m.WheelSlip1Min = 0.2f; m.WheelSlip1Max = 0.6f; m.WheelSlip2Min = 1; m.WheelSlip2Max = 3;
        var c = Ready(m, out var p);
        var w = T("wheel", c.transform).gameObject.AddComponent<wheelscript>();
        // With the tyre slot disabled and empty, Refresh takes the rim: radius 0.25 from
        // felniRadius, and s2 of 2.
        w.data = w.gameObject.AddComponent<dataonmountscript>(); w.felniRadius = 0.25f;
        w.gumi = T("tyreslot", w.transform).gameObject.AddComponent<partslotscript>(); w.gumi.enabled = false;
        w.Refresh();
        Assert.Equal(0.25f, w.data.GetFloat("radius")); Assert.Equal(2f, w.data.GetFloat("s2"));
        var tg = T("tyre", w.gumi.transform).gameObject;
        w.gumi.part = tg.AddComponent<partscript>(); w.gumi.part.p = tg.AddComponent<pickupable>();
        // A tyre of radius 0.35 in condition state 2 replaces the rim data. The expected values
        // are radius 0.35, s1 0.4 (inside the 0.2 to 0.6 band set above), and s2 still 2.
        var g = w.gumi.part.p.gumi = tg.AddComponent<gumiscript>(); g.radius = 0.35f;
        g.pc = Idle<partconditionscript>(); g.pc.state = 2; g.Refresh();
        w.Refresh();
        Assert.Equal(0.35f, w.data.GetFloat("radius")); Assert.Equal(0.4f, w.data.GetFloat("s1"), 4); Assert.Equal(2f, w.data.GetFloat("s2"), 4);

        m.SSkidRoad = new AudioClip(); m.SSkidDirt = new AudioClip(); m.SkidRoadVolume = m.SkidDirtVolume = 1;
        // With groundSoundM 1 and a sideways speed of 2.5, ground volume is expected at 0.5 on
        // sand. On the road collider, which is on the default layer, it is 0.25.
        c.groundSoundM = 1; c.slideAngle = 10; c.maxSlideVolumeSpeed = 10;
        var tn = T("tn", c.transform).gameObject.AddComponent<talajnezo>();
        tn.Car = c; tn.rayDist = 1; tn.sandLayer = tn.sandLayer2 = 9; tn.grasss = new List<ParticleSystem>();
        tn.GroundSource = tn.gameObject.AddComponent<AudioSource>(); tn.GroundSource.clip = new AudioClip();
        tn.SlideSource = tn.gameObject.AddComponent<AudioSource>();
        var sand = T("sand", null).gameObject.AddComponent<BoxCollider>(); sand.gameObject.layer = 9;
        var road = T("road", null).gameObject.AddComponent<BoxCollider>();
        // The raycast lambda captures under, so reassigning it switches the surface on the next
        // frame without a new host.
        Collider under = sand;
        Physics.RaycastHost = (r, max, mask) => new RaycastHit { collider = under, point = r.origin + r.direction * 0.5f, distance = 0.5f };
        c.RB.velocity = new Vector3(2.5f, 0, 0);
        Engine.Frames(3);
        Assert.True(tn.ground && !tn.road);
        Assert.Equal(0.5f, tn.GroundSource.volume, 4);
        Assert.Same(m.SSkidDirt, tn.SlideSource.clip);
        under = road; Engine.Frame();
        Assert.Equal(0.25f, tn.GroundSource.volume, 4);
        Assert.Same(m.SSkidRoad, tn.SlideSource.clip);
        Physics.RaycastHost = null;

        // Built inactive, so setcenterofmass and mirrorscript both start on the first frame after
        // their fields are set.
        var cm = T("com", null).gameObject; cm.SetActive(false);
        var rb = cm.AddComponent<Rigidbody>(); cm.AddComponent<setcenterofmass>().T = T("at", cm.transform, new Vector3(0, -0.3f, 0.2f));
        m.defMirrorTexture = new RenderTexture(64, 64, 16); m.defMirrorMaterial = new Material((Shader)null); m.noMirrorMaterial = new Material((Shader)null);
        // Mirrors are off in settings, so on start the mirror shows noMirrorMaterial and its
        // camera object is off. It still registers in m.Mirrors.
        m.Mirrors = new List<mainscript.mirror>(); m.Settings.BMirrors = false;
        var mr = cm.AddComponent<mirrorscript>();
        mr.M = new mainscript.mirror { R = T("glass", cm.transform).gameObject.AddComponent<MeshRenderer>(), C = T("mcam", cm.transform).gameObject.AddComponent<Camera>() };
        mr.M.C.gameObject.AddComponent<camscript>();
        cm.SetActive(true); Engine.Frame();
        Assert.Equal(new Vector3(0, -0.3f, 0.2f), rb.centerOfMass);
        Assert.Same(m.noMirrorMaterial, mr.M.R.material);
        Assert.False(mr.M.C.gameObject.activeSelf);
        Assert.Single(m.Mirrors);
        // Turning it on swaps in the mirror's own material and render texture and reactivates the
        // camera object.
        mr.M.Turn(true);
        Assert.Same(mr.M.mat, mr.M.R.material); Assert.Same(mr.M.rt, mr.M.C.targetTexture);
        Assert.True(mr.M.C.gameObject.activeSelf);
        // Destroying the object must remove its entry from m.Mirrors.
        Object.Destroy(cm); Engine.Frame();
        Assert.Empty(m.Mirrors);
        Assert.Empty(Engine.Exceptions);
    }
}
