using System.Collections.Generic;
using UnityEngine;
using System.Threading;

//newer version of this script's main purpose is to generate terrains dynamically based around player position, with heights from randomNoiseScript
public class newNewRandomMapGen : MonoBehaviour
{
    // terrains that are too far from the player are not deleted, the farthest one is moved to the new position instead

    //we have to use multiple threads to handle because terrain generation could cause huge lags
    //first thread contains the coordinate generator algorithm, it uses thread because we have to sort teh positions based on distance from the player
    //second thread used to create the meshes thats going to be added to the scale so we can later instaniate the prefab
    //mainthread is used for managing all things

    public stuffSpawnOnTerrain spawnScript;
    public newFarTerrainScript nfts;   

    public Transform parent; //terrians should be instantiated as the child of this gameobject
    public randomNoiseScript rnd; //to randomize terrain height we used this
    public GameObject TerrainPrefab; //terrain prefab that will instanitate
    public List<Transform> Terrains = new List<Transform>(); //list of terrains that are used in the scene, we can teleport them later
    public List<Vector3> TerrainCoords = new List<Vector3>(); //all these coords need terrain, sorted based on distance from the player
    public Vector3 playerPos; //player position but tansformed into localspace of our parent
    public Vector3 playerPos2; //coordinate of the terrain in which the player is currently in 
    public Vector3 lastPlayerPos; // last player position based on controllDist

    public float gridSize; //size of the terrain
    public int resolution; //resolution of the mesh in one axis (terrain is a square so the whole resolution is quad of this number)
    public int genDistance; //terrain generation distance controller, if genDistance is 3, then the generator will make sure that 6x6=36 terrains are on the scene
    public Thread TH2; //special threads
    public Thread TH3; 
    public volatile bool mag2disable = false; 
    public float controlDist; //for coord generation sorting
    public int genDist2; //meshgeneration
    float vertexDist; //length between mesh vertices
    float Rresolution; //1/resolution
    float halfGridSize; //to precalculate
    public int nulla; //0

    //big lists and arrays
    public List<Vector3> ToGenerate = new List<Vector3>();
    public List<MeshToGenerate> GenerateCache = new List<MeshToGenerate>();

    /// <summary>
    /// Both worker threads run endless loops and are started once, so calling this again would add
    /// a second pair of threads sharing the same lists.
    /// </summary>
    void InitNewThreads()
    {
        TH2 = new Thread(Mag2);
        TH2.Start();
        TH3 = new Thread(Mag3);
        TH3.Start();
    }

    private void OnDestroy()
    {
        try
        {
            TH2.Abort();
        }
        catch { Debug.Log("CLOG mag abort hiba: coords", gameObject); }
        try
        {
            TH3.Abort();
        }
        catch { Debug.Log("CLOG mag abort hiba: meshes", gameObject); }
    }

    // Start is called before the first frame update
    void Start()
    {
        Init();
        // Init must run first because the mesh thread reads vertexDist, halfGridSize and
        // Rresolution from the start.
        InitNewThreads();
    }

    // Update is called once per frame
    void Update()
    {
        // mag2disable is set by the coordinate thread once TerrainCoords is filled and sorted;
        // until then the main thread leaves the list alone.
        if (mag2disable)
        {
            int counter = 0;
            // Drops leading coords that already have a terrain; the counter caps the loop at the
            // list length so it always ends.
            while (TerrainCoords.Count > 0 && VanOlyan(TerrainCoords[0]) && counter < TerrainCoords.Count)
            {
                counter++;
                TerrainCoords.RemoveAt(0);
            }
            if (TerrainCoords.Count > 0)
            {
                // Only one new coord is handed to the mesh thread per frame, which spreads the
                // work over frames.
                if (!VanOlyan(TerrainCoords[0]))
                {
                    lock (ToGenerate) ToGenerate.Add(TerrainCoords[0]);
                }
                TerrainCoords.RemoveAt(0);
            }

            playerPos = transform.InverseTransformPoint(mainscript.M.player.transform.position);
            // Dist returns a squared length, so controlDist is compared as a squared distance
            // here.
            if (Dist(playerPos, lastPlayerPos) > controlDist)
            {
                nfts.upd();
                // The coordinate thread is only released once every queue is empty, so a new
                // sorted list never replaces work still in flight.
                if (TerrainCoords.Count < 1 && ToGenerate.Count < 1 && GenerateCache.Count < 1)
                {
                    lastPlayerPos = playerPos;
                    mag2disable = false;
                }
            }
        }
        if (GenerateCache.Count > 0)
        {
            // The pool holds (2*genDist2)^2 terrains, e.g. genDist2 = 3 gives 36; past that, the
            // farthest one is reused instead of a new one.
            if (Terrains.Count < genDist2*2*(genDist2*2))
            {
                PlaceTerrain(GenerateCache[0]);
            }
            else
            {
                MoveTerrain(GenerateCache[0]);
            }
            // One mesh is applied per frame, and its cache entry is removed only after it is
            // applied.
            lock (GenerateCache) GenerateCache.RemoveAt(0);
        }
    }

