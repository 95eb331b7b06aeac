/*
 * Streams terrain and road around the player. Update lays random road pieces ahead of the player
 * and records their positions. One background thread (MapThreadCucc2 through GridCalc) queues grid
 * cells near recorded road that have no terrain yet into generateChache. A second thread
 * (MapThreadCucc) takes the queued cell nearest the player, builds its mesh data with Generate2
 * and adds it to output. Update then turns one output entry per frame into a GameObject with
 * placeTerrain and spawns one queued item per frame. Positions are kept in this object's local
 * space, and shared lists are locked around the adds and removals made once the threads run.
 */
using System.Threading;
using System.Collections.Generic;
using UnityEngine;

public class terrainManager : MonoBehaviour {

	public bool generateStop;
	public GameObject OldPetrolStation;
	public bool roadOnly;
	public bool ignoreHoles;
	/// <summary>
	/// Cells on each side of the player's cell; GridCalc scans 2 × drawDistance cells per axis, and
	/// drawGrid = drawDistance × gridSize is the terrain visibility radius.
	/// </summary>
	public int drawDistance;
	/// <summary>
	/// Cap on roadV: Update drops the oldest entry once roadV holds more than this plus 10. Start
	/// sets it to drawDistance × 4 × helper points per piece, e.g. 3 × 4 × 5 = 60.
	/// </summary>
	private int roadHelpObjCount;
	public float controlDist;
	/// <summary>
	/// World width of one terrain cell; each cell mesh spans -gridSize/2 to +gridSize/2 around its
	/// position.
	/// </summary>
	public float gridSize;
	private float halfGridSize;
	/// <summary>
	/// Vertices per cell side, so a cell holds resolution² vertices and (resolution-1)² quads; edge
	/// divides by resolution-1, so it must be at least 2.
	/// </summary>
	public int resolution;
	private float Rresolution;
	public float defY;
	private float drawGrid;
	/// <summary>
	/// Spacing between neighbouring vertices, gridSize/(resolution-1), e.g. 100/(11-1) = 10.
	/// </summary>
	private float edge;
	public Transform Player;
	public Vector3 lastPlayerPos;
	public List<GameObject> terrains;
	public List<GameObject> roads;
	public GameObject prefab;
	public Transform terrainParent;
	public Transform roadParent;
	public Transform stuffParent;

	[System.Serializable]
	public class cnoise{

		public bool abs;
		public bool nonegative;
		public float x;
		public float y;
		public float a;
		public float f;

	};
	/// <summary>
	/// Layers summed by Randomize2: x and y offset the noise sample, f scales position into noise
	/// space and a scales the centred sample.
	/// </summary>
	public List<cnoise> noises;

	public bool random;
	public float randomRange;
	private int doubleDrawDistance;
	private int doubleDrawDistance2;

	public GameObject RF;
	public GameObject RU;
	public GameObject RD;
	public GameObject RL;
	public GameObject RR;
	/// <summary>
	/// Probability that RandomRoad picks the straight piece RF.
	/// </summary>
	public float straightChance;
	/// <summary>
	/// Among non-straight picks, the chance of a left or right turn instead of going up or down;
	/// flat forces a turn.
	/// </summary>
	public float turnElevationRatio;

	public bool flat;

	private float roadDrawDistance;
	/// <summary>
	/// width × gridSize; GridCalc queues a cell only within this horizontal distance of some road
	/// piece.
	/// </summary>
	private float widthGrid;
	public int width;
	/// <summary>
	/// Turn balance, +1 per RR and -1 per RL, which RandomRoad keeps between minT and maxT.
	/// </summary>
	private int T;
	/// <summary>
	/// Elevation count, +1 per RU and -1 per RD, which RandomRoad keeps between minE and maxE.
	/// </summary>
	private int E;
	public int minE;
	public int maxE;
	public int minT;
	public int maxT;
	public int jobb;
	public int bal;
	public int fel;
	public int le;
	public int egyenes;
	GameObject selected;
	/// <summary>
	/// Last road piece placed; its TNR transform positions and orients the next piece, and its
	/// distance to the player decides whether more road is laid.
	/// </summary>
	public roadscript LRT;
	roadscript RS;

