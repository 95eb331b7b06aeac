/*
 * Holds the state of an item the player can grab, carry, store and install, and switches its
 * physics and collider layers between resting and held modes. FStart caches sibling behaviours and
 * the Rigidbody's mass and constraints, hands each collider wrapper this item, then calls Crafted
 * to apply the initial enabled state. Pickup and Drop form a pair: Pickup saves the mass and swaps
 * layers and physic material, and Drop puts back mass, gravity, constraints, layers and materials.
 * Layer changes also pass through cols2 into parts mounted in slots, so a whole assembly changes
 * layer together.
 */
using UnityEngine;
using System.Collections.Generic;

public class pickupable : MonoBehaviour {
    /// <summary>
    /// Zero means not in the inventory; any other value is the slot number passed to Stored.
    /// </summary>
    public int inIninventory;
    public bool cantPickupWhileSitting;
    public bool inInterior;
    public Vector3 localPosOnCar;
    public mainscript.RBStore RBs;
    mainscript m;
    public bool fixedInCar = false;
    public float lastInteriorSensed;
    public int interiorSensedNum;
    public bool canInventory;
    public Sprite invImg;
    public bool canHoldRightHand;
    public bool noRot;
    public Rigidbody RB;
    /// <summary>
    /// FStart copies the Rigidbody's mass here only when this is still zero, so a value set
    /// beforehand is kept.
    /// </summary>
    public float defMass;
    public float mass;
    public layerScript[] cols;
    public layerScript[] cols2;
    public float collisionSoundM;
    public AudioClip collideSound;
    public Vector3 v1;
    public tavcsoscript tavcso;
    public flashlightscript lampa;
    public weaponscript weapon;
    public ammoscript ammo;
    public partscript part;
    public usablescript usable;
    public headlightscript headlight;
    public meterscript meter;
    public wheelscript wheel;
    public tankscript tank;
    public attachablescript attach;
    public gumiscript gumi;
    public tubescript tube;
    public bool disableOnUnCraft;
    public bool disableOnCraft;
    public float recenterDist;
    public bool pickedUp;
    public bool inRightHand;
    public bool crafted;
    /// <summary>
    /// Rigidbody constraints captured in FStart and restored on every Drop.
    /// </summary>
    public RigidbodyConstraints RBC;
    public bool started;
    public List<partslotscript> slots;

    public void Stored(int slot) {
        inIninventory = slot;
        if (tube != null) {
            tube.Store(slot);
        }
    }

    public void UnStored() {
        inIninventory = 0;
        if (tube != null) {
            tube.UnStore();
        }
    }

    /// <summary>
    /// Applies the crafted state: with disableOnCraft the usable is disabled and the meter reset
    /// once crafted and re-enabled otherwise, while disableOnUnCraft does the reverse. With both
    /// flags set, the second block decides the usable state.
    /// </summary>
    public void Crafted() {
        if (crafted) {
            if (disableOnCraft) {
                if (usable != null) {
                    usable.disable = true;
                }
                if (meter != null) {
                    meter.nullaz();
                }
            }
            if (disableOnUnCraft) {
                if (usable != null) {
                    usable.disable = false;
                }
            }
        } else {
            if (disableOnCraft) {
                if (usable != null) {
                    usable.disable = false;
                }
            }
            if (disableOnUnCraft) {
                if (usable != null) {
                    usable.disable = true;
                }
                if (meter != null) {
                    meter.nullaz();
                }
            }
        }
        // The headlight branch reads part.slot, so part must be set whenever headlight is; with no
        // slot the lights switch to state 0, otherwise they refresh.
        if (headlight != null) {
            if (part.slot == null) {
                headlight.SwitchState(0);
            } else {
                headlight.RefreshLights();
            }
        }
        if (wheel != null) {
            wheel.Refresh();
        }
        if (gumi != null) {
            gumi.Refresh();
        }
        if (collideSound != null) {
            mainscript.PlayClipAtPoint(collideSound, transform.position, 0.25f, true);
        }
    }

    /// <summary>
    /// Other code may call FStart before Start; the started flag keeps Start from repeating it.
    /// </summary>
    void Start() {
        if (!started) {
            FStart();
        }
    }

    public void FStart() {
        m = mainscript.M;
        if (GetComponent<Rigidbody>() != null) {
            RB = GetComponent<Rigidbody>();
            RBC = RB.constraints;
            if (defMass == 0) {
                defMass = RB.mass;
            }
        }
        // Each reference is looked up only when not already assigned, so a value set beforehand is
        // kept.
        if (tavcso == null)
            if (GetComponent<tavcsoscript>() != null) {
                tavcso = GetComponent<tavcsoscript>();
            }
        if (lampa == null)
            if (GetComponent<flashlightscript>() != null) {
                lampa = GetComponent<flashlightscript>();
            }
        if (weapon == null)
            if (GetComponent<weaponscript>() != null) {
                weapon = GetComponent<weaponscript>();
            }
        if (ammo == null)
            if (GetComponent<ammoscript>() != null) {
                ammo = GetComponent<ammoscript>();
            }
        if (part == null)
            if (GetComponent<partscript>() != null) {
                part = GetComponent<partscript>();
            }
        if (headlight == null)
            if (GetComponent<headlightscript>() != null) {
                headlight = GetComponent<headlightscript>();
            }
        if (meter == null)
            if (GetComponent<meterscript>() != null) {
                meter = GetComponent<meterscript>();
            }
        if (wheel == null)
            if (GetComponent<wheelscript>() != null) {
                wheel = GetComponent<wheelscript>();
            }
        if (tank == null)
            if (GetComponent<tankscript>() != null) {
                tank = GetComponent<tankscript>();
            }
        if (attach == null)
            if (GetComponent<attachablescript>() != null) {
                attach = GetComponent<attachablescript>();
            }
        if (gumi == null)
            if (GetComponent<gumiscript>() != null) {
                gumi = GetComponent<gumiscript>();
            }
        if (tube == null)
            if (GetComponent<tubescript>() != null) {
                tube = GetComponent<tubescript>();
            }
        // Each collider wrapper records its default layer and material, then gets this item as
        // its owner.
        foreach (layerScript c in cols) {
            if (!c.started) {
                c.FStart();
            }
            c.p = this;
        }
        // Crafted runs last because it reads the references cached above.
        started = true;
        Crafted();
    }

