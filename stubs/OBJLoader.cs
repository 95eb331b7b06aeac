// A small working replacement for the runtime OBJ importer the mod used: reads v, vt and f lines into a Mesh.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class OBJLoader
{
    public static Mesh ImportFile(string path)
    {
        List<Vector3> v = new List<Vector3>();
        List<Vector2> vt = new List<Vector2>();
        // One mesh vertex per face corner, so each corner keeps its own uv.
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        foreach (string line in File.ReadAllLines(path))
        {
            string[] p = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) continue;
            if (p[0] == "v")
                v.Add(new Vector3(F(p[1]), F(p[2]), F(p[3])));
            else if (p[0] == "vt")
                vt.Add(new Vector2(F(p[1]), F(p[2])));
            else if (p[0] == "f")
            {
                int first = vertices.Count;
                for (int i = 1; i < p.Length; i++)
                {
                    // v, v/vt, v/vt/vn or v//vn
                    string[] idx = p[i].Split('/');
                    vertices.Add(v[Index(idx[0], v.Count)]);
                    uv.Add(idx.Length > 1 && idx[1] != "" ? vt[Index(idx[1], vt.Count)] : Vector2.zero);
                }
                // Faces of more than 3 corners are split into a fan around the first corner.
                for (int i = first + 2; i < vertices.Count; i++)
                {
                    triangles.Add(first);
                    triangles.Add(i - 1);
                    triangles.Add(i);
                }
            }
        }
        Mesh mesh = new Mesh();
        mesh.name = Path.GetFileNameWithoutExtension(path);
        mesh.vertices = vertices.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // OBJ indices start at 1; negative ones count back from the last one read.
    static int Index(string s, int count)
    {
        int i = int.Parse(s, CultureInfo.InvariantCulture);
        return i < 0 ? count + i : i - 1;
    }
}
