/*
 * Streams a grid of terrain tiles around the player, with the work split between a background
 * thread and the main thread through mag2disable. While the flag is false, MasikMag rebuilds
 * TerrainCoords as a square of grid points around the player's snapped local position, sorts them
 * nearest first, and sets the flag. While it is true, Update handles one coordinate per frame: it
 * creates tiles until the pool is full, then moves the tile farthest from the player. It clears
 * the flag once the queue is empty and the player has moved far enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

public class newNewRandomMapGenRegi : MonoBehaviour
{
    public GameObject TerrainPrefab;
    public List<Transform> Terrains;
    /// <summary>
    /// Coordinates are in this object's local space, and TransformPoint converts them whenever
    /// tiles are placed or matched.
    /// </summary>
    public List<Vector3> TerrainCoords;
    public Vector3 playerPos;
    public Vector3 playerPos2;
    public Vector3 lastPlayerPos;
    public float gridSize;
    public int genDistance;
    public Thread TH1;
    public volatile bool mag2disable;
    public float controlDist;
    public int genDist2;

    /// <summary>
    /// The thread loops forever; OnDestroy aborts it.
    /// </summary>
    private void InitNewThreads()
    {
        TH1 = new Thread(new ThreadStart(MasikMag));
        TH1.Start();
    }
    private void OnDestroy()
    {
        try
        {
            TH1.Abort();
        }
        catch { Debug.Log("CLOG mag abort hiba: regi", gameObject); }
    }
    private void Start()
    {
        InitNewThreads();
    }
    private void Update()
    {
        if(mag2disable)
        {
            int count = 0;
            // Drops leading entries that a tile already covers, but the count bound stops after
            // about half the queue: with 16 covered entries, count reaches 8 just as the list
            // shrinks to 8, and the loop ends.
            while (TerrainCoords.Count > 0 && VanOlyan(TerrainCoords[0]) && count < TerrainCoords.Count) {
                count++;
                TerrainCoords.RemoveAt(0);
            }
            if (TerrainCoords.Count > 0 && !VanOlyan(TerrainCoords[0]))
            {
                // The pool limit is (2·genDist2)², so genDist2 = 3 allows 36 tiles before tiles
                // are moved instead of created.
                if(Terrains.Count < genDist2*2*(genDist2 * 2))
                {
                    PlaceTerrain(TerrainCoords[0]);
                }
                else
                {
                    MoveTerrain(TerrainCoords[0]);
                }
                TerrainCoords.RemoveAt(0);
            }

            playerPos = transform.InverseTransformPoint(mainscript.M.player.transform.position);
            // Dist returns a squared length, so controlDist is squared too: 10000 means 100 units.
            if (Dist(playerPos, lastPlayerPos) > controlDist && TerrainCoords.Count < 1)
            {
                lastPlayerPos = playerPos;
                mag2disable = false;
            }
        }
 
    }
    public void PlaceTerrain(Vector3 pV)
    {       
        GameObject G = Instantiate(TerrainPrefab, transform.TransformPoint(pV),Quaternion.identity, transform);        
        Terrains.Add(G.transform);
    }
    public void MoveTerrain(Vector3 pV)
    {
        // This runs only once the pool limit is reached, and it compares the world positions of
        // each tile and the player.
        float maxdist = 0;
        Transform maxTr = null;
        for (int i = 0; i < Terrains.Count; i++)
        {
            float dist = Dist(Terrains[i].position, mainscript.M.player.transform.position);
            if (dist > maxdist)
            {
                maxdist = dist;
                maxTr = Terrains[i];
            }
        }
        maxTr.position = transform.TransformPoint(pV);
    }
    public bool VanOlyan(Vector3 pV)
    {
        bool van = false;
        Vector3 v = transform.TransformPoint(pV);
        foreach (Transform t in Terrains)
        {
            // Unity's Vector3 == accepts tiny float differences, so a tile placed through
            // TransformPoint of the same coordinate still matches.
            if(t.position == v)
            {
                van = true;
                break;
            }
        }
        return van;
    }
    public void MasikMag()
    {
        while (true)
        {
            if (!mag2disable)
            {
                playerPos2 = new Vector3(Mathf.RoundToInt(playerPos.x / gridSize) * gridSize, 0, Mathf.RoundToInt(playerPos.z / gridSize) * gridSize);
                TerrainCoords.Clear();
                // x and y run from 0 to 2·genDistance−1, giving offsets from −genDistance to
                // genDistance−1 cells; genDistance = 2 yields 16 points from −2 to +1 cells.
                for (int y = 0; y < genDistance * 2; y++)
                {
                    for (int x = 0; x < genDistance * 2; x++)
                    {
                        Vector3 pVnew = playerPos2 + new Vector3(x * gridSize - (genDistance * gridSize), 0, y * gridSize - (genDistance * gridSize));
                        TerrainCoords.Add(pVnew);
                    }
                }

                // Bubble sort by squared distance to the snapped position, so Update reaches the
                // nearest cells first.
                for (int i = 0; i < TerrainCoords.Count - 1; i++)
                {
                    for (int j = 1; j < TerrainCoords.Count - i; j++)
                    {
                        if (Dist(TerrainCoords[j], playerPos2) < Dist(TerrainCoords[j - 1], playerPos2))
                        {
                            Vector3 temp = TerrainCoords[j];
                            TerrainCoords[j] = TerrainCoords[j - 1];
                            TerrainCoords[j - 1] = temp;
                        }
                    }
                }
                mag2disable = true;
            }
        }    
    }
    public float Dist(Vector3 v1, Vector3 v2)
    {
        return  (v1 - v2).sqrMagnitude;
    }

}