	public float km;
	/// <summary>
	/// Grows by 0.1 per road piece; road laying continues while it is below km, and km of 0 means
	/// no limit, so km 10 allows about 100 pieces.
	/// </summary>
	public float ebbolkesz;

	private bool startUpd;
	public bool followRoad;
	/// <summary>
	/// Within farRoadDist of the nearest road point, Randomize2 blends the ground toward road
	/// height minus roadHeight, reaching it fully at nearRoadDist.
	/// </summary>
	public float nearRoadDist;
	public float farRoadDist;
	public float roadHeight;

	public bool smoothEdge;
	public float edgeLength;
	public float edgeHeight;

	/// <summary>
	/// Road helper points in local space; the terrain thread reads them through the snapshot
	/// inputRoadV.
	/// </summary>
	public List<Vector3> roadV;
	public List<roadscript> startRoads;

	public Thread mapCucc;
	public Thread mapCucc2;
	/// <summary>
	/// Set by Update once the last road piece is beyond roadDrawDistance; MapThreadCucc builds no
	/// terrain before then, and it is read from that thread.
	/// </summary>
	public volatile bool roadFinished;
	public bool allFinished;

	/// <summary>
	/// Cells already generated; GridCalc skips any cell within halfGridSize of one. The oldest is
	/// dropped past terrainfelejtes, after which that cell can be queued again.
	/// </summary>
	public List<Vector3> terrainsToControl;
	public List<Vector3> terrainsToControl2;
	public List<Vector3> roadsToControl;
	public List<Vector3> roadsToControl2;
	public List<Vector3> inputTerrainPos;
	public List<Vector3> inputRoadV;
	/// <summary>
	/// Finished mesh data waiting for placeTerrain on the main thread.
	/// </summary>
	public List<mesh2> output;
	/// <summary>
	/// Cells queued by GridCalc; the Contains check there keeps out duplicates.
	/// </summary>
	public List<Vector3> generateChache;
	public List<Vector3> generateChache2;

	public LayerMask sandLayer;

    public GameObject HIT0;
    public GameObject HIT1;
    public Transform debugParent;
    /// <summary>
    /// Both counts are overwritten in Start, e.g. drawDistance 3 and width 2 give roadfelejtes 36
    /// and terrainfelejtes 18.
    /// </summary>
    public int roadfelejtes;
    public int terrainfelejtes;

    public stuffspawn SPAWN;
    public class stuffs
    {
        public GameObject prefab;
        public Vector3 pos;

        public stuffs(GameObject pp, Vector3 pv)
        {
            prefab = pp;
            pos = pv;
        }
    }

    [System.Serializable]
	public class mesh2{

		public Vector3 pos;
		public Vector3 [] vertices;
        public Vector2[] uv;
        public int [] triangles;
	}

	/// <summary>
	/// Runs without pausing: snapshots road piece positions, then rescans the grid around
	/// lastPlayerPos, which Upd writes each frame on the main thread.
	/// </summary>
	public void MapThreadCucc2(){
		while (true) {
			roadsToControl2 = CopyListToList (roadsToControl);
			GridCalc (lastPlayerPos);
		}
	}

