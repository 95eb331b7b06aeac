/*
 * Stores named floats per object and creates the dictionary on the first write; SetFloat replaces
 * any existing value for a key.
 */
using System.Collections.Generic;
using UnityEngine;

public class dataonmountscript : MonoBehaviour {
    public Dictionary<string, float> floats;
    public void SetFloat(string s,float f)
    {
        if (floats == null) floats = new Dictionary<string, float>();
        if (floats.ContainsKey(s)) floats.Remove(s);
        floats.Add(s,f);
    }
    public float GetFloat(string s)
    {
        // A missing dictionary or a missing key reads as 0, the same as a stored 0.
        if (floats == null) return 0;
        if (floats.ContainsKey(s))
        {
            float value = 0;
            floats.TryGetValue(s,out value);
            return value;
        }
        else
        {
            return 0;
        }
    }
}
