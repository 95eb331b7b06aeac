using System.Collections.Generic;
using UnityEngine;

//holds the seed of the road (newRoadScript) and prop (terrainRandomStuffSpawn) patterns and spawns the props of every terrain
public class newMapRandomGenerator : MonoBehaviour
{
    public static newMapRandomGenerator rnd;
    public float FSeed;
    public float maxC; //props spawn where the noise is below this
    public List<newSpawnable> SpawnableObjects;
    public List<Transform> SpawnedStuffs; //spawnedstuff removes itself when destroyed

    terrainRandomStuffSpawn[] terrains;

    [System.Serializable]
    public class newSpawnable
    {
        public GameObject prefab;
        public int chance;
    }

    void Awake()
    {
        rnd = this;
    }

    //computes the props of each terrain from its mesh vertices
    void Start()
    {
        terrains = FindObjectsOfType<terrainRandomStuffSpawn>();
        foreach (terrainRandomStuffSpawn T in terrains)
        {
            T.BeginSpawn(T.GetComponent<MeshFilter>().mesh.vertices);
        }
    }

    //one prop a frame
    void Update()
    {
        foreach (terrainRandomStuffSpawn T in terrains)
        {
            if (!T.allSpawned)
            {
                T.Spawn();
                break;
            }
        }
    }
}
