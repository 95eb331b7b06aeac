/*
 * Spawns one randomly chosen prefab, weighted by chance values, at this transform or at a weighted
 * choice among places, then randomizes the new item's ammo, condition or fluid contents when
 * parameters are given. Nested spawners receive the same parameters and roll on their own. Once an
 * item has been spawned, the spawned flag makes further Spawn calls return at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomStuffSpawnScript : MonoBehaviour {
    public GameObject disableOnStart;
    public bool spawnOnStart;
    public bool spawned;
    public int chanceNoSpawn;
    public List<stuff> stuffs;
    int maxC;
    [System.Serializable]
    public class stuff {
        public GameObject prefab;
        public List<GameObject> prefabs;
        public int chance;

        public bool r;
        public bool rRot;
        public int r1;
        public int r2;
        public float f1;
        public float f2;
        public List<mainscript.fluid> rF;
    }

    public List<place> places;

    [System.Serializable]
    public class place {
        public Transform t;
        public int chance;
    }
    int maxPlaceChane;

    private void Start() {
        disableOnStart.SetActive(false);
        if (spawnOnStart) {
            Spawn();
        }
    }

    public void Spawn() {
        // Without parameters each stuff keeps its own r settings.
        Spawn(false, 0, 0, 0, 0);
    }

    public void Spawn(int r1, int r2, float f1, float f2) {
        Spawn(true, r1, r2, f1, f2);
    }

    public void Spawn(bool useP, int r1, int r2, float f1, float f2) {
        if (spawned) {
            return;
        }
        // Chances become running totals stored back into each stuff: chanceNoSpawn 20 with chances
        // 30 and 50 gives thresholds 50 and 100, so rolls 0–19 spawn nothing, 20–49 the first and
        // 50–99 the second.
        maxC = chanceNoSpawn;
        foreach (stuff s in stuffs) {
            maxC += s.chance;
            s.chance = maxC;
        }
        int roll = Random.Range(0, maxC);
        if (roll<chanceNoSpawn) {
            return;
        }
        foreach (stuff s in stuffs) {
            if (roll<s.chance) {
                // Given parameters overwrite the chosen stuff's randomization settings and turn it
                // on.
                if (useP) {
                    s.r = true;
                    s.r1 = r1;
                    s.r2 = r2;
                    s.f1 = f1;
                    s.f2 = f2;
                }
                Spawn(s);
                return;
            }
        }
    }

    public void Spawn(stuff s) {
        GameObject prefab = null;
        if (s.prefab != null) {
            prefab = s.prefab;
        } else {
            if (s.prefabs.Count > 0) {
                // prefabs is indexed by mainscript.M.currentCar: half the time that entry is used
                // when set, otherwise a random index is redrawn up to 50 times to avoid it.
                if (Random.Range(0, 2) == 0 && s.prefabs[mainscript.M.currentCar] != null) {
                    prefab = s.prefabs[mainscript.M.currentCar];
                } else {
                    int r = Random.Range(0, s.prefabs.Count);
                    for (int i = 0; i < 50 && r == mainscript.M.currentCar; i++) {
                        r = Random.Range(0, s.prefabs.Count);
                    }
                    prefab = s.prefabs[r];
                }
            }
        }
        GameObject g;
        if (places.Count > 0) {
            // Places use the same running-total weighting as stuffs.
            foreach (place p in places) {
                maxPlaceChane += p.chance;
                p.chance = maxPlaceChane;
            }
            int roll = Random.Range(0, maxPlaceChane);
            Transform t = null;
            foreach (place p in places) {
                if (roll<p.chance) {
                    t = p.t;
                    break;
                }
            }
            g = Instantiate(prefab, t.position, t.rotation);
        } else {
            g = Instantiate(prefab, transform.position, transform.rotation);
        }
        if (s.rRot) {
            g.transform.Rotate(Vector3.up, Random.Range(0f, 360f));
        }
        if (s.r&&g.GetComponent<ammoscript>()!=null) {
            // Random.Range with ints excludes r2, so ammo falls in r1..r2−1.
            g.GetComponent<ammoscript>().ammo = Random.Range(s.r1, s.r2);
        }
        if (g.GetComponent<tosaveitemscript>() != null) {
            g.GetComponent<tosaveitemscript>().item = null;
            g.GetComponent<tosaveitemscript>().Fstart();
            if (s.r) {
                if (g.GetComponent<partconditionscript>()) {
                    partconditionscript p = g.GetComponent<partconditionscript>();
                    p.randomStart = true;
                    p.randomMin = s.r1;
                    p.randomMax = s.r2;
                }
                if (g.GetComponent<tankscript>()) {
                    tankscript t = g.GetComponent<tankscript>();
                    if (s.rF.Count > 0) {
                        // The fluid mix comes from a random preset in rF, or each component is
                        // drawn from 0..1 when rF is empty; the amount F.C is drawn between f1 and
                        // f2 before Upd.
                        mainscript.fluid f = s.rF[Random.Range(0, s.rF.Count)];
                        t.F.h2o = f.h2o;
                        t.F.fuel = f.fuel;
                        t.F.oil = f.oil;
                        t.F.alcohol = f.alcohol;
                        t.F.blood = f.blood;
                    } else {
                        t.F.h2o = Random.Range(0f, 1f);
                        t.F.fuel = Random.Range(0f, 1f);
                        t.F.oil = Random.Range(0f, 1f);
                        t.F.alcohol = Random.Range(0f, 1f);
                        t.F.blood = Random.Range(0f, 1f);
                    }
                    t.F.C = Random.Range(s.f1, s.f2);
                    t.Upd();
                }
            }     
            if (g.GetComponent<carscript>() != null) {
                mainscript.makeRHD(g);
            }
        } else if (g.GetComponent<randomStuffSpawnScript>() != null) {
            randomStuffSpawnScript r = g.GetComponent<randomStuffSpawnScript>();
            
            if (s.r) {
                r.Spawn(s.r1, s.r2, s.f1, s.f2);
            } else {
                r.Spawn();
            }
        }
        // Set only after a real spawn; an empty roll leaves the spawner able to spawn again.
        spawned = true;
    }
}
