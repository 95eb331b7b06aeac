/*
 * Handles a spawned object after placement. A ray cast down from 10 units above it either removes
 * the object when it hits the road layer, or parents it to the terrain it hits. The work runs only
 * while a GameObject named "newRandom" exists. On destruction, the object is removed from the
 * lists kept by newRandom's terrainManager and by NewMapGenerator's newMapRandomGenerator.
 */
using System.Collections.Generic;
using UnityEngine;

public class spawnedstuff : MonoBehaviour
{
    public bool parentToTerrain;
    public bool destroyIfRoad;
    public LayerMask road;

    public LayerMask terrain;
    void Update()
    {
        if(GameObject.Find("newRandom") == null)
        {
            // With no newRandom object, the component disables itself.
            enabled = false;
            return;
        }
        if (destroyIfRoad)
        {
            // The direction works out to Vector3.down. Starting 10 units up lets the ray hit road
            // slightly above the object's origin.
            if(Physics.Raycast(transform.position + Vector3.up * 10, transform.position + Vector3.down - transform.position, Mathf.Infinity, road))
            {
                Debug.Log("destroy");
                GameObject.Find("newRandom").GetComponent<terrainManager>().spawnedStuff.Remove(gameObject);
                Destroy(gameObject);
            }
        }
        if (parentToTerrain)
        {
            if (Physics.Raycast(transform.position + Vector3.up * 10, transform.position + Vector3.down - transform.position, out RaycastHit hit, Mathf.Infinity, terrain))
            {
                transform.parent = hit.transform;
            }
            // Disabled whether or not terrain was hit, so parenting is tried once.
            enabled = false;
        }
    }

    void OnDestroy()
    {
        if (GameObject.Find("newRandom") != null)
        {
            GameObject.Find("newRandom").GetComponent<terrainManager>().spawnedStuff.Remove(gameObject);
        }
        GameObject generator = GameObject.Find("NewMapGenerator");
        if (generator != null && generator.GetComponent<newMapRandomGenerator>() != null && generator.GetComponent<newMapRandomGenerator>().SpawnedStuffs.Contains(transform))
        {
            generator.GetComponent<newMapRandomGenerator>().SpawnedStuffs.Remove(transform);
        }
    }
}
