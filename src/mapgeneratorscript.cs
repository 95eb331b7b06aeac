/*
 * Builds a road from prefab pieces, one per frame, each placed at the end point of the previous
 * piece. Setting startGenerate resets the run: earlier pieces are destroyed and the chain restarts
 * from the first start road. With terrain on, the terrain generator is also cleared and seeded
 * with the start roads' helper points. Each frame RandomDecide picks a prefab, and GenerateOne
 * updates the E and T counters, spawns the piece and reports it to the terrain generator. After km
 * * 10 pieces generation stops and the terrain is built.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

public class mapgeneratorscript : MonoBehaviour
{
    public GameObject RF, RU, RD, RL, RR;
    public bool flat;
    public int km;
    public float ebbolkesz;
    public List<roadscript> roads;
    public roadscript LRT; //last road
    public roadscript RS; //road script of the road I currently spwan
    public GameObject selected;
    public bool startGenerate;

    public bool generate;
    public bool terrain;
    public int i;

    public int E;   //current elevation
    public int RE;  //reference elevation
    public int T;   //Turn  1: right  -1: left
    public int RT;   //refenrence turn
    public int minE;
    public int maxE;
    public int minT;
    public int maxT;
    public float straightChance;
    public float turnElevationRatio;
    public float chance;
    public int dbfel, dble, dbbal, dbjobb, dbegyenes; // debug for the statistics
    public randomterrain terraingen;
    public Transform roadParent;

    public bool generated;

    public List<roadscript> startRoads;

    /// <summary>
    /// Picks RF with probability straightChance. Otherwise a second roll below turnElevationRatio,
    /// or flat being set, picks a turn, and any other result picks a slope. Turns are forced right
    /// at or below minT and left at or above maxT, and are 50/50 in between.
    /// </summary>
    public void RandomDecide()
    {
        selected = null;

        chance = UnityEngine.Random.Range(0f, 1f);
        if (chance <= straightChance)//straight road
        {
            selected = RF;
        }
        else
        {
            chance = UnityEngine.Random.Range(0f, 1f);
            if (chance < turnElevationRatio || flat)//turn left or right
            {
                if (T <= minT)
                {
                    selected = RR;
                }
                else if (T >= maxT)
                {
                    selected = RL;
                }
                else if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    selected = RL;
                }
                else { selected = RR; }
            }
            else    //up or down
            {
                // The integer Range excludes its upper bound, so the bounds drop the blocked
                // direction. At minE this is Range(1,2), always RU; at maxE it is Range(0,1),
                // always RD; in between, 0 and 1 are equally likely.
                if (UnityEngine.Random.Range((E > minE) ? 0 : 1, (E < maxE) ? 2 : 1) == 0) { selected = RD; }
                else { selected = RU; }
            }
        }

    }

    public void GenerateOne()
    {
        // Nothing is spawned until RandomDecide has chosen a prefab.
        if (selected == null) { return; }

        if (selected == RF) { dbegyenes++; }
        else if (selected == RL)
        {
            if (T <= minT) { Debug.Log("hibaL"); selected = RR; }
            dbbal++;
            T--;
        }
        else if (selected == RR)
        {
            if (T >= maxT) { Debug.Log("hibaR"); selected = RL; }
            dbjobb++;
            T++;
        }
        else if (selected == RD) { dble++; E--; }
        else if (selected == RU) { dbfel++; E++; }
        else { Debug.Log("HIBA.ZDMEG"); }

        // The piece is placed at the previous piece's TNR with that transform's orientation, so it
        // continues where the last one ends. LRT must already point at a piece, which Update
        // ensures by setting it to startRoads[0].
        RS = Instantiate(selected, LRT.TNR.position, Quaternion.LookRotation(LRT.TNR.forward, LRT.TNR.up), roadParent).GetComponentInChildren<roadscript>();
        roads.Add(RS);
        LRT = RS;
        i++;
        ebbolkesz += 0.1f;

        if (terrain)
        {
            var helperPositions = new List<Vector3>();
            foreach (Transform helper in RS.helperObjs)
            {
                helperPositions.Add(helper.position);
            }
            // The terrain generator receives the midpoint between the piece's root and its TNR,
            // together with the piece's helper points.
            terraingen.StoreStuff((RS.transform.position + RS.TNR.position) * 0.5f, helperPositions);
        }
    }

    void Update()
    {
        if (startGenerate)
        {
            // The reset runs before the generation step below, so the first new piece is spawned
            // in the same frame.
            DestroyAll();
            i = 0;
            generate = true;
            generated = false;
            startGenerate = false;
            LRT = startRoads[0];
            if (terrain)
            {
                terraingen.DestroyAll();
                foreach (var road in startRoads)
                {
                    foreach (Transform helper in road.helperObjs)
                    {
                        terraingen.AddVroad(helper.position);
                    }
                }
            }
        }
        // km * 10 pieces, e.g. km = 5 stops after 50; terrain is built once per generation, when
        // the count is first reached.
        if (i >= km * 10)
        {
            generate = false;
            if (!generated)
            {
                generated = true;
                if (terrain)
                {
                    terraingen.Generate();
                }
            }
        }
        if (generate)
        {
            RandomDecide();
            GenerateOne();
        }
    }


    public void DestroyAll()
    {
        foreach (roadscript r in roads)
        {
            Destroy(r.gameObject);
        }
        roads.Clear();
    }




}