    public List<stuffs> itemsToSpawn;
    public List<GameObject> spawnedStuff;
    /// <summary>
    /// Each entry is four corners joined by '|', each corner three floats joined by '_', in the
    /// same local space as cell positions.
    /// </summary>
    public List<string> DigHole;
    public List<string> InputDigHole;
    public void MapThreadCucc(){
		while (true) {
            // Drops at most one of the oldest generated cells per pass once more than
            // terrainfelejtes are tracked.
            lock (terrainsToControl) if (terrainsToControl.Count > terrainfelejtes) {
				terrainsToControl.RemoveAt (0);
			}

			if (roadFinished) {
				if (generateChache.Count > 0) {
					Vector3 chosenOne = Vector3.zero;
					float dist = float.MaxValue;
					// Works on a copy, so GridCalc can keep adding to generateChache during the
					// search for the cell nearest the player.
					generateChache2 = CopyListToList (generateChache);
					foreach (Vector3 gen in generateChache2) {
						if (Vector3.Distance (gen, lastPlayerPos) < dist) {
							chosenOne = gen;
							dist = Vector3.Distance (gen, lastPlayerPos);
						}
					}
					// Snapshots of roadV and DigHole are taken under their locks here so Generate2 and
					// Randomize2 read lists the main thread is not appending to.
					lock (roadV) inputRoadV = new List<Vector3> (roadV);
                    lock (DigHole) InputDigHole = new List<string>(DigHole);
					Generate2 (chosenOne);
					lock (terrainsToControl) terrainsToControl.Add (chosenOne);
					lock (generateChache) generateChache.Remove (chosenOne);
				}
				inputRoadV.Clear ();
			}
		}
	}

