/*
 * Supplies a coroutine that retextures matching children of the object at items[127] after a
 * one-second real-time delay, and a nested category type that holds index arrays with optional
 * chance arrays. Category constructors only store their arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class itemdatabase : MonoBehaviour
{
    public IEnumerator finishingTouches()
    {
        // Real-time waiting ignores Time.timeScale, so the delay still ends while the game is
        // paused at timeScale 0.
        yield return new WaitForSecondsRealtime(1);
        GameObject temp = items[127];
        for (int i = 0; i < temp.transform.childCount; i++)
        {
            // Lowercasing makes the match case-insensitive, so a child named "CyberTruck_Body" is
            // included; every matching child is changed, not only the first.
            if (temp.transform.GetChild(i).name.ToLower().Contains("cybertruck")) {
                // In Unity, reading .material gives this renderer its own material instance, so
                // other renderers sharing the material keep their texture.
                temp.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>().material.mainTexture = mainscript.loadTexture;
            }
        }
    }
    public class category
    {
        public int[] items;
        public int[] categories;
        public int[] itemchances;
        public int[] categorychances;
        public bool dependOnCar;
        public category(int[] pi, bool kategoria)
        {
            // The flag decides which array pi fills; the other stays null, so readers must check
            // both for null.
            if (kategoria)
            {
                items = null;
                categories = pi;
            } else
            {
                items = pi;
                categories = null;
            }
            itemchances = null;
            categorychances = null;
            dependOnCar = false;
        }
        public category(int[] pi, bool kategoria, bool pDependOnCar)
        {
            if (kategoria)
            {
                items = null;
                categories = pi;
            }
            else
            {
                items = pi;
                categories = null;
            }
            itemchances = null;
            categorychances = null;
            // Same split as the two-argument constructor, but dependOnCar takes the caller's value
            // instead of false.
            dependOnCar = pDependOnCar;
        }
        public category(int[] pi, int[] pk)
        {
            items = pi;
            categories = pk;
            itemchances = null;
            categorychances = null;
            dependOnCar = false;
        }
        /// <summary>
        /// The chance arrays are stored exactly as passed; nothing here checks that their lengths
        /// match items or categories.
        /// </summary>
        public category(int[] pi, int[] pk, int[] ichance, int[] cchance)
        {
            items = pi;
            categories = pk;
            itemchances = ichance;
            categorychances = cchance;
            dependOnCar = false;
        }
    }
}
