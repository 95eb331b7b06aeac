/*
 * Gives an item an ammo count and type, with a serializable record that stores just those two
 * values.
 */
using System;
using UnityEngine;

public class ammoscript : MonoBehaviour
{
    public int ammo;
    public string tipus;
    public bool random;
    public int min;
    public int max;

    [Serializable]
    public class saveclass : saveloadmanagerscript.saveclass
    {
        public int ammo;
        public string tipus;
    }
}
