using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
public class newgenhelperscript : MonoBehaviour {
    public int maxRnd;
    public int res;
    public float size;
    public int roadCount;
    public List<string> s = new List<string>();

    [Header("Infinity world generation")]
    [Tooltip("Generates stuff (vegetation, buildings) around player sides if it is enabled")]
    public bool stuffGenerateEnabled;
    [Tooltip("Destroys unused meshes and stuff if it is enabled")]
    public bool destroyEnabled;
    [Tooltip("Number of random generateable stuff number")]
    public int ToGenStuffCount;
    [Tooltip("Pre-loaded rnd stuff around player")]
    public int StuffCacheCount;

    public bool refreshholes;
}
