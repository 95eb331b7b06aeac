/*
 * A fluid container holding the contents F. Upd clamps the level to the 0 to maxC range and adds
 * it to the base mass of the rigidbody or pickupable. Caps register in TC and are destroyed with
 * the tank, and TryExplode spawns an explosion and destroys the tank when the contents qualify.
 */
using UnityEngine;
using System.Collections.Generic;

public class tankscript : MonoBehaviour {
    public bool slowOil;
    [System.Serializable]
    public class saveclass:saveloadmanagerscript.saveclass {
        public float h2o, alcohol, fuel, oil, blood, C, maxC;
    }
    public Transform parentDest;
    public bool noFillThis, noFillFrom, noDrink, noShootHole;
    public bool neverExplode, alwaysExplode;
    public float alwaysExplodeForce;

    public int explosionType;

    public mainscript.fluid F;


    public Rigidbody RB;
    public pickupable P;
    public float defMass;
    public List<tankcapscript> TC;

    public bool noRB;

    public void TryExplode() {
        if(neverExplode) {
            return;
        }

        // An explosion needs a level of at least 1 with oil, fuel or blood above 0.5, unless
        // alwaysExplode is set.
        if((F.C >= 1 && (F.oil > 0.5f || F.fuel > 0.5f || F.blood > 0.5f)) || alwaysExplode) {
            // explosionType 2 gives the blue explosion, and every other value gives the red one.
            // The force is alwaysExplodeForce or the current level.
            Instantiate(explosionType == 0 ? mainscript.M.ExplosionRed : (explosionType == 2 ? mainscript.M.ExplosionBlue : mainscript.M.ExplosionRed), transform.position, Quaternion.identity).GetComponent<explosionscript>().Explode(alwaysExplode ? alwaysExplodeForce : F.C);

            // The save components are flagged removeFromMemory before their objects are destroyed.
            if(parentDest != null && parentDest.GetComponent<tosaveitemscript>() != null) {
                parentDest.GetComponent<tosaveitemscript>().removeFromMemory = true;
                Destroy(parentDest.gameObject);
            }

            if(GetComponent<tosaveitemscript>()!=null) {
                GetComponent<tosaveitemscript>().removeFromMemory = true;
            }
            Destroy(gameObject);
        }
    }

    void Start() {
        // Missing references are filled from this object only when noRB is false.
        if(RB == null && GetComponent<Rigidbody>() != null && !noRB) { RB = GetComponent<Rigidbody>(); }
        if(P == null && GetComponent<pickupable>() != null && !noRB) { P = GetComponent<pickupable>(); }

        // The base mass is taken once from the starting rigidbody mass when none was set.
        if(defMass == 0 && RB != null && !noRB) {
            defMass = RB.mass;
        }

        Upd();
    }

    public void Upd() {
        F.C = Mathf.Clamp(F.C, 0, F.maxC);

        if (RB != null && !noRB) {
            // Without a pickupable, the mass is defMass plus the level. With one, P.mass always
            // tracks the level, but the rigidbody mass is left alone while the item is picked up.
            if (P == null) {
                RB.mass = defMass + F.C;
            } else {
                if (!P.pickedUp) {
                    RB.mass = P.defMass + F.C;
                }
                P.mass = F.C + P.defMass;
            }
        }
    }

    private void OnDestroy() {
        foreach(tankcapscript t in TC) {
            Destroy(t.gameObject);
        }
    }
}