	/// <summary>
	/// Builds one cell at local position pv: a resolution × resolution vertex grid centred on pv
	/// with heights from Randomize2, two triangles per quad and a random item roll per vertex.
	/// Unless ignoreHoles is set, it then cuts holes from InputDigHole, and it adds the result to
	/// output.
	/// </summary>
	public void Generate2(Vector3 pv){
		System.Random r = new System.Random ();
		mesh2 m2 = new mesh2();
        Vector3[] verts = new Vector3[resolution * resolution];
        Vector2[] uv = new Vector2[verts.Length];
        int[] tris = new int[(resolution - 1) * (resolution - 1) * 6];
        int vert = 0;
        int tri = 0;

        for (int z = 0; z < resolution; z++) {
            for (int x = 0; x < resolution; x++) {
                // The z index drives the x coordinate and the x index drives z; with resolution 11
                // and gridSize 100, z = 0 gives x = -50 and z = 10 gives x = +50.
                verts[vert] = new Vector3(z*edge-halfGridSize, 0, x*edge-halfGridSize);
                uv[vert] = new Vector2(x * Rresolution, z * Rresolution);
                // Height is sampled at pv + vertex, so neighbouring cells sample the same noise
                // where their edges meet.
                verts[vert] = new Vector3(verts[vert].x,Randomize2(pv + verts[vert]), verts[vert].z);
                // Each vertex that starts a quad emits (v, v+1, v+res) and (v+1, v+1+res, v+res);
                // the last row and column start none.
                if (x < resolution-1 && z < resolution - 1){
					tris[tri] = vert;
					tris[tri + 1] = vert + 1;
					tris[tri + 2] = vert + resolution;
					tris[tri + 3] = vert + 1;
					tris[tri + 4] = vert + 1 + resolution;
					tris[tri + 5] = vert + resolution;
                    tri += 6;
                }
                // r.Next(0, 10001) / 10000 gives a roll from 0 to 1 inclusive in steps of 0.0001.
                GameObject item = SPAWN.randomItem((float)r.Next(0, 10001) / 10000);
                // itemsToSpawn is also read and trimmed by Update on the main thread, so both lock
                // it.
                try {
                    if (item != null) {
                        lock (itemsToSpawn) itemsToSpawn.Add(new stuffs(item, pv + verts[vert]));
                    }
                }
                catch {
                }
                vert++;
			}
		}
        if (!ignoreHoles) {
        foreach (string s in InputDigHole) {
            string[] corners = s.Split('|');
            string[] s1 = corners[0].Split('_');
            string[] s2 = corners[1].Split('_');
            string[] s3 = corners[2].Split('_');
            string[] s4 = corners[3].Split('_');
            Vector3 pRS = Vector3.zero - pv;
            Vector3 pD0 = new Vector3(float.Parse(s1[0]), float.Parse(s1[1]), float.Parse(s1[2]));
            Vector3 pD1 = new Vector3(float.Parse(s2[0]), float.Parse(s2[1]), float.Parse(s2[2]));
            Vector3 pD2 = new Vector3(float.Parse(s3[0]), float.Parse(s3[1]), float.Parse(s3[2]));
            Vector3 pD3 = new Vector3(float.Parse(s4[0]), float.Parse(s4[1]), float.Parse(s4[2]));
            Vector3 holeCentre = (pD0 + pD1 + pD2 + pD3) * 0.25f;
            // Holes whose centre is more than half a cell from this cell's position are skipped.
            if (Vector3.Distance(pv, holeCentre) > halfGridSize) {
                continue;
            }
            // Shifts the corners into cell-local space, the space the vertices use.
            holeCentre += pRS;
            pD0 += pRS;
            pD1 += pRS;
            pD2 += pRS;
            pD3 += pRS;
            int vInd = -1;
            float vDist = float.MaxValue;
            for (int x3 = 0; x3 < verts.Length; x3++) {
                float dist = Vector3.Distance(holeCentre, verts[x3]);
                if (dist < vDist) {
                    vDist = dist;
                    vInd = x3;
                }
            }
            // After the reassignment, s0 = vInd+1, s1I = vInd+res+1, s2I = vInd and s3I =
            // vInd+res; those in range are snapped onto corners pD0 to pD3.
            int s0 = -1;
            int s1I = vInd;
            int s2I = vInd + 1;
            int s3I = vInd + resolution;
            int s4I = vInd + resolution + 1;
            s0 = s2I;
            s1I = s4I;
            s2I = vInd;

            if (s0 < verts.Length)
                verts[s0] = new Vector3(pD0.x, pD0.y, pD0.z);
            if (s1I < verts.Length)
                verts[s1I] = new Vector3(pD1.x, pD1.y, pD1.z);
            if (s2I < verts.Length)
                verts[s2I] = new Vector3(pD2.x, pD2.y, pD2.z);
            if (s3I < verts.Length)
                verts[s3I] = new Vector3(pD3.x, pD3.y, pD3.z);
            // A vertex inside the corner quadrilateral (all four angle tests under 90 degrees) or
            // within one vertex spacing of a corner is moved onto its horizontally nearest corner.
            for (int x = 0; x < verts.Length; x++) {
                float angle1 = Vector3.Angle(pD2 - pD0, verts[x] - pD0);
                float angle2 = Vector3.Angle(pD3 - pD2, verts[x] - pD2);
                float angle3 = Vector3.Angle(pD1 - pD3, verts[x] - pD3);
                float angle4 = Vector3.Angle(pD0 - pD1, verts[x] - pD1);
                if ((angle1 < 90 && angle2 < 90 && angle3 < 90 && angle4 < 90) || Vector3.Distance(pD0, verts[x]) < edge || Vector3.Distance(pD1, verts[x]) < edge || Vector3.Distance(pD2, verts[x]) < edge || Vector3.Distance(pD3, verts[x]) < edge) {
                    int mi = 1;
                    float min = Vector3.ProjectOnPlane(verts[x] - pD0, Vector3.up).magnitude;
                    float a = Vector3.ProjectOnPlane(verts[x] - pD1, Vector3.up).magnitude;
                    if (a < min) {
                        min = a;
                        mi = 2;
                    }
                    a = Vector3.ProjectOnPlane(verts[x] - pD2, Vector3.up).magnitude;
                    if (a < min) {
                        min = a;
                        mi = 3;
                    }
                    a = Vector3.ProjectOnPlane(verts[x] - pD3, Vector3.up).magnitude;
                    if (a < min) {
                        min = a;
                        mi = 4;
                    }
                    if (mi == 1) {
                        verts[x] = new Vector3(pD0.x, pD0.y, pD0.z);
                    } else if (mi == 2) {
                        verts[x] = new Vector3(pD1.x, pD1.y, pD1.z);
                    } else if (mi == 3) {
                        verts[x] = new Vector3(pD2.x, pD2.y, pD2.z);
                    } else if (mi == 4) {
                        verts[x] = new Vector3(pD3.x, pD3.y, pD3.z);
                    } else {
                        verts[x] += Vector3.up * 10;
                    }
                }
            }
            // Keeps only triangles whose centroid lies outside the quadrilateral, which opens the
            // hole; newtris is sized for the worst case and trimmed afterwards.
            int[] newtris = new int[tris.Length];
            int tris2 = 0;
            for (int x = 0; x < tris.Length; x += 3) {
                Vector3 centroid = (verts[tris[x]] + verts[tris[x + 1]] + verts[tris[x + 2]]) / 3;
                float angle1 = Vector3.Angle(pD2 - pD0, centroid - pD0);
                float angle2 = Vector3.Angle(pD3 - pD2, centroid - pD2);
                float angle3 = Vector3.Angle(pD1 - pD3, centroid - pD3);
                float angle4 = Vector3.Angle(pD0 - pD1, centroid - pD1);
                if (!(angle1 < 90 && angle2 < 90 && angle3 < 90 && angle4 < 90)) {
                    newtris[tris2] = tris[x];
                    newtris[tris2 + 1] = tris[x + 1];
                    newtris[tris2 + 2] = tris[x + 2];
                    tris2 += 3;
                }
            }
            tris = new int[tris2];
            for (int x = 0; x < tris2; x++) {
                tris[x] = newtris[x];
            }
            // UVs are recomputed from position because vertices moved: local -halfGridSize maps to
            // 0 and +halfGridSize to 1.
            for (int x=0; x < verts.Length; x++) {
                uv[x] = new Vector2(Mathf.InverseLerp(0, gridSize, verts[x].x + halfGridSize), Mathf.InverseLerp(0, gridSize, verts[x].z + halfGridSize));
            }
        }
        }
        m2.vertices = verts;
        m2.triangles = tris;
        m2.uv = uv;
        m2.pos = pv;
        // Update removes from output on the main thread, so the add takes the same lock.
        lock (output) output.Add(m2);
	}

