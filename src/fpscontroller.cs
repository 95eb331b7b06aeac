/*
 * Runs a first-person player each frame. Update reads mouse and keys, moves the body through Move
 * or LadderMove, places the head and camera, then runs the interaction scan in RayStuff and the
 * held-item logic. Boolsfalse clears the per-frame prompt flags partway through Update, and
 * RayStuff, usePickedUpStuff and ReloadFromInventory set them again, so checks earlier in Update
 * see the previous frame's values. A carried object lives in pickedUp, TpickedUp and the two
 * anchor transforms, while inHandP is an item parented to the right hand. Pickup, Drop,
 * RightHandGrip, RightHandRelease and the Inv methods move items between these states and the
 * inventory list. Sitting destroys the player's Rigidbody and parents the body to the seat, and
 * GetOut rebuilds it with AddRB.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Audio;
using UnityEngine.Serialization;


public class fpscontroller : MonoBehaviour {
	
	/// <summary>
	/// Update lowers this by one each frame until it reaches zero.
	/// </summary>
	public int vterror;

	
	/// <summary>
	/// Start fills this with sensNum stand-up sensors stacked above the prone head. CanStandUp
	/// scans them from the lowest upward.
	/// </summary>
	public List<sensclass> sensList = new List<sensclass>();
	public GameObject snowballprefab;

    public GameObject snowwallprefab;
	
	public Sprite weaponIcon;
	public bool kWeapon;
	
	
	public usablescript lookedUsable;
	public tankcapscript lookedCap;
	public flashlightscript lookedFlashlight;
	
	public screenshotscript screenshot;
	
	public camscript selectedcamscript;
	public camscript defCamscript;
	
	public tankcapscript selectedCap;
	
	public float FCarSoundM;
	public bool filled;
	public bool drank;
	
	public AudioMixer mixer;
	
	public float outsideVolume;
	public interiorscript carInterior;
	public interiorscript currentInterior;
	public float defInteriorM;
	public float interiorDoorsValue;
	
	public GameObject SleepCam;
	public AudioSource SleepCamSource;
	

	public bool BhelpText;
	public string[] ShelpText;

	public AudioMixerGroup deathbellGroup;

	public float deathSens;

	public float FmFovZoom;
	
	public float currentVelocity;
	public float lastVelocity;
	public float deathVelocityChange;

	public PostProcessVolume DeadV;

	
	public Camera skyCamera;
	public Camera farCamera;

	public int ammoSelected;
	public int ammoInWeapon;
	public float CanGetOutDist;
	public Transform TInv;
	public pickupable pickedUp;
	public List<pickupable> inventory;
	public pickupable Sinv;
	public int selectedInv;
	public int lastSelectedInv;
	/// <summary>
	/// Hold progress for a slot key, from 0 to 1. InvSwapBegin adds inventorySwapGain per second
	/// and swaps slots once the value reaches 1. Example: a gain of 2 swaps after about half a
	/// second of holding.
	/// </summary>
	public float inventorySwapValue;
	public float inventorySwapGain;
	/// <summary>
	/// Set when a hold has swapped slots. While it is set, the same hold cannot swap again and its
	/// key release does not also switch slots. InventoryStuff clears it once no slot key is held.
	/// </summary>
	public bool swappedInventory;
	public bool canReload;
	public bool noLMBUse;
	public bool canFill;
	public tankcapscript pointedCap;
	public Camera secCam;
	public postprocessingscript ShaderHeatHaze;
	public postprocessingscript ShaderHeatHaze2;
	public Camera selectedCam;
	public GameObject[] GTurd;
	public int sensNum;
	public GameObject sensPrefab;
	public float getupDist;
	public bool lastDucked;
	public bool getup;
	public float maxBodyRadius;
	public float minBodyRadius;
	public SphereCollider Feet2;
	public CapsuleCollider CBody;
	public float ctrlDuckValue;
	public float duckValue;
	public float duckSens;
	public string capString;
	public Vector3 PRBV;
	public float FmaxFall;
	public float FdefMaxSpeed;
	public float FmaxGripFallSpeed;
	public float FGripM;
	public float FspeedM;
	public float FjumpForce;
	public float FduckJumpM;
	public float FwallJumpM;
	public float FwallJumpM2;
	public float FinverseDuck;
	public float FGripLoose;
	public float FairM;
	public float FrunM;
	public float FduckM;
	public float interiorLerpM;
	public float FrayRange;
	public float getOutAngle;
	public LayerMask useLayer;
	public LayerMask pickupLayer;
	public LayerMask pushLayer;
	public LayerMask getOutLayer;
	public float FrayMf;
	public float FrayMd;
	public float FrayMr;
	public float FmaxSpeed;
	public float Fspeed;
	public float FyRot;
	public float FxRot;
	public float FLookYRot;
	public float FLookXRot;
	public float FLookPos;
	public float lookTime;
	public float FminLook;
	public float FmaxLook;
	public float FminXRot;
	public float FmaxXRot;
	/// <summary>
	/// Update copies Time.time and Time.deltaTime into these partway through its main branch. Steps
	/// before that point in a frame (SetOutSideAudio, CarHeadBob, InvSwapBegin's caller is after
	/// it) still use the previous frame's dt.
	/// </summary>
	public float t;
	public float dt;
	public Rigidbody RB;
	public Transform Th;
	public Transform Tb;
	public Vector3 vxy;
	public Vector3 vz;
	public Vector3 dir;
	public Vector3 lastdir;
	public Vector3 forcedir;
	public bool BcanJump;
	public bool Bduck;
	public bool BcanDuckJump;
	public bool BduckJumped;
	public bool Bdriving;
	public bool BcanWallJump;
	public bool BLMB;
	public bool BcanUse;
	public bool Bsitting;
	public bool BcanMount;
	public bool canR;
	public bool EquippedNow;
	public bool BCanSit;
	public sens grounded;
	public sens canwalljump;
	public sens canwalljump2;
	public Transform TStandHeadPos;
	public Transform TDuckHeadPos;
	public Transform TProneHeadPos;
	public Transform THeadBob;
	public Transform THeadDir;
	public carscript Car;
	public Collider[] C;
	public mainscript M;
	public bool rotating;
	public bool canRotate;
	public bool canDrive;
	public bool canPush;
	public bool canGetOut;
	public bool BcanTurn;
	public bool BcanTune;
	public bool Blooking;
	public bool canusetube;
	public bool CanRightHandHold;
	public usablescript rotatings;
	public Transform THeadLean;
	public Camera Cam;
	public float FsensLean;
	public bool Bleaning;
	public float FleanDist;
	public sens2 interiorsens;
	public bool interior;
	public AudioSource SwindSource;
	public float FwindVolumeMaxSpeed;
	public float FwindVolumeLerp;
	public float defAmbientVolume;
	public carscript lastCar;
	public bool camView;
	public float speedWhenJumped;
	public float mass;
	public bool Mouse;
	public string MMB;
	public string E;
	public string F;
	public string R;
	public bool spaceDuck;
	public bool spaceducked;
	public bool griping;
	public bool Bwalljump2ed;
	public bool Bbinoculars;
	public ParticleSystem grasstrail;
	/// <summary>
	/// Cached in Start. Update enables emission only when the player is on foot, outside an
	/// interior, grounded and the grass setting is on.
	/// </summary>
	private ParticleSystem.EmissionModule em;
	public float maxNeckDist;
	public float Hy;
	public float defmapHeight;
	public float mapHeightM;
	public bool inmap;
	public bool wasMap;
	public float mapCancel;
	public float mapCancel2;
	public float mapLerpR;
	public float mapLerpP;
	public float minMapM;
	public float maxMapM;
	public float mapZoomSpeed;
	public postprocesscontrol ppc;
	public AudioListener playerListener;
	public AudioListener carCamListener;
	public Transform TdefStandPos;
	public float walkBobSpeed;
	public float walkBobSpeedRB;
	public float maxWalkBob;
	public float walkBobState;
	public float ws;
	public AudioClip[] RoadWalk;
	public AudioClip[] SandWalk;
	public talajnezo tnezo;
	public bool wdown;
	public float walkbobSoundF;
	public float stepSound;
	public bool lastGrounded;
	public Transform TpickedUpPos;
	public Transform TpickedUpParent;
	public Transform TpickedUpParent2;
	public Transform TpickedUp;
	public bool Bpickedup;
	public bool BcanPickup;
	public float pickedUpLerp;
	public bool releasedF;
	public float pickupDist;
	public float maxPickupForce;
	public float maxPickupDist;
	public float pickupForceM;
	public Vector3 pickupDir;
	public bool BProtating;
	public float maxThrowForce;
	public float minThrowForce;
	public float throwForce;
	public float throwForceM;
	public float throwForceGain;
	public bool throwForceReachedMax;
	public float dropDist;
	public float maxWeight;
	public float minWeight;
	public float weightM;
	public float weightM2;
	public GameObject heatHaze;
	public string LMB;
	public AudioSource SFart;
	public AudioSource SBurp;
	public float maxBurpVolume;
	public float minBurpVolume;
	public float maxBurpPitch;
	public float minBurpPitch;
	public float maxFartVolume;
	public float minFartVolume;
	public float maxFartPitch;
	public float minFartPitch;
	public AudioClip[] CFart;
	public AudioClip[] CBurp;
	public float fartBurpRatio;
	public Vector3 lookPoint;
	public Vector3 HlookPoint;
	public seatscript seat;
	public float FgetOutDist;
	public bool sat;
	public bool ladder;
	public ladderscript TLadder;
	public tankcapscript piss;
	public tankcapscript drink;
	public Transform RH;
	public pickupable inHandP;
	public bool reloading;
	public Vector3 startPos;
	public float PSDist;
	public bool releasedJump;
	public bool loadedmove;
	public bool died;
	/// <summary>
	/// Orbit distance of the car camera, stored as a negative local z. A value of 0 means unset,
	/// and the first use replaces it with -5. Scrolling then keeps it between -30 and -3.
	/// </summary>
	private float camzoom;

	/// <summary>
	/// Computes a target outside volume and eases the mixer toward it. Outdoors the target is 1.
	/// Indoors it is defInteriorM, raised by how open the least-open door is. Example: defInteriorM
	/// 0.3, useValue off and a smallest door value of 0.5 give 0.3 + (1 - 0.3) * 0.5 = 0.65.
	/// carInterior takes priority over a sensed interior, and it is cleared once taken, so it
	/// applies to this call only unless it is set again.
	/// </summary>
	public void SetOutSideAudio() {
		float target = 1f;
		
		currentInterior = null;
		if(interiorsens.sensed) {
			if(interiorsens.T.GetComponent<interiorscript>() != null) {
				currentInterior = interiorsens.T.GetComponent<interiorscript>();
				
			}
			if(carInterior != null) {
				currentInterior = carInterior;
				carInterior = null;
			}

		}
		
		if(currentInterior != null) {
			target *= defInteriorM;
			
			// Slots stay 0 for door entries that have no interiorscript. With no entries at all,
			// Mathf.Min of an empty array returns 0, so the interior then gets only defInteriorM.
			float[] doorsValue = new float[interiorsens.T2.Length];
			
			for(int i = 0; i < interiorsens.T2.Length; i++) {
				if(interiorsens.T2[i].GetComponent<interiorscript>() != null) {
					
					if(interiorsens.T2[i].GetComponent<interiorscript>().invert) {
						doorsValue[i] = 1f - interiorsens.T2[i].GetComponent<interiorscript>().GetValue();
					}else {
						doorsValue[i] = interiorsens.T2[i].GetComponent<interiorscript>().GetValue();
					}
				}
			}
			interiorDoorsValue = Mathf.Min(doorsValue);
			target += (1f - (currentInterior.useValue ? currentInterior.value : defInteriorM)) * interiorDoorsValue;
			
		}else {
			currentInterior = null;
			interiorDoorsValue = 1f;
		}

		// Eases toward the target at interiorLerpM per second rather than jumping, so walking
		// through a door fades the sound. The car sound group follows the same value scaled by
		// FCarSoundM.
		outsideVolume = Mathf.Lerp(outsideVolume, target, interiorLerpM*dt);
		mixer.SetFloat("Outside", mainscript.SetVolume(outsideVolume));
		mixer.SetFloat("CarSounds", mainscript.SetVolume(outsideVolume*FCarSoundM));
	}
	
	
	
	
	/// <summary>
	/// Death clears mind, so the main branch of Update and Look no longer run. This method turns
	/// the camera itself by the mouse deltas scaled by deathSens.
	/// </summary>
	public void DeathLook() {
		float hLook = LOOKX *deathSens;
		float vLook = -LOOKY*deathSens;
		Cam.transform.Rotate(vLook, hLook, 0);
	}
	

	/// <summary>
	/// Kills the player when the body's speed changes by more than deathVelocityChange between two
	/// calls. Example: 20 m/s one frame and 2 m/s the next is a change of 18, which is fatal with a
	/// threshold of 15. It returns early when the stored mass is exactly 1, and does nothing while
	/// seated because RB is null then.
	/// </summary>
	public void FallDamage() {
		if(mass == 1f) {
			return;
		}

		if(RB != null) {
			currentVelocity = RB.velocity.magnitude;
			if(Mathf.Abs(currentVelocity-lastVelocity) > deathVelocityChange) {
				Death();
			}

			lastVelocity = currentVelocity;
		}
	}
	
	/// <summary>
	/// A tap on a slot key switches to that slot when the key is released. Holding the key instead
	/// swaps slot contents through InvSwapBegin. Holding the clutch while seated blocks both.
	/// </summary>
	public void InventoryStuff() {
		if(Bsitting && Input.GetButton("button_clutch")) {
			return;
		}
		
		// Release is checked before the held-key test below. On the release frame GetButton is
		// already false, so swappedInventory is still true here if this hold already swapped, and
		// that blocks a second action.
		if(!swappedInventory) {
			if(Input.GetButtonUp("i1")) {
				InvSwitchTo(0);
			}else if(Input.GetButtonUp("i2")) {
				InvSwitchTo(1);
			}else if(Input.GetButtonUp("i3")) {
				InvSwitchTo(2);
			}else if(Input.GetButtonUp("i4")) {
				InvSwitchTo(3);
			}
		}
		

		// Only the first held slot key in i1 to i4 order counts. Releasing all of them clears the
		// swap latch for the next press.
		if(Input.GetButton("i1")) {
			InvSwapBegin(0);
		}else if(Input.GetButton("i2")) {
			InvSwapBegin(1);
		}else if(Input.GetButton("i3")) {
			InvSwapBegin(2);
		}else if(Input.GetButton("i4")) {
			InvSwapBegin(3);
		}else {
			swappedInventory = false;
		}
	}
	
	/// <summary>
	/// For the item in hand (or else the carried one), sums every inventory ammo box of the
	/// weapon's ammo type into ammoSelected and remembers the first non-empty box. Only weapons
	/// with canReload and bbgun set reload from the inventory. Each press of reload takes one round
	/// from that first box.
	/// </summary>
	public void ReloadFromInventory() {
		ammoscript AT = null;
		weaponscript WT = null;
		if(inHandP != null && inHandP.weapon != null) {
			WT = inHandP.weapon;
		}else if(pickedUp != null && pickedUp.weapon != null) {
			WT = pickedUp.weapon;
		}
		
		if(WT != null) {
			ammoInWeapon = WT.ammo;
			ammoSelected = 0;
			foreach(pickupable i in inventory) {
				if(i != null) {
					if(i.ammo != null) {
						if(i.ammo.tipus == WT.ammotype) {
							if(i.ammo.ammo > 0) {
								if(AT == null) {
									AT = i.ammo;
								}
								ammoSelected += i.ammo.ammo;
							}
						}
					}
				}
			}
			if(AT != null) {
				if(WT.canReload) {
					if(WT.bbgun) {
						canReload = true;
						if(Input.GetButtonDown("reload")) {
							Reload(AT,WT,1);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Stores the current slot's item and brings out slot i. A carried item that cannot go into the
	/// inventory is dropped first if slot i is occupied. The switch is refused when both hands are
	/// full and slot i is occupied. Afterwards a carried, storable item goes into the new slot if
	/// that slot is empty.
	/// </summary>
	public void InvSwitchTo(int i) {
		M.RefreshInventory();
		if(pickedUp != null) {
			if(!pickedUp.canInventory) {
				if(inventory[i] != null) {
					Drop();
				}
				
			}
		}
		
		if(inHandP != null) {
			if(pickedUp != null) {
				if(inventory[i] != null) {
					return;
				}
			}
			
		}
		
		
		inventorySwapValue = 0f;
		
		InvStore(selectedInv);
		
		InvUnStore(i);
		
		selectedInv = i;
		
		if(pickedUp != null) {
			if(inventory[selectedInv] == null) {
				if(pickedUp.canInventory) {
					inventory[selectedInv] = pickedUp;
				}
			}
			
		}
		

	}
	/// <summary>
	/// Called each frame a slot key is held. It advances the hold timer and performs the swap once
	/// the timer reaches 1. It does nothing after a swap until the key is released, or when both
	/// hands are full and slot i is occupied.
	/// </summary>
	public void InvSwapBegin(int i) {
		M.RefreshInventory();
		if(inHandP != null) {
			if(pickedUp != null) {
				if(inventory[i] != null) {
					return;
				}
			}
			
		}
		
		
		if(swappedInventory) {
			return;
		}
		
		if(inventorySwapValue < 1f) {
			inventorySwapValue += inventorySwapGain*dt;
		}else {
			InvSwapTo(i);
		}
		
		
	}
	
	/// <summary>
	/// Swaps the contents of the selected slot and slot i while keeping the same selection index.
	/// The current item is stored first, then whatever moved into the selected slot is brought out.
	/// </summary>
	public void InvSwapTo(int i) {
		M.RefreshInventory();
		swappedInventory = true;
		inventorySwapValue = 0f;
		
		InvStore(selectedInv);
		
		Sinv = inventory[selectedInv];
		inventory[selectedInv] = inventory[i];
		inventory[i] = Sinv;
		
		InvUnStore(selectedInv);
		
	}
	
	/// <summary>
	/// Hides slot i's item under TInv and tells it its 1-based slot number. A right-hand item is
	/// released from the hand first. Any other item is treated as the carried one, so the carry
	/// state is cleared. An empty slot is ignored.
	/// </summary>
	public void InvStore(int i) {
		M.RefreshInventory();
		if(inventory[i] == null) {
			return;
		}
		// The right-hand item regains physics and its normal layer before it is hidden, because
		// the hand had made it kinematic on M.RHLayer.
		if(inventory[i] == inHandP) {
			inHandP.inRightHand = false;
			inHandP.RB.isKinematic = false;
			inHandP.resetLayer();
			inHandP = null;
			
			
		}else {
			pickedUp = null;
			Bpickedup = false;
			TpickedUp = null;
		}
		
		
		inventory[i].transform.parent = TInv;
		inventory[i].gameObject.SetActive(false);
		
		inventory[i].Stored(i+1);
	}
	
	/// <summary>
	/// Re-enables slot i's item. Right-hand items go to the hand when it is free; everything else,
	/// including a right-hand item when the hand is full, becomes the carried object. An empty slot
	/// does nothing.
	/// </summary>
	public void InvUnStore(int i) {
		M.RefreshInventory();
		if(inventory[i] == null) {
			return;
		}
		if(inventory[i].canHoldRightHand) {
			if(inHandP == null) {
				inventory[i].transform.parent = RH;
				inHandP = inventory[i];
				inHandP.inRightHand = true;
				inHandP.RB.isKinematic = true;
				inHandP.changeLayer(M.RHLayer);
				inHandP.transform.position = RH.position;
				inHandP.transform.rotation = RH.rotation;
			
			}else {
				inventory[i].transform.parent = null;
				pickedUp = inventory[i];
				Bpickedup = true;
				TpickedUp = inventory[i].transform;
				// An interpolation factor above 1 extends past the hold point. Example: a
				// recenterDist of 0.5 places both anchors at 1.5 times the head-to-hold vector
				// from the head.
				TpickedUpParent.position = TpickedUpParent2.position = Vector3.LerpUnclamped(Th.position, TpickedUpPos.position, pickedUp.recenterDist+1f);
				TpickedUpParent.rotation = TpickedUpParent2.rotation = TpickedUpPos.rotation;
				TpickedUp.position = TpickedUpParent.position;
				TpickedUp.rotation = TpickedUpParent.rotation;
			}
		}else {
			inventory[i].transform.parent = null;
			pickedUp = inventory[i];
			Bpickedup = true;
			TpickedUp = inventory[i].transform;
			TpickedUpParent.position = TpickedUpParent2.position = Vector3.LerpUnclamped(Th.position, TpickedUpPos.position, pickedUp.recenterDist+1f);
			TpickedUpParent.rotation = TpickedUpParent2.rotation = TpickedUpPos.rotation;
			TpickedUp.position = TpickedUpParent.position;
			TpickedUp.rotation = TpickedUpParent.rotation;
		}
		
		inventory[i].gameObject.SetActive(true);
		inventory[i].UnStored();
	}
	
	public Vector3 VCarV;
	public Vector3 VHeadV;
	
	public Vector3 VHeadBob;

	public float FVCarVClamp;
	
	public Vector3 lastVCarV;
	
	public float maxHeadBobX;
	public float maxHeadBobY;
	public float maxHeadBobZ;
	
	public float headBackLerp;
	public float headForwardLerp;
	
	public float headBackM;
	public float headForwardM;

	public bool pissing;
	public AudioSource Shorror;

	public float FCarSitWeightM;

	/// <summary>
	/// While seated, this tilts the head against vehicle acceleration. VCarV lags toward the
	/// negated vehicle velocity, and VHeadV lags toward the negated VCarV. At steady speed the two
	/// cancel, so only changes in speed move the head. It skips while the cursor is unlocked and
	/// recenters when the drive head bob setting is off.
	/// </summary>
	public void CarHeadBob() {
		if(!M.crsrLocked) {
			return;
		}
		if(M.Settings.BDriveHeadBob) {
			// After death VHeadV is frozen, and Death has set headBackM to 0, so VCarV decays to
			// zero and the offset settles.
			if(died) {
				VCarV = Vector3.Lerp(VCarV, (-PRBV)*headBackM, headBackLerp*dt);
			}else {
				VCarV = Vector3.Lerp(VCarV, (-PRBV)*headBackM, headBackLerp*dt);
				VHeadV = Vector3.Lerp(VHeadV, -(VCarV), headForwardLerp*dt);
			}
			
			VHeadBob = VCarV + VHeadV;
			
			// Clamps each local axis separately, so a large forward jolt cannot push the head
			// sideways or upward beyond maxHeadBobX or maxHeadBobY.
			VHeadBob = Vector3.ClampMagnitude(Vector3.Project(VHeadBob, THeadBob.right),maxHeadBobX) + Vector3.ClampMagnitude(Vector3.Project(VHeadBob, THeadBob.up),maxHeadBobY) + Vector3.ClampMagnitude(Vector3.Project(VHeadBob, THeadBob.forward),maxHeadBobZ);
			
			THeadBob.position = THeadLean.position + VHeadBob;
			
			lastVCarV = VCarV;
		}else {
			THeadBob.position = THeadLean.position;
		}
	}

	/// <summary>
	/// Picks a random clip, sets a random volume and pitch, and plays it unless one is already
	/// playing. When the picked index is 0 or 3, it also spawns a random GTurd prefab at the piss
	/// object's position, clears that object's tosaveitemscript item and calls Fstart.
	/// </summary>
	public void Fart() {
		if(SFart.isPlaying) {
			return;
		}
		int clipIndex = UnityEngine.Random.Range(0, CFart.Length);
		if(clipIndex == 0 || clipIndex == 3) {
			GameObject turd = Instantiate<GameObject>(GTurd[UnityEngine.Random.Range(0, GTurd.Length)], piss.transform.position, Quaternion.identity);
			turd.GetComponent<tosaveitemscript>().item = null;
			turd.GetComponent<tosaveitemscript>().Fstart();
		}
		SFart.volume = UnityEngine.Random.Range(minFartVolume, maxFartVolume);
		SFart.pitch = UnityEngine.Random.Range(minFartPitch, maxFartPitch);
		SFart.clip = CFart[clipIndex];
		SFart.Play();
	}

	public void Burp() {
		if(SBurp.isPlaying) {
			return;
		}
		SBurp.volume = UnityEngine.Random.Range(minBurpVolume, maxBurpVolume);
		SBurp.pitch = UnityEngine.Random.Range(minBurpPitch, maxBurpPitch);
		SBurp.clip = CBurp[UnityEngine.Random.Range(0, CBurp.Length)];
		SBurp.Play();
	}

	/// <summary>
	/// Returns the one of T's six signed local axes that is at the smallest angle to pV. On ties
	/// the axis checked first wins, in the order right, up, forward, then their negatives. Example:
	/// a pV pointing mostly down with a slight forward tilt returns -T.up.
	/// </summary>
	public Vector3 GetClosestAxis(Transform T, Vector3 pV) {
		Vector3 closest = pV;
		float minAngle = float.MaxValue;
		float right = Vector3.Angle(closest, T.right);
		float up = Vector3.Angle(closest, T.up);
		float forward = Vector3.Angle(closest, T.forward);
		float left = Vector3.Angle(closest, -T.right);
		float down = Vector3.Angle(closest, -T.up);
		float back = Vector3.Angle(closest, -T.forward);
		if(right < minAngle) {
			minAngle = right;
			closest = T.right;
		}
		if(up < minAngle) {
			minAngle = up;
			closest = T.up;
		}
		if(forward < minAngle) {
			minAngle = forward;
			closest = T.forward;
		}
		if(left < minAngle) {
			minAngle = left;
			closest = -T.right;
		}
		if(down < minAngle) {
			minAngle = down;
			closest = -T.up;
		}
		if(back < minAngle) {
			minAngle = back;
			closest = -T.forward;
		}
		return closest;
	}
	
	public float FProneM;
	public float FduckLerp;
	
	public float FHeadLerp;
	
	
	public bool mind;

	public int ladderV;

	public	float FladderSpeed;
	/// <summary>
	/// mass is read here from the Rigidbody and then reused whenever AddRB rebuilds the body after
	/// sitting.
	/// </summary>
	void Start () {
		M = mainscript.M;
		
		mass = RB.mass;
		em = grasstrail.emission;
		
		// Example: with PSDist 1.2 and sensNum 4, the sensors sit 0.3, 0.6, 0.9 and 1.2 above the
		// prone head, with fractions 0.25 to 1.
		PSDist = Vector3.Distance(TProneHeadPos.position, TdefStandPos.position);
		for(int i = 1; i <= sensNum; i++) {
			sensList.Add(new sensclass(Instantiate<GameObject>(sensPrefab), PSDist, sensNum, i, TProneHeadPos));
		}
		
	}
	
	/// <summary>
	/// Rebuilds the Rigidbody destroyed on sitting, using the stored mass, frozen rotation and
	/// continuous dynamic collision. It does nothing if a body already exists.
	/// </summary>
	public void AddRB() {
		if(RB == null) {
			RB = gameObject.AddComponent<Rigidbody>();
			RB.mass = mass;
			RB.constraints= RigidbodyConstraints.FreezeRotation;
			RB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		}
	}
	
	/// <summary>
	/// Resets the per-frame prompt flags, prompt labels and looked-at references before RayStuff
	/// and the held-item code set them again. ammoSelected and ammoInWeapon go to -1.
	/// </summary>
	public void Boolsfalse() {
		canRotate = false;
		
		rotating = false;
		canDrive = false;
		canPush = false;
		BcanTurn = false;
		BcanTune = false;
		BcanPickup = false;
		BProtating = false;
		Bbinoculars = false;
		BcanUse = false;
		BLMB = false;
		canReload = false;
		canR = false;
		
		capString = "";
		ammoSelected = -1;
		BcanMount = false;
		canFill = false;
		
		Mouse = false;
		
		BAttach = false;
		BCanAttach = false;
		
		BhelpText = false;
		
		LMB = "";
		
		ammoInWeapon = -1;
		kWeapon = false;
		
		
		lookedUsable = null;
		
		BCanSit = false;
		
		lookedCap = null;
		lookedFlashlight = null;
		
		canFill2 = false;
	}
	
	/// <summary>
	/// Ladder climbing replaces walking while facing the ladder. Forward climbs up the ladder axis
	/// when facing within 120 degrees of it and down otherwise; backward does the reverse. Strafing
	/// uses the head's right vector. The result is written straight into velocity, not added as
	/// force.
	/// </summary>
	public void LadderMove() {
		float angle = Vector3.Angle(Th.forward, TLadder.T.up);
		
		// && binds tighter than ||. Normal walking is used either when the player stands on the
		// ground facing more than 70 degrees away from the ladder, or when jump has not been
		// released since it was pressed. The second case lets a jump carry the player off the
		// ladder.
		if(angle > 70f && grounded.sensed || !releasedJump) {
			GetDir();
			GetM();
			Move();
			return;
		}
		
		Vector3 v = Vector3.zero;
		Vector3 climb = Vector3.zero;
		if(Input.GetButton("forward")) {
			v += Th.forward;
			if(angle < 120f) {
				climb = TLadder.T.up;
			}else {
				climb = -TLadder.T.up;
			}
			
		}
		if(Input.GetButton("left")) {
			v += -Th.right;
		}
		if(Input.GetButton("backward")) {
			if(angle < 120f) {
				climb = -TLadder.T.up;
			}else {
				climb = TLadder.T.up;
			}
		}
		if(Input.GetButton("right")) {
			v += Th.right;
		}
		// Touching a ladder restores the jump allowances, the same as landing.
		BcanJump = true;
		BduckJumped = false;
		Bwalljump2ed = false;
		
		v+= climb.normalized;
		
		// Clearing releasedJump also turns gravity back on in Update until jump is released, so
		// the jump leaves the ladder under normal physics.
		if(Input.GetButtonDown("jump")) {
			releasedJump = false;
			GetDir();
			GetM();
			Move();
			return;
		}
		RB.velocity = v*FladderSpeed*TLadder.speed*(Input.GetButton("run") ? FrunM : 1f);
	}



	[FormerlySerializedAs("GStandDummyBody")]
	public GameObject GStandBody;



	[FormerlySerializedAs("GDuckDummyBody")]
	public GameObject GDuckBody;
	
	/// <summary>
	/// Does nothing in fly mode or while the trainer is visible. Otherwise it lets the body fall,
	/// sets died and clears mind, which stops the main branch of Update, plays the death bell and
	/// informs M.
	/// </summary>
	public void Death() {

		if(M.fly || mainscript.trainerVisible) {
			return;
		}

		if(RB != null) {
			// Removes the rotation constraints and applies a force at a randomized point. The x
			// and z of both the force and the point come from random unit-circle directions, so
			// the body can tip and roll. The collider physics materials are removed.
			Vector2 forceDir = UnityEngine.Random.insideUnitCircle.normalized;
			Vector2 pointDir = UnityEngine.Random.insideUnitCircle.normalized;
			RB.constraints = RigidbodyConstraints.None;
			RB.AddForceAtPosition(new Vector3(forceDir.x, Th.position.y, forceDir.y)*10f, new Vector3(pointDir.x, Th.position.y, pointDir.y));

			foreach(Collider i in C) {
				i.material = null;
			}
		}
		
		
		
		headBackM = 0f;
		
		mind = false;
		died = true;

		
		// Reuses the wind source for the death bell: it is routed to deathbellGroup and played
		// once at full volume with a pitch between 0.8 and 1.2. It is enabled explicitly because
		// Update disables this source when it is quiet.
		SwindSource.outputAudioMixerGroup = deathbellGroup;
		SwindSource.clip = mainscript.M.SdeathBell;
		SwindSource.volume = 1f;
		SwindSource.loop = false;
		SwindSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
		SwindSource.enabled = true;
		if(!SwindSource.isPlaying) {
			SwindSource.Play();
		}

		M.Died();
		
	}



	[FormerlySerializedAs("LOOKX")]
	public float LOOKX;



	[FormerlySerializedAs("LOOKY")]
	public float LOOKY;
	
	public bool BkeyLook;

	/// <summary>
	/// Reads the mouse deltas scaled by the combined and per-axis sensitivity. When seated and not
	/// leaning, holding run makes the movement keys drive the look with FKeyLookSens instead.
	/// </summary>
	public void GetLook () {
		LOOKX = Input.GetAxis("Mouse X") * M.Settings.FMouseSensXY * M.Settings.FMouseSensX;
		LOOKY = Input.GetAxis("Mouse Y") * M.Settings.FMouseSensXY * M.Settings.FMouseSensY;
		
		BkeyLook = false;
		if(Bsitting && !Bleaning) {
			if(Input.GetButton("run")) {
				BkeyLook = true;
				LOOKX = Input.GetAxis("Horizontal") * M.Settings.FKeyLookSens;
				LOOKY = Input.GetAxis("Vertical") * M.Settings.FKeyLookSens;
			}
		}
	}

	public float GetOutStepV;

	public int GetOutStepTimesV;

	public float GetOutStepH;

	public int GetOutStepTimesH;

	/// <summary>
	/// Runs the whole player per frame. The order matters: look input, load gating, camera sync,
	/// audio and seated head bob come first. While mind is set and M is not sleeping, the rest
	/// follows in this order: movement, head and camera, Boolsfalse, inventory, the ray scan, held
	/// items, and duck and head placement. Without mind, only a seated head follows THeadBob.
	/// </summary>
	void Update(){
		
		if(vterror > 0) {
			vterror--;
		}


		
		GetLook();

		
		// With M.load set, the terrain not ready and noRandom off, the player is pinned at M.nG
		// plus startPos with a kinematic body and loadedmove false. Otherwise the body is dynamic
		// and loadedmove is true. Without M.load, the body stays kinematic until the terrain is
		// ready, and loadedmove is left as it was.
		if(M.load) {
			if(!M.nG.firstTerrain && !M.noRandom) {
				loadedmove = false;
				transform.position = M.nG.transform.position + startPos;
				if(RB != null) {
					RB.isKinematic = true;
				}
			}else {
				loadedmove = true;
				if(RB != null) {
					RB.isKinematic = false;
				}
			}
		}else {
			if(M.nG.firstTerrain || M.noRandom) {
				loadedmove = true;
				if(RB != null) {
					RB.isKinematic = false;
				}
			}else {
				if(RB != null) {
					RB.isKinematic = true;
				}
			}
		}

		if(lastCar != null) {
			secCam = lastCar.Cam.GetComponent<Camera>();
		}
		
		
		// The far and sky cameras copy the main camera's field of view and enabled state, so zoom
		// and view toggles apply to all three.
		farCamera.fieldOfView = Cam.fieldOfView;
		skyCamera.fieldOfView = Cam.fieldOfView;
		farCamera.enabled = Cam.enabled;
		skyCamera.enabled = Cam.enabled;


		SetOutSideAudio();
		// While seated, PRBV is the vehicle's velocity, or the szanko's if there is no car. This
		// feeds CarHeadBob. On foot it is zero.
		if(Bsitting) {
			TStandHeadPos.position = TdefStandPos.position;
			duckValue = 1f;
			
			PRBV = Vector3.zero;
			if(seat.Car != null) {
				if(seat.Car.RB != null) {
					PRBV = seat.Car.RB.velocity;
				}
			}else if(seat.szanko != null) {
				PRBV = seat.szanko.RB.velocity;
			}
			

			CarHeadBob();
			
			
		}else {
			PRBV = Vector3.zero;
		}

		if(died) {
			DeathLook();
		}

		if(M.cheatmode && Input.GetButtonDown("suicide")) {
			Death();
		}
		

	
		if(mind && !M.sleeping) {
			FallDamage();
			if(!Input.GetButton("LMB")) {
				if(!camView) {
					
					selectedCam = Cam;
					selectedcamscript = defCamscript;
					screenshot.psnext = selectedcamscript.depth;
				}

			}
			
			
			EquippedNow = false;
			// Zoom eases the field of view factor to 0.4. RMB does the same when nothing is
			// carried. Release eases back to 1 twice as fast.
			if(Input.GetButton("zoom") || pickedUp == null && Input.GetButton("RMB")) {
				FmFovZoom = Mathf.Lerp(FmFovZoom,0.4f, dt*10f);
			}else {
				FmFovZoom = Mathf.Lerp(FmFovZoom,1f, dt*20f);
			}
			pissing = Input.GetButton("Piss");
			// The piss valve eases toward open while the key is held. The object is aimed at the
			// head's look point, raised by 0.25.
			piss.valve = Mathf.Lerp(piss.valve, pissing ? 1f : 0f, dt*3f);
			piss.transform.forward = HlookPoint - piss.transform.position + Vector3.up*0.25f;

			if(!Input.GetButton("jump")) {
				releasedJump = true;
			}
			if(!Input.GetButton("LMB")) {
				drank = false;
				filled = false;
			}
			
			if(!Bsitting) {
				
				// ladderV keeps the ladder state alive while it is positive and falls by one each
				// frame on foot. At zero, ladder and TLadder clear.
				if(ladderV>0) {
					ladder = true;
					ladderV--;
				}else {
					ladder = false;
					TLadder = null;
				}
			}

			if(RB != null) {
				// Gravity is off while on a ladder. Example: ladder true with jump released gives
				// (false && true) || false, so gravity is off. After a ladder jump it stays on
				// until jump is released.
				RB.useGravity = (!releasedJump && ladder) || !ladder;
			}

			if(!Input.GetButton("use")) {
				sat = false;
			}
			
			heatHaze.SetActive(M.Settings.BOldHeatHaze);

			em.enabled = !Bsitting && !interior && BcanJump && M.Settings.BGrass;

			if(M.Settings.BGrass) {
				if(!grasstrail.IsAlive()) {
					grasstrail.Play();
				}
			}else {
				grasstrail.Clear();

				grasstrail.Stop();
			}
			

			// Time values are taken here, after the audio, head bob, piss and ladder steps above
			// have already used the previous frame's dt.
			t = Time.time;
			dt = Time.deltaTime;

			if(Input.GetButtonDown("Burp")) {
				if(UnityEngine.Random.Range(0f,1f) < fartBurpRatio) {
					Fart();
				}else {
					Burp();
				}
			}
			
			// The car camera view can only be entered while seated with a lastCar, and the same
			// button always leaves it. Player cameras and the player's audio listener are switched
			// off while it is active, and the car camera's listener takes over.
			if(Input.GetButtonDown("CameraB")) {
				if(camView) {
					camView = false;
				}else {
					if(Bsitting) {
						if(lastCar != null) {
							camView = true;
						}
						
					}
				}
				if(lastCar != null) {
					lastCar.Cam.gameObject.SetActive(camView);
				}
				
				if(camView) {
					selectedCam = lastCar.Cam.GetComponent<Camera>();
					selectedcamscript = lastCar.Cam.GetComponent<camscript>();
					
				}else {
					if(!Bbinoculars) {
						selectedCam = Cam;
						selectedcamscript = defCamscript;
						
					}
				}
				screenshot.psnext = selectedcamscript.depth;
				
				foreach(Camera i in Cam.GetComponentsInChildren<Camera>()) {
					i.enabled = !camView;
				}
				playerListener.enabled = !camView;
				if(carCamListener != null) {
					carCamListener.enabled = camView;
				}
			}
			
			
			// The interior sensor follows the active camera, so indoor detection for
			// SetOutSideAudio and for interior matches the selected view.
			interiorsens.transform.position = selectedCam.transform.position;
			if(camView) {
				if(M.crsrLocked) {
					lastCar.CamRot.RotateAround(lastCar.CamRot.position, lastCar.transform.up, BkeyLook ? -LOOKX : LOOKX);
					lastCar.CamRot.RotateAround(lastCar.CamRot.position, lastCar.CamRot.right, BkeyLook ? LOOKY : -LOOKY);
					lastCar.CamRot.localEulerAngles = new Vector3(lastCar.CamRot.localEulerAngles.x, lastCar.CamRot.localEulerAngles.y, 0f);
					
					// The orbit turns around the car's up axis and the rig's own right axis, and
					// its roll is zeroed each frame so it never banks.
					if(camzoom == 0f) {
						camzoom = -5f;
					}
					camzoom += Input.GetAxis("Mouse ScrollWheel")*M.Settings.FMouseSensZ*dt*3f;
					camzoom = Mathf.Clamp(camzoom, -30f, -3f);

					float minHitDistance = Mathf.Infinity;
					
					// The backward ray finds the nearest obstruction behind the orbit pivot. It
					// skips colliders of the occupied car, and also skips loose rigidbody objects
					// that are not cars.
					foreach(RaycastHit h in Physics.RaycastAll(lastCar.CamRot.position, -lastCar.Cam.forward, minHitDistance, useLayer.value)) {

						if(h.collider.gameObject.GetComponentInParent<carscript>() && h.collider.gameObject.GetComponentInParent<carscript>() == Car) {
							continue;
						}



						if(h.distance < minHitDistance) {

							if(h.collider.gameObject.GetComponentInParent<Rigidbody>() && !h.collider.gameObject.GetComponentInParent<carscript>()) {
								continue;
							}

							minHitDistance = h.distance;
						}
						
					}
					
					// The camera sits at the user zoom unless an obstruction is closer. Example:
					// camzoom -10 with a hit at 6 m gives max(-10, -4.8) = -4.8, so the camera
					// pulls in. With no hit, infinity times -0.8 loses to camzoom. Hits closer
					// than 2 are treated as 2.
					lastCar.Cam.localPosition = new Vector3(0f, 0f, Mathf.Lerp(lastCar.Cam.localPosition.z, Mathf.Max(camzoom, (Mathf.Max(minHitDistance, 2)) * -0.8f),Time.deltaTime*10f));
					
					
					if(Input.GetButton("resetlean")) {
						camzoom = -5f;
						lastCar.CamRot.rotation = Quaternion.Lerp(lastCar.CamRot.rotation, Quaternion.LookRotation(Car.transform.forward, Car.transform.up), FduckLerp*dt);
					}
			
				}
			}

			interior = interiorsens.sensed;
			
			if(lastCar != null && camView) {
				
				ppc.h = lastCar.Cam.transform;
			
			}else {
			
				ppc.h = Cam.transform;
			}

			// canGetOut is recomputed here. canDrive, BcanUse and sat still hold the values left
			// by last frame's RayStuff, because Boolsfalse runs later in this frame.
			canGetOut = false;
			if(Bsitting && !canDrive && !BcanUse && !sat){
				if(loadedmove) {
					Vector3 gopoint;
					if(!canRotate && !BcanTurn && CanGetOut(out gopoint)) {
						GetOut(gopoint);
					}
				}
			}
			
			
			
			
			// Landing restores the wall jump and duck jump allowances. In the air the stand head
			// anchor snaps back to its default height, which drops any walk bob offset.
			BcanJump = grounded.sensed;

			if(BcanJump) {
				BcanWallJump = true;
				BduckJumped = false;
				BcanDuckJump = true;
			}else {
				TStandHeadPos.position = TdefStandPos.position;
			}
			CanRightHandHold = false;
			// With a right-hand-capable item carried and the hand free, resetlean moves it to the
			// hand. In every other carried case, holding resetlean recenters the anchors in front
			// of the head.
			if(Bpickedup) {
				if(pickedUp != null) {
					if(pickedUp.canHoldRightHand) {
						
						if(inHandP == null) {
							CanRightHandHold = true;
							
							if(Input.GetButtonDown("resetlean")) {
								RightHandGrip();
							}
						}else {
							if(Input.GetButton("resetlean")) {
								TpickedUpParent.position = TpickedUpParent2.position = Vector3.LerpUnclamped(Th.position, TpickedUpPos.position, pickedUp.recenterDist+1f);
								TpickedUpParent.rotation = TpickedUpParent2.rotation = TpickedUpPos.rotation;
							}
						}
					}else if(Input.GetButton("resetlean")) {
						TpickedUpParent.position = TpickedUpParent2.position = Vector3.LerpUnclamped(Th.position, TpickedUpPos.position, pickedUp.recenterDist+1f);
						TpickedUpParent.rotation = TpickedUpParent2.rotation = TpickedUpPos.rotation;
					}
				}
			}else {
				if(Input.GetButton("resetlean")) {
					if(!camView) {
						if(Bsitting) {
							mapHeightM = Mathf.Lerp(minMapM,maxMapM,0f);
							
							
							
							
							
							THeadLean.position = TStandHeadPos.position;
							
							FxRot = Mathf.Lerp(FxRot, 0f, FduckLerp*dt);
							FyRot = Mathf.Lerp(FyRot, seat.defYrot,FduckLerp*dt);
							
							
						}
					}
				}
			}
			
			
			// Wind volume follows the root Rigidbody's speed in km/h. Example: 20 m/s is 72 km/h,
			// which gives 0.5 with FwindVolumeMaxSpeed 144. The wind is muted when seated in a car
			// whose doors are shut (interiorDoorsValue at 0.01 or less).
			if(transform.root.GetComponent<Rigidbody>() != null) {
				SwindSource.volume = Mathf.Lerp(SwindSource.volume,(Car == null || Car != null && interiorDoorsValue >  0.01f )
					? Mathf.InverseLerp(0f, FwindVolumeMaxSpeed, transform.root.GetComponent<Rigidbody>().velocity.magnitude*3.6f)
					: 0f, FwindVolumeLerp*dt);
			}else {
				SwindSource.volume = Mathf.Lerp(SwindSource.volume, 0, FwindVolumeLerp*dt);
			}
			
			
			// The source is disabled under 0.05 so a near-silent loop does not keep playing. Death
			// re-enables it for the bell.
			if(SwindSource.volume < 0.05f) {
				SwindSource.enabled = false;
			}else {
				if(!SwindSource.enabled) {
					SwindSource.enabled = true;
				}
			}
			
			DrawRays();
			
			
			Bleaning = false;
			Blooking = false;
			
			
			if(Bdriving || Bsitting) {
				Cam.fieldOfView = (M.Settings.FFieldOfViewCar)*FmFovZoom;
				Cam.transform.localEulerAngles = Vector3.zero;
				Cam.transform.localPosition = Vector3.zero;
				
				FLookXRot = 0f;
				FLookYRot = 0f;
				
				FLookPos = 0f;
				if(Input.GetButton("lean")) {
					Bleaning = true;
					
					THeadLean.position += dt*FsensLean*((!Input.GetButton("run")
						
						? Vector3.ProjectOnPlane(Th.forward, Tb.up).normalized
						: Tb.up)*LOOKY + Th.right*LOOKX + Tb.up*Input.GetAxis("Mouse ScrollWheel")*M.Settings.FMouseSensZ*5f);
					
					
				}
			}else {
				Cam.fieldOfView = M.Settings.FFieldOfViewFoot *FmFovZoom;
				
				// Scrolling up while standing nearly full height raises the camera within
				// -FminLook to FmaxLook above the head.
				if(CanDuck() && Input.GetAxis("Mouse ScrollWheel") > 0f && duckValue > 0.95f) {
					FLookPos = Mathf.Clamp(FLookPos+Input.GetAxis("Mouse ScrollWheel")*M.Settings.FMouseSensZ*0.05f,-FminLook, FmaxLook);
					Cam.transform.position = Vector3.Lerp(Cam.transform.position, Th.position+new Vector3(0, FLookPos, 0), dt*10f);
				}
				
				// Holding lean looks freely up to 90 degrees each way without turning the body,
				// unless a usable or a carried object is being rotated. For half a second after
				// release the camera eases back to the head before it snaps.
				if(Input.GetButton("lean")) {
					Blooking = true;
					if(rotatings == null && !BProtating) {
						FLookXRot = Mathf.Clamp(FLookXRot-LOOKY, -90f, 90f);
						FLookYRot = Mathf.Clamp(FLookYRot+LOOKX, -90f, 90f);
						Cam.transform.localEulerAngles = new Vector3(FLookXRot, FLookYRot,0f);
					}
					lookTime = t;
	
				}else {
					if(Time.time-lookTime < 0.5f) {
						Cam.transform.rotation = Quaternion.Lerp(Cam.transform.rotation, Th.rotation, 10f*dt);
						Cam.transform.position = Vector3.Lerp(Cam.transform.position, Th.position, 10f*dt);
						FLookXRot = 0f;
						FLookYRot = 0f;
						
						FLookPos = 0f;
					}else {
				
						Cam.transform.localEulerAngles = Vector3.zero;
						Cam.transform.localPosition = Vector3.zero;
						
						FLookXRot = 0f;
						FLookYRot = 0f;
						FLookPos = 0f;
						
					}
				}
				
				
				// GetM runs in both branches because it holds the duck state. GetDir is skipped on
				// a ladder, which builds its own direction.
				if(ladder) {
					GetM();
					LadderMove();
				}else {
					GetDir();
					GetM();
					Move();
				}
			}
			
		
			// Keeps any lean within FleanDist of the stand head position, whichever branch moved
			// it.
			THeadLean.position = TStandHeadPos.position + Vector3.ClampMagnitude(THeadLean.position - TStandHeadPos.position, FleanDist);
			
			// Prompt flags are cleared only at this point. Everything below sets them fresh for
			// this frame, and the code above read last frame's values.
			Boolsfalse();
			
			InventoryStuff();
			LookPointCalc();
			

			// A carried part scans for a slot to mount into. A carried tank instead searches for
			// open tank caps around the camera's look point.
			partslotscript mountSlot = null;
			if(pickedUp != null) {
				if(pickedUp.part != null) {
					mountSlot = pickedUp.part.Scan();
				}
				if(pickedUp.tank != null) {
					
					if(!pickedUp.tank.noFillThis) {
						Collider[] col = Physics.OverlapSphere(lookPoint, mainscript.M.defTankRadius, mainscript.M.tankLayer);
						
						// Bubble sort by squared distance to the player, nearest first. Example:
						// with caps at 3, 1 and 2 m, the order becomes 1, 2, 3. The loop below
						// then takes the nearest open cap whose tank differs from the carried one
						// and can be filled.
						for(int i = 0; i < col.Length; i++) {
							for(int j = 1; j < col.Length - i; j++) {
								if((col[j].transform.position - transform.position).sqrMagnitude < (col[j-1].transform.position - transform.position).sqrMagnitude) {
									Collider temp = col[j];
									col[j] = col[j-1];
									col[j-1] = temp;
								}
							}
						}
						
						

						foreach(Collider i in col) {
							
							tankcapscript cap = i.GetComponent<tankcapscript>();
							if(cap != null) {
								if(!cap.Tank.noFillThis) {
									if(cap.valve > 0f) {
										if(cap.Tank != pickedUp.tank) {
											LMB = "Fill";
											selectedCap = cap;
											drank = true;
											noLMBUse = true;
											BLMB = true;
											break;
										}
									}
								}
							}
				
						}
					
					}
				}
				
				
				
			}
			// RayStuff runs after the cap search, so its own cap handling sees selectedCap already
			// set. DrinkFill then uses the chosen cap, and the cap is cleared at 1386 for the next
			// frame.
			RayStuff();
			if(pickedUp != null) {
				
				if(mountSlot != null) {
					MountFunc(mountSlot);
				}


				if(selectedCap != null) {
					if(pickedUp.tank != null) {
						DrinkFill(pickedUp.tank, selectedCap);
					}

				}
				
			}
			selectedCap = null;
			
			
			// Reload for a carried weapon comes from the inventory here. A weapon in hand is
			// handled through usePickedUpStuff.
			ReloadFromInventory();
			reloading = false;
			if(inHandP == null) {
				weaponIcon = null;
				noLMBUse = false;
				
				if(pickedUp != null) {
					if(pickedUp.weapon != null) {
						if(!Input.GetButton("button_clutch") || !Bsitting) {
							
							
							if(Input.GetButton("reload")) {
								reloading = true;
							}
							if(pickedUp.weapon.letorhetocso) {
								canR = true;
								Mouse = true;
								R = pickedUp.weapon.Rstring;
								if(Input.GetButton("reload")) {
									
									pickedUp.weapon.Csoletores(LOOKY);
								}
							}
						}
					}
				}
				
				
			}else {
				noLMBUse = true;
				usePickedUpStuff(inHandP, true);
				if(!Input.GetButton("button_clutch") || !Bsitting) {
					if(Input.GetButton("reload")) {
						reloading = true;
					}
					if(inHandP.weapon != null) {
						if(inHandP.weapon.letorhetocso) {
							canR = true;
							Mouse = true;
							R = inHandP.weapon.Rstring;
							if(Input.GetButton("reload")) {
								inHandP.weapon.Csoletores(LOOKY);
							}
						}
					}
				}
			}
			
			// Carried-object physics run whenever something is carried or in hand. Otherwise the
			// weight factors return to 1 so movement speed is not reduced.
			if(pickedUp != null || inHandP != null) {
				PickedUpForceAdd();
			}else {
				weightM = 1f;
				weightM2 = 1f;
			}
			
			
			if(M.crsrLocked) {
		
				// Mouse look is suppressed while rotating a usable, leaning, free-looking, in the
				// car camera, in or leaving the map, rotating a carried object, or reloading.
				if(!rotating && !Bleaning && !Blooking && !camView && !inmap && !wasMap && !BProtating && !reloading) {
					Look();
				}
			}
			
			
			// Leaving the map levels the head's rotation once it is within mapCancel2 of the stand
			// position. Ducking waits until then.
			if(wasMap) {
				
				if(Vector3.Distance(Th.position, TStandHeadPos.position) < mapCancel2) {
					Th.rotation = Quaternion.Lerp(Th.rotation,Quaternion.Euler(FyRot, Tb.eulerAngles.y, 0f), mapLerpR*dt);
				}
				
			}else {
				// After a duck jump (lastDucked with Bduck), duckValue is pulled to ctrlDuckValue.
				// If it is already lower, it rises toward ctrlDuckValue only as far as CanStandUp
				// allows.
				if(Bduck && lastDucked) {
					if(duckValue > ctrlDuckValue) {
						duckValue = ctrlDuckValue;
						
					}else {
						duckValue = Mathf.Clamp(duckValue + CanStandUp(ctrlDuckValue - duckValue), 0f, 1f);
					}
				}
				if(!Bsitting) {
					
					THeadDir.position = Vector3.Lerp(TProneHeadPos.position, TStandHeadPos.position, duckValue);
					
					
					// Scrolling down ducks freely. Scrolling up or getting up is limited by
					// CanStandUp, so the player cannot rise into an overhead obstacle.
					if(CanDuck()) {
						if(Input.GetAxis("Mouse ScrollWheel") < 0f) {
							lastDucked = false;
							getup = false;
							duckValue = Mathf.Clamp(duckValue + Input.GetAxis("Mouse ScrollWheel")*M.Settings.FMouseSensZ*duckSens, 0f, 1f);
						}else if(Input.GetAxis("Mouse ScrollWheel") > 0f) {
							lastDucked = false;
							getup = false;
							duckValue = Mathf.Clamp(duckValue + CanStandUp(Input.GetAxis("Mouse ScrollWheel")*M.Settings.FMouseSensZ*duckSens), 0f, 1f);
						}
					}
					
					if(getup && !spaceDuck) {
						duckValue = Mathf.Clamp(duckValue + CanStandUp(dt*FduckLerp), 0f, 1f);
					}
				}else {
					THeadDir.position = THeadBob.position;
				}
				
				
			}
			
			
			// The extra feet sphere is active only above ctrlDuckValue. The body capsule is
			// rebuilt between the head and the prone head, and its radius follows duckValue from
			// minBodyRadius to maxBodyRadius.
			Feet2.gameObject.SetActive(duckValue > ctrlDuckValue);
			Feet2.radius = Mathf.Lerp(minBodyRadius, maxBodyRadius, duckValue);
			CBody.transform.position = (Th.position + TProneHeadPos.position)*0.5f;
			CBody.height = Vector3.Distance(Th.position, TProneHeadPos.position);
			CBody.radius = Mathf.Lerp(minBodyRadius, maxBodyRadius, duckValue);
			// On the map the head rises to defmapHeight times mapHeightM, with mapHeightM clamped
			// to minMapM..maxMapM. After the map it eases back to THeadDir.
			if(inmap) {
				mapHeightM = Mathf.Clamp(mapHeightM, minMapM, maxMapM);
				Th.position = Vector3.Lerp(Th.position,transform.position + Vector3.up*defmapHeight*mapHeightM, dt*mapLerpP);
			}else if(wasMap) {
				Th.position = Vector3.Lerp(Th.position,THeadDir.position, dt*mapLerpP);
			
			}else {
				if(!Bsitting) {
					if(!interior) {
						if(!BcanJump && Bduck) {
						
						
							Th.position = Vector3.Lerp(Th.position,THeadDir.position, FHeadLerp*dt);
						}else {
						
							Th.position = Vector3.Lerp(Th.position,THeadDir.position, FHeadLerp*dt);
						}
					}else {
						lastTh = Th.position;
						Th.position = Vector3.Lerp(Th.position,THeadDir.position, FHeadLerp*dt);
					}
				}else {
					lastTh = Th.position;
						
					Th.position = Vector3.Lerp(Th.position,THeadDir.position, FHeadLerp*dt);
				}
			}
			
			
			// A step sound plays both on landing and on leaving the ground, but not while seated.
			if(!lastGrounded && grounded.sensed) {
				if(!Bsitting) {
					PlayWalkSound();
				}
			}else if(lastGrounded && !grounded.sensed) {
				if(!Bsitting) {
					PlayWalkSound();
				}
			}
			
			

			// Holding Pickup while carrying charges the throw. throwForce rises at throwForceGain
			// per second to 1, then falls to minThrowForce, where charging stops. Example: a gain
			// of 2 reaches 1 after half a second. Releasing the button resets the latches.
			if(Input.GetButton("Pickup") && !camView && M.crsrLocked && !inmap && !wasMap && !BAttach) {
				if(Bpickedup) {
					
					if(releasedF) {
						
						if(throwForceReachedMax) {
							throwForce -= throwForceGain*dt;
							if(throwForce <= minThrowForce) {
								releasedF = false;
							}
						}else {
							throwForce += throwForceGain*dt;
						}
						
						if(throwForce >= 1f) {
							throwForceReachedMax = true;
						}
					}
				}
			}else {
				throwForceReachedMax = false;
				releasedF = true;
			}
			// The carried object's mass is added to the player's body each frame, so heavy loads
			// affect jumps and pushes.
			if(RB != null) {
				RB.mass = mass;
				
				if(pickedUp != null) {
					RB.mass += pickedUp.mass;
				}
				
			}
			
			lastGrounded = grounded.sensed;
		}else {
			if(Bsitting) {
				THeadDir.position = THeadBob.position;
				Th.position = THeadDir.position;
			}
		}
	}
	
	/// <summary>
	/// Adds the actions of a carried or in-hand item: tavcso view, lampa toggle, weapon fire, ammo
	/// reload, and tank fill or drink. noLMBUse lets an earlier action claim the left button. hand
	/// is true for the in-hand item, which may override that claim for tavcso and lampa.
	/// </summary>
	public void usePickedUpStuff(pickupable pP, bool hand) {
		if(!M.crsrLocked) {
			return;
		}
			
		Transform tParent;
		// noRot items follow the non-rotating anchor. Otherwise the second anchor copies the
		// rotation of the first, so both share one orientation.
		if(pP.noRot) {
			tParent = TpickedUpParent2;
		}else {
			tParent = TpickedUpParent;
			if(pP == pickedUp) {
				TpickedUpParent2.rotation = TpickedUpParent.rotation;
			}
		}
		// Holding LMB switches the selected camera to the item's own camera and points the item
		// and its anchor along the head's view.
		if(pP.tavcso != null) {
			if(!noLMBUse || hand) {
				noLMBUse = true;

				BLMB = true;
				LMB = "Use";
			
				if(Input.GetButton("LMB")) {
					pP.tavcso.V = 5;
				
					if(!Bbinoculars) {
						selectedCam = pP.tavcso.Cam;
						selectedcamscript = selectedCam.GetComponent<camscript>();
						screenshot.psnext = selectedcamscript.depth;
					}
					Bbinoculars = true;
					
					tParent.LookAt(Cam.transform.position + Th.forward*10f, Th.up);
					TpickedUp.LookAt(Cam.transform.position + Th.forward*10f, Th.up);
				}
			}
		}
		if(pP.lampa != null) {
			if(!noLMBUse || hand) {
				noLMBUse = true;

				BLMB = true;
				LMB = "Turn On/Off";
			
				if(Input.GetButtonDown("LMB")) {
					pP.lampa.TURN();
				}
			}
		}
		if(pP.weapon != null) {
			if(hand) {
				kWeapon = true;
			}
			weaponIcon = pP.weapon.weaponIcon;
			noLMBUse = true;
			if(pP.weapon.CanShoot()) {
				BLMB = true;
				LMB = "Fire";
			}
			if(Input.GetButtonDown("LMB")) {
				if(M.crsrLocked) {
					
					
					pP.weapon.Shot();
				}
			}
		}
		if(pP.ammo != null) {
			if(pP.ammo.ammo > 0) {
				if(inHandP != null) {
					if(inHandP.weapon != null) {
						if(inHandP.weapon.canReload) {
							
							if(pP.ammo.tipus == inHandP.weapon.ammotype) {
								canReload = true;
								
								if(Input.GetButtonDown("reload")) {
									
									Reload(pickedUp.ammo, inHandP.weapon,1);
								}
							}
						}
					}
				}
			}
		}
		// Filling needs a non-empty carried tank, a weight factor above 0.25 and an open pointed
		// cap on a different tank. drank and filled latch until LMB is released, so whichever of
		// Fill or Drink started first keeps the button.
		if(pP.tank != null) {
			if(weightM > 0.25f) {
				if(pP.tank.F.C > 0f) {
					if(pointedCap != null) {
						if(pointedCap.valve > 0f) {
							if(canFill) {
								if(pP.tank != pointedCap.Tank) {
									if(!pP.tank.noFillFrom) {
										if(!pointedCap.Tank.noFillThis) {
											if(!filled) {
												LMB = "Fill";
												selectedCap = pointedCap;
												drank = true;
												noLMBUse = true;
												
												BLMB = true;
											}
					
										}
										
										
									}
						
								}
							}
			
						}
					}
				}
			
				// Drink is offered only when no fill target was chosen, and it uses the drink cap
				// as the target.
				if(selectedCap == null) {
					if(!pP.tank.noDrink) {
						if(!drank) {
							LMB = "Drink";
							selectedCap = drink;
							filled = true;
							noLMBUse = true;
							BLMB = true;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Tests a vertical capsule of half-length oh and radius r against getOutLayer. Any hit counts
	/// as blocked.
	/// </summary>
	public bool overlap(Vector3 point, float oh, float r) {
		return Physics.OverlapCapsule(point+Vector3.up*oh, point+Vector3.down*oh, r, getOutLayer).Length != 0;
	}





	/// <summary>
	/// Finds a spot to get out. The seat may demand that the camera faces within minGetUpAnlge of
	/// seat forward. The method then walks forward in GetOutStepH steps up to the first wall or
	/// CanGetOutDist, and at each step climbs in GetOutStepV steps. It returns the first spot where
	/// a capsule fits. Example: a wall hit 1 m ahead limits the forward search to under 1 m.
	/// </summary>
	public bool CanGetOut(out Vector3 hpoint) {
		float lr = 0.568f;
		float h = 0.3f;
		float r = h + 0.05f;
		if(seat != null) {
			if(seat.minGetUpAnlge != 0f) {
				if(Vector3.Angle(Cam.transform.forward, seat.transform.forward) < seat.minGetUpAnlge) {
					hpoint = Vector3.zero;
					return false;
				}
			}
		}

		// The wall distance is measured on the horizontal plane after pushing the hit point out
		// along its normal by the capsule radius, so the capsule does not start inside the wall.
		RaycastHit h0;
		float distance = 0f;
		if(Physics.Raycast(Th.position, Th.forward, out h0, CanGetOutDist, useLayer)) {
			distance = Vector3.ProjectOnPlane(h0.point+h0.normal*r-Th.position, Vector3.up).magnitude;
		}else {
			distance = CanGetOutDist;
		}

		float newx = 0f;
		float newy = 0f;
		for(int j = 0; j < GetOutStepTimesH && newx < distance; j++) {
			newy = 0f;
			for(int i = 0; i < GetOutStepTimesV; i++) {
				hpoint = Th.position + Vector3.up*newy + Th.forward*newx;
				if(!overlap(hpoint, lr,h-0.05f)) {
					return true;
					
				}
				newy += GetOutStepV;
				
			}
			newx += GetOutStepH;
		}
		
		hpoint = Th.position;
		return false;

	}
	
	/// <summary>
	/// Two look points are kept. HlookPoint comes from the head transform and aims the piss object.
	/// lookPoint comes from the camera and centres the tank cap search. Both fall back to FrayRange
	/// ahead when nothing is hit.
	/// </summary>
	public void LookPointCalc() {
		

		RaycastHit h;
		if(Physics.Raycast(Th.position, Th.forward, out h, FrayRange, useLayer)) {
			HlookPoint = h.point;
			
		}else {
			HlookPoint = Th.position + Th.forward*FrayRange;
		}
		
		
		RaycastHit h1;
		if(Physics.Raycast(Cam.transform.position, Cam.transform.forward, out h1, FrayRange, useLayer)) {
			lookPoint = h1.point;
			
		}else {
			lookPoint = Cam.transform.position + Cam.transform.forward*FrayRange;
		}
		
	}
	
	public void GetOut(Vector3 pos) { //kikeszul az kocsibol
		canGetOut = true;
		if(Input.GetButtonDown("use")) { //ha meg akarsz nyomni a drivet, inkabb ki akarsz szallni
			Car = null;
			Bsitting = false;
			seat.GetOut();
			sat = true;
			
			Vector3 lastpos = Cam.transform.position;
			
			transform.position = pos;

			// The body is set upright with the camera's yaw, and head and camera yaw are zeroed,
			// so the view direction carries over. The camera's world position is restored
			// afterwards.
			transform.eulerAngles = new Vector3(0f, Cam.transform.eulerAngles.y, 0f);
			
			Th.localEulerAngles = new Vector3(Th.localEulerAngles.x, 0f, 0f);
			
			Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, 0f, 0f);
			Cam.transform.position = lastpos;
			Vector3 inheritedVelocity = Vector3.zero;

			
			// 30 percent of the vehicle's velocity is passed on as an instant velocity change once
			// the new Rigidbody exists.
			if(transform.root.GetComponent<Rigidbody>() != null) {
				inheritedVelocity = 0.3f*transform.root.GetComponent<Rigidbody>().velocity;
				
				
			}
			Tb.parent = null;
			foreach(Collider i in C) {
				i.gameObject.layer = 12;
			}
			

			AddRB();

			RB.AddForce(inheritedVelocity, ForceMode.VelocityChange);

			// Resetting lastVelocity stops FallDamage from treating the jump from zero to the
			// inherited speed as an impact.
			lastVelocity = RB.velocity.magnitude;
			
			seat = null;
		}
		
	}
	
	

	
	
	/// <summary>
	/// Pulls the carried object toward its anchor each frame and handles rotating and moving the
	/// anchor. MMB or resetlean on foot with nothing carried returns the hand item to carrying,
	/// except on the frame it was equipped. An object without a Rigidbody, or one farther than
	/// dropDist from the anchor, is dropped.
	/// </summary>
	public void PickedUpForceAdd() {
		if(Input.GetButton("MMB") || (!Bsitting && Input.GetButtonDown("resetlean"))) {
			if(pickedUp == null) {
				if(inHandP != null) {
					if(!EquippedNow) {
						RightHandRelease();
					}
				}
			}
		}
		
		if(pickedUp == null) {
			return;
		}
		
		if(pickedUp.RB == null) {
			Drop();
			return;
		}
		if(pickedUp.ammo != null) {
			ammoSelected = pickedUp.ammo.ammo;
		}
		Transform anchor = null;
		if(pickedUp.noRot) {
			anchor = TpickedUpParent2;
		}else {
			anchor = TpickedUpParent;
			TpickedUpParent2.rotation = TpickedUpParent.rotation;
		}
		TpickedUpParent2.position = TpickedUpParent.position;
		usePickedUpStuff(pickedUp, false);

		// Heavier objects give smaller factors. Example: maxWeight 50, minWeight 0 and mass 10
		// give weightM 0.8 and weightM2 0.9. Mass at or above maxWeight gives weightM 0.
		weightM = Mathf.InverseLerp(maxWeight, minWeight, pickedUp.mass);
		weightM2 = Mathf.InverseLerp(maxWeight*2f, minWeight, pickedUp.mass);
		pickupDist = Vector3.Distance(anchor.position,TpickedUp.position);
		
		if(pickupDist >= dropDist) {
			Drop();
			return;
		}

		pickupDir = (anchor.position - TpickedUp.position).normalized;
		TpickedUp.rotation = Quaternion.Lerp(TpickedUp.rotation, anchor.rotation, weightM2*dt*10f);
		// The target velocity is the offset times pickupForceM. Example: 0.5 m with factor 10
		// gives 5 m/s toward the anchor. It is capped at maxPickupForce times weightM, and the
		// player's velocity times weightM is added. When the player has no body, the root body's
		// velocity is added unscaled.
		pickedUp.RB.velocity = pickupDir*pickupDist*pickupForceM;
		
		pickedUp.RB.velocity = Vector3.ClampMagnitude(pickedUp.RB.velocity, maxPickupForce*weightM)
			+ (RB != null 
			? RB.velocity*weightM
			: transform.root.GetComponent<Rigidbody>() != null ? transform.root.GetComponent<Rigidbody>().velocity : Vector3.zero);
		
		// MMB turns the anchor with the mouse, rolling instead of yawing while RMB is held. RMB
		// alone slides the anchor in the view plane. Both are slowed by weight.
		if(Input.GetButton("MMB")) {
			BProtating = true;
			if(!Input.GetButton("RMB")) {
				anchor.RotateAround(anchor.position, Th.up, -dt*10f*LOOKX*M.Settings.FMouseRot * weightM2);
			}else {
				anchor.RotateAround(anchor.position, -Th.forward, dt*10f*LOOKX*M.Settings.FMouseRot * weightM2);
			}
			anchor.RotateAround(anchor.position, Th.right, dt*10f*LOOKY*M.Settings.FMouseRot * weightM2);
		}else if(Input.GetButton("RMB")) {
			BProtating = true;
			TpickedUpParent.position += Th.right*LOOKX*dt*0.25f*M.Settings.FMouseMove + Th.up*LOOKY*dt*0.25f*M.Settings.FMouseMove;
		}
		
		if(!BcanTune && !Blooking || Input.GetButton("RMB")) {
			if(M.crsrLocked) {
				TpickedUpParent.position += Th.forward*Input.GetAxis("Mouse ScrollWheel")*dt*M.Settings.FMouseSensZ*M.Settings.FMouseMove;
			}
		}
		// The anchor stays within maxPickupDist of TpickedUpPos, whatever moved it.
		TpickedUpParent.position = TpickedUpPos.position + Vector3.ClampMagnitude(TpickedUpParent.position - TpickedUpPos.position,maxPickupDist);
	}
	
	/// <summary>
	/// Casts the camera ray and offers every interaction at the hit point. It sets the prompt flags
	/// and labels and acts on key presses. Several actions return at once so that no other action
	/// runs on the same press. It skips while leaning, in the car camera, with the cursor unlocked,
	/// on the map or before loading finishes.
	/// </summary>
	public void RayStuff() {
		if(Bleaning || camView || !M.crsrLocked || inmap || wasMap || !loadedmove) {
			return;
		}

		
		// A usable grabbed last frame keeps taking mouse input while use or LMB is held, with no
		// need to keep looking at it. Releasing both buttons lets go of it.
		if(rotatings != null) {
			if(Input.GetButton("use") || (Input.GetButton("LMB") && !noLMBUse)) {
				if(!sat) {
					canRotate = true;
					if(rotatings.rotateAble) {
						float rotX;
						float rotY;
						CalcUsableAxis(rotatings, LOOKX, LOOKY, out rotX, out rotY);
						rotatings.Rot(rotX, rotY);
						Mouse = true;
					}
					if(rotatings.slideAble) {
						float slideX;
						float slideY;
						CalcUsableAxis(rotatings, LOOKX, LOOKY, out slideX, out slideY);
						rotatings.Slide(slideX,slideY, Input.GetAxis("Mouse ScrollWheel")*M.Settings.FMouseSensZ);
						Mouse = true;
					}
					rotating = true;
					return;
				}
			}
			
		}
		
		rotatings = null;
		
		// Releasing Pickup drops the carried object only if the button went down after the pickup.
		// Pickup clears releasedF, and only a frame without the button sets it again.
		if(Bpickedup) {
			if(releasedF) {
				if(!BAttach) {
					if(!canusetube) {
						if(Input.GetButtonUp("Pickup")) {
							Drop();
						}
					}
				}
			}
		}
		canusetube = false;
			
		RaycastHit h;
			
		if(Physics.Raycast(Cam.transform.position, Cam.transform.forward, out h, FrayRange, useLayer)) {
			
			// On layer 17 with empty hands, Pickup makes a snowball and use makes a snow wall.
			// Each is spawned halfway to the hit point and picked up at once.
			if(pickedUp == null && h.transform.gameObject.layer == 17) {
				BcanPickup = true;
				F = "Make Snowball";
				if(Input.GetButtonDown("Pickup")) {
					pickupable p = Instantiate<GameObject>(snowballprefab, (Cam.transform.position + h.point) * 0.5f, Quaternion.identity).GetComponent<pickupable>();
					p.FStart();
					Pickup(p);
					return;
				}
				
				BcanUse = true;
				E = "Make Snow Wall";
				if(Input.GetButtonDown("use")) {
					pickupable p = Instantiate<GameObject>(snowwallprefab, (Cam.transform.position + h.point) * 0.5f, transform.rotation).GetComponent<pickupable>();
					p.FStart();
					Pickup(p);
					return;
				}
			}else if(h.transform.GetComponent<presentscript>() != null) {
				BcanUse = true;
				E = "Open";
				if(Input.GetButtonDown("use")) {
					h.transform.GetComponent<presentscript>().Open();
					return;
				}
			}
				
			
			if(pickedUp != null) {
				if(pickedUp.attach != null) {
					
					
					// Attaching is offered for any surface outside the item's default parent
					// hierarchy. Items with onlyToPoint need an attach target that accepts them.
					if(pickedUp.attach.defParent == null || (pickedUp.attach.defParent != null && pickedUp.attach.defParent.root != h.transform.root)) {
						if(!pickedUp.attach.onlyToPoint || (pickedUp.attach.onlyToPoint
							&& h.collider.GetComponent<attachTargetscript>() != null
							&& h.collider.GetComponent<attachTargetscript>().CanAttach(pickedUp.attach))) {
	
							F = "Attach";
								
							BCanAttach = true;
							if(Input.GetButtonDown("Pickup")) {
								
								BAttach = true;
							
								if(h.collider.GetComponent<attachTargetscript>() != null) {
								
									if(pickedUp.attach.onlyToPoint) {
										
										pickedUp.attach.Attach(h.collider.GetComponent<attachTargetscript>());
									}else {
										// Attaching creates a new empty child of the hit collider
										// as the mount point. For a target it copies the target's
										// pose; otherwise it sits 0.03 off the surface and faces
										// along the normal.
										Transform attachpoint = new GameObject().transform;
										attachpoint.gameObject.name = "attachPoint";
										attachpoint.parent = h.collider.transform;
										
										attachpoint.position = h.collider.GetComponent<attachTargetscript>().target.position;
										attachpoint.rotation = h.collider.GetComponent<attachTargetscript>().target.rotation;
										pickedUp.attach.Attach(attachpoint, h, h.collider.GetComponent<attachTargetscript>());
										
									}
								}else {
									if(!pickedUp.attach.onlyToPoint) {
										Transform attachpoint = new GameObject().transform;
										attachpoint.gameObject.name = "attachPoint";
										attachpoint.parent = h.collider.transform;
										attachpoint.position = h.point + h.normal*0.03f;
										attachpoint.forward = h.normal;
										pickedUp.attach.Attach(attachpoint, h);
									}
									
								}
							
							}
						
						}
					}
				}
			}
			
			if(h.collider.GetComponent<helptextscript>() != null) {
				BhelpText = true;
				ShelpText = h.collider.GetComponent<helptextscript>().Text;
			}


			// Each kind of usable sets its own prompt. Holding use or a free LMB on a rotatable or
			// slidable grabs it as rotatings. Turnable items latch turned on a press, and tunable
			// items latch tunedUp or tunedDown on a scroll.
			if(h.collider.GetComponent<usablescript>() != null && !sat) {
				
				usablescript U = h.collider.gameObject.GetComponent<usablescript>();
				if(U.rotateAble && !U.disable) {
					lookedUsable = U;
					canRotate = true;
					E = U.rotateString;
					Mouse = true;
					if(!noLMBUse) {
						BLMB = true;
						LMB = U.rotateString;
					}
					if(Input.GetButton("use") || (Input.GetButton("LMB") && !noLMBUse)) {
						rotatings = U;
					}
				}else if(U.slideAble && !U.disable) {
					if(U.slideX || U.slideY || U.slideXi || U.slideYi) {
						lookedUsable = U;
						canRotate = true;
						E = U.slideText;
						Mouse = true;
						if(!noLMBUse) {
							LMB = U.slideText;
							BLMB = true;
						}
						
						
						
						if(Input.GetButton("use") || (Input.GetButton("LMB") && !noLMBUse)) {
							
							rotatings = U;
						}
					}
				}
				if(U.turnable) {
					if(!U.disable) {
						lookedUsable = U;
						BcanTurn = true;
						E = U.turnString;
						if(!noLMBUse) {
							BLMB = true;
							LMB = U.turnString;
						}
						
						if(Input.GetButtonDown("use") || (Input.GetButtonDown("LMB") && !noLMBUse)) {
							U.turned = true;
						}
					}
				}
				if(U.tuneAble && !Input.GetButton("RMB")) {
					if(!U.disable) {
						lookedUsable = U;
						MMB = U.tuneString;
	
						BcanTune = true;
						capString = U.tuneValue;
						
						if(Input.GetAxis("Mouse ScrollWheel") > 0f) {
							U.tunedUp = true;
						}else if(Input.GetAxis("Mouse ScrollWheel") < 0f) {
							U.tunedDown = true;
						}
					}
				}
			}
			
			// Child seats redirect to their mainseat. engineKeyHandled records that F was already
			// available in the free-seat branch, so the dismount check below does not act on the
			// same press.
			if(h.collider.GetComponent<seatscript>() != null) {
				seatscript seat = h.collider.GetComponent<seatscript>();
				if(seat.mainseat != null) {
					seat = seat.mainseat;
				}
				bool engineKeyHandled = false;
				if(!seat.inUse && !sat) {
					if(!seat.BcantSitAngle || (seat.BcantSitAngle && Vector3.Angle(seat.transform.up, Vector3.up) < seat.FcantSitAngle)) {
						engineKeyHandled = true;
						BCanSit = true;
						BcanUse = true;
						E = "Sit";
						if(Input.GetButtonDown("use")) {
							
							sat = true;
							if(this.seat != null) {
								this.seat.GetOut();
							}
							this.seat = seat;

							// Sitting presses the vehicle down at the seat by the player's mass
							// times FCarSitWeightM, scaled by the vehicle mass up to 1000.
							// Example: a 500 kg vehicle gets half.
							if(this.seat.transform.root.GetComponent<Rigidbody>() != null) {
								this.seat.transform.root.GetComponent<Rigidbody>().AddForceAtPosition(Vector3.down * mass * FCarSitWeightM * Mathf.InverseLerp(0f, 1000f, this.seat.transform.root.GetComponent<Rigidbody>().mass), Tb.position);
							}

							Bsitting = true;
							Bduck = false;
							seat.GetIn();
							if(seat.Car != null) {
								Car = lastCar = seat.Car;
								
								M.currentCar = Car.carID;

								carCamListener = lastCar.Cam.GetComponent<AudioListener>();
							}
							THeadLean.position = TStandHeadPos.position;
							
							foreach(Collider i in C) {
								i.gameObject.layer = 10;
							}
							
							Vector3 headPos;
							
							
							headPos = Th.position;
							
							// The head's world position and angles are saved before the body moves
							// to the seat and restored after, so the view does not jump. FxRot
							// becomes the signed yaw between seat forward and the view.
							Tb.position = seat.sitPos.position;
							
							
							
							
							Vector3 headAngles = Th.eulerAngles;
							
							
							Tb.rotation = seat.sitPos.rotation;
							
							Th.eulerAngles = headAngles;
							
							FxRot = Vector3.SignedAngle(seat.transform.forward, Vector3.ProjectOnPlane(Th.forward, seat.transform.up), seat.transform.up);
							
							Th.position = headPos;
							
							Cam.transform.position = headPos;
							
							Tb.parent = seat.sitPos.transform;
							
							// The player's Rigidbody is destroyed while seated, and the body rides
							// the seat as a child. AddRB restores it on exit.
							Destroy(RB);
							
							RB = null;
						}
						
						
						
						// F on a free szanko seat with no engine, while carrying an engine, mounts
						// the engine: it is dropped, its body is saved and removed, its colliders
						// are disabled, and it is parented at the seat origin, which marks the
						// seat in use.
						if(Input.GetKeyDown(KeyCode.F)) {
							if(!seat.GetComponentInChildren<enginescript>()) {
								if(pickedUp != null) {
									if(pickedUp.gameObject.GetComponent<enginescript>()) {
										if(seat.GetComponentInParent<szankoscript>()) {
											GameObject go = pickedUp.gameObject;
											Drop();
											
											
											if(go.GetComponent<partscript>().p.RB != null) {
												go.GetComponent<partscript>().p.RBs = new mainscript.RBStore(go.GetComponent<partscript>().p.RB);
												Destroy(go.GetComponent<partscript>().p.RB);
											}
											
											
			
											try {
												foreach(Collider j in go.GetComponent<partscript>().C) {
													j.enabled = false;
												}
											}catch {
												Debug.Log("FAIL AT COL");
											}
											
											
											
											go.transform.SetParent(seat.transform, false);
											
											go.transform.localPosition = Vector3.zero;
											go.transform.localRotation = Quaternion.identity;
											
											seat.inUse = true;
											return;
										}
									}
								}
							}
						}
					}
				}
				// F on a seat holding an engine rebuilds the engine's body from the saved RBStore,
				// re-enables its colliders and picks it up.
				if(!engineKeyHandled && seat.GetComponentInChildren<enginescript>() && Input.GetKeyDown(KeyCode.F)) {
					seat.GetComponentInChildren<enginescript>().gameObject.GetComponent<partscript>().p.RB = 
					seat.GetComponentInChildren<enginescript>().gameObject.GetComponent<partscript>().p.RBs.AddRB(
					seat.GetComponentInChildren<enginescript>().gameObject.GetComponent<partscript>().p.gameObject);
					seat.GetComponentInChildren<enginescript>().gameObject.GetComponent<partscript>().p.resetLayer();
					
					
					foreach(Collider j in seat.GetComponentInChildren<enginescript>().gameObject.GetComponent<partscript>().C) {
						j.enabled = true;
					}
					seat.GetComponentInChildren<enginescript>().gameObject.GetComponentInChildren<Collider>().enabled = true;
					
					Pickup(seat.GetComponentInChildren<enginescript>().GetComponent<pickupable>());
					
					seat.inUse = false;
				}
				if(seat.GetComponentInChildren<enginescript>()) {
					BcanPickup = true;
					F = "Dismount Engine";
				}else if(seat.GetComponentInParent<szankoscript>() && pickedUp != null && pickedUp.gameObject.GetComponent<enginescript>()) {
					BcanPickup = true;
					F = "Mount Engine";
				}
				
				// On releasing F at the driver seat of a car, a seat item with id 92 and an
				// attachable is removed, its roadscript is destroyed and driving is stopped.
				// Carrying such an item onto a free seat instead mounts it 0.45 above the seat and
				// adds a roadscript.
				if(Input.GetKeyUp(KeyCode.F) && seat.Car != null) {
				
					if(seat.Car.driverSeat == seat || seat.driverSeat0 && seat.driverSeat1) {
						if(seat.inUse && seat.GetComponentInChildren<tosaveitemscript>() && seat.GetComponentInChildren<tosaveitemscript>().id == 92 && seat.GetComponentInChildren<attachablescript>() != null) {
							Car = null;
							M.Car = null;
							Destroy(seat.Car.GetComponent<roadscript>());
							seat.Car.driving = false;
							seat.Car.driving2 = false;
							try{
								seat.GetComponentInChildren<pickupable>().RB = seat.GetComponentInChildren<pickupable>().RBs.AddRB(seat.GetComponentInChildren<pickupable>().gameObject);
							}catch {
								Debug.Log("rb failed");
							}
							seat.GetComponentInChildren<pickupable>().resetLayer();
							
							
							foreach(Collider j in seat.GetComponentInChildren<attachablescript>().C) {
								j.enabled = true;
							}
							
						

							Pickup(seat.GetComponentInChildren<pickupable>());
							seat.inUse = false;
							seat.Car.driving = false;
							seat.Car.driving2 = false;
							seat.GetOut();
							seat.GetComponentInParent<carscript>().driving = false;
							seat.GetComponentInParent<carscript>().driving2 = false;
							Car = null;
							M.Car = null;
						}else if(!seat.inUse && pickedUp != null && pickedUp.GetComponent<tosaveitemscript>() != null && pickedUp.GetComponent<tosaveitemscript>().id == 92) {
							seat.Car.gameObject.AddComponent<roadscript>();
							GameObject go = pickedUp.gameObject;
							Drop();
							if(go.GetComponent<pickupable>().RB != null) {
								go.GetComponent<pickupable>().RBs = new mainscript.RBStore(go.GetComponent<pickupable>().RB);
								Destroy(go.GetComponent<pickupable>().RB);
							}
							
							try {
								foreach(Collider j in go.GetComponent<attachablescript>().C) {
									j.enabled = false;
								}
							}catch {
								Debug.Log("FAIL AT COL");
							}
							
							
							
							go.transform.SetParent(seat.transform, false);
							
							go.transform.position = seat.transform.position;
							
							go.transform.localPosition = Vector3.zero;
							go.transform.localRotation = Quaternion.identity;
							
							go.transform.Translate(0, 0.45f, 0);
							
							seat.inUse = true;
							return;
						}
					}
				}
			}
			
			if(h.collider.GetComponent<drivetriggerscript>() != null) {
				drivetriggerscript D = h.collider.GetComponent<drivetriggerscript>();
				
				if(!Bdriving) {
					canDrive = true;
					if(Input.GetButtonDown("use")) {
						Car = lastCar = D.Car;
				
					}
				}
			}
			
			// slotHandled stops the layerScript branch below from offering a second dismount, or
			// acting on the same press, after a slot action.
			bool slotHandled = false;
			if(h.collider.GetComponent<partslotscript>() != null) {
				if(!BAttach) {
					partslotscript slot = h.collider.GetComponent<partslotscript>();
					
					if(slot.part == null && !slot.cantCraft && (slot.pick == null || (slot.pick != null && !slot.pick.pickedUp))) {
						
						if(pickedUp != null) {
							if(pickedUp.part != null) {
								if(slot.CanCraft(pickedUp.part)) {
									slotHandled = MountFunc(slot);
								}
								
								
							}
						}
					}else {
						if(pickedUp == null) {
							if(slot.part != null && !slot.cantUnCraft && CanPickupSit(slot.part.p)) {
								F = "Dismount";
								BcanMount = true;
								BcanPickup = true;
								if(Input.GetButtonDown("Pickup")) {
									
									partscript part = slot.part;
									slot.UnCraft();

									
									
									Pickup(part.p);
									
									slotHandled = true;
								}
							}
						}
					}
				}
			}
			
			if(h.collider.GetComponent<layerScript>() != null) {
				if(pickedUp == null) {
					if(!slotHandled) {
						if(!BAttach) {
							if(h.collider.GetComponent<layerScript>().p != null) {
								if(h.collider.GetComponent<layerScript>().p.part != null) {
									partscript part = h.collider.GetComponent<layerScript>().p.part;
									
									if(part.slot != null) {
										if(!part.slot.cantUnCraft && CanPickupSit(part.p)) {
											F = "Dismount";
											BcanMount = true;
											BcanPickup = true;
											if(Input.GetButtonDown("Pickup")) {
												part.slot.UnCraft();
												Pickup(part.p);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			
			// The flashlight is looked for on the hit object, then through its layerScript owner,
			// then on its parent, and the first match wins.
			flashlightscript flashlight = null;
			if(h.transform.GetComponent<flashlightscript>() != null) {
				flashlight = h.transform.GetComponent<flashlightscript>();
			}else if(h.collider.GetComponent<layerScript>() != null) {
				if(h.collider.GetComponent<layerScript>().p != null) {
					if(h.collider.GetComponent<layerScript>().p.GetComponent<flashlightscript>() != null) {
						flashlight = h.collider.GetComponent<layerScript>().p.GetComponent<flashlightscript>();
					}
				}
			}else if(h.transform.parent != null) {
				if(h.transform.parent.GetComponent<flashlightscript>() != null) {
					flashlight = h.transform.parent.GetComponent<flashlightscript>();
				}
			} 
			
			if(flashlight != null) {
				lookedFlashlight = flashlight;
				BcanUse = true;
				E = "Turn On/Off";
				if(!noLMBUse) {
					BLMB = true;
					LMB = "Turn On/Off";
				}
				if(Input.GetButtonDown("use") || (Input.GetButtonDown("LMB") && !noLMBUse)) {
					flashlight.TURN();
				}
			}
				
			// Looking at a cap always shows its string. It becomes the pointed fill target when
			// nothing chose a cap yet and the hands are empty or hold a tank that allows filling
			// from it.
			if(h.collider.GetComponent<tankcapscript>() != null) {
				tankcapscript cap = h.collider.GetComponent<tankcapscript>();
				
				lookedCap = cap;
				
				capString = cap.GetCapString();
				
				if(selectedCap == null) {
					if(pickedUp == null || (pickedUp != null && pickedUp.tank != null && !pickedUp.tank.noFillFrom)) {
						canFill = true;
						pointedCap = cap;
					}
				}
				
				if(cap.canToggle) {
					BcanUse = true;
					E = cap.valve > 0f ? "Close" : "Open";
					if(Input.GetButtonDown("use") || (Input.GetButtonDown("LMB")&& !noLMBUse)) {
	
						cap.USE();
					}
				}
				
				if(cap.canTune) {
					BcanTune = true;
					MMB = "Smooth Open/Close";
	

					cap.TUNE(Input.GetAxis("Mouse ScrollWheel")*M.Settings.FMouseSensZ*dt);
				}
				// Holding Pickup on an open cap without a tube, while carrying a tube item, drops
				// the item and tries to attach it to the cap. canusetube then blocks the normal
				// pickup and drop actions.
				if(pickedUp != null) {
					if(pickedUp.tube != null) {
						if(!cap.canttube && !cap.tube && cap.valve > 0f) {
							canusetube = true;
							if(Input.GetButton("Pickup")) {
								pickupable held = pickedUp;
								Drop();
								held.tube.TryAttach(cap);
							}
						}
					}
				}
			}
		
			if(h.transform.GetComponent<cheatedStuff>() != null) {
				if(M.cheatmode && Input.GetButtonDown("Erase")) {
					if(!(transform.root == h.transform.root)) {
						if(h.transform.GetComponent<tosaveitemscript>() != null) {
							h.transform.GetComponent<tosaveitemscript>().removeFromMemory = true;
						}
						
						
						Destroy(h.transform.gameObject);
					}
					
					
				}
			}
		}
		// A second ray on pickupLayer finds pickup items via collider, transform or layerScript
		// owner. Slotted parts are left to the slot logic, and attached items show Detach.
		if(Physics.Raycast(Cam.transform.position, Cam.transform.forward, out h, FrayRange, pickupLayer)) {
			pickupable p = null;

			if(h.collider.GetComponent<pickupable>() != null) {
				p = h.collider.GetComponent<pickupable>();
			}else if(h.transform.GetComponent<pickupable>() != null) {
				p = h.transform.GetComponent<pickupable>();
			}else if(h.collider.GetComponent<layerScript>() != null) {
				if(h.collider.GetComponent<layerScript>().p != null) {
					p = h.collider.GetComponent<layerScript>().p;
				}
			}
			if(p != null) {
				if(!canusetube) {
					if(!Bpickedup) {
						if(!BcanMount) {
					
							if(!BAttach) {
								if(CanPickupSit(p)) {
									if(p.part == null || (p.part != null && p.part.slot == null)) {
										BcanPickup = true;
										if(p.attach == null || (p.attach != null && !p.attach.attached)) {
											F = "Pickup";
										}else {
											F = "Detach";
										}
										if(Input.GetButtonDown("Pickup")) {
										
							
											Pickup(p);
										}
									}
								}
							}
						}
					}
					// An ammo box shows its count. It reloads a bbgun of the same ammo type,
					// whether carried with the hand free or in hand with nothing carried, one
					// round per press.
					if(p.GetComponent<ammoscript>() != null) {
						ammoscript ammoBox = p.GetComponent<ammoscript>();
						capString = ammoBox.ammo + "";
						if(pickedUp != null) {
							if(pickedUp.weapon != null) {
								if(inHandP == null) {
									if(pickedUp.weapon.canReload) {
										if(ammoBox.tipus == pickedUp.weapon.ammotype) {
											if(ammoBox.ammo > 0) {
												if(pickedUp.weapon.bbgun) {
													canReload = true;
													if(Input.GetButtonDown("reload")) {
														Reload(ammoBox, pickedUp.weapon, 1);
													}
												}
											}
										
									
										}
									}
								}
							}
						}
						
						if(inHandP != null) {
							if(inHandP.weapon != null) {
								if(inHandP.weapon.canReload) {
									if(pickedUp == null) {
										if(ammoBox.tipus == inHandP.weapon.ammotype) {
											if(ammoBox.ammo > 0) {
												if(inHandP.weapon.bbgun) {
													canReload = true;
													if(Input.GetButtonDown("reload")) {
														Reload(ammoBox, inHandP.weapon, 1);
													}
												}
											}
							
							
							
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		
		
		// Pushing a car is offered only on foot, outside a car, with nothing carried and no other
		// pickup, fill or sit prompt active.
		if(!Bsitting && Car == null && !BcanPickup && pickedUp == null) {
			if(!canFill) {
				if(!BCanSit) {
					if(!BcanPickup) {
						if(Physics.Raycast(Cam.transform.position, Cam.transform.forward, out h, FrayRange, pushLayer)) {
							if(!Bpickedup) {
								if(h.transform.gameObject.GetComponent<carscript>() != null) {
									canPush = true;
									F = "Push";
									if(Input.GetButton("push")) {
										h.transform.gameObject.GetComponent<carscript>().Push(Cam.transform.forward, h.point);
									}
								}
							}
						}
					}
				}
			}
		}
		
		
		
		
	}


	/// <summary>
	/// Takes pI rounds from the box. A bbgun then reloads through its own method; any other weapon
	/// gains pI rounds.
	/// </summary>
	public void Reload(ammoscript pA, weaponscript pW, int pI) {
		pA.ammo -= pI;
		if(pW.bbgun) {
			pW.ReloadBBGun();
		}else {
			pW.ammo += pI;
		}
	}
	
	
	

	
	
	/// <summary>
	/// Needs duckValue at least 0.5. Applies FjumpForce times FduckJumpM and sets the duck flags,
	/// so releasing duck in the air adds the inverse push in Move.
	/// </summary>
	public void ADuckJump() {
		if(duckValue < 0.5f) {
			return;
		}
		lastDucked = true;

		Bduck = true;
		BduckJumped = true;
		BcanDuckJump = false;
		RB.AddForce(Tb.up*FjumpForce * FduckJumpM);
	}

	/// <summary>
	/// A normal jump restores the duck and wall jump allowances for the time in the air.
	/// </summary>
	public void AJump() {
		BcanDuckJump = true;
		BcanWallJump = true;
		BduckJumped = false;
		RB.AddForce(Tb.up*FjumpForce);
	}

	/// <summary>
	/// The first wall jump slows the fall through Grip and uses up BcanWallJump until the player
	/// lands.
	/// </summary>
	public void AWallJump() {
		Grip();
		BcanWallJump = false;
		RB.AddForce(Tb.up*FjumpForce * FwallJumpM);
	}

	/// <summary>
	/// The second wall jump marks Bwalljump2ed. That mark lets holding jump keep gripping when only
	/// the lower wall sensor touches.
	/// </summary>
	public void AWallJump2()	{
		Bwalljump2ed = true;
		Grip();
		RB.AddForce(Tb.up*FjumpForce * FwallJumpM2);
	}

	/// <summary>
	/// Acts only while falling no faster than FmaxGripFallSpeed. It clamps vertical speed into
	/// FGripLoose..FmaxFall, re-arms the duck jump and sets griping.
	/// </summary>
	public void Grip() {
		if(RB.velocity.y < 0) {
			if(RB.velocity.magnitude <= FmaxGripFallSpeed) {
				RB.velocity = new Vector3(RB.velocity.x, Mathf.Clamp(RB.velocity.y, FGripLoose, FmaxFall), RB.velocity.z);
				BduckJumped = false;
				BcanDuckJump = true;
				griping = true;
			}
			
		}
	}



	/// <summary>
	/// Moves the carried item into the right hand: kinematic, on the hand layer and parented at RH.
	/// Setting EquippedNow stops PickedUpForceAdd from releasing it again in the same frame.
	/// </summary>
	public void RightHandGrip() {

		inHandP = pickedUp;
		pickedUp.inRightHand = true;

		
		inHandP.changeLayer(M.RHLayer);
		
		inHandP.RB.isKinematic = true;
		pickedUp = null;
		Bpickedup = false;
		TpickedUp = null;
		
		
		inHandP.transform.position = RH.position;
		inHandP.transform.rotation = RH.rotation;
		inHandP.transform.parent = RH;
		EquippedNow = true;
	}
	
	/// <summary>
	/// Returns the hand item to carrying with physics on. Both anchors take its current pose, so it
	/// is held where it was rather than pulled.
	/// </summary>
	public void RightHandRelease() {
		inHandP.transform.parent = null;
		inHandP.RB.isKinematic = false;
		pickedUp = inHandP;
		TpickedUp = pickedUp.transform;
		TpickedUpParent.position = TpickedUp.position;
		
		TpickedUpParent2.position = TpickedUp.position;
		TpickedUpParent2.rotation = TpickedUp.rotation;
		
		TpickedUpParent.rotation = TpickedUp.rotation;
		
		Bpickedup = true;
		
		pickedUp.inRightHand = false;
		inHandP = null;
	}

	/// <summary>
	/// Puts p into the selected slot if that slot is empty and p can be stored there. Its rotation
	/// is frozen and both anchors take its pose, so PickedUpForceAdd starts with zero offset.
	/// </summary>
	public void Pickup(pickupable p) {
		if(inventory[selectedInv] == null) {
			if(p.canInventory) {
				inventory[selectedInv] = p;
				M.RefreshInventory();
			}
		}
		releasedF = false;
		Bpickedup = true;
		p.Pickup();
		pickedUp = p;
		TpickedUp = p.transform;
		pickedUp.RB.freezeRotation = true;
		TpickedUpParent.position = TpickedUp.position;
		TpickedUpParent2.position = TpickedUp.position;
		TpickedUpParent2.rotation = TpickedUp.rotation;
		TpickedUpParent.rotation = TpickedUp.rotation;
		
	}
	
	
	public void Drop() {
		Drop(false);
	}






	public void Drop(bool isDestroyed) { //eldobas
		if(pickedUp == null) {
			return;
		}
		if(!isDestroyed) {
			pickedUp.transform.parent = transform;
			pickedUp.transform.parent = null;
		}
		
		
		// Every slot holding this object is cleared, so no slot keeps a dropped item.
		for(int i = 0; i < inventory.Count; i++) {
			if(inventory[i] == pickedUp) {
				inventory[i] = null;
			}
		}
		weightM = 1f;
		weightM2 = 1f;
		
		releasedF = false;
		TpickedUp = null;
		// A charged throw launches along the head's view with throwForce times throwForceM; an
		// uncharged one just releases. Example: a release right after pickup has throwForce 0 and
		// drops.
		if(throwForce > minThrowForce) {
			pickedUp.Drop(Th.forward*throwForce*throwForceM);
		}else {
			pickedUp.Drop();
		}
		
		
		throwForce = 0f;
		pickedUp = null;
		Bpickedup = false;
	}

	/// <summary>
	/// Ground movement adds dir times FspeedM to velocity each frame. Air movement adds dir times
	/// FairM per second as force. Horizontal velocity is then clamped to FmaxSpeed and the vertical
	/// part is restored, so the clamp never cuts falling speed below FmaxFall.
	/// </summary>
	public void Move() {
		
		// Holding jump keeps the grip on a wall only after a second wall jump, when the lower
		// sensor touches and the upper one does not.
		if(Input.GetButton("jump")) {

			if(!canwalljump2.sensed && canwalljump.sensed && Bwalljump2ed) {
				Grip();
			}else {
				griping = false;
			}

			
			
		}else {
			griping = false;
		}
		
		// Duck pressed in the air, or duck pressed with jump held, starts a duck jump if one is
		// available.
		if(Input.GetButtonDown("duck")) {
			if(!BcanJump && BcanDuckJump || (BcanDuckJump && Input.GetButton("jump"))) {
				ADuckJump();
			}
		}
		
		
		if(BcanJump || griping || mainscript.trainerVisible) {
					
			if(!griping) {
				
				// Walk bob advances with time and speed, and the stand head anchor follows its
				// sine. A step sound plays once each time the bob falls to -walkbobSoundF on
				// ground that tnezo reports.
				if(dir != Vector3.zero) {
					walkBobState += dt*walkBobSpeed + RB.velocity.magnitude*walkBobSpeedRB*dt;
						
					ws = Mathf.Sin(walkBobState)*maxWalkBob;
				
				
					TStandHeadPos.localPosition = new Vector3(0, TdefStandPos.localPosition.y + (M.Settings.BWalkHeadBob ? ws : 0f) , 0);
				}
					
				if(tnezo.ground) {
					if(ws <= -walkbobSoundF) {
						if(!wdown) {
							wdown = true;
							
							PlayWalkSound();
							
						}
					}else {
						wdown = false;
					}
				}
		
				Bwalljump2ed = false;
			}
			if(Input.GetButtonDown("jump")) {
				
				AJump();
			}
			
			// Speed scales with load, running and stance. Example: FdefMaxSpeed 5, weightM 1, no
			// run, ctrlDuckValue 0.5 and duckValue 0.25 give InverseLerp 0.5, so 5 times the
			// midpoint of FProneM and FduckM. Gripping multiplies by FGripM.
			FmaxSpeed = FdefMaxSpeed*weightM*(Input.GetButton("run") ? FrunM : 1f)*(duckValue >= ctrlDuckValue ? Mathf.Lerp(FduckM, 1f, Mathf.InverseLerp(ctrlDuckValue, 1f, duckValue))  : Mathf.Lerp(FProneM, FduckM, Mathf.InverseLerp(0f, ctrlDuckValue, duckValue))) * (griping ? FGripM : 1f);
			
			// While gripping, the force steers horizontal velocity straight toward the input
			// instead of adding to it.
			if(griping) {
				forcedir = Vector3.ProjectOnPlane(dir*FspeedM - RB.velocity, Vector3.up);
				
			}else {
				forcedir = dir*FspeedM;
			}
			RB.velocity += forcedir;
		
		}else {
			
			// Releasing duck after a duck jump pushes down by FinverseDuck, once, because
			// BduckJumped clears.
			if(Input.GetButtonUp("duck") || spaceducked) {
				spaceducked = false;
				if(BduckJumped) {
					BduckJumped = false;
					RB.AddForce(-Tb.up*FjumpForce* FinverseDuck);
				}
			}

			if(Input.GetButtonDown("jump")) {
				if(canwalljump.sensed) {
					if(BcanWallJump) {
						if(canwalljump.sensed) {
							AWallJump();
						}else {
							spaceDuck = true;
							ADuckJump();
						}
					}else {
						if(!canwalljump2.sensed) {
							AWallJump2();
						}else {
							if(BcanDuckJump) {
								spaceDuck = true;
								ADuckJump();
							}
						}
					}
				}else {
					if(BcanDuckJump) {
						spaceDuck = true;
						ADuckJump();
					}
				}
			
			}
			RB.AddForce(dir*FairM*dt);
			

			// In the air the last ground limit is capped at the speed held at takeoff. Example: a
			// jump at 3 m/s with limit 5 keeps horizontal speed at 3.
			FmaxSpeed = Mathf.Clamp(FmaxSpeed, -speedWhenJumped, speedWhenJumped);
		}
	
		vxy = Vector3.ProjectOnPlane(RB.velocity, Tb.up);
		vz = Vector3.Project(Vector3.ClampMagnitude(RB.velocity, FmaxFall), Tb.up);

		// Inside a moving interior the limit grows with the body's speed when moving with it.
		// Example: 10 m/s at 0 degrees gives 10 plus FmaxSpeed; at 90 degrees or more, only
		// FmaxSpeed.
		if(interior) {
			if(interiorsens.T.transform.root.GetComponent<Rigidbody>() != null) {
				Vector3 v = interiorsens.T.transform.root.GetComponent<Rigidbody>().velocity;
				RB.velocity = Vector3.ClampMagnitude(new Vector3(RB.velocity.x, 0, RB.velocity.z),  v.magnitude * Mathf.InverseLerp(90, 0, Vector3.Angle(RB.velocity,v))+FmaxSpeed);
			}else {
				RB.velocity = Vector3.ClampMagnitude(new Vector3(RB.velocity.x, 0, RB.velocity.z), FmaxSpeed);
			}
			
		}else {
			RB.velocity = Vector3.ClampMagnitude(new Vector3(RB.velocity.x, 0, RB.velocity.z), FmaxSpeed);
		}
		
		RB.velocity += vz;
		
		// Speed while grounded is recorded for the air cap above.
		if(BcanJump) {
			speedWhenJumped = RB.velocity.magnitude;
		}
	
	}
	
	/// <summary>
	/// Road or sand steps are chosen from tnezo and played at the grounded sensor, at 30 percent
	/// volume while ducked.
	/// </summary>
	public void PlayWalkSound() {
		mainscript.PlayClipAtPoint(
			tnezo.road
			? RoadWalk[UnityEngine.Random.Range(0, RoadWalk.Length)]
			:  SandWalk[UnityEngine.Random.Range(0, SandWalk.Length)],
			grounded.transform.position, (Bduck ? 0.3f : 1f) * stepSound, true);
	}

	/// <summary>
	/// Look speed is 0.1 through binoculars and 0.4 while zooming. Seated, the head yaws within the
	/// seat's rotLimit unless limitLessRot is set; on foot the body yaws. Pitch is clamped to plus
	/// or minus 90.
	/// </summary>
	public void Look() {
		float x;
		if(Bbinoculars) {
			x = 0.1f;
		}else {
			if((Input.GetButton("zoom") || (pickedUp == null && Input.GetButton("RMB")))) {
				x = 0.4f;
			}else {
				x = 1f;
			}
		}
		            
		FyRot -= LOOKY * x;
		if(Bsitting) {
			
			FxRot += LOOKX * x;
			
			if(!seat.limitLessRot) {
				FxRot = Mathf.Clamp(FxRot, -seat.rotLimit, seat.rotLimit);
			}
			FyRot = Mathf.Clamp(FyRot, -90, 90);
			
			
			Th.localEulerAngles = new Vector3(FyRot, FxRot, 0);
		}else {
			
			Tb.Rotate(0, LOOKX * x, 0);
			//jobbra-balra mozdulat
			FyRot = Mathf.Clamp(FyRot, -90, 90);
			Th.localEulerAngles = new Vector3(FyRot, 0, 0);
		}
	}

	/// <summary>
	/// Opposite keys cancel. Normalizing keeps diagonal input at unit length, so it is not faster.
	/// </summary>
	public void GetDir() { // iranyok kiszedese es lehuzasa
		dir = Vector3.zero;
		if(Input.GetButton("forward")) {
			dir += Tb.forward;
		}
		if(Input.GetButton("left")) {
			dir += -Tb.right;
		}
		if(Input.GetButton("backward")) {
			dir += -Tb.forward;
		}
		if(Input.GetButton("right")) {
			dir += Tb.right;
		}
		dir = dir.normalized;
	}

	/// <summary>
	/// Tracks the duck state. Holding duck ducks and cancels getting up; releasing it after a duck
	/// jump sets getup. A duck started by jump (spaceDuck) ends when jump is released and marks
	/// spaceducked for the inverse push in Move.
	/// </summary>
	public void GetM() {
		if(Input.GetButtonUp("duck")) {
			if(lastDucked) {
				getup = true;
			}
		}
		if(Input.GetButtonDown("duck")) {
			lastDucked = true;
		}
		if(Input.GetButton("duck")) {
				getup = false;
				Bduck = true;
				
				
		}else {
			if(!spaceDuck) {
				Bduck = false;
			}
		}
	
		
		if(!Input.GetButton("jump")) {
			if(spaceDuck) {
				if(lastDucked) {
					getup = true;
				}
				spaceDuck = false;
				spaceducked = true;
			}
		}
		
	}
	
	/// <summary>
	/// Editor rays from the body: force in blue, input direction in yellow and velocity in red,
	/// scaled by the FrayM factors.
	/// </summary>
	public void DrawRays() {
		Debug.DrawRay(Tb.position, forcedir*FrayMf, Color.blue);
		Debug.DrawRay(Tb.position, dir*FrayMd, Color.yellow);
		if(RB != null) {
			Debug.DrawRay(Tb.position, RB.velocity*FrayMr, Color.red);
		}
		
	}

	/// <summary>
	/// Ducking with the scroll wheel needs no tuning target and a locked cursor. While carrying,
	/// lean must also be held and RMB must not be.
	/// </summary>
	public bool CanDuck() {
		return !BcanTune && (Input.GetButton("lean") && Bpickedup && !Input.GetButton("RMB") || !Bpickedup) && M.crsrLocked;
	}
	
	public Vector3 lastTh;
	
	/// <summary>
	/// Returns how much duckValue may rise, at most pF. Sensors are checked from lowest to highest
	/// until one is blocked, and the rise stops at the last clear sensor's fraction. Example:
	/// fractions 0.25 to 1, duckValue 0.3, pF 0.5 and the third sensor blocked give min(0.5, 0.5 -
	/// 0.3) = 0.2. It returns 0 while the cursor is unlocked.
	/// </summary>
	public float CanStandUp(float pF) {
		if(!M.crsrLocked) {
			return 0f;
		}

		float f = 0f;
		for(int i = 0; i < sensList.Count; i++) {
			if(sensList[i].S.sensed) {
				break;
			}
			f = Mathf.Clamp(pF, 0, sensList[i].F - duckValue); 
		}
		return Mathf.Clamp(f, 0, 1);
	}

	/// <summary>
	/// On foot anything can be picked up. Seated, the item must be non-null and allow pickup while
	/// sitting.
	/// </summary>
	public bool CanPickupSit(pickupable p) {
		return
			!Bsitting ||
			(Bsitting && p != null && !p.cantPickupWhileSitting);
	}
	
	/// <summary>
	/// Offers Mount. On a Pickup press it drops the carried part and crafts it into slot p, and
	/// returns true so the caller skips other actions.
	/// </summary>
	public bool MountFunc(partslotscript p) {
		F = "Mount";
							
		BcanMount = true;
		BcanPickup = true;
		if(Input.GetButtonDown("Pickup")) {
			
			pickupable pP = pickedUp;
			Drop();
			p.Craft(pP.part);
			
			return true;
		}
		return false;
	}
	
	public bool canFill2;
	
	/// <summary>
	/// Moves fluid from source, the held tank, into the cap's tank while LMB is held. The rate is
	/// valve × deltaTime × 0.25 per second. Example: valve 1 at 60 fps moves about 0.0042 per frame, or
	/// 0.25 per second. Nothing moves when the target is full or the source is empty.
	/// </summary>
	public void DrinkFill(tankscript source, tankcapscript cap) {
		// canFill2 is false only while the target is the drink cap.
		canFill2 = selectedCap != drink;
		
		
		if(Input.GetButton("LMB") && M.crsrLocked) {
			if(cap.Tank.F.C < cap.Tank.F.maxC) {
				if(source.F.C > 0f) {
					float amount = cap.valve*Time.deltaTime*0.25f;
					// Mostly-oil sources fill a slowOil tank slower while it is nearly empty.
					// Example: slowOilModifier 0.2 and a half-full tank give a factor of 0.6.
					if(source.F.oil > 0.5f) {
						if(cap.Tank.slowOil) {
							amount *= Mathf.Lerp(M.slowOilModifier, 1f, Mathf.InverseLerp(0f, cap.Tank.F.maxC, cap.Tank.F.C));
						}
					}
					
					
					
					// The mix must happen before the source is reduced, so it sees the source's
					// fluid as it was this frame. The transfer amount is not limited to what is
					// left in source or to the free space in the cap's tank.
					cap.Tank.F.mix(source.F, amount);
					source.F.C -= amount;
					cap.Filling();
					cap.PlayFillSound();
					
					cap.Tank.Upd();
					source.Upd();
				}
			}
		}
	}

	
	public bool BAttach;
	public bool BCanAttach;
	
	/// <summary>
	/// With relativeRot, the head-relative mouse motion is projected onto the usable's axis in
	/// MouseT space, and both outputs get that one value. Example: axis MouseT.up with the head
	/// level gives LOOKY. Otherwise the raw X and Y pass through.
	/// </summary>
	public void CalcUsableAxis(usablescript u, float X, float Y, out float x, out float y) {
		if(u.relativeRot) {
			Vector3 axis = (u.MouseT.right*u.MouseAxis.x) + (u.MouseT.up*u.MouseAxis.y) + (u.MouseT.forward*u.MouseAxis.z);
			Vector3 move = Th.forward*Y + Th.right*X;
			
		
			x = y = Vector3.Dot(move,axis);
			
		return;
		}
		x = X;
		y = Y;
	}

	/// <summary>
	/// One stand-up sensor: its sens component, its transform, its object and its height fraction
	/// F, from 1/num to 1.
	/// </summary>
	[Serializable]
	public class sensclass
	{
		public sens S;
		public Transform T;
		public GameObject G;
		public float F;
		
		public sensclass(GameObject pG, float pDist, int num, int i, Transform pTStart) {
			G = pG;
			S = pG.GetComponent<sens>();
			T = pG.transform;
			// Example: with num 4 and i 2, F is 0.5 and the sensor sits halfway up pDist above the
			// prone head, parented so that it moves with the head.
			F = (1f/num)*i;
			T.position = pTStart.position + Vector3.up*((pDist/num)*i);
			T.parent = pTStart;
		}
	}
}
