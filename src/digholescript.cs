/*
 * Each frame while enabled, this projects the mesh's vertices into every terrain generator's local
 * space and orders them with Order4Vertex. It writes each vertex as x_y_z followed by a bar and
 * adds the string to that generator's DigHole, then hides the renderer. The script disables itself
 * once at least one generator has received the hole; with no generators, it repeats every frame.
 */
using UnityEngine;

public class digholescript : MonoBehaviour {
    bool finished;
    void Update()
    {
        Vector3[] V = GetComponent<MeshFilter>().mesh.vertices;
        Vector3[] CV = new Vector3[V.Length];

        foreach (terrainManager t in mainscript.M.terrainGenerators)
        {
            for (int i = 0; i < CV.Length; i++)
            {
                CV[i] = t.transform.InverseTransformPoint(transform.TransformPoint(V[i]));
            }
            CV = Order4Vertex(CV);
           
            {
                string vS = "";
                for (int i = 0; i < CV.Length; i++)
                {
                    vS += CV[i].x + "_";
                    vS += CV[i].y + "_";
                    vS += CV[i].z + "|";
                }
                // The generator's worker copies DigHole, so the Add takes its lock.
                lock (t.DigHole) t.DigHole.Add(vS);
            }
            finished = true;
        }
        GetComponent<Renderer>().enabled = false;
        if (finished) enabled = false;
    }
    /// <summary>
    /// Expects at least four vertices and fills only indices 0 to 3. The two smallest-x vertices
    /// are bal1 and bal2, and the two largest-x are jobb1 and jobb2. Each pair is split by z,
    /// larger z first: (0,0,0),(0,0,1),(1,0,0),(1,0,1) gives (0,0,1),(1,0,1),(0,0,0),(1,0,0).
    /// </summary>
    public static Vector3[] Order4Vertex(Vector3[] V)
    {
        Vector3[] O = new Vector3[V.Length];

        Vector3 bal1 = new Vector3(99.99f, 99.99f, 99.99f);
        Vector3 bal2 = new Vector3(99.99f, 99.99f, 99.99f);
        Vector3 jobb1 = new Vector3(99.99f, 99.99f, 99.99f);
        Vector3 jobb2 = new Vector3(99.99f, 99.99f, 99.99f);

        float temp = float.MaxValue;

        for (int i = 0; i < V.Length; i++)
        {
            if (V[i].x < temp)
            {
                temp = V[i].x;
                bal1 = V[i];
            }
        }
        temp = float.MaxValue;
        for (int i = 0; i < V.Length; i++)
        {
            // Strict comparisons keep the first of equal x values. Skipping the vertex equal to
            // bal1 stops the same point being picked twice.
            if ((V[i].x < temp) && V[i] != bal1)
            {
                temp = V[i].x;
                bal2 = V[i];
            }
        }

        temp = float.MinValue;
        for (int i = 0; i < V.Length; i++)
        {
            if (V[i].x > temp)
            {
                temp = V[i].x;
                jobb1 = V[i];
            }
        }
        temp = float.MinValue;
        for (int i = 0; i < V.Length; i++)
        {
            if ((V[i].x > temp) && V[i] != jobb1)
            {
                temp = V[i].x;
                jobb2 = V[i];
            }
        }
        if (bal1.z > bal2.z)
        {
            O[0] = bal1;
            O[2] = bal2;
        }
        else
        {
            O[0] = bal2;
            O[2] = bal1;
        }
        if (jobb1.z > jobb2.z)
        {
            O[1] = jobb1;
            O[3] = jobb2;
        }
        else
        {
            O[1] = jobb2;
            O[3] = jobb1;
        }
        return O;
    }

}
