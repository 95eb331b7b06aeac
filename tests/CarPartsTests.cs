/*
 * Exercises car parts one at a time: each test builds a small object graph with the EngineTest and
 * PlayerKit helpers, then either calls a part's method directly or advances the engine with
 * Engine.Frame and Engine.Frames and checks the resulting state. The parts covered are the coolant
 * tank's heat removal and fan switching, dashboard needles, LED and odometer driven by a car,
 * radio channels switching clips, bus door sign and open switches, and a headlight fading between
 * states. Most tests end by asserting that Engine.Exceptions is empty, so a component that throws
 * during a frame fails the test even when the values it checked came out right.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static PlayerKit;

public class CarPartsTests : EngineTest
{
    /// <summary>
    /// Two separate materials shared by the tests; Assert.Same on them checks which reference a
    /// renderer ended up with, not what the material contains.
    /// </summary>
    static Material On = new Material((Shader)null), Off = new Material((Shader)null);

    /// <summary>
    /// Adds a MeshRenderer to the object behind T(n, p) and returns it, giving the tests a renderer
    /// whose material they can inspect afterwards.
    /// </summary>
    static Renderer R(string n, Transform p = null) { return T(n, p).gameObject.AddComponent<MeshRenderer>(); }

    /// <summary>
    /// A usablescript from Idle that the tests flip like a switch by setting its turned field.
    /// </summary>
    static usablescript U() { return Idle<usablescript>(); }

    [Fact]
    public void RadiatorCoolsByThermostatConditionAndLevel_FanKeepsStateBetweenLimits()
    {
        var m = Main(); m.napszak.temp = 20; Engine.Frame();
        var e = Idle<enginescript>();
        var ct = Idle<coolantTankscript>();
        ct.condition = Idle<partconditionscript>();
        // The tank holds 10 of 10 units of h2o, so the later level checks compare against 10.
        ct.coolant = Idle<tankscript>(); ct.coolant.F = new mainscript.fluid { h2o = 1, maxC = 10, C = 10 };
        ct.maxValue = 60; ct.maxFanValue = 20; ct.maxFluidLoss = 60;
        // The fan limits form a band, and the asserts below walk through it: the fan comes on at
        // 100, stays on at 90, and is off at 80.
        ct.minThermostatTemp = 80; ct.maxThermostatTemp = 90; ct.fanOnTemp = 95; ct.fanOffTemp = 85;
        e.temp = 100; ct.Cool(0, e);
        Assert.True(ct.fanOn);
        // Taken with the tank full and the condition state not yet set, this drop is the reference
        // value that the worn and low-level cases are compared against.
        float good = 100 - e.temp;
        Assert.True(good > 0);
        Assert.Equal(10f, ct.coolant.F.C);
        e.temp = 90; ct.Cool(0, e);
        Assert.True(ct.fanOn);
        // At 80 the engine sits exactly at minThermostatTemp, and Cool leaves the temperature at
        // 80 and switches the fan off.
        e.temp = 80; ct.Cool(0, e);
        Assert.False(ct.fanOn);
        Assert.Equal(80f, e.temp);
        // With condition state 4 the drop must be more than 0.01 but at most half of good, and
        // 0.02 of coolant is lost (10 to 9.98).
        ct.condition.state = 4; e.temp = 100; ct.Cool(0, e);
        Assert.InRange(100 - e.temp, 0.01f, good * 0.5f);
        Assert.Equal(9.98f, ct.coolant.F.C, 4);
        // With the condition back at 0 but the tank at 2.5 of 10, the assert pins the drop to
        // exactly half of good.
        ct.condition.state = 0; ct.coolant.F.C = 2.5f; e.temp = 100; ct.Cool(0, e);
        Assert.Equal(good * 0.5f, 100 - e.temp, 4);
        // the helper without speed: a hot part at rest cools toward the air
        Assert.True(m.calcTempChange(100, 60) < 0);
        // Passing 0 as the middle argument must give the same result as the two-argument form.
        Assert.Equal(m.calcTempChange(100, 0, 60), m.calcTempChange(100, 60));
    }

    /// <summary>
    /// Builds a meter inside a kmh partslot on the car. It has two needles, temp and fuel, each
    /// spanning -90 to 90 degrees over the values 0 to 200. It also has a three-wheel odometer
    /// registered as kilometerszamlalo and one fuel LED with the range 0.5 to 1.5. Returns the
    /// meter and hands back the odometer and the LED through the out parameters for later asserts.
    /// </summary>
    static meterscript Meter(carscript c, out forgoszamlap odo, out ledkijelzoscript led)
    {
        var slot = T("kmh", c.transform).gameObject.AddComponent<partslotscript>(); slot.enabled = false;
        var g = T("meter", slot.transform).gameObject;
        slot.part = g.AddComponent<partscript>(); slot.part.p = g.AddComponent<pickupable>();
        var mt = slot.part.p.meter = g.AddComponent<meterscript>();
        mt.R = R("dial", g.transform);
        mt.mutatok = new List<meterscript.meterstuff>();
        foreach (string t in new[] { "temp", "fuel" }) {
            var mu = T(t, g.transform).gameObject.AddComponent<mutatoscript>();
            mu.R = R("n", mu.transform); mu.mutato = mu.transform; mu.Z = true;
            // With these limits the asserts expect a value of 100 to sit at -90 + 100/200*180 = 0
            // degrees.
            mu.minValue = 0; mu.maxValue = 200; mu.minAngle = -90; mu.maxAngle = 90;
            mt.mutatok.Add(new meterscript.meterstuff { tipus = t, mutato = mu });
        }
        odo = T("odo", g.transform).gameObject.AddComponent<forgoszamlap>();
        odo.szamok = new List<forgoszamlap.C>();
        for (int i = 0; i < 3; i++) odo.szamok.Add(new forgoszamlap.C { T = T("d" + i, odo.transform), r = R("r", odo.transform) });
        mt.szamlapok = new List<meterscript.szamlap> { new meterscript.szamlap { name = "kilometerszamlalo", forgo = odo } };
        led = T("led", g.transform).gameObject.AddComponent<ledkijelzoscript>();
        led.vname = "fuel"; led.leds = new List<ledkijelzoscript.led> { new ledkijelzoscript.led { r = R("l"), on = On, off = Off, minValue = 0.5f, maxValue = 1.5f } };
        mt.leds = new[] { led };
        c.kmhmeter = slot;
        return mt;
    }

    [Fact]
    public void DashGaugesFollowEngineTemperatureFuelLedAndOdometer()
    {
        var m = Main(); var p = Player(m); var c = Car(m);
        saveloadmanagerscript.S = Idle<saveloadmanagerscript>(); saveloadmanagerscript.S.save = new mainsaveclass();
        var mt = Meter(c, out var odo, out var led);
        p.gameObject.SetActive(true); c.gameObject.SetActive(true);
        Engine.Frame();
        // Fuel 2 and engine temperature 100 are the gauge inputs, and the needles get 200 frames
        // to settle.
        c.Tank.F.C = 2; c.ignition = true; c.Engine.temp = 100;
        Engine.Frames(200);
        Assert.Equal(100f, mt.mutatok[0].value, 0);
        Assert.Equal(0f, Mathf.DeltaAngle(0, mt.mutatok[0].mutato.mutato.localEulerAngles.z), 0);
        // Fuel 2 gives -90 + 2/200*180 = -88.2 degrees, the same mapping as the temp needle at
        // 100.
        Assert.Equal(-88.2f, Mathf.DeltaAngle(0, mt.mutatok[1].mutato.mutato.localEulerAngles.z), 0);
        Assert.Same(On, led.leds[0].r.material);
        // The LED shows On while the ignition is on, and Off one frame after the ignition is
        // switched off.
        c.ignition = false; Engine.Frame();
        Assert.Same(Off, led.leds[0].r.material);
        // One frame at a speed of 10 along z, then a jump of 1240 along z; 300 frames later the
        // odometer reads 1.24.
        c.RB.velocity = new Vector3(0, 0, 10); Engine.Frame(); c.transform.position += new Vector3(0, 0, 1240);
        Engine.Frames(300);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(1.24f, mt.szamlapok[0].value, 3);
        Assert.Equal(new[] { '2', '1', '0' }, odo.szamok.ConvertAll(s => s.c).ToArray());
        // The angle ranges fit 36 degrees per digit: the wheel showing '2' sits near 72 and the
        // wheel showing '1' near 36.
        Assert.InRange(odo.szamok[0].T.localEulerAngles.x, 71f, 72f);
        Assert.InRange(odo.szamok[1].T.localEulerAngles.x, 35f, 36f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RadioStationsAlternateMusicAndTalk_OneKindKeepsPlaying()
    {
        var m = Main(); Engine.Frame();
        AudioClip song = new AudioClip(), talk = new AudioClip();
        m.FRT = 2;
        // Channel 90 has one song and one talk clip; channel 100 has only a song, so it has
        // nothing to switch to.
        m.radioChs = new List<mainscript.radioCH> {
            new mainscript.radioCH { FR = 90, music = new List<AudioClip> { song }, talk = new List<AudioClip> { talk }, avaiableMusic = new List<int>(), avaiableTalk = new List<int>() },
            new mainscript.radioCH { FR = 100, music = new List<AudioClip> { song }, talk = new List<AudioClip>(), avaiableMusic = new List<int>(), avaiableTalk = new List<int>() } };
        m.RADIO();
        Assert.Same(song, m.radioChs[0].currentClip);
        // After one AdvanceRadio the first channel moves from song to talk, while the second keeps
        // playing its only song.
        m.radioChs[0].AdvanceRadio(); m.radioChs[1].AdvanceRadio();
        Assert.Same(talk, m.radioChs[0].currentClip);
        Assert.Same(song, m.radioChs[1].currentClip);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BusDoorSignLightsGreen_OpenSwitchTogglesDoorsRedAndClearsSign()
    {
        Main(); Engine.Frame();
        var bd = Idle<busdoorscripts>();
        bd.greenON = new Material((Shader)null); bd.greenOFF = new Material((Shader)null); bd.redON = new Material((Shader)null); bd.redOFF = new Material((Shader)null);
        var door = T("door", null).gameObject.AddComponent<busdooropenscript>();
        // The door opens to 90 degrees around y at speed 5, and its sounds array is empty.
        door.sounds = new AudioClip[0]; door.opened = new Vector3(0, 90, 0); door.minspeed = door.maxspeed = 5;
        var b = new busdoorscripts.busdoor { Usign = new[] { U() }, Uopen = new[] { U() }, Rbs = new[] { R("s") }, Rbo = new[] { R("o") }, Rbc = new[] { R("c") }, doors = new[] { door } };
        bd.doors = new[] { b };
        bd.gameObject.SetActive(true);
        // Turning the sign switch lights the sign greenON and leaves the close light at redOFF,
        // and the door stays shut.
        b.Usign[0].turned = true; Engine.Frame();
        Assert.Same(bd.greenON, b.Rbs[0].material);
        Assert.Same(bd.redOFF, b.Rbc[0].material);
        Assert.False(door.open);
        // After the open switch and 200 frames, the door is open at 90 on y, Bopened is set,
        // Bsigned is cleared, the sign shows greenOFF and the close light redON.
        b.Uopen[0].turned = true; Engine.Frames(200);
        Assert.True(door.open && b.Bopened && !b.Bsigned);
        Assert.Same(bd.greenOFF, b.Rbs[0].material);
        Assert.Same(bd.redON, b.Rbc[0].material);
        Assert.Equal(90f, door.transform.localEulerAngles.y, 0);
        // Turning the open switch a second time gives door.open false after a single frame and
        // puts the close light back to redOFF.
        b.Uopen[0].turned = true; Engine.Frame();
        Assert.False(door.open);
        Assert.Same(bd.redOFF, b.Rbc[0].material);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HeadlightFadesOutBeforeSwitchingState_ThenFadesIn()
    {
        Main(); Engine.Frame();
        // The object stays inactive while the headlight is set up and is only activated once the
        // states list is filled.
        var g = new GameObject("hl"); g.SetActive(false);
        var h = g.AddComponent<headlightscript>();
        h.MOFF = Off; h.energyMove = 10; h.energy = 1;
        // State 0 is an empty lightState with no light or renderer; states 1 and 2 get intensities
        // 1 and 2 and the On material.
        h.states = new List<headlightscript.lightState> { new headlightscript.lightState() };
        for (int i = 1; i < 3; i++) h.states.Add(new headlightscript.lightState { intensity = i, L = T("l" + i, g.transform).gameObject.AddComponent<Light>(), R = R("r" + i, g.transform), M = On });
        g.SetActive(true);
        h.SwitchState(1); Engine.Frame();
        // One frame after SwitchState(1) the state is still 0; it has changed to 1 after 10 more
        // frames, and after another 10 the light is at full intensity.
        Assert.Equal(0, h.currentState);
        Engine.Frames(10);
        Assert.Equal(1, h.currentState);
        Engine.Frames(10);
        Assert.Equal(1f, h.states[1].L.intensity);
        Assert.Same(On, h.states[1].R.material);
        // Once the fade-in has finished the component is disabled.
        Assert.False(h.enabled);
        // Two SwitchState calls without an index, followed by 20 frames, leave the headlight at
        // state 0, with state 1's light disabled and its renderer on MOFF.
        h.SwitchState(); h.SwitchState(); Engine.Frames(20);
        Assert.Equal(0, h.currentState);
        Assert.False(h.states[1].L.enabled);
        Assert.Same(Off, h.states[1].R.material);
        Assert.Empty(Engine.Exceptions);
    }
}
