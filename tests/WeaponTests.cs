/*
 * Builds guns, targets, tanks, breakables and gibs from plain game objects and checks how a shot,
 * an explosion or an impact changes them. Shots never cast real rays. Aim queues a RaycastHit on
 * Physics.Hits and the next shot consumes it, so a hit still left in the queue proves that no ray
 * was cast. Gun gives a weapon holding up to two shells, with prefabs for decal, spark and sand;
 * Target gives a box collider at a point; HolePrefab gives the leak object a punctured tank
 * receives. Most tests call Rig.Main first and end by checking that Engine.Exceptions is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeaponTests : EngineTest
{
    static GameObject Prefab(string name)
    {
        // Unity names instances of this object with a (Clone) suffix, which the tests rely on to
        // find them with GameObject.Find.
        return new GameObject(name).AsPrefab();
    }

    /// <summary>A gun as its prefab holds it: muzzle S, shot sound, decal, spark and muzzle flash.</summary>
    static weaponscript Gun(int ammo)
    {
        var g = new GameObject("shotgun");
        g.AddComponent<Rigidbody>();
        var w = g.AddComponent<weaponscript>();
        w.P = g.AddComponent<pickupable>();
        w.S = Rig.Point(g.transform, "muzzle", new Vector3(0, 1, 0));
        w.OneShotClip = new[] { Rig.Clip() };
        w.audioM = 1;
        w.ammo = ammo;
        w.maxAmmo = 2;
        // canShoot0 is set, so a fresh Gun can fire with FRValue at 0. Tests that need another
        // barrel state set canShoot2 themselves.
        w.canShoot0 = true;
        w.force = 50;
        w.bulletHole = Prefab("decal");
        w.Spark = Prefab("spark");
        w.Sand = Prefab("sand");
        return w;
    }

    static Collider Target(string name, Vector3 pos, Transform parent = null)
    {
        var c = new GameObject(name).AddComponent<BoxCollider>();
        c.transform.parent = parent;
        c.transform.position = pos;
        return c;
    }

    static void Aim(Collider c, Vector3 point)
    {
        // The normal points back toward the gun. The distance is copied from z, which fits targets
        // placed along +z from the origin.
        Physics.Hits.Enqueue(new RaycastHit { collider = c, point = point, normal = Vector3.back, distance = point.z });
    }

    static GameObject HolePrefab()
    {
        var h = new GameObject("tankcaphole");
        var cap = h.AddComponent<tankcapscript>();
        cap.ps = Rig.Child<ParticleSystem>(cap, "ps");
        cap.sps = Rig.Child<ParticleSystem>(cap, "sps");
        cap.SSource = h.AddComponent<AudioSource>();
        cap.SSource.clip = Rig.Clip();
        cap.maxVolume = 1;
        return h.AsPrefab();
    }

    [Fact]
    public void ShotLeaksAFuelCanPushesItLeavesADecalAndSpendsAShell()
    {
        var m = Rig.Main();
        m.pourSpeed = 0.1f;
        weaponscript gun = null;
        tankscript can = null;
        Collider side = null;
        Engine.Build(() =>
        {
            new GameObject("CustomSpace");
            m.tankcaphole = HolePrefab();
            gun = Gun(2);
            gun.hithole = true;
            gun.flash = Rig.Child<Light>(gun, "flash");
            gun.flashTime = 0.1f;
            side = Target("can", new Vector3(0, 1, 5));
            side.gameObject.AddComponent<Rigidbody>().mass = 5;
            can = side.gameObject.AddComponent<tankscript>();
            can.F = new mainscript.fluid { C = 10, maxC = 20, fuel = 1 };
        });
        Engine.Frames(10);
        // The hit point is half a unit in front of the can at z 5, which gives a hit distance of
        // 4.5.
        Aim(side, new Vector3(0, 1, 4.5f));
        gun.Shot();
        // One shell is spent: 2 becomes 1.
        Assert.Equal(1, gun.ammo);
        Assert.True(gun.flash.gameObject.activeSelf);
        // The decal is parented to the hit collider, so it moves with the can.
        Assert.Equal(side.transform, GameObject.Find("decal(Clone)").transform.parent);
        Assert.NotNull(GameObject.Find("spark(Clone)"));
        // The hit rigidbody is pushed along +z, away from the gun.
        Assert.True(side.attachedRigidbody.velocity.z > 0);
        // With hithole set, a tankscript target gets exactly one leak hole, linked back to the can
        // through Tank.
        Assert.Single(side.GetComponentsInChildren<tankcapscript>());
        var hole = side.GetComponentInChildren<tankcapscript>();
        Assert.Same(can, hole.Tank);
        Engine.Frames(3);
        // Within three frames the hole has joined the can's TC list and its emission is on.
        Assert.Contains(hole, can.TC);
        Assert.True(hole.em.enabled);
        // Fuel falls in three equal steps of 1.5² · π · 0.025 · 0.02 ≈ 0.00353 each, so C ends
        // near 10 − 0.0106 = 9.9894.
        Assert.Equal(10 - 3 * 1.5f * 1.5f * Mathf.PI * 0.025f * 0.02f, can.F.C, 4);
        Assert.True(gun.flash.gameObject.activeSelf);
        Engine.Frames(3);
        // With flashTime 0.1, the flash still shows after three frames and is off after six. By
        // then the gun is disabled as well.
        Assert.False(gun.flash.gameObject.activeSelf);
        Assert.False(gun.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShootingNeedsAmmoAndTheRightBarrelState()
    {
        Rig.Main();
        var gun = Gun(1);
        var wall = Target("wall", new Vector3(0, 0, 5));
        gun.FRValue = 0.5f;
        // FRValue 0.5 with only canShoot0 set blocks firing. Setting canShoot2 allows firing at
        // that value.
        Assert.False(gun.CanShoot());
        gun.canShoot2 = true;
        Assert.True(gun.CanShoot());
        gun.FRValue = 0;
        Aim(wall, wall.transform.position);
        gun.Shot();
        // The single shell goes on this shot, leaving nothing for CanShoot.
        Assert.Equal(0, gun.ammo);
        Assert.False(gun.CanShoot());
        Aim(wall, wall.transform.position);
        gun.Shot();
        // An empty gun casts no ray: the queued hit is still waiting.
        Assert.Single(Physics.Hits);
        gun.infinite = true;
        gun.Shot();
        // With infinite set, the gun fires at zero ammo, consumes the hit, and ammo stays at 0.
        Assert.Empty(Physics.Hits);
        Assert.Equal(0, gun.ammo);
        var bb = Gun(0);
        bb.bbgun = true;
        // A bbgun with no ammo can fire only once bbr is set.
        Assert.False(bb.CanShoot());
        bb.bbr = true;
        Assert.True(bb.CanShoot());
    }

    [Fact]
    public void BreakActionOpensWithSoundsAndABbGunReloadsOnePelletFromTheInventory()
    {
        Rig.Main();
        var gun = Gun(0);
        gun.bbgun = true;
        gun.FRSpeed = 0.25f;
        gun.SSource = gun.gameObject.AddComponent<AudioSource>();
        gun.SOpen = Rig.Clip(); gun.SOpenEnd = Rig.Clip(); gun.SClose = Rig.Clip(); gun.SReload = Rig.Clip(); gun.SMove = Rig.Clip();
        var barrel = Rig.Point(gun.transform, "barrel", Vector3.zero);
        gun.Barrels.Add(new weaponscript.Barrel { TRotBarrel = barrel, FBarrelMaxAngle = 40, inv = true });
        gun.BBAmmo = new GameObject("pellet");
        gun.BBAmmo.SetActive(false);
        gun.ammotype = "bb";
        gun.Csoletores(1);
        Assert.Same(gun.SOpen, gun.SSource.clip);
        // −10 is 0.25 of the 40-degree FBarrelMaxAngle, negative because inv is set. This fits one
        // call of Csoletores(1) advancing the break by FRSpeed 0.25.
        Assert.Equal(-10f, gun.Barrels[0].FBarrelRot, 3);
        Assert.False(gun.canReload);
        gun.Csoletores(2);
        gun.Csoletores(2);
        // After two more calls FRValue is held at 1. Reaching that end plays SOpenEnd, sets bbr
        // and allows a reload.
        Assert.Equal(1f, gun.FRValue);
        Assert.Same(gun.SOpenEnd, gun.SSource.clip);
        Assert.True(gun.bbr);
        Assert.True(gun.canReload);

        var pg = new GameObject("player");
        // The player object stays inactive, so none of its own updates run; the test calls
        // ReloadFromInventory directly instead.
        pg.SetActive(false);
        var player = pg.AddComponent<fpscontroller>();
        var box = new GameObject("pellets").AddComponent<pickupable>();
        box.ammo = box.gameObject.AddComponent<ammoscript>();
        box.ammo.tipus = "bb";
        box.ammo.ammo = 30;
        player.inventory = new List<pickupable> { box };
        player.inHandP = gun.P;
        gun.P.weapon = gun;
        Input.Press("reload");
        player.ReloadFromInventory();
        // One pellet moves from the inventory box to the gun. The box goes from 30 to 29, gun ammo
        // goes from 0 to 1, and the BBAmmo object is shown.
        Assert.Equal(29, box.ammo.ammo);
        Assert.Equal(1, gun.ammo);
        Assert.True(gun.BBAmmo.activeSelf);
        Assert.False(gun.canReload);
        // A negative argument closes the break back to FRValue 0 and plays SClose.
        gun.Csoletores(-4);
        Assert.Equal(0f, gun.FRValue);
        Assert.Same(gun.SClose, gun.SSource.clip);
    }

    [Fact]
    public void HitsPunctureTyresNearTheHitAndBreakGlass()
    {
        Rig.Main();
        var db = new GameObject("db");
        db.SetActive(false);
        itemdatabase.d = db.AddComponent<itemdatabase>();
        itemdatabase.d.gbeer = new GameObject("beer");
        itemdatabase.d.gbeer.AddComponent<breakablescript>().clips = new[] { Rig.Clip() };
        var car = new GameObject("car");
        car.AddComponent<carscript>().enabled = false;
        var wheel = Rig.Child<wheelscript>(car, "wheel", new Vector3(1, 0, 0));
        wheel.data = wheel.gameObject.AddComponent<dataonmountscript>();
        wheel.gumi = Rig.Child<partslotscript>(wheel, "tyreslot");
        wheel.felniRadius = 0.25f;
        var tyre = Rig.Child<gumiscript>(wheel, "tyre");
        var wc = Rig.Child<WheelCollider>(car, "wc", new Vector3(1, 0, 0.05f));
        var far = Rig.Child<WheelCollider>(car, "wc2", new Vector3(-1, 0, 0));
        var body = Target("body", new Vector3(0, 0.5f, 0), car.transform);
        var gun = Gun(9);
        // The hit lands on the body at (1, 0.3, 0), 0.3 above the wheel at (1, 0, 0), so the wheel
        // counts as near the hit.
        Aim(body, new Vector3(1, 0.3f, 0));
        gun.Shot();
        Engine.Frame();
        // After one frame the tyre is destroyed and the wheel drops to radius 0.2. This shows both
        // in its data and on the WheelCollider at (1, 0, 0.05). The collider at (-1, 0, 0) keeps
        // Unity's default radius of 0.5.
        Assert.True(tyre == null);
        Assert.Equal(0.2f, wheel.data.GetFloat("radius"));
        Assert.Equal(0.2f, wc.radius);
        Assert.Equal(0.5f, far.radius);

        var tyre2 = Rig.Child<gumiscript>(car, "tyre2");
        tyre2.gameObject.AddComponent<BoxCollider>();
        Aim(tyre2.GetComponent<Collider>(), Vector3.zero);
        gun.Shot();
        // A tyre hit directly is not removed; instead its own radius becomes 0.2125.
        Assert.Equal(0.2125f, tyre2.radius);

        var window = Target("WindShield", new Vector3(0, 1.5f, 1), car.transform);
        var side = Target("wind_left", new Vector3(0.5f, 1.5f, 1), car.transform);
        var back = Target("wind_back", new Vector3(0, 1.5f, -2), car.transform);
        var pane = Rig.Child<MeshRenderer>(car, "pane", new Vector3(0, 1.5f, 1.2f));
        pane.sharedMaterial = new Material((Shader)null) { name = "CarGlass" };
        // Hitting WindShield also breaks wind_left and the CarGlass pane, but not wind_back, which
        // sits two units behind.
        Aim(window, window.transform.position);
        gun.Shot();
        Assert.False(window.gameObject.activeSelf);
        Assert.False(side.gameObject.activeSelf);
        Assert.True(back.gameObject.activeSelf);
        Assert.False(pane.gameObject.activeSelf);

        var bottle = Target("bottle", new Vector3(5, 0, 5));
        bottle.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "glass" };
        Aim(bottle, bottle.transform.position);
        gun.Shot();
        // A collider whose renderer uses a material named glass is broken and hidden.
        Assert.False(bottle.gameObject.activeSelf);
        var sandy = Target("dune", new Vector3(0, 0, 9));
        // A hit on a collider in layer 17 spawns the Sand prefab.
        sandy.gameObject.layer = 17;
        Aim(sandy, sandy.transform.position);
        gun.Shot();
        Assert.NotNull(GameObject.Find("sand(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShotTanksExplodeByChanceOrAlwaysAndHoleOnlyWhereAllowed()
    {
        var m = Rig.Main();
        var boom = new GameObject("boom");
        boom.AddComponent<explosionscript>();
        m.ExplosionRed = boom.AsPrefab();
        m.tankcaphole = Prefab("noleak");
        var gun = Gun(9);
        gun.explodeStuffs = true;
        gun.explodeChance = 1;
        gun.hithole = true;
        var barrel = Target("barrel", new Vector3(0, 0, 5));
        var t = barrel.gameObject.AddComponent<tankscript>();
        t.F = new mainscript.fluid { C = 50, maxC = 100, fuel = 1 };
        t.noShootHole = true;
        Aim(barrel, barrel.transform.position);
        // With explodeStuffs on and explodeChance 1, the shot tank explodes. noShootHole stops
        // hithole from adding the noleak hole.
        gun.Shot();
        Engine.Frame();
        Assert.True(t == null);
        Assert.Null(GameObject.Find("noleak(Clone)"));
        gun.explodeStuffs = false;
        gun.hithole = false;
        var t2 = new GameObject("tank").AddComponent<tankscript>();
        var crate = Target("crate", new Vector3(0, 0, 5), t2.transform);
        // The second target is a child collider of a tank with alwaysExplode set. It explodes even
        // with explodeStuffs off, so two explosions exist afterwards.
        t2.alwaysExplode = true;
        Aim(crate, crate.transform.position);
        gun.Shot();
        Engine.Frame();
        Assert.True(t2 == null);
        Assert.Equal(2, Object.FindObjectsOfType<explosionscript>().Length);
    }

    [Fact]
    public void ExplosionBreaksWhatIsNearEnoughAndPushesEachBodyOnce()
    {
        Rig.Main();
        var e = Make<explosionscript>();
        e.explosionForce = 10;
        e.multiplier = 10;
        var near = Make<breakablescript>("near");
        near.health = 50;
        near.noGib = true;
        near.transform.position = new Vector3(1, 0, 0);
        var farB = Make<breakablescript>("far");
        farB.health = 50;
        farB.transform.position = new Vector3(9, 0, 0);
        var rb = new GameObject("crate").AddComponent<Rigidbody>();
        var c1 = Rig.Child<BoxCollider>(rb, "c1", new Vector3(2, 0, 0));
        var c2 = Rig.Child<BoxCollider>(rb, "c2", new Vector3(2, 0, 0));
        var piece = Rig.Child<BoxCollider>(near, "piece");
        // These overlaps are queued for the single sphere query: a child collider of near, farB's
        // own collider, and two colliders on one rigidbody.
        Physics.Overlaps.Enqueue(new Collider[] { piece, farB.gameObject.AddComponent<BoxCollider>(), c1, c2 });
        e.Explode(1);
        // near, 1 unit away, is destroyed; farB, 9 units away, is not.
        Assert.True(near.destroyed);
        Assert.False(farB.destroyed);
        // The crate has two colliders in range but gets one push: speed 10, not 20. The overlap
        // queue is used up.
        Assert.Equal(10f, rb.velocity.magnitude, 3);
        Assert.Empty(Physics.Overlaps);
    }

    [Fact]
    public void BreakablesBreakOnEnoughSpeedOrMassAndLeaveGibs()
    {
        Rig.Main();
        var gib = Prefab("gib");
        var b = Make<breakablescript>("bottle");
        b.health = 20;
        b.Gib = gib;
        b.clips = new[] { Rig.Clip() };
        b.scaleapply = true;
        b.transform.localScale = Vector3.one * 2;
        b.gameObject.AddComponent<BoxCollider>();
        var rock = new GameObject("rock").AddComponent<Rigidbody>();
        rock.gameObject.AddComponent<BoxCollider>();
        rock.mass = 2;
        rock.velocity = new Vector3(0, 0, 9);
        // A trigger from the mass-2 rock at speed 9 leaves the bottle with health 20 whole. At
        // speed 10 it breaks the bottle, but only while noTrigger is off.
        Engine.Send(b, "OnTriggerEnter", rock.GetComponent<Collider>());
        Assert.False(b.destroyed);
        rock.velocity = new Vector3(0, 0, 10);
        b.noTrigger = true;
        Engine.Send(b, "OnTriggerEnter", rock.GetComponent<Collider>());
        Assert.False(b.destroyed);
        // A collision with relative velocity 19 does not break the bottle either.
        Engine.Send(b, "OnCollisionEnter", new Collision(rock.GetComponent<Collider>(), new Vector3(0, 0, 19)));
        Assert.False(b.destroyed);
        b.noTrigger = false;
        Engine.Send(b, "OnTriggerEnter", rock.GetComponent<Collider>());
        Assert.True(b.destroyed);
        // Calling Break removes the object by the next frame. It leaves one gib scaled 2, like the
        // bottle, since scaleapply is set.
        b.Break();
        Engine.Frame();
        Assert.True(b == null);
        var gibs = Object.FindObjectsOfType<Transform>();
        Assert.Single(gibs, t => t.name == "gib(Clone)" && t.localScale == Vector3.one * 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GibsHandOverTheirPiecesThenFadeOutByTimeOrDistance()
    {
        var m = Rig.Main();
        var pg = new GameObject("player");
        // The player object stays inactive at the origin; the far gib below is judged against it.
        pg.SetActive(false);
        m.player = pg.AddComponent<fpscontroller>();
        var main = new GameObject("gibs");
        main.transform.localScale = Vector3.one * 3;
        var g = main.AddComponent<gibscript>();
        g.gibMain = true;
        var shard = Rig.Child<gibscript>(main, "shard");
        // Because the shard is listed in ts, it is handed off when main runs.
        g.ts.Add(shard.transform);
        shard.life = 1;
        var col = shard.gameObject.AddComponent<BoxCollider>();
        var far = Make<gibscript>("far");
        far.distance = true;
        far.life = 10;
        Engine.Frame();
        // After one frame main is gone, the shard has no parent, and it keeps the world scale 3 it
        // had under main.
        Assert.True(main == null);
        Assert.Null(shard.transform.parent);
        Assert.Equal(Vector3.one * 3, shard.transform.localScale);
        // With life 1, the shard's collider is still on after 47 frames, off by 49, and the shard
        // itself is gone by 52.
        Engine.Frames(46);
        Assert.True(col.enabled);
        Engine.Frames(2);
        Assert.False(col.enabled);
        Engine.Frames(3);
        Assert.True(shard == null);
        Assert.False(far == null);
        // The distance gib, with life 10, survives near the origin and is destroyed once it stands
        // 10 units away.
        far.transform.position = new Vector3(0, 0, 10);
        Engine.Frame();
        Assert.True(far == null);
    }

    [Fact]
    public void TrainerF8TurnsTheGunIntoAPhysicsGunThatHoldsABodyWhileFireIsHeld()
    {
        var m = Rig.Main();
        var pg = new GameObject("player");
        pg.SetActive(false);
        m.player = pg.AddComponent<fpscontroller>();
        m.player.Cam = new GameObject("cam").AddComponent<Camera>();
        var gun = Gun(2);
        m.player.pickedUp = gun.P;
        var box = Target("box", new Vector3(0, 0, 5));
        var rb = box.gameObject.AddComponent<Rigidbody>();
        // trainerVisible is on only for the F8 frame and is turned off again right after.
        mainscript.trainerVisible = true;
        Engine.Frame();
        Input.Press("F8");
        Engine.Frame();
        mainscript.trainerVisible = false;
        // F8 adds a physicsGun to the held gun and blocks normal shooting.
        Assert.NotNull(gun.GetComponent<physicsGun>());
        Assert.False(gun.CanShoot());
        // The box is grabbed with hit distance 3, so it is held 3 units in front of the camera at
        // the origin.
        Physics.Hits.Enqueue(new RaycastHit { collider = box, point = box.transform.position, distance = 3 });
        Input.Hold("LMB");
        Engine.Frame();
        // Velocity is 10 per unit of gap toward that point: (3 − 5) · 10 = −20 along z, then (3 −
        // 4) · 10 = −10.
        Assert.Equal(new Vector3(0, 0, -20), rb.velocity);
        box.transform.position = new Vector3(0, 0, 4);
        Engine.Frame();
        Assert.Equal(new Vector3(0, 0, -10), rb.velocity);
        Input.Release("LMB");
        Engine.Frame();
        rb.velocity = Vector3.zero;
        // Releasing drops the box. Holding again with no queued hit grabs nothing, so the zeroed
        // velocity stays.
        Input.Hold("LMB");
        Engine.Frame();
        Assert.Equal(Vector3.zero, rb.velocity);
        Assert.Empty(Engine.Exceptions);
    }
}