	/// <summary>
	/// Height at local point pv: starts from pv.y and adds each noise layer. When followRoad is
	/// set, it then pulls the height toward the nearest road point, or eases it toward edgeHeight
	/// farther out.
	/// </summary>
	public float Randomize2(Vector3 pv){
		float height = pv.y;
		foreach (cnoise cn in noises) {
			// PerlinNoise returns roughly 0 to 1, so subtracting 0.5 centres it; a = 20 gives
			// roughly -10 to +10.
			float sample = (Mathf.PerlinNoise (cn.x + pv.x * cn.f, cn.y + pv.z * cn.f) - 0.5f) * cn.a;
			if (cn.nonegative && sample < 0) {
				height = sample + 0.5f;
			}
			height += cn.abs ? Mathf.Abs (sample) : sample;
		}
		if (followRoad) {
			float dist = float.MaxValue;
            Vector3 posFar = Vector3.zero;
            float distFar = float.MaxValue;
            Vector3 posFar2 = Vector3.zero;
            float roadH = 0;
            // Tracks the horizontally nearest road point (posFar) and, in list order, the point
            // that was nearest before it (posFar2, distFar).
            foreach (Vector3 v3 in inputRoadV) {
				if (Vector3.ProjectOnPlane (pv-v3, Vector3.up).magnitude < dist) {
                    distFar = dist;
                    posFar2 = posFar;
					posFar = v3;
					dist = Vector3.ProjectOnPlane (pv-v3, Vector3.up).magnitude;
				}
			}
			if (dist < farRoadDist) {
                // The sine of -90 to +90 degrees, mapped to 0 to 1, gives an ease-in-out weight.
                // roadH starts at posFar.y at dist 0 and moves toward posFar2.y as dist nears
                // distFar; with a single road point, distFar is MaxValue and roadH stays at
                // posFar.y.
                roadH = Mathf.Lerp(posFar.y, posFar2.y, (Mathf.Sin(Mathf.Deg2Rad * (Mathf.InverseLerp(0, distFar, dist) * 2 - 1) * 90) + 1) * 0.5f);
                if (height < edgeHeight) {
					height = edgeHeight - 0.1f;
				}
                // The weight is 0 at farRoadDist and 1 at nearRoadDist; with far 30, near 10 and
                // dist 20, InverseLerp gives 0.5, sin(0) = 0 and the weight is 0.5.
                height = Mathf.Lerp(height, roadH - roadHeight, (Mathf.Sin(Mathf.Deg2Rad * (Mathf.InverseLerp(farRoadDist, nearRoadDist, dist) * 2 - 1) * 90) + 1) * 0.5f);
			} else {
				if (smoothEdge) {
					// The weight rises from 0 to 1 as dist goes from widthGrid-gridSize-edgeLength
					// to widthGrid-gridSize.
					height = Mathf.Lerp (height, edgeHeight, (Mathf.Sin (Mathf.Deg2Rad * (Mathf.InverseLerp (widthGrid-gridSize-edgeLength, widthGrid-gridSize, dist) * 2 - 1) * 90) + 1) * 0.5f);
				}
			}
		}
		return height;
	}

