using System.Collections.Generic;
using UnityEngine;


public class randomterrain : MonoBehaviour
{
    public bool followRoad;
    public bool random;
    public float randomRange;


    public float defY;
    public GameObject prefab;
    public float size;
    public int width;
    public float nearRoadDist;
    public float farRoadDist;
    public float roadHeight;
    public int resolution;
    public Vector3[] v;
    public int[] t;
    public Vector2[] uv;
    public Mesh m;
    float edge;
    float hsize;
    float Rresolution;
    /// <summary>
    /// One noise layer: x and y offset the Perlin sample, f scales its frequency and a scales its
    /// amplitude.
    /// </summary>
    [System.Serializable]
    public class cnoise
    {
        public float x;
        public float y;
        public float a;
        public float f;
    }
    public List<cnoise> noises;
    public int dwidth;
    public List<GameObject> terrains;
    public List<Vector2> terrainsPos;
    public Transform terrainParent;
    public List<Vector3> roadV;
    public float randomX;
    public float randomY;
    public bool generate;
    public int I;
    public float Randomize(Vector3 pv)
    {
        Debug.Log("Randomize");
        float h = pv.y;
        foreach(cnoise n in noises)
        {           
            // When random is set, every layer is overwritten with the same randomX and randomY
            // offsets.
            if(random)
            {
                n.x = randomX;
                n.y = randomY;
            }
            // Perlin output of 0..1 is shifted to −0.5..0.5, so each layer adds between −a/2 and
            // a/2; coordinates are divided by 1000 before f scales them.
            h += (Mathf.PerlinNoise(n.x + pv.x / 1000 * n.f, n.y + pv.z / 1000 * n.f) - 0.5f) * n.a;
        }

        if(followRoad)
        {
            foreach (Vector3 v in roadV)
            {
                // Only horizontal distance counts. TransformDirection applies this object's
                // rotation and scale to pv, but not its position.
                float dist = Vector3.ProjectOnPlane(transform.TransformDirection(pv) - v, Vector3.up).magnitude;
                if (dist < farRoadDist)
                {
                    // The weight is 0 at farRoadDist and 1 at nearRoadDist or closer: with far 50,
                    // near 10 and distance 30 it is 0.5. Road vertices are applied in turn, so
                    // each one blends from the previous result.
                    h = Mathf.Lerp(h, v.y - roadHeight, Mathf.InverseLerp(farRoadDist, nearRoadDist, dist));
                }
            }
        }
      
        return h;
    }
    public List<Vector3> GridCalc(Vector3 pos)
    {

        Debug.Log("GridCalc");
        List<Vector3> newVs = new List<Vector3>();
        for (int y = 1; y <= dwidth; y++)
        {
            for (int x = 1; x <= dwidth; x++)
            {
                // Snaps pos to the size grid, then offsets from (width−1)·size down to
                // −width·size: width 2 and size 100 give offsets 100, 0, −100 and −200 on each
                // axis.
                Vector3 pv = new Vector3(Mathf.RoundToInt(pos.x / size) * size + (width * size - x * size), defY, Mathf.RoundToInt(pos.z / size) * size + (width * size - y * size));
                if (!terrainsPos.Contains(new Vector2(pv.x,pv.z)))
                {
                    newVs.Add(pv);
                }
            }
        }
        return newVs;
    }
    public void GenerateOne(Vector3 pos)
    {
        Debug.Log("GenerateOne");
        m = new Mesh();
        v = new Vector3[resolution * resolution];
        uv = new Vector2[v.Length];
        t = new int[(resolution - 1) * (resolution - 1) * 6];
        GameObject G = Instantiate(prefab, pos, Quaternion.identity, terrainParent);
        terrains.Add(G);

        int index = 0;
        int triangleIndex = 0;
        for (int y = 0; y < resolution; y++)
        {
            for (int x = 0; x < resolution; x++)
            {
                // The x index drives z and y drives x. edge spreads resolution vertices across the
                // tile, centred on its origin: size 100 and resolution 11 give vertices from −50
                // to 50, every 10.
                v[index] = new Vector3(y * edge - hsize, 0, x * edge - hsize);
                // UVs step by 1/resolution, so the last vertex gets (resolution−1)/resolution
                // rather than 1.
                uv[index] = new Vector2(x * Rresolution, y * Rresolution);
                v[index] = new Vector3(v[index].x, Randomize(pos + v[index]), v[index].z);
                // Every vertex except those in the last row and column emits two triangles with
                // its next neighbour and the vertices one row on.
                if (x < resolution - 1 && y < resolution - 1)
                {
                    
                    t[triangleIndex + 0] = index;
                    t[triangleIndex + 1] = index + 1;
                    t[triangleIndex + 2] = index + resolution;
                    t[triangleIndex + 3] = index + 1;
                    t[triangleIndex + 4] = index + 1 + resolution;
                    t[triangleIndex + 5] = index + resolution;
                    triangleIndex += 6;
                }
                index++;
            }
        }
        m.vertices = v;
        m.triangles = t;
        m.uv = uv;
        m.RecalculateBounds();
        m.RecalculateNormals();
        m.RecalculateTangents();
        G.GetComponent<MeshFilter>().mesh = m;
        G.GetComponent<MeshCollider>().sharedMesh = m;
    }
    public void StoreStuff(Vector3 pos, List<Vector3> roadVert)
    {
        foreach (Vector3 pv in GridCalc(pos))
        {
            terrainsPos.Add(new Vector2(pv.x, pv.z));
        }
        if(followRoad)
        {
            foreach(Vector3 v in roadVert)
            {
                roadV.Add(v);
            }
        }
    }
    public void Generate()
    {
        generate = true;
    }
    private void Update()
    {
        if(generate)
        {
            if (I < terrainsPos.Count)
            {
                // terrainsPos holds x and z, so the stored y becomes the world z here.
                GenerateOne(new Vector3(terrainsPos[I].x, 0, terrainsPos[I].y));
                I++;
            }
            else
            {
                generate = false;
            }
        }
    }
    public void AddVroad(Vector3 pv)
    {
        roadV.Add(pv);
    }
    private void Start()
    {
        DestroyAll();
    }
    public void DestroyAll()
    {
        foreach(GameObject G in terrains)
        {
            // The tile's mesh was made at runtime, so it goes with the tile.
            Destroy(G.GetComponent<MeshFilter>().sharedMesh);
            Destroy(G);
        }
        terrains.Clear();
        terrainsPos.Clear();
        roadV.Clear();
        I = 0;
        // resolution must be at least 2; at 1, edge becomes infinite.
        edge = size / (resolution - 1);
        hsize = size * 0.5f;
        Rresolution = 1f / resolution;
        dwidth = width * 2;
        if (random)
        {
            randomX = Random.Range(0, randomRange);
            randomY = Random.Range(0, randomRange);
        }
    }
}
