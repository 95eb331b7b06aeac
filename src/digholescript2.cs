/*
 * On Start, hides the mesh, scales its vertices by localScale and orders the four corners the same
 * way as Order4Vertex. It then offsets them by this object's position in mainscript.M.nG's local
 * space and registers the result as a holeCoord in nG.holeCoords. On destroy, the same holeCoord
 * is added to nG.RholeCoords.
 */
using UnityEngine;

public class digholescript2 : MonoBehaviour
{
    public Vector3[] V;
    public Vector3 pos;

    public Vector3 bal1;
    public Vector3 bal2;

    public Vector3 jobb1;
    public Vector3 jobb2;

    newGenScript.holeCoord h;
    void Start()
    {
        GetComponent<MeshRenderer>().enabled = false;
        V = GetComponent<MeshFilter>().mesh.vertices;

        float temp;

        for (int i = 0; i < V.Length; i++)
        {
            // Only the scale is applied here; this object's rotation is not.
            V[i].x = V[i].x * transform.localScale.x;
            V[i].y = V[i].y * transform.localScale.y;
            V[i].z = V[i].z * transform.localScale.z;
        }
        temp = float.MaxValue;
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
        // Writes the ordered corners back over V[0] to V[3]. The bal and jobb copies are taken
        // first, so overwriting V does not change them.
        if (bal1.z > bal2.z)
        {
            V[0] = bal1;
            V[2] = bal2;
        }
        else
        {
            V[0] = bal2;
            V[2] = bal1;
        }
        if (jobb1.z > jobb2.z)
        {
            V[1] = jobb1;
            V[3] = jobb2;
        }
        else
        {
            V[1] = jobb2;
            V[3] = jobb1;
        }

        pos = mainscript.M.nG.transform.InverseTransformPoint(transform.position);

        for (int i = 0; i < V.Length; i++)
        {
            // Each corner becomes a position in nG's local space and is stored with pos in h.
            V[i] = pos + V[i];
        }
        h = new newGenScript.holeCoord(pos, V);
        mainscript.M.nG.holeCoords.Add(h);
    }

    private void OnDestroy()
    {
        mainscript.M.nG.RholeCoords.Add(h);
    }
}