	/// <summary>
	/// Chooses the next piece and places it with GenerateRoad; at minT or maxT a turn is forced
	/// back toward the range.
	/// </summary>
	public void RandomRoad(){
		selected = null;
		if (Random.Range (0, 1f) <= straightChance) {
			selected = RF;
		} else {
			if (Random.Range (0, 1f) < turnElevationRatio || flat) {
				if (T <= minT) {
					selected = RR;
				} else if (T >= maxT) {
					selected = RL;
				} else if (Random.Range (0, 2) == 0) {
					selected = RL;
				} else {
					selected = RR;
				}
			} else {
				// Random.Range with int bounds excludes the maximum: at E <= minE the range is
				// (1,2), so only RU; at E >= maxE it is (0,1), so only RD.
				if (Random.Range (E > minE ? 0 : 1, E < maxE ? 2 : 1) == 0) {
					selected = RD;
				} else {
					selected = RU;
				}
			}
		}
		GenerateRoad ();
	}

	/// <summary>
	/// Instantiates selected at LRT.TNR, aligned to its forward and up. It then updates the
	/// counters, records local positions for the terrain threads and makes the new piece LRT, so
	/// the order of these steps matters for the next call.
	/// </summary>
	public void GenerateRoad(){
		if (selected == null) {
			return;
		}
		RS = Instantiate(selected,LRT.TNR.position,Quaternion.LookRotation(LRT.TNR.forward,LRT.TNR.up),roadParent).GetComponentInChildren<roadscript>();
        if (selected == RF) {
            // Every 20th straight piece, counting from 0, shows its phone booth; every 50th from
            // the 50th on gets a petrol station.
            if (egyenes % 20 == 0 && RS.S_PhoneBooth != null) {
                RS.S_PhoneBooth.SetActive(true);
            }
            if (egyenes % 50 == 0 && egyenes != 0 && RS.OldPetrolStationPos != null) {
                Instantiate(OldPetrolStation,RS.OldPetrolStationPos.position,RS.OldPetrolStationPos.rotation,RS.transform);
            }
            egyenes++;
        } else if (selected == RL) {
            if (T <= minT) {
                selected = RR;
            }
            bal++;
            T--;
        } else if (selected == RR) {
            if (T >= maxT) {
                selected = RL;
            }
            jobb++;
            T++;
        } else if (selected == RD) {
            le++;
            E--;
        } else if (selected == RU) {
            fel++;
            E++;
        }
        roads.Add(RS.gameObject);
		// Stored in local space, like the cell positions GridCalc compares against.
		lock (roadsToControl) roadsToControl.Add (transform.InverseTransformPoint(RS.transform.position));
		foreach (Transform pos in RS.helperObjs) {
			lock (roadV) roadV.Add (transform.InverseTransformPoint(pos.position));
		}
		LRT = RS;
		ebbolkesz += 0.1f;
	}

