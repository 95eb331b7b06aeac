/*
 * Chooses objects to place on a terrain piece from its vertices, then spawns them one call at a
 * time. BeginSpawn destroys earlier spawns and evaluates every vertex with two Perlin samples
 * seeded from rnd.FSeed: the first decides whether anything spawns and sets its yaw, and the
 * second picks a prefab weighted by chance. The parameterless Spawn places one queued object per
 * call and sets allSpawned once the queue is empty after calculation.
 */
using System.Collections.Generic;
using UnityEngine;

public class terrainRandomStuffSpawn : MonoBehaviour
{

    public List<tospawn> objsToSpawn = new List<tospawn>();
    public bool allCalc;
    public bool allSpawned;

    [System.Serializable]
    public class tospawn{
        public GameObject prefab;
        public Vector3 pos;
        public Quaternion rot;

        public tospawn(GameObject pG, Vector3 pPos, Quaternion pQ)
        {
            prefab = pG;
            pos = pPos;
            rot = pQ;
        }
    }
    public newMapRandomGenerator rnd;
    public void BeginSpawn(Vector3 [] vertices){
        allCalc = false;
        allSpawned = false;
        if (rnd == null) {
            rnd = newMapRandomGenerator.rnd;
        }
        foreach (GameObject go in SpawnedStuffs ) {
            Destroy(go);
        }
        SpawnedStuffs.Clear();
        objsToSpawn.Clear();
        // Vertex x and z are offset by this piece's position in rnd's space, so sampling follows
        // the map position rather than the piece's origin.
        Vector3 posToTR = rnd.transform.InverseTransformPoint(transform.position);
        foreach (Vector3 v in vertices) {
            Spawn(new Vector2(v.x+posToTR.x,v.z+posToTR.z), transform.TransformPoint(v));
        }
        allCalc = true;
    }
    public void Spawn()
    {
        if (objsToSpawn.Count > 0)
        {
            allSpawned = false;
            Spawn(objsToSpawn[0]);
            objsToSpawn.RemoveAt(0);
        }else if (allCalc) {
            allSpawned = true;
        }
    }
    public List<GameObject> SpawnedStuffs;

    public void Spawn(tospawn s) {
        GameObject GO = Instantiate(s.prefab, transform.TransformPoint(s.pos), s.rot, transform);
        SpawnedStuffs.Add(GO);
        rnd.SpawnedStuffs.Add(GO.transform);
    }

    public void Spawn(Vector2 v, Vector3 pos) {
        float seed = rnd.FSeed * 0.26F;
        float spawn = Mathf.PerlinNoise(seed + v.x * 367.125F, seed + v.y * 367.125F);
        if (spawn < rnd.maxC) {
            float seed2 = rnd.FSeed * 0.395F;
            float spawnObj = Mathf.PerlinNoise(seed2 + v.x * 7367.125F, seed2 + v.y * 7367.125F);
            int points = 0;
            foreach (newMapRandomGenerator.newSpawnable nspawn in rnd.SpawnableObjects) {
                points += nspawn.chance;
            }
            float addNow = 0;
            foreach (newMapRandomGenerator.newSpawnable nspawn in rnd.SpawnableObjects) {
                // Weighted pick: chances 1 and 3 give spawnObj bands of 0 to 0.25 and 0.25 to 1.
                float now = (float)nspawn.chance / points;
                if (spawnObj < addNow+now) {
                    // Yaw maps spawn from 0 to maxC onto 0 to 360 degrees.
                    objsToSpawn.Add(new tospawn(nspawn.prefab, transform.InverseTransformPoint(pos), Quaternion.Euler(0, Mathf.InverseLerp(0, rnd.maxC, spawn) * 360, 0)));
                    return;
                }
                addNow += now;
            }
        }
    }
}
