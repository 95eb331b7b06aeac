using System.Collections.Generic;
using UnityEngine;

//generates road nodes one after another around the player position
public class newRoadScript : MonoBehaviour
{
    //these prefabs are for nodes that are connected to road gameobjects
    public GameObject RF;
    public GameObject RL;
    public GameObject RR;
    public GameObject RU;
    public GameObject RD;
    
    public Vector3 VRF; //vector to next node
    public Vector3 ERF; //rotation of the next node
    public Vector3 VRL;
    public Vector3 ERL;
    public Vector3 VRR;
    public Vector3 ERR;
    public Vector3 VRU;
    public Vector3 ERU;
    public Vector3 VRD;
    public Vector3 ERD;

    Quaternion QRF;
    Quaternion QRL;
    Quaternion QRR;
    Quaternion QRU;
    Quaternion QRD;

    public newMapRandomGenerator nm; //controlling road generation pattern
    public float chForward; //chance to turn forward
    public float chTurn; //chance to turn in itself (if not forward chance was satisfied)
    public float terrainToRoadDist; //unreachable terrain removal, not even used
    public float terrainToRoadDist2;

    public int count; //size of list less numbering errors
    public int made; //nodes are automatically generated until this count
    public int makeCount; //to generate in a distance basedon this amount
    int halfMakeCount;
    public int selectedRoad; //this road is selected

    public int dbEgyenes;
    public int dbBal;
    public int dbJobb;
    public int dbFel;
    public int dbLe;

    public int currentRoad; //currently existing node
    public float lastRDist;
    public float currentRDist;
    public float controlDist; //refresh if player is in sphere with this diameter

    Vector3 playerpos; //player position transformed into localspace of this gameobject position

    //generates the starting node and assigns them the matching corresponding quaternions
    void Start()
    {
        // Refresh keeps nodes within half of makeCount of the selected node, e.g. 20 gives 10.
        halfMakeCount = makeCount / 2;
        QRF = Quaternion.Euler(ERF);
        QRL = Quaternion.Euler(ERL);
        QRR = Quaternion.Euler(ERR);
        QRU = Quaternion.Euler(ERU);
        QRD = Quaternion.Euler(ERD);        
        // Squared once here, because the change of distance it is compared with is squared.
        controlDist *= controlDist;
        // Node 0 sits at the origin; its next pose uses the forward rotation.
        roads.Add(GenetareNextRoad(Vector3.zero, Vector3.zero, Quaternion.identity, QRF, 0));
        Refresh();
    }

    void Update()
    {
        //refreshes if player reached proper distance
        playerpos = transform.InverseTransformPoint(mainscript.M.player.transform.position);
        // Flat distance to the selected node; y is dropped by projecting onto the ground plane.
        currentRDist = Vector3.ProjectOnPlane(playerpos - roads[selectedRoad].pos, Vector3.up).magnitude; //projectonplanes values are the same on y as player
        // Refreshes when the distance has changed by controlDist, either closer or farther.
        if ((lastRDist - currentRDist) * (lastRDist - currentRDist) >= controlDist) { lastRDist = currentRDist; Refresh(); }

        //spawns the next node in the tolist
        if (ToSpawn.Count > 0)
        {
            // One road piece is instantiated per frame, as a child of this object.
            ToSpawn[0].placed = Instantiate(ToSpawn[0].prefab, transform.TransformPoint(ToSpawn[0].pos), ToSpawn[0].rot, transform);
            ToSpawn.RemoveAt(0);
        }
    }