	private void Start(){
        // Registers with mainscript and precomputes derived sizes; noise offsets are randomised
        // only when random is set and no DataFromMenuScript is found.
        mainscript.M.terrainGenerators.Add(this);
        Player = mainscript.M.player.transform;
        itemsToSpawn = new List<stuffs>();
        GameObject dataFromMenuObject = GameObject.Find("DataFromMenu");
        DataFromMenuScript dataFromMenu = null;
        if (dataFromMenuObject !=null) {
            dataFromMenu = dataFromMenuObject.GetComponent<DataFromMenuScript>();
        }
        if (random) {
			foreach (cnoise cn in noises) {
                if (dataFromMenu == null) {
                    cn.x = Random.Range(0, randomRange);
                    cn.y = Random.Range(0, randomRange);
                }
			}
		}
		// E.g. gridSize 100, resolution 11 and drawDistance 3 give halfGridSize 50, drawGrid 300,
		// roadDrawDistance 600 and edge 10.
		Rresolution = 1 / (float)resolution;
		doubleDrawDistance = drawDistance * 2;
		doubleDrawDistance2 = doubleDrawDistance - 3;
		halfGridSize = gridSize * 0.5f;
		drawGrid = drawDistance * gridSize;
		roadDrawDistance = drawGrid * 2;
		edge = gridSize / (resolution - 1);
		widthGrid = width * gridSize;
		roadHelpObjCount = drawDistance * 4 * LRT.helperObjs.Count;

		roadfelejtes = drawDistance * drawDistance * width * 2;
		terrainfelejtes = drawDistance * drawDistance * width;
		
		// Helper points of the preplaced start roads seed roadV, so the first cells can follow
		// them.
		foreach (roadscript RS in startRoads) {
			foreach (Transform pos in RS.helperObjs) {
				roadV.Add (transform.InverseTransformPoint(pos.position));
			}
		}
		startUpd = true;
	}

	/// <summary>
	/// Creates the cell on the main thread: instantiates prefab at the cell position converted back
	/// to world space and gives one mesh to both the filter and the collider.
	/// </summary>
	public void placeTerrain(mesh2 m2){
		if (m2 == null) {
			return;
		}
		Mesh m = new Mesh ();
		GameObject go = Instantiate(prefab, transform.TransformPoint(m2.pos),Quaternion.identity,terrainParent);
		terrains.Add (go);
		// Vertices are assigned before triangles so the indices are in range when set.
		m.vertices = m2.vertices;
		m.triangles = m2.triangles;
        m.uv = m2.uv;
		m.RecalculateBounds ();
		m.RecalculateNormals ();
		m.RecalculateTangents ();
		go.GetComponent<MeshFilter> ().mesh = m;
		go.GetComponent<MeshCollider> ().sharedMesh = m;
	}