    void FixedUpdate() {
        // Polls the interior layer at most once every 10 seconds while not held;
        // lastInteriorSensed is stamped before the check, so an empty result also waits 10
        // seconds.
        if (Time.time-lastInteriorSensed>10f && !pickedUp) {
            lastInteriorSensed=Time.time;            
            // Any collider on m.interiorLayer within 0.1 units of the item's origin counts as
            // being inside.
            if (Physics.OverlapSphere(transform.position,0.1f,m.interiorLayer).Length!=0) {
                lastInteriorSensed = Time.time;
                inInterior = true;
            } else {
                inInterior = false;
            }            
        }
    }

    /// <summary>
    /// Sets every own collider to layer, then ChangeLayer2 carries it through cols2 into mounted
    /// parts.
    /// </summary>
    public void changeLayer(int layer) {
        foreach (layerScript c in cols) {
            c.gameObject.layer = layer;
        }
        ChangeLayer2(layer);
    }

    public void resetLayer() {
        foreach (layerScript c in cols) {
            c.gameObject.layer = c.defLayer;
        }
        ResetLayer2();
    }

    public void usableLayer() {
        if (usable != null) {
            usable.gameObject.layer = usable.GetComponent<layerScript>().defLayer;
        }
    }

    public void Pickup() {
        if (RB == null) {
            RB = transform.root.GetComponent<Rigidbody>();
        }
        if (attach != null && attach.attached) {
            attach.Detach();
        }
        inInterior = false;
        transform.parent = null;
        pickedUp = true;
        // The real mass is saved and replaced by 1 with gravity off while held; Drop reverses
        // both.
        mass = RB.mass;
        RB.mass = 1;
        RB.useGravity = false;
        foreach (layerScript c in cols) {
            c.gameObject.layer = mainscript.pickedUpLayer;
        }
        ChangeLayer2(mainscript.pickedUpLayer);
        ChangeMaterial(mainscript.M.slideMaterial);
    }

    void OnDestroy() {
        Drop2();
    }

    /// <summary>
    /// Asks the player to drop only when this item was held and the player still holds something;
    /// OnDestroy calls this so that drop also runs when a held item is destroyed.
    /// </summary>
    public void Drop2() {
        if (pickedUp&&mainscript.M.player.pickedUp!=null) {
            mainscript.M.player.Drop(true);
        }
    }

    /// <summary>
    /// v1 keeps the velocity at release so Drop(Vector3) can reapply it after the restore.
    /// </summary>
    public void Drop() {
        pickedUp = false;
        if (RB != null) {
            v1 = RB.velocity;
            RB.mass = mass;
            RB.useGravity = true;
            RB.constraints = RBC;
        }
        foreach (layerScript c in cols) {
            c.gameObject.layer = c.defLayer;
        }
        ResetLayer2();
        ResetMaterial();
    }

    /// <summary>
    /// Restores the body through Drop, sets the velocity captured there back, then adds force v on
    /// top.
    /// </summary>
    public void Drop(Vector3 v) {
        Drop();
        if (RB != null) {
            RB.velocity = v1;
            RB.AddForce(v);
        }
    }

    /// <summary>
    /// Sets each cols2 object to layer; where that object is a part slot holding a part, the part's
    /// changeLayer is called, which reaches its own cols2 in turn, so nested parts follow.
    /// </summary>
    public void ChangeLayer2(int layer) {
        foreach (layerScript c in cols2) {
            c.gameObject.layer = layer;
            if (c.GetComponent<partslotscript>() != null) {
                if (c.GetComponent<partslotscript>().part != null) {
                    c.GetComponent<partslotscript>().part.p.changeLayer(layer);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors ChangeLayer2, returning each cols2 object and each mounted part to its default
    /// layers.
    /// </summary>
    public void ResetLayer2() {
        foreach (layerScript c in cols2) {
            c.gameObject.layer = c.defLayer;
            if (c.GetComponent<partslotscript>() != null) {
                if (c.GetComponent<partslotscript>().part != null) {
                    c.GetComponent<partslotscript>().part.p.resetLayer();
                }
            }
        }
    }

    public void ChangeMaterial(PhysicMaterial material) {
        foreach (layerScript c in cols) {
            c.GetComponent<Collider>().material = material;
        }
    }

    /// <summary>
    /// Each collider gets back its stored dpm material, or none when dpm is null.
    /// </summary>
    public void ResetMaterial() {
        foreach (layerScript c in cols) {
            if (c.dpm != null) {
                c.GetComponent<Collider>().material = c.dpm;
            } else {
                c.GetComponent<Collider>().material = null;
            }
        }
    }

    void OnCollisionEnter(Collision c) {
        if (collideSound != null) {
            // Resting items inside an interior make no sound.
            if (!inInterior||pickedUp) {
                // Volume is impact speed times collisionSoundM, cut to 30% unless held: speed 5,
                // collisionSoundM 0.1 and resting give 5 × 0.1 × 0.3 = 0.15.
                float f = c.relativeVelocity.magnitude * collisionSoundM*(pickedUp?1:0.3f);
                mainscript.PlayClipAtPoint(collideSound, c.GetContact(0).point, f);
            }
        }
    }
}
