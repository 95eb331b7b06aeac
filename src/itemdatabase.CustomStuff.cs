/*
 * CustomStuff fills item slots 126 to 136 with extra prefabs. Each one is a clone of an existing
 * prefab or item (gcar02, gcar02full, gSzanko, items[75], gcar03engine, gbus, or inactive scene
 * roots), whose child transforms, components and tuning values are then rewritten. Every clone is
 * parented under the first child of this object, which is deactivated first, so the templates stay
 * inactive in the hierarchy. Each item is built inside its own try/catch, so a throw logs a
 * message and skips only the rest of that item. Later blocks read results of earlier ones: the
 * dashboard clone in items[136] and the paint material picked up while building items[132] are
 * reused further down, and items[134] is cloned from the finished items[132]. The method ends by
 * scheduling a delayed cheat-menu button click and starting the finishingTouches coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class itemdatabase : MonoBehaviour {

	public void CustomStuff(){//cars and stuff


		// The new container is appended as a child of this object; every Instantiate below targets
		// transform.GetChild(0), so the container is the parent only when it ends up first among
		// the children.
		new GameObject("customItems").transform.SetParent(transform);
		// Deactivating the container makes every clone placed under it inactive in the hierarchy,
		// so Awake, OnEnable and Update do not run on these templates while they sit here.
		transform.GetChild(0).gameObject.SetActive(false);


		//RHD LADA
		try{
			// Right-hand-drive variant: a gcar02 clone whose driver-side pieces are mirrored
			// across the car's local X axis by negating their local x, sometimes with a small
			// offset added after the negation.
			items[126] = Instantiate(gcar02, transform.GetChild(0));
			GameObject g = items[126];


			// Only the x of the steering wheel's parent is negated; y and z are kept, so a parent
			// at x = -0.35 moves to x = 0.35.
			g.GetComponent<carscript>().TsteerWheel.parent.localPosition = new Vector3(g.GetComponent<carscript>().TsteerWheel.parent.localPosition.x * -1, g.GetComponent<carscript>().TsteerWheel.parent.localPosition.y, g.GetComponent<carscript>().TsteerWheel.parent.localPosition.z);
			// The clutch takes the negated x of the gas pedal's parent, not its own. This must run
			// before the next line overwrites the gas position: gas at x = -0.3 puts the clutch at
			// 0.3.
			g.GetComponent<carscript>().PedalClutch.parent.localPosition = new Vector3(g.GetComponent<carscript>().PedalGas.parent.localPosition.x * -1, g.GetComponent<carscript>().PedalClutch.parent.localPosition.y, g.GetComponent<carscript>().PedalClutch.parent.localPosition.z);
			// The gas pedal is then pinned to x = 0.5 and raised 0.05 on its local y, so it sits
			// beside the moved clutch instead of being mirrored.
			g.GetComponent<carscript>().PedalGas.parent.localPosition = new Vector3(0.5f, g.GetComponent<carscript>().PedalGas.parent.localPosition.y + 0.05f, g.GetComponent<carscript>().PedalGas.parent.localPosition.z);
			g.GetComponent<carscript>().PedalBrake.parent.localPosition = new Vector3(g.GetComponent<carscript>().PedalBrake.parent.localPosition.x * -1, g.GetComponent<carscript>().PedalBrake.parent.localPosition.y, g.GetComponent<carscript>().PedalBrake.parent.localPosition.z);
			// The speedometer is mirrored and then shifted by 0.0165, the same offset the body
			// gets further down, so the gauge keeps its place relative to the flipped body: x =
			// 0.3 becomes -0.2835.
			g.GetComponent<carscript>().kmhmeter.T.transform.localPosition = new Vector3(g.GetComponent<carscript>().kmhmeter.T.transform.localPosition.x * -1 + 0.0165f, g.GetComponent<carscript>().kmhmeter.T.transform.localPosition.y, g.GetComponent<carscript>().kmhmeter.T.transform.localPosition.z);
			// blood1 is mirrored with no offset.
			g.GetComponent<carscript>().blood1.transform.localPosition = new Vector3(g.GetComponent<carscript>().blood1.transform.localPosition.x * -1, g.GetComponent<carscript>().blood1.transform.localPosition.y, g.GetComponent<carscript>().blood1.transform.localPosition.z);


			
			// Only usables flagged slideAble have their end, start and door transforms mirrored,
			// each with a +0.0163 shift after negation; all other usables keep their positions.
			foreach (usablescript us in g.GetComponentsInChildren<usablescript>()){	if (us.slideAble){
				us.TendPos.transform.localPosition = new Vector3(us.TendPos.transform.localPosition.x * -1 + 0.0163f, us.TendPos.transform.localPosition.y, us.TendPos.transform.localPosition.z);
				us.TstartPos.transform.localPosition = new Vector3(us.TstartPos.transform.localPosition.x * -1 + 0.0163f, us.TstartPos.transform.localPosition.y, us.TstartPos.transform.localPosition.z);
				us.TDoor.transform.localPosition = new Vector3(us.TDoor.transform.localPosition.x * -1 + 0.0163f, us.TDoor.transform.localPosition.y, us.TDoor.transform.localPosition.z);

			}}


			//													 ZAXIS FIX
			foreach (partslotscript ps in g.GetComponentsInChildren<partslotscript>()){	if (ps.transform.parent.gameObject.name.ToLower().Contains("kesztyutartorot")){
				// Every part slot whose parent name contains "kesztyutartorot" pins that parent to
				// x = -0.38. A parent holding several such slots is simply set to the same value
				// more than once.
				ps.transform.parent.localPosition = new Vector3(-0.38f, ps.transform.parent.localPosition.y, ps.transform.parent.localPosition.z);				

			}}


			// Only direct children of the car root are scanned; nested objects with matching names
			// are not touched.
			for (int i = 0; i < g.transform.childCount; i++){

				if(g.transform.GetChild(i).gameObject.name == "Kaszni"){// fix this fucker
					// The name test here is an exact, case-sensitive match, unlike the "handle"
					// test. A negative x scale mirrors the whole "Kaszni" subtree, and the +0.0165
					// shift matches the speedometer offset.
					g.transform.GetChild(i).localScale = new Vector3(g.transform.GetChild(i).localScale.x * - 1, g.transform.GetChild(i).localScale.y, g.transform.GetChild(i).localScale.z);
					g.transform.GetChild(i).localPosition = new Vector3(g.transform.GetChild(i).localPosition.x + 0.0165f, g.transform.GetChild(i).localPosition.y, g.transform.GetChild(i).localPosition.z);
				}else if (g.transform.GetChild(i).gameObject.name.ToLower().Contains("handle")){
					// Children whose names contain "handle" get a fixed x of 0.42 rather than a
					// negated one.
					g.transform.GetChild(i).localPosition = new Vector3(0.42f, g.transform.GetChild(i).localPosition.y, g.transform.GetChild(i).localPosition.z);
				}
				
			}


			// Swaps the two driver flags between seats. A seat with both flags loses driverSeat0.
			// A seat with only driverSeat1 gains driverSeat0 and becomes carscript.driverSeat.
			// Seats with only driverSeat0 are left alone, and if several seats qualify, the last
			// one visited wins.
			foreach(seatscript m in g.GetComponentsInChildren<seatscript>()){
				if (m.driverSeat0 && m.driverSeat1){
					m.driverSeat0 = false;
				}else if (m.driverSeat1){
					m.driverSeat0 = true;
					g.GetComponent<carscript>().driverSeat = m;

				}
			}




			//													 ENGINE MOVEMENT FIX

			GameObject newEnginemoveController = Instantiate(g.GetComponent<carscript>().EngineMove, g.GetComponent<carscript>().EngineMove).gameObject;
	
			// The copy is created as a child of the original EngineMove, so it follows that
			// transform's motion, and its -1 x scale mirrors everything inside it.
			newEnginemoveController.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);// anything on the other side of the 2D plane
			



			//													 TRANSMISSSION FIX

			carscript.gearc[] rhdGears = new carscript.gearc[7];
			// CopyTo assumes the Lada has exactly six gears. More than seven would throw and fewer
			// would leave null entries before index 6. The new seventh gear is an extra forward
			// gear with ratio 0.88.
			g.GetComponent<carscript>().gears.CopyTo(rhdGears, 0);
			// The added gear comes from a plain constructor, so fields other than freeRun and
			// ratio keep the gearc defaults.
			rhdGears[6] = new carscript.gearc();
			rhdGears[6].freeRun = false;
			rhdGears[6].ratio = 0.88f;

			// Replacing the array makes index 6 a valid gear; the matching shifter position is
			// appended to TransmissionPos as the seventh entry just below.
			g.GetComponent<carscript>().gears = rhdGears;


			// The new position is cloned from TransmissionPos[2] and appended. The next lines
			// address it as index 6, which holds only while the list had exactly six entries
			// before the Add.
			g.GetComponent<carscript>().TransmissionPos.Add(Instantiate(g.GetComponent<carscript>().TransmissionPos[2], g.transform, false));
			// Mirrored from entry 2 and shifted by 0.07: a source x of 0.1 gives -0.1 + 0.07 =
			// -0.03.
			g.GetComponent<carscript>().TransmissionPos[6].localPosition = new Vector3(g.GetComponent<carscript>().TransmissionPos[2].localPosition.x * -1 + 0.07f, g.GetComponent<carscript>().TransmissionPos[2].localPosition.y, g.GetComponent<carscript>().TransmissionPos[2].localPosition.z);
			// A reflection across the car's YZ plane keeps rotation about X and negates rotation
			// about Y and Z, which is why only the y and z Euler angles change sign.
			g.GetComponent<carscript>().TransmissionPos[6].localEulerAngles = new Vector3(g.GetComponent<carscript>().TransmissionPos[2].localEulerAngles.x, g.GetComponent<carscript>().TransmissionPos[2].localEulerAngles.y * -1, g.GetComponent<carscript>().TransmissionPos[2].localEulerAngles.z * -1);
			


			//													BRAKES FIXED
			g.GetComponent<carscript>().brakePower *= 1.8f;

			//													 HEADLIGHTS FIX
			
			GameObject HL = Instantiate(g.GetComponent<carscript>().headlights[0].transform.parent.gameObject, Vector3.zero,new Quaternion(0.3f,-0.2f,0,0.9f), g.GetComponent<carscript>().headlights[0].transform.parent.parent);
			// The rotation given to Instantiate is in world space, so the same quaternion is
			// written again as a local rotation on the next line, after the local position is set
			// relative to the headlight's grandparent.
			HL.transform.localPosition = new Vector3(0.1f,0.425f,0.925f);
			HL.transform.localRotation = new Quaternion(0.3f,-0.2f,0,0.9f);
			

			// Only the first partslotscript under the copied headlight holder is checked. If it
			// holds a part, that part is destroyed, and its DT transform is then moved to the
			// slot's origin.
			if (HL.GetComponentInChildren<partslotscript>().part != null){ // remove thing on the back of it
				Destroy(HL.GetComponentInChildren<partslotscript>().part.gameObject);
			}
			HL.GetComponentInChildren<partslotscript>().DT.transform.localPosition = Vector3.zero;
			

			//													 ENGINE KESZLET NOKMMENT
			g.GetComponent<tosaveitemscript>().id = 126;
			// The save id is set to match the items index just used, so this clone saves and loads
			// under slot 126.
			g.name = "RHD Lada";

			// The reservoir fixture gets its own try, so a failure here logs its own message and
			// still leaves the mirrored car stored in items[126].
			try{
				Transform parentTransform = g.GetComponent<carscript>().EngineSlot.transform.parent;

				// Looks for the first inactive child of the engine slot's parent whose name
				// contains "006". On a match, parentTransform becomes that child, and i is set to
				// the child's own childCount, so the loop condition, now checked against the
				// child, ends the scan.
				for (int i = 0; i < parentTransform.childCount; i++) {
					if (!parentTransform.GetChild(i).gameObject.activeSelf && parentTransform.GetChild(i).gameObject.name.Contains("006")){

						parentTransform = parentTransform.GetChild(i);
						i = parentTransform.childCount;

					}

				}
				// With no match, parentTransform is still the engine slot's parent; if that parent
				// is active, the whole fixture is skipped.
				if(!parentTransform.gameObject.activeSelf){
					parentTransform.gameObject.SetActive(true);
					// goilcan is cloned as a sibling of the found "006" object. Its physics,
					// pickup, save and other listed components are stripped so it stays fixed to
					// the car and is not saved as a separate item.
					GameObject go = Instantiate(goilcan , parentTransform.transform.parent, false);
					Destroy(go.GetComponent<Rigidbody>());
					Destroy(go.GetComponent<pickupable>());
					Destroy(go.GetComponent<tosaveitemscript>());
					Destroy(go.GetComponent<visszarako>());
					Destroy(go.GetComponent<cheatedStuff>());
					Destroy(go.GetComponentInChildren<BoxCollider>());
					go.transform.localPosition = new Vector3(-0.487219f,0.01570832f,-0.1728886f);


					// Every mesh except those whose names contain "hole" is hidden, leaving only
					// the filler neck visible.
					foreach(MeshRenderer mr in go.GetComponentsInChildren<MeshRenderer>()){
						if(!mr.gameObject.name.ToLower().Contains("hole")){
							mr.gameObject.SetActive(false);
						}
					}
					go.GetComponentInChildren<tankcapscript>().nameString = "Brake Fluid Tank";

					// The cap is redirected to the found "006" object: its closed pose is taken
					// from that object's world position, and its open pose starts there before
					// being shifted -0.025 on X and +0.02 on Y in world space.
					go.GetComponentInChildren<tankcapscript>().TClosed.position = parentTransform.position;
					go.GetComponentInChildren<tankcapscript>().TCap = parentTransform;
					go.GetComponentInChildren<tankcapscript>().TOpen.transform.localPosition = go.GetComponentInChildren<tankcapscript>().TClosed.transform.localPosition;
					go.GetComponentInChildren<tankcapscript>().TOpen.transform.Translate(-0.025f,0.02f,0,Space.World);

					// The starting fluid amount is random between 0.25 and 2.75 each time this
					// runs. The tankscript is then disabled, with rigidbody, drinking and bullet
					// holes switched off.
					go.GetComponent<tankscript>().F.C = Random.Range(0.25f,2.75f);
					go.GetComponent<tankscript>().noRB = true;
					go.GetComponent<tankscript>().noDrink = true;
					go.GetComponent<tankscript>().noShootHole = true; // because it has a coloured liquid
					go.GetComponent<tankscript>().enabled = false;

					go.name = "Brake Fluid Reservoir";
					
				}				
			}catch{
				Debug.Log("this brake tank is stupid");
			}
		}catch{
			Debug.Log("RHD Lada failed");
		}
		//RHD LADA END

		//TESLA
		try{
			// The texture path is built from Application.dataPath plus the Managed folder with
			// backslash separators; the same file is requested here, again further down, and
			// finally with a target renderer.
			StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));//paint

			// Custom truck built on a gcar02full clone: an OBJ body replaces the stock shell, most
			// stock bodywork is hidden, and the drivetrain is reworked further down.
			GameObject go = Instantiate(gcar02full, transform.GetChild(0));
			go.name = "Tesla Cybertruck";
			items[127] = go;
			
			GameObject cybertruck = new GameObject("cybertruck");
			cybertruck.transform.SetParent(go.transform, false);
			// OBJLoader reads tesla.obj from the same Managed folder. The mesh is scaled to 0.01
			// and lowered 0.5 so it sits around the car's origin.
			cybertruck.AddComponent<MeshFilter>().mesh = OBJLoader.ImportFile(Application.dataPath + "\\Managed\\tesla.obj");
			cybertruck.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			cybertruck.transform.localPosition = new Vector3(0,-0.5f,0);
			

			// The imported mesh also serves as the collider. It is made convex because Unity only
			// supports convex mesh colliders on non-kinematic rigidbodies.
			cybertruck.AddComponent<MeshCollider>().sharedMesh = cybertruck.GetComponent<MeshFilter>().mesh;
			cybertruck.GetComponent<MeshCollider>().convex = true;// make it collide

			// An extra trigger box 2.5 x 1 x 0.5 centred 5 units ahead on local Z. Being a
			// trigger, it registers overlaps but does not block anything physically.
			go.AddComponent<BoxCollider>().size = new Vector3(2.5f,1f,0.5f); // also necessary
			go.GetComponent<BoxCollider>().center = new Vector3(0,0,5);
			go.GetComponent<BoxCollider>().isTrigger = true;


			StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png"));//paint


			// Direct children are handled by the first substring that matches, in this order: hide
			// (kaszni, wind, mission, tarto, hand, clutch), then shrink the engine, then prune
			// inside "collide" children. A name containing both "kaszni" and "engine" is hidden,
			// not shrunk.
			for (int i = 0; i < go.transform.childCount; i++){
				if (go.transform.GetChild(i).name.ToLower().Contains("kaszni") || go.transform.GetChild(i).name.ToLower().Contains("wind") || go.transform.GetChild(i).name.ToLower().Contains("mission") || go.transform.GetChild(i).name.ToLower().Contains("tarto") || go.transform.GetChild(i).name.ToLower().Contains("hand") || go.transform.GetChild(i).name.ToLower().Contains("clutch")){
					go.transform.GetChild(i).gameObject.SetActive(false);
				}else if (go.transform.GetChild(i).name.ToLower().Contains("engine")){//change the engine's appearance
					// The engine moves 0.5 along its own Z and is scaled to 0.1 on all axes.
					go.transform.GetChild(i).Translate(0,0,0.5f);
					go.transform.GetChild(i).localScale = new Vector3(0.1f,0.1f,0.1f);
				}else  if (go.transform.GetChild(i).name.ToLower().Contains("collide")){						//remove stuff
					for (int j = 0; j < go.transform.GetChild(i).transform.childCount; j++){
						// Inside a "collide" child, only grandchildren whose names contain roof,
						// kesztyutaro, window, fal or talaj are deactivated; other collider pieces
						// stay.
						if (go.transform.GetChild(i).GetChild(j).name.ToLower().Contains("roof") || go.transform.GetChild(i).GetChild(j).name.ToLower().Contains("kesztyutaro") || go.transform.GetChild(i).GetChild(j).name.ToLower().Contains("window") || go.transform.GetChild(i).GetChild(j).name.ToLower().Contains("fal") || go.transform.GetChild(i).GetChild(j).name.ToLower().Contains("talaj")){
							go.transform.GetChild(i).GetChild(j).gameObject.SetActive(false);
						}
					}
				}
			}



			// Save id 127 matches the items slot used above.
			go.GetComponent<tosaveitemscript>().id = 127;


			// GetComponentsInChildren also returns the root's own component; the reference test
			// skips it, so only nested save components are disabled.
			foreach(tosaveitemscript g in go.GetComponentsInChildren<tosaveitemscript>()){// TO SAVE/LOAD
				if (g != go.GetComponent<tosaveitemscript>()){
					g.enabled = false;
				}
			}


			// The root save component is explicitly re-enabled, kept in memory and set to manual
			// start after the nested ones are turned off.
			go.GetComponent<tosaveitemscript>().enabled = true;
			go.GetComponent<tosaveitemscript>().removeFromMemory = false;
			go.GetComponent<tosaveitemscript>().manualStart = true;


			//															WHEELS

			foreach(WheelCollider wc in go.GetComponentsInChildren<WheelCollider>()){
				// Wheel names decide the moves: a name starting with F goes 0.475 forward, one
				// starting with R goes 0.8 back; a name ending in L goes 0.2 left, one ending in R
				// goes 0.2 right. Each wheel is also raised 0.2, all in its own local space. "FL"
				// ends at (-0.2, 0.2, 0.475).
				if (wc.gameObject.name.StartsWith("F")){
					wc.transform.Translate(0,0,0.475f);
				}else if(wc.gameObject.name.StartsWith("R")){
					wc.transform.Translate(0,0,-0.8f);
				}

				if (wc.gameObject.name.EndsWith("L")){
					wc.transform.Translate(-0.2f,0,0);
				}else if(wc.gameObject.name.EndsWith("R")){
					wc.transform.Translate(0.2f,0,0);
				}
				

				wc.transform.Translate(0,0.2f,0);


				// The wheel graphic and the collider transform are both scaled 1.5 so the visible
				// tyre stays matched to the collider.
				wc.GetComponent<wheelgraphicsscript>().T.localScale = new Vector3(1.5f,1.5f,1.5f);
				wc.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
				

				// WheelFrictionCurve is a struct, so the copy must be written back to take effect.
				// Stiffness is multiplied by 500, e.g. 1 becomes 500.
				WheelFrictionCurve wfc = wc.forwardFriction;
				wfc.stiffness *= 500;
				wc.forwardFriction = wfc;


				wfc = wc.sidewaysFriction;
				wfc.stiffness *= 500;
				wc.sidewaysFriction = wfc;

				
			}
			
			
			// Painting black is attempted in its own try. The condition script is then disabled
			// and marked started whether or not the paint call succeeded.
			try{
				go.GetComponent<partconditionscript>().StartPaint(0,Color.black);
			}catch{
				Debug.Log("faild at condition");
			}
			go.GetComponent<partconditionscript>().enabled = false;
			go.GetComponent<partconditionscript>().started = true;



			// The steering wheel's parent is placed at a fixed local position rather than derived
			// from its old one.
			go.GetComponent<carscript>().TsteerWheel.parent.transform.localPosition = new Vector3(-0.5f,0.7f,1);

			//															SPEEDOMETER
			go.GetComponent<carscript>().KmhObj.transform.localPosition = new Vector3(-4,51,0.3f);
			// The speedometer object gets zero local rotation and is forced active after being
			// moved.
			go.GetComponent<carscript>().KmhObj.transform.localEulerAngles = Vector3.zero;
			go.GetComponent<carscript>().KmhObj.SetActive(true);


			// These Translate calls use each text's own local space. Right alignment on the
			// temperature text makes longer strings grow leftward from its anchor.
			go.GetComponent<carscript>().TmotorRpm.transform.Translate(-0.15f,-0.08f,-0.01f);
			go.GetComponent<carscript>().TTank.transform.Translate(0.1f,-0.125f,-0.03f);
			go.GetComponent<carscript>().Tgear.transform.Translate(-0.25f,-0.025f,-0.025f);
			go.GetComponent<carscript>().Ttemp.transform.Translate(0.05f,-0.1f,0);
			go.GetComponent<carscript>().Ttemp.alignment = TextAnchor.MiddleRight;
			go.GetComponent<carscript>().TDistance.transform.Translate(0.15f,0.0175f,-0.03f);



			// The pedal parents get fixed positions, and the brake parent is widened to twice its
			// width on local X.
			go.GetComponent<carscript>().PedalBrake.parent.transform.localPosition = new Vector3(-0.45f,0.4f,1.3f);
			go.GetComponent<carscript>().PedalBrake.parent.localScale = new Vector3(2,1,1);
			go.GetComponent<carscript>().PedalGas.parent.transform.localPosition = new Vector3(-0.3f,0.4f,1.3f);
			



			//															IMPROVING QUALITIES
			go.GetComponent<carscript>().WHDriven.AddRange(go.GetComponent<carscript>().WHSteer); // drive the back wheels

			// brakePower is scaled relative to the prefab value, so a base of 100 becomes 750.
			go.GetComponent<carscript>().brakePower *= 7.5f;// i need to stop
			
			
			// The interior light switch object stays active but its mesh and sound are disabled,
			// and it is moved to a fixed spot.
			go.GetComponent<carscript>().interiorLightswitch.gameObject.GetComponent<MeshRenderer>().enabled = false;
			go.GetComponent<carscript>().interiorLightswitch.gameObject.GetComponent<AudioSource>().enabled = false;// because you can't push the switch
			go.GetComponent<carscript>().interiorLightswitch.gameObject.transform.localPosition = new Vector3(0,1,0.3f);// because

			// nodeath is set on the car script.
			go.GetComponent<carscript>().nodeath = true;

			// The centre-of-mass transform is moved 0.25 down along its local Y.
			go.GetComponent<carscript>().centerOfMass.Translate(0,-0.25f,0);

			//															ENGINE

			if (go.GetComponent<carscript>().Engine == null){
				// If carscript.Engine is unassigned, the first enginescript found under the car is
				// used. All of the drivetrain tuning below runs only when an engine was found
				// either way.
				go.GetComponent<carscript>().Engine = go.GetComponentInChildren<enginescript>();
			}



			if (go.GetComponent<carscript>().Engine != null){

				// Automatic shifting is forced, the Transmission reference is cleared, and the
				// gear table is rebuilt as three free-running gears with ratios -1, 0 and 1 at
				// indexes 0, 1 and 2.
				go.GetComponent<carscript>().forceAutoTransmission = true;

				go.GetComponent<carscript>().gears = new carscript.gearc[3];
				go.GetComponent<carscript>().Transmission = null;

				for (int i = 0; i < go.GetComponent<carscript>().gears.Length; i++){
					go.GetComponent<carscript>().gears[i] = new carscript.gearc();
					go.GetComponent<carscript>().gears[i].freeRun = true;
				}
				go.GetComponent<carscript>().gears[0].ratio = -1;
				go.GetComponent<carscript>().gears[1].ratio = 0;
				go.GetComponent<carscript>().gears[2].ratio = 1;


				// Engine response is retuned with fixed values that replace the prefab's rather
				// than scaling them, and shutdownRpm is set to -1.
				go.GetComponent<carscript>().Engine.rpmChange = 0.5f;
				go.GetComponent<carscript>().Engine.maxNm = 10000;//1000hp
				
				go.GetComponent<carscript>().Engine.modifier = 420;// cause it's electric
				go.GetComponent<carscript>().Engine.shutdownRpm = -1;



				// Both looping engine sounds are disabled and the starter volume is zeroed.
				go.GetComponent<carscript>().Engine.SAlap.enabled = false;
				go.GetComponent<carscript>().Engine.SMotor.enabled = false;
				go.GetComponent<carscript>().Engine.SStartVolume = 0;

				// Consumption is scaled relative to the prefab: a C of 0.01 becomes 0.2.
				go.GetComponent<carscript>().Engine.FuelConsumption.C *= 20;

				// The engine's save component is also disabled, so together with id 0 and
				// removeFromMemory it is left out of the car's save data.
				go.GetComponent<carscript>().Engine.GetComponent<tosaveitemscript>().removeFromMemory = true;
				go.GetComponent<carscript>().Engine.GetComponent<tosaveitemscript>().id = 0;//to prevent it being saved and loaded(i want to spawn in the engine)
				go.GetComponent<carscript>().Engine.GetComponent<tosaveitemscript>().enabled = false;

				// The car root's own tankscript becomes Tank and is filled to maxC before Upd
				// runs. If the root has no tankscript, the throw is caught here and only "tank" is
				// logged.
				try{// to make the battery last shorter
					go.GetComponent<carscript>().Tank = go.GetComponent<carscript>().gameObject.GetComponent<tankscript>();
					go.GetComponent<carscript>().Tank.F.C =  go.GetComponent<carscript>().Tank.F.maxC;
					go.GetComponent<carscript>().Tank.Upd();
				}catch{
					Debug.Log("tank");
				}
			}



			
			
		//							(stupid)Reverse camera		
			try{
				
				//rear screen
				GameObject Rscreenfolder = new GameObject("Reverse");
				// A rear camera renders into a texture shown on a small dashboard quad. Everything
				// is grouped under one "Reverse" object so it can be toggled as a whole.
				Rscreenfolder.transform.SetParent(go.transform, false);
				Rscreenfolder.transform.localPosition = Vector3.zero;

				GameObject cameraT = new GameObject("Camera");
				cameraT.transform.SetParent(Rscreenfolder.transform, false);
				// The camera sits 3 units behind the origin, 0.5 up, turned 180 degrees on Y to
				// face backward.
				cameraT.transform.localPosition = new Vector3(0,0.5f,-3);
				cameraT.transform.localEulerAngles = new Vector3(0,180,0);
				




				GameObject g = new GameObject("Screen");
				g.transform.SetParent(Rscreenfolder.transform, false);

				g.transform.localPosition = new Vector3(0,0.75f,1.0575f);
				// The tiny negative Z scale flattens the borrowed gerror mesh into a plate and
				// flips it on Z. The 360 degree yaw is equivalent to 0, leaving only the 18 degree
				// tilt.
				g.transform.localScale = new Vector3(0.3f,0.175f,-0.001f);
				g.transform.localEulerAngles = new Vector3(18,360,0);
				g.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;
				g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Standard Unlit"));

				// The render texture is 320 x 200 with a 16-bit depth buffer. The camera below
				// writes into the same instance the screen material displays.
				g.GetComponent<MeshRenderer>().material.mainTexture = new RenderTexture(320,200, 16);


				cameraT.AddComponent<Camera>().targetTexture = (RenderTexture)g.GetComponent<MeshRenderer>().material.mainTexture;
				// The draw distance is read once, at build time, from mainscript.M.Settings and
				// multiplied by 5; later settings changes do not reach this camera.
				cameraT.GetComponent<Camera>().farClipPlane = mainscript.M.Settings.FMirrorDrawDistance * 5;
				cameraT.GetComponent<Camera>().fieldOfView = 85;


				// The whole rear-view group is left inactive, so neither the camera nor the screen
				// runs in the prefab as built.
				Rscreenfolder.SetActive(false);
			
			}catch(System.Exception e){
				Debug.Log("screen failed:\n" + e);
			}


		//													SEATS
			foreach(seatscript GO in go.GetComponentsInChildren<seatscript>()){
				// Every seat with a sit position is raised 0.45 on its local Y. The driverSeat0
				// seat also shifts -0.1 sideways and 0.22 forward and faces 15 degrees; a
				// driverSeat1 seat shifts +0.1 instead.
				if (GO.sitPos != null){
					GO.sitPos.Translate(0,0.45f,0);// make the player sit deeper in the seat because the steering wheel is lower
					if (GO.driverSeat0){
						GO.sitPos.Translate(-0.1f,0,0.22f);
						GO.defYrot = 15;
					}else if(GO.driverSeat1){
						GO.sitPos.Translate(0.1f,0,0.22f);
					}
					
				}

				// A seat's box collider is kept only when the seat's parent also has a seatscript;
				// otherwise it is destroyed.
				if (GO.GetComponent<BoxCollider>() != null){
					if (GO.transform.parent.gameObject.GetComponent<seatscript>() != null){// it's a good seat

						if (GO.transform.parent.gameObject.name.ToLower().Contains("front")){
							GO.GetComponent<BoxCollider>().size = new Vector3(0.75f,1.5f,1);
							// Front seats pick their collider centre from the parent's side: a
							// positive parent x gives +0.32, anything else -0.32.
							if (GO.transform.parent.localPosition.x > 0){
								GO.GetComponent<BoxCollider>().center = new Vector3(0.32f,0.5f,0.5f);
							}else{
								GO.GetComponent<BoxCollider>().center = new Vector3(-0.32f,0.5f,0.5f);
							}
						}else{
							GO.GetComponent<BoxCollider>().size = new Vector3(0.65f,1.5f,1);
							// Other seats: a parent x above 0.25 gives centre x 0.3, below -0.25
							// gives -0.3, anything between gives 0. For example, -0.1 gives 0.
							GO.GetComponent<BoxCollider>().center = new Vector3(GO.transform.parent.localPosition.x > 0.25f ? 0.3f : GO.transform.parent.localPosition.x < -0.25f ? -0.3f : 0,0.5f,0);
						}

						GO.transform.localEulerAngles = Vector3.zero;

						// The kept seat colliders become triggers after their rotation is zeroed,
						// so they no longer block movement.
						GO.GetComponent<BoxCollider>().isTrigger = true;
						

					}else{
						Destroy(GO.GetComponent<BoxCollider>());
					}
				}
				
				
			}


		//										HANDBRAKE pickup move
			go.GetComponentInChildren<attachTargetscript>().gameObject.transform.Translate(0,-0.2f,-1);
			// Handbrake mount: the attach target moves 0.2 down and 1 back in its own space, its
			// target's grandparent is placed at z -2.6 and 0.1 lower and tilted to 313.5 degrees
			// on X, and the pickup sphere's radius is multiplied by 4.
			go.GetComponentInChildren<attachTargetscript>().target.parent.parent.transform.localPosition = new Vector3(0 , go.GetComponentInChildren<attachTargetscript>().target.parent.parent.transform.localPosition.y - 0.1f, -2.6f);
			go.GetComponentInChildren<attachTargetscript>().target.parent.parent.localEulerAngles = new Vector3(313.5f, 0 , 0);
			go.GetComponentInChildren<attachTargetscript>().gameObject.GetComponent<SphereCollider>().radius *= 4;

			// A zero scale collapses the target's grandparent and everything under it to a point,
			// so none of its meshes show.
			go.GetComponentInChildren<attachTargetscript>().target.parent.parent.localScale = Vector3.zero;
			





		//											DASHBOARD
			foreach(partscript p in go.GetComponentsInChildren<partscript>()){

				// Every part with a save component except ids 48 and 39 is marked
				// removeFromMemory. The following if is a separate statement, but its conditions
				// exclude the ids handled here.
				if (p.GetComponent<tosaveitemscript>() != null && p.GetComponent<tosaveitemscript>().id != 48 && p.GetComponent<tosaveitemscript>().id != 39){
					p.GetComponent<tosaveitemscript>().removeFromMemory = true;
					

				}if (p.GetComponent<tosaveitemscript>() != null && p.GetComponent<tosaveitemscript>().id == 48){// handbrake
				
					// The id 48 part keeps its script but has all meshes hidden, its first
					// collider disabled and its save component disabled, and its T parent moved.
					foreach(MeshRenderer mr in p.GetComponentsInChildren<MeshRenderer>()){mr.enabled = false;}

					p.GetComponentInChildren<MeshRenderer>().enabled = false;

					p.GetComponentInChildren<Collider>().enabled = false;
					p.T.parent.localPosition = new Vector3(p.T.parent.localPosition.x, 0.5f, 2.75f);
					p.GetComponent<tosaveitemscript>().enabled = false;

				}else if (p.GetComponent<tosaveitemscript>() != null && p.GetComponent<tosaveitemscript>().id == 39){//radio
					// The id 39 part is stretched into a flat 1.5 x 2.9 x 0.1 panel tilted 18
					// degrees; its child meshes are then hidden or nudged on Y by name.
					p.transform.parent.localPosition = new Vector3(0, 0.75f, 1.06f);
					p.transform.localScale = new Vector3(1.5f,2.9f,0.1f);
					p.transform.localEulerAngles = new Vector3(18,0,0);



					foreach(MeshRenderer mr in p.GetComponentsInChildren<MeshRenderer>()){
						if (mr.gameObject.name.ToLower().Contains("gomb")){
							mr.gameObject.SetActive(false);
						}else if(mr.gameObject.name.ToLower().Contains("plex")){
							mr.gameObject.SetActive(false);
						}else if(mr.gameObject.name.ToLower().Contains("radio")){
							mr.gameObject.SetActive(false);
						}else if(mr.gameObject.name.ToLower().Contains("jelzo")){
							mr.transform.localPosition = new Vector3(mr.transform.localPosition.x, -0.0115f, mr.transform.localPosition.z);
						}else if(mr.gameObject.name.ToLower().Contains("cube")){
							mr.transform.localPosition = new Vector3(mr.transform.localPosition.x, -0.0125f, mr.transform.localPosition.z);
						}
					}

					// Every box collider on the id 39 part gets the same small size and is lowered
					// and pulled back 0.05 from its old centre.
					foreach(BoxCollider bc in p.GetComponentsInChildren<BoxCollider>()){
						bc.size = new Vector3(0.025f, 0.1f, 0.2f);
						bc.center = new Vector3(bc.center.x, -0.01f, bc.center.z - 0.05f);
					}


				}
			}



			//										PARTSLOTS
			foreach (partslotscript PS in go.GetComponentsInChildren<partslotscript>()){
				//all to prevent cheats
				PS.cantCraft = true;
				// The crafting flags are set on every slot, including the engine slot.
				PS.cantUnCraft = true;

				// Only occupied slots whose part contains no enginescript, whose grandparent name
				// contains "slots", and whose part has a save id other than 48 or 39 get their
				// part hidden.
				if (PS.part != null && PS.part.GetComponentInChildren<enginescript>() == null){//if it doesn't have an engine


					if (PS.transform.parent.parent.name.ToLower().Contains("slots")){
						if (PS.part.GetComponent<tosaveitemscript>() != null && PS.part.GetComponent<tosaveitemscript>().id != 48 && PS.part.GetComponent<tosaveitemscript>().id != 39){
							PS.part.gameObject.SetActive(false);
							if (PS.part.GetComponent<tosaveitemscript>().id == 40)
							{//rear view mirror
								PS.part.transform.parent.gameObject.SetActive(false);// because the holder is a child//pinky
							}
						}
						
					}
				}
			}

			//paint
			Material paint = new Material(Shader.Find("Standard"));
			// The paint starts with mainscript.loadTexture before the truck texture is requested
			// for this renderer below.
			paint.mainTexture = mainscript.loadTexture;
			

			//https://docs.unity3d.com/ScriptReference/Material-renderQueue.html
			paint.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
			// Source One with destination OneMinusSrcAlpha is premultiplied-alpha blending on the
			// Standard shader; ZWrite 1 keeps depth writes on.
			paint.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			paint.SetInt("_ZWrite", 1);
        	paint.DisableKeyword("_ALPHATEST_ON");
        	paint.EnableKeyword("_ALPHABLEND_ON");
        	paint.EnableKeyword("_ALPHAPREMULTIPLY_ON");
        	// A renderQueue of -1 tells Unity to use the queue defined by the shader.
        	paint.renderQueue = -1;

			// Metallic is set to 0.8.
			paint.SetFloat("_Metallic", 0.8f);

			//https://answers.unity.com/questions/651136/c-reference-to-transparency-mode-rendering-mode-fr.html

			cybertruck.AddComponent<MeshRenderer>().material = paint;
			// This request passes the body's renderer as the target, and the same file path is
			// stored on a setURLtexture component on the body.
			StartCoroutine(mainscript.getTexture("file:///" + Application.dataPath + "\\Managed\\tesla.png", cybertruck.GetComponent<MeshRenderer>()));
			cybertruck.AddComponent<setURLtexture>().URL =  "file:///" + Application.dataPath + "\\Managed\\tesla.png";

	

	}catch(System.Exception ex){
		// The exception text is included in the log, unlike the bare catches used elsewhere in
		// this method.
		Debug.Log("Tesla CyberTruck failed:\n" + ex);
	}

		// CybertTruck end
		

		//START OF AIRPLANES
		try{
			// Slot 128 is a gSzanko clone with its first child hidden, carrying the first airplane
			// model from the AirPlaneSpawnScript found on this object or a parent.
			items[128] = Instantiate(gSzanko, transform.GetChild(0).transform);
			items[128].transform.GetChild(0).gameObject.SetActive(false);

			
			
			// The airplane model becomes a child of the clone. The first mesh renderer's object
			// gets a convex MeshCollider built from the first MeshFilter found under the airplane.
			GameObject airplane = Instantiate(GetComponentInParent<AirPlaneSpawnScript>().AirPlanePrefab[0], items[128].transform);
			airplane.GetComponentInChildren<MeshRenderer>().gameObject.AddComponent<MeshCollider>().sharedMesh = airplane.GetComponentInChildren<MeshFilter>().mesh;
			airplane.GetComponentInChildren<MeshCollider>().convex = true;

			airplane.transform.localPosition = new Vector3(0,0.5f,-1);
			// Every BoxCollider under items[128], including any on the airplane model, is
			// adjusted: seat colliders move 0.25 up and 2.25 back with height 0.75, and the rest
			// get a (1, 1, 5) scale, with any X tilt zeroed.
			foreach(BoxCollider bc in items[128].GetComponentsInChildren<BoxCollider>()){
				if (bc.gameObject.GetComponent<seatscript>() != null){
					bc.transform.Translate(0,0.25f,-2.25f);
					bc.size = new Vector3(bc.size.x, 0.75f, bc.size.z);

				}else{
					bc.transform.localScale = new Vector3(1,1,5);

					if (bc.transform.localEulerAngles.x != 0){
						bc.transform.localEulerAngles = Vector3.zero;
					}

				}
			}


			// The stock collider group is both deactivated and scaled to zero. Push speed is
			// multiplied by 7.5 and rotation speed by 2.5.
			items[128].GetComponent<szankoscript>().Colliders.SetActive(false);
			items[128].GetComponent<szankoscript>().Colliders.transform.localScale = Vector3.zero;
			items[128].GetComponent<szankoscript>().pushSpeed *= 7.5f;
			items[128].GetComponent<szankoscript>().rotSpeed *= 2.5f;

			// The item takes the airplane prefab's name and save id 128.
			items[128].name = GetComponentInParent<AirPlaneSpawnScript>().AirPlanePrefab[0].gameObject.name;
			items[128].GetComponent<tosaveitemscript>().id = 128;
			//END OF JET



			//START OF PROPELLOR PLANE
			items[129] = Instantiate(items[75], transform.GetChild(0).transform);//pallet
			
			
			// The mesh renderer and filter on the copy of items[75] are destroyed, so only the
			// airplane model shows.
			Destroy(items[129].GetComponent<MeshRenderer>());
			Destroy(items[129].GetComponent<MeshFilter>());
			// The second airplane prefab is added as a child, and the mesh collider is then built
			// from the first MeshFilter under the transform at child index 0.
			Instantiate(GetComponentInParent<AirPlaneSpawnScript>().AirPlanePrefab[1], items[129].transform);
			items[129].transform.GetChild(0).GetComponentInChildren<MeshRenderer>().gameObject.AddComponent<MeshCollider>().sharedMesh = items[129].transform.GetChild(0).GetComponentInChildren<MeshFilter>().mesh;
			items[129].transform.GetChild(0).GetComponentInChildren<MeshCollider>().convex = true;

			// The existing box collider is resized to 1 x 1 x 5.
			items[129].GetComponent<BoxCollider>().size = new Vector3(1,1,5);



			// A second box collider of 3 x 0.5 x 0.75 is added on top of the resized one.
			items[129].AddComponent<BoxCollider>().size = new Vector3(3,0.5f,0.75f); // also necessary


			// Name from the second airplane prefab and save id 129.
			items[129].name = GetComponentInParent<AirPlaneSpawnScript>().AirPlanePrefab[1].gameObject.name;
			items[129].GetComponent<tosaveitemscript>().id = 129;
			//END OF PROPELLOR PLANE
		}catch(System.Exception ex){
			// Both airplanes share this try, so a throw while building the second leaves the first
			// stored in items[128] already configured.
			Debug.Log("areoplanes failed\n" + ex);
		}
		//END OF AIRPLANES


		try{
			// Copies the weapon icon from gbbgun's weapon script onto items[64]'s. A throw is
			// caught and only logged.
			items[64].GetComponentInChildren<weaponscript>().weaponIcon = gbbgun.GetComponentInChildren<weaponscript>().weaponIcon;
		}catch{
			Debug.Log("magnum repairs failed");
		}


		//													LAWNMOWER AND GUITAR
		try{
			// The root list is copied before iterating. Only inactive scene roots are examined:
			// one whose first child's name contains "bass" becomes slot 130, and one whose own
			// name contains "lawn" becomes slot 131. If several roots match, the last one found
			// wins.
			foreach (GameObject go in new List<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects())) {
				if (!go.activeSelf){
					if(go.transform.childCount != 0 && go.transform.GetChild(0).name.ToLower().Contains("bass")){
						items[130] = Instantiate(go, transform.GetChild(0));
						// The bass root gets a new tosaveitemscript with id 130. SetActive(true)
						// activates the clone itself, but it stays inactive in the hierarchy
						// because the container is inactive.
						items[130].AddComponent<tosaveitemscript>().id = 130;
						items[130].SetActive(true);
						items[130].name = "Bass Guitar";

					}else if(go.name.ToLower().Contains("lawn")){
						// The mower is built on a gcar03engine clone whose first child is hidden.
						// The mower model is cloned under a new pivot, and that pivot is handed to
						// the engine as TMove so the model moves with the engine motion.
						items[131] = Instantiate(gcar03engine, transform.GetChild(0));
						items[131].SetActive(true);
						items[131].name = "Lawn Mower";
						items[131].transform.GetChild(0).gameObject.SetActive(false);

						GameObject pivot = new GameObject();
						pivot.name = "lawnmower pivot";
						pivot.transform.SetParent(items[131].transform, false);
						pivot.transform.localPosition = Vector3.zero;
						
						Instantiate(go, pivot.transform, false);
						pivot.transform.GetChild(0).gameObject.SetActive(true);
						pivot.transform.GetChild(0).transform.localPosition = new Vector3(-0.3f,0.8f,1.1f);

						// Every mesh under the pivot gets a convex MeshCollider.
						foreach(MeshFilter MF in pivot.GetComponentsInChildren<MeshFilter>()){
							MF.gameObject.AddComponent<MeshCollider>().convex = true;
						}

						items[131].GetComponent<tosaveitemscript>().id = 131;
						items[131].GetComponent<enginescript>().TMove = pivot.transform;// i need to wiggle

						// Example: with maxRpm 6000 and starterRpm 800, maxRpm becomes 5200; the
						// auto-shift limits are lowered the same way.
						items[131].GetComponent<enginescript>().maxRpm -= items[131].GetComponent<enginescript>().starterRpm;

						// This subtraction reads shutdownRpm before shutdownRpm is overwritten
						// with 200 a few lines below, so it uses the prefab value.
						items[131].GetComponent<enginescript>().autoShiftClutchRpm -= items[131].GetComponent<enginescript>().shutdownRpm;
						items[131].GetComponent<enginescript>().autoShiftMaxRpm -= items[131].GetComponent<enginescript>().starterRpm;
						items[131].GetComponent<enginescript>().autoShiftMinRpm -= items[131].GetComponent<enginescript>().starterRpm;

						items[131].GetComponent<enginescript>().modifier = 0.875f;
						items[131].GetComponent<enginescript>().rpmChange = 4;

						items[131].GetComponent<enginescript>().shutdownRpm = 200;
						items[131].GetComponent<enginescript>().maxMotorPitch = 0.8f;
						items[131].GetComponent<enginescript>().minMotorPitch = 0.6f;
						items[131].GetComponent<enginescript>().maxAlapPitch = 1f;
						items[131].GetComponent<enginescript>().minAlapPitch = 0.75f;
						// Fuel demand is scaled to three quarters of the prefab value.
						items[131].GetComponent<enginescript>().FuelConsumption.fuel *= 0.75f;
					}
					
				}
			}
		}catch{
			Debug.Log("guitar/mower failed");
		}
		//														VOLGA
		try{
			// Slot 132 is built from a gcar02full clone, with meshes copied from an inactive scene
			// root whose name contains "gaz" and parts moved to fit the new body.
			items[132] = Instantiate(gcar02full, transform.GetChild(0));
			items[132].name = "GAZ 24 Volga";
			items[132].GetComponent<tosaveitemscript>().id = 132;// to save it like a car(boooooooooring)

			// inrL stays null unless a partcondition named "leather" sits directly under the car.
			// Later Add calls on it need that part, and a null here throws into this section's
			// catch.
			partconditionscript inrL = null;//the moment where it is worth it using partcondition

			foreach (GameObject go in new List<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects())) {
				if (!go.activeSelf && go.name.ToLower().Contains("gaz")){//GAZ PARTS
					//metal part
					GameObject tt = Instantiate(go.transform.GetChild(1).gameObject, items[132].transform, false);// metal
					tt.transform.localPosition = new Vector3(0,0.2f,0);
					items[132].GetComponent<partconditionscript>().renderers.Add(tt.GetComponent<MeshRenderer>());

					//plastic/wooden part
					tt = Instantiate(go.transform.GetChild(0).gameObject, items[132].transform, false);// wood
					tt.transform.localPosition = new Vector3(0,0.2f,0);
					foreach (partconditionscript pcs in items[132].GetComponentsInChildren<partconditionscript>()){
						if (pcs.transform.parent == items[132].transform && pcs.gameObject.name.ToLower().Contains("metal")){
							pcs.renderers.Add(tt.GetComponent<MeshRenderer>());
						}else	if (pcs.transform.parent == items[132].transform && pcs.gameObject.name.ToLower().Contains("leather")){
							inrL = pcs;
						}
					}
				}
			}

			// Parts containing a usable are hidden by default. Only ids 41, 42, 49, 50, 40 and 39
			// are re-enabled and repositioned; all others stay inactive.
			foreach(partscript g in items[132].GetComponentsInChildren<partscript>()){
				if (g.gameObject.GetComponentInChildren<usablescript>()){
					g.gameObject.SetActive(false);

					if (g.gameObject.GetComponent<tosaveitemscript>() != null){
						
						if (g.gameObject.GetComponent<tosaveitemscript>().id == 41 || g.gameObject.GetComponent<tosaveitemscript>().id == 42){// front/back window

							g.gameObject.SetActive(true);// just usables enabled
							// The window holder is moved to the car root keeping its world pose,
							// then its x is stretched 1.1 times and its y and z are fixed.
							g.transform.parent.SetParent(items[132].transform, true);// can't have a timer enabled
							g.transform.parent.localPosition = new Vector3(g.transform.parent.localPosition.x *1.1f, 0.375f, 1.6f);
							
						}else if (g.gameObject.GetComponent<tosaveitemscript>().id == 49 || g.gameObject.GetComponent<tosaveitemscript>().id == 50){// 2 side door windows
							
							g.gameObject.SetActive(true);
							g.transform.parent.localPosition = new Vector3(g.transform.parent.localPosition.x, 0.85f, 0.55f);

						}else if (g.gameObject.GetComponent<tosaveitemscript>().id == 40){// the mirror

							g.gameObject.SetActive(true);
							g.transform.parent.localPosition = new Vector3(g.transform.parent.localPosition.x, g.transform.parent.localPosition.y, 0.6f);
							g.transform.parent.localEulerAngles = new Vector3(40f, 180, 0);
							// The mirror is turned a further 30 degrees about world X after its
							// holder gets a fixed local rotation.
							g.GetComponentInChildren<mirrorscript>().transform.Rotate(30f,0,0,Space.World);
						}else if (g.gameObject.GetComponent<tosaveitemscript>().id == 39){// radio, it would be hard to read the other one
							g.gameObject.SetActive(true);
							g.transform.parent.localPosition = new Vector3(0, 0.3506102f, 0.8246435f);
							g.transform.parent.localRotation = Quaternion.identity;

							GameObject radioPart = null;

							foreach (MeshRenderer mr in g.gameObject.GetComponentsInChildren<MeshRenderer>()){

								if (mr.gameObject.name.ToLower().Contains("radio")){
									// Each mesh whose name contains "radio" is cloned under the
									// car root with its world pose kept. If several match,
									// radioPart refers to the last clone.
									radioPart = Instantiate(mr.gameObject, items[132].transform, true);

								}
							}
							
							if (radioPart != null){
								//make cool black cassette
								radioPart.GetComponent<MeshRenderer>().material = new Material(radioPart.GetComponent<MeshRenderer>().material);
								// The tint goes to a separate material instance created for this
								// clone, so other users of the source material keep their colour.
								radioPart.GetComponent<MeshRenderer>().material.color = Color.black;

								// The negative Y scale mirrors the clone vertically while
								// enlarging it.
								radioPart.transform.localScale = new Vector3(100,-58,100);



							}


						}
					}

				}else if (g.transform.parent.gameObject.name.ToLower().Contains("bumper")){

					// Bumpers snap to z = 2.3 or -2.3 by the sign of their current z, so a front
					// bumper at 1.9 moves to 2.3.
					g.transform.parent.localPosition = new Vector3(g.transform.parent.localPosition.x, g.transform.parent.localPosition.y, g.transform.parent.localPosition.z > 0 ? 2.3f : -2.3f);
				
				}else if (g.transform.parent.gameObject.name.ToLower().Contains("headlight")){

					// Headlight holders are scaled outward: x 0.5 becomes 0.59375. Holders on the
					// negative-x side move a further 0.02 outward in world X.
					g.transform.parent.localPosition = new Vector3(g.transform.parent.localPosition.x * 1.1875f, g.transform.parent.localPosition.y * 0.95f, g.transform.parent.localPosition.z * 1.13f);
					if (g.transform.parent.localPosition.x < 0){
						g.transform.parent.Translate(-0.02f,0,0,Space.World);
					}
				}else if (g.gameObject.GetComponent<tosaveitemscript>().id == 27){// fuel pump gaugeplate and metal
					g.transform.parent.localRotation = Quaternion.identity;
					g.transform.parent.localPosition = new Vector3(-0.387631f, 0.3560578f, 0.7877629f);


					// The gauge plate reuses the gerror mesh with a Standard material set to alpha
					// test and premultiplied blending.
					Transform gauge = new GameObject("guagePlate").transform;
					gauge.SetParent(g.transform, false);
					gauge.gameObject.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;
					gauge.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));


					//https://docs.unity3d.com/ScriptReference/Material-renderQueue.html
					gauge.gameObject.GetComponent<MeshRenderer>().material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
					gauge.gameObject.GetComponent<MeshRenderer>().material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
					gauge.gameObject.GetComponent<MeshRenderer>().material.SetInt("_ZWrite", 1);
        			gauge.gameObject.GetComponent<MeshRenderer>().material.EnableKeyword("_ALPHATEST_ON");
        			gauge.gameObject.GetComponent<MeshRenderer>().material.DisableKeyword("_ALPHABLEND_ON");
        			gauge.gameObject.GetComponent<MeshRenderer>().material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
					gauge.gameObject.GetComponent<MeshRenderer>().material.SetFloat("_SmoothnessTextureChannel", 0.0f);
					// A render queue of 5000 draws the plate after every lower queue.
					gauge.gameObject.GetComponent<MeshRenderer>().material.renderQueue = 5000;
					

					// A scale of (-1, -1) flips the texture on both UV axes. The texture is then
					// downloaded from a remote URL into this renderer, and the URL is stored on
					// setURLtexture.
					gauge.gameObject.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(-1,-1);//fixing uv
					StartCoroutine(mainscript.getTexture("https://volga-dash.example/volgaDash.png", gauge.gameObject.GetComponent<MeshRenderer>()));
					gauge.gameObject.AddComponent<setURLtexture>().URL =  "https://volga-dash.example/volgaDash.png";





					gauge.localScale = new Vector3(0.5f, 0.1f, 0.01f);
					gauge.localPosition = new Vector3(0,0.005f,0.005f);


					//gauge part 2
					GameObject back = new GameObject("backGuagesPanel");
					back.transform.SetParent(gauge, false);

					back.transform.localPosition = new Vector3(0, -0.0225f, 0.5f);
					
					back.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;
					back.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Legacy Shaders/VertexLit"));
					back.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(-1,-1);//fixing uv
					
					// This object has no MeshFilter and a zero scale, so it draws nothing; it
					// exists to own the unlit material that meterscript receives as OnM.
					GameObject lit = new GameObject("ugh");
					lit.transform.SetParent(gauge, false);
					lit.transform.localScale = Vector3.zero;
					lit.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Standard Unlit"));
					lit.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(-1,-1);//fixing uv

					lit.AddComponent<setURLtexture>().URL =  "https://volga-dash.example/volgaDash.png";
					StartCoroutine(mainscript.getTexture("https://volga-dash.example/volgaDash.png", lit.GetComponent<MeshRenderer>()));

					// meterscript gets the back panel's renderer as R, the back panel's own
					// material as OffM and the unlit material as OnM.
					g.GetComponent<meterscript>().R = back.GetComponent<MeshRenderer>();
					g.GetComponent<meterscript>().OffM = back.GetComponent<MeshRenderer>().material;
					g.GetComponent<meterscript>().OnM = lit.GetComponent<MeshRenderer>().material;


					StartCoroutine(mainscript.getTexture("https://volga-dash.example/volgaDash.png", back.GetComponent<MeshRenderer>()));
					back.AddComponent<setURLtexture>().URL =  "https://volga-dash.example/volgaDash.png";
					
					//slate thing
					Transform dash = new GameObject("WoodLowerSection").transform;
					dash.SetParent(g.transform, false);

					dash.gameObject.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;
					dash.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
					dash.gameObject.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(0.01f,0.01f);

					dash.localScale = new Vector3(0.5f, 0.025f, 0.02f);
					dash.localPosition = new Vector3(0,-0.0575f,0.005f);

					// The lower panel joins inrL's renderer list, so it is painted together with
					// the leather part.
					inrL.renderers.Add(dash.gameObject.GetComponent<MeshRenderer>());//add it to the lower panal 

					foreach (MeshRenderer mr in g.GetComponentsInChildren<MeshRenderer>()){

						if (mr.gameObject.name.ToLower().Contains("doboz")){
							mr.enabled = false;
						}else if(mr.gameObject.name.ToLower().Contains("kijel")){
							mr.enabled = false;
							mr.gameObject.transform.localPosition = new Vector3(0, 0, 0.01f);
						}else if(mr.gameObject.name.ToLower().Contains("plex")){
							mr.gameObject.GetComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;
							mr.transform.localScale = new Vector3(0.5f, 0.125f, 0.02f);
							mr.transform.localPosition = new Vector3(0,-0.01f,0);
							mr.transform.localRotation = Quaternion.identity;
							mr.enabled = false;
						}else if(mr.gameObject.name.ToLower().Contains("temp")){
							mr.transform.localPosition = new Vector3(-0.325f,0,0);
						}else if(mr.gameObject.name == "0"){//the main panel
							// A renderer named exactly "0" resizes and moves its grandparent
							// instead of itself.
							mr.transform.parent.parent.transform.localScale = new Vector3(1.33f, 1.36f, 1f);
							mr.transform.parent.parent.transform.localPosition = new Vector3(-0.00077f, -0.0125f, 0.015f);
						}
					}
					//replace meters
					meterscript.meterstuff ms;

					//rpm

					ms = new meterscript.meterstuff();
					// Each new needle is a copy of the first mutatoscript found, placed beside it
					// under the same parent. The tipus string assigned here is what the
					// positioning loop below switches on.
					ms.mutato = Instantiate(g.GetComponentInChildren<mutatoscript>().gameObject, g.GetComponentInChildren<mutatoscript>().transform.parent, false).GetComponent<mutatoscript>();
					ms.tipus = "rpm";
					g.GetComponent<meterscript>().mutatok.Add(ms);
					
					//battery
					ms = new meterscript.meterstuff();
					ms.mutato = Instantiate(g.GetComponentInChildren<mutatoscript>().gameObject, g.GetComponentInChildren<mutatoscript>().transform.parent, false).GetComponent<mutatoscript>();
					ms.tipus = "battery";
					g.GetComponent<meterscript>().mutatok.Add(ms);
					
					//oilpressure
					ms = new meterscript.meterstuff();
					ms.mutato = Instantiate(g.GetComponentInChildren<mutatoscript>().gameObject, g.GetComponentInChildren<mutatoscript>().transform.parent, false).GetComponent<mutatoscript>();
					ms.tipus = "oil";
					g.GetComponent<meterscript>().mutatok.Add(ms);
					
					
					// The loop covers every entry in mutatok, the three just added plus any
					// existing speed, temp or fuel entries; entries with other tipus values are
					// left as they are.
					foreach(meterscript.meterstuff mss in g.GetComponent<meterscript>().mutatok){
						if (mss.tipus == "speed"){
							mss.mutato.transform.localPosition = new Vector3(0,-0.01f,0);
							mss.mutato.transform.localScale = new Vector3(1.5f,1,0.5f);
						}else if (mss.tipus == "rpm"){
							mss.mutato.gameObject.name = "TACHOMETER";
							mss.mutato.i = 0;

							mss.mutato.inv = false;
							// The tachometer maps values 0 to 180 onto angles -82.5 to 170.5, with
							// inversion off.
							mss.mutato.minAngle = -82.5f;
							mss.mutato.maxAngle = 170.5f;
							mss.mutato.minValue = 0;
							mss.mutato.maxValue = 180;
							
							mss.mutato.transform.localPosition = new Vector3(0.22f,-0.02f,0);
						}else if (mss.tipus == "oil"){
							mss.mutato.gameObject.name = "OIL PRESSURE";
							mss.mutato.transform.localPosition = new Vector3(0.09f,-0.05f,0);
						}else if (mss.tipus == "battery"){
							mss.mutato.gameObject.name = "VOLTMETER";
							mss.mutato.maxValue = 1;
							mss.mutato.transform.localPosition = new Vector3(-0.201f,0.05f,0);
							// The voltmeter's maxValue is 1, and a negative Z scale flips the
							// needle.
							mss.mutato.transform.localScale = new Vector3(1,1,-1);
						}else if (mss.tipus == "temp"){
							mss.mutato.transform.localPosition = new Vector3(0.236f,-0.05f,0);
						}else if (mss.tipus == "fuel"){
							mss.mutato.transform.localPosition = new Vector3(-0.2f,-0.03f,0);
						}
					}



				// The dashboard part inside items[132] is given id 136 as well; the clone stored
				// in items[136] inherits that id.
				g.GetComponent<tosaveitemscript>().id = 136;// for a custom version that also includes a speedometer
				items[136] = Instantiate(g.gameObject, transform.GetChild(0));
				items[136].name = "Volga Dashboard";

				}
				
				

			}


			// Only the sit position moves, 0.225 back along its local Z.
			foreach(seatscript SS in items[132].GetComponentsInChildren<seatscript>()){
				if(SS.sitPos != null){
					SS.sitPos.transform.Translate(0,0,-0.225f);//height is ok, he sits too back
				}
			}

			
			// Wheels snap to fixed spots by the sign of their current position: x -0.6 with z 1.3
			// becomes (-0.725, 0, 1.6), and a rear wheel gets z -1.155.
			foreach(WheelCollider wc in items[132].GetComponentsInChildren<WheelCollider>()){
				//they need to go a little outer because it is wider and back because it's longer
				wc.transform.localPosition = new Vector3(wc.transform.localPosition.x > 0 ? 0.725f : -0.725f, 0, wc.transform.localPosition.z > 0 ? 1.6f : -1.155f);
			}

			// The first three gears are kept as the same objects from the prefab, and two fresh
			// gears with ratios 1.54 and 1 are appended.
			carscript.gearc[] volgaGears = {items[132].GetComponent<carscript>().gears[0], items[132].GetComponent<carscript>().gears[1], items[132].GetComponent<carscript>().gears[2], new carscript.gearc(), new carscript.gearc()};// this thing imports a few transmission transforms

			volgaGears[3].ratio = 1.54f;
			volgaGears[4].ratio = 1;
			items[132].GetComponent<carscript>().gears = volgaGears;

			//change where the numers and stuff shows up
			items[132].GetComponent<carscript>().TransmissionPos[0] = items[132].GetComponent<carscript>().TransmissionPos[2];
			// Entries shift down one by one in this order so each reads a slot that has not yet
			// been overwritten; afterwards entries 4 and 5 point to the same transform, and entry
			// 1 is unchanged.
			items[132].GetComponent<carscript>().TransmissionPos[2] = items[132].GetComponent<carscript>().TransmissionPos[3];
			items[132].GetComponent<carscript>().TransmissionPos[3] = items[132].GetComponent<carscript>().TransmissionPos[4];
			items[132].GetComponent<carscript>().TransmissionPos[4] = items[132].GetComponent<carscript>().TransmissionPos[5];


			items[132].GetComponent<carscript>().differentialRatio = 3.77f;
			items[132].GetComponent<carscript>().centerOfMass.transform.Translate(0,-0.125f,0);
			items[132].GetComponent<carscript>().RBmass = 2250;
			items[132].GetComponent<Rigidbody>().mass = 2250;
			// The same 2250 mass is written to the car script, the Rigidbody and the tank's
			// defMass so the three agree.
			items[132].GetComponent<tankscript>().defMass = 2250;


			


			//Engine
			items[132].GetComponentInChildren<enginescript>().rpmChange = 2.5f;
			items[132].GetComponentInChildren<enginescript>().maxRpm *= 0.75f;
			items[132].GetComponentInChildren<enginescript>().maxNm *= 1.25f;
			items[132].GetComponentInChildren<enginescript>().shutdownRpm *= 0.25f;
			// Both the engine's consumption and the tank's contents switch from fuel to blood, and
			// their C values are doubled.
			items[132].GetComponentInChildren<enginescript>().FuelConsumption.fuel = 0;
			items[132].GetComponentInChildren<enginescript>().FuelConsumption.blood = 1;
			items[132].GetComponentInChildren<enginescript>().FuelConsumption.C *= 2;
			items[132].GetComponentInChildren<tankscript>().F.fuel = 0;
			items[132].GetComponentInChildren<tankscript>().F.blood = 1;
			items[132].GetComponentInChildren<tankscript>().F.C *= 2;
			
			//sound
			items[132].GetComponentInChildren<enginescript>().SMotor.clip = gbusengine.GetComponent<enginescript>().SMotor.clip;
			items[132].GetComponentInChildren<enginescript>().SAlap.clip = gbusengine.GetComponent<enginescript>().SAlap.clip;
			items[132].GetComponentInChildren<enginescript>().minAlapPitch *= 2;
			items[132].GetComponentInChildren<enginescript>().minMotorPitch *= 2;
			items[132].GetComponentInChildren<enginescript>().maxAlapPitch *= 1.25f;
			items[132].GetComponentInChildren<enginescript>().maxMotorPitch *= 1.25f;
			// The engine inside items[132] is given id 135 before it is cloned into items[135], so
			// the copy and the car's own engine both carry 135.
			items[132].GetComponentInChildren<enginescript>().GetComponent<tosaveitemscript>().id = 135;//to give it a different id
			items[135] = Instantiate(items[132].GetComponentInChildren<enginescript>().gameObject, transform.GetChild(0).transform);
			items[135].name = "Volga Engine";
			

			items[132].GetComponent<carscript>().EngineMove.transform.localScale = new Vector3(1,1,1.125f);

			//lights
			items[132].GetComponent<carscript>().FLamp1.transform.localPosition = new Vector3(0.5f,0.6202598f,-1.141335f);
			items[132].GetComponent<carscript>().FLamp2.transform.localPosition = new Vector3(-0.5f,0.6202598f,-1.141335f);
			
			items[132].GetComponent<carscript>().RLamp1.transform.Translate(-0.215f,0.336f, -0.0525f);
			items[132].GetComponent<carscript>().RLamp2.transform.Translate(0.2f,0.336f, -0.0525f);

			items[132].GetComponent<carscript>().HLamp1.transform.Translate(0.2f,0.336f, -0.0525f);
			items[132].GetComponent<carscript>().HLamp2.transform.Translate(-0.215f,0.336f, -0.0525f);

			items[132].GetComponent<carscript>().FLamp1.transform.localRotation = new Quaternion(0.5215404f,-0.4774889f,0.5215404f,-0.4774889f);
			items[132].GetComponent<carscript>().FLamp2.transform.localRotation = new Quaternion(0.5215404f,0.4774889f,-0.5215404f,-0.4774889f);

			items[132].GetComponent<carscript>().FLamp1.transform.localScale = new Vector3(90,60,150);
			items[132].GetComponent<carscript>().FLamp2.transform.localScale = new Vector3(90,60,150);


			items[132].GetComponent<carscript>().THandBrake.parent.localPosition = new Vector3(-0.7f,0,0.2f);
			items[132].GetComponent<carscript>().THandBrake.parent.localScale = new Vector3(1f,1.5f,1);




			items[132].GetComponent<carscript>().interiorLightswitch.transform.localPosition = new Vector3(-0.6476764f,0.7075f,-0.0045f);



			
			
			//wheel
			GameObject wheelMesh = Instantiate(items[132].GetComponent<carscript>().TsteerWheel.gameObject.GetComponentInChildren<MeshRenderer>().gameObject, items[132].GetComponent<carscript>().TsteerWheel, false);
			wheelMesh.transform.localScale = new Vector3(99.9f,-99.9f,100);//replace the current wheel with an old one


			// Every renderer under the steering wheel, the copy included, joins inrL's list.
			foreach(MeshRenderer mr in  items[132].GetComponent<carscript>().TsteerWheel.gameObject.GetComponentsInChildren<MeshRenderer>()){
				inrL.renderers.Add(mr);
			}

			items[132].GetComponent<carscript>().TsteerWheel.parent.localPosition = new Vector3(-0.3807382f,0.3739899f,0.5792375f);// the camera, not exact(very far, cool guy)

			items[132].GetComponentInChildren<tankcapscript>().transform.parent.Translate(0.125f,0,0);

			Material metalPaint = null;

			// Renderers under FLamp1's parent are handled by their first matching name. The
			// "glove" renderer is hidden but its material is kept in metalPaint for the dashboard
			// panels below.
			foreach(MeshRenderer mr in  items[132].GetComponent<carscript>().FLamp1.transform.parent.gameObject.GetComponentsInChildren<MeshRenderer>()){
				string name = mr.transform.name.ToLower();

	//gazstuff start

				if (name.Contains("rear part")){//disable stuff
					mr.enabled = false;
				}else if (name.Contains("dash") || name.Contains("button") || name.Contains("front") || name.Contains("top")){
					mr.enabled = false;
				}else if(name.Contains("glove")){
					mr.enabled = false;
					metalPaint = mr.material;
				}else if(name.Contains("rear seat")){

					// The rear seat mesh is duplicated and placed further back as a second bench;
					// the original is then stretched 1.5 times on Y.
					Transform backseat = Instantiate(mr.gameObject, mr.transform.parent, false).transform;
					backseat.localPosition = new Vector3(0.00894618f,-0.05243956f,0.7192643f);
					backseat.localScale = new Vector3(100,100,115);


					inrL.renderers.Add(backseat.gameObject.GetComponent<MeshRenderer>());



					mr.transform.localScale = new Vector3(mr.transform.localScale.x, mr.transform.localScale.y*1.5f, mr.transform.localScale.z);
				}else if(name.Contains("interior")){
					mr.transform.localScale = new Vector3(109.5f,100,100);
				}else if(name.Contains("alja")){
					mr.transform.localPosition = new Vector3(-0.3782264f,0.4570782f,0.3972501f);
					mr.transform.localScale = new Vector3(80,90,120);
					mr.transform.localRotation = new Quaternion(-0.9659238f,5.353554E-08f,5.353554E-08f,0.2588265f);
				}else if(name.Contains("index") && name.Contains("002")){

					//indicators
					Transform garbage = new GameObject("Indicators").transform;
					// The indicator group is parented without resetting its world pose. The two
					// lamp copies keep their world poses, take this renderer's material, and get "
					// index" appended to their names.
					garbage.SetParent(items[132].GetComponent<carscript>().transform);

					Instantiate(items[132].GetComponent<carscript>().FLamp1.gameObject, garbage, true);
					Instantiate(items[132].GetComponent<carscript>().FLamp2.gameObject, garbage, true);

					foreach (MeshRenderer garbageMR in garbage.GetComponentsInChildren<MeshRenderer>()){
						garbageMR.material = mr.material;
						garbageMR.name = garbageMR.name + " index";
					}

					garbage.transform.localScale = new Vector3(1,-0.5f,1);
					garbage.transform.position = new Vector3(0, 0.7f, -0.08699f);
					garbage.transform.localRotation = new Quaternion(0.1310693f,0,0,-0.9913732f);
				}
	//gazstuff end
			}

		//Surely there is a better way, however i wasn't able to figure it out since there are multiple meshes to be found(actually there may be) | used \VOLGA\D
			//metal I OOF
			try{

				partconditionscript replacePart = null;
				// replacePart ends up as the last partcondition directly under the car whose name
				// contains "karpit", or null when none exists.
				foreach (partconditionscript insideCar in items[132].GetComponentsInChildren<partconditionscript>()){
					if (insideCar.transform.parent == items[132].transform && insideCar.gameObject.name.ToLower().Contains("karpit")){
						replacePart = insideCar;
					}
				}



				// The dashboard box is assembled from five gerror-mesh pieces under a scaled
				// parent, each a flattened or narrowed box.
				GameObject dashboard = new GameObject("Dashboard");
				dashboard.transform.SetParent(items[132].transform, false);

				dashboard.transform.localPosition = new Vector3(0,0.34925f,0.8482f);
				dashboard.transform.localScale = new Vector3(1.564045f,0.13f,0.135f);
				
				GameObject radioPart = new GameObject("RadioPart");
				radioPart.transform.SetParent(dashboard.transform, false);
				radioPart.transform.localPosition = Vector3.zero;
				radioPart.transform.localScale = new Vector3(0.2f,1,1);
				radioPart.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
				radioPart.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;

				GameObject panelLeft = new GameObject("Left Side");
				panelLeft.transform.SetParent(dashboard.transform, false);
				panelLeft.transform.localPosition = new Vector3(-0.45f,0,0);
				panelLeft.transform.localScale = new Vector3(0.1f,1,1);
				panelLeft.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
				panelLeft.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;

				GameObject panelRight = new GameObject("Right Side");
				panelRight.transform.SetParent(dashboard.transform, false);
				panelRight.transform.localPosition = new Vector3(0.45f,0,0);
				panelRight.transform.localScale = new Vector3(0.1f,1,1);
				panelRight.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
				panelRight.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;

				GameObject panelDown = new GameObject("Underneath");
				panelDown.transform.SetParent(dashboard.transform, false);
				panelDown.transform.localPosition = new Vector3(0,-0.5f,0);
				panelDown.transform.localScale = new Vector3(1,0.01f,1);
				panelDown.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
				panelDown.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;

				GameObject panelBack = new GameObject("Back");
				panelBack.transform.SetParent(dashboard.transform, false);
				panelBack.transform.localPosition = new Vector3(0,0,0.5f);
				panelBack.transform.localScale = new Vector3(1,1,0.01f);
				panelBack.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
				panelBack.AddComponent<MeshFilter>().mesh = gerror.GetComponentInChildren<MeshFilter>().mesh;


				// Random.Range with ints excludes the upper bound, so it returns 0 to 6. Given
				// metalPaint, the panels take it in 6 of 7 builds; otherwise, or when metalPaint
				// is null, they are registered with replacePart.
				if (metalPaint != null && (Random.Range(0,7) != 1 || replacePart == null)){
					radioPart.GetComponent<MeshRenderer>().material = metalPaint;
					panelLeft.GetComponent<MeshRenderer>().material = metalPaint;
					panelRight.GetComponent<MeshRenderer>().material = metalPaint;
					panelDown.GetComponent<MeshRenderer>().material = metalPaint;
					panelBack.GetComponent<MeshRenderer>().material = metalPaint;
				}else{
					replacePart.renderers.Add(radioPart.GetComponent<MeshRenderer>());
					replacePart.renderers.Add(panelLeft.GetComponent<MeshRenderer>());
					replacePart.renderers.Add(panelRight.GetComponent<MeshRenderer>());
					replacePart.renderers.Add(panelDown.GetComponent<MeshRenderer>());
					replacePart.renderers.Add(panelBack.GetComponent<MeshRenderer>());
				}



				if (metalPaint != null){
					// Applies the same metal material to the lower section of the dashboard clone
					// in items[136]; the copy inside items[132] stays on inrL.
					foreach(MeshRenderer mr in items[136].GetComponentsInChildren<MeshRenderer>()){
						if (mr.gameObject.name.ToLower().Contains("woodlower")){
							mr.material = metalPaint;
						}
					}
				}


				// Renderers named "cockpit frame" in gcar01's leather partcondition are copied
				// under items[132] and flattened to 0.01 on Y with a fixed pose.
				foreach (partconditionscript pcs in gcar01.GetComponentsInChildren<partconditionscript>()){
					if (pcs.gameObject.name.ToLower().Contains("leather")){// to get the leatherish-thing that is used in other gaz
						foreach (Renderer R in pcs.renderers){
							if (R.gameObject.name.ToLower().Contains("cockpit frame")){

								GameObject mirror = Instantiate(R.gameObject, items[132].transform, false);
								mirror.transform.localScale = new Vector3(131.7965f, 0.01f, 159.9842f);
								mirror.transform.localRotation = new Quaternion(0.1213811f, -6.759546E-05f, -0.0001078923f, -0.992606f);
								mirror.transform.localPosition = new Vector3(-0.5660332f, 0.5248826f, 1.227312f);

							}
						}
					}
				}
				

				// The car's usable gets fixed start and end positions, a larger door volume, and a
				// trigger collider.
				items[132].GetComponent<tosaveitemscript>().usable.TstartPos.transform.localPosition = new Vector3(0.385f,0.35f,0.9f);// start walk home
				items[132].GetComponent<tosaveitemscript>().usable.TendPos.transform.localPosition = new Vector3(0.385f,0.35f,0.62f);
				items[132].GetComponent<tosaveitemscript>().usable.TDoor.transform.localScale = new Vector3(4.4f, 4.5f, 2.75f);// to get through
				items[132].GetComponent<tosaveitemscript>().usable.gameObject.GetComponent<BoxCollider>().isTrigger = true;
			}catch{
				Debug.Log("over complicated gaz dashboard failed");
			}


			for (int i = 0; i < items[132].transform.childCount; i++){
				// Windshield children are placed by name: those containing "front" go forward, all
				// others go to the rear position, both with the same 1.1 x 0.9 x 1.1 scale.
				if (items[132].transform.GetChild(i).gameObject.name.ToLower().Contains("wind")){
					if (items[132].transform.GetChild(i).gameObject.name.ToLower().Contains("front")){
						items[132].transform.GetChild(i).transform.localPosition = new Vector3(0 , 0.675f, 0.75f);
						items[132].transform.GetChild(i).transform.localScale = new Vector3(1.1f, 0.9f, 1.1f);
					}else {
						items[132].transform.GetChild(i).transform.localPosition = new Vector3(0 , 0.625f, -1.15f);
						items[132].transform.GetChild(i).transform.localScale = new Vector3(1.1f, 0.9f, 1.1f);
					}
				}
			}

			// The empty chassis is cloned from the finished items[132], so it carries every change
			// above.
			items[134] = Instantiate(items[132], transform.GetChild(0).transform);




			foreach(partscript PP in items[134].GetComponentsInChildren<partscript>()){
				// Destroy is deferred to the end of the frame, so these part objects remain in the
				// clone for the rest of this call.
				Destroy(PP.gameObject);
			}


			items[134].name = "Volga (EMPTY CHASSIS)";
			items[134].GetComponent<tosaveitemscript>().id = 134;


			items[134].GetComponent<tosaveitemscript>().manualStart = true;





			// The full Volga prefab is given id 134, the empty-chassis id, after items[134] has
			// been cloned from it. The clone keeps 134 and this prefab now saves under the same
			// id. The clone sets 134 on itself above, so this line could as well come before the
			// Instantiate.
			items[132].GetComponent<tosaveitemscript>().id = 134;// to make sure that if someone loads a save without any parts it will create one

		}catch(System.Exception e){
			Debug.Log("GAZ 24 Volga failed\n" + e);
		}
		///VOLGA END

		//ikarus bus
		try{
			// Slot 133 is a gbus clone whose part slots are filled with new part instances: wheel
			// slots by the slot's own name, and engine, kmh, light and radio slots by their
			// parent's name.
			items[133] = Instantiate(gbus, transform.GetChild(0));
			items[133].name = "Ikarus 280 Bus";

			foreach (partslotscript PC in items[133].GetComponentsInChildren<partslotscript>()){
				if (PC.gameObject.name.ToLower().Contains("wheel")){
					// The new part is created under the slot's parent, not under the slot itself,
					// and stored in PC.part.
					PC.part = Instantiate(d.gbigwheelfull, PC.transform.parent, false).GetComponent<partscript>();//make them not disappear
				}else if (PC.transform.parent.gameObject.name.ToLower().Contains("engine")){
					PC.part = Instantiate(d.gbusengine, PC.transform.parent, false).GetComponent<partscript>();
				}else if (PC.transform.parent.gameObject.name.ToLower().Contains("kmh")){
					PC.part = Instantiate(d.gcar03kmh, PC.transform.parent, false).GetComponent<partscript>();
				}else if (PC.transform.parent.gameObject.name.ToLower().Contains("light")){
					PC.part = Instantiate(d.gbuslamp, PC.transform.parent, false).GetComponent<partscript>();
				}else if (PC.transform.parent.gameObject.name.ToLower().Contains("radio")){
					PC.part = Instantiate(d.gradio01, PC.transform.parent, false).GetComponent<partscript>();
				}
			}

			// The bus tank is filled to maxC, and the differential ratio is set to 8.
			items[133].GetComponentInChildren<tankscript>().F.C = items[133].GetComponentInChildren<tankscript>().F.maxC;
			items[133].GetComponentInChildren<carscript>().differentialRatio = 8;
		}catch(System.Exception e){
			Debug.Log("Full bus failed\n" + e);
		}




		// Every cheat-menu button whose text contains "walt" is scheduled to be clicked.
		try{
			//give walt truck because there isn't enough polished wood lookalike stuff in the game
			foreach(Button b in mainscript.M.menu.CheatMenu.GetComponentsInChildren<Button>()){
				if (b.GetComponentInChildren<Text>().text.ToLower().Contains("walt")){
					// The local iterator captures the foreach variable b. Since C# 5 each
					// iteration has its own copy, so each coroutine clicks its own button after a
					// one-second wait in scaled time.
					System.Collections.IEnumerator clickLater(){ yield return new WaitForSeconds(1f); b.onClick.Invoke(); }
					StartCoroutine(clickLater());
				}
			}
		}catch{
			Debug.Log("Cheatmenu car failed");
		}



		try{
			// StartCoroutine runs finishingTouches up to its first yield right away, so this catch
			// only sees exceptions thrown before that point.
			StartCoroutine(finishingTouches());
		}catch{
			Debug.Log("finishing off failed");
		}
	}
}