    public void PlaceTerrain(MeshToGenerate pM)
    {
        GameObject G = Instantiate(TerrainPrefab, transform.TransformPoint(pM.p), Quaternion.identity, parent);
        Terrains.Add(G.transform);
        UpdMesh(G.GetComponent<MeshFilter>(), pM);
        spawnstuff(pM.p, pM.v, G.transform);
    }

    public void MoveTerrain(MeshToGenerate pM)
    {
        // Starts at zero, so if every terrain sits exactly on the player maxTr stays null.
        float maxdist = 0;
        Transform maxTr = null;
        for (int i = 0; i < Terrains.Count; i++)
        {
            float d = Dist(Terrains[i].position, mainscript.M.player.transform.position);
            if (d > maxdist)
            {
                maxdist = d;
                maxTr = Terrains[i];
            }
        }
        // Only one terrain is moved, the one whose centre is farthest from the player in world
        // space.
        maxTr.position = transform.TransformPoint(pM.p);
        UpdMesh(maxTr.GetComponent<MeshFilter>(), pM);
    }

    public void spawnstuff(Vector3 p, Vector3[] v, Transform t)
    {
        spawnScript.NewTerrain(p, v, t);
    }

    // bool argument to check if the coordinate have already exist on a terrain
    public bool VanOlyan(Vector3 pV)
    {
        bool van = false;
        // Positions are compared for exact equality in world space, so a terrain placed at a
        // slightly different float value counts as missing.
        Vector3 w = transform.TransformPoint(pV);
        foreach (var t in Terrains)
        {
            if (t.position == w)
            {
                van = true;
                break;
            }
        }
        return van;
    }

    public float Dist(Vector3 v1, Vector3 v2)
    {
        // Squared distance is enough for sorting and comparing and skips the square root.
        return (v1 - v2).sqrMagnitude;
    }

#region THREAD2
    public void Mag2()
    {
        while (true)
        {
            // Spins without sleeping while the main thread works through the current coord list.
            if(mag2disable) { continue; }

            // Snaps the player to the nearest grid cell centre, e.g. x = 130 with gridSize 100
            // gives 100.
            playerPos2 = new Vector3(Mathf.RoundToInt((playerPos.x) / gridSize) * gridSize, 0, Mathf.RoundToInt((playerPos.z) / gridSize) * gridSize);

            TerrainCoords.Clear();
            for (int z = 0; z < genDistance * 2; z++)
            {
                for (int x = 0; x < genDistance * 2; x++)
                {
                    // Offsets run from -genDistance to genDistance-1 cells, so the 2N x 2N block
                    // is shifted by half a cell toward negative x and z.
                    Vector3 v3 = playerPos2 + new Vector3((x) * gridSize - (genDistance * (gridSize)), 0, (z) * gridSize - (genDistance * (gridSize)));
                    TerrainCoords.Add(v3);
                }
            }
            //sorting here
            for (int x = 0; x < TerrainCoords.Count - 1; x++)
            {
                for (int y = 1; y < TerrainCoords.Count - x; y++)
                {
                    if (Dist(TerrainCoords[y], playerPos2) < Dist(TerrainCoords[y - 1], playerPos2))
                    {
                        Vector3 v3 = TerrainCoords[y];
                        TerrainCoords[y] = TerrainCoords[y - 1];
                        TerrainCoords[y - 1] = v3;
                    }
                }
            }

            // Hands the list to the main thread; this loop idles until the main thread clears the
            // flag again.
            mag2disable = true;
        }
    }
#endregion

#region THREAD3

