/*
 * Builds an endless world around the player: ground tiles, a 3x3 ring of far terrain, a chain of
 * road segments with buildings beside them, and scattered props. FStart seeds the random sources,
 * lays the first road and far tiles, turns the chance lists into running totals, and starts two
 * background threads. One thread builds tile meshes, far meshes and hole-cut remeshes; the other
 * extends the road chain and picks prop spots. Update, on the main thread, takes results off the
 * shared lists one item per frame, turns them into GameObjects and feeds new tile centres into
 * ToGenCoords. Queued positions are in this object's local space.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class newGenScript : MonoBehaviour 
{
	/// <summary>
	/// RefReshDist sets its tiling so the texture repeats 30 times per 100 units of tile size.
	/// </summary>
	public Material terrainMaterial;
	public buildingscript startbuilding;
	/// <summary>
	/// Local-space copies of startbuilding's helper points. They go into the helper list of every
	/// near tile, so the ground is flattened around that building too.
	/// </summary>
	public List<Vector3> startHelpObjs;
	/// <summary>
	/// True once far meshes have been applied. When the far-terrain setting is turned off, their
	/// meshes are destroyed once and the flag is cleared.
	/// </summary>
	bool farTerrainLast;
	public Transform startSpawnItems; 
	public GameObject Car01Start,Car02Start,Car03Start; 
	/// <summary>
	/// "desert" or "grass" swaps the tile and far prefabs in FStart; any other value leaves the
	/// prefabs as assigned.
	/// </summary>
	public string defBiome;
	#region Generation
	//Holes
	[System.Serializable]
	public class holeCoord
	{
		public Vector3 pos;
		public Vector3[] v;
		public holeCoord(Vector3 pPos,Vector3[] pV)
		{
			pos=pPos;
			v=pV;
		}
	}
	public List<holeCoord> holeCoords;
	/// <summary>
	/// Entries listed here are removed from holeCoords by the far-terrain thread.
	/// </summary>
	public List<holeCoord> RholeCoords;
	/// <summary>
	/// The sum of all building chances, before FStart turns each chance into a running upper bound.
	/// </summary>
	int maxNearRoadBuilding;
	[System.Serializable]
	public class nearRoadBuildingType
	{
		public GameObject g;
		public int chance;
		public float mind,maxd;
		public string s;
        public List<Vector3> helpPos;
    }
    /// <summary>
    /// Copies each prefab helper's world position, lowered by NRHeight. Randomize sets flattened
    /// ground to helper height plus NRHeight, so the ground ends up level with the helper itself.
    /// Each call appends, so a second call would double the entries.
    /// </summary>
    public void BuildingTypeHelperVectors()
    {
        foreach(nearRoadBuildingType b in NearRoadBuildingTypes)
        {
            foreach(Transform t in b.g.GetComponent<buildingscript>().helpPos)
            {
                b.helpPos.Add(t.position+Vector3.down*NRHeight);
            }
        }
    }
	//Build
	[System.Serializable]
	public class nearRoadBuilding
	{
		public int id;
		public nearRoadBuildingType t;
		public bool spawnedRandomStuff;
		public nearRoadBuilding(nearRoadBuildingType pT)
		{
			t=pT;
		}
		public nearRoadBuilding(nearRoadBuildingType pT,int pId)
		{
			t=pT;
			id=pId;
		}
	}
	public List<nearRoadBuildingType> NearRoadBuildingTypes;
	public List<nearRoadBuilding> nearRoadBuildings;
	
	/// <summary>
	/// Holds shared settings and flags (refreshholes, destroyEnabled, stuffGenerateEnabled) and
	/// receives counters and a log of building picks.
	/// </summary>
	public newgenhelperscript nwgh;
	/// <summary>
	/// Set to terrainResolution squared; each vertex's roll is drawn from 0 to maxRnd-1 and
	/// compared with chance. With resolution 10 and chance 5, about 5% of vertices try to place a
	/// prop.
	/// </summary>
	public int maxRnd;
	public int chance;

    [System.Serializable]
    public class spawnAble
    {
        public GameObject prefab;
        public int chance;
        public int maxChance2;
        public int chance2;
        public float distFromRoad;
        public bool luk;
    }
    public List<spawnAble> spawnAbles;
    int maxStuff;
    [System.Serializable]
    public class calcspawnstuff
    {
        public spawnAble s;
        public Vector3 p;
        public Quaternion r;
        public Transform t;
        public calcspawnstuff(spawnAble pS,Vector3 pP,Quaternion pR,Transform pT)
        {
            s=pS; p=pP; r=pR; t=pT;
        }
    }
    public List<calcspawnstuff> spawnStuffCache;
    [System.Serializable]
    public class spawnstuff
    {
        public Vector3 p;
        public Vector3[] v;
        public Transform t;
        public spawnstuff(Vector3 pP,Vector3[] pV,Transform pT)
        {
            p=pP;v=pV;t=pT;
        }
    }
    public List<spawnstuff> ToGenerateStuff;
    //Calculs
    [System.Serializable]
    public class mesh2
    {
        public Vector3 p;
        public Vector3[] v;
        public Vector2[] u;
        public Vector3[] normals;
        public int[] t;
        public mesh2()
        {

        }
        public mesh2(Vector3 pp,Vector3[] pv,Vector2[] pu,Vector3[] pN,int[] pt)
        {
            p=pp;
            v=pv;
            u=pu;
            t=pt;
            normals=pN;
        }
        /// <summary>
        /// Sets every normal to straight up instead of deriving normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
            normals=new Vector3[v.Length];
            for(int i=0;i<normals.Length;i++)
            {
                normals[i]=Vector3.up;
            }
        }
    }
    /// <summary>
    /// Placed-tile meshes waiting to have holes cut on the far-terrain thread.
    /// </summary>
    public List<mesh2> toDig = new List<mesh2>();
    /// <summary>
    /// Hole-cut results that Update writes back into the matching placed tile.
    /// </summary>
    public List<mesh2> readyTerrain = new List<mesh2>();
    /// <summary>
    /// Newly generated tiles that Update places, nearest to the player first.
    /// </summary>
    public List<mesh2> TerrainCache = new List<mesh2>();
    bool generateFarTerrain;
    public float farTerrainDepth,farTerrainHeight;
    public float farTerrainDistance;
    public float farTerrainDepthDistance;
    public float farTerrainRefreshTime;
    public float farTerrainRefreshed;
    public int farRes;
    public float farVertexDist;
    public float farRRes;
    public float farHalfSize;
    /// <summary>
    /// Fixed centres of the 3x3 far grid around the origin, one farSize apart.
    /// </summary>
    Vector3[] FarTerrainPos;
    Transform[] FarTerrainTransform;
    public mesh2[] FarTerrainCache;
    float farSize;
    public Transform TerrainParent,FarTerrainParent;
    public float destroyDist;
    /// <summary>
    /// The square of destroyDist, so props can be compared against squared distances without a
    /// square root.
    /// </summary>
    float sqrDestroyDist;
    /// <summary>
    /// How far the snapped player position must move before the tile queue is rebuilt.
    /// </summary>
    public float ctrlDist;
    public GameObject desertTerrainPrefab,desertFarTerrainPrefab,grassTerrainPrefab,grassFarTerrainPrefab,genTerrainPrefab,farTerrainPrefab;

    public int iSeed;

    public float cDist;
    /// <summary>
    /// playerPos is the player in local space, and playerPosH is the same with y set to zero.
    /// prevPlayerPos is the snap at the last queue rebuild.
    /// </summary>
    public Vector3 prevPlayerPos,playerPos,playerPosH;


    public Transform roadStart;
    public float fs;

    public int genDist;
    public int genRes;
    public float genSize;
    /// <summary>
    /// ToGenCoords is the queue of tile centres read by the generation thread.
    /// </summary>
    public List<Vector3> GenCoords,ToGenCoords;
    int genDist2;
    float genVertDist;
    float genRres;
    float genHalfSize;
    Vector3 genOffset;
    float genSizeSqr;
    /// <summary>
    /// Transforms of the tiles in the scene. Tiles are matched to coordinates by their local
    /// position.
    /// </summary>
    public List<Transform> PlacedGenTerrains;

    

    /// <summary>
    /// firstRoad turns true in Update once no road is waiting to be placed; the generation thread
    /// does no tile work before that.
    /// </summary>
    public bool firstRoad,firstTerrain;

    Thread TH3;
    Thread TH4;

    //STUFF
    public System.Random rndStuff;
    /// <summary>
    /// Seeded with iSeed/2, so building picks draw from a different stream than road shapes.
    /// </summary>
    public System.Random rndNearBuilding;
    /// <summary>
    /// The number of road segments the chain grows to.
    /// </summary>
    public int roadDist;
    public int roadCount;
    public int RFC,RLC,RRC,RUC,RDC;
    /// <summary>
    /// Roads closer than this to the player are instantiated, and placed roads farther away are
    /// removed.
    /// </summary>
    public float roadDrawDist;

    /// <summary>
    /// Thresholds compared against rolls in 0 to 0.999 in GenerateOneRoad.
    /// </summary>
    public float straightChance;
    public float turnElevationChance;
    public float PRSx,PRSy;
    /// <summary>
    /// Within NRDist of the nearest helper point, ground sits at helper height plus NRHeight.
    /// Between NRDist and NRFarDist it eases back to the noise height.
    /// </summary>
    public float NRDist;
    public float NRFarDist;
    public float NRHeight;
    [System.Serializable]
    public class customTransform
    {
        public Vector3 pos;
        public Vector3 rot;
        public customTransform(Vector3 p,Vector3 r)
        {
            pos=p;rot=r;
        }
    }
    [System.Serializable]
    public class RoadType
    {
        public GameObject prefab;
        public customTransform next;
        public List<Vector3> helpPos;
    }
    [System.Serializable]
    public class road
    {
        public GameObject g;
        public bool placed;
        public RoadType t;
        public customTransform ct;
        public List<nearRoadBuilding> buildings;
        public List<Vector3> helpPos;
        public float r1;
        public float r2;
        public float r3;
        public road(RoadType pT,customTransform pCT)
        {
            t=pT; ct=pCT;
            placed=false;
        }
    }
    /// <summary>
    /// Needs at least five entries. Index 2 is used for the first road and the straight pick, 1 and
    /// 3 for the two turn directions, and 0 and 4 for the remaining even split.
    /// </summary>
    public List<RoadType> RoadTypes;
    public List<road> roads;
    public List<road> nearRoads;
    public List<road> ToRemoveRoad;
    /// <summary>
    /// The tail of the chain; each new segment is posed from it.
    /// </summary>
    public road lastRoad;
    public System.Random rndRoad;
    /// <summary>
    /// Limits for currentTurn, which counts net turns in one direction.
    /// </summary>
    public int maxLeft,maxRight;
    public int currentTurn;

    /// <summary>
    /// CGenCoords holds tile offsets sorted nearest first. CGenCoords2 holds absolute centres,
    /// drained in Update.
    /// </summary>
    public List<Vector3> CGenCoords;
    public float lastTerrainSize;
    public float lastTerrainResolution;
    public float lastDrawDist;
    public List<Vector3> CGenCoords2;
    public List<Vector3> CFarCoords2;
    Vector3 snap;
    int prevHolesCount;
    int cutholesdb;
    int addeddb;
    #endregion

    /// <summary>
    /// Refills the offset grid around zero and sorts it so nearer tiles are queued before farther
    /// ones.
    /// </summary>
    public void CalcGenCoords()
    {
        CGenCoords.Clear();
        for (int y = 0; y <= genDist2; y++)
        {
            for (int x = 0; x <= genDist2; x++)
            {
                // With genDist=3 and genSize=100, genDist2=6 and genOffset=(300,0,300), so the
                // offsets run from -300 to +300 on each axis. That grid is 7x7=49 tiles, centred
                // on zero.
                Vector3 v = new Vector3(x * genSize, 0, y * genSize) - genOffset;
                CGenCoords.Add(v);
            }
        }

        // Bubble sort by squared distance from the origin. The strict comparison never swaps equal
        // distances, so ties keep their grid order and the result is the same on every call.
        for (int i = 0; i < CGenCoords.Count - 1; i++)
        {
            for (int j = 1; j < CGenCoords.Count - i; j++)
            {
                if ((CGenCoords[j] - Vector3.zero).sqrMagnitude < (CGenCoords[j - 1] - Vector3.zero).sqrMagnitude)
                {
                    Vector3 temp = CGenCoords[j];
                    CGenCoords[j] = CGenCoords[j - 1];
                    CGenCoords[j - 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Runs CoreRoadUpdate in an endless loop with no pause, so it never returns.
    /// </summary>
    public void CoreRoad()
    {
        while (true)
        {
            CoreRoadUpdate();
        }
    }
    /// <summary>
    /// Stores the world positions of each road prefab's helpers. Unlike building helpers they are
    /// not lowered, so the ground settles NRHeight above them. Each call appends.
    /// </summary>
    public void RoadTypeHelperVectors()
    {
        foreach(RoadType r in RoadTypes)
        {
            foreach(Transform t in r.prefab.GetComponent<roadscript>().helperObjs)
            {
                r.helpPos.Add(t.position);
            }
        }
    }
    /// <summary>
    /// Recomputes only what changed since the last call, compared with the stored last values. On
    /// the first call those are zero, so everything is set.
    /// </summary>
    public void RefReshDist(float drawDistance, int terrainResolution, float terrainSize)
    {
        bool sameTiles = lastTerrainSize==terrainSize && terrainResolution == lastTerrainResolution;
        if (!sameTiles)
        {
            genSize = terrainSize;
            // Scales the vertex count so density per 100 units stays at terrainResolution:
            // resolution 20 and size 300 give 60 vertices per side.
            genRes = (int)(terrainResolution * (terrainSize / 100.0f));
			maxRnd=terrainResolution*terrainResolution;
            nwgh.size=genSize;
            nwgh.res=genRes;
            nwgh.maxRnd=maxRnd;
            terrainMaterial.mainTextureScale = Vector2.one * (genSize/100.0f) * 30.0f;
            terrainMaterial.SetTextureScale("_DetailAlbedoMap", terrainMaterial.mainTextureScale);
        }
        if (!sameTiles || lastDrawDist != drawDistance)
        {
            // Maps draw distance 200 to 3000 onto 50 to 500, clamped at both ends; 1600 gives 275.
            ctrlDist = Mathf.Lerp(50.0f, 500.0f, Mathf.InverseLerp(200.0f, 3000.0f, drawDistance));
            roadDrawDist = drawDistance * 2.0f;
            // The number of tiles from the centre to the edge. It is never below 1, so the grid is
            // always at least 3x3.
            genDist = (int)(Mathf.Clamp((drawDistance / genSize), 1, 3000));
            destroyDist = drawDistance+genSize;
            sqrDestroyDist=destroyDist*destroyDist;
            // Twice the draw distance, kept between 1000 and 6000.
            farTerrainDepthDistance=Mathf.Clamp(drawDistance*2,1000,6000);
            genDist2 = genDist * 2;
            genOffset = new Vector3(genDist * genSize, 0, genDist * genSize);
            genSizeSqr = genSize * genSize;
            CalcGenCoords();
            farTerrainRefreshed=Time.time;
            generateFarTerrain=true;
            // A point far above everything, so the next Update sees a large move and rebuilds the
            // tile queue.
            prevPlayerPos = Vector3.up * genSizeSqr * 10;
            
        }
        if (!sameTiles)
        {
            // Spacing between vertices: size 100 with 20 vertices per side gives 100/19, about
            // 5.26. UVs step by 1/genRes, so the last vertex sits at 19/20.
            genVertDist = genSize / (genRes - 1);
            genRres = 1.0f / genRes;
            genHalfSize = genSize * 0.5f;
        }

        lastDrawDist = drawDistance;
        lastTerrainSize = terrainSize;
        lastTerrainResolution = terrainResolution;

    }

    [System.Serializable]
    public class Noise
    {
        public float NHeight;
        public float NXScale;
        public float NYScale;
    }
    [System.Serializable]
    public class Biome
    { 
        public float BMinHeight;
        public float BXScale;
        public float BYScale;
        public List<Noise> Noises;
    }
    /// <summary>
    /// MHeight scales the summed height; MXScale and MYScale multiply every layer's frequency.
    /// </summary>
    public float MHeight;
    public float MXScale;
    public float MYScale;
    public List<Biome> Biomes;
    

    /// <summary>
    /// farSize is two thirds of farTerrainDistance, so the 3x3 grid is twice farTerrainDistance
    /// wide. For 6000, each tile is 4000 and the grid 12000. Only objects are created here; meshes
    /// come from the far-terrain thread.
    /// </summary>
    public void PlaceFarTerrains()
    {
        FarTerrainPos = new Vector3[9];
        FarTerrainTransform = new Transform[9];
        FarTerrainCache = new mesh2[9];
        farSize = farTerrainDistance / 3f * 2;
        farVertexDist=farSize/(farRes-1);
        farRRes=1/(float)farRes;
        farHalfSize=farSize*.5f;
        FarTerrainPos[0] = new Vector3(-farSize, 0, farSize);
        FarTerrainPos[1] = new Vector3(0, 0, farSize);
        FarTerrainPos[2] = new Vector3(farSize, 0, farSize);
        FarTerrainPos[3] = new Vector3(-farSize, 0, 0);
        FarTerrainPos[4] = new Vector3(0, 0, 0);
        FarTerrainPos[5] = new Vector3(farSize, 0, 0);
        FarTerrainPos[6] = new Vector3(-farSize, 0, -farSize);
        FarTerrainPos[7] = new Vector3(0, 0, -farSize);
        FarTerrainPos[8] = new Vector3(farSize, 0, -farSize);
        for (int i = 0; i < 9; i++)
            FarTerrainTransform[i] = Instantiate(farTerrainPrefab, FarTerrainPos[i], Quaternion.identity, FarTerrainParent).transform;
        generateFarTerrain=true;
    }
	/// <summary>
	/// kivagottlukak counts calls to the Lukvagas core; outside counts holes too far from the tile
	/// to be cut.
	/// </summary>
	int kivagottlukak;
	int outside;
    /// <summary>
    /// The road distance at which the next building may be placed. It is compared with
    /// (roads.Count+1)*100 and grows by each building's spacing.
    /// </summary>
    public float nextNearDist;
	/// <summary>
	/// Its s is compared on every pick, so it must hold a value before the first building.
	/// </summary>
	public nearRoadBuildingType lastNearBuilding;
	public int buildingId;

	#region SwitchBiome

	/// <summary>
	/// Only swaps prefabs, so it affects tiles and far objects created after the call; FStart runs
	/// it before placing either.
	/// </summary>
	public void SwitchToGrass()
	{
		#region GrassTrees
		genTerrainPrefab=grassTerrainPrefab;
		farTerrainPrefab=grassFarTerrainPrefab;
		#endregion
	}
	public void SwitchToDesert()
	{
		#region DesertTrees
		genTerrainPrefab=desertTerrainPrefab;
		farTerrainPrefab=desertFarTerrainPrefab;
		#endregion
	}

	#endregion
    /// <summary>
    /// Both threads loop forever and have to be aborted. Each abort is in its own try, so a failure
    /// on one still lets the other run.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            TH3.Abort();
        }
        catch { Debug.Log ("CLOG mag abort hiba: generation", gameObject); }
        try
        {
            TH4.Abort();
        }
        catch { Debug.Log ("CLOG mag abort hiba: randomstuff,road", gameObject); }
    }

	/// <summary>
	/// The order matters. Sizes come first, then helper vectors, the first road and far objects.
	/// Chances become running totals before the threads start, since the threads read them. Update
	/// is enabled last. Chances 5, 3 and 2 become 5, 8 and 10 with a maximum of 10, so a roll of 6
	/// picks the second.
	/// </summary>
	public void FStart(float drawDistance, int terrainResolution, float terrainSize)
	{

		iSeed=mainscript.M.seed;
		// On a new game only, the start items and one car are enabled. Car 2 goes through makeRHD
		// first, and any unknown value falls back to car 1.
		if(!mainscript.M.load)
		{
			startSpawnItems.gameObject.SetActive(true);
			switch(mainscript.M.StartCar)
			{
				case 1:
					Car01Start.SetActive(true);
					break;
				case 2:
					mainscript.makeRHD(Car02Start.GetComponentInChildren<carscript>().gameObject);
					Car02Start.SetActive(true);
					break;
				case 3:
					Car03Start.SetActive(true);
					break;
				default:
					Car01Start.SetActive(true);
					break;
			}
		}
		// A non-empty biome from mainscript replaces the inspector default.
		if(mainscript.M.biome.Length>0)
		{
			defBiome=mainscript.M.biome;
		}
		if(defBiome=="desert")
		{
			SwitchToDesert();
		}
		else if(defBiome=="grass")
		{
			SwitchToGrass();
		}
		RefReshDist(drawDistance, terrainResolution, terrainSize);
		rndNearBuilding = new System.Random( (iSeed / 2));
        RoadTypeHelperVectors();
        BuildingTypeHelperVectors();
        GenerateFirstRoad();
		rndRoad = new System.Random(iSeed);
        PlaceFarTerrains();
        maxStuff = 0;
        foreach (spawnAble s in spawnAbles)
        {
            maxStuff += s.chance;
        }
        int spawnRunningTotal = 0;
        foreach (spawnAble s in spawnAbles)
        {
            s.chance += spawnRunningTotal;
            spawnRunningTotal = s.chance;
        }
        maxNearRoadBuilding = 0;
        foreach(nearRoadBuildingType n in NearRoadBuildingTypes)
        {
            maxNearRoadBuilding += n.chance;
        }
        int buildingRunningTotal=0;
        foreach(nearRoadBuildingType n in NearRoadBuildingTypes)
        {
			n.chance += buildingRunningTotal;
			buildingRunningTotal=n.chance;
        }
		startHelpObjs=new List<Vector3>();
		foreach(Transform t in startbuilding.helpPos)
		{
			// Converted to local space, because heights are sampled in local coordinates.
			startHelpObjs.Add(transform.InverseTransformPoint(t.position));
		}
        TH3 = new Thread(CoreGeneration);
        TH4 = new Thread(CoreStuffGeneration);
        TH3.Start();
        TH4.Start();
        enabled = true;
    }

    /// <summary>
    /// Each queue hands over at most one item per frame, spreading the cost of instantiation across
    /// frames.
    /// </summary>
    public void Update()
    {
        // Queues every placed tile for hole cutting again. Mesh arrays are copied out here,
        // because the worker thread cannot touch Unity meshes.
        if (nwgh.refreshholes)
        {
            nwgh.refreshholes = false;
            foreach(Transform t in PlacedGenTerrains)
            {
                Mesh m = t.GetComponent<MeshFilter>().mesh;
                lock (toDig) toDig.Add(new mesh2(transform.InverseTransformPoint(t.position), m.vertices, m.uv, m.normals, m.triangles));
            }
        }

        nwgh.StuffCacheCount = spawnStuffCache.Count;
        nwgh.ToGenStuffCount = ToGenerateStuff.Count;

        playerPos = transform.InverseTransformPoint(mainscript.M.player.transform.position);
        playerPosH = new Vector3(playerPos.x, 0, playerPos.z);

        // Rounds the player to the nearest tile centre: with genSize 100, x=149 snaps to 100 and
        // x=151 to 200. While saved roads are still loading, snap is held at a fixed point high
        // above the origin.
        if (mainscript.M.loadedRoads||!mainscript.M.load)
            snap = new Vector3(Mathf.RoundToInt(playerPos.x / genSize) * genSize, 0, Mathf.RoundToInt(playerPos.z / genSize) * genSize);
        else snap=new Vector3(0,100000,0);
        if (mainscript.M.Settings.BFarTerrain)
        {
            // Sets the flag again every farTerrainRefreshTime. The worker clears it only after all
            // nine meshes are ready, and only then does the block below copy them.
            if (Time.time - farTerrainRefreshed > farTerrainRefreshTime)
            {
                farTerrainRefreshed=Time.time;
                generateFarTerrain=true;
            }
            if (!generateFarTerrain)
            {
                for (int i = 0; i < 9; i++)
                    if (FarTerrainCache[i] != null)
                    {
                        MeshFilter m = FarTerrainTransform[i].GetComponent<MeshFilter>();
                        Mesh mesh = new Mesh();
                        mesh.vertices = FarTerrainCache[i].v;
                        mesh.uv = FarTerrainCache[i].u;
                        mesh.triangles = FarTerrainCache[i].t;
                        mesh.RecalculateNormals();
                        // The old mesh is destroyed before replacing it, so each refresh does not
                        // leave a mesh behind.
                        DestroyImmediate(m.sharedMesh, true);
                        m.mesh = mesh;
                        FarTerrainCache[i] = null;
                    }
                farTerrainLast=true;
            }
        }else
        {
            if(farTerrainLast)
            {
                for (int i = 0; i < 9; i++)
                {
                    DestroyImmediate(FarTerrainTransform[i].GetComponent<MeshFilter>().sharedMesh, true);
                }
                farTerrainLast=false;
            }
        }
        // Places the first waiting road at its local pose, with its buildings as children at the
        // same pose.
        if (nearRoads.Count > 0)
        {
            if (nearRoads[0] != null)
            {
                Vector3 pos = transform.TransformPoint(nearRoads[0].ct.pos);
                Quaternion rot = Quaternion.Euler(nearRoads[0].ct.rot);
                nearRoads[0].g = Instantiate(nearRoads[0].t.prefab, pos, rot);
                if(nearRoads[0].buildings!=null)
                {
                    foreach (nearRoadBuilding b in nearRoads[0].buildings)
                    {
                        GameObject bg=Instantiate(b.t.g, pos, rot, nearRoads[0].g.transform);
						if(!b.spawnedRandomStuff)
						{
							b.spawnedRandomStuff=true;
							bg.GetComponent<buildingscript>().SpawnStuff(b.id);	
						}
						// RefreshFromMemory runs on every placement, unlike SpawnStuff above.
						bg.GetComponent<buildingscript>().RefreshFromMemory(b.id);
                    }
                }
                lock (nearRoads)
                {
                    nearRoads[0].placed=true;
                    nearRoads.RemoveAt(0);
                }
            }
        }
        else
        {
			// Set once the road queue is empty, which lets tile generation begin.
			firstRoad = true;
        }
        if (ToRemoveRoad.Count > 0)
        {
            if (ToRemoveRoad[0] != null)
            {
                Destroy(ToRemoveRoad[0].g);
                lock (ToRemoveRoad)
                {
                    // Clearing placed lets CoreRoadUpdate queue this road again when the player
                    // comes back.
                    ToRemoveRoad[0].placed=false;
                    ToRemoveRoad.RemoveAt(0);
                }
            }
        }
        // Rebuilds the tile queue around the new snap once it has moved more than ctrlDist,
        // starting with the snapped tile itself and then the offsets, nearest first.
        if ((snap - prevPlayerPos).magnitude > ctrlDist)
        {
            prevPlayerPos = snap;
            lock (ToGenCoords) ToGenCoords.Clear();
            CGenCoords2.Clear();
            CGenCoords2.Add(snap);
            foreach (Vector3 v in CGenCoords)
            {
                CGenCoords2.Add(snap + v);
            }
        }

        // Drops already-placed coordinates from the front until it finds one that is missing. It
        // queues that one and stops, so at most one new coordinate is added per frame.
        for (int j = 0, i = CGenCoords2.Count; j < i; j++)
        {
            Vector3 v = CGenCoords2[0];
            CGenCoords2.RemoveAt(0);
            if (!ContainsVector(v, PlacedGenTerrains))
            {
                lock (ToGenCoords) ToGenCoords.Add(v);
                break;
            }
        }
        UpdPlaceTerrains();
        UpdSpawnStuff();
        if (nwgh.destroyEnabled)
        {
            UpdDestroyTerrains();
        }

        // Writes the first hole-cut result into the placed tile at the same position. If that tile
        // has been destroyed meanwhile, the result is discarded.
        if (readyTerrain.Count > 0)
        {
            Mesh mesh = null;
            MeshCollider mc = null;
            for (int i = 0; i < PlacedGenTerrains.Count; i++)
            {
                if (transform.InverseTransformPoint(PlacedGenTerrains[i].position) == readyTerrain[0].p)
                {
                    mesh = PlacedGenTerrains[i].GetComponent<MeshFilter>().mesh;
                    mc = PlacedGenTerrains[i].GetComponent<MeshCollider>();
                    break;
                }
            }
            if (mesh != null)
            {
                cutholesdb++;
                mesh.vertices = readyTerrain[0].v;
                mesh.triangles = readyTerrain[0].t;
                mesh.uv = readyTerrain[0].u;
                mc.sharedMesh = mesh;
            }
            lock (readyTerrain) readyTerrain.RemoveAt(0);
        }
    }
    /// <summary>
    /// Discards cached props beyond sqrDestroyDist, measured horizontally from the player, then
    /// instantiates the nearest remaining one. An entry whose tile has been destroyed (t is null)
    /// is removed without spawning.
    /// </summary>
    public void UpdSpawnStuff()
    {
        int nearest = -1;
        int count = spawnStuffCache.Count;
        float nearestSqrDist = float.MaxValue;
        lock (spawnStuffCache)
        for (int i = 0; i < count; i++)
        {
            if (spawnStuffCache[i]!=null)
            {
                float sqrDist = (playerPosH - new Vector3(spawnStuffCache[i].p.x, 0, spawnStuffCache[i].p.z)).sqrMagnitude;
                if (sqrDist > sqrDestroyDist)
                {
                    spawnStuffCache.RemoveAt(i);
                    i--;
                    count--;
                }
                else
                {
                    if (sqrDist < nearestSqrDist)
                    {
                        nearestSqrDist = sqrDist;
                        nearest = i;
                    }
                }
            }
        }
        if (nearest != -1)
        {
            if(spawnStuffCache[nearest].t!=null)
            {
                GameObject go=Instantiate(spawnStuffCache[nearest].s.prefab, transform.TransformPoint(spawnStuffCache[nearest].p), spawnStuffCache[nearest].r, spawnStuffCache[nearest].t);
                // The value passed is the sum of the rotation's components, which comes from the
                // per-tile seed, so it is the same whenever that prop is regenerated.
                if(go.GetComponent<randomRock>()!=null)
                    go.GetComponent<randomRock>().FStart(spawnStuffCache[nearest].r.x+spawnStuffCache[nearest].r.y+spawnStuffCache[nearest].r.z+spawnStuffCache[nearest].r.w);
                try
                {
                    if(go.GetComponentInChildren<ladderscript>()!=null||go.GetComponentInChildren<usablescript>()!=null||go.GetComponentInChildren<tankcapscript>()!=null)
                        foreach(MeshRenderer mr in go.GetComponentsInChildren<MeshRenderer>())
                        {
                            // Renderers with a bounds diagonal over 5 units always get a random
                            // item. Others get one when Range(0,4), which gives 0 to 3, returns 2,
                            // which is 1 time in 4.
                            if(mr.bounds.size.sqrMagnitude>25||UnityEngine.Random.Range(0,4)==2)
                            {
                                mainscript.M.PostSpawn(Instantiate(itemdatabase.d.items[UnityEngine.Random.Range(0,itemdatabase.d.items.Length)],mr.bounds.center,Quaternion.Euler(UnityEngine.Random.Range(0f,360f),UnityEngine.Random.Range(0f,360f),UnityEngine.Random.Range(0f,360f))));
                            }
                        }
                }catch{Debug.Log("distant building loot failed");}
            }
            lock (spawnStuffCache) spawnStuffCache.RemoveAt(nearest);
        }
    }
    /// <summary>
    /// Places the cached tile nearest the player. If a tile is already at that position, the
    /// duplicate is dropped. When prop generation is on, the new tile's vertices are queued for it.
    /// </summary>
    public void UpdPlaceTerrains()
    {
        int count = TerrainCache.Count;
        float nearestSqrDist = float.MaxValue;
        int nearest = -1;
        lock (TerrainCache)
        for (int i = 0; i < count; i++)
        {
            float sqrDist = (playerPosH - TerrainCache[i].p).sqrMagnitude;
            if (sqrDist < nearestSqrDist)
            {
                nearestSqrDist = sqrDist;
                nearest = i;
            }
        }
        if (nearest != -1)
        {
            if (!ContainsVector(TerrainCache[nearest].p, PlacedGenTerrains))
            {
                GameObject go = Instantiate(genTerrainPrefab, transform.TransformPoint(TerrainCache[nearest].p), Quaternion.identity);

                Mesh m = new Mesh();
                m.vertices = TerrainCache[nearest].v;
                m.uv = TerrainCache[nearest].u;
                m.triangles = TerrainCache[nearest].t;
                m.RecalculateNormals();
                if(nwgh.stuffGenerateEnabled)
                {
                    lock (ToGenerateStuff) ToGenerateStuff.Add(new spawnstuff(TerrainCache[nearest].p,m.vertices,go.transform));
                }
                go.GetComponent<MeshFilter>().mesh = m;
                if(go.GetComponent<MeshCollider>()!=null)
                {
                    go.GetComponent<MeshCollider>().sharedMesh=m;
                }
                PlacedGenTerrains.Add(go.transform);
            }
            firstTerrain = true;
            lock (TerrainCache) TerrainCache.RemoveAt(nearest);
        }
    }
    /// <summary>
    /// Destroys at most one tile per frame: setting the index to Count ends the loop after the
    /// first removal. Distance is measured in world space from the snapped centre.
    /// </summary>
    public void UpdDestroyTerrains()
    {
        for (int i2 = 0; i2 < PlacedGenTerrains.Count; i2++)
        {
            if ((PlacedGenTerrains[i2].position - transform.TransformPoint(snap)).magnitude > destroyDist)
            {
                Destroy(PlacedGenTerrains[i2].gameObject);
                PlacedGenTerrains.RemoveAt(i2);
                i2 = PlacedGenTerrains.Count;
            }
        }
    }
	int nearBuildingCnt;
    /// <summary>
    /// Handles the first queued tile. It rebuilds rndStuff from the tile's seed, then makes three
    /// draws per vertex before any test, so a tile always yields the same props.
    /// </summary>
    public void CoreStuffGenerationUpdate()
    {
        if (ToGenerateStuff.Count > 0)
        {
            Thread.Sleep(10);
            int xx = (int)ToGenerateStuff[0].p.x;
            int yy = (int)ToGenerateStuff[0].p.z;
            int mult = 10;
            // mult becomes the largest power of 10 that is at or below yy, with a minimum of 10.
            // That spreads x and z into a per-tile seed; for p=(300,0,450) the seed is
            // iSeed+30000+450. Because the seed is fixed per tile, the same props appear whenever a
            // tile is regenerated.
            for (int a = 10; a <= yy; a *= 10)
            {
                mult = a;
            }
            xx = Mathf.Clamp((xx * mult), int.MinValue, int.MaxValue);
            if ((xx + yy > int.MaxValue || (xx + yy) < int.MinValue))
            {
                yy *= -1;
            }
            int Seed = iSeed + Mathf.Clamp(xx + yy, int.MinValue, int.MaxValue);
            rndStuff= new System.Random(Seed);
            for (int i = 0; i < ToGenerateStuff[0].v.Length; i++)
            {
                int chancerand = rndStuff.Next(maxRnd);
                int spawnrand = rndStuff.Next(maxStuff);
                int rot = rndStuff.Next(360);
                // Only the first type whose running total exceeds spawnrand is tried. If it is too
                // close to a road or fails its second roll, that vertex gets nothing.
                if (chancerand < chance)
                {
                    foreach (spawnAble s in spawnAbles)
                    {
                        if (spawnrand < s.chance)
                        {
                            bool farFromRoads = true;
                            for (int count = roads.Count, r = 0; r < count; r++)
                            {
                                if (
                                (ToGenerateStuff[0].p + ToGenerateStuff[0].v[i] - roads[r].ct.pos).magnitude <
                                s.distFromRoad)
                                {
                                    farFromRoads = false;
                                    break;
                                }
                            }
                            if (
                                farFromRoads &&
                                (s.chance2==0&&s.maxChance2==0 || (rndStuff.Next(s.maxChance2) < s.chance2)))
                            {
                                lock (spawnStuffCache) spawnStuffCache.Add(new calcspawnstuff(s ,(ToGenerateStuff[0].p + ToGenerateStuff[0].v[i]), Quaternion.Euler(0f, rot, 0f),ToGenerateStuff[0].t));
                                break;
                            }
                            break;
                        }
                    }
                }
            }
            lock (ToGenerateStuff) ToGenerateStuff.RemoveAt(0);
        }
    }
    /// <summary>
    /// A linear scan using Unity's Vector3 equality, which allows a tiny tolerance, against each
    /// transform's local position.
    /// </summary>
    public bool ContainsVector(Vector3 V, List<Transform> T)
    {
        int l = T.Count;
        for (int i = 0; i < l; i++)
        {
            if (transform.InverseTransformPoint(T[i].position) == V)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Also returns the matching index, or -1 when there is no match.
    /// </summary>
    public bool ContainsVector(Vector3 V, List<Transform> T, out int i)
    {
        int l = T.Count;
        for (int i2 = 0; i2 < l; i2++)
        {
            if (transform.InverseTransformPoint(T[i2].position) == V)
            {
                i = i2;
                return true;
            }
        }
        i = -1;
        return false;
    }

	/// <summary>
	/// genType 1 flattens to helper points from nearby roads and cuts holes. genType 2, used for
	/// far terrain, has no helpers and adds a bowl shape without holes. Other values get noise and
	/// holes. Vertices go row by row, centred on pV. Three vertices per side give 9 vertices, 8
	/// triangles and 24 indices.
	/// </summary>
	public mesh2 GenerateTerrain(int presolution,float pvertexDist,float phalfGridSize,float pRresolution,Vector3 pV,int genType)
	{
		mesh2 m=new mesh2();
		m.p = pV;
		m.v = new Vector3[presolution * presolution];
		m.t = new int[(presolution - 1) * (presolution - 1) * 6];
		m.u = new Vector2[m.v.Length];
		int vicache = 0;
		int ticache = 0;
		List<Vector3> hObjs=new List<Vector3>();
		if(genType==1||genType==2)
		{
			foreach(Vector3 v in startHelpObjs)
			{
				hObjs.Add(v);
			}
			// Only roads whose origin lies within three tile sizes of this tile, ignoring height,
			// add helper points.
			for (int i = 0, count = roads.Count; i < count;i++)
			{
				Vector3 roadPos=Vector3.zero;
				try
				{
					roadPos=roads[i].ct.pos;
				}catch{Debug.Log("Clog, newGenScriptError line ~975");}
				roadPos.y=pV.y;
				if((roadPos-pV).magnitude<genSize*3)
				{
					foreach(Vector3 v in roads[i].t.helpPos)
					{
						// Rotates the helper offset by the segment's rotation about its origin and
						// places it at that origin.
						Vector3 nh=Quaternion.Euler(roads[i].ct.rot)*(roads[i].ct.pos+v - roads[i].ct.pos)+roads[i].ct.pos;
						hObjs.Add(nh);
					}
					if (roads[i].helpPos != null)
					{
						foreach(Vector3 v in roads[i].helpPos)
						{
							Vector3 nh=Quaternion.Euler(roads[i].ct.rot)*(roads[i].ct.pos+v - roads[i].ct.pos)+roads[i].ct.pos;
							hObjs.Add(nh);						
						}
					}
				}

			}
		}

		for (int y = 0; y < presolution; y++)
		{
			for (int x = 0; x < presolution; x++)
			{
				m.v[vicache] = new Vector3(x * pvertexDist, 0, y * pvertexDist) + new Vector3(-phalfGridSize, 0, -phalfGridSize);
				m.v[vicache].y = Randomize(m.v[vicache].x,m.v[vicache].z,m.p,hObjs);
				if(genType==2)
				{
					Vector3 v=m.v[vicache];
					v.y=0;
					float mag=v.magnitude;
					if(mag<farTerrainDepthDistance)
					{
						// Heights are measured from this mesh's centre. Inside
						// farTerrainDepthDistance they are lowered by up to farTerrainDepth at the
						// centre, easing to zero at that distance; beyond it they rise toward
						// farTerrainHeight at farTerrainDistance. Depth 100, depth distance 1000
						// and mag 500 give -50.
						m.v[vicache].y+=Mathf.Lerp(-farTerrainDepth,0,Mathf.InverseLerp(0,farTerrainDepthDistance,mag));
					}
					else
					{
						m.v[vicache].y+=Mathf.Lerp(0,farTerrainHeight,Mathf.InverseLerp(farTerrainDepthDistance,farTerrainDistance,mag));
					}
				}
				m.u[vicache] = new Vector2(pRresolution * x, pRresolution * y);
				if (x < presolution - 1 && y < presolution - 1)
				{
					m.t[ticache] = vicache;
					m.t[ticache + 1] = vicache + presolution;
					m.t[ticache + 2] = vicache + presolution + 1;
					m.t[ticache + 3] = vicache + presolution + 1;
					m.t[ticache + 4] = vicache + 1;
					m.t[ticache + 5] = vicache;
					ticache += 6;
				}
				vicache++;
			}
		}
		if(genType!=2)
		{
			Lukvagas(pV, ref m);
		}
		m.RecalculateNormals();
		return m;
	}
    /// <summary>
    /// The 10 ms sleep paces the loop whenever work is queued.
    /// </summary>
    public void CoreGenerationUpdate()
    {
        if (ToGenCoords.Count > 0)
        {
            Thread.Sleep(10);
            try
            {
                // The coordinate is removed only after success. On an exception it stays queued
                // and is retried on the next pass. It is removed by value, as Update may have
                // rebuilt the queue meanwhile.
                Vector3 v;
                lock (ToGenCoords) v = ToGenCoords[0];
                mesh2 m = GenerateTerrain(genRes,genVertDist,genHalfSize,genRres,v,1);
                lock (TerrainCache) TerrainCache.Add(m);
                lock (ToGenCoords) ToGenCoords.Remove(v);
            }
            catch
            {
            }

        }
    }

    /// <summary>
    /// The body of the generation thread. Tiles wait for firstRoad; far terrain and hole cutting
    /// run whenever far terrain is enabled.
    /// </summary>
    public void CoreGeneration()
    {
        while (true)
        {
            if (firstRoad)
            {
                CoreGenerationUpdate();
            }
            if(mainscript.M.Settings.BFarTerrain)
            {
                CoreFarTerrainUpdate();
            }
        }
    }

    /// <summary>
    /// Adds one segment per call until roadDist is reached. It then queues unplaced segments within
    /// roadDrawDist for placement, and placed ones beyond it for removal.
    /// </summary>
    public void CoreRoadUpdate()
    {
        roadCount = roads.Count;
        nwgh.roadCount = roadCount;
        if (roads.Count < roadDist)
        {
            GenerateOneRoad();
        }
        foreach (road r in roads)
        {
            if((playerPosH - r.ct.pos).magnitude<roadDrawDist)
            {
                lock (nearRoads)
                    if (!nearRoads.Contains(r)&&!r.placed)
                        nearRoads.Add(r);
            }
            else lock (ToRemoveRoad) if(r.placed&&!ToRemoveRoad.Contains(r))ToRemoveRoad.Add(r);
        }
    }

    /// <summary>
    /// Draws three rolls in 0 to 0.999 on every call, so the shape sequence depends only on the
    /// seed. The new pose is the last one advanced by its type's next offset, with the Euler angles
    /// added.
    /// </summary>
    public void GenerateOneRoad()
    {
        float rnd1 = rndRoad.Next(1000) * 0.001f;
        float rnd2 = rndRoad.Next(1000) * 0.001f;
        float rnd3 = rndRoad.Next(1000) * 0.001f;
        customTransform roadTransform = new customTransform(lastRoad.ct.pos + Quaternion.Euler(lastRoad.ct.rot) * lastRoad.t.next.pos, lastRoad.ct.rot + lastRoad.t.next.rot);
        road newRoad;
        if (rnd1 < straightChance)
        {
            RFC++;
            newRoad = new road(RoadTypes[2],roadTransform);
			// Only straight segments can get a building. Their distance is their index in the
			// chain times 100.
			GenerateBuildingNearRoad(newRoad, (roads.Count+1)*100);
        }
        else
        if (rnd2 < turnElevationChance)
        {
            // Turns toward index 1 when rnd3 is below 0.5 and one more step stays above maxLeft,
            // or when a step the other way would reach maxRight. Otherwise it turns toward index
            // 3. With maxRight 3 and currentTurn 2, index 1 is forced.
            if ((rnd3 < 0.5f&&currentTurn-1>maxLeft)||currentTurn+1>=maxRight)
            {
                RLC++;
                newRoad = new road(RoadTypes[1],roadTransform);
                currentTurn--;
            }
            else
            {
                RRC++;
                newRoad = new road(RoadTypes[3],roadTransform);
                currentTurn++;
            }
        }
        else
        if (rnd3 < 0.5f)
        {
            RUC++;
            newRoad = new road(RoadTypes[0],roadTransform);
        }
        else
        {
            RDC++;
            newRoad = new road(RoadTypes[4],roadTransform);
        }
        newRoad.r1 = rnd1;
        newRoad.r2 = rnd2;
        newRoad.r3 = rnd3;
        // Waits until no save is running before changing the road list.
        while (mainscript.isSaving)
        {
            Thread.Sleep(10);
        }
        roads.Add(newRoad);
        lastRoad = newRoad;

    }

    /// <summary>
    /// Picks a type by weight. If it matches the previous type, the roll is moved just under the
    /// neighbouring type's bound, so the neighbour is chosen instead. With bounds 4, 7 and 10 and a
    /// roll of 5 after type 1, the roll becomes 3 and type 0 is picked.
    /// </summary>
    public void GenerateOneNearRoadBuilding(road nr)
    {
		int rnd = rndNearBuilding.Next(maxNearRoadBuilding);
		for (int i = 0; i < NearRoadBuildingTypes.Count;i++)
		{
			if (rnd < NearRoadBuildingTypes[i].chance)
			{
				if (NearRoadBuildingTypes[i].s == lastNearBuilding.s)
				{
					if (i > 0)
					{
						rnd = NearRoadBuildingTypes[i - 1].chance - 1;
					}
					else
					{
						rnd = NearRoadBuildingTypes[i + 1].chance - 1;
					}
				}
				break;
			}
		}
        foreach(nearRoadBuildingType n in NearRoadBuildingTypes)
        {
            if(rnd < n.chance) 
            {
                nwgh.s.Add(nextNearDist + ": " + n.s);
				lastNearBuilding = n;
                // Adds a random spacing between mind and maxd, drawn with six-digit precision.
                nextNearDist += Mathf.Lerp(n.mind, n.maxd, rndNearBuilding.Next(1000000) / 1000000.0f);
                if (nr.buildings == null) { nr.buildings = new List<nearRoadBuilding>(); }
                nr.buildings.Add(new nearRoadBuilding(n,buildingId));
				buildingId++;
				if (nr.helpPos == null) { nr.helpPos = new List<Vector3>(); }
				// Prefab-relative helpers; GenerateTerrain applies the road's rotation to them.
				foreach (Vector3 v in n.helpPos)
				{
					nr.helpPos.Add(v);
				}
                return;
            }
        }
    }
	/// <summary>
	/// At most one building per segment. If nextNearDist is 450, segment 5 (distance 600) gets one,
	/// and nextNearDist then grows.
	/// </summary>
	public void GenerateBuildingNearRoad(road nr, float dist)
	{
		if (dist >= nextNearDist)
		{
			GenerateOneNearRoadBuilding(nr);
		}
	}
    /// <summary>
    /// The first segment is always the index 2 type, placed at roadStart's pose.
    /// </summary>
    public void GenerateFirstRoad()
    {
        lastRoad = new road(RoadTypes[2], new customTransform(roadStart.position, roadStart.eulerAngles));
        RFC++;
        roads.Add(lastRoad);
    }

    public void CoreFarTerrain()
    {
        while (true)
        {
            CoreFarTerrainUpdate();
        }
    }

    /// <summary>
    /// Builds all nine far meshes around playerPos, which the main thread writes, before clearing
    /// the flag Update waits on. Then it cuts holes in one queued tile after a 100 ms pause.
    /// </summary>
    public void CoreFarTerrainUpdate()
    {
        if (generateFarTerrain)
        {
            for (int i = 0; i < 9; i++)
            {
                FarTerrainCache[i] = GenerateTerrain(farRes,farVertexDist,farHalfSize,farRRes,playerPos + FarTerrainPos[i],2);
            }
            generateFarTerrain = false;
        }
        if (toDig.Count > 0)
        {
            Thread.Sleep(100);
            Lukvagas(toDig[0].p, ref toDig[0].v, ref toDig[0].t, ref toDig[0].u);
            lock (readyTerrain) readyTerrain.Add(toDig[0]);
            lock (toDig) toDig.RemoveAt(0);
        }
        // Removes each of the entries present at the start from holeCoords, always taking the
        // first one.
        int l = RholeCoords.Count;
        for(int i=0;i<l;i++)
        {
            holeCoords.Remove(RholeCoords[0]);
            RholeCoords.RemoveAt(0);
        }
    }

    /// <summary>
    /// The body of the second thread. Roads and prop positions are worked on only while prop
    /// generation is enabled.
    /// </summary>
    public void CoreStuffGeneration()
    {
        while (true)
        {
            if (nwgh.stuffGenerateEnabled)
            {
                CoreRoadUpdate();
                CoreStuffGenerationUpdate();
            }
        }
    }

    /// <summary>
    /// Creates a new Random from iSeed on every call, so each layer gets the same offset at every
    /// vertex. That keeps heights continuous across tile borders. The result is the layered noise
    /// height, pulled toward up to three nearest helper points.
    /// </summary>
    public float Randomize(float x, float y, Vector3 pV, List<Vector3> H)
    {
        Vector2 v2 = new Vector2(x, y) + new Vector2(pV.x, pV.z);
        float ret = 0;
        System.Random rnd = new System.Random(iSeed);
        for (int i = 0; i < Biomes.Count; i++)
        {
            float biomeseed = (rnd.Next(1000000) * 0.001f);
            float bnoise = Mathf.PerlinNoise(biomeseed + v2.x * (1/Biomes[i].BXScale*MXScale), biomeseed + v2.y * (1/Biomes[i].BYScale*MYScale));
			// Maps BMinHeight..1 onto 0..1: with BMinHeight 0.5, a noise of 0.75 gives weight 0.5.
			// Each layer then adds up to half its NHeight in either direction.
			bnoise=Mathf.InverseLerp(Biomes[i].BMinHeight,1,bnoise);
			for (int j = 0; j < Biomes[i].Noises.Count; j++)
			{
				float noiseseed = (rnd.Next(1000000) * 0.001f);
				ret += (Mathf.PerlinNoise(noiseseed + v2.x * (1/Biomes[i].Noises[j].NXScale*MXScale), noiseseed + v2.y * (1/Biomes[i].Noises[j].NYScale*MYScale))-0.5f) * Biomes[i].Noises[j].NHeight*bnoise;
			}
        }
        float r = ret * MHeight;
        Vector3 newPos = new Vector3(v2.x, ret * MHeight, v2.y);
        if (H.Count > 0)
        {
            Vector3 newPosH = newPos;
            newPosH.y = 0;
            float minDist = float.MaxValue;
            Vector3 minDistV1 = Vector3.zero;
            foreach(Vector3 v in H)
            {
                Vector3 hh = v;
                hh.y = 0;
                float newDist = (newPosH - hh).magnitude;
                if (newDist < minDist)
                {
                    minDist = newDist;
                    minDistV1 = v;
                }
            }
            // Second and third nearest helpers by horizontal distance, skipping points equal to
            // ones already found. The y of each is kept for its target height.
            float minDist3 = float.MaxValue;
            float minDist3y = 0;
            Vector3 minDistV3 = Vector3.zero;
            foreach (Vector3 v in H)
            {
                if (v != minDistV1)
                {
                    Vector3 hh = v;
                    hh.y = 0;
                    float newDist = (newPosH - hh).magnitude;
                    if (newDist < minDist3)
                    {
                        minDist3 = newDist;
                        minDistV3 = v;
						minDist3y=(minDistV1-minDistV3).magnitude;
                    }
                }
            }
            float minDist4 = float.MaxValue;
            float minDist4y = 0;
            Vector3 minDistV4 = Vector3.zero;
            foreach (Vector3 v in H)
            {
                if ((v != minDistV1) && (v != minDistV3))
                {
                    Vector3 hh = v;
                    hh.y = 0;
                    float newDist = (newPosH - hh).magnitude;
                    if (newDist < minDist4)
                    {
                        minDist4 = newDist;
                        minDistV4 = v;
						minDist4y=(minDistV1-minDistV4).magnitude;
                    }
                }
            }


            if (minDist < NRDist)
            {
                r = minDistV1.y + NRHeight;
            }
            else if (minDist < NRFarDist)
            {
                // Sine easing from 0 at NRDist to 1 at NRFarDist: with 10 and 30, a distance of 20
                // gives f = 0.5, halfway between the flat and noise heights.
                float f = (Mathf.Sin(Mathf.Deg2Rad*((Mathf.InverseLerp(NRDist, NRFarDist, minDist)*2-1)*90))+1)*0.5f;
                r = Mathf.Lerp(minDistV1.y+NRHeight, newPos.y, f);
            }
			// Blends toward the second helper when its height differs, it is within NRFarDist, and
			// it is closer than its gap to the nearest helper. The weight follows distance over
			// gap, and is applied twice inside NRDist.
			if(H.Count>1&&minDistV3.y!=minDistV1.y && minDist3 < NRFarDist &&  minDist3 < minDist3y)
			{
				r=Mathf.Lerp(minDistV3.y+NRHeight,r,Mathf.InverseLerp(0,minDist3y,minDist3));
				if(minDist3 < NRDist)
				{
					r=Mathf.Lerp(minDistV3.y+NRHeight,r,Mathf.InverseLerp(0,minDist3y,minDist3));
				}
			}
			if(H.Count>2&&minDistV4.y!=minDistV1.y && minDist4 < NRFarDist &&  minDist4 < minDist4y)
			{
				r=Mathf.Lerp(minDistV4.y+NRHeight,r,Mathf.InverseLerp(0,minDist4y,minDist4));
				if(minDist4 < NRDist)
				{
					r=Mathf.Lerp(minDistV4.y+NRHeight,r,Mathf.InverseLerp(0,minDist4y,minDist4));
				}
			}
        }
        return r;
    }
    //HOLE CUTTING

    public void Lukvagas(Vector3 pV, ref mesh2 m)
    {
		// Copies the arrays out and back, so the core overload's new triangle array ends up in the
		// mesh2.
		Vector3[] v = m.v;
        int[] t = m.t;
        Vector2[] u = m.u;
        Lukvagas(pV, ref v, ref t, ref u);
        m.v = v;
        m.t = t;
        m.u = u;
    }
    /// <summary>
    /// Mesh properties cannot be passed by ref, so they are copied out and assigned back.
    /// </summary>
    public void Lukvagas(Vector3 pV, ref Mesh m)
    {
        Vector3[] v = m.vertices;
        int[] t = m.triangles;
        Vector2[] u = m.uv;
        Lukvagas(pV, ref v, ref t, ref u);
        m.vertices = v;
        m.triangles = t;
        m.uv = u;
    }
    /// <summary>
    /// Cuts every hole that has a corner or centre within two tile sizes of the tile centre on both
    /// axes. After any cut, UVs are recomputed from vertex positions: size 100 maps x=-50 to 0 and
    /// x=50 to 1.
    /// </summary>
    public void Lukvagas(Vector3 pV, ref Vector3[] v, ref int[] t, ref Vector2[] u)
    {
        bool lukvagas = false;
        int l = holeCoords.Count;
        float dist2 = genSize*2;
        for (int i = 0; i < l; i++)
        {
            if (close(pV, holeCoords[i].v[0],dist2) || close(pV, holeCoords[i].v[1],dist2) || close(pV, holeCoords[i].v[2],dist2) || close(pV, holeCoords[i].v[3],dist2) || close(pV, holeCoords[i].pos,dist2))
            {
                lukvagas = true;
                Luk(pV, ref v, ref t, holeCoords[i].pos, holeCoords[i].v);
            }
            else
			{
				outside++;
			}

        }
        if (lukvagas)
        {
            float r = 1 / genSize;
            for (int i = 0; i < u.Length; i++)
            {
                u[i] = new Vector2((genHalfSize + v[i].x) * r, (genHalfSize + v[i].z) * r);
            }
        }
		kivagottlukak++;
    }
    /// <summary>
    /// A square test on x and z only; dist 200 covers a 400 by 400 area.
    /// </summary>
    public bool close(Vector3 p1, Vector3 p2, float dist)
    {
        return Mathf.Abs(p1.x - p2.x) < dist && Mathf.Abs(p1.z - p2.z) < dist;
    }
    /// <summary>
    /// Works in shared local space by adding the tile position, then subtracting it again. Vertices
    /// inside the quad snap to its nearest corner, including its height, as do outside vertices
    /// within genVertDist of a corner. Triangles whose centre falls inside are removed, and t is
    /// replaced by a shorter array.
    /// </summary>
    public void Luk(Vector3 tp, ref Vector3[] v, ref int[] t, Vector3 p, Vector3[] h)
    {
        {
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = v[i] + tp;
            }
            float mind = float.MaxValue;
            for (int i = 0; i < v.Length; i++)
            {

                Vector3 v1 = v[i];
                v1.y = 0;
                Vector3 v2 = h[0];
                v2.y = 0;
                float dist = (v1 - v2).magnitude;
                if (dist < mind)
                {
                    mind = dist;
                }
            }
            for (int i = 0; i < v.Length; i++)
            {
                Vector3 v1 = v[i];
                v1.y = 0;
                if ((insideLuk(v[i], h)))
                {
                    int index = -1; float mind2 = float.MaxValue;
                    for (int j = 0; j < h.Length; j++)
                    {
                        Vector3 h1 = h[j];
                        h1.y = 0;
                        float dist = (h1 - v1).magnitude;
                        if (dist < mind2)
                        {
                            mind2 = dist;
                            index = j;
                        }
                    }
                    v[i] = h[index];
                }
                else
                {
                    int index = -1; float mind2 = float.MaxValue;
                    for (int j = 0; j < h.Length; j++)
                    {
                        Vector3 h1 = h[j];
                        h1.y = 0;
                        float dist = (h1 - v1).magnitude;
                        if (dist < mind2)
                        {
                            mind2 = dist;
                            index = j;
                        }
                    }
                    if (mind2 < genVertDist)
                    {
                        v[i] = h[index];
                    }
                }

            }
            int db = 0;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 midpos = (v[t[i]] + v[t[i + 1]] + v[t[i + 2]]) / 3;
                if (insideLuk(midpos, h))
                {
                    t[i] = t[i + 1] = t[i + 2] = -1;
                    db += 3;
                }
            }
            int[] newt = new int[t.Length - db];
            int m = 0;
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] != -1)
                {
                    newt[m] = t[i];
                    m++;
                }
            }
            t = newt;
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = v[i] - tp;
            }
        }
    }
    /// <summary>
    /// For a point inside a convex quad, the four triangles it forms with the edges add up to the
    /// quad's area; outside, the sum is larger. Tolerance is 0.2 square units, and only x and z
    /// count.
    /// </summary>
    public bool insideLuk(Vector3 p, Vector3[] h)
    {
        return Mathf.Abs(
        (haromszogterulet(h[0], h[1], h[3]) + haromszogterulet(h[0], h[2], h[3])) -
        (haromszogterulet(h[0], h[1], p) + haromszogterulet(h[1], h[3], p) + haromszogterulet(h[3], h[2], p) + haromszogterulet(h[2], h[0], p))
        ) < 0.2f;
    }
    /// <summary>
    /// Heron's formula on the xz projection: sides 3, 4 and 5 give s=6 and an area of the square
    /// root of 6*3*2*1, which is 6.
    /// </summary>
    public float haromszogterulet(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        v1.y = 0;
        v2.y = 0;
        v3.y = 0;
        float a = (v1 - v2).magnitude;
        float b = (v2 - v3).magnitude;
        float c = (v3 - v1).magnitude;
        float ss = (a + b + c) * 0.5f;
        return Mathf.Sqrt(ss * (ss - a) * (ss - b) * (ss - c));
    }
}
