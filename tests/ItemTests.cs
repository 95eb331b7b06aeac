/*
 * Runs the player's item handling through whole frames of the test engine: picking up, carrying in
 * the right hand, switching inventory slots, throwing, mounting an item on a car seat, turning
 * doors and levers, sliding drawers, opening presents, and clearing cheated items while a scale
 * reads a hit distance. Each test builds its objects, runs one Engine.Frame so their start-up code
 * has run, then feeds input, calls methods directly or replaces Physics.RaycastHost, and checks
 * state after the next frame. Most tests end by expecting Engine.Exceptions to be empty.
 */
using UnityEngine;
using Xunit;
using static PlayerKit;

public class ItemTests : EngineTest
{
    /// <summary>An item as its prefab holds it: rigidbody, one collider with its layerScript, pickupable.</summary>
    static pickupable Item(string name, float mass, Vector3 pos, int id = -1)
    {
        // The object stays inactive while components are added, so Unity runs their Awake and
        // OnEnable only at the final SetActive, with every field already set.
        var g = new GameObject(name); g.SetActive(false);
        // A non-negative id adds a disabled save component holding that id and a disabled
        // attachablescript; the default of -1 adds neither.
        if (id >= 0) { var ts = g.AddComponent<tosaveitemscript>(); ts.id = id; ts.enabled = false; g.AddComponent<attachablescript>().enabled = false; }
        g.transform.position = pos;
        g.AddComponent<Rigidbody>().mass = mass;
        g.AddComponent<BoxCollider>();
        var p = g.AddComponent<pickupable>();
        // The only collider entry is a layerScript on the item's own object, and cols2 is an empty
        // array rather than null.
        p.cols = new[] { g.AddComponent<layerScript>() };
        p.cols2 = new layerScript[0];
        p.canInventory = true;
        g.SetActive(true);
        return p;
    }

