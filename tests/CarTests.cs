/*
 * Runs whole driving sequences on a car from the shared kit and checks engine rpm, wheel torque,
 * fuel, pedal scaling, auto shifting, lights and the odometer. The sequences cover sitting through
 * a canned raycast, holding ignition, selecting gears and pressing throttle. The main script's
 * Update does not run, so Drive calls InputHandle before each frame; that is how pressed keys and
 * axes reach the car.
 */
using UnityEngine;
using Xunit;
using static PlayerKit;

public class CarTests : EngineTest
{
    /// <summary>Frames with the main script's input pass (its Update is not run here).</summary>
    static void Drive(mainscript m, int n) { for (int i = 0; i < n; i++) { m.InputHandle(); Engine.Frame(); } }

    /// <summary>
    /// Points the only ray at the driver seat collider and presses use for one frame. It then
    /// removes the host so later frames stop hitting the seat.
    /// </summary>
    static void Sit(fpscontroller p, carscript c)
    {
        var col = c.driverSeat.GetComponent<Collider>();
        Physics.RaycastHost = (r, max, mask) => new RaycastHit { collider = col, point = col.transform.position, distance = 1 };
        Input.Press("use"); Engine.Frame();
        Physics.RaycastHost = null;
    }

    [Fact]
    public void SitStartEngineSelectFirstAndThrottleDriveTheWheels()
    {
        var m = Main();
        var p = Player(m);
        var c = Car(m);
        p.gameObject.SetActive(true); c.gameObject.SetActive(true);
        Engine.Frame();
        Sit(p, c);
        Assert.True(p.Bsitting);
        Assert.Same(c, p.Car);
        Assert.True(c.driving && c.driving2);
        // Holding ignition for 30 frames cranks the engine; after release it must be running at an
        // idle rpm between 800 and 1000.
        Input.Hold("ignition");
        Drive(m, 30);
        Input.Release("ignition");
        Drive(m, 2);
        var e = c.Engine;
        Assert.True(c.ignition);
        Assert.True(e.running);
        Assert.InRange(e.rpm, 800, 1000);
        // Gear 1 is taken with the clutch pressed; selectedgr 3 is the ratio carried into the
        // torque check below.
        Input.SetAxis("button_clutch", 1); Input.Press("g1");
        Drive(m, 2);
        Assert.Equal(1, c.gear);
        Assert.Equal(3f, c.selectedgr);
        // The driven wheels are set to 100 rpm before the clutch comes up. With full throttle the
        // engine is then expected between 1150 and 1250 rpm.
        foreach (var w in c.WHDriven) w.rpm = 100;
        Input.SetAxis("button_clutch", 0); Input.SetAxis("button_throttle", 1);
        float fuel = c.Tank.F.C;
        Drive(m, 60);
        Assert.Equal(1f, c.throttle);
        Assert.InRange(e.rpm, 1150, 1250);
        Assert.True(e.output > 50);
        // Wheel torque is expected to equal engine output times the selected ratio 3 times 4,
        // compared to whole units.
        Assert.Equal(e.output * 3 * 4, c.WHDriven[0].motorTorque, 0);
        Assert.True(c.Tank.F.C < fuel);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EachPedalReadsFullPastItsOwnMax()
    {
        var m = Main();
        var st = m.Settings;
        st.CBenableGas = st.CBenableBrake = st.CBenableClutch = st.CBenableHandBrake = true;
        // With a max of 1, the raw 0.6 reads as 0.8, which equals (0.6 + 1) / 2. The pedals given
        // a max of 0.5 are pushed past it and read full.
        st.CFGasMax = 1; st.CFBrakeMax = 0.5f; st.CFClutchMax = 0.5f; st.CFHandBrakeMax = 0.5f;
        foreach (string a in new[] { "gas", "brake", "clutch", "handbrake" }) Input.SetAxis(a, 0.6f);
        m.InputHandle();
        Assert.Equal(0.8f, m.ithrottle, 3);
        Assert.Equal(1f, m.ibrake, 3);
        Assert.Equal(1f, m.iclutch, 3);
        Assert.Equal(1f, m.ihandbrake, 3);
        // Swapping the maxes flips the outcome: gas now reads full, while brake and clutch drop to
        // 0.8.
        st.CFGasMax = 0.5f; st.CFBrakeMax = st.CFClutchMax = st.CFHandBrakeMax = 1;
        m.InputHandle();
        Assert.Equal(1f, m.ithrottle, 3);
        Assert.Equal(0.8f, m.ibrake, 3);
        Assert.Equal(0.8f, m.iclutch, 3);
    }

    [Fact]
    public void EngineWithoutOilTankRuns()
    {
        var m = Main();
        var p = Player(m);
        var c = Car(m);
        // Destroys the object held in e.T and clears the field before the car starts, so the
        // engine has to run without it.
        var e = c.EngineSlot.part.GetComponent<enginescript>(); Object.DestroyImmediate(e.T); e.T = null;
        p.gameObject.SetActive(true); c.gameObject.SetActive(true);
        Engine.Frame();
        Sit(p, c);
        Input.Hold("ignition");
        Drive(m, 30);
        Assert.True(e.rpm > 500);
        // Besides rpm rising above 500, OilWeak is expected to stay 0.
        Assert.Equal(0f, e.OilWeak);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AutoShiftPicksTheGearForWheelSpeed_LightsCycle_OdometerCounts()
    {
        var m = Main();
        m.Settings.BAutoShift = m.Settings.BAutoClutch = true;
        var p = Player(m);
        var c = Car(m);
        p.gameObject.SetActive(true); c.gameObject.SetActive(true);
        Engine.Frame();
        Sit(p, c);
        // With the driven wheels at 200 rpm and full throttle, auto shift reaches gear 2 within
        // four frames. Off throttle it falls back to 0.
        foreach (var w in c.WHDriven) w.rpm = 200;
        Input.SetAxis("button_throttle", 1);
        Drive(m, 4);
        Assert.Equal(2, c.gear);
        Assert.True(c.startingValue > 0);
        Input.SetAxis("button_throttle", 0);
        Drive(m, 10);
        Assert.Equal(0, c.gear);

        // Three LightsB presses step lampak from 0 to 1 to 2 and back to 0.
        Input.Press("LightsB"); Drive(m, 1);
        Assert.Equal(1, c.lampak);
        Input.Press("LightsB"); Drive(m, 1);
        Input.Press("LightsB"); Drive(m, 1);
        Assert.Equal(0, c.lampak);

        saveloadmanagerscript.S = Idle<saveloadmanagerscript>();
        if (saveloadmanagerscript.S.save == null) saveloadmanagerscript.S.save = new mainsaveclass();
        c.RB.velocity = new Vector3(0, 0, 10);
        Drive(m, 1);
        float d = c.distance;
        // Moving the car 50 units in one frame adds 0.05 to distance, so one unit counts as 0.001.
        // The save total and DistanceRead report the same 0.05.
        c.transform.position += new Vector3(0, 0, 50);
        Drive(m, 1);
        Assert.Equal(0.05f, c.distance - d, 4);
        Assert.Equal(0.05f, saveloadmanagerscript.S.save.distDriven, 4);
        Assert.Equal(0.05f, mainscript.DistanceRead(), 4);
        Assert.Empty(Engine.Exceptions);
    }
}
