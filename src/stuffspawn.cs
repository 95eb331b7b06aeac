/*
 * Picks an item prefab from a list and instantiates it with a random yaw. Both pickers walk the
 * list in order and return the first Item whose test passes, or null if none passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class stuffspawn : MonoBehaviour
{

    public List<Item> items;

    public GameObject randomItem()
    {
        GameObject prefab = null;
        foreach (Item i in items)
        {
            // Each item rolls on its own, so earlier items are favoured. With two items of chance
            // 0.5, the first is picked 50% of the time, the second 25%, and null 25%.
            if (Random.Range(0f, 1f) < i.chance)
            {
                prefab = i.prefab;
                break;
            }
        }
        return prefab;
    }
    public GameObject randomItem(float szam)
    {
        GameObject prefab = null;
        foreach (Item i in items)
        {
            // The first item whose chance exceeds szam wins, and szam 0 returns null.
            if (szam < i.chance && szam != 0)
            {
                prefab = i.prefab;
                break;
            }
        }
        return prefab;
    }

    public GameObject Generate(GameObject prefab, Vector3 pos, Transform parent)
    {
        // Yaw spans only 0 to 180 degrees.
        return Instantiate(prefab, pos, Quaternion.Euler(0, Random.Range(0, 180f), 0), parent);
    }



    [System.Serializable]
    public class Item
    {
        public GameObject prefab;
        public float chance;
        public Item(GameObject pp, float pchance)
        {
            prefab = pp;
            chance = pchance;
        }
    }
}