    public void Refresh()
    {
        //generating next nodes on player distance, the recursive calculation is limited with made
        if (Vector3.SqrMagnitude(roads[currentRoad].pos - playerpos) <= Vector3.SqrMagnitude(roads[roads.Count - 1].pos - playerpos))
        {
            made += makeCount;
            currentRoad = roads.Count;
            // The loop is driven by count, which GenetareNextRoad increments, and made, so exactly
            // makeCount nodes are added.
            for (int i = count; i < made; i++)
            {
                roads.Add(GenetareNextRoad(roads[roads.Count - 1]));
            }
        }
        //iteration to select the node closest to player (selected node)
        float nearestSqrDist = float.MaxValue;
        for (int i = 0; i < roads.Count; i++)
        {
            float sqrDist = (roads[i].pos - playerpos).sqrMagnitude;
            if (sqrDist < nearestSqrDist) { nearestSqrDist = sqrDist; selectedRoad = i; }
        }
        //making sure that spawmining is limited between selected nodes around and the nodes that are too far away can be deleted around this limit (around that node generated road will not be deleted)
        for (int i = 0; i < roads.Count; i++)
        {
            if ((i) > (selectedRoad - halfMakeCount) && (i) < (selectedRoad + halfMakeCount))
            {
                if (roads[i].placed == null && !ToSpawn.Contains(roads[i])) //next node spawned or not
                {
                    ToSpawn.Add(roads[i]);
                }
            }
            else
            {
                if (roads[i].placed != null) //circumvent error
                {
                    Destroy(roads[i].placed);
                    roads[i].placed = null;
                }
            }
        }
    }

    //selects the next prefab based on the seed and the node number using perlin noise
    public GameObject NumToRoad(int pNum)
    {
        float s1 = nm.FSeed;
        // The multipliers move each noise channel to a different part of the Perlin field, so the
        // three channels do not match.
        float s2 = nm.FSeed * 0.5413f; //unrealtely chaotic multiplier, previous random calculation yeilded the same result around the very same seed
        float s3 = nm.FSeed * 2.9867f;
        float noiseX = pNum;
        float noiseY = pNum * 0.5f;
        float perlinscale = 0.98f;
        float p0 = Mathf.PerlinNoise(s1 + noiseX * perlinscale, s1 + noiseY * perlinscale);
        float p1 = Mathf.PerlinNoise(s2 + noiseX * perlinscale, s2 + noiseY * perlinscale);
        float p2 = Mathf.PerlinNoise(s3 + noiseX * perlinscale, s3 + noiseY * perlinscale);

        // The same seed and node number always give the same piece, so the road is repeatable.
        if (p0 < chForward) { return RF; }
        if (p1 < chTurn) { if (p2 < 0.5f) { return RL; } else { return RR; } }
        if (p2 < 0.5f) { return RU; } else { return RD; }       
    }

    //same as upper
    public croad GenetareNextRoad(croad c)
    {
        return GenetareNextRoad(c.pos, c.nextPos, c.rot, c.nextRot, c.num);
    }

    //it adds the generated prefab with the values set for the next node to the list
    public croad GenetareNextRoad(Vector3 pPos, Vector3 pNextPos, Quaternion pRot, Quaternion pNextRot, int pNum)
    {
        GameObject pre = NumToRoad(pNum++);
        // The rotation builds up step by step: this node's rotation is the previous turn applied
        // to the previous rotation.
        Quaternion newRot = pNextRot * pRot;
        Quaternion nR = Quaternion.identity;
        Vector3 nP = pNextPos;
        Vector3 tnP = nP;
        // The next position is this node's end point plus the piece's offset turned by the
        // built-up rotation.
        if (pre == RF) { tnP += newRot * VRF; nR = QRF; dbEgyenes++; }
        else if (pre == RR) { tnP += newRot * VRR; nR = QRR; dbJobb++; }
        else if (pre == RL) { tnP += newRot * VRL; nR = QRL; dbBal++; }
        else if (pre == RU) { tnP += newRot * VRU; nR = QRU; dbFel++; }
        else if (pre == RD) { tnP += newRot * VRD; nR = QRD; dbLe++; }
        count++;
        // The stored num is pNum+1, so the next node asks NumToRoad for the following number.
        return new croad(pre, nP, tnP, newRot, nR, pNum);
    }

    [System.Serializable]
    public class croad
    {
        public GameObject prefab;
        public Vector3 pos;
        public Vector3 nextPos; //next position that needs to overriden when creating the next prefab
        public Quaternion rot;
        public Quaternion nextRot; //next rotation too
        public int num;
        public GameObject placed;

        public croad(GameObject pPrefab, Vector3 pPos, Vector3 pNextPos, Quaternion pRot, Quaternion pNextRot, int pNum)
        {
            prefab = pPrefab;
            pos = pPos;
            nextPos = pNextPos;
            rot = pRot;
            nextRot = pNextRot;
            num = pNum;
        }
    }
    public List<croad> roads = new List<croad>();
    public List<croad> ToSpawn = new List<croad>();
}
