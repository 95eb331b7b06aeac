/*
 * Exercises the car-part system and its attach points. Rig builds minimal pieces: a main script
 * with its Update off, children placed at local offsets, and parts with a Rigidbody and a
 * pickupable ready to mount. The parts tests follow a part as partslotscript.Craft mounts it,
 * reparenting it, removing its Rigidbody and switching off colliders, and as UnCraft drops it with
 * its body rebuilt. They also cover type matching, worn materials and paint spreading to child
 * parts. AttachTests cover hitches joined by a ConfigurableJoint, reattaching after the point
 * changes root, spawned grips, snapping to a surface normal, and helpers that reconnect joints or
 * release their children.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Small builders shared by the parts, fluids and weapons tests.</summary>
static class Rig
{
    /// <summary>The game's main script with only what these paths read; its Update is off.</summary>
    public static mainscript Main()
    {
        var m = new GameObject("mainscript").AddComponent<mainscript>();
        // Update stays off, so only the calls each test makes act on this script.
        m.enabled = false;
        // The static M is pointed at this new instance, replacing any left over from an earlier
        // test.
        mainscript.M = m;
        // A fresh settings object gives every test default settings.
        m.Settings = new settingsscript.setting();
        m.crsrLocked = true;
        EngineTest.OneShots(m);
        return m;
    }

    /// <summary>
    /// Creates a named child under the parent at the given local offset and returns the component
    /// added to it; the default offset is the parent's own origin.
    /// </summary>
    public static T Child<T>(Component parent, string name, Vector3 local = default(Vector3)) where T : Component
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.localPosition = local;
        return g.AddComponent<T>();
    }

    /// <summary>An item with a body that fits slots of the given tipus.</summary>
    public static partscript Part(string name, float mass, string tipus)
    {
        var g = new GameObject(name);
        var rb = g.AddComponent<Rigidbody>();
        rb.mass = mass;
        // Drag 0.3 is set so tests can check that the value survives a mount and unmount.
        rb.drag = 0.3f;
        g.AddComponent<pickupable>();
        var p = g.AddComponent<partscript>();
        // The part fits slots that accept exactly this one tipus.
        p.tipus = new[] { tipus };
        return p;
    }

    /// <summary>
    /// Forwards to the Component overload through the object's transform.
    /// </summary>
    public static T Child<T>(GameObject parent, string name, Vector3 local = default(Vector3)) where T : Component { return Child<T>(parent.transform, name, local); }

    /// <summary>
    /// Like Child, but returns a bare transform, used as a drop, target or root point.
    /// </summary>
    public static Transform Point(Component parent, string name, Vector3 local)
    {
        var t = new GameObject(name).transform;
        t.parent = parent.transform;
        t.localPosition = local;
        return t;
    }

    public static AudioClip Clip() { return AudioClip.Create("clip", 1f); }
}

public class PartsTests : EngineTest
{
    [Fact]
    public void WheelWithTyreMountsOnCarAndComesOffWithItsBody()
    {
        var m = Rig.Main();
        // Both expected stiffness values lie midway between their bounds: 1.5 between 1 and 2
        // forward, and 3.5 between 3 and 4 sideways.
        m.WheelSlip1Min = 1; m.WheelSlip1Max = 2; m.WheelSlip2Min = 3; m.WheelSlip2Max = 4;
        var mid = new Material((Shader)null) { name = "mid" };
        // The gumi entry uses one material for Middle and Rusty and lists red as its only colour.
        m.conditionmaterials.Add(new mainscript.conditionmaterial { tipus = "gumi", Middle = mid, Rusty = mid, colors = new List<Color> { Color.red } });
        partslotscript carSlot = null;
        wheelgraphicsscript wg = null;
        partscript wheel = null, tyre = null;
        GameObject hub = null;
        // All objects are created inside Engine.Build. The asserts expect the tyre, already
        // assigned to the wheel's tyre slot, to be mounted after the next frame.
        Engine.Build(() =>
        {
            var car = new GameObject("car");
            car.AddComponent<Rigidbody>();
            car.transform.position = new Vector3(10, 0, 0);
            carSlot = Rig.Child<partslotscript>(car.transform, "slot", new Vector3(1, 0, 2));
            carSlot.tipus = new[] { "wheel" };
            hub = new GameObject("hub");
            hub.transform.parent = car.transform;
            // The hub is the slot's InstalledG. It is expected to be inactive while the slot is
            // empty and active while a wheel is mounted.
            carSlot.InstalledG = hub;
            wg = Rig.Child<wheelgraphicsscript>(car.transform, "wheelgraphics");
            wg.W = Rig.Child<WheelCollider>(car.transform, "wheelcollider");
            wg.slot = carSlot;

            wheel = Rig.Part("wheel", 15, "wheel");
            var ws = wheel.gameObject.AddComponent<wheelscript>();
            ws.data = wheel.gameObject.AddComponent<dataonmountscript>();
            // felniRadius 0.25 is smaller than the tyre's 0.35, and the collider radius is
            // expected to follow the tyre.
            ws.felniRadius = 0.25f;
            ws.gumi = Rig.Child<partslotscript>(wheel.transform, "tyreslot");
            ws.gumi.tipus = new[] { "gumi" };

            tyre = Rig.Part("tyre", 8, "gumi");
            var g = tyre.gameObject.AddComponent<gumiscript>();
            g.radius = 0.35f;
            g.pc = tyre.gameObject.AddComponent<partconditionscript>();
            g.pc.tipus = "gumi";
            // At state 2 the paint test below picks the Middle material, and red is the entry's
            // only colour.
            g.pc.state = 2;
            g.pc.color = Color.red;
            g.pc.renderers.Add(tyre.gameObject.AddComponent<MeshRenderer>());
            ws.gumi.part = tyre;
        });
        // After one frame the tyre sits in the wheel's tyre slot, with its Rigidbody gone and its
        // renderer painted red.
        Engine.Frame();
        Assert.Same(wheel.p.wheel.gumi.transform, tyre.transform.parent);
        Assert.Null(tyre.GetComponent<Rigidbody>());
        Assert.Equal(Color.red, tyre.GetComponent<MeshRenderer>().material.color);
        Assert.False(hub.activeSelf);

        Assert.True(carSlot.CanCraft(wheel));
        // The slot is at local (1,0,2) on a car at (10,0,0), so the mounted wheel lands at
        // (11,0,2).
        carSlot.Craft(wheel);
        Engine.Frame();
        Assert.Same(carSlot.transform, wheel.transform.parent);
        Assert.Equal(new Vector3(11, 0, 2), wheel.transform.position);
        // The mounted wheel loses its own Rigidbody and switches the hub on.
        Assert.Null(wheel.GetComponent<Rigidbody>());
        Assert.True(hub.activeSelf);
        Assert.Equal(0.35f, wg.W.radius);
        Assert.Equal(1.5f, wg.W.forwardFriction.stiffness, 4);
        Assert.Equal(3.5f, wg.W.sidewaysFriction.stiffness, 4);

        // Unmounting clears the links in both directions between the slot and the wheel.
        carSlot.UnCraft();
        Engine.Frame();
        Assert.Null(wheel.transform.parent);
        Assert.Null(carSlot.part);
        Assert.Null(wheel.slot);
        // The rebuilt Rigidbody takes back the original 15 kg mass and 0.3 drag.
        Assert.False(wheel.p.crafted);
        Assert.Equal(15f, wheel.GetComponent<Rigidbody>().mass);
        Assert.Equal(0.3f, wheel.GetComponent<Rigidbody>().drag);
        Assert.False(hub.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SlotAcceptsOnlyMatchingTypesWhileEmpty()
    {
        Rig.Main();
        // The slot takes a and b, so a part of tipus b fits.
        var slot = Make<partslotscript>();
        slot.tipus = new[] { "a", "b" };
        var p = Make<partscript>();
        p.tipus = new[] { "b" };
        Assert.True(slot.CanCraft(p));
        // Once the slot has a maintipus, a part without one still fits. A part whose maintipus
        // list lacks engine does not fit, and any list containing engine does.
        slot.maintipus = new[] { "engine" };
        Assert.True(slot.CanCraft(p));
        p.maintipus = new[] { "truck" };
        Assert.False(slot.CanCraft(p));
        p.maintipus = new[] { "x", "engine" };
        Assert.True(slot.CanCraft(p));
        // A tipus outside the slot's list fails.
        p.tipus = new[] { "c" };
        Assert.False(slot.CanCraft(p));
        p.tipus = new[] { "a" };
        // An occupied slot refuses the next part, even one of a matching tipus.
        slot.part = Make<partscript>();
        Assert.False(slot.CanCraft(p));
    }

    [Fact]
    public void UnmountPlacesPartAtDropPointOrFixedOffsetAndRestoresColliders()
    {
        Rig.Main();
        var car = new GameObject("car");
        // The slot sits 5 along x on a car at the origin, and the drop point DT sits 10 along z.
        var slot = Rig.Child<partslotscript>(car.transform, "slot", new Vector3(5, 0, 0));
        slot.tipus = new[] { "door" };
        // disableCollidersOnCraft switches off the colliders of the mounted part and of the parts
        // in its own slots, here the handle.
        slot.disableCollidersOnCraft = true;
        slot.DT = Rig.Point(car.transform, "drop", new Vector3(0, 0, 10));
        var door = Rig.Part("door", 20, "door");
        var col = Rig.Child<BoxCollider>(door.transform, "col");
        door.GetComponent<pickupable>().cols = new[] { col.gameObject.AddComponent<layerScript>() };
        var sub = Rig.Child<partslotscript>(door.transform, "handleslot");
        sub.tipus = new[] { "handle" };
        door.GetComponent<pickupable>().slots.Add(sub);
        var handle = Rig.Part("handle", 1, "handle");
        var hcol = handle.gameObject.AddComponent<SphereCollider>();
        handle.GetComponent<pickupable>().cols = new[] { handle.gameObject.AddComponent<layerScript>() };
        Engine.Frame();
        // The handle is mounted on the door first, so its collider is also covered when the door
        // goes into the car slot.
        sub.Craft(handle);
        slot.Craft(door);
        Assert.False(col.enabled);
        Assert.False(hcol.enabled);
        slot.UnCraft();
        Assert.True(col.enabled);
        Assert.True(hcol.enabled);
        // With a drop point, the unmounted part is placed there and its Rigidbody comes back.
        Assert.Equal(new Vector3(0, 0, 10), door.transform.position);
        Assert.NotNull(door.p.RB);

        // Without DT, fixDt places the part at the slot plus VfixDt, so (5,0,0) plus (0,2,0) gives
        // (5,2,0), and fixDtR sets its rotation to 90 about y.
        slot.DT = null;
        slot.fixDt = true;
        slot.VfixDt = new Vector3(0, 2, 0);
        slot.fixDtR = true;
        slot.VfixDtR = new Vector3(0, 90, 0);
        slot.Craft(door);
        slot.UnCraft();
        Assert.Equal(new Vector3(5, 2, 0), door.transform.position);
        Assert.Equal(90f, door.transform.eulerAngles.y, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PartWithSeparateRootIsPlacedByItsRootAndComesBackWhole()
    {
        Rig.Main();
        var slot = Rig.Child<partslotscript>(new GameObject("car").transform, "slot", new Vector3(5, 0, 0));
        slot.tipus = new[] { "seat" };
        slot.DT = new GameObject("drop").transform;
        slot.DT.position = new Vector3(0, 0, 10);
        var seat = Rig.Part("seat", 10, "seat");
        // The seat's root T starts as the seat's own child, 1 above it.
        seat.T = Rig.Point(seat.transform, "root", new Vector3(0, 1, 0));
        Engine.Frame();
        // Mounting swaps the hierarchy: the root goes under the slot and the seat under the root,
        // so the seat lands 1 below the slot at (5,-1,0).
        slot.Craft(seat);
        Assert.Same(slot.transform, seat.T.parent);
        Assert.Same(seat.T, seat.transform.parent);
        Assert.Equal(new Vector3(5, -1, 0), seat.transform.position);
        // Unmounting puts the root at the drop point (0,0,10) and restores the first order, with
        // the root back under the seat 1 above it, so the seat ends at (0,-1,10).
        slot.UnCraft();
        Assert.Null(seat.transform.parent);
        Assert.Same(seat.transform, seat.T.parent);
        Assert.Equal(new Vector3(0, 0, 10), seat.T.position);
        Assert.Equal(new Vector3(0, 1, 0), seat.T.localPosition);
        Assert.Equal(new Vector3(0, -1, 10), seat.transform.position);
        // Mounting a second time gives the same position as the first.
        slot.Craft(seat);
        Assert.Equal(new Vector3(5, -1, 0), seat.transform.position);
    }

    /// <summary>
    /// Adds an unrelated entry first, so the body entry sits at index 1, and returns a body
    /// condition with one renderer. Only Rusty is given a colour, and the entry offers green and
    /// blue.
    /// </summary>
    static partconditionscript Condition(mainscript m, out MeshRenderer r)
    {
        var c = new mainscript.conditionmaterial { tipus = "body", colors = new List<Color> { Color.green, Color.blue } };
        c.New = new Material((Shader)null) { name = "new" };
        c.Used = new Material((Shader)null) { name = "used" };
        c.Middle = new Material((Shader)null) { name = "middle" };
        c.Old = new Material((Shader)null) { name = "old" };
        c.Rusty = new Material((Shader)null) { name = "rusty", color = new Color(0.5f, 0.25f, 0) };
        m.conditionmaterials.Add(new mainscript.conditionmaterial { tipus = "other" });
        m.conditionmaterials.Add(c);
        var pc = Make<partconditionscript>("body");
        pc.tipus = "body";
        r = pc.gameObject.AddComponent<MeshRenderer>();
        pc.renderers.Add(r);
        return pc;
    }

    [Fact]
    public void ConditionPicksWornMaterialAndPaintsItWithoutTouchingTheDefault()
    {
        var m = Rig.Main();
        MeshRenderer r;
        var pc = Condition(m, out r);
        // State 1 picks the Used material and paints it white, and the shared Used material in the
        // list still reads white.
        pc.Refresh(1, Color.white);
        Assert.Equal("used", r.material.name);
        Assert.Equal(Color.white, r.material.color);
        Assert.Equal(Color.white, m.conditionmaterials[1].Used.GetColor("_Color"));
        // State 0 paints yellow onto a copy of New, not onto the shared material itself.
        pc.Refresh(0, Color.yellow);
        Assert.Equal(Color.yellow, r.material.color);
        Assert.NotSame(m.conditionmaterials[1].New, r.sharedMaterial);
        // State 3 picks Old but takes Rusty's colour instead of the yellow passed in.
        pc.Refresh(3, Color.yellow);
        Assert.Equal("old", r.material.name);
        Assert.Equal(new Color(0.5f, 0.25f, 0), r.material.color);
        // With forceColor set, the given colour wins even at state 4.
        pc.forceColor = true;
        pc.Refresh(4, Color.yellow);
        Assert.Equal(Color.yellow, r.material.color);
        // With DontUseWorn and no colour given, state 1 is expected to give blue, the entry's
        // second colour.
        pc.DontUseWorn = true;
        pc.Refresh(1);
        Assert.Equal(Color.blue, r.material.color);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PaintReachesChildPartsButLoadedOnesKeepTheirs()
    {
        var m = Rig.Main();
        MeshRenderer r, r2, r3;
        var body = Condition(m, out r);
        var hood = Condition(m, out r2);
        // All three conditions use the body entry; the hood is marked as a child and the door as
        // loaded.
        hood.isChild = true;
        var door = Condition(m, out r3);
        door.loaded = true;
        body.childs.Add(hood);
        body.childs.Add(door);
        body.state2 = 0;
        // Painting the body at state 2 reaches the hood, which takes the Middle material, while
        // the loaded door stays at state 0.
        body.StartPaint(2, Color.cyan);
        Assert.Equal(2, hood.state);
        Assert.Equal("middle", r2.material.name);
        Assert.Equal(0, door.state);
        // A child ignores its own random call and keeps state 2. Randomising the body between 4
        // and 4 sets both to 4 and picks the body's colour from the entry's list.
        hood.StartRandom(0, 4);
        Assert.Equal(2, hood.state);
        body.StartRandom(4, 4);
        Assert.Equal(4, body.state);
        Assert.Equal(4, hood.state);
        Assert.Contains(body.color, m.conditionmaterials[1].colors);
        Assert.Empty(Engine.Exceptions);
    }
}

public class AttachTests : EngineTest
{
    [Fact]
    public void TrailerHitchAttachesToTargetFollowsItAndDetaches()
    {
        Rig.Main();
        attachablescript hitch = null;
        attachTargetscript target = null;
        Rigidbody truck = null;
        // The truck's ball target sits 3 behind it, its target point half a metre higher, and both
        // sides share tipus hitch.
        Engine.Build(() =>
        {
            truck = new GameObject("truck").AddComponent<Rigidbody>();
            target = Rig.Child<attachTargetscript>(truck, "ball", new Vector3(0, 0, -3));
            target.target = Rig.Point(truck, "ballpoint", new Vector3(0, 0.5f, -3));
            target.tipus = new[] { "hitch" };
            hitch = new GameObject("trailer").AddComponent<attachablescript>();
            hitch.gameObject.AddComponent<Rigidbody>();
            hitch.tipus = new[] { "hitch" };
            hitch.C.Add(hitch.gameObject.AddComponent<BoxCollider>());
        });
        Engine.Frame();
        Assert.True(target.CanAttach(hitch));
        // Attaching moves the trailer to the target point and joins it to the truck's body with a
        // joint on the trailer, through a new point named attachPoint.
        hitch.Attach(target);
        Engine.Frame();
        Assert.True(hitch.attached);
        Assert.Equal("attachPoint", hitch.point.name);
        Assert.Same(truck, hitch.J.connectedBody);
        Assert.Same(hitch.gameObject, hitch.J.gameObject);
        Assert.Equal(new Vector3(0, 0.5f, -3), hitch.transform.position);
        // Moving the truck 4 along x moves the trailer the same way, and the joint's
        // connectedAnchor stays at (0,0.5,-3) in the truck's space.
        truck.transform.position = new Vector3(4, 0, 0);
        Engine.Frame();
        Assert.Equal(new Vector3(4, 0.5f, -3), hitch.transform.position);
        Assert.Equal(new Vector3(0, 0.5f, -3), hitch.J.connectedAnchor);
        // Detaching removes the joint and the created point but leaves the target's own point.
        hitch.Detach();
        Engine.Frame();
        Assert.False(hitch.attached);
        Assert.Null(hitch.GetComponent<ConfigurableJoint>());
        Assert.True(hitch.point == null);
        Assert.NotNull(target.target);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TargetTypesMustMeetOrBothBeEmpty()
    {
        var t = Make<attachTargetscript>();
        var a = Make<attachablescript>();
        // Two empty lists match. Otherwise the lists need a common entry, so an empty list against
        // a non-empty one fails in either direction.
        Assert.True(t.CanAttach(a));
        a.tipus = new[] { "x" };
        Assert.False(t.CanAttach(a));
        t.tipus = new[] { "y", "x" };
        Assert.True(t.CanAttach(a));
        a.tipus = new string[0];
        Assert.False(t.CanAttach(a));
    }

    [Fact]
    public void PointMovedUnderAnotherRootReattachesThereAfterATenthOfASecond()
    {
        Rig.Main();
        var car1 = new GameObject("car1").AddComponent<Rigidbody>();
        var car2 = new GameObject("car2").AddComponent<Rigidbody>();
        var t = Rig.Child<attachTargetscript>(car1, "t");
        // The target point is 1 above car1, and a carries a single collider.
        t.target = Rig.Point(car1, "tp", new Vector3(0, 1, 0));
        var a = new GameObject("a").AddComponent<attachablescript>();
        a.gameObject.AddComponent<Rigidbody>();
        var col = a.gameObject.AddComponent<BoxCollider>();
        a.C.Add(col);
        Engine.Frame();
        a.Attach(t);
        Engine.Frame();
        // Reparenting the attach point under car2 makes the next frame flag reatach and detach.
        a.point.parent = car2.transform;
        Engine.Frame();
        Assert.True(a.reatach);
        Assert.False(a.attached);
        // A frame later the collider is off. The test name gives the wait as a tenth of a second,
        // which five more frames cover; after that the joint connects to car2, the target stays
        // the same and the collider is back on.
        Engine.Frame();
        Assert.False(col.enabled);
        Engine.Frames(5);
        Assert.True(a.attached);
        Assert.True(col.enabled);
        Assert.Same(car2, a.J.connectedBody);
        Assert.Same(t, a.target);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GripSpawnsOnceForGripsThatListEachOtherAndIsKeptWithTheItem()
    {
        Rig.Main();
        var prefab = new GameObject("grip");
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<attachablescript>();
        prefab.AsPrefab();
        var item = new GameObject("ladder");
        item.SetActive(false);
        // manualStart is set on the save component, and the grips are started by calling FStart
        // directly.
        var save = item.AddComponent<tosaveitemscript>();
        save.manualStart = true;
        attachgripscript a = null, b = null;
        foreach (var x in new[] { Vector3.zero, new Vector3(0, 0, 2) })
        {
            var g = Rig.Child<attachgripscript>(item.transform, "g", x);
            g.GripPrefab = prefab;
            g.GripPos = Rig.Point(g, "pos", new Vector3(0, 1, 0));
            g.J = g.gameObject.AddComponent<ConfigurableJoint>();
            g.tosaveitem = save;
            if (a == null) a = g; else b = g;
        }
        // Each grip lists the other as a partner.
        a.grips = new[] { b };
        b.grips = new[] { a };
        item.transform.rotation = Quaternion.Euler(0, 0, 90); // a turned, scaled item: the anchor is in the joint's own space
        item.transform.localScale = new Vector3(2, 2, 2);
        // b sits at local (0,0,2) with GripPos 1 above it. Scaled by 2 that becomes (0,2,4), and
        // the 90 degree turn about z maps it to (-2,0,4), where b's grip is expected. The joint
        // anchor stays (0,1,0), the offset in the joint's own space.
        a.FStart();
        b.FStart();
        Assert.Equal(2, save.attachs.Count);
        Assert.True((b.Grip.transform.position - new Vector3(-2, 0, 4)).magnitude < 1e-4f);
        Assert.True((b.J.anchor - new Vector3(0, 1, 0)).magnitude < 1e-4f);
        Assert.Same(b.Grip.GetComponent<Rigidbody>(), b.J.connectedBody);
    }

    [Fact]
    public void HitAttachWithSnapTurnsThePointUpToTheSurfaceNormal()
    {
        Rig.Main();
        var wall = new GameObject("wall").AddComponent<BoxCollider>();
        var lamp = new GameObject("lamp").AddComponent<attachablescript>();
        lamp.gameObject.AddComponent<Rigidbody>();
        // snapYtoNormal and faceDir are on, so a hit with a rightward normal turns both the
        // point's and the lamp's up vectors to face right.
        lamp.snapYtoNormal = true;
        lamp.faceDir = true;
        Engine.Frame();
        var p = Rig.Point(wall, "attachPoint", new Vector3(0.5f, 1, 0));
        lamp.Attach(p, new RaycastHit { collider = wall, point = p.position, normal = Vector3.right });
        Assert.True((lamp.point.up - Vector3.right).magnitude < 1e-4f);
        Assert.True((lamp.transform.up - Vector3.right).magnitude < 1e-4f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void JointGetsItsBodyBackUntilTheTargetIsGone()
    {
        var j = new GameObject("j").AddComponent<ConfigurableJoint>();
        var body = new GameObject("body").AddComponent<Rigidbody>();
        // The helper is expected to set the joint's connectedBody to the Rigidbody on T within a
        // frame.
        var s = Make<assignConnectedBodyAfterPause>();
        s.J = j;
        s.T = body.transform;
        Engine.Frame();
        Assert.Same(body, j.connectedBody);
        // Once that body is destroyed, the helper destroys itself within two frames.
        Object.Destroy(body.gameObject);
        Engine.Frames(2);
        Assert.True(s == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HolderLetsGoOfItsChildrenAndGoesAfterASecondUnlessKept()
    {
        var h = new GameObject("holder");
        h.SetActive(false);
        var c = h.AddComponent<childunparent>();
        // Even with manualUnparent set, the child is released within the first frame.
        c.manualUnparent = true;
        var child = Rig.Point(h.transform, "car", Vector3.one);
        h.SetActive(true);
        Engine.Frame();
        Assert.Null(child.parent);
        // The holder survives 49 more frames and is gone two frames later; the test name ties that
        // span to one second.
        Engine.Frames(49);
        Assert.False(h == null);
        Engine.Frames(2);
        Assert.True(h == null);
        // dontDestroy keeps a holder alive past the same span.
        var kept = Make<childunparent>();
        kept.dontDestroy = true;
        Engine.Frames(60);
        Assert.False(kept == null);
    }
}
