/*
 * Computes object placements over terrain vertices on a worker thread and instantiates them on the
 * main thread. NewTerrain queues a cterrain. The thread started in Start takes the oldest queued
 * terrain, runs CalcStuff on each vertex offset by the terrain position, and appends the results
 * to kesz. Update instantiates at most one result per frame, because Unity objects must be created
 * on the main thread. Both lists are locked when changed, and OnDestroy aborts the thread.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

public class stuffSpawnOnTerrain : MonoBehaviour
{
    public randomNoiseScript rns;
    public newNewRandomMapGen rnd;
    public float destroyDist;

    public float maxChance;

    public List<newSpawnable> SpawnableObjects;

    public Thread th;

    public List<computed> kesz;
    public List<cterrain> terrains;

    public float fs;

    void Start()
    {
        th = new Thread(masik);
        th.Start();
    }

    void Update()
    {
        // Spawn runs before the lock is taken, and only the item at index 0 is removed afterwards.
        if (kesz.Count > 0)
        {
            Spawn(kesz[0]);
            lock (kesz) kesz.RemoveAt(0);
        }
    }

    void OnDestroy()
    {
        try
        {
            th.Abort();
        }
        catch { Debug.Log("CLOG mag abort hiba: stuff", gameObject); }
    }

    public void NewTerrain(Vector3 p, Vector3[] v, Transform parent)
    {
        // Queues terrain for the worker loop in masik. The List is shared across threads, so both
        // lock it.
        lock (terrains) terrains.Add(new cterrain(p, v, parent));
    }

    public void Spawn(computed p)
    {
        Instantiate(p.prefab, p.pos, p.rot, p.parent);
    }

    public void masik()
    {
        // This loop ends only when the thread is aborted.
        while (true)
        {
            if (terrains.Count > 0)
            {
                Thread.Sleep(10);
                foreach (Vector3 g in terrains[0].v)
                {
                    CalcStuff(g + terrains[0].p, terrains[0].parent);
                }
                lock (terrains) terrains.RemoveAt(0);
            }
        }
    }
    public void CalcStuff(Vector3 v, Transform t)
    {
        // Uses x and z, the ground plane, as the noise coordinates.
        float fohh = Mathf.PerlinNoise(fs + v.x * 367.125f, fs + v.z * 367.125f);
        // fohh sets density: with maxChance 0.3, only points whose noise is below 0.3 get an
        // object.
        if (fohh < maxChance)
        {
            // A second noise, seeded from rns.FSeed and far finer than fohh, chooses which object
            // to place.
            float szor = rns.FSeed * 0.395f;
            float ran = Mathf.PerlinNoise(szor + v.x * 7367.125f, szor + v.z * 7367.125f);

            int Chances = 0;
            foreach (newSpawnable n in SpawnableObjects)
            {
                Chances += n.chance;

            }

            float sz = 0;
            foreach (newSpawnable ns in SpawnableObjects)
            {
                // This is a weighted pick. With weights 1 and 3 the slices are 0.25 and 0.75, so
                // ran 0.2 picks the first object and ran 0.5 the second. If ran is not below the
                // running total, nothing is placed.
                float sSzoras = ns.chance / (float)Chances;
                if (ran < sz + sSzoras)
                    {
                        
                        // Rotation is based on fohh relative to maxChance, so yaw spans a full turn.
                        lock (kesz) kesz.Add(new computed(ns.prefab, v, Quaternion.Euler(0, Mathf.InverseLerp(0, maxChance, fohh) * 360, 0), t));
                    
                    return;
                    }
                sz += sSzoras;
            }
        }

        
    }

    /// <summary>
    /// A prefab with an integer weight; its share is its chance divided by the sum of all weights.
    /// </summary>
    [System.Serializable]
    public class newSpawnable
    {
        public GameObject prefab;
        public int chance;
    }
    /// <summary>
    /// A placement computed on the worker thread and consumed by Update.
    /// </summary>
    [System.Serializable]
    public class computed
    {
        public GameObject prefab;
        public Vector3 pos;
        public Quaternion rot;
        public Transform parent;

        public computed(GameObject pPrefab, Vector3 pPos, Quaternion pRot, Transform pParent)
        {
            prefab = pPrefab;
            pos = pPos;
            rot = pRot;
            parent = pParent;
        }
    }

    /// <summary>
    /// A queued terrain: world position p, vertex offsets v, and the parent for the objects placed
    /// on it.
    /// </summary>
    [System.Serializable]
    public class cterrain
    {
        public Vector3 p;
        public Vector3[] v;
        public Transform parent;
        public cterrain(Vector3 pP, Vector3[] pV, Transform pParent)
        {
            p = pP;
            v = pV;
            parent = pParent;
        }
    }
}