    [System.Serializable]
    public class MeshToGenerate
    {
        public Vector3 p;
        public Vector3[] v;
        public int[] t;
        public Vector2[] u;

        public MeshToGenerate() { }
        public MeshToGenerate(Vector3 pPos, Vector3[] pV, int[] pT, Vector2[] pUv)
        {
            p = pPos;
            v = pV;
            t = pT;
            u = pUv;
        }
    }

    public void Init()
    {
        // Rresolution = 1/(resolution-1), so the UVs run from 0 to 1 across the tile.
        Rresolution = 1 / (float)(resolution - 1);
        // resolution vertices span gridSize with resolution-1 gaps, e.g. 100 over 11 vertices
        // gives 10 apart; resolution must be at least 2.
        vertexDist = gridSize / (resolution - 1);
        halfGridSize = gridSize * 0.5f;
    }

    // thread3 function
    public void Mag3()
    {
        while (true)
        {
            if (ToGenerate.Count > 0)
            {
                Thread.Sleep(10);
                // Results are appended in the same order as ToGenerate, nearest first.
                MeshToGenerate m = GenerateOne(resolution, vertexDist, halfGridSize, Rresolution, ToGenerate[0]);
                lock (GenerateCache) GenerateCache.Add(m);
                
                lock (ToGenerate) ToGenerate.RemoveAt(0);
                continue;
            }
        }
    }

    //generates one mesh and gives back for the caller
    public MeshToGenerate GenerateOne(int presolution, float pvertexDist, float phalfGridSize, float pRresolution, Vector3 pV)
    {
        MeshToGenerate outp = new MeshToGenerate();
        outp.p = pV;
        // resolution^2 vertices and (resolution-1)^2 quads of two triangles, so six indices per
        // quad.
        outp.v = new Vector3[presolution * presolution];
        outp.t = new int[(presolution - 1) * (presolution - 1) * 6];
        outp.u = new Vector2[outp.v.Length];

        //set this 0 before the loop, we will use this to check we do need to create more triangles
        int idx = 0;
        int tridx = 0;
        for (int z = 0; z < presolution; z++)
        {
            for (int x = 0; x < presolution; x++)
            {
                //compute a vertex position
                outp.v[idx] = new Vector3(x * pvertexDist, 0, z * pvertexDist) + new Vector3(-phalfGridSize, 0, -phalfGridSize);
                // The height gets the tile position as well as the local x and z.
                outp.v[idx].y = rnd.Randomize(outp.v[idx].x, outp.v[idx].z, outp.p);
                outp.u[idx] = new Vector2((pRresolution) * x, (pRresolution) * z);

                //add triangles if need
                if (x < presolution - 1 && z < presolution - 1)
                {
                    //generate two triangles
                    outp.t[tridx] = idx;
                    outp.t[tridx + 1] = idx + presolution;
                    outp.t[tridx + 2] = idx + presolution + 1;

                    outp.t[tridx + 3] = idx + presolution + 1;
                    outp.t[tridx + 4] = idx + 1;
                    outp.t[tridx + 5] = idx;

                    tridx += 6;
                }

                //next vertex
                idx += 1;
            }
        }
        return outp;
    }

    public void UpdMesh(MeshFilter F, MeshToGenerate pM)
    {
        // The old instance mesh is destroyed first, because reused terrains would otherwise leave
        // orphaned meshes behind.
        DestroyImmediate(F.mesh);
        Mesh m = new Mesh();
        m.vertices = pM.v;
        m.triangles = pM.t;
        m.uv = pM.u;
        // Normals are computed after the triangles are set, because they depend on both vertices
        // and triangles.
        m.RecalculateNormals();
        F.mesh = m;
        if (F.GetComponent<MeshCollider>() != null)
        {
            // The collider gets the same mesh, so physics follows the moved or reshaped tile.
            F.GetComponent<MeshCollider>().sharedMesh = F.mesh;
        }
    }


#endregion
}
