/*
 * Keeps a 3x3 grid of far terrain tiles centred on the player, built on a background thread and
 * applied on the main thread. upd stamps each tile's target position from the player position and
 * flags it for building. The worker regenerates flagged tiles through nrmg and sinks vertices near
 * the player. Update then applies finished tiles, one per frame, until all nine are done. The g
 * array also serves as the lock for handing off V2 and g.
 */
using System.Threading;
using UnityEngine;

public class newFarTerrainScript : MonoBehaviour {
    public float fromPlayerDist, nearDownPush;
    public Transform parent;
    public newNewRandomMapGen nrmg;
    public GameObject prefab;
    public Transform[] T;
    public bool[] g, g2;
    public newNewRandomMapGen.MeshToGenerate[] m;
    public Vector3[] V, V2;
    public MeshFilter[] mf;
    public float farViewDistance;
    public int resolution;
    float gridSize, halfGridSize, Rresolution, vertexDist;
    Thread TH1;
    public int szam;
    public bool moved;
    bool inited;
    void Start () {
        if (!inited) InitTerrains();
    }
    public void Init()
    {
        // Init must run only once, because each call divides resolution again; the inited flag
        // guards this. For example, farViewDistance 3000 gives gridSize 2000, so the outer tile
        // edges lie 3000 from the centre, and resolution 300 becomes 100, with vertexDist 2000/99.
        resolution /= 3;
        gridSize = farViewDistance / 3f * 2f;
        halfGridSize = gridSize / 2f;
        Rresolution = 1f / (resolution - 1);
        vertexDist = gridSize / (resolution - 1);
        // Squared so it can be compared directly with the sqrMagnitude distances in MasikMag.
        fromPlayerDist *= fromPlayerDist;
    }
    public void InitThreads()
    {
        TH1 = new Thread(MasikMag);
        TH1.Start();
    }
    public void MasikMag()
    {
        // Loops until OnDestroy aborts the thread, rescanning the flags without waiting.
        for (; ; )
        {
            for (int i = 0; i < 9; i++)
                if (g[i])
                {
                    szam++;
                    Vector3 p = V2[i];
                    m[i] = nrmg.GenerateOne(resolution, vertexDist, halfGridSize, Rresolution, p);

                    for (int k = 0; k < m[i].v.Length; k++)
                    {
                        float t = (Vector3.ProjectOnPlane(m[i].p + m[i].v[k] - nrmg.playerPos, Vector3.up)).sqrMagnitude;
                        // Only horizontal distance counts: the push is the full nearDownPush at
                        // the player and fades to zero at the fromPlayerDist radius.
                        if (t < fromPlayerDist)
                            m[i].v[k] += Vector3.down * nearDownPush * Mathf.InverseLerp(fromPlayerDist, 0, t);
                    }
                            // Marks the tile done only after its vertices are final, and only if upd
                            // asked for no new position meanwhile, so Update on the main thread never
                            // uploads a half-built or stale mesh.
                            lock (g)
                                if (V2[i] == p) g[i] = false;
                }
        }
    }

    void Update () {
        if (moved)
        {
            for (int i = 0; i < 9; i++)
                if (!g[i] && !g2[i])
                { 
                    nrmg.UpdMesh(mf[i], m[i]);
                    g2[i] = true;
                    // Stopping after one upload means at most one tile mesh is applied per frame.
                    break;
                }
                // Once every tile is built and applied, this move is finished.
                if (System.Array.IndexOf(g2, false) < 0)
                    moved = false;
        }
    }
    public void upd()
    {
        if(!enabled)
        {
            return;
        }
        if (!inited)
        {
            InitTerrains();
        }
        moved = true;
        // Writing under the lock means the worker never sees a new V2 with an old flag; resetting
        // g2 makes Update apply all nine tiles again.
        lock (g)
        {
            for (int i = 0; i < 9; i++)
            {
                V2[i] = nrmg.playerPos + V[i];
                g[i] = true;
                g2[i] = false;
            }
        }
    }
    private void OnDestroy()
    {
        try
        {
            TH1.Abort();
        }
        catch { Debug.Log("CLOG mag abort hiba: far terrain", gameObject); }
    }
    public void InitTerrains()
    {
        inited = true;
        Init();
        V = new Vector3[9];
        V2 = new Vector3[9];
        g = new bool[9];
        g2 = new bool[9];
        m = new newNewRandomMapGen.MeshToGenerate[9];
        V[0] = new Vector3(-gridSize, 0, gridSize);
        V[1] = new Vector3(0, 0, gridSize);
        V[2] = new Vector3(gridSize, 0, gridSize);
        V[3] = new Vector3(-gridSize, 0, 0);
        V[4] = new Vector3(0, 0, 0);
        V[5] = new Vector3(gridSize, 0, 0);
        V[6] = new Vector3(-gridSize, 0, -gridSize);
        V[7] = new Vector3(0, 0, -gridSize);
        V[8] = new Vector3(gridSize, 0, -gridSize);
        for (int i = 0; i < 9; i++)
        {
            T[i].localPosition = V[i];
        }
        InitThreads();
        upd();

    }

}
