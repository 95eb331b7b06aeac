/*
 * Runs one game scene from a single component that every other script reaches through the static
 * M. Each frame, Update reads the driver's inputs into the i-prefixed fields, runs the HUD and
 * crosshair, autosave, sleep, the death fade, radio playback, mirrors, loading progress and random
 * AI car spawns near loaded roads. FixedUpdate shifts registered root objects back toward the
 * world origin once the player gets too far from it. FStart must run before the first Update and
 * before any PlayClipAtPoint call, because it sets M, finds the player and creates the one-shot
 * audio list. The nested types hold radio channels, fluid mixtures, mirror cameras and rigidbody
 * snapshots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;
using System;
using System.Linq;
using UnityEngine.Networking;
using System.IO;

public class mainscript : MonoBehaviour {

	/// <summary>
	/// Inspector-set material set for one tipus, with one material per wear stage and a list of
	/// colors.
	/// </summary>
	[System.Serializable]
	public class conditionmaterial {
		public string tipus;
		public bool colorOnly;
		public Material New;
		public Material Used;
		public Material Middle;
		public Material Old;
		public Material Rusty;
		public List<Color> colors;
	}

	/// <summary>
	/// Pairs a prefab with a numeric id. ItemIDGive overwrites every id with the entry's list index
	/// at startup, so ids typed in the inspector do not last.
	/// </summary>
	[System.Serializable]
	public class ItemId {
		public GameObject prefab;
		public int id;
	}

	/// <summary>
	/// A virtual radio channel that switches between music and talk clips. Playback is tracked only
	/// by time: cTime is computed from startTime, and no AudioSource is involved here. The avaiable
	/// lists are pools of indices not yet played in the current cycle, so each clip plays once
	/// before any clip repeats.
	/// </summary>
	[System.Serializable]
	public class radioCH {
		public string name;
		public float FR;
		public List<AudioClip> music;
		public List<AudioClip> talk;
		public AudioClip currentClip;
		public float startTime;
		public float cTime;
		public float cMaxTime;
		/// <summary>
		/// Indices into music that have not been picked in this cycle. ResetMusics refills it with
		/// 0 to music.Count-1.
		/// </summary>
		public List<int> avaiableMusic;
		public List<int> avaiableTalk;
		public bool Bmusic;

		/// <summary>
		/// Starts a random music clip that is not yet used. Precondition: music must not be empty,
		/// or the refilled pool stays empty and the index lookup throws. AdvanceRadio checks this
		/// before calling.
		/// </summary>
		public void SelectRandomMusic() {
			Bmusic = true;
			startTime = Time.time;
			if (avaiableMusic.Count < 1) {
				ResetMusics();
			}
			// The int Range excludes the upper bound, so this picks a valid position. For example,
			// with a pool of [0, 2] it picks position 0 or 1 and reads clip index 0 or 2.
			int i = avaiableMusic[UnityEngine.Random.Range(0, avaiableMusic.Count)];
			// Removes by value, which is right here because the list holds clip indices and each
			// one is in it once.
			avaiableMusic.Remove(i);
			cTime = 0;
			currentClip = music[i];
			cMaxTime = currentClip.length;
		}
		public void SelectRandomTalk() {
			Bmusic = false;
			startTime = Time.time;
			if (avaiableTalk.Count < 1) {
				ResetTalks();
			}
			int i = avaiableTalk[UnityEngine.Random.Range(0, avaiableTalk.Count)];
			avaiableTalk.Remove(i);
			cTime = 0;
			currentClip = talk[i];
			cMaxTime = currentClip.length;
		}
		/// <summary>
		/// Makes every music index available again. It runs automatically once the pool is used up.
		/// </summary>
		public void ResetMusics() {
			avaiableMusic.Clear();
			for (int i = 0; i < music.Count; i++) {
				avaiableMusic.Add(i);
			}
		}
		public void ResetTalks() {
			avaiableTalk.Clear();
			for (int i = 0; i < talk.Count; i++) {
				avaiableTalk.Add(i);
			}
		}
		/// <summary>
		/// Alternates: talk follows music, and music follows talk. If the wanted list is empty it
		/// falls back to the other one. If both are empty nothing changes and currentClip keeps its
		/// old value.
		/// </summary>
		public void AdvanceRadio() {
			if (Bmusic) {
				if (talk.Count > 0) {
					SelectRandomTalk();
				} else if (music.Count > 0) {
					SelectRandomMusic();
				}
			} else {
				if (music.Count > 0) {
					SelectRandomMusic();
				} else if (talk.Count > 0) {
					SelectRandomTalk();
				}
			}
		}
	}
    /// <summary>
    /// Snapshot of a Rigidbody's mass and drag values, so a body can be removed and rebuilt later
    /// with the same values.
    /// </summary>
    [Serializable]
    public class RBStore {
        public float mass;
        public float drag;
        public float angularDrag;

        /// <summary>
        /// Copies only mass, drag and angularDrag. Constraints, interpolation and the collision
        /// mode are not stored.
        /// </summary>
        public RBStore(Rigidbody rb) {
            mass = rb.mass;
            drag = rb.drag;
            angularDrag = rb.angularDrag;
        }
        /// <summary>
        /// Adds a new Rigidbody to g with the stored values. g must not already have a Rigidbody,
        /// or AddComponent returns null and the assignments below throw.
        /// </summary>
        public Rigidbody AddRB(GameObject g) {
            Rigidbody rb = g.AddComponent<Rigidbody>();
            rb.mass = mass;
            rb.drag = drag;
            rb.angularDrag = angularDrag;
            // Continuous dynamic detection is set every time, whatever mode the body had when it
            // was stored.
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            return rb;
        }
    }

    [System.Serializable]
	public class partstuff {
		public string tipus;
		public float speed;
		public bool up;
		public bool down;
	}



    /// <summary>
    /// Updated in Update in turn, one run per frame, through the currentNightTerror index.
    /// </summary>
    public List<nightterrorscript> nightTerrors;
    public bool fly;
	/// <summary>
	/// Base speed, in units per second, for cheat-mode fly movement.
	/// </summary>
	public float teleportspeed;
	/// <summary>
	/// Scratch value computed each frame from teleportspeed and the run and lean buttons.
	/// </summary>
	private float teleportspeedmodifier;
    public GameObject bugR;
    /// <summary>
    /// When true, loading counts as finished without waiting for the first generated terrain.
    /// </summary>
    public bool	noRandom;
    /// <summary>
    /// When true, VisszaRakas never moves anything back toward the origin.
    /// </summary>
    public bool nemvissza;
    /// <summary>
    /// Prefab instantiated in FStart when the cheat file check fails.
    /// </summary>
    public GameObject Sorry;
    public bool oldspawn;
    public float autoShiftMinTime;
    public float autoShiftStopSpeed;
    public float CarMinSpeedDif;
    public float CarMaxSpeedDif;
    public float slowOilModifier;
    /// <summary>
    /// Seconds the player must keep meeting the autosave conditions before an autosave may start.
    /// </summary>
    public float canAutosaveTime;
    /// <summary>
    /// Last time the autosave conditions were not met. Update sets it on every frame that breaks
    /// them.
    /// </summary>
    private float dontAutosaveTime;
    public float HPtoNM;
    public float HPtoNMModifier;
    public int currentCar;
    public float minTubeVerticalHeight;
    public float maxTubeVerticalHeight;
    public bool iLightsBDown = false;
    public float ihorn;
    private static int goolduck = 99;
    /// <summary>
    /// Final steering, from -1 to 1, after dead zone, sensitivity and the limit, with the keyboard
    /// steering axis added.
    /// </summary>
    public float isteer;
    /// <summary>
    /// Final throttle from 0 to 1. Brake and clutch follow the same rule. The key axis alone is
    /// used when the analog input is disabled.
    /// </summary>
    public float ithrottle;
    public float iclutch;
    public float ibrake;
    public bool ihandbrakeBDown = false;
    public float ihandbrake;
    public bool igrDown = false;
    public bool ignDown = false;
    public bool ig1Down = false;
    public bool ig2Down = false;
    public bool ig3Down = false;
    public bool ig4Down = false;
    public bool ig5Down = false;
    public bool ig6Down = false;
    public bool iupshiftDown = false;
    public bool idownshiftDown = false;
    public bool iignitionDown;
    public bool iignition;
    public LayerMask tankLayer;
    public float defTankRadius;
    public LayerMask scanLayer;
    public float defScanRadius;
    public bool saveNextFrame;
    public float lastSaved;
    public float autoSaveInterval;
    public float defOilConsumption;
    public string[] carHelp;
    public string[] carHelpAutoClutch;
    public string[] carHelpAutoShift;
    public string[] selectedCarHelp;
    public int StartCar;
    private static int maxAudioCount = 15;		//max audieos playing

    public float WheelSlip1Min;
    public float WheelSlip2Min;
    public float WheelSlip1Max;
    public float WheelSlip2Max;
    public float WheelSlip1;
    public float WheelSlip2;

    /// <summary>
    /// First-in, first-out list of live one-shot sources, oldest at index 0. Entries may already be
    /// destroyed once their clip has ended, so they are null-checked before reuse.
    /// </summary>
    private static List<AudioSource> OneShotAudios;

    public static int pickedUpLayer = 20;

    /// <summary>
    /// Layers the sleep camera's downward ray can hit when SelectCamPlace places it.
    /// </summary>
    public LayerMask sleepLayerMask;
    public float sleepCamRingMin;
    public float sleepCamRingMax;
    public float sleepCamHeightMin;
    public float sleepCamHeightMax;
    public float sleepCamDegHMin;
    public float sleepCamDegHMax;
    public float sleepCamDegVMin;
    public float sleepCamDegVMax;
    public bool sleepRadioAdvanced;
    public bool sleeping;
    public float minTimeBeforeSleep;
    /// <summary>
    /// The sleep lasts sleepRealTime * 2 seconds of Time.time, and the sleep camera sound fades in
    /// and out over that span.
    /// </summary>
    public float sleepTimeInGame;
    public float sleepRealTime;
    /// <summary>
    /// Time the current or last sleep ends. While awake it also sets the cooldown: sleep is allowed
    /// again after sleepEndTime + minTimeBeforeSleep.
    /// </summary>
    public float sleepEndTime;
    /// <summary>
    /// Progress from 0 to 1 of holding the sleep button. Reaching 1 starts the sleep, and letting
    /// go resets it to 0.
    /// </summary>
    public float sleepValue;
    public float sleepGain;

    public static bool isSaving;

    public float maxCarVelocity;
    /// <summary>
    /// Outside temperature mapped from 0 to outsideTempM, following where napszak.temp sits between
    /// night temperature and day plus noon temperature.
    /// </summary>
    public float currentTempM;
    public float outsideTempM;
    public float minSteamTemp;
    public float coolantEvaporateRate;
    public float minCarTemp;
    public float maxCarTemp;
    public float carMinStartTemp;
    public float carMaxStartTemp;
    public float minIdealCarTemp;
    public float maxIdealCarTemp;
    public float carNoPowerTemp;
    public AudioClip[] CarCoolingSounds;
    public float minCoolSoundTemp;
    public float maxCoolSoundTemp;
    public float minCoolTimeMin;
    public float minCoolTimeMax;
    public float maxCoolTimeMin;
    public float maxCoolTimeMax;
    public float minCoolVolumeMin;
    public float minCoolVolumeMax;
    public float maxCoolVolumeMin;
    public float maxCoolVolumeMax;
    public float minCoolPitchMin;
    public float minCoolPitchMax;
    public float maxCoolPitchMin;
    public float maxCoolPitchMax;
    public float tempChangeMoveModifier;
    /// <summary>
    /// Scratch fields for calcTempChange. Each call overwrites them.
    /// </summary>
    float tc;
    float returntemp;
    float tempdifvalue;
    public float tempDifferenceModifier;

    public List<GameObject> Grasss;

    public bool cheatmode = false;
    public bool cheatmode2 = false;

    public bool settingsOpen;
    public GameObject Audio;
    public AudioMixerGroup defGroup;
    public AudioMixer Mixer;
    public settingsscript SettingObj;
    public settingsscript.setting Settings;

    public float deathTime;
    public bool died;
    public AudioClip SdeathBell;

    public AudioClip SSkidRoad;
    public AudioClip SSkidDirt;
    public float SkidRoadVolume;
    public float SkidRoadPitchMin;
    public float SkidRoadPitchMax;
    public float SkidDirtVolume;
    public float SkidDirtPitchMin;
    public float SkidDirtPitchMax;

    [Serializable]
    public class freq {
        public AudioClip clip;
        public float fr;
    }

    public List<conditionmaterial> conditionmaterials;
    public bool loadedRoads;
	public bool loaded;
	public float loadFreezeTime;
	public float loadFreezeTimeStart;
	/// <summary>
	/// True when a save is being continued. Physics stays off until Update sees loading finished.
	/// </summary>
	public bool load;
	public List<ItemId> ItemIds;
	public int screenshotFactor;
	public PhysicMaterial slideMaterial;
	public LayerMask interiorLayer;

	public newGenScript nG;
	public int seed;
	public string biome;

	/// <summary>
	/// Set to 0 in RADIO whenever a channel's clip ends.
	/// </summary>
	public float radioTekeres;
	public float radioTekeresSpeed;
	public float FRT;
	public List<radioCH> radioChs;

	public int RHLayer;

	public float InventoryTime;
	/// <summary>
	/// Time of the last RefreshInventory call. The inventory bar is shown for InventoryTime seconds
	/// after it.
	/// </summary>
	public float refreshedTime;
	public Sprite spriteNoItem;
	public Color InvSelected;
	public Color InvUnSelected;

    public GameObject tankcaphole;

    public float playerZoomFov;
    public float FplayerZoomFovM;

    public GameObject ExplosionRed;
    public GameObject ExplosionBlue;

    public Material heatHazeMaterial;
    public List<reflectionsscript> reflections;
    public bool showcrosshair2;


	/// <summary>
	/// Radio stations whose frequencies FStart spreads out at random, each one above the previous.
	/// </summary>
	public List<freq> radioChannels;
	public float frsav;
	public float lastfr;
	public float frstep;

    /// <summary>
    /// When true, the origin shift moves objects only horizontally.
    /// </summary>
    public bool flat;

	/// <summary>
	/// True while playing with the cursor captured. False means a menu is open, and Update then
	/// freezes time unless the player is dead.
	/// </summary>
	public bool crsrLocked;

    /// <summary>
    /// Mirror camera FOV range, mapped from the head's distance to the mirror between maxDist and
    /// minDist.
    /// </summary>
    public float minFov;
    public float maxFov;
    public float minDist;
    public float maxDist;
    public float rotSens;
    public float slideSens;

	public bool spawnedobjs;

	public Material noMirrorMaterial;
	public Material defMirrorMaterial;
	public RenderTexture defMirrorTexture;

	public List<mirror> Mirrors;

    /// <summary>
    /// A liquid mixture with five component fractions, a current amount C and a capacity maxC. The
    /// fractions are expected to add up to about 1.
    /// </summary>
    [Serializable]
    public class fluid {
        public float h2o;
        public float alcohol;
        public float fuel;
        public float oil;
        public float blood;
        public float C;
        public float maxC;
        /// <summary>
        /// Pours up to speed units of pfluid in, clamped to the free capacity, and blends each
        /// fraction by amount. Example: C=2 of pure water, maxC=3, pouring pure fuel at speed 2
        /// gives amount 1, h2o (1*2+0)/3 ≈ 0.667, fuel 0.333, and C=3. A full container gives
        /// amount 0, so the fractions stay the same.
        /// </summary>
        public void mix(fluid pfluid, float speed) {
            if (speed <= 0) {
                return;
            }
            float amount = speed;
            if (amount > maxC - C) {
                amount = maxC - C;
            }
            h2o = (h2o * C + pfluid.h2o * amount) / (C + amount);
            alcohol = (alcohol * C + pfluid.alcohol * amount) / (C + amount);
            fuel = (fuel * C + pfluid.fuel * amount) / (C + amount);
            oil = (oil * C + pfluid.oil * amount) / (C + amount);
            blood = (blood * C + pfluid.blood * amount) / (C + amount);

            C += amount;
        }   
        /// <summary>
        /// Scores from 0 to 1 how well this mixture matches the wanted one pfluid. The score is the
        /// smallest of five closeness terms and a fill term. Example: h2o differs by 0.3,
        /// everything else matches and C is above the target, so the result is 0.7.
        /// </summary>
        public float canRun(fluid pfluid, float szorzo) {
            float v0 = 1f - Mathf.Abs(h2o - pfluid.h2o);
            float v1 = 1f - Mathf.Abs(alcohol - pfluid.alcohol);
            float v2 = 1f - Mathf.Abs(fuel - pfluid.fuel);
            float v3 = 1f - Mathf.Abs(oil - pfluid.oil);
            float v4 = 1f - Mathf.Abs(blood - pfluid.blood);
            // Fill term: the share of the target amount that C reaches. The target is pfluid.C *
            // szorzo, or M.defConsumption when szorzo is 0 or less. It reaches 1 once C meets the
            // target.
            float v5 = Mathf.InverseLerp(0, szorzo <= 0 ? M.defConsumption : pfluid.C * szorzo, C);
            return Mathf.Min(v0,v1,v2,v3,v4,v5);
        }
        /// <summary>
        /// Blends the component colors set on M. Components lerped later win over earlier ones, so
        /// a blood fraction of 1 gives pure blood color whatever the rest are.
        /// </summary>
        public Color GetColor() {
            Color h20Color = M.CH2O;
            Color oilColor = M.COIL;
            Color alcoholColor = M.CALCOHOL;
            Color fuelColor = M.CFUEL;
            Color bloodColor = M.CBLOOD;
            
            // Order is alcohol, fuel, water, oil, blood, starting from fully transparent black.
            // Color.Lerp clamps t, so fractions above 1 act like 1.
            return Color.Lerp(Color.Lerp(Color.Lerp(Color.Lerp(Color.Lerp(new Color(0,0,0,0), alcoholColor, alcohol), fuelColor, fuel), h20Color, h2o),oilColor,oil),bloodColor, blood);
        }
        /// <summary>
        /// Converts pF to a percentage of the sum of all fractions. Example: sum 1 and pF 0.25
        /// gives 25. A zero sum gives infinity or NaN from float division.
        /// </summary>
        public float GetPercent(float pF) {
            return pF / ((h2o + alcohol + fuel + oil + blood) * 0.01f);
        }
    }

    /// <summary>
    /// One mirror surface with its own reflection camera. Update turns the nearest few on each
    /// frame.
    /// </summary>
    [Serializable]
    public class mirror {
        public Renderer R;
        public Transform T;
        public Camera C;
        public Transform CT;
        public Material mat;
        public RenderTexture rt;
        /// <summary>
        /// Distance from the player, recomputed each Update and used to sort Mirrors nearest first.
        /// </summary>
        public float distance;

        /// <summary>
        /// On shows the live material and enables the camera. Off swaps in the shared
        /// noMirrorMaterial and deactivates the camera, so a hidden mirror renders nothing.
        /// </summary>
        public void Turn(bool a) {
            R.material = a ? mat : M.noMirrorMaterial;
            C.gameObject.SetActive(a);
        }
    }
        
    public Transform Head;

    /// <summary>
    /// The current scene's instance, set in FStart. Static helpers and nested types read settings
    /// and colors through it.
    /// </summary>
    public static mainscript M;
	public fpscontroller player;
	public carscript Car;

	public List<cheatedStuff> cheatedStuffs;
	/// <summary>
	/// Root transforms moved by VisszaRakas. The csakY lists get only the vertical part of the
	/// shift, and the RB lists move through Rigidbody.position when a body is present.
	/// </summary>
	public List<Transform> visszarakni;
	public List<Transform> visszaraknicsakY;
	public List<Transform> visszarakniRB;
	public List<Transform> visszarakniRBcsakY;
	public float visszarakotav;

    public List<GameObject> eltuntet;

	public menuhandler menu;

	public List<carscript> Cars;
	public List<camscript> Cams;


	public List<GameObject> lights;
	/// <summary>
	/// Whether street lamps are allowed at all. When false, TurnLamps refuses to switch them on.
	/// </summary>
	public bool kozlampakOn;
	/// <summary>
	/// Current on/off state of the lamps, so TurnLamps skips repeated requests.
	/// </summary>
	public bool kozlampakSwitchedOn;

	public napszakvaltakozas napszak;

    public float lastFpsTime;

    public Transform star;
    public Transform star2;

    public AudioClip[] collide0;
    public AudioClip[] collide1;
    public AudioClip[] collide2;
    public AudioClip[] collide3;

    public Color defCrosshairColor;
    public Color canFCrosshairColor;
    public Color canECrosshairColor;
    public Color canMMBCrosshairColor;

    public float pourSpeed;
    public float fluidTuneSpeed;
    public float defConsumption;

	public List<GameObject> tankTexts;
	public bool tankTextsOn;

    public Color CH2O;
    public Color COIL;
    public Color CALCOHOL;
    public Color CFUEL;
    public Color CBLOOD;

    /// <summary>
    /// Empty root object at the origin with a visszarako component, created in FStart.
    /// </summary>
    public Transform TCustomSpaceMain;

    public List<terrainManager> terrainGenerators;

    /// <summary>
    /// Threshold in napszak.lerp units. At night a horror sound starts once lerp has moved more
    /// than this since lasthorrorsound.
    /// </summary>
    float randomhorrorsound;
    float lasthorrorsound;
    float randomSoundTime;
    float horrorduration;
    /// <summary>
    /// Round-robin index into nightTerrors. It wraps to 0 at the start of Update.
    /// </summary>
    private int currentNightTerror = 0;
    public DataFromMenuScript DFMS;

    public bool Showkmh;
    public List<helptextscript> helpTexts;

    /// <summary>
    /// Chooses the crosshair icons each frame. Later checks override earlier sprite choices: when
    /// both BCanSit and canGetOut hold, E shows ISit2, and the lookedUsable block can turn E back
    /// off. The closing lines set which icons win when several apply. The whole group hides while
    /// sleeping, in camera view, on the map, with binoculars, or when the old crosshair is
    /// selected.
    /// </summary>
    private void CrossHairStuff() {
        if (!sleeping && showcrosshair2 && Settings.BCrosshair && !player.camView && !player.wasMap && !player.inmap && !player.Bbinoculars && !Settings.BOldCrosshair) {
            menu.GCMain.SetActive(true);
            menu.GCAdjust.gameObject.SetActive(false);
            menu.GCE.gameObject.SetActive(false);
            menu.GCMMB.gameObject.SetActive(false);
            // Sit and get-out both use the E slot, so whichever check comes last sets the sprite.
            if (player.BCanSit) {
                menu.GCE.gameObject.SetActive(true);
                menu.GCE.sprite = menu.ISit;
            }
            if (player.canGetOut) {
                menu.GCE.gameObject.SetActive(true);
                menu.GCE.sprite = menu.ISit2;
            }
            // Looking at a usable object decides the E, adjust and scroll icons on its own, so it
            // also clears E set by the sit checks above.
            if (player.lookedUsable!=null) {
                menu.GCAdjust.gameObject.SetActive(true);
                if ((player.lookedUsable.rotateAble || player.lookedUsable.slideAble)) {
                    if (player.lookedUsable.rotateAble) {
                        menu.GCAdjust.sprite = menu.IAdjust;
                    }
                    if (player.lookedUsable.slideAble) {
                        menu.GCAdjust.sprite = menu.ISlide;
                    }
                } else {
                    menu.GCAdjust.gameObject.SetActive(false);
                }
                if (player.lookedUsable.turnable) {
                    menu.GCE.gameObject.SetActive(true);
                    menu.GCE.sprite = menu.ISwitch;
                } else {
                    menu.GCE.gameObject.SetActive(false);
                }
                if (player.lookedUsable.tuneAble) {
                    menu.GCMMB.gameObject.SetActive(true);
                    menu.GCMMB.sprite = player.lookedUsable.img;
                } else {
                    menu.GCMMB.gameObject.SetActive(false);
                }
            }
            if (player.lookedCap != null) {
                if (player.lookedCap.canTune) {
                    menu.GCMMB.gameObject.SetActive(true);
                    if (player.lookedCap.img == null) {
                        menu.GCMMB.sprite = menu.ICap;
                    } else {
                        menu.GCMMB.sprite = player.lookedCap.img;
                    }
                }
            }
            if (player.canFill2) {
                menu.GCLMB.gameObject.SetActive(true);
                menu.GCLMB.sprite = menu.IFill;
            } else {
                menu.GCLMB.gameObject.SetActive(false);
            }
            if (player.lookedFlashlight != null) {
                menu.GCE.gameObject.SetActive(true);
                menu.GCE.sprite = menu.ISwitch;
            }
            // F appears for pushing or for mounting a held item. The checks below can only turn it
            // on and change its sprite.
            menu.GCF.gameObject.SetActive(player.canPush || (player.BcanMount && player.Bpickedup));
            if (player.canusetube) {
                menu.GCF.gameObject.SetActive(true);
                menu.GCF.sprite = menu.IHose;
            }
            if (player.BCanAttach) {
                menu.GCF.gameObject.SetActive(true);
                menu.GCF.sprite = menu.IAttach;
            }
            if (player.canPush && player.pickedUp == null) {
                menu.GCF.sprite = menu.IPush;
            }
            menu.GCDismount.gameObject.SetActive(false);
            if (player.BcanMount && player.pickedUp == null) {
                menu.GCF.sprite = menu.IMount;
                if (player.BcanPickup) {
                    menu.GCDismount.gameObject.SetActive(!menu.GCAdjust.gameObject.activeSelf);
                }
            }
            if (player.kWeapon) {
                menu.GCWeapon.gameObject.SetActive(true);
                menu.GCWeapon.sprite = player.weaponIcon;
            } else {
                menu.GCWeapon.gameObject.SetActive(false);
            }
            // Fades the two pickup weight images. The first goes from clear at weightM 0.9 to
            // solid at 0.5, and the second from 0.5 to 0. Example: weightM 0.7 gives alphas 0.5
            // and 0.
            if (player.weightM < 0.9f) {
                menu.GCPickups[0].color = new Color(menu.GCPickups[0].color.r, menu.GCPickups[0].color.g, menu.GCPickups[0].color.b, Mathf.InverseLerp(0.9f, 0.5f, player.weightM));
                menu.GCPickups[1].color = new Color(menu.GCPickups[1].color.r, menu.GCPickups[1].color.g, menu.GCPickups[1].color.b, Mathf.InverseLerp(0.5f, 0, player.weightM));
            } else {
                for (int i = 0; i < menu.GCPickups.Length; i++) {
                    menu.GCPickups[i].color = new Color(menu.GCPickups[i].color.r, menu.GCPickups[i].color.g, menu.GCPickups[i].color.b, 0);
                }
            }
            if (player.weightM2 < 0.5f) {
                menu.GCTooHeavy.gameObject.SetActive(true);
            } else {
                menu.GCTooHeavy.gameObject.SetActive(false);
            }
            // The plain dot shows only when no action icon, too-heavy mark or weapon icon is
            // active.
            menu.GCDef.gameObject.SetActive(!menu.GCTooHeavy.gameObject.activeSelf && !menu.GCE.gameObject.activeSelf && !menu.GCF.gameObject.activeSelf && !menu.GCLMB.gameObject.activeSelf && !menu.GCMMB.gameObject.activeSelf && !player.kWeapon);
            if (menu.GCE.gameObject.activeSelf || menu.GCAdjust.gameObject.activeSelf || menu.GCTooHeavy.gameObject.activeSelf) {
                menu.GCWeapon.gameObject.SetActive(false);
            }
            // F wins over E, adjust and the weapon icon when they would overlap.
            if (menu.GCF.gameObject.activeSelf) {
                menu.GCE.gameObject.SetActive(false);
                menu.GCAdjust.gameObject.SetActive(false);
                menu.GCWeapon.gameObject.SetActive(false);
            }
            // The pickup mark needs something held, or something pickable that is not mountable.
            // It also needs no adjust or too-heavy icon, and the dot or the weapon icon must be
            // showing.
            menu.GCPickup.gameObject.SetActive((player.pickedUp != null || (player.BcanPickup && !player.BcanMount)) && !menu.GCAdjust.gameObject.activeSelf && (menu.GCDef.gameObject.activeSelf || menu.GCWeapon.gameObject.activeSelf) && !menu.GCTooHeavy.gameObject.activeSelf);
        } else {
            menu.GCMain.SetActive(false);
        }
        return;
    }

    /// <summary>
    /// Builds the driving inputs each frame from raw axes, in this order: invert, dead zone, then
    /// sensitivity and max limit, then the keyboard axes added. The results go into the i-prefixed
    /// fields, and the debug texts are written before the keyboard axes are added. Gear and
    /// ignition buttons are read here too.
    /// </summary>
    public void InputHandle() {
        float xaxis = (Input.GetAxis(Settings.CSSteer) + Settings.CFSteerMiddle) * (M.Settings.CBinvertSteer ? -1 : 1);
        float Paxis = (Input.GetAxis(Settings.CSGas)) * (M.Settings.CBinvertGas ? -1 : 1);
        float Baxis = (Input.GetAxis(Settings.CSBrake)) * (M.Settings.CBinvertBrake ? -1 : 1);
        float Claxis = (Input.GetAxis(Settings.CSClutch)) * (M.Settings.CBinvertClutch ? -1 : 1);
        float Haxis = (Input.GetAxis(Settings.CSHandBrake)) * (M.Settings.CBinvertHandBrake ? -1 : 1);
        // Steering dead zone around the middle point. Offsets within CFSteerDead map to the
        // middle, and the rest is stretched back to ±1. Example: middle 0, dead 0.1, raw 0.55
        // gives InverseLerp(0.1, 1, 0.55) = 0.5, so 0.5.
        if (xaxis > Settings.CFSteerMiddle) {
            xaxis = Mathf.Lerp(Settings.CFSteerMiddle, 1f + Settings.CFSteerMiddle, Mathf.InverseLerp(Settings.CFSteerDead + Settings.CFSteerMiddle, 1f + Settings.CFSteerMiddle, xaxis));
        } else {
            xaxis = Mathf.Lerp(Settings.CFSteerMiddle, -1f + Settings.CFSteerMiddle, Mathf.InverseLerp(-Settings.CFSteerDead + Settings.CFSteerMiddle, -1f + Settings.CFSteerMiddle, xaxis));
        }
        // Offset from the middle before clamping, used below for the CFSteerMax full-lock check.
        float xaxisunlimit = xaxis - Settings.CFSteerMiddle;
        xaxis = Mathf.Clamp(xaxis, -1, 1);
        // Pedal axes run from -1 (released) to 1. The dead zone raises the released end. Example:
        // dead 0.2 maps raw -0.8 to -1 and raw 0.1 to 0.
        Paxis = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(Settings.CFGasDead - 1f, 1, Paxis));
        Baxis = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(Settings.CFBrakeDead - 1f, 1, Baxis));
        Claxis = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(Settings.CFClutchDead - 1f, 1, Claxis));
        Haxis = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(Settings.CFHandBrakeDead - 1f, 1, Haxis));
        float Paxislimited = Paxis;
        float Baxislimited = Baxis;
        float Claxislimited = Claxis;
        float Haxislimited = Haxis;
        xaxis = xaxis * Settings.CFSteerSens;
        // Sensitivity scales the distance from released. Example: sensitivity 1.5 turns 0 into
        // 0.5. Values above 1 are clamped later when the pedal is mapped to 0..1.
        Paxis = (Paxis + 1f) * Settings.CFGasSens - 1f;
        Baxis = (Baxis + 1f) * Settings.CFBrakeSens - 1f;
        Claxis = (Claxis + 1f) * Settings.CFClutchSens - 1f;
        Haxis = (Haxis + 1f) * Settings.CFHandBrakeSens - 1f;
        if (xaxisunlimit > M.Settings.CFSteerMax) {
            xaxis = 1f;
        } else if (xaxisunlimit < -M.Settings.CFSteerMax) {
            xaxis = -1f;
        }
        // The max check uses the values from before sensitivity. Past the limit the pedal reads
        // fully pressed.
        if (Paxislimited > Settings.CFGasMax) {
            Paxis = 1f;
        }
        if (Baxislimited > Settings.CFBrakeMax) {
            Baxis = 1f;
        }
        if (Claxislimited > Settings.CFClutchMax) {
            Claxis = 1f;
        }
        if (Haxislimited > Settings.CFHandBrakeMax) {
            Haxis = 1f;
        }
        menu.TSteer.text = string.Format("Steer: {0:0.00}", xaxis);
        menu.TThrottle.text = string.Format("Throttle: {0:0.00}", Paxis);
        menu.TBrake.text = string.Format("Brake: {0:0.00}", Baxis);
        menu.TClutch.text = string.Format("Clutch: {0:0.00}", Claxis);
        menu.THandBrake.text = string.Format("HandBrake: {0:0.00}", Haxis);
        iLightsBDown = Input.GetButtonDown("LightsB");
        ihorn = Input.GetAxis("horn");
        // The analog value and the key axis add together, clamped to ±1. With the analog input
        // disabled only the key axis counts.
        if (Settings.CBenableSteer) {
            isteer = Mathf.Clamp(xaxis + Input.GetAxis("button_steer"), -1f, 1f);
        } else {
            isteer = Input.GetAxis("button_steer");
        }
        if (Settings.CBenableGas) {
            ithrottle = Mathf.Clamp(Mathf.InverseLerp(-1, 1, Paxis) + Input.GetAxis("button_throttle"), 0f, 1f);
        } else {
            ithrottle = Input.GetAxis("button_throttle");
        }
        if (Settings.CBenableClutch) {
            iclutch = Mathf.Clamp(Mathf.InverseLerp(-1, 1, Claxis) + Input.GetAxis("button_clutch"), 0f, 1f);
        } else {
            iclutch = Input.GetAxis("button_clutch");
        }
        if (Settings.CBenableBrake) {
            ibrake = Mathf.Clamp(Mathf.InverseLerp(-1, 1, Baxis) + Input.GetAxis("button_brake"), 0f, 1f);
        } else {
            ibrake = Input.GetAxis("button_brake");
        }
        // With the analog handbrake disabled, ihandbrake keeps its last value. The button press is
        // passed separately through ihandbrakeBDown.
        if (Settings.CBenableHandBrake) {
            ihandbrake = Mathf.Clamp(Mathf.InverseLerp(-1, 1, Haxis), 0f, 1f);
        }
        ihandbrakeBDown = Input.GetButtonDown("button_handbrake");
        // Automatic shifting clears every gear button, so car code never sees a manual shift.
        if (Settings.BAutoShift) {
            igrDown = false;
            ignDown = false;
            ig1Down = false;
            ig2Down = false;
            ig3Down = false;
            ig4Down = false;
            ig5Down = false;
            ig6Down = false;
            iupshiftDown = false;
            idownshiftDown = false;
        } else {
            igrDown = Input.GetButtonDown("gr");
            ignDown = Input.GetButtonDown("gn");
            ig1Down = Input.GetButtonDown("g1");
            ig2Down = Input.GetButtonDown("g2");
            ig3Down = Input.GetButtonDown("g3");
            ig4Down = Input.GetButtonDown("g4");
            ig5Down = Input.GetButtonDown("g5");
            ig6Down = Input.GetButtonDown("g6");
            iupshiftDown = Input.GetButtonDown("upshift");
            idownshiftDown = Input.GetButtonDown("downshift");
        }
        iignitionDown = Input.GetButtonDown("ignition");
        iignition = Input.GetButton("ignition");
    }

    public void PauseCars() {
        foreach (carscript c in Cars) {
            c.Paused();
        }
    }
    public void UnPauseCars() {
        foreach (carscript c in Cars) {
            c.UnPaused();
        }
    }

    /// <summary>
    /// Places the sleep camera at a random point on a ring around the player. The point is found by
    /// casting down from 10000 units up and adding a random height above the hit, and the camera
    /// faces the player.
    /// </summary>
    public void SelectCamPlace() {
        // Normalizing gives a random direction. If the unit-circle sample is zero, the normalized
        // vector is zero and the point falls directly above the player.
        Vector2 x = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(sleepCamRingMin, sleepCamRingMax);
        Vector3 p = player.transform.position;
        Vector3 d = new Vector3(x.x, 10000, x.y);
        RaycastHit h;
        if (Physics.Raycast(p + d, Vector3.down, out h, float.PositiveInfinity, sleepLayerMask)) {
            player.SleepCam.transform.position = h.point + Vector3.up * UnityEngine.Random.Range(sleepCamHeightMin, sleepCamHeightMax);
            player.SleepCam.transform.forward = (p - player.SleepCam.transform.position);
        } else {
            // No ground hit: the camera goes 50 units above the player, looking straight down with
            // a random yaw.
            player.SleepCam.transform.position = p + Vector3.up * 50;
            player.SleepCam.transform.eulerAngles = new Vector3(90, UnityEngine.Random.Range(0f, 360f), 0);
        }
    }
    public float calcTempChange(float currentTemp, float heatTransfer) {
        return calcTempChange(currentTemp, 0, heatTransfer);
    }
    /// <summary>
    /// Returns this frame's temperature step toward napszak.temp. It is scaled by deltaTime, by
    /// speed (up to 1 + tempChangeMoveModifier at maxCarVelocity), by heatTransfer/60, and by the
    /// gap. Example: ambient 20, current 80, modifier 10, speed 0, heatTransfer 60 gives -6 per
    /// second.
    /// </summary>
    public float calcTempChange(float currentTemp, float speed, float heatTransfer) {
        // The gap factor is |ambient - current| / tempDifferenceModifier, clamped to 1..1000, so
        // small gaps still move at the base rate.
        tempdifvalue = Mathf.Clamp(Mathf.Abs((napszak.temp - currentTemp) / tempDifferenceModifier), 1f, 1000f);
        // Equal temperatures take the -1 branch, so a small downward step is still returned.
        tc = (napszak.temp > currentTemp ? 1 : -1) * Time.deltaTime;
        returntemp = (tc + tc * tempChangeMoveModifier * Mathf.InverseLerp(0, maxCarVelocity, speed)) * (heatTransfer / 60f) * tempdifvalue;
        return returntemp;
    }

    public void UpdateGrass(bool a) {
        foreach (GameObject gr in Grasss) {
            gr.SetActive(a);
        }
    }

    //Distance
    public static void DistanceReset() {
        PlayerPrefs.SetFloat("DistanceDriven", 0);
    }
    /// <summary>
    /// Adds to both the current save's distance and the PlayerPrefs total across games.
    /// </summary>
    public static void DistanceWrite(float p) {
        saveloadmanagerscript.S.save.distDriven += p;
        PlayerPrefs.SetFloat("DistanceDriven", DistanceRead() + p);
    }
    /// <summary>
    /// Returns 0 when the key has never been written, which is the PlayerPrefs default.
    /// </summary>
    public static float DistanceRead() {
        return PlayerPrefs.GetFloat("DistanceDriven");
    }

    /// <summary>
    /// Stores the slot plus one, so a missing key (read as 0) comes back from ContinueIntGet as -1,
    /// meaning no last save.
    /// </summary>
    public static void ContinueIntSet(int i) {
        PlayerPrefs.SetInt("LastSave", i+1);
    }
    public static int ContinueIntGet() {
        return PlayerPrefs.GetInt("LastSave")-1;
    }

    /// <summary>
    /// Toggles the pause menu. Pausing stops the cars, shows the menu and reopens settings if they
    /// were open. Resuming goes through the menu's continue and closes settings. Clearing
    /// crsrLocked makes Update set timeScale to 0.
    /// </summary>
    public void PressedEscape() {
        if (crsrLocked) {
            PauseCars();
            menu.Menu.gameObject.SetActive(true);
            if (settingsOpen) {
                SettingObj.Open();
            }
            crsrLocked = false;
        } else {
            menu.PressedContinue();
            if (settingsOpen) {
                SettingObj.PBack(true);
                SettingObj.gameObject.SetActive(false);
            }
        }
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch) {
        PlayClipAtPoint(clip, position, volume, randomPitch, M.defGroup);
    }

    /// <summary>
    /// With randomPitch, the pitch is picked uniformly from 0.85 to 1.15. Otherwise it stays 1.
    /// </summary>
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch, AudioMixerGroup pGroup) {
        if (randomPitch) {
            float pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            PlayClipAtPoint(clip, position, volume, pitch,pGroup);
        } else {
            PlayClipAtPoint(clip, position, volume, 1f, pGroup);
        }
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
        PlayClipAtPoint(clip, position, volume, 1f, M.defGroup);
    }
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float minDist, float maxDist) {
        PlayClipAtPoint(clip, position, volume, 1f, M.defGroup, minDist, maxDist);
    }
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, AudioMixerGroup pGroup) {
        PlayClipAtPoint(clip, position, volume, 1f, pGroup);
    }
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch) {
        PlayClipAtPoint(clip, position, volume, pitch, M.defGroup);
    }
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup) {
        PlayClipAtPoint(clip, position, volume, pitch, pGroup, -1, -1);
    }
    /// <summary>
    /// Every overload ends here. It needs FStart to have run, since M and OneShotAudios must exist.
    /// The oldest sources are dropped until there is room, so at most maxAudioCount play at once.
    /// </summary>
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup, float minDist, float maxDist) {
        while (OneShotAudios.Count >= maxAudioCount) { //make room for the new audio
            if (OneShotAudios[0] != null) {
                Destroy(OneShotAudios[0].gameObject);
            }
            OneShotAudios.RemoveAt(0);
        }
        AudioSource audioS = Instantiate(M.Audio, position, Quaternion.identity).GetComponent<AudioSource>();
        // -1 means keep the prefab's rolloff distances. Only the 4- and 6-argument overloads above
        // pass real values.
        if (minDist != -1) {
            audioS.minDistance = minDist;
            audioS.maxDistance = maxDist;
        }
        OneShotAudios.Add(audioS);
        audioS.outputAudioMixerGroup = pGroup;
        audioS.clip = clip;
        audioS.volume = volume;
        audioS.pitch = pitch;
        audioS.Play();
        // The source removes itself after the clip length. Its list entry then reads as null,
        // which the loop above handles.
        Destroy(audioS.gameObject, audioS.clip.length);
    }

    /// <summary>
    /// Converts a 0..1 volume into decibels for the mixer. 1 gives 0 dB and 0.5 gives about -6 dB.
    /// The clamp keeps 0 from reaching log10(0), giving -60 dB instead.
    /// </summary>
    public static float SetVolume(float v) {
        return Mathf.Log10(Mathf.Clamp(v, 0.001f, 1f)) * 20;
    }
    /// <summary>
    /// Starts the death sequence. Update then raises DeadV's weight over 14 seconds and loads the
    /// menu scene when it reaches 1.
    /// </summary>
    public void Died() {
        sleeping = false;
        player.DeadV.weight = 0;
        player.deathSens = 0.8f;
        deathTime = Time.time;
        died = true;
        player.DeadV.enabled = true;
        showcrosshair2 = false;
    }

    /// <summary>
    /// Saving is refused after death.
    /// </summary>
    public void Save(string s, int i) {
        if (!died) {
            saveloadmanagerscript.S.Save(s, i);
        }
    }

    public void ItemIDGive() {
        for (int i = 0; i < ItemIds.Count; i++) {
            ItemIds[i].id = i;
        }
    }

    /// <summary>
    /// Keeps every channel's clock running whether or not anyone is listening, so tuning in later
    /// lands in the middle of a clip. In cheat mode the RadioTekeres button skips every channel
    /// forward.
    /// </summary>
    public void RADIO() {
        if (cheatmode && Input.GetButtonDown("RadioTekeres"))
		{
			foreach (radioCH r in radioChs) {
				r.AdvanceRadio();
			}
        }
        // A channel with no clip gets one. A channel whose elapsed time has reached the clip
        // length moves to the next clip. Otherwise cTime is refreshed from Time.time.
        foreach(radioCH r in radioChs) {
            if (r.currentClip == null) {
                r.AdvanceRadio();
            } else if (r.cTime >= r.currentClip.length) {
                radioTekeres = 0;
                r.AdvanceRadio();
            } else {
                r.cTime = Time.time - r.startTime;
                if (r.cTime >= r.currentClip.length) {
                    radioTekeres = 0;
                    r.AdvanceRadio();
                }
            }
        }
    }

	public void RefreshInventory() {
		refreshedTime = Time.time;
	}

	/// <summary>
	/// Scene setup. It sets M, spreads the radio frequencies, finds the object named "Player",
	/// creates the origin marker, numbers ItemIds, reads the cheat files and resets timing state.
	/// It must run before Update.
	/// </summary>
	public void FStart()
    {
        Debug.Log("CLOG mainscript FStart");
        M = this;
		// Each frequency is drawn between frsav and 5 * frsav above the previous one. Example:
		// frsav 1 puts the first in [2, 6) and the next 1 to 5 above it.
		lastfr = frsav;
		foreach(freq fr in radioChannels) {
			fr.fr = UnityEngine.Random.Range(lastfr + frsav, lastfr + frsav*5f);
			lastfr = fr.fr;
		}

		crsrLocked = true;
        menu.FStart();
        menu.Menu.gameObject.SetActive(false);
        menu.Settings.gameObject.SetActive(false);
        SettingObj = menu.Settings;
        {
            // The player is looked up by object name, so the scene must contain an object named
            // "Player" with an fpscontroller.
            GameObject g = GameObject.Find("Player");
            player = g.GetComponent<fpscontroller>();
        }
        Head = player.Th;
        {
            GameObject g = new GameObject();
            TCustomSpaceMain = g.transform;
            TCustomSpaceMain.gameObject.name = "CustomSpaceMain";
            TCustomSpaceMain.position = Vector3.zero;
            TCustomSpaceMain.gameObject.AddComponent<visszarako>();
        }
        refreshedTime = -InventoryTime;
        ItemIDGive();

        // 1 enables cheat mode, plus cheatmode2 when the second file matches. 0 (no file) disables
        // both. Any other result shows the Sorry prefab and deletes the files.
        int x = ischeat();
        if (x == 1) {
            cheatmode = true;
            if (ischeat2()) {
                cheatmode2 = true;
            }
        } else if (x == 0) {
            cheatmode = false;
            cheatmode2 = false;
        } else {
            {
                Instantiate(Sorry);
                returning();
            }
        }
        
        // Resets the time scale, because the menu may have left it at 0.
        Time.timeScale = 1f;
        // Continuing a save starts with physics off. Update turns it back on only after loading
        // has finished.
        if (load) {
			Physics.autoSimulation = false;
		}

        // Puts the sleep cooldown in the past, so the player can sleep right away.
        sleepEndTime = Time.time - minTimeBeforeSleep;
        OneShotAudios = new List<AudioSource>();
        lastSaved = Time.time;
    }
    /// <summary>
    /// Reads the number file beside the game data. It returns 0 when the file is absent, 1 when the
    /// computed check matches, and -1 otherwise. The first line seeds rnd, and each of the next
    /// nine lines seeds a generator that is advanced a random number of times before its output is
    /// folded into sum. Any read or parse failure returns -1.
    /// </summary>
    public static int ischeat() {
        if (System.IO.File.Exists(Application.dataPath + "/43.txt"))
        {
            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(Application.dataPath + "/43.txt");
                int i = 0;
                System.Random rnd = new System.Random(int.Parse(reader.ReadLine()));
                int sum = 0;
                // The int arithmetic is unchecked by default, so overflow wraps without an
                // exception.
                while (i < 9) {
                    System.Random rn = new System.Random(int.Parse(reader.ReadLine()));
                    for(int j = 0; j < rn.Next(500, 1001); j++) {
                        rn.Next();
                    }
                    switch (i) {
                        case 0:
                            sum = rn.Next() * 10;
                            break;
                        case 1:
                            sum = sum + rn.Next() - 20;
                            break;
                        case 2:
                            sum = sum - (int)Mathf.Sqrt(rn.Next());
                            break;
                        case 3:
                            sum = sum + (rn.Next() - 57);
                            break;
                        case 6:
                            sum = sum - (rn.Next() + 369);
                            break;
                        case 7:
                            sum = sum + (rn.Next() * 223);
                            break;
                        case 8:
                            sum = sum + rn.Next() / (int)(rn.Next() * 0.1f);
                            break;
                        case 9:
                            sum = sum * rn.Next(1, 2);
                            break;
                        default:
                            sum = sum - ((sum > rn.Next()) ? (-goolduck + 228) : goolduck * sum);
                            break;
                    }
                    i++;
                }
                reader.Close();
                // The first value from rnd, together with sum, must equal the fixed constant for
                // the check to pass.
                if (rnd.Next() - (sum/59778)*-2918 == 546761268)
                {
                    Debug.Log("CLOG cheat 1");
                    return 1;
                }
                else
                {
                    Debug.Log("CLOG cheat -1");
                    return -1;
                }

            }
            catch
            {
                // Missing lines, non-numeric lines or a zero divisor all end here.
                Debug.Log("CLOG cheat -1");
                return -1;
            }
        }
        else
        {
            Debug.Log("CLOG cheat 0");
            return 0;
        }
    }

    /// <summary>
    /// Deletes both cheat files if they exist. Failures are only logged.
    /// </summary>
    public static void returning() {
        try
        {
            if (System.IO.File.Exists(Application.dataPath + "/43.txt"))
            {
                Debug.Log("CLOG returning 43");
                System.IO.File.Delete(Application.dataPath + "/43.txt");
            }
            if (System.IO.File.Exists(Application.dataPath + "/44.txt"))
            {
                Debug.Log("CLOG returning 44");
                System.IO.File.Delete(Application.dataPath + "/44.txt");
            }

        }
        catch
        {
            Debug.Log("CLOG returning 0");
        }
    }
    /// <summary>
    /// Only runs after ischeat returned 1. It compares the first line of the second file with a
    /// fixed string. A missing second file makes the reader throw, which is caught and returns
    /// false.
    /// </summary>
    public static bool ischeat2()
    {
        if (System.IO.File.Exists(Application.dataPath + "/43.txt"))
        {
            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(Application.dataPath + "/44.txt");
                if (reader.ReadLine() == "CHEAT_PASSWORD_PLACEHOLDER")
                {
                    reader.Close();
                    Debug.Log("CLOG cheat2 1");
                    return true;
                }
                else
                {
                    reader.Close();
                }
            }
            catch
            {
                Debug.Log("CLOG cheat2 0"); 
                return false;
            }
        }
        Debug.Log("CLOG cheat2 0");
        return false;
    }

    /// <summary>
    /// Formats pF with a composite format string. Example: "{0:0.0}" with 3.14159 gives "3.1".
    /// </summary>
    public static string SRound(float pF, string pFormat) {
        return String.Format(pFormat, pF);
    }
    public void PressedContinue() {
        UnPauseCars();
        crsrLocked = true;
        menu.Menu.SetActive(false);
    }

    /// <summary>
    /// Runs the origin shift with factor 1.9, so an object standing at the player's position ends
    /// up at -0.9 times its old offset, on the far side of the origin.
    /// </summary>
    private void FixedUpdate() {
        VisszaRakas(1.9f);
    }

    void Update() {
        spawnAI();

        // Cheat key: finds the car nearest the player and toggles its roadscript, removing it if
        // present and adding it otherwise.
        if (Input.GetKeyDown(KeyCode.F2) && cheatmode) {
            carscript cs = null;
            float dist = Mathf.Infinity;
            foreach (carscript c in M.Cars) {
                if (Vector3.Distance(c.transform.position, player.transform.position) < dist) {
                    dist = Vector3.Distance(c.transform.position, player.transform.position);
                    cs = c;
                }
            }
            if (cs != null) {
                if (cs.GetComponent<roadscript>() != null) {
                    Destroy(cs.GetComponent<roadscript>());
                } else {
                    cs.gameObject.AddComponent<roadscript>();
                }
            }
        }

        // Updates night terrors in turn from the saved index, stopping after the first one whose
        // upd returns true. The next frame continues from there.
        if (currentNightTerror >= nightTerrors.Count) {
            currentNightTerror = 0;
        }
        if (nightTerrors.Count > 0) {
            for (int i = currentNightTerror; i < nightTerrors.Count; i++) {
                if (nightTerrors[currentNightTerror].upd()) {
                    currentNightTerror++;
                    break;
                } else {
                    currentNightTerror++;
                }
            }
        }

        // The fly toggle works in any mode, but fly movement below only runs in cheat mode.
        if (Input.GetButtonDown("fly")) {
            if (fly) {
                fly = false;
            } else {
                fly = true;
            }
        }

        // At night, a horror sound starts each time napszak.lerp has moved past the random
        // threshold. It plays for a random 5 to 15 seconds, then stops.
        if (napszak.este) {
            if ((napszak.lerp - lasthorrorsound) > randomhorrorsound) {
                randomhorrorsound = UnityEngine.Random.Range(0f, 1f);
                horrorduration = UnityEngine.Random.Range(5f, 15f);
                // A threshold below the current lerp is replaced by 2, so the next trigger needs
                // lerp to move more than 2 from this point.
                if (randomhorrorsound < napszak.lerp) {
                    randomhorrorsound = 2;
                }
                lasthorrorsound = napszak.lerp;
                player.Shorror.Play();
                randomSoundTime = Time.time;
            } else if (Time.time - randomSoundTime > horrorduration) {
                player.Shorror.Stop();
            }
        } else {
            // During the day the threshold keeps being re-rolled.
            randomhorrorsound = UnityEngine.Random.Range(0f, 1f);
        }

        InputHandle();

        // The autosaving label stays only while a save is waiting for the next frame.
        if (!saveNextFrame) {
            menu.GAutoSaving.SetActive(false);
        }

        currentTempM = Mathf.Lerp(0f, outsideTempM, Mathf.InverseLerp(napszak.tempNight, napszak.tempDay + napszak.tempAddNoon, napszak.temp));

        // Death fade: t goes from 0 to 1 over 14 seconds. It drives the DeadV weight, lowers
        // deathSens from 0.8 to 0 and fades master volume from the setting to 0. Example: 7
        // seconds after death gives weight 0.5 and deathSens 0.4.
        if (died) {
            menu.GAutoSaving.SetActive(false);
            float t = Mathf.InverseLerp(0f, 14f, Time.time - deathTime);
            player.DeadV.weight = t;
            player.deathSens = Mathf.Lerp(0.8f, 0f, t);
            // At full weight the cursor is released and the menu scene is loaded.
            if (player.DeadV.weight == 1f) {
                crsrLocked = false;
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                UnityEngine.SceneManagement.SceneManager.LoadScene("SceneMenu");
            }
            Mixer.SetFloat("MasterVolume", SetVolume(Mathf.Lerp(Settings.FSound, 0f, t)));
        } else {
            // Volume follows the setting while playing and is muted while a menu is open.
            if (crsrLocked) {
                Mixer.SetFloat("MasterVolume", SetVolume(Settings.FSound));
                if (!Settings.BDisableAutoSave && !player.Bsitting && player.lastGrounded && player.pickedUp == null && !Input.GetButton("Pickup") && player.vterror < 1) {
                    // Autosave needs the player to have met all the conditions above continuously
                    // for canAutosaveTime; any frame that breaks them resets the timer below.
                    if (Time.time - dontAutosaveTime > canAutosaveTime) {
                        // The save runs one frame after saveNextFrame is set, so the "autosaving"
                        // indicator shown below is drawn at least once before the save.
                        if (saveNextFrame) {
                            saveNextFrame = false;
                            Debug.Log("Trying to autosave");
                            lastSaved = Time.time;
                            // Autosaves use slot 10. The index goes into the file name through ITS
                            // and into lastSelected, so each autosave replaces the previous one.
                            menu.SaveLoad.sname = menu.SaveLoad.GetFilename() + menu.SaveLoad.ITS(10) + menu.SaveLoad.Getkit();
                            menu.SaveLoad.combined = menu.SaveLoad.path + "/" + menu.SaveLoad.sname;
                            menu.SaveLoad.lastSelected = 10;
                            menu.SaveLoad.PressedSave(true);
                            Debug.Log("Autosave succesful");
                            menu.GAutoSaving.SetActive(false);
                        }
                        // Once the interval has passed, the save is armed for the next frame. The
                        // label only shows if the HUD is visible.
                        if (Time.time - lastSaved >= autoSaveInterval) {
                            saveNextFrame = true;
                            menu.GAutoSaving.SetActive(showcrosshair2);
                        }
                    }
                } else {
                    dontAutosaveTime = Time.time;
                }
            } else {
                menu.GAutoSaving.SetActive(false);
                Mixer.SetFloat("MasterVolume", SetVolume(0f));
            }
            if (sleeping) {
                // Wake up: stop the sleep sound, drop the sleep camera and turn the player cameras
                // back on unless camera view is active.
                if (Time.time >= sleepEndTime) {
                    player.SleepCamSource.Stop();
                    sleeping = false;
                    player.SleepCam.SetActive(false);
                    foreach (Camera child in player.Cam.GetComponentsInChildren<Camera>()) {
                        child.enabled = !player.camView;
                    }
                } else {
                    // timeLerp runs from 0 to 1 across the whole sleep. Volume rises between 0.05
                    // and 0.4, stays full, then falls between 0.6 and 0.95. Example: timeLerp 0.2
                    // gives min(0.43, 1) = 0.43.
                    float startFadeIn = (sleepEndTime - sleepRealTime * 2);
                    float endFadeOut = sleepEndTime;
                    float time = Time.time;
                    float timeLerp = Mathf.InverseLerp(startFadeIn, endFadeOut, time);
                    float fade1 = Mathf.Lerp(0, 1, Mathf.InverseLerp(.05f, .4f, timeLerp));
                    float fade2 = Mathf.Lerp(1, 0, Mathf.InverseLerp(.6f, .95f, timeLerp));
                    player.SleepCamSource.volume = Mathf.Min(fade1, fade2);
                    // Once per sleep, when the sound is past half volume, every radio channel is
                    // skipped forward a random number of times.
                    if (player.SleepCamSource.volume > 0.5f && !sleepRadioAdvanced) {
                        sleepRadioAdvanced = true;
                        for(int j = 0; j < UnityEngine.Random.Range(1, 6); j++) {
                            foreach (radioCH r in radioChs) {
                                r.AdvanceRadio();
                            }
                        }
                    }
                    if (!player.SleepCamSource.isPlaying) {
                        player.SleepCamSource.Play();
                    }
                }
                menu.GCanSleep.SetActive(false);
                menu.GCantSleep.SetActive(false);
                menu.SSleepValue.gameObject.SetActive(false);
            } else if (crsrLocked && Input.GetButton("sleep") && !player.camView) {
                // The sleep button only fills the bar after the cooldown since the last sleep
                // ended.
                if (Time.time > sleepEndTime + minTimeBeforeSleep) {
                    menu.GCanSleep.SetActive(showcrosshair2);
                    menu.GCantSleep.SetActive(false);
                    menu.SSleepValue.gameObject.SetActive(showcrosshair2);
                    // Holding the sleep button fills sleepValue at sleepGain per second. Letting
                    // go resets it in the last branch below.
                    if (sleepValue < 1) {
                        sleepValue = sleepValue + sleepGain * Time.deltaTime;
                        menu.SSleepValue.value = sleepValue;
                    } else {
                        // The player cameras are disabled and the sleep camera takes over. The
                        // cameras are restored when the sleep ends, according to camView.
                        foreach (Camera child in player.Cam.GetComponentsInChildren<Camera>()) {
                            child.enabled = false;
                        }
                        SelectCamPlace();
                        player.SleepCam.SetActive(true);
                        sleeping = true;
                        sleepRadioAdvanced = false;
                        sleepValue = 0;
                        sleepEndTime = Time.time + (sleepRealTime * 2);
                    }
                } else {
                    // During cooldown the bar shows the time left, going from 1 just after waking
                    // down to 0. Example: minTimeBeforeSleep 60 and 30 seconds after waking gives
                    // 0.5.
                    menu.SSleepValue.value = Mathf.InverseLerp(sleepEndTime + minTimeBeforeSleep, sleepEndTime, Time.time);
                    menu.GCanSleep.SetActive(false);
                    menu.GCantSleep.SetActive(showcrosshair2);
                    menu.SSleepValue.gameObject.SetActive(showcrosshair2);
                }
            } else {
                // Letting go of the button, or opening the menu, resets the hold progress.
                menu.GCanSleep.SetActive(false);
                menu.GCantSleep.SetActive(false);
                menu.SSleepValue.gameObject.SetActive(false);
                sleepValue = 0;
            }
        }

        // Loading a save. Roads count as loaded once enough are generated to reach the saved
        // closest road index, or the generator's full distance, and no nearby roads are still
        // waiting. The freeze start time is recorded then.
        if (load) {
			if (nG.roadCount >= saveloadmanagerscript.S.save.closestRoadIndex || nG.roadCount == nG.roadDist) {
				if (!loadedRoads) {
					if (nG.nearRoads.Count < 1) {
						loadedRoads = true;
						loadFreezeTimeStart = Time.time;
					}
				}
			}
            // Loading finishes once the first terrain exists, or at once with noRandom. Until then
            // the road bar shows roadCount out of the saved closest road index.
            if (noRandom || (!noRandom && (nG.firstTerrain))) {
                loaded = true;
                menu.GLoadText.SetActive(false);
            } else {
                menu.GLoadText.SetActive(true);
                menu.GLoadRoadBar.gameObject.SetActive(true);
                menu.GLoadRoadBar.value = Mathf.InverseLerp(0, saveloadmanagerscript.S.save.closestRoadIndex, nG.roadCount);
            }
        } else {
            if (noRandom || (!noRandom && (nG.firstTerrain))) {
                menu.GLoadText.SetActive(false);
            } else {
                menu.GLoadText.SetActive(true);
                menu.GLoadRoadBar.gameObject.SetActive(true);
                menu.GLoadRoadBar.value = Mathf.InverseLerp(0, saveloadmanagerscript.S.save.closestRoadIndex, nG.roadCount);
            }
        }

        RenderSettings.fog = Settings.BFog;

        RADIO();


        // The HUD text and inventory are shown only while the HUD is on and the player is awake.
        // Otherwise every piece is hidden and the help text is cleared.
        if (showcrosshair2) {
            if (!sleeping) {
                menu.GItemHelp.SetActive(player.pickedUp != null && Settings.BHelp);
                if (Settings.BHelp && player.BhelpText) {
                    menu.GhelpText.SetActive(true);
                    menu.ThelpText.text = "";
                    foreach (string s in player.ShelpText) {
                        menu.ThelpText.text += s + " \n";
                    }
                    menu.ThelpText2.text = menu.ThelpText.text;
                } else {
                    menu.GhelpText.SetActive(false);
                    menu.ThelpText.text = "";
                    menu.ThelpText2.text = menu.ThelpText.text;
                }
                menu.TextFps.gameObject.SetActive(Settings.BShowFps);
                // -1 means no value. Example: 5 in the weapon and 20 selected shows "5/20", and
                // with nothing in the weapon it shows "20".
                if (player.ammoSelected == -1 && player.ammoInWeapon == -1) {
                    menu.TAmmo1.gameObject.SetActive(false);
                } else {
                    menu.TAmmo1.gameObject.SetActive(true);
                    string g = "";
                    if (player.ammoInWeapon != -1) {
                        g = player.ammoInWeapon + "/";
                    }
                    menu.TAmmo1.text = g + player.ammoSelected;
                    menu.TAmmo2.text = menu.TAmmo1.text;
                }
                // The inventory bar appears for InventoryTime seconds after RefreshInventory.
                // Empty slots show spriteNoItem.
                if (Time.time - refreshedTime >= InventoryTime) {
                    menu.GInventory.SetActive(false);
                } else {
                    menu.GInventory.SetActive(true);
                    for (int i = 0; i < player.inventory.Count; i++) {
                        menu.inventory[i].F.sprite = player.inventory[i] == null ? spriteNoItem : player.inventory[i].invImg;
                        menu.inventory[i].B.color = (player.selectedInv == i) ? InvSelected : InvUnSelected;
                    }
                }
            } else {
                menu.GItemHelp.SetActive(false);
                menu.TextFps.gameObject.SetActive(false);
                menu.GInventory.SetActive(false);
                menu.TAmmo1.gameObject.SetActive(false);
                menu.GhelpText.SetActive(false);
                menu.ThelpText.text = "";
                menu.ThelpText2.text = menu.ThelpText.text;
            }
        } else {
            menu.GItemHelp.SetActive(false);
            menu.TextFps.gameObject.SetActive(false);
            menu.GInventory.SetActive(false);
            menu.TAmmo1.gameObject.SetActive(false);
            menu.GhelpText.SetActive(false);
            menu.ThelpText.text = "";
            menu.ThelpText2.text = menu.ThelpText.text;
        }
        if (player.secCam != null) {
			player.secCam.GetComponent<postprocessingscript>().enabled = Settings.BHeatHaze;
		}
        player.ShaderHeatHaze.enabled = Settings.BHeatHaze;
        player.ShaderHeatHaze2.enabled = Settings.BHeatHaze;
		menu.TTankCap1.gameObject.SetActive(tankTextsOn && showcrosshair2 && !sleeping);
		if (tankTextsOn && showcrosshair2 && !sleeping) {
        	menu.TTankCap1.text = player.capString;
            menu.TTankCap2.text = player.capString;
        }
        menu.SPiss.gameObject.SetActive(player.pissing && showcrosshair2 && !sleeping);
        menu.SPiss.value = player.piss.Tank.F.C;
        menu.TDringking.SetActive(player.drink.filling && showcrosshair2 && !sleeping);

        menu.GR.SetActive(showcrosshair2 && !sleeping && (player.canReload || player.canR));

        // Hiding the HUD is blocked while the player is dead.
        if (Input.GetButtonDown("hidehud") && !player.died) {
            showcrosshair2 = !showcrosshair2;
            if (showcrosshair2) {
                menu.TextFps.gameObject.SetActive(Settings.BShowFps);
            }
        }
        
		if (cheatmode)
		{
			if (fly)
			{
                // Run multiplies the speed by 10 and lean by 0.1. Movement sets the root transform
                // directly and ignores physics.
                teleportspeedmodifier = teleportspeed * (Input.GetButton("run") ? 10 : 1) * (Input.GetButton("lean") ? 0.1f : 1);
				if (Input.GetButton("forward")) {
					// Forward and side moves are flattened onto the ground plane, so looking up or
					// down does not change height. Only jump and duck move vertically.
					player.transform.root.position += Vector3.ProjectOnPlane(player.transform.forward, Vector3.up) * Time.deltaTime * teleportspeedmodifier;
				}
				if (Input.GetButton("jump")) {
					player.transform.root.position += Vector3.up * Time.deltaTime * teleportspeedmodifier;
				}
				if (Input.GetButton("duck")) {
					player.transform.root.position += -Vector3.up * Time.deltaTime * teleportspeedmodifier;
				}
				if (Input.GetButton("backward")) {
                    player.transform.root.position += Vector3.ProjectOnPlane(-player.transform.forward, Vector3.up) * Time.deltaTime * teleportspeedmodifier;
                }
				if (Input.GetButton("right")) {
                    player.transform.root.position += Vector3.ProjectOnPlane(player.transform.right, Vector3.up) * Time.deltaTime * teleportspeedmodifier;
                }
				if (Input.GetButton("left")) {
                    player.transform.root.position += Vector3.ProjectOnPlane(-player.transform.right, Vector3.up) * Time.deltaTime * teleportspeedmodifier;
                }
			}
		}
        if (Settings.BEnableFpsLimit) {
            Application.targetFrameRate = (int)Settings.FFPSLimit;
        } else {
            Application.targetFrameRate = -1;
        }
        if (player.throwForce >= player.minThrowForce) {
            menu.SlidThrowForce.gameObject.SetActive(showcrosshair2);
            menu.SlidThrowForce.value = player.throwForce;
        } else {
            menu.SlidThrowForce.gameObject.SetActive(false);
            menu.SlidThrowForce.value = 0;
        }
        star.position = player.transform.position;
        star2.position = player.transform.position;
        if (Input.GetButtonDown("Cancel")) {
            PressedEscape();
        }
        // While playing, time runs at 2x during sleep and 1x otherwise. With a menu open, time and
        // physics stop, except after death, so the death fade can finish.
        if (crsrLocked) {
            menu.TVersion.gameObject.SetActive(false);
            Time.timeScale = sleeping ? 2 : 1;
            menu.GClock.gameObject.SetActive(false);
            Physics.autoSimulation = true;
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        } else {
            menu.TVersion.text = "v" + Application.version + " ";
            menu.TVersion.gameObject.SetActive(true);
            menu.GClock.gameObject.SetActive(true);
            menu.TClock.text = DateTime.Now.ToString("HH:mm");
            if (died) {
                Time.timeScale = 1f;
                Physics.autoSimulation = true;
            } else {
                Time.timeScale = 0;
                Physics.autoSimulation = false;
            }
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        
        // This comes after the pause logic so it wins. Until loading finishes, physics stays off
        // but time runs so generation can go on.
        if (load) {
            if (!loaded) {
                Physics.autoSimulation = false;
                Time.timeScale = 1;
            }
        }

		// Each frame every mirror is turned off and measured, the list is bubble-sorted nearest
		// first, and at most the three nearest are set up again.
		if (Settings.BMirrors) {
			for(int i = 0; i < Mirrors.Count; i++) {
				Mirrors[i].Turn(false);
				Mirrors[i].distance = Vector3.Distance(player.transform.position, Mirrors[i].T.position);
			}
			for (int i = 0; i < Mirrors.Count; i++) {
				for (int j = 1; j < Mirrors.Count - i; j++) {
					if (Mirrors[j].distance < Mirrors[j-1].distance) {
						mirror tem = Mirrors[j];
						Mirrors[j] = Mirrors[j-1];
						Mirrors[j-1] = tem;
					}
				}
			}
			for(int i = 0; i < 3 && i < Mirrors.Count; i++) {
				// FOV goes from minFov with the head at maxDist or farther to maxFov at minDist or
				// closer.
				Mirrors[i].C.fieldOfView = Mathf.Lerp(minFov, maxFov, Mathf.InverseLerp(maxDist, minDist, Vector3.Distance(Mirrors[i].CT.position, Head.position)));
				// Reflects the view ray from the player's camera to the mirror about the mirror's
				// up vector, so the mirror camera looks along the reflected ray.
				Vector3 v = Vector3.Reflect(Mirrors[i].T.position - player.Cam.transform.position, Mirrors[i].T.up);
				Mirrors[i].CT.LookAt(Mirrors[i].T.position + v, Mirrors[i].T.forward);
				float lerpterm = Mathf.InverseLerp(maxDist, minDist, Mirrors[i].distance);
				// A mirror is turned on only within maxDist and when the reflected ray is within
				// 90 degrees of its up vector, that is, the viewer is in front of it.
				if (lerpterm > 0 && Vector3.Angle(Mirrors[i].T.up, v) < 90) {
					Mirrors[i].Turn(true);
					// Draw distance shrinks with distance. Halfway between minDist and maxDist the
					// mirror gets half of FMirrorDrawDistance.
					Mirrors[i].C.farClipPlane = Settings.FMirrorDrawDistance * lerpterm;
				} else {
					Mirrors[i].Turn(false);
				}
			}
		}
        
        CrossHairStuff();


        // Old-style crosshair. The color follows action priority: E actions first, then F, then
        // scroll, then default.
        if (Settings.BOldCrosshair) {
            menu.GC.gameObject.SetActive(!sleeping && showcrosshair2 && Settings.BCrosshair && !player.camView && !player.wasMap && !player.inmap && !player.Bbinoculars);
            // Red falls and green rises as weightM grows. Both are 1 at 0.5, and at 0.25 red is
            // 1.5 and green 0.5.
            menu.GC2.color = new Color((0.5f - (player.weightM - 0.5f)) * 2, player.weightM * 2, 0, 0.5f);
            menu.GC2.gameObject.SetActive(!sleeping && showcrosshair2 && Settings.BCrosshair && !player.camView && !player.wasMap && !player.inmap && player.Bpickedup && !player.Bbinoculars);
            if (player.BcanTurn || player.canRotate || player.canDrive || player.canGetOut || player.BcanUse) {
                menu.GC.color = canECrosshairColor;
            } else if (player.canPush || player.BcanPickup || player.BCanAttach || player.canusetube) {
                menu.GC.color = canFCrosshairColor;
            } else if (player.BcanTune) {
                menu.GC.color = canMMBCrosshairColor;
            } else {
                menu.GC.color = defCrosshairColor;
            }
        } else {
            menu.GC.gameObject.SetActive(false);
            menu.GC2.gameObject.SetActive(false);
        }
        // Without help text, a visible HUD or an awake player, the key hints are hidden and the
        // rest of the method is skipped.
        if (!Settings.BHelp || !showcrosshair2 || sleeping) {
            menu.GE.SetActive(false);
            menu.GF.SetActive(false);
            menu.GMMB.SetActive(false);
            menu.LMB.gameObject.SetActive(false);
            menu.GHoldInRightHand.SetActive(false);
            return;
        }
        // The E hint wins. F is hidden whenever the E hint or a use or turn action is available.
        menu.GE.SetActive(player.canDrive || player.canGetOut || player.canRotate || player.BcanTurn || player.BcanUse);
        menu.GF.SetActive(player.canPush || player.BcanPickup || player.BCanAttach || player.canusetube);
        if (menu.GE.activeSelf || player.BcanUse || player.BcanTurn) {
            menu.GF.SetActive(false);
        }
        menu.GMMB.SetActive(player.BcanTune);
        menu.LMB.gameObject.SetActive(player.BLMB);
        // The mouse variant of the hints applies when nothing is held in hand or the held item has
        // no weapon.
        bool usesTMode = player.Mouse && (!player.inHandP || (player.inHandP && player.inHandP.weapon == null));
        menu.LMB.text = (usesTMode ? "[LMB]+Mouse: " : "[LMB]: ") + player.LMB;
        menu.LMB2.text = menu.LMB.text;
        if (player.canDrive) {
            menu.E1.text = "[E]: Drive";
            menu.E2.text = menu.E1.text;
        } else if (player.canGetOut) {
            menu.E1.text = "[E]: Get Out/Stand";
            menu.E2.text = menu.E1.text;
        } else {
            menu.E1.text = (usesTMode ? "[E]+Mouse: " : "[E]: ") + player.E;
            menu.F1.text = "[F]: " + player.F;
            menu.MMB1.text = "[Scroll Up/Down]: " + player.MMB;
            menu.E2.text = menu.E1.text;
            menu.F2.text = menu.F1.text;
            menu.MMB2.text = menu.MMB1.text;
        }
        if (player.canReload) {
            menu.R1.text = "[R]: Reload";
            menu.R2.text = menu.R1.text;
        } else if (player.canR) {
            menu.R1.text = (player.Mouse ? "[R]+Mouse: " : "[R]: ") + player.R;
            menu.R2.text = menu.R1.text;
        }
        if (player.canusetube) {
            menu.F1.text = "[F]: Stick in";
            menu.F2.text = menu.F1.text;
        }
        menu.GHoldInRightHand.SetActive(player.CanRightHandHold);
    }
    /// <summary>
    /// Only on foot: clears ducking and sets the last used car as the player's car.
    /// </summary>
    public void PressedTeleport() {
        if (!player.Bsitting && player.lastCar != null) {
            player.Bduck = false;
            player.Car = player.lastCar;
        }
    }
    public void ChKmh(bool pB) {
        Showkmh = pB;
        foreach (carscript c in Cars) {
            c.KmhObj.SetActive(pB);
        }
    }
    public void ChDebug(bool pB) {
        foreach (carscript c in Cars) {
            c.DebugObj.SetActive(pB);
        }
    }
    /// <summary>
    /// Changing fly mode also resets the player's rigidbody mass to the player's stored mass.
    /// </summary>
    public void ChFly(bool pB) {
        fly = pB;
        if (player.RB != null) {
            player.RB.mass = player.mass;
        }
    }
    /// <summary>
    /// Disabling lamps also turns them off now. Enabling only allows them, and TurnLamps(true) is
    /// still needed to light them.
    /// </summary>
    public void ChLights(bool pB) {
        kozlampakOn = pB;
        if (!kozlampakOn) {
            TurnLamps(pB);
        }
    }
    public void ChHorror(bool pB) {
        if (pB) {
            // Starts the horror sound at a random sample so it does not always begin at the start
            // of the clip.
            player.Shorror.timeSamples = UnityEngine.Random.Range(0, player.Shorror.clip.samples);
            player.Shorror.Play();
        } else {
            player.Shorror.Stop();
        }
    }
    /// <summary>
    /// Clears every load flag, including the one from the menu data, so reloading the scene starts
    /// a new game instead of loading the save.
    /// </summary>
    public void PressedRestart() {
		load = false;
        loadedRoads = false;
        loaded = false;
        if (DFMS != null) {
            DFMS.load = false;
        }

		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
    public void PressedExit() {
        Application.Quit();
    }
    /// <summary>
    /// Spawns g 0.75 above the look point with identity rotation. randomStart is set right after
    /// instantiation.
    /// </summary>
    public void Spawndisz(GameObject g) {
                GameObject o = Instantiate(g, player.lookPoint + Vector3.up * .75f, Quaternion.identity);
                if (o.GetComponent<partconditionscript>() != null) {
                    o.GetComponent<partconditionscript>().randomStart = true;
                }
        PostSpawn(o);
    }

    public void Spawn(GameObject g) {
        {
            GameObject o = Instantiate(g, player.lookPoint + Vector3.up * .75f, player.transform.rotation);
            PostSpawn(o);
        }
    }

	/// <summary>
	/// Spawns g turned 90 degrees from the player's facing, then randomizes its condition. It uses
	/// the full random range, or the 0–4 range with overrides of 1 and 2.
	/// </summary>
	public void Spawn(GameObject g, bool fullrandom) {{
            GameObject o = Instantiate(g, player.lookPoint + Vector3.up * .75f, player.transform.rotation * Quaternion.Euler(0f, 90f, 0f));
            // Some prefabs are a wrapper whose childunparent points at the real object. The
            // settings below apply to that object.
            if ((o.GetComponent<childunparent>() != null) && (o.GetComponent<childunparent>().g!=null)) {
                o = o.GetComponent<childunparent>().g;
            }
            if (o.GetComponent<partconditionscript>() != null) {
                partconditionscript pcs = o.GetComponent<partconditionscript>();
                if (fullrandom) {
                    pcs.StartFullRandom(0, 4);
                } else {
                    pcs.randomMin = 0;
                    pcs.randomMax = 4;
                    pcs.enableOverrideMin = true;
                    pcs.overRideMin = 1;
                    pcs.enableOverrideMax = true;
                    pcs.overRideMax = 2;
                    pcs.StartRandom3();
                }
            }
            PostSpawn(o);
        }
	}
    /// <summary>
    /// Spawns g and paints it color c. The car paint goes to the root or to the childunparent
    /// target, and the part paint uses style s. The numbered prints trace which branch ran.
    /// </summary>
    public void Spawn(GameObject g, Color c, int s) {
        print("s: " + s);

        GameObject o = Instantiate(g, player.lookPoint + Vector3.up * .75f, Quaternion.identity);
        if (o.GetComponent<carscript>() != null) {
            print("1");
            o.GetComponent<carscript>().Paint(c);
        }
        else if (o.GetComponent<childunparent>() != null) {
            print("2");
            if (o.GetComponent<childunparent>().g != null) {
                print("3");
                if (o.GetComponent<childunparent>().g.GetComponent<carscript>() != null) {
                    print("4");
                    o.GetComponent<childunparent>().g.GetComponent<carscript>().Paint(c);
                }
            }
        }
        if (o.GetComponent<partconditionscript>() != null) {
            print("5");
            o.GetComponent<partconditionscript>().StartPaint(s, c);
        }
        else if (o.GetComponent<childunparent>().g.GetComponent<partconditionscript>() != null) {
            o.GetComponent<childunparent>().g.GetComponent<partconditionscript>().StartPaint(s, c);
        }
        PostSpawn(o);
    }

	/// <summary>
	/// Runs after every spawn here. The right-hand-drive conversion is attempted with its errors
	/// only logged. The save item is then reset and started again, so the copy registers as a new
	/// item.
	/// </summary>
	public void PostSpawn(GameObject g) {
        try {
            makeRHD(g);
        } catch {
            Debug.Log("error rhd");
        }
        // If the root has no tosaveitemscript, the childunparent target's is used. It is needed on
        // one of the two.
        if (g.GetComponent<tosaveitemscript>() != null) {
            g.GetComponent<tosaveitemscript>().item = null;
            g.GetComponent<tosaveitemscript>().Fstart();
        } else if (g.GetComponent<childunparent>().g != null) {
            g.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>().item = null;
            g.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>().Fstart();
        }
	}

    /// <summary>
    /// Adds 0.1 to the last car's tank amount without clamping to maxC, then lets the tank update.
    /// </summary>
    public void TankInc() {
        if (player.lastCar != null) {
            player.lastCar.Tank.F.C += .1f;
            player.lastCar.Tank.Upd();
        }
    }
    public void TankDec() {
        if (player.lastCar != null) {
            player.lastCar.Tank.F.C -= .1f;
            player.lastCar.Tank.Upd();
        }
    }
    public void TempInc() {
        if (player.lastCar != null && player.lastCar.Engine != null) {
            player.lastCar.Engine.temp += 10f;
        }
    }
    public void TempDec() {
        if (player.lastCar != null && player.lastCar.Engine != null) {
            player.lastCar.Engine.temp -= 10f;
        }
    }

    /// <summary>
    /// Switches the street lamps. Repeats of the current state are skipped, and switching on is
    /// refused while lamps are not allowed. Switching off always goes through.
    /// </summary>
    public void TurnLamps(bool a) {
        if (a == kozlampakSwitchedOn || (!kozlampakOn && a)) {
            return;
        }
        kozlampakSwitchedOn = a;
        foreach (GameObject c in lights) {
            c.SetActive(a);
        }
    }

    public void ChTankText(bool pB) {
        tankTextsOn = pB;
        foreach (GameObject c in tankTexts) {
            c.SetActive(tankTextsOn && showcrosshair2);
        }
    }
    public void ChNapszak(bool pB) {
        napszak.enabled = pB;
    }

    /// <summary>
    /// Deletes and removes the front entry count times. count is taken first because the list
    /// shrinks during the loop.
    /// </summary>
    public void RemoveAll() {
        int count = cheatedStuffs.Count;
        for (int j = 0; j < count; j++) {
            cheatedStuffs[0].Delete();
            cheatedStuffs.RemoveAt(0);
        }
    }

    /// <summary>
    /// Applies the current settings to quality, cameras, mirrors, post-processing, help texts and
    /// terrain.
    /// </summary>
    public void SettingsRefreshed()
    {
        QualitySettings.vSyncCount = Settings.BVsync ? 1 : 0;
        menu.TCrossHair.localScale = new Vector3(Settings.FCrosshairScale, Settings.FCrosshairScale, 1);
        QualitySettings.shadows = Settings.BEnableShadows ? ShadowQuality.All : ShadowQuality.Disable;
        QualitySettings.realtimeReflectionProbes = Settings.BRealTime;
        foreach (reflectionsscript r in reflections) {
            r.Upd(Settings.BReflection);
        }
        // Re-centres once with factor 1, so objects near the player end up at the origin. This
        // happens only if the player is beyond the new threshold.
        VisszaRakas(1f);
        // Far cameras draw 20 times the draw distance, mirror cameras use the mirror setting, and
        // the rest use the plain draw distance.
        foreach (camscript cams in Cams) {
            if (cams.farCamera) {
                cams.cam.farClipPlane = Settings.FDrawDistance*20;
            } else if (!cams.mirror) {
                cams.cam.farClipPlane = Settings.FDrawDistance;
            } else {
                cams.cam.farClipPlane = Settings.FMirrorDrawDistance;
            }
            foreach (postprocessingscript pp in cams.postprocessing) {
                pp.FStart();
            }
            if (cams.depth != null) {
                cams.depth.FStart();
            }
        }
        if (GetComponent<PostProcessVolume>() != null) {
            GetComponent<PostProcessVolume>().enabled = Settings.BPostProcessing;
        }
        foreach (mirror m in Mirrors) {
            m.Turn(Settings.BMirrors);
        }
        // The help text matches the drive mode. Auto shift uses its own text only when auto clutch
        // is also on.
        if (Settings.BAutoClutch) {
            if (Settings.BAutoShift) {
                selectedCarHelp = carHelpAutoShift;
            } else {
                selectedCarHelp = carHelpAutoClutch;
            }
        } else {
            selectedCarHelp = carHelp;
        }
        foreach(helptextscript h in helpTexts) {
            h.Text = selectedCarHelp;
        }
        nG.RefReshDist(Settings.FDrawDistance, Settings.ITerrainResolution, Settings.FTerrainSize);
    }

    /// <summary>
    /// Floating-origin shift. When the player is farther from the origin than a threshold, every
    /// registered root object moves by f times the vector back to the origin.
    /// </summary>
    public void VisszaRakas(float f) {
        // Threshold grows with draw distance: 200 gives 150 and 1000 gives 500, clamped. Example:
        // 600 gives 325.
        visszarakotav = Mathf.Lerp(150, 500, Mathf.InverseLerp(200, 1000, Settings.FDrawDistance));
        // The shift is skipped entirely when nemvissza is set.
        if ((Vector3.Distance(player.transform.position,Vector3.zero) > visszarakotav) && !nemvissza) {
            Vector3 vec = flat ? Vector3.ProjectOnPlane((Vector3.zero - player.transform.position)*f, Vector3.up) : (Vector3.zero - player.transform.position) * f;
            foreach (Transform t in visszarakni) {
                // Only root objects move. Children follow their parent, so moving them too would
                // apply the shift twice.
                if (t.parent == null) {
                    t.position += vec;
                }
            }
            // These lists get only the vertical part of the shift. With flat set, that part is
            // zero and they stay put.
            foreach (Transform t in visszaraknicsakY) {
                if (t.parent == null) {
                    t.position += Vector3.Project(vec, Vector3.up);
                }
            }
            foreach (Transform t in visszarakniRB) {
                if (t.parent == null) {
                    if (t.GetComponent<Rigidbody>() != null) {
                        t.GetComponent<Rigidbody>().position += vec;
                    } else {
                        t.position += vec;
                    }
                }
            }
            foreach (Transform t in visszarakniRBcsakY) {
                if (t.parent == null) {
                    if (t.GetComponent<Rigidbody>() != null) {
                        t.GetComponent<Rigidbody>().position += Vector3.Project(vec, Vector3.up);
                    } else {
                        t.position += Vector3.Project(vec, Vector3.up);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts a freshly spawned car with item id 15 into a right-hand-drive variant on a random
    /// chance. It mirrors the steering wheel, pedals, gauge, door sliders and body, swaps the
    /// driver seat, adds a seventh gear and an extra lamp, then changes the id. Failures here are
    /// caught by PostSpawn.
    /// </summary>
    public static void makeRHD(GameObject car) {
        if (car.GetComponent<tosaveitemscript>() != null && car.GetComponent<tosaveitemscript>().id == 15) {
            // The int Range returns 0, 1 or 2, so the conversion happens one time in three.
            if (UnityEngine.Random.Range(0, 3) == 2) { //random
                // Mirroring is done by negating local x. Small constant offsets recenter parts
                // that are not symmetric.
                car.GetComponent<carscript>().TsteerWheel.parent.localPosition = new Vector3(car.GetComponent<carscript>().TsteerWheel.parent.localPosition.x * -1, car.GetComponent<carscript>().TsteerWheel.parent.localPosition.y, car.GetComponent<carscript>().TsteerWheel.parent.localPosition.z);
                car.GetComponent<carscript>().PedalClutch.parent.localPosition = new Vector3(car.GetComponent<carscript>().PedalGas.parent.localPosition.x * -1, car.GetComponent<carscript>().PedalClutch.parent.localPosition.y, car.GetComponent<carscript>().PedalClutch.parent.localPosition.z);
                car.GetComponent<carscript>().PedalGas.parent.localPosition = new Vector3(0.5f, car.GetComponent<carscript>().PedalGas.parent.localPosition.y + 0.05f, car.GetComponent<carscript>().PedalGas.parent.localPosition.z);
                car.GetComponent<carscript>().PedalBrake.parent.localPosition = new Vector3(car.GetComponent<carscript>().PedalBrake.parent.localPosition.x * -1, car.GetComponent<carscript>().PedalBrake.parent.localPosition.y, car.GetComponent<carscript>().PedalBrake.parent.localPosition.z);
                car.GetComponent<carscript>().kmhmeter.T.transform.localPosition = new Vector3(car.GetComponent<carscript>().kmhmeter.T.transform.localPosition.x * -1 + 0.0165f, car.GetComponent<carscript>().kmhmeter.T.transform.localPosition.y, car.GetComponent<carscript>().kmhmeter.T.transform.localPosition.z);
                car.GetComponent<carscript>().blood1.transform.localPosition = new Vector3(car.GetComponent<carscript>().blood1.transform.localPosition.x * -1, car.GetComponent<carscript>().blood1.transform.localPosition.y, car.GetComponent<carscript>().blood1.transform.localPosition.z);
                foreach (usablescript u in car.GetComponentsInChildren<usablescript>()) {
                    if (u.slideAble) {
                        u.TendPos.transform.localPosition = new Vector3((u.TendPos.transform.localPosition.x * -1) + 0.0163f,    u.TendPos.transform.localPosition.y, u.TendPos.transform.localPosition.z);
                        u.TstartPos.transform.localPosition = new Vector3((u.TstartPos.transform.localPosition.x * -1) + 0.0163f,    u.TstartPos.transform.localPosition.y, u.TstartPos.transform.localPosition.z);
                        u.TDoor.transform.localPosition = new Vector3((u.TDoor.transform.localPosition.x * -1) + 0.0163f,    u.TDoor.transform.localPosition.y, u.TDoor.transform.localPosition.z);
                    }
                }
                foreach (partslotscript p in car.GetComponentsInChildren<partslotscript>()) {
                    if (p.transform.parent.gameObject.name.ToLower().Contains("kesztyutartorot")) {
                        p.transform.parent.localPosition = new Vector3(-0.38f, p.transform.parent.localPosition.y, p.transform.parent.localPosition.z);
                    }
                }
                for (int i = 0; i < car.transform.childCount; i++) {
                    // The body is mirrored with a negative x scale. Objects with "handle" in the
                    // name are moved to a fixed x.
                    if (car.transform.GetChild(i).gameObject.name == "Kaszni") {
                        car.transform.GetChild(i).localScale = new Vector3(car.transform.GetChild(i).localScale.x * -1, car.transform.GetChild(i).localScale.y, car.transform.GetChild(i).localScale.z);
                        car.transform.GetChild(i).localPosition = new Vector3(car.transform.GetChild(i).localPosition.x + 0.0165f, car.transform.GetChild(i).localPosition.y, car.transform.GetChild(i).localPosition.z);
                    }
                    if (car.transform.GetChild(i).gameObject.name.ToLower().Contains("handle")) {
                        car.transform.GetChild(i).localPosition = new Vector3(0.42f, car.transform.GetChild(i).localPosition.y, car.transform.GetChild(i).localPosition.z);
                    }
                }
                // A seat marked for both sides loses its first flag. A seat with only the second
                // flag gains the first and becomes the car's driver seat.
                foreach (seatscript s in car.GetComponentsInChildren<seatscript>()) {
                    if (s.driverSeat0 && s.driverSeat1) {
                        s.driverSeat0 = false;
                    } else if (s.driverSeat1) {
                        s.driverSeat0 = true;
                        car.GetComponent<carscript>().driverSeat = s;
                    }
                }
                // Adds a mirrored copy of the engine-move object as its own child.
                Instantiate(car.GetComponent<carscript>().EngineMove, car.GetComponent<carscript>().EngineMove, false).transform.localScale = new Vector3(-1, 1, 1);
                // Copies the gears into a 7-slot array and fills slot 6 with a 0.88 ratio that is
                // not free-running. gears must have at most 7 entries or CopyTo throws.
                carscript.gearc[] gac = new carscript.gearc[7];
                car.GetComponent<carscript>().gears.CopyTo(gac, 0);
                gac[6] = new carscript.gearc();
                gac[6].freeRun = false;
                gac[6].ratio = 0.88f;
                car.GetComponent<carscript>().gears = gac;
                // Clones transmission position 2 as a new entry and mirrors its position and yaw
                // for the new gear slot.
                car.GetComponent<carscript>().TransmissionPos.Add(Instantiate(car.GetComponent<carscript>().TransmissionPos[2], car.transform, false));
                car.GetComponent<carscript>().TransmissionPos[6].localPosition = new Vector3(car.GetComponent<carscript>().TransmissionPos[2].localPosition.x * -1 + 0.07f, car.GetComponent<carscript>().TransmissionPos[2].localPosition.y, car.GetComponent<carscript>().TransmissionPos[2].localPosition.z);
                car.GetComponent<carscript>().TransmissionPos[6].localEulerAngles = new Vector3(car.GetComponent<carscript>().TransmissionPos[2].localEulerAngles.x, car.GetComponent<carscript>().TransmissionPos[2].localEulerAngles.y * -1, car.GetComponent<carscript>().TransmissionPos[2].localEulerAngles.z * -1);

                //Lampak
                GameObject g = Instantiate(itemdatabase.d.gcar02.GetComponent<carscript>().headlights[0].transform.parent.gameObject, Vector3.zero, new Quaternion(0.3f, -0.2f, 0f, 0.9f), car.GetComponent<carscript>().headlights[0].transform.parent.parent);
                g.transform.localPosition = new Vector3(0.1f, 0.425f, 0.925f);
                g.transform.localRotation = new Quaternion(0.3f, -0.2f, 0f, 0.9f);
                g.GetComponentInChildren<partslotscript>().DT.localPosition = Vector3.zero;


                // The new id keeps the car from being converted again, since the check needs id
                // 15.
                car.GetComponent<tosaveitemscript>().id = 126; //RHDowned
            }
        }
    }

    /// <summary>
    /// Last texture loaded by the one-argument getTexture. It keeps its old value when a request
    /// fails.
    /// </summary>
    public static Texture loadTexture;

    public static bool hardcore = false;

    public static bool trainerVisible;

    /// <summary>
    /// Odds for a random AI spawn: about 1 in AIchance per frame. A value of 1 or less never
    /// matches, since the draw can never be 1.
    /// </summary>
    public static int AIchance;
    /// <summary>
    /// Spawns a random car on a loaded road segment, either on F11 or by chance while the player
    /// drives above 40 or stands near a road. Cars made here are removed from saving and use
    /// roadscript.
    /// </summary>
    public void spawnAI() {
        bool nearRoad = false;
        // Nearness to a road is only checked on foot while some key is held, to avoid the scan
        // otherwise.
        if (player.Car == null && (Input.anyKey)) {
            for (int i = 0; i < M.nG.roads.Count; i++) {
                if (M.nG.roads[i].g != null && Vector3.Distance(player.transform.position, M.nG.roads[i].g.transform.position) < 30f) {
                    nearRoad = true;
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.F11) || (UnityEngine.Random.Range(0, AIchance) == 1 && ((player.Car != null && player.Car.speed > 40) || nearRoad))) {
            int min = -1;
            int max = nG.roads.Count;
            // Finds the first run of consecutive roads that have a GameObject. min is its first
            // index and max the first missing one after it, or the end of the list.
            for (int i = 0; i < nG.roads.Count; i++) { //Find where to spawn from
                if (min == -1) {
                    if (nG.roads[i].g != null) {
                        min = i;
                    }
                } else {
                    if (nG.roads[i].g == null) {
                        max = i;
                        i += nG.roads.Count;
                        break;
                    }
                }
            }
            // No loaded road, nowhere to spawn.
            if (min == -1) {
                return;
            }
            // The int Range excludes max, so choice is a loaded road. choice + 1 is used for the
            // facing below, and any failure there is handled by the catch.
            int choice = UnityEngine.Random.Range(min, max);
            // The spawn is refused when any car is within 15 units of the chosen road point.
            bool can = true;
            foreach (carscript cs in Cars) {
                if (Vector3.Distance(nG.roads[choice].g.transform.position, cs.transform.position) < 15f) {
                    can = false;
                }
            }
            // The spawn is also refused when the point is on screen, in front of the camera and
            // within 150 units, so cars do not pop in where the player can see.
            Vector3 viewportPos = player.Cam.WorldToViewportPoint(nG.roads[choice].g.transform.position);
            if (viewportPos.x > 0 && viewportPos.x < 1 && viewportPos.y > 0 && viewportPos.y < 1 && viewportPos.z >= 0 && Vector3.Distance(player.transform.position, nG.roads[choice].g.transform.position) < 150f) {
                can = false;
            }

            // Picks 1 to 4, since the int Range excludes 5. Each value maps to one vehicle prefab.
            int what = UnityEngine.Random.Range(1, 5);
            GameObject sp = null;
            if (what == 1) {
                sp = itemdatabase.d.gcar01full;
            } else if (what == 2) {
                sp = itemdatabase.d.gcar02full;
            } else if (what == 3) {
                sp = itemdatabase.d.gcar03full;
            } else if (what == 4) {
                sp = itemdatabase.d.items[133];
            }
            if (can && sp != null) {
                // Dropped 3 units above the road point.
                sp = Instantiate(sp, nG.roads[choice].g.transform.position + Vector3.up * 3, Quaternion.identity);
                // Every part is marked for removal from memory, so nothing from this spawn ends up
                // in a save.
                try {
                    foreach (tosaveitemscript tsi in sp.GetComponentsInChildren<tosaveitemscript>()) {
                        tsi.removeFromMemory = true;
                    }
                } catch {
                    Debug.Log("Part save prevention failed");
                }
                // Any failure while setting up the car lands in the catch.
                try {
                    if (sp.GetComponent<childunparent>() != null) {
                        sp = sp.GetComponent<childunparent>().g;
                    }
                    // Faces the next road segment.
                    sp.transform.LookAt(nG.roads[choice + 1].g.transform);
                    sp.GetComponent<partconditionscript>().StartFullRandom(0, 4);
                    sp.GetComponent<tosaveitemscript>().removeFromMemory = true;
                    sp.GetComponent<tosaveitemscript>().enabled = false;
                    PostSpawn(sp);
                    sp.AddComponent<roadscript>();
                    sp.GetComponent<tankscript>().F.C = UnityEngine.Random.Range(0f, sp.GetComponent<tankscript>().F.maxC);
                } catch {
                    // On a failed setup the car and each part and child are moved 1000 units down,
                    // then destroyed after 5 seconds.
                    Debug.Log("Bad car spawn. Cleaning up...");
                    sp.transform.Translate(0, -1000, 0);
                    try {
                        sp.transform.Translate(0, -1000, 0);
                        tosaveitemscript[] parts = sp.GetComponentsInChildren<tosaveitemscript>();
                        for (int i = 0; i < parts.Length; i++) {
                            parts[i].transform.Translate(0, -1000, 0);
                            Destroy(parts[i].gameObject, 5f);
                        }
                        foreach (Transform child in sp.transform) {
                            child.Translate(0, -1000, 0);
                            Destroy(child.gameObject, 5f);
                        }
                    } catch {
                        Debug.Log("dang we really messed up here");
                    }
                    Destroy(sp, 5);
                    Debug.Log("Successfully cleaned up bad car spawn.");
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that must be started with StartCoroutine. On success the texture goes into
    /// loadTexture; on a network or HTTP error it only logs the error.
    /// </summary>
    public static System.Collections.IEnumerator getTexture(string path) {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(path)) {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError) {
                Debug.Log(uwr.error);
            } else {
                loadTexture = DownloadHandlerTexture.GetContent(uwr);
            }
        }
    }

    /// <summary>
    /// Same request, but on success the texture is put on toSet's material. Renderer.material gives
    /// that renderer its own material instance.
    /// </summary>
    public static System.Collections.IEnumerator getTexture(string path, Renderer toSet) {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(path)) {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError) {
                Debug.Log(uwr.error);
            } else {
                toSet.material.mainTexture = DownloadHandlerTexture.GetContent(uwr);
            }
        }
    }
}
