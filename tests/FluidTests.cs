/*
 * Checks how fluid moves between cans, hoses and tanks by building small scenes by hand and
 * stepping the engine frame by frame. The helpers build three things: a can, which is a tankscript
 * body holding a mainscript.fluid plus a tankcapscript cap child wired back to it; a hose, which
 * is a main tubescript owning two end tubescripts; and the mainscript settings that hoses and
 * pouring use. Each test then attaches, tips, mixes or explodes something and reads back the fluid
 * amount C, the content fractions, masses, joints and effects. Most tests end by requiring
 * Engine.Exceptions to be empty.
 */
using UnityEngine;
using Xunit;

public class FluidTests : EngineTest
{
    /// <summary>
    /// Builds a fluid value from an amount C, a capacity maxC and content fractions; any fraction
    /// not named stays 0.
    /// </summary>
    static mainscript.fluid Fluid(float C, float maxC, float h2o = 0, float fuel = 0, float oil = 0, float alcohol = 0, float blood = 0)
    {
        return new mainscript.fluid { C = C, maxC = maxC, h2o = h2o, fuel = fuel, oil = oil, alcohol = alcohol, blood = blood };
    }

    /// <summary>A can with a body and an upright cap (its particle systems, sound) as the prefab holds it.</summary>
    static tankcapscript Can(string name, Vector3 pos, mainscript.fluid f)
    {
        var g = new GameObject(name);
        g.transform.position = pos;
        // The Rigidbody mass of 2 is the can's empty weight, so a can holding 5 units of water
        // weighs 2 + 5 = 7 in the siphon test.
        g.AddComponent<Rigidbody>().mass = 2;
        g.AddComponent<pickupable>();
        var t = g.AddComponent<tankscript>();
        t.F = f;
        // The cap sits 0.5 above the body, and LookRotation(up) points its forward axis straight
        // up; the pouring test turns it to face down to make the can pour.
        var cap = Rig.Child<tankcapscript>(t, name + "cap", new Vector3(0, 0.5f, 0));
        cap.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.back);
        cap.Tank = t;
        cap.ps = Rig.Child<ParticleSystem>(cap, "ps");
        cap.sps = Rig.Child<ParticleSystem>(cap, "sps");
        cap.SSource = cap.gameObject.AddComponent<AudioSource>();
        cap.SSource.clip = Rig.Clip();
        cap.radius = 2;
        cap.valve = 1;
        cap.maxVolume = 1;
        cap.defPourAngle = 30;
        cap.minRate = 10;
        cap.maxRate = 100;
        cap.maxSpeed = 3;
        return cap;
    }

    /// <summary>
    /// The main tubescript carries the collider and the graphic, while T1 and T2 are separate end
    /// objects also listed in tubes. TryAttach binds the end nearest the can: in the release test,
    /// end1 lies next to b and ends up on b.
    /// </summary>
    static tubescript Hose(Vector3 end1, Vector3 end2)
    {
        var main = new GameObject("hose").AddComponent<tubescript>();
        main.isMain = true;
        main.C = main.gameObject.AddComponent<BoxCollider>();
        main.Graphic = new GameObject("hosegraphic");
        main.T1 = HoseEnd("end1", end1);
        main.T2 = HoseEnd("end2", end2);
        main.tubes.Add(main.T1);
        main.tubes.Add(main.T2);
        return main;
    }

    /// <summary>
    /// Each end has its own Rigidbody and a breakForce of 500, and the siphon test finds that value
    /// again on the joint T1.J made when the end attaches.
    /// </summary>
    static tubescript HoseEnd(string name, Vector3 pos)
    {
        var g = new GameObject(name);
        g.transform.position = pos;
        g.AddComponent<Rigidbody>();
        var e = g.AddComponent<tubescript>();
        e.C = g.AddComponent<SphereCollider>();
        e.breakForce = 500;
        return e;
    }

    /// <summary>
    /// Sets the tube height range 0..1 and pourSpeed 0.1 for every hose and pour test; a test that
    /// needs a taller range raises maxTubeVerticalHeight afterwards.
    /// </summary>
    static void World(mainscript m)
    {
        new GameObject("CustomSpace");
        m.minTubeVerticalHeight = 0;
        m.maxTubeVerticalHeight = 1;
        m.pourSpeed = 0.1f;
    }

    [Fact]
    public void HoseSiphonsFuelDownIntoTheLowerCanAndMixes()
    {
        var m = Rig.Main();
        tankcapscript high = null, low = null;
        tubescript hose = null;
        // The objects are made inside Engine.Build, and one frame runs before the hose attaches,
        // so the low can's mass already reads 2 + 5 = 7.
        Engine.Build(() =>
        {
            World(m);
            high = Can("high", new Vector3(0, 2, 0), Fluid(10, 20, fuel: 1));
            low = Can("low", new Vector3(3, 0, 0), Fluid(5, 20, h2o: 1));
            hose = Hose(new Vector3(0, 2.4f, 0), new Vector3(3, 0.4f, 0));
        });
        Engine.Frame();
        Assert.Equal(7f, low.Tank.GetComponent<Rigidbody>().mass);
        hose.TryAttach(high);
        hose.TryAttach(low);
        Assert.Same(high, hose.T1.cap);
        Assert.Same(low, hose.T2.cap);
        // High sits at y 2 and low at y 0, so fuel runs downhill: 40 frames at 0.0025 a frame move
        // 0.1, taking high from 10 to 9.9 and low from 5 to 5.1.
        Engine.Frames(40);
        Assert.Equal(10 - 40 * 0.0025f, high.Tank.F.C, 4);
        Assert.Equal(5 + 40 * 0.0025f, low.Tank.F.C, 4);
        // Low's fuel fraction is the 0.1 of fuel over its new total of 5.1, about 0.0196, and its
        // water makes up the rest; its mass keeps tracking the content at 2 + 5.1 = 7.1.
        Assert.Equal(0.1f / 5.1f, low.Tank.F.fuel, 4);
        Assert.Equal(2 + low.Tank.F.C, low.Tank.GetComponent<Rigidbody>().mass, 4);
        Assert.True(low.filling);
        Assert.True(low.SSource.isPlaying);
        Assert.Equal(500f, hose.T1.J.breakForce);
        // The high can's cap is still upright, so its pour emitter stays off even while the hose
        // drains it.
        Assert.False(high.em.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HoseMovesNoMoreThanTheReceivingCanTakes()
    {
        var m = Rig.Main();
        World(m);
        var high = Can("high", new Vector3(0, 2, 0), Fluid(10, 20, fuel: 1));
        var low = Can("low", Vector3.zero, Fluid(19.999f, 20, fuel: 1));
        var hose = Hose(high.transform.position, low.transform.position);
        Engine.Frame();
        hose.TryAttach(high);
        hose.TryAttach(low);
        // Low is only 0.001 short of its maxC of 20. Three frames could move more, but only that
        // 0.001 arrives and nothing is lost: high ends at 9.999, low at 20, and the total stays
        // 29.999.
        Engine.Frames(3);
        Assert.Equal(20f, low.Tank.F.C, 4);
        Assert.Equal(29.999f, high.Tank.F.C + low.Tank.F.C, 4);
    }

    [Fact]
    public void HoseFlowFollowsHeightAndTheTighterValve()
    {
        var m = Rig.Main();
        World(m);
        m.maxTubeVerticalHeight = 2;
        var a = Can("a", Vector3.zero, Fluid(10, 20, h2o: 1));
        var b = Can("b", new Vector3(3, 0, 0), Fluid(10, 20, h2o: 1));
        var hose = Hose(a.transform.position, b.transform.position);
        Engine.Frame();
        hose.TryAttach(a);
        // A second TryAttach to the same can leaves T2 free, because one can does not take both
        // hose ends.
        hose.TryAttach(a);
        Assert.False(hose.T2.isAttached);
        hose.TryAttach(b);
        Engine.Frame();
        // Both cans stand at y 0, so one frame moves nothing.
        Assert.Equal(10f, a.Tank.F.C);
        // Raising b to y 1 moves its hose end along with it. With b's valve at 0.5, below a's 1,
        // one frame moves the product in the assertion, 0.000625, from b into a.
        b.Tank.transform.position = new Vector3(3, 1, 0);
        hose.T2.transform.position = b.transform.position;
        b.valve = 0.5f;
        b.closeSound = Rig.Clip();
        Engine.Frame();
        Assert.Equal(10 + 0.5f * 0.5f * 0.02f * 0.125f, a.Tank.F.C, 5);
        // With closeSound set, b.USE(false) stops the flow, and a further frame leaves a
        // unchanged.
        b.USE(false);
        Engine.Frame();
        Assert.Equal(10 + 0.5f * 0.5f * 0.02f * 0.125f, a.Tank.F.C, 5);
    }

    [Fact]
    public void HoseEndsLetGoWhenTheirJointIsGoneOrStowedAndGoWithTheHose()
    {
        var m = Rig.Main();
        World(m);
        var a = Can("a", Vector3.zero, Fluid(10, 20));
        var b = Can("b", new Vector3(3, 0, 0), Fluid(10, 20));
        // End1 starts at x 2.5, next to b, and end2 at x 0.5, next to a, so attaching a takes T2
        // and attaching b takes T1.
        var hose = Hose(new Vector3(2.5f, 0, 0), new Vector3(0.5f, 0, 0));
        // Both ends share the hose's pickupable, which is how storing the hose reaches them.
        hose.T1.mainPickupable = hose.T2.mainPickupable = hose.gameObject.AddComponent<pickupable>();
        Engine.Frame();
        hose.TryAttach(a);
        Assert.Same(a, hose.T2.cap);
        hose.TryAttach(b);
        Assert.Same(b, hose.T1.cap);
        // After T1's connectedBody is cleared and T2's joint is destroyed, two frames later T1 is
        // joined to b's Rigidbody again, while T2, having no joint, counts as detached.
        hose.T1.J.connectedBody = null;
        Object.Destroy(hose.T2.J);
        Engine.Frames(2);
        Assert.Same(b.Tank.GetComponent<Rigidbody>(), hose.T1.J.connectedBody);
        Assert.False(hose.T2.isAttached);
        // Stored(2) detaches the ends, hides the graphic, records slot 2 on the shared pickupable
        // and parents the ends under the hose. UnStored shows the graphic again and unparents the
        // ends.
        hose.GetComponent<pickupable>().Stored(2);
        Assert.False(hose.T1.isAttached);
        Assert.False(hose.Graphic.activeSelf);
        Assert.Equal(2, hose.T2.mainPickupable.inIninventory);
        Assert.Same(hose.transform, hose.T1.transform.parent);
        hose.GetComponent<pickupable>().UnStored();
        Assert.True(hose.Graphic.activeSelf);
        Assert.Null(hose.T1.transform.parent);
        GameObject end1 = hose.T1.gameObject, end2 = hose.T2.gameObject;
        // Destroying the main hose object takes both end objects with it after one frame.
        Object.Destroy(hose.gameObject); Engine.Frame();
        Assert.True(end1 == null && end2 == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TippedCanPoursThroughItsCapIntoAnotherCan()
    {
        var m = Rig.Main();
        World(m);
        var can = Can("can", new Vector3(0, 1, 0), Fluid(10, 20, oil: 1));
        var tank = Can("tank", new Vector3(0, 0, 1), Fluid(5, 20, h2o: 1));
        // The detection component on the cap's particle system passes particle hits back to its
        // cap through T.
        var det = can.ps.gameObject.AddComponent<tankcapparticledetectionscript>();
        det.T = can;
        Engine.Frame();
        Assert.False(can.em.enabled);
        // Turning the cap to face down tips the can. In one frame it pours flow × 0.02, which
        // comes off its C, and the emitter switches on in the oil colour COIL.
        can.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
        Engine.Frame();
        float flow = 2 * 2 * Mathf.PI * 0.025f;
        Assert.Equal(flow * 0.02f, can.poured, 5);
        Assert.Equal(10 - can.poured, can.Tank.F.C, 5);
        Assert.True(can.em.enabled);
        Assert.Equal(m.COIL, can.psmain.startColor.color);
        // A faked hit on the tank's object at the tank's position hands it the poured amount, so
        // its C becomes 5 + poured. Since the tank held no oil before, its oil fraction equals
        // poured over the new C.
        can.ps.SetCollisionEvents(tank.Tank.gameObject, new ParticleCollisionEvent { intersection = tank.transform.position });
        Engine.Send(det, "OnParticleCollision", tank.Tank.gameObject);
        Assert.Equal(5 + can.poured, tank.Tank.F.C, 5);
        Assert.Equal(can.poured / tank.Tank.F.C, tank.Tank.F.oil, 4);
        Assert.True(tank.filling);
        Assert.Equal(5, can.V);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PouredParticlesFillOnlyAnotherOpenCapThatHasRoom()
    {
        var m = Rig.Main();
        World(m);
        var can = Can("can", Vector3.zero, Fluid(10, 20, oil: 1));
        var tank = Can("tank", new Vector3(0, 0, 3), Fluid(5, 20, h2o: 1));
        var det = can.ps.gameObject.AddComponent<tankcapparticledetectionscript>();
        det.T = can;
        // body is a child of the tank. Hits reported on the tank's own object leave it at 5, and a
        // hit on the pouring can's own tank leaves that can at 10.
        var body = Rig.Point(tank.Tank, "body", Vector3.zero).gameObject;
        Engine.Frame();
        // poured is the amount handed over by a hit: the two events reported on body add 1 in
        // total, not 1 per event, taking the tank from 5 to 6.
        can.poured = 1;
        can.bounce = 0.7f;
        tank.bounce = 0.4f;
        can.ps.SetCollisionEvents(tank.Tank.gameObject, new ParticleCollisionEvent { intersection = tank.transform.position + Vector3.right });
        Engine.Send(det, "OnParticleCollision", tank.Tank.gameObject);
        Assert.Equal(5f, tank.Tank.F.C);
        can.ps.SetCollisionEvents(tank.Tank.gameObject, new ParticleCollisionEvent { intersection = can.transform.position });
        Engine.Send(det, "OnParticleCollision", tank.Tank.gameObject);
        Assert.Equal(5f, tank.Tank.F.C);
        can.ps.SetCollisionEvents(can.Tank.gameObject, new ParticleCollisionEvent { intersection = can.transform.position });
        Engine.Send(det, "OnParticleCollision", can.Tank.gameObject);
        Assert.Equal(10f, can.Tank.F.C);
        can.ps.SetCollisionEvents(body, new ParticleCollisionEvent { intersection = tank.transform.position }, new ParticleCollisionEvent { intersection = tank.transform.position });
        Engine.Send(det, "OnParticleCollision", body);
        Assert.Equal(6f, tank.Tank.F.C, 4);
        // Once the tank's valve is closed, the same hit adds nothing.
        tank.SetValve(0);
        Engine.Send(det, "OnParticleCollision", body);
        Assert.Equal(6f, tank.Tank.F.C, 4);
        // The can's collision module keeps the can's own bounce of 0.7, not the tank's 0.4.
        Assert.Equal(0.7f, can.psc.bounce);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MixWeighsByVolumeUpToTheFreeSpaceAndColoursByContent()
    {
        var m = Rig.Main();
        m.CH2O = Color.blue;
        m.CFUEL = Color.yellow;
        m.COIL = Color.black;
        var f = Fluid(2, 4, h2o: 1);
        // Mixing 1 unit of fuel into 2 of water gives C 3, with water at 2/3 and fuel at 1/3.
        f.mix(Fluid(10, 10, fuel: 1), 1);
        Assert.Equal(3f, f.C);
        Assert.Equal(2f / 3, f.h2o, 5);
        Assert.Equal(1f / 3, f.fuel, 5);
        // Asking for 5 when only 4 − 3 = 1 is free moves just 1, so C reaches maxC 4 and oil
        // becomes 1/4 of it.
        f.mix(Fluid(10, 10, oil: 1), 5);
        Assert.Equal(4f, f.C);
        Assert.Equal(0.25f, f.oil, 5);
        // A negative amount changes nothing.
        f.mix(Fluid(10, 10, oil: 1), -1);
        Assert.Equal(0.25f, f.oil, 5);
        // GetPercent turns the fraction 0.25 into 25.
        Assert.Equal(25f, f.GetPercent(f.oil), 3);
        Assert.Equal(Color.blue, Fluid(1, 1, h2o: 1).GetColor());
        // Equal water and oil give the pure oil colour. Half water and half fuel give the fuel
        // colour at half strength from clear, then taken halfway towards water's colour.
        Assert.Equal(Color.black, Fluid(1, 1, h2o: 1, oil: 1).GetColor());
        Assert.Equal(Color.Lerp(Color.Lerp(Color.clear, Color.yellow, 0.5f), Color.blue, 0.5f), Fluid(1, 1, h2o: 0.5f, fuel: 0.5f).GetColor());
    }

    [Fact]
    public void TankMassFollowsItsFillAndSparesAHeldCan()
    {
        Rig.Main();
        var g = new GameObject("barrel");
        g.AddComponent<Rigidbody>().mass = 30;
        var t = g.AddComponent<tankscript>();
        // A C of 50 over maxC 40 is cut to 40 on the first frame, giving mass 30 + 40 = 70. A
        // negative C becomes 0 on Upd, and the mass falls back to the base of 30.
        t.F = Fluid(50, 40);
        Engine.Frame();
        Assert.Equal(40f, t.F.C);
        Assert.Equal(70f, t.RB.mass);
        t.F.C = -3;
        t.Upd();
        Assert.Equal(0f, t.F.C);
        Assert.Equal(30f, t.RB.mass);

        var can = Can("can", Vector3.zero, Fluid(5, 10));
        // With defMass 1, the can weighs defMass + C = 6 rather than the Rigidbody's 2 + 5.
        can.Tank.GetComponent<pickupable>().defMass = 1;
        Engine.Frame();
        Assert.Equal(6f, can.Tank.RB.mass);
        // While the can is picked up, Upd leaves the Rigidbody at 6 and puts the new weight, 1 + 8
        // = 9, on the pickupable instead.
        can.Tank.P.pickedUp = true;
        can.Tank.F.C = 8;
        can.Tank.Upd();
        Assert.Equal(6f, can.Tank.RB.mass);
        Assert.Equal(9f, can.Tank.P.mass);
    }

    [Fact]
    public void OnlyAFullEnoughFuelTankExplodesAndTakesItsCapsAlong()
    {
        var m = Rig.Main();
        World(m);
        var boom = new GameObject("boom");
        var ex = boom.AddComponent<explosionscript>();
        ex.explosionForce = 2;
        ex.multiplier = 1;
        // The red explosion prefab carries force 2 and multiplier 1.
        m.ExplosionRed = boom.AsPrefab();
        var water = Can("water", Vector3.zero, Fluid(10, 20, h2o: 1));
        var little = Can("little", Vector3.zero, Fluid(0.5f, 20, fuel: 1));
        var never = Can("never", Vector3.zero, Fluid(10, 20, fuel: 1));
        never.Tank.neverExplode = true;
        var fuel = Can("fuel", Vector3.zero, Fluid(10, 20, fuel: 1));
        var tg = new GameObject("trailer");
        // The inactive trailer becomes the fuel can's parentDest, so it is destroyed with the
        // blast and flagged removeFromMemory.
        tg.SetActive(false);
        var trailer = tg.AddComponent<tosaveitemscript>();
        fuel.Tank.parentDest = trailer.transform;
        var always = Can("always", Vector3.zero, Fluid(0, 20));
        always.Tank.alwaysExplode = true;
        always.Tank.alwaysExplodeForce = 3;
        Engine.Frame();
        // Water, 0.5 units of fuel and a neverExplode can all survive TryExplode. The can with 10
        // units of fuel explodes, and so does the alwaysExplode can even though it is empty.
        foreach (var c in new[] { water, little, never, fuel, always }) c.Tank.TryExplode();
        Engine.Frame();
        Assert.False(water.Tank == null || little.Tank == null || never.Tank == null);
        Assert.True(fuel.Tank == null && fuel == null && trailer == null);
        Assert.True(trailer.removeFromMemory);
        Assert.True(always.Tank == null);
        var blasts = Object.FindObjectsOfType<explosionscript>();
        // Two blasts result: force 20 = 2 × 10 units of fuel, and force 6 = 2 × alwaysExplodeForce
        // 3.
        Assert.Equal(2, blasts.Length);
        Assert.Contains(blasts, b => b.explosionForce == 20);
        Assert.Contains(blasts, b => b.explosionForce == 6);
        Assert.Empty(Engine.Exceptions);
    }
}