    [Fact]
    public void PickUpCarryStoreInHandAndThrow()
    {
        // RHLayer 9 is the layer the can is later expected to take while it is in the right hand.
        var m = Main(); m.RHLayer = 9;
        var p = Player(m);
        p.gameObject.SetActive(true);
        var can = Item("can", 2, new Vector3(0, 1.7f, 1));
        can.canHoldRightHand = true;
        var box = Item("box", 5, new Vector3(0.5f, 1.7f, 1));
        // One frame lets the items' start-up code run before the player touches them.
        Engine.Frame();
        p.Pickup(can);
        Engine.Frame();
        Assert.Same(can, p.inventory[0]);
        Assert.True(can.pickedUp);
        Assert.False(can.RB.useGravity);
        // While the 2 kg can is carried, the player's body is expected to weigh 82.
        Assert.Equal(82f, p.RB.mass);
        Assert.Equal(mainscript.pickedUpLayer, can.gameObject.layer);
        // Pressing resetlean is what moves the carried can into the right hand here, making it a
        // kinematic child of RH on layer 9.
        Input.Press("resetlean");
        Engine.Frame();
        Assert.Same(can, p.inHandP);
        Assert.Same(p.RH, can.transform.parent);
        Assert.True(can.RB.isKinematic);
        Assert.Equal(9, can.gameObject.layer);
        // Each key is held for one frame and released on the next. i2 selects slot index 1, so the
        // can is put away: it is hidden and records slot 1 as its place.
        Input.Hold("i2"); Engine.Frame(); Input.Release("i2"); Engine.Frame();
        Assert.Equal(1, p.selectedInv);
        Assert.Null(p.inHandP);
        Assert.False(can.gameObject.activeSelf);
        Assert.Equal(1, can.inIninventory);
        p.Pickup(box);
        Engine.Frame();
        Assert.Same(box, p.inventory[1]);
        // Holding Pickup for 20 frames charges throwForce past 0.5. Releasing it throws the box
        // forward along z, empties its inventory slot, and restores its gravity, its own 5 kg mass
        // and the default layer 0.
        Input.Hold("Pickup");
        for (int i = 0; i < 20; i++) Engine.Frame();
        Assert.True(p.throwForce > 0.5f);
        Input.Release("Pickup");
        Engine.Frame();
        Assert.Null(p.pickedUp);
        Assert.Null(p.inventory[1]);
        Assert.False(box.pickedUp);
        Assert.True(box.RB.useGravity);
        Assert.Equal(5f, box.RB.mass);
        Assert.True(box.RB.velocity.z > 0);
        Assert.Equal(0, box.gameObject.layer);
        // i1 selects slot 0 again, which brings the stored can back, active and in the hand.
        Input.Hold("i1"); Engine.Frame(); Input.Release("i1"); Engine.Frame();
        Assert.Same(can, p.inHandP);
        Assert.True(can.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Item92MountedOnTheDriverSeatKeepsItsRigidbodyForDismount()
    {
        var m = Main();
        var p = Player(m);
        p.gameObject.SetActive(true);
        var carG = new GameObject("car"); carG.SetActive(false);
        var car = carG.AddComponent<carscript>();
        var seatT = T("seat", carG.transform, new Vector3(0, 1, 1));
        var seatCol = seatT.gameObject.AddComponent<BoxCollider>();
        var seat = seatT.gameObject.AddComponent<seatscript>();
        seat.Car = car; car.driverSeat = seat;
        // The driver item carries save id 92, the id the test name refers to.
        var driver = Item("driver", 3, new Vector3(0, 1.7f, 1), 92);
        Engine.Frame();
        p.Pickup(driver);
        Engine.Frame();
        // Every raycast now reports the seat collider one metre away, so pressing F aims at the
        // seat.
        Physics.RaycastHost = (r, max, mask) => new RaycastHit { collider = seatCol, point = seatT.position, distance = 1 };
        // F is held for one frame and released on the next, and one more frame passes before the
        // mount is checked.
        Input.Hold("F"); Engine.Frame(); Input.Release("F"); Engine.Frame();
        Engine.Frame();
        Assert.True(seat.inUse);
        Assert.Same(seatT, driver.transform.parent);
        // Mounting is expected to add a roadscript to the car.
        Assert.NotNull(car.GetComponent<roadscript>());
        // The mounted item's Rigidbody is removed, but RBs keeps its 3 kg mass for the dismount.
        Assert.Null(driver.GetComponent<Rigidbody>());
        Assert.Equal(3f, driver.RBs.mass);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DoorsTurnWithTheMouseAndStopAtTheirEnds_DrawersSlideWithinStartAndEnd()
    {
        // Sensitivities of 1 leave mouse and slide input unscaled, so the numbers below can be
        // traced directly.
        var m = Main(); m.rotSens = 1; m.slideSens = 1;
        var p = Player(m);
        p.gameObject.SetActive(true);
        var door = Make<usablescript>("door");
        door.rotateAble = true; door.minX = -90; door.maxX = 0; door.Xto1Y = true;
        // Both rotation targets are the door's own transform, so its own euler angles show the
        // turn.
        door.RT1 = door.RT2 = door.transform;
        door.endPosEnd = door.startPosEnd = new AudioClip();
        Engine.Frame();
        // The door is handed to the player directly rather than being found by a raycast.
        p.rotatings = door;
        // Mouse X of 30 with rotSens 1 turns the door by -30 in one frame. xRot reads -30 and the
        // local y angle reads 330, which is the same turn wrapped into the 0 to 360 range.
        Input.Hold("use"); Input.SetAxis("Mouse X", 30);
        Engine.Frame();
        Assert.Equal(-30f, door.xRot);
        Assert.Equal(330f, door.transform.localEulerAngles.y, 2);
        Assert.True(p.rotating);
        // Five more frames would bring the total to -180, but xRot stops at minX -90, where
        // GetValue reads 0.
        for (int i = 0; i < 5; i++) Engine.Frame();
        Assert.Equal(-90f, door.xRot);
        Assert.Equal(0f, door.GetValue());
        // Releasing use lets go of the door.
        Input.Release("use"); Engine.Frame();
        Assert.Null(p.rotatings);

        // The drawer's start point is at its origin and its end point is 0.5 along z, so slide
        // values are spread over a 0.5 span.
        var drawer = Make<usablescript>("drawer");
        drawer.slideAble = true; drawer.slideX = true; drawer.slideSpeed = 1;
        drawer.TDoor = T("front", drawer.transform);
        drawer.TstartPos = T("start", drawer.transform); drawer.TendPos = T("end", drawer.transform, new Vector3(0, 0, 0.5f));
        Engine.Frame();
        // Slide(0.4) moves the front to z 0.2, two fifths of that span. Slide(2) stops at the end,
        // with a value of 1 and z at 0.5, and Slide(-5) stops at a value of 0.
        drawer.Slide(0.4f, 0, 0);
        Assert.Equal(0.2f, drawer.TDoor.position.z, 3);
        drawer.Slide(2f, 0, 0);
        Assert.Equal(1f, drawer.GetValue());
        Assert.Equal(0.5f, drawer.TDoor.position.z, 3);
        drawer.Slide(-5f, 0, 0);
        Assert.Equal(0f, drawer.slideValue);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeverTurnedAlongOneAxisKeepsItsMoveSoundUntilItStops()
    {
        // No player is involved here; the lever is turned by calling Rot directly.
        var m = Main(); m.rotSens = 1;
        var lever = Make<usablescript>("lever");
        lever.rotateAble = true; lever.minX = -90; lever.maxX = 0; lever.Xto1Y = true;
        lever.RT1 = lever.RT2 = lever.transform;
        lever.moveSound = true; lever.SMove = new AudioClip(); lever.SSource = lever.gameObject.AddComponent<AudioSource>();
        Engine.Frame();
        // A non-zero turn starts the move sound on SSource, and a turn of zero stops it.
        lever.Rot(30, 0);
        Assert.True(lever.SSource.isPlaying);
        lever.Rot(0, 0);
        Assert.False(lever.SSource.isPlaying);
    }

    [Fact]
    public void PresentsOpenCheatedItemsGoInOnePassScaleReadsZeroOnAMiss()
    {
        var m = Main();
        var p = Player(m);
        p.gameObject.SetActive(true);
        // This save manager instance is the one expected to receive the present's entry for
        // deletion.
        saveloadmanagerscript.S = Idle<saveloadmanagerscript>();
        var g = new GameObject("present"); g.SetActive(false);
        var present = g.AddComponent<presentscript>();
        var pcol = g.AddComponent<BoxCollider>();
        present.spawn = Idle<newRandomStuffSpawnScript>(); present.spawn.chanceToSpawn = 0;
        // The sparkle is marked as a prefab, and opening the present is expected to leave a clone
        // named sparkle(Clone) in the scene.
        present.presentSparkle = new GameObject("sparkle"); present.presentSparkle.AsPrefab();
        present.tosave = g.AddComponent<tosaveitemscript>(); present.tosave.enabled = false;
        g.SetActive(true);
        Engine.Frame();
        // Raycasts report the present's collider, so a single press of use opens it within one
        // frame.
        Physics.RaycastHost = (r, max, mask) => new RaycastHit { collider = pcol, point = g.transform.position, distance = 1 };
        Input.Press("use");
        Engine.Frame();
        // Unity's overloaded equality makes a destroyed component compare equal to null, which is
        // how its removal is checked.
        Assert.True(present == null);
        Assert.True(present.tosave.removeFromMemory);
        Assert.Single(saveloadmanagerscript.S.toDeleteItems);
        Assert.NotNull(GameObject.Find("sparkle(Clone)"));
        // The player is switched off and the raycast host is cleared so the scale part runs
        // without them.
        p.gameObject.SetActive(false); Physics.RaycastHost = null;
        var a = Make<cheatedStuff>("cheat a"); var b = Make<cheatedStuff>("cheat b");
        var s = new GameObject("scale"); s.SetActive(false);
        var sc = s.AddComponent<merleg>(); sc.minDist = 0.1f; sc.maxDist = 0.3f; sc.force = 200;
        sc.text = s.AddComponent<UnityEngine.UI.Text>(); sc.text2 = new GameObject("t2").AddComponent<UnityEngine.UI.Text>();
        s.SetActive(true);
        Engine.Frame();
        // Both cheated items are expected to register themselves in the main script's list after
        // their first frame.
        Assert.Equal(2, m.cheatedStuffs.Count);
        m.RemoveAll();
        Engine.Frame();
        Assert.Empty(m.cheatedStuffs);
        Assert.True(a == null && b == null);
        // With no raycast host, the scale reads zero.
        Assert.Equal("000 kg", sc.text.text);
        // A hit 0.2 away lies midway between minDist 0.1 and maxDist 0.3, and text2 then shows 100
        // kg, which is half of force 200.
        Physics.RaycastHost = (r, max, mask) => new RaycastHit { distance = 0.2f, point = r.origin + r.direction * 0.2f };
        Engine.Frame();
        Assert.Equal("100 kg", sc.text2.text);
        Assert.Empty(Engine.Exceptions);
    }
}