	void Update(){
		if (generateStop) {
			return;
		}
        if (ebbolkesz < km || km == 0) {
            // At most 10 pieces per frame, while the last piece is within roadDrawDistance of the
            // player and the km limit allows.
            for (int x = 0; Vector3.Distance(LRT.transform.position, Player.position) < roadDrawDistance && x < 10 && (ebbolkesz < km || km == 0); x++) {
                RandomRoad();
            }
        }
        if (roadOnly) {
			return;
		}
		foreach (GameObject go in terrains) {
			go.SetActive ((Vector3.Distance(go.transform.position, Player.position) < drawGrid));
		}
		foreach (GameObject go in roads) {
			go.SetActive ((Vector3.Distance(go.transform.position, Player.position) < roadDrawDistance));
		}
		// Once set, roadFinished stays true.
		if (Vector3.Distance (LRT.transform.position, Player.position) > roadDrawDistance) {
			roadFinished = true;
		}
		Upd ();
		// Places at most one cell per frame.
		if (output.Count > 0) {
			placeTerrain(output [0]);
			lock (output) output.RemoveAt (0);
		}
		lock (roadV) if (roadV.Count > roadHelpObjCount + 10) {
			roadV.RemoveAt (0);
		}
		lock (roadsToControl) if (roadsToControl.Count > roadfelejtes) {
			roadsToControl.RemoveAt (0);
		}
        // Threads start lazily in the first Update that gets past the earlier returns, so with
        // roadOnly or generateStop set they never start.
        if (mapCucc2 == null) {
            mapCucc2 = new Thread(MapThreadCucc2);
            mapCucc2.Start();
        }
        if (mapCucc == null) {
            mapCucc = new Thread(MapThreadCucc);
            mapCucc.Start();
        }
        // Spawns one item per frame and skips entries with no prefab.
        if (itemsToSpawn.Count > 0) {
            if (itemsToSpawn[0] != null && itemsToSpawn[0].prefab != null) {
                spawnedStuff.Add(SPAWN.Generate(itemsToSpawn[0].prefab, transform.TransformPoint(itemsToSpawn[0].pos), stuffParent));
            }
            lock (itemsToSpawn) itemsToSpawn.RemoveAt(0);
        }
    }
	public void Upd(){
        // Player position in local space, for the worker threads.
        lastPlayerPos = transform.InverseTransformPoint(Player.position);
    }
    /// <summary>
    /// Aborts both threads; a null thread, as when Update never started them, throws, and the
    /// exception is caught and logged.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            mapCucc.Abort();
        }
        catch { Debug.Log ("CLOG mag abort hiba: terrain", gameObject); }
        try
        {
            mapCucc2.Abort();
        }
        catch { Debug.Log ("CLOG mag abort hiba: grid", gameObject); }
    }

	/// <summary>
	/// Scans a doubleDrawDistance square of cells around the player's snapped cell. A cell is
	/// queued when no generated cell lies within halfGridSize, some road piece lies within
	/// widthGrid horizontally, and it is not already queued.
	/// </summary>
	public void GridCalc(Vector3 pv) {
		for (int x = 1; x <= doubleDrawDistance; x++){
			for (int y = 1; y <= doubleDrawDistance; y++){
				// Offsets run from drawGrid - gridSize down to -drawGrid: with gridSize 100,
				// drawDistance 3 and pv.x 240, cell x values are 400, 300 and so on down to -100.
				Vector3 newPos = new Vector3(Mathf.RoundToInt(pv.x / gridSize) * gridSize + (drawGrid - y * gridSize), defY,Mathf.RoundToInt(pv.z / gridSize) * gridSize + (drawGrid - x * gridSize));
				bool isIn = false;
				bool generateNew = true;
                    terrainsToControl2 = CopyListToList(terrainsToControl);
                    foreach (Vector3 pos in terrainsToControl2) {
                        if (Vector3.Distance(pos, newPos) < halfGridSize) {
                            generateNew = false;
                        }
                    }
                    foreach (Vector3 pos in roadsToControl2) {
                        if (Vector3.ProjectOnPlane(newPos - pos, Vector3.up).magnitude < widthGrid) {
                            isIn = true;
                        }
                    }
                lock (generateChache) if (generateNew & isIn && !generateChache.Contains(newPos)) {
					generateChache.Add(newPos);
				}
			}
		}
	}

    /// <summary>
    /// Copies index by index in order, under the source list's lock, because other threads change
    /// the source list and lock it to do so.
    /// </summary>
    public List<Vector3> CopyListToList(List<Vector3> a) {
        List<Vector3> toSend = new List<Vector3>();
        lock (a) {
            int last = a.Count - 1;
            // Reading index last - x while x falls from last to 0 visits 0 up to last, so the copy
            // keeps order.
            for (int x = last; x >= 0; x--) {
                if (last - x >= 0 && last - x < a.Count) {
                    toSend.Add(a[last - x]);
                }
            }
        }
        return toSend;
    }

}
