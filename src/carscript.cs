/*
 * Simulates one drivable vehicle each frame: Update takes input from the player through
 * mainscript, or from AI when a roadscript is attached, then handles indicators, coolant boiling,
 * gauges, lights, ignition and horn. Near the end, Stuff measures speed and fills the dashboard
 * texts, ControlStuff turns the raw inputs into the applied steer, pedals, handbrake and gear, the
 * engine receives its inputs, and Throttle pushes torque and brake values into the WheelColliders.
 * Fields starting with i hold raw input, throttle, clutch, brake, handbrake and gear hold applied
 * values, and gear is stored offset by one against the gears table. Paused removes the Rigidbody
 * and disables the component, and UnPaused rebuilds the Rigidbody from the stored values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls a full vehicle: drive physics, engine, transmission, lights, sounds, AI, etc.
/// </summary>
public class carscript : MonoBehaviour {
    /// <summary>
    /// One entry of the gear table. SetWheel multiplies engine output by ratio, and freeRun is
    /// handed to the engine as iFreeRun for the current gear.
    /// </summary>
    [System.Serializable]
    public class gearc {
        public float ratio;
        public bool freeRun;
    }

    /// <summary>
    /// When true, GetPlayerInput runs the automatic gearbox and ControlStuff shifts without needing
    /// the clutch, whatever the settings say. Shift sounds are skipped. The item 127 dashboard
    /// branch and the bus behaviour in AI also depend on it.
    /// </summary>
    public bool forceAutoTransmission;

    /// <summary>Disables death when true.</summary>
    public bool nodeath;
    /// <summary>
    /// Holds the Time.time of the last automatic shift, which is compared against
    /// m.autoShiftMinTime. The bus stop logic in AI reuses the same field as a countdown in
    /// seconds.
    /// </summary>
    private float autoLastShifted;

    /// <summary>
    /// When Tank.F.C falls below lowFuelValue, ledFuel is set. When the engine's T tank falls below
    /// lowOilValue, ledOil is set.
    /// </summary>
    public float lowFuelValue;
    public float lowOilValue;
    /// <summary>Dashboard LED states: oil, fuel, battery, headlights etc.</summary>
    public bool ledOil;
    public bool ledFuel;
    public bool ledBattery;
    public bool ledHeadlight;
    public bool ledHeadlight2;
    /// <summary>RPM thresholds for some LED logic.</summary>
    public float ledOilTestRpm;
    /// <summary>
    /// ledBattery is true while Engine.rpm is below this value. The fuel, oil and battery LEDs
    /// light only while ignition is on.
    /// </summary>
    public float ledBatteryTestRpm;
    /// <summary>
    /// Only read when UnPaused rebuilds the Rigidbody.
    /// </summary>
    public float drag;

    /// <summary>Ignition input of the previous frame.</summary>
    private bool lastignition;
    /// <summary>
    /// A short press of the ignition input toggles this field. Holding the input for startingTime
    /// sets it and also sets starting, which is passed to the engine as iStart.
    /// </summary>
    public bool ignition;
    public bool starting;
    /// <summary>
    /// startingValue counts the seconds the ignition input has been held and is compared against
    /// startingTime. It resets to zero on release.
    /// </summary>
    public float startingTime;
    public float startingValue;
    /// <summary>
    /// Multiplies gear ratio and engine torque in SetWheel. It is also used to convert wheel rpm to
    /// engine rpm in the automatic shift logic.
    /// </summary>
    public float differentialRatio;
    public int carID;
    /// <summary>
    /// Only entries whose vname is "consumption" are updated, in Update.
    /// </summary>
    public List<ledkijelzoscript> leds;
    /// <summary>
    /// Compared with speed in km/h in GetPlayerInput. While applied throttle is above zero below
    /// this speed, the ignition input is forced on.
    /// </summary>
    public float autoShiftStopSpeed;
    public float autoShiftMaxRpm;
    public float autoShiftMinRpm;
    public Transform EngineMove;
    public partslotscript EngineSlot;
    /// <summary>
    /// Taken lazily from EngineSlot.part while null, and cleared once the slot is empty. Most of
    /// Update treats a null Engine as no engine fitted.
    /// </summary>
    public enginescript Engine;
    public audioBasedOnInteriorsensscript groupScript;
    /// <summary>
    /// Each frame the lever is snapped to TransmissionPos[gear + 1], so the list needs one entry
    /// per gear from reverse upwards.
    /// </summary>
    public Transform Transmission;
    public List<Transform> TransmissionPos;

    /// <summary>Coolant tank / part references for overheating and boiling.</summary>
    public partslotscript coolantSlot;
    /// <summary>
    /// Resolved from coolantSlot each frame. It is cleared when the slot holds no
    /// coolantTankscript.
    /// </summary>
    public coolantTankscript coolant;
    public AudioSource CoolantBoil;
    public float coolantBoilMaxSound;
    public ParticleSystem CoolantSteam;
    public ParticleSystem.MainModule CoolantSteamMain;
    public ParticleSystem.EmissionModule CoolantSteamEmission;
    /// <summary>
    /// Steam emission rate reached when engine temperature hits m.maxCarTemp.
    /// </summary>
    public float CoolantSteamMaxRate;

    /// <summary>Horn behaviour.</summary>
    public float HornPitchMin;
    public float HornPitchMax;
    /// <summary>
    /// Set by HornHit. While hornHit is true, Update drives ihorn from 1 down to 0 over hornTime
    /// seconds after hornHitTime.
    /// </summary>
    public bool hornHit;
    public float hornTime;
    public float hornHitTime;

    /// <summary>Input-related runtime states (from player or AI).</summary>
    public bool driving;
    /// <summary>
    /// driving gates pedal input and gear changes. driving2 gates steering, handbrake, lights,
    /// ignition and horn. AI sets both to true.
    /// </summary>
    public bool driving2;
    /// <summary>
    /// Every i-field is overwritten each frame, either by GetPlayerInput or by AI. The fields
    /// ending in Down are one-frame presses.
    /// </summary>
    public bool iLightsBDown;
    public float ihorn;
    public float isteer;
    public float ithrottle;
    public float iclutch;
    public float ibrake;
    public bool ihandbrakeBDown;
    public float ihandbrake;
    public bool igrDown;
    public bool ignDown;
    public bool ig1Down;
    public bool ig2Down;
    public bool ig3Down;
    public bool ig4Down;
    public bool ig5Down;
    public bool ig6Down;
    public bool iupshiftDown;
    public bool idownshiftDown;
    public bool iignitionDown;
    public bool iignition;

    /// <summary>Collision-related sounds/objects.</summary>
    public AudioClip collideSound;
    /// <summary>
    /// Scales the relative collision speed into the 0..1 value that picks the impact sound bucket
    /// in OnCollisionEnter.
    /// </summary>
    public float collisionSoundM;
    public AudioSource SBrake;
    /// <summary>
    /// Brake squeal volume is brake × speed × brakeSoundM. At 0.5 brake, 40 km/h and a factor of
    /// 0.01, this gives 0.2.
    /// </summary>
    public float brakeSoundM;

    public GameObject colIndex;
    /// <summary>
    /// Each slot's headlight part receives lampak every frame. AI casts obstacle rays from the
    /// midpoint of entries 0 and 1, and the bus door check uses entry 1, so the list needs at least
    /// two slots.
    /// </summary>
    public List<partslotscript> headlights;
    public float maxPower;
    public AudioClip SBlood01;
    public GameObject blood1;
    public GameObject blood2;
    /// <summary>
    /// Holds the Rigidbody velocity of the previous frame. Update compares its magnitude with the
    /// current one to detect sudden deceleration.
    /// </summary>
    public Vector3 LV;

    /// <summary>Groups of wheels handling different behaviour.</summary>
    public List<WheelCollider> WHDriven;
    /// <summary>
    /// SetWheel clears and rebuilds brake torque for every group. A wheel that appears in more than
    /// one list receives the brake term once per list.
    /// </summary>
    public List<WheelCollider> WHSteer;
    public List<WheelCollider> WHInvSteer;
    public List<WheelCollider> WHBrakeOnly;
    public List<WheelCollider> WHHandBrake;

    /// <summary>Core rigidbody for physics.</summary>
    public Rigidbody RB;

    /// <summary>
    /// Filled by Stuff while the km/h display is shown. The per-pedal debug texts are written only
    /// when TFLT is assigned.
    /// </summary>
    public Text Ttemp;
    public Text Tkmh;
    public Text TFLT;
    public Text TFRT;
    public Text TRLT;
    public Text TRRT;
    public Text TFLBT;
    public Text TFRBT;
    public Text TRLBT;
    public Text TRRBT;
    public Text TFLrpm;
    public Text TFRrpm;
    public Text TRLrpm;
    public Text TRRrpm;
    public Text TWrpm;
    public Text Tsteer;
    public Text Tthrottle;
    public Text Tbrake;
    public Text Tclutch;
    public Text Thandbrake;
    public Text Tgear;
    public Text TmotorRpm;
    public Text TTank;
    public Text TDistance;

    /// <summary>References to player or driver-related stuff.</summary>
    public fpscontroller player;
    /// <summary>
    /// Start sets this for AI cars to the child seat flagged driverSeat0. Lights and ignition input
    /// are processed only while a seat is assigned.
    /// </summary>
    public seatscript driverSeat;

    /// <summary>Core audio for engine / misc.</summary>
    public AudioSource SSounds;
    public AudioSource SHornSound;
    public AudioSource SValtoSound;
    public AudioSource SReverseSound;
    public AudioClip[] valtoSounds;
    public AudioClip handbrakeSound;
    public AudioClip rosszvaltoSound;
    public AudioClip startSound;
    public AudioClip stopSound;
    public AudioClip turnedRadioSOund;

    /// <summary>Wheel transforms for animating wheel visuals.</summary>
    public Transform TFL;
    public Transform TFR;
    public Transform TRL;
    public Transform TRR;
    public Transform TsteerWheel;
    public ParticleSystem psSmoke;
    /// <summary>
    /// Start points the smoke at CustomSpace as its custom simulation space.
    /// </summary>
    public ParticleSystem.MainModule psSmokeMain;

    /// <summary>Lights.</summary>
    public GameObject cockpitLight;
    public GameObject fekLight1;
    public GameObject fekLight2;
    public GameObject reverseLight1;
    public GameObject reverseLight2;
    /// <summary>
    /// Its localPosition is copied to RB.centerOfMass every frame, so the transform must be a
    /// direct child of the car to give car-local coordinates.
    /// </summary>
    public Transform centerOfMass;

    /// <summary>Ground and spring sound multipliers for the wheels.</summary>
    public float groundSoundM;
    public float springSoundM;
    public float springPitchM;
    /// <summary>0 = off, 1 = headlights, 2 = high-beams.</summary>
    public int lampak;
    /// <summary>
    /// The steering wheel's z rotation in degrees is steer × FsteerM.
    /// </summary>
    public float FsteerM;
    /// <summary>
    /// Brake torque per wheel at full brake. It is added on top of engine braking for driven
    /// wheels.
    /// </summary>
    public float brakePower;
    /// <summary>Current input values for steering & driver intention.</summary>
    public float steer;
    /// <summary>
    /// ControlStuff computes steer as isteer × steerAngle, so steerAngle is the full-lock wheel
    /// angle.
    /// </summary>
    public float steerAngle;
    public float steerLerp;
    /// <summary>
    /// Measured in km/h. It is the magnitude of the velocity projected on the car's forward axis,
    /// so it is never negative, even when reversing.
    /// </summary>
    public float speed;
    /// <summary>
    /// Extra brake torque on handbrake wheels at handbrake 1.
    /// </summary>
    public float maxHandBrake;

    /// <summary>
    /// These are the applied values after ControlStuff. They are zeroed whenever driving is false.
    /// </summary>
    public float throttle;
    public float brake;
    public float clutch;
    public float handbrake;
    /// <summary>
    /// Ranges from -1 (reverse) through 0 (neutral) upwards. gears[gear + 1] is its table entry.
    /// </summary>
    public int gear;
    /// <summary>
    /// Copied from gears[gear + 1].ratio after ControlStuff. SetWheel therefore uses the ratio of
    /// the gear chosen this frame, while Engine.iGear gets the previous frame's value.
    /// </summary>
    public float selectedgr;

    /// <summary>Gear ratios table (from reverse→5th gear etc.).</summary>
    public gearc[] gears;
    /// <summary>
    /// Scales the force Push applies.
    /// </summary>
    public float pushForce;
    /// <summary>
    /// Mean rpm of the driven wheels, computed in Stuff.
    /// </summary>
    public float avgRpm;
    /// <summary>
    /// Holds the previous frame's handbrake value, used to detect the lever crossing 0.01 for its
    /// click sound.
    /// </summary>
    public float prevHandBrake;

    /// <summary>Interior lights.</summary>
    public AudioSource SinteriorLightSource;
    public GameObject LinteriorLight;
    public GameObject LinteriorLight2;
    public bool interiorLight;
    /// <summary>
    /// Its turned flag is used as a toggle request. Update consumes it and flips interiorLight.
    /// </summary>
    public usablescript interiorLightswitch;

    /// <summary>Camera rig / clamps.</summary>
    public Transform CamRot;
    /// <summary>
    /// Update zeroes Cam's roll every frame.
    /// </summary>
    public Transform Cam;

    /// <summary>Handbrake toggling state and stored values.</summary>
    public bool BhandBrake;
    public float radioFr;
    public float radiov;
    /// <summary>
    /// Assigned from mainscript.M in Start. Settings, shared sound clips and world constants are
    /// read through it.
    /// </summary>
    private mainscript m;

    /// <summary>Material references for lights & indicators.</summary>
    public Material lampOn;
    /// <summary>
    /// lampOn and lampOff are used for reverse lamps, driver lights and interior renderers. lampOn2
    /// and lampOff2 are used for brake, HLamp and FLamp renderers.
    /// </summary>
    public Material lampOff;
    public Material lampOn2;
    public Material lampOff2;

    public Renderer Lamp1;
    public Renderer Lamp2;
    public Renderer FLamp1;
    public Renderer FLamp2;
    public Renderer RLamp1;
    public Renderer RLamp2;
    public Renderer HLamp1;
    public Renderer HLamp2;
    public Renderer interiorLightRenderer;
    public Renderer[] interiorLightRenderers;

    /// <summary>
    /// When left unassigned, Start falls back to a tankscript on the same GameObject.
    /// </summary>
    public tankscript Tank;

    /// <summary>Distance driven (km), plus last position in the custom space for delta.</summary>
    public float distance;
    /// <summary>
    /// Stored in CustomSpace-local coordinates so that the per-frame distance is measured in that
    /// space.
    /// </summary>
    public Vector3 lastPos;

    /// <summary>Custom simulation space used to keep particles aligned with car.</summary>
    public Transform CustomSpace;
    public float slideAngle;
    public float maxSlideVolumeSpeed;

    public talajnezo tnezoFL, tnezoFR, tnezoRL, tnezoRR;

    public GameObject DebugObj;
    public GameObject KmhObj;
    /// <summary>
    /// The slot holding the physical speedometer part. Its meter's needles, LEDs and dials are
    /// driven from Update.
    /// </summary>
    public partslotscript kmhmeter;

    /// <summary>Festeni = “paintable” meshek, amelyek színe Paint() hatására változik.</summary>
    public Renderer[] festeni;
    public Material defMat;
    public Material newMat;

    /// <summary>
    /// Gives every renderer in festeni a single material slot holding a new copy of defMat tinted
    /// c. Any extra submesh materials are dropped, and null entries are skipped. Nothing changes
    /// when a partconditionscript sits on this GameObject. Each call creates another Material
    /// instance.
    /// </summary>
    public void Paint(Color c) {

        if (GetComponent<partconditionscript>() != null) {
            return;
        }

        newMat = new Material(defMat);
        newMat.color = c;

        foreach (Renderer f in festeni) {
            if (f == null) continue;
            f.materials = new Material[1];
            f.material = newMat;
        }
    }

    /// <summary>
    /// Picks an impact sound by strength. f = relative speed × collisionSoundM selects the bucket
    /// and also serves as the volume. For example, 10 m/s × 0.05 gives 0.5, which is not above 0.5,
    /// so a collide1 clip plays at volume 0.5.
    /// </summary>
    private void OnCollisionEnter(Collision c) {
        // Impacts from pickupable items that are inside the interior make no sound.
        if (c.transform.root.GetComponent<pickupable>() != null && c.transform.root.GetComponent<pickupable>().inInterior) {
            return;
        }

        float f = c.relativeVelocity.magnitude * collisionSoundM;

        if (f > .7f) {
            collideSound = m.collide3[Random.Range(0, m.collide3.Length)];
        } else if (f > .5f) {
            collideSound = m.collide2[Random.Range(0, m.collide2.Length)];
        } else if (f > .2f) {
            collideSound = m.collide1[Random.Range(0, m.collide1.Length)];
        } else if (f > .05f) {
            collideSound = m.collide0[Random.Range(0, m.collide0.Length)];
            // The weakest audible bucket always plays at volume 1. Impacts at or below 0.05 play
            // nothing.
            f = 1;
        } else {
            return;
        }
        // Plays at the first contact point, in the audio group currently selected by groupScript.
        mainscript.PlayClipAtPoint(collideSound, c.GetContact(0).point, (f), true, groupScript.selectedGroup);
    }


    /// <summary>Backup values used when pausing the world.</summary>
    public float RBmass;
    public Vector3 RBvelocity;
    public Vector3 RBangularVelocity;

    /// <summary>Pedál & kézifék animációk.</summary>
    public Transform PedalGas;
    /// <summary>
    /// Exactly one axis flag per pedal is expected. Each set flag overwrites localEulerAngles, so
    /// if several are set the last one wins.
    /// </summary>
    public bool PedalGasX;
    public bool PedalGasY;
    public bool PedalGasZ;
    public float PedalGasAngle;
    public Transform PedalClutch;
    public bool PedalClutchX;
    public bool PedalClutchY;
    public bool PedalClutchZ;
    public float PedalClutchAngle;
    public Transform PedalBrake;
    public bool PedalBrakeX;
    public bool PedalBrakeY;
    public bool PedalBrakeZ;
    public float PedalBrakeAngle;
    public Transform THandBrake;
    public bool HandBrakeX;
    public bool HandBrakeY;
    public bool HandBrakeZ;
    public float HandBrakeAngle;

    void Start() {
        // Registers the car in m.Cars, and OnDestroy removes it again.
        m = mainscript.M;
        m.Cars.Add(this);

        // A separate GameObject carrying visszarako acts as the reference frame for smoke
        // particles and distance measurement. OnDestroy destroys it along with the car.
        GameObject g = new GameObject();
        CustomSpace = g.transform;
        g.AddComponent<visszarako>();
        g.name = gameObject.name + " Custom Space";

        lastPos = CustomSpace.InverseTransformPoint(transform.position);

        // ParticleSystem modules are handles onto the live system, so setting
        // customSimulationSpace on the copied struct changes psSmoke itself.
        psSmokeMain = psSmoke.main;
        psSmokeMain.customSimulationSpace = CustomSpace;

        // Steam handles are cached only when a steam system exists. Update writes to
        // CoolantSteamEmission only while CoolantBoil and Engine are set.
        if (CoolantSteam != null) {
            CoolantSteamMain = CoolantSteam.main;
            CoolantSteamEmission = CoolantSteam.emission;
            CoolantSteamMain.customSimulationSpace = CustomSpace;
        }

        if (Tank == null && GetComponent<tankscript>() != null) {
            Tank = GetComponent<tankscript>();
        }
        player = mainscript.M.player;

        // The km/h canvas follows the global Showkmh setting. Item id 127 forces it on below.
        KmhObj.SetActive(mainscript.M.Showkmh);

        // Item id 127 always shows its gauge canvas, scaled up five times. A tank holding less
        // than 1 is reset to a full tank of pure fuel.
        if (gameObject.GetComponent<tosaveitemscript>() != null && gameObject.GetComponent<tosaveitemscript>().id == 127) {
            // With the canvas scale factor at 5, its UI elements render five times larger.
            KmhObj.SetActive(true);
            GetComponentInChildren<Canvas>().scaleFactor = 5;
            if (Tank.F.C < 1) {
                Tank.F.alcohol = 0;
                Tank.F.blood = 0;
                Tank.F.h2o = 0;
                Tank.F.oil = 0;
                Tank.F.fuel = 1;
                Tank.F.C = Tank.F.maxC;
            }
        }

        // For AI cars, a gpumpkin item is spawned and stripped of its Rigidbody, attachablescript
        // and active colliders, then seated as a fixed figure in the driver seat. This requires a
        // child seatscript flagged driverSeat0.
        if (gameObject.GetComponent<roadscript>() != null) {
            GameObject p = Instantiate(itemdatabase.d.gpumpkin, transform, false);
            mainscript.M.PostSpawn(p);
            Destroy(p.GetComponentInChildren<Rigidbody>());
            Destroy(p.GetComponentInChildren<attachablescript>());
            foreach (Collider c in p.GetComponentsInChildren<Collider>()) {
                c.enabled = false;
            }
            foreach (seatscript s in gameObject.GetComponentsInChildren<seatscript>()) {
                if (s.driverSeat0) {
                    driverSeat = s;
                }
            }
            p.transform.position = driverSeat.transform.position;
            // Marking the seat as in use keeps it occupied. The figure is raised 0.45 along its
            // own up axis after being parented to the seat.
            driverSeat.inUse = true;
            p.transform.SetParent(driverSeat.transform);
            p.transform.Translate(0, .45f, 0);
        }
    }

    private void OnDestroy() {
        // Cleans up objects this component created: the CustomSpace GameObject and the two blink
        // materials, which are built lazily in Update.
        if (CustomSpace != null) {
            Destroy(CustomSpace.gameObject);
        }
        Destroy(indicatorMat);
        Destroy(indicatorMatOn);
        m.Cars.Remove(this);
    }

#region wheelstuff

    /// <summary>
    /// Rebuilds the torque and brake state of every wheel group from scratch. All brake torques are
    /// cleared first and then re-added, so repeated calls in one frame give the same result. For
    /// driven wheels with an engine, motor torque is output × ratio × differentialRatio × (1 −
    /// clutch). For example, 100 × 3 × 4 × 0.75 gives 900.
    /// </summary>
    public void SetWheel(WheelCollider W) {
        foreach (WheelCollider W1 in WHDriven) {
            W1.brakeTorque = 0;
        }
        foreach (WheelCollider W1 in WHSteer) {
            W1.brakeTorque = 0;
        }
        foreach (WheelCollider W1 in WHInvSteer) {
            W1.brakeTorque = 0;
        }
        foreach (WheelCollider W1 in WHBrakeOnly) {
            W1.brakeTorque = 0;
        }
        foreach (WheelCollider W1 in WHHandBrake) {
            W1.brakeTorque = 0;
        }

        foreach (WheelCollider W1 in WHDriven) {
            float bp = 0;

            if (Engine != null) {
                // A zero ratio, as in neutral, applies no engine torque and no engine braking.
                // Motor torque is kept at 0.01 rather than 0.
                if (selectedgr == 0) {
                    W1.motorTorque = .01f;
                    bp = 0;
                } else {
                    W1.motorTorque = Engine.output * selectedgr * differentialRatio * (1 - clutch);
                    // Any engine torque between -0.01 and 0.01 is replaced by 0.01, so a driven
                    // wheel is never left at exactly zero torque. A negative ratio flips the
                    // torque sign.
                    if (W1.motorTorque < .01f && W1.motorTorque > -.01f) {
                        W1.motorTorque = .01f;
                    }
                    // Engine braking uses the absolute value, so it resists in either direction.
                    // It fades out as clutch approaches 1.
                    bp = Mathf.Abs(Engine.brakePower * selectedgr * differentialRatio) * (1 - clutch);
                }
            } else {
                W1.motorTorque = .01f;
            }

            // Service brake torque is added on top of engine braking. With no engine fitted, bp is
            // only this term.
            bp += (brakePower * brake);
            W1.brakeTorque = bp;

            // Above 10000 wheel rpm, drive torque drops to 0.01 while the brake torque stays.
            if (W1.rpm > 10000) {
                W1.motorTorque = .01f;
            }

        }

        foreach (WheelCollider W1 in WHSteer) {
            // Steer, inverse-steer, brake-only and handbrake wheels add service brake torque to
            // whatever the driven loop left. Zero motor torque is again raised to 0.01.
            W1.brakeTorque += (brakePower * brake);

            if (W1.motorTorque == 0) {
                W1.motorTorque = .01f;
            }
        }

        foreach (WheelCollider W1 in WHInvSteer) {
            W1.brakeTorque += (brakePower * brake);

            if (W1.motorTorque == 0) {
                W1.motorTorque = .01f;
            }
        }

        foreach (WheelCollider W1 in WHBrakeOnly) {
            W1.brakeTorque += (brakePower * brake);

            if (W1.motorTorque == 0) {
                W1.motorTorque = .01f;
            }
        }

        foreach (WheelCollider W1 in WHHandBrake) {
            // Handbrake torque is maxHandBrake × handbrake, on top of the service brake.
            W1.brakeTorque += (maxHandBrake * handbrake) + (brakePower * brake);

            if (W1.motorTorque == 0) {
                W1.motorTorque = .01f;
            }
        }
    }

    public void Throttle() {
        // Runs SetWheel once per driven wheel. Because SetWheel resets before adding, the number
        // of driven wheels does not multiply any force. With an empty WHDriven list, no wheel
        // torque or brake is written at all.
        foreach (WheelCollider WH in WHDriven) {
            SetWheel(WH);
        }
    }

    /// <summary>
    /// Turns the raw input fields into steer, throttle, clutch, brake, handbrake and gear. Update
    /// calls it after Stuff and before selectedgr is refreshed from the gear table.
    /// </summary>
    public void ControlStuff() {

        if (driving2) {
            // Steering follows input only while driving2. Otherwise the last steer value keeps
            // being applied to the wheels.
            steer = isteer * steerAngle;
        }

        // kerekek kormányzása

        foreach (WheelCollider W1 in WHSteer) {
            W1.steerAngle = steer;
        }

        foreach (WheelCollider W1 in WHInvSteer) {
            W1.steerAngle = -steer;
        }

        // Power control --------------------------------------------------


        if (driving) {
            // Pedals follow input only while driving. Otherwise they are zeroed.
            throttle = ithrottle;
            clutch = iclutch;
            brake = ibrake;
        } else {
            throttle = 0;
            clutch = 0;
            brake = 0;
        }

        // Kézifék kezelése

        if (driving2) {
            // In analog handbrake mode, the latch is cleared and handbrake follows the axis. In
            // toggle mode, a button press flips BhandBrake.
            if (m.Settings.CBenableHandBrake) {
                BhandBrake = false;
                handbrake = ihandbrake;
            } else if (ihandbrakeBDown) {
                BhandBrake = !BhandBrake;
            }
        }

        // While latched, handbrake is 1. In toggle mode with the latch off, it is 0. In analog
        // mode while not driving2, it keeps its last value.
        if (BhandBrake) {
            handbrake = 1;
        } else if (!m.Settings.CBenableHandBrake) {
            handbrake = 0;
        }

        if (prevHandBrake < .01f && handbrake > .01f || prevHandBrake > .01f && handbrake < .01f) {
            // The click plays whenever the lever crosses 0.01, whether rising or falling.
            SValtoSound.PlayOneShot(handbrakeSound, 1);
        }

        prevHandBrake = handbrake;


        // Gear kapcsolás -------------------------------------------------

        if (driving) {
            // Gear input is read only while some clutch is pressed, or when auto clutch or the
            // forced automatic mode is on.
            if (clutch > 0 || m.Settings.BAutoClutch || forceAutoTransmission) {
                int st = gear;

                // Later checks override earlier ones. Upshift and downshift presses win over
                // direct gear keys pressed in the same frame.
                if (igrDown) st = -1;
                if (ignDown) st = 0;
                if (ig1Down) st = 1;
                if (ig2Down) st = 2;
                if (ig3Down) st = 3;
                if (ig4Down) st = 4;
                if (ig5Down) st = 5;
                if (ig6Down) st = 6;

                // The highest selectable gear is gears.Length − 2, and the lowest is -1. With 7
                // table entries, gears run from -1 to 5, and upshifting in 5 does nothing.
                if (iupshiftDown && gear < gears.Length - 2) st = gear + 1;
                if (idownshiftDown && gear > -1) st = gear - 1;
                // A direct key beyond the table, such as 6 with 7 entries, leaves the current
                // gear.
                if (st > gears.Length - 2) st = gear;

                if (gear != st) {
                    // In manual mode, the shift happens only with clutch above 0.5. Between 0 and
                    // 0.5 the request is dropped.
                    if (clutch > .5f || m.Settings.BAutoClutch || forceAutoTransmission) {
                        ShiftTo(st);
                    }
                    // A grinding sound plays in manual mode when the engine runs and clutch is
                    // under 0.8, louder with less clutch. At clutch 0.6, the shift happens and
                    // also grinds at volume 0.4.
                    if (Engine != null && clutch < .8f && Engine.running && !m.Settings.BAutoClutch && !forceAutoTransmission) {
                        SValtoSound.PlayOneShot(rosszvaltoSound, (1 - clutch));
                    }
                }
            }
        }
    }

    /// <summary>Sets the gear and plays the shift sound.</summary>
    public void ShiftTo(int pg) {
        // No range check happens here. ControlStuff clamps the value before calling.
        gear = pg;
        Shifted();
    }

    /// <summary>Playing a shift sound.</summary>
    public void Shifted() {
        // The shift sound plays only with manual shifting.
        if (!m.Settings.BAutoShift && !forceAutoTransmission) {
            SValtoSound.PlayOneShot(valtoSounds[Random.Range(0, valtoSounds.Length)], 1);
        }
    }

#endregion


#region input

    /// <summary>Reads player input.</summary>
    public void GetPlayerInput() {
        // Copies this frame's input snapshot from mainscript. In automatic mode it then rewrites
        // the copies to simulate ignition, shift presses and pedal swaps. It runs before
        // ControlStuff, so throttle below still holds the previous frame's applied value.
        iLightsBDown = m.iLightsBDown;
        ihorn = m.ihorn;
        isteer = m.isteer;
        ithrottle = m.ithrottle;
        iclutch = m.iclutch;
        ibrake = m.ibrake;
        ihandbrakeBDown = m.ihandbrakeBDown;
        ihandbrake = m.ihandbrake;
        igrDown = m.igrDown;
        ignDown = m.ignDown;
        ig1Down = m.ig1Down;
        ig2Down = m.ig2Down;
        ig3Down = m.ig3Down;
        ig4Down = m.ig4Down;
        ig5Down = m.ig5Down;
        ig6Down = m.ig6Down;
        iupshiftDown = m.iupshiftDown;
        idownshiftDown = m.idownshiftDown;
        iignitionDown = m.iignitionDown;
        iignition = m.iignition;

        // Ha autoshift engedélyezve van: kierőszakolja, ha szükséges

        if (mainscript.M.Settings.BAutoShift || forceAutoTransmission) {
            // Automatic handling needs an engine. Without one the raw input stands unchanged.
            if (Engine != null) {
                // The ignition input is held when the engine is off and throttle is pressed, or
                // when brake is pressed in reverse. It is also held while the previous applied
                // throttle is above zero below autoShiftStopSpeed.
                if ((!Engine.running && (ithrottle > 0 || (gear == -1 && ibrake > 0))) || ((throttle > 0 && speed < autoShiftStopSpeed))) {
                    iignition = true;
                }

                // At most one automatic shift happens per m.autoShiftMinTime seconds.
                if ((Time.time - autoLastShifted) >= m.autoShiftMinTime) {
                    if (gear == -1) {
                        // In reverse, throttle at low speed requests an upshift, which lands in
                        // neutral.
                        if (ithrottle > 0 && speed <= m.autoShiftStopSpeed) {
                            iupshiftDown = true;
                            autoLastShifted = Time.time;
                        }
                    } else if (gear == 0) {
                        if (ithrottle > 0) {
                            // Pulling away from neutral, the scan runs from the last table entry
                            // downwards and picks the first entry whose wheel-derived engine rpm
                            // (avgRpm × differentialRatio × ratio) exceeds Engine.autoShiftMinRpm.
                            // It then jumps straight to gear i − 1 without a shift sound. At
                            // standstill avgRpm is about 0, nothing qualifies, and an upshift into
                            // first is requested instead.
                            for (int i = gears.Length - 1; i >= 0; i--) {
                                if (gears[i].ratio != 0) {
                                    if (avgRpm * differentialRatio * gears[i].ratio > Engine.autoShiftMinRpm) {
                                        gear = i - 1;
                                        break;
                                    }
                                }
                            }
                            if (gear == 0) {
                                iupshiftDown = true;
                            }
                            autoLastShifted = Time.time;
                        } else if (ibrake > 0 && speed <= m.autoShiftStopSpeed) {
                            igrDown = true;
                            autoLastShifted = Time.time;
                        }
                    } else {
                        // In a forward gear, the decision uses the previous applied throttle.
                        // Above Engine.autoShiftMaxRpm it upshifts. Below Engine.autoShiftMinRpm
                        // it downshifts, but never below first. With no throttle it drops to
                        // neutral.
                        if (throttle > 0) {
                            if (Engine.rpm > Engine.autoShiftMaxRpm) {
                                iupshiftDown = true;
                                autoLastShifted = Time.time;
                            } else if (Engine.rpm < Engine.autoShiftMinRpm && gear > 1) {
                                idownshiftDown = true;
                                autoLastShifted = Time.time;
                            }
                        } else {
                            ignDown = true;
                            autoLastShifted = Time.time;
                        }
                    }
                }

                // In reverse the pedals swap roles, also within autoShiftMinTime of a shift: the
                // brake pedal drives backwards and the throttle pedal brakes.
                if (gear == -1) {
                    float ts = ithrottle;
                    ithrottle = ibrake;
                    ibrake = ts;
                }
            }
        }
    }

#endregion


    /// <summary>Speedometer, temperature, fuel and distance updates.</summary>
    public void Stuff() {
        // Averages driven wheel rpm, derives speed, fills the dashboard texts, and runs the item
        // 127 display and autopilot handling. When the texts are shown and no engine is fitted, it
        // returns before the item 127 block.
        float r = 0;

        foreach (WheelCollider W in WHDriven) {
            r += W.rpm;
        }

        // With no driven wheels this is 0/0, which gives NaN.
        avgRpm = r / WHDriven.Count;

        // Unity units are metres, so × 3.6 converts m/s to km/h. For example, 10 m/s becomes 36.
        speed = Vector3.Project(RB.velocity, transform.forward).magnitude * 3.6f;

        if (mainscript.M.Showkmh || KmhObj.activeSelf) {
            // The 000 format pads to three digits, so 7.4 km/h shows as "007".
            Tkmh.text = string.Format("{0:000}", speed);

            TTank.text = string.Format("{0:00.0000}/{1:00} l", Tank.F.C, Tank.F.maxC);
            TDistance.text = string.Format("{0:000.000} km", distance);

            if (TFLT != null) {
                Tsteer.text = string.Format("{0:00.0}", steer);
                Thandbrake.text = string.Format("{0:0.0}", handbrake);
                Tbrake.text = string.Format("{0:0.0}", brake);
                Tclutch.text = string.Format("{0:0.0}", clutch);
                Tthrottle.text = string.Format("{0:0.0}", throttle);

            }

            // Gears outside -1..6 leave the previous gear text in place.
            switch (gear) {
            case -1:
            Tgear.text = "R";
            break;
            case 0:
            Tgear.text = "N";
            break;
            case 1:
            Tgear.text = "1";
            break;
            case 2:
            Tgear.text = "2";
            break;
            case 3:
            Tgear.text = "3";
            break;
            case 4:
            Tgear.text = "4";
            break;
            case 5:
            Tgear.text = "5";
            break;
            case 6:
            Tgear.text = "6";
            break;

            }

            if (Engine == null) {

                TmotorRpm.text = "----";
                Ttemp.text = "---";
                return;
            } else {
                TmotorRpm.text = string.Format("{0:0000}", Engine.rpm);
                Ttemp.text = string.Format("{0:0.00}", Engine.temp);
            }
        }

        // Custom autonomous mode toggle
        if (forceAutoTransmission && gameObject.GetComponent<tosaveitemscript>() != null && gameObject.GetComponent<tosaveitemscript>().id == 127) {
            // For item id 127 with forced automatic mode, the gauges are always shown and
            // repurposed: handbrake above 0.75 acts as park (neutral, ignition off, full brake,
            // "P"), and first gear reads "D".
            KmhObj.SetActive(true);
            if (handbrake > .75f) {
                gear = 0;
                Tgear.text = "P";
                ignition = false;
                ibrake = 1;
            }
            if (gear == 1) {
                Tgear.text = "D";
            }

            // Shows the tank as a rounded percentage. For example, 12.5 of 50 shows "25%".
            TTank.text = Mathf.RoundToInt(Tank.F.C / Tank.F.maxC * 100f) + "%";
            TDistance.text = Mathf.Round(distance) + "km";
            if (Engine != null) {
                // This value is rpm × 0.1 − 100, floored at 0. 3000 rpm shows " 200V", and
                // anything under 1000 rpm shows 0.
                TmotorRpm.text = " " + Mathf.RoundToInt(Mathf.Max((Engine.rpm * .1f) - 100, 0)) + "V";
                // Engine output × 0.01, rounded. An output of 340 shows "3mAh".
                Ttemp.text = Mathf.RoundToInt(Engine.output * .01f) + "mAh";

                // If fuel is 0%, go to safe parking
                if (Mathf.RoundToInt(Tank.F.C / Tank.F.maxC * 100f) == 0) {
                    // The toggle request is raised only while the latch is off, so this engages
                    // the handbrake and never releases it.
                    ihandbrakeBDown = !BhandBrake;
                    gear = 0;
                    ignDown = true;
                    ignition = false;
                    Ttemp.text = "Please Recharge";
                }
            }

            // Return toggles the roadscript on this car, switching the AI driver on or off, while
            // the player sits in it.
            if (player.Car == this && Input.GetKeyDown(KeyCode.Return)) {
                if (gameObject.GetComponent<roadscript>() == null) {
                    gameObject.AddComponent<roadscript>();
                } else {
                    Destroy(gameObject.GetComponent<roadscript>());
                }
            }

            if (gameObject.GetComponent<roadscript>() != null) {
                // While the AI drives, the temperature text is replaced by a right-aligned label.
                Ttemp.text = "AUTOPILOT    ";
                Ttemp.alignment = TextAnchor.MiddleRight;

                // Any clutch request under autopilot is cleared and turned into first gear at full
                // throttle.
                if (iclutch != 0) {
                    iclutch = 0;
                    gear = 1;
                    ithrottle = 1;
                }

                // This limiter fades throttle from 1 at 140 km/h to 0 at 160, and raises brake
                // from 0 at 160 to 1 at 180. At 150 km/h, throttle is 0.5 and brake 0.
                if (speed > 140) {
                    ithrottle = Mathf.Clamp01(((speed - 140) / 20 * -1) + 1);
                    ibrake = Mathf.Clamp01((speed - 160) / 20);
                }

                // If the player is not in this car
                if (player.Car == null || player.Car != this) {
                    // Autopilot stops once the player leaves. The handbrake is set and both
                    // driving flags are cleared.
                    Destroy(gameObject.GetComponent<roadscript>());
                    ihandbrake = 1;
                    handbrake = 1;
                    driving = false;
                    driving2 = false;
                }
            }

            // Outside reverse, looking at a radio usable from inside this car shows the last child
            // of the car's radio. Otherwise the parent of the radio's first MeshRenderer is hidden
            // if active.
            if (gear != -1 && m.player.Car == this && m.player.lookedUsable != null && m.player.lookedUsable.transform.parent.GetComponent<radioscript>()) {
                gameObject.GetComponentInChildren<radioscript>().transform.GetChild(gameObject.GetComponentInChildren<radioscript>().transform.childCount - 1).gameObject.SetActive(true);
            } else if (gameObject.GetComponentInChildren<radioscript>() != null && gameObject.GetComponentInChildren<radioscript>().GetComponentInChildren<MeshRenderer>() != null && (gameObject.GetComponentInChildren<radioscript>().GetComponentInChildren<MeshRenderer>().transform.parent.gameObject.activeSelf)) {
                gameObject.GetComponentInChildren<radioscript>().GetComponentInChildren<MeshRenderer>().transform.parent.gameObject.SetActive(false);
            }

            // Disable depth of field while driving this car
            if (m.Settings.BDof && player.Car == this) {
                m.Settings.BDof = false;
            }

            // napszak.t below 70 or above 1150 counts as night here. Headlights go to 1, and the
            // interior light is requested on while parked (handbrake above 0.75) and off while
            // moving. Toggle requests are raised only when the state differs.
            if (m.napszak.t < 70 || m.napszak.t > 1150) {
                if (handbrake > .75f) {
                    if (!interiorLight) {
                        interiorLightswitch.turned = true;
                    }
                } else {
                    if (interiorLight) {
                        interiorLightswitch.turned = true;
                    }
                }
                lampak = 1;
            } else {
                lampak = 0;
                if (interiorLight) {
                    interiorLightswitch.turned = true;
                }
            }

            // Scales the attach target's grandparent along x towards 1, at rate 5 per second,
            // while its parent holds more than one child or the player is within 1.75 m, and
            // towards 0 otherwise. y takes the x value from before this frame's lerp, and z stays
            // 1.
            GetComponentInChildren<attachTargetscript>().target.parent.parent.localScale = new Vector3(Mathf.Lerp(GetComponentInChildren<attachTargetscript>().target.parent.parent.localScale.x, (GetComponentInChildren<attachTargetscript>().target.parent.childCount > 1 || Vector3.Distance(player.transform.position, GetComponentInChildren<attachTargetscript>().transform.position) < 1.75f) ? 1f : 0, Time.deltaTime * 5), GetComponentInChildren<attachTargetscript>().target.parent.parent.localScale.x, 1);

            try {
                if (gear == -1 || Input.GetKey(KeyCode.Tab)) { // Reverse gear or hold Tab to show the reverse camera
                    // Searching from the last child, the first child named "Reverse" is activated,
                    // and setting i to -1 ends the loop.
                    for (int i = transform.childCount - 1; i >= 0; i--) {
                        if (transform.GetChild(i).gameObject.name == "Reverse") {
                            transform.GetChild(i).gameObject.SetActive(true);
                            i = -1;
                        }
                    }
                } else {
                    // Out of reverse with Tab released, every "Reverse" child is hidden on the
                    // next key press.
                    if (Input.anyKeyDown) {
                        foreach (Transform t in transform) {
                            if (t.gameObject.name == "Reverse") {
                                t.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            } catch {
                // Any exception in the reverse camera handling is logged and ignored.
                Debug.Log("reverse camera is trash");
            }
        }
    }

    public void Push(Vector3 pdirection, Vector3 pposition) {
        // The push is flattened onto the horizontal plane and scaled by mass × 1000. A purely
        // vertical direction therefore yields no force.
        pdirection = Vector3.ProjectOnPlane(pdirection * RB.mass * 1000, Vector3.up);

        // The force is scaled by deltaTime and pushForce, and applied at pposition, so an
        // off-centre push also turns the car.
        RB.AddForceAtPosition(pdirection * Time.deltaTime * pushForce, pposition);
    }

    /// <summary>Horn hit for a certain duration.</summary>
    public void HornHit(float r1, float r2) {
        // The duration is drawn uniformly between r1 and r2 seconds. Update then fades ihorn from
        // 1 to 0 over that time.
        hornTime = Random.Range(r1, r2);
        hornHit = true;
        hornHitTime = Time.time;
    }

    /// <summary>Stores and removes the rigidbody and disables the script.</summary>
    public void Paused() {
        // Stores mass and velocities, removes any ConfigurableJoint, and destroys the Rigidbody.
        // Unity's null check then reports RB as null, which is what UnPaused tests. A removed
        // joint is not rebuilt later.
        if(RB != null) {
            RBmass = RB.mass;
            RBvelocity = RB.velocity;
            RBangularVelocity = RB.angularVelocity;

            if (GetComponent<ConfigurableJoint>() != null) {
                Destroy(GetComponent<ConfigurableJoint>());
            }

            Destroy(RB);
        }
        enabled = false;
    }

    /// <summary>Re-creates the rigidbody when the world is resumed.</summary>
    public void UnPaused() {
        // The new Rigidbody gets drag, the stored mass, continuous dynamic collision detection and
        // the stored velocities. Every other Rigidbody setting keeps its default.
        if (RB == null) {
            RB = gameObject.AddComponent<Rigidbody>();
            RB.drag = drag;
            RB.mass = RBmass;
            RB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            RB.velocity = RBvelocity;
            RB.angularVelocity = RBangularVelocity;
        }

        enabled = true;
    }

    public void Damage(int chance) {
        // Random.Range(0, chance) excludes chance, so each slot is uncrafted with odds of 1 in
        // chance. Damage(5) removes about one part in five, and Damage(1) removes none. Fixed
        // slots, empty slots and anything under a wheelscript are skipped.
        foreach (partslotscript p in gameObject.GetComponentsInChildren<partslotscript>()) {
            if (Random.Range(0, chance) != 1) continue;
            if (p.cantUnCraft) continue;
            if (p.part == null) continue;
            if (p.gameObject.GetComponentInParent<wheelscript>() != null) continue;
            p.UnCraft();
        }

        // Unless nodeath is set, an idle indicator starts blinking with a one-in-two chance.
        if (!nodeath && indicator == 0 && Random.Range(0, 2) == 1) {
            indicator = 1;
        }

        foreach (usablescript u in gameObject.GetComponentsInChildren<usablescript>()) {
            // Each usable has odds of 1 in chance to get its moveSound flag and full volume. Only
            // flagged usables are moved below.
            if (Random.Range(0, chance) == 1) {
                if (!u.moveSound) {
                    u.moveSound = true;
                    u.SSource.volume = 1;
                }
            }

            if (!u.moveSound) continue;

            // Rotation and sliding each happen with odds of (chance − 1)/chance. Every amount is
            // up to chance/250 × 50 with a random sign. Damage(25) moves parts by up to 5 either
            // way.
            if (u.rotateAble && Random.Range(0, chance) >= 1) {
                u.Rot(Random.Range(0f, chance / 250f) * (Random.Range(0, 2) == 1 ? 50f : -50f), Random.Range(0f, chance / 250f) * (Random.Range(0, 2) == 1 ? 50f : -50f));
            }

            if (u.slideAble && Random.Range(0, chance) >= 1) {
                u.Slide(Random.Range(0f, chance / 250f) * (Random.Range(0, 2) == 1 ? 50f : -50f), Random.Range(0f, chance / 250f) * (Random.Range(0, 2) == 1 ? 50f : -50f), Random.Range(0f, chance / 250f) * (Random.Range(0, 2) == 1 ? 50f : -50f));
            }
        }
    }

    /// <summary>Turn indicator state.</summary>
    private float indicator;
    /// <summary>
    /// The blink materials are created on first use and destroyed in OnDestroy.
    /// </summary>
    private Material indicatorMat;
    private Material indicatorMatOn;

    private void Update() {
        try {
            if (player.Car == this) {
                // Comma turns the left indicator on from off or right, and off when already left.
                // Period does the same for the right side.
                if (Input.GetKeyDown(KeyCode.Comma)) {
                    indicator = indicator >= 0 ? -1 : 0;
                } else if (Input.GetKeyDown(KeyCode.Period)) {
                    indicator = indicator <= 0 ? 1 : 0;
                }
            }

            // The magnitude of indicator runs from 1 to 3, and its sign keeps the side. Between 1
            // and 2 the lit material is applied, and between 2 and 3 the dark one. At 3 it wraps
            // back to 1 with a tick sound. At 1.5 per second, a full cycle lasts about 1.33 s.
            if (indicator != 0) {
                if (Mathf.Abs(indicator) >= 2) {
                    if (Mathf.Abs(indicator) >= 3) {
                        indicator = Mathf.Sign(indicator);
                        mainscript.PlayClipAtPoint(turnedRadioSOund, SSounds.transform.position, .25f, 1.25f);
                    } else if (Mathf.Abs(indicator) <= 2.1f && !SSounds.isPlaying) {
                        SSounds.PlayOneShot(turnedRadioSOund, .25f);
                    }

                    // Both sides blink alike. Each blink material is built once and reused.
                    if (indicatorMat == null) indicatorMat = new Material(lampOff);

                    // Blinking renderers are those whose name contains "index", excluding the
                    // listed lamp renderers, plus "plane" renderers whose parent item has id 7.
                    // Each gets its own texture copied into the shared blink material.
                    foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>()) {
                        if ((r.gameObject.name.ToLower().Contains("index") && r != Lamp1 && r != Lamp2 && r != HLamp2 && r != RLamp1 && r != RLamp2)
                            || (r.gameObject.name.ToLower().Contains("plane") && r.transform.parent.GetComponent<tosaveitemscript>() != null && r.transform.parent.GetComponent<tosaveitemscript>().id == 7)) {
                            indicatorMat.mainTexture = r.sharedMaterial.mainTexture;
                            r.material = indicatorMat;
                        }
                    }
                } else {
                    if (indicatorMatOn == null) indicatorMatOn = new Material(lampOn);

                    foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>()) {
                        if ((r.gameObject.name.ToLower().Contains("index") && r != Lamp1 && r != Lamp2 && r != HLamp2 && r != RLamp1 && r != RLamp2)
                            || (r.gameObject.name.ToLower().Contains("plane") && r.transform.parent.GetComponent<tosaveitemscript>() != null && r.transform.parent.GetComponent<tosaveitemscript>().id == 7)) {
                            indicatorMatOn.mainTexture = r.sharedMaterial.mainTexture;
                            indicatorMatOn.SetTexture("_EmissionMap", r.sharedMaterial.mainTexture);
                            r.material = indicatorMatOn;
                        }
                    }
                }

                // indicator grows away from zero on either side. The battery gauge reads the lit
                // phase from it.
                indicator += Time.deltaTime * (indicator < 0 ? -1.5f : 1.5f);
            }
        } catch {
            // Any exception in the indicator handling is logged and ignored.
            Debug.Log("stupid indicators broke");
        }

        // Coolant tank checks
        if (coolantSlot != null) {
            // Follows part swaps in the coolant slot, picking up a fitted tank and dropping a
            // removed one.
            if (coolant == null) {
                if (coolantSlot.part != null && coolantSlot.part.GetComponent<coolantTankscript>() != null) {
                    coolant = coolantSlot.part.GetComponent<coolantTankscript>();
                }
            } else {
                if (coolantSlot.part == null || coolantSlot.part.GetComponent<coolantTankscript>() == null) {
                    coolant = null;
                }
            }
        }

        if (Transmission != null) {
            // The lever pose table is indexed like gears, so gear -1 uses entry 0.
            Transmission.position = TransmissionPos[gear + 1].position;
            Transmission.rotation = TransmissionPos[gear + 1].rotation;
        }

        if (CoolantBoil != null && Engine != null) {
            // Boiling needs an engine above m.minSteamTemp and coolant left in the tank. t is
            // where the temperature sits between minSteamTemp and maxCarTemp. At t = 0.5, steam
            // runs at half CoolantSteamMaxRate and the boil plays at half volume.
            if (Engine.temp > m.minSteamTemp) {
                if (coolant != null && coolant.coolant.F.C > 0) {
                    float t = Mathf.InverseLerp(m.minSteamTemp, m.maxCarTemp, Engine.temp);
                    if (m.Settings.BSmoke) {
                        CoolantSteamEmission.enabled = true;
                        CoolantSteamEmission.rateOverTime = Mathf.Lerp(0, CoolantSteamMaxRate, t);
                    } else {
                        CoolantSteamEmission.enabled = false;
                        CoolantSteamEmission.rateOverTime = 0;
                    }
                    CoolantBoil.volume = Mathf.Lerp(0, coolantBoilMaxSound, t);
                    if (!CoolantBoil.isPlaying) {
                        CoolantBoil.Play();
                    }

                    // Drain coolant as it evaporates
                    coolant.coolant.F.C -= (m.coolantEvaporateRate / 60) * Time.deltaTime * t;
                } else {
                    CoolantBoil.Stop();
                    CoolantSteamEmission.enabled = false;
                    CoolantSteamEmission.rateOverTime = 0;
                }
            } else {
                CoolantBoil.Stop();
                CoolantSteamEmission.enabled = false;
                CoolantSteamEmission.rateOverTime = 0;
            }
        }

        if (gameObject.GetComponent<roadscript>() != null) {
            // With a roadscript attached, AI writes the input fields. Otherwise player input is
            // read, but not while the player is asleep or has no mind, and not while run is held
            // without lean.
            AI();
        } else {
            if (mainscript.M.player.mind && !mainscript.M.sleeping) {
                if (!Input.GetButton("run") || Input.GetButton("lean")) {
                    GetPlayerInput();
                }
            }
        }

        // Horn hit lerp back to 0
        if (hornHit) {
            // After hornTime has passed, ihorn is no longer written here.
            float t = Time.time - hornHitTime;
            if (t < hornTime) {
                ihorn = Mathf.Lerp(1, 0, Mathf.InverseLerp(0, hornTime, t));
            }
        }

        // Player's car RPM on a held meter
        if (this == m.player.Car && Engine != null && m.player.pickedUp != null && m.player.pickedUp.GetComponent<meterscript>() != null) {
            // When the player holds a meter while in this car, its first needle shows rpm/100 and
            // three LED names are driven. With maxRpm 6000 and starterRpm 1000, "battery" lights
            // above 5000 rpm, and "headlight" flips on and off every frame above 5500 rpm.
            m.player.pickedUp.GetComponent<meterscript>().mutatok[0].value = Engine.rpm / 100;

            foreach (ledkijelzoscript l in m.player.pickedUp.GetComponent<meterscript>().leds) {
                if (l.vname == "headlight2") {
                    l.value = Engine.temp > Engine.maxOptimalTemp2 - Engine.maxOptimalTemp1 ? 1 : 0;
                    l.Upd();
                } else if (l.vname == "battery") {
                    l.value = Engine.rpm > Engine.maxRpm - Engine.starterRpm ? 1 : 0;
                    l.Upd();
                } else if (l.vname == "headlight") {
                    if (Engine.rpm > Engine.maxRpm - Engine.starterRpm * .5f) {
                        if (l.value != 0) {
                            l.value = 0;
                        } else {
                            l.value = 1;
                        }
                    } else {
                        l.value = 0;
                    }
                    l.Upd();
                }
            }
        }

        // Keep camera level
        Cam.eulerAngles = new Vector3(Cam.eulerAngles.x, Cam.eulerAngles.y, 0);

        // Animate pedals and brake indicators according to inputs
        if (PedalGas != null) {
            // Pedal angle is input × angle on the flagged local axis, so 0.5 throttle with a 30°
            // PedalGasAngle tilts the pedal 15°.
            if (PedalGasX) { PedalGas.localEulerAngles = new Vector3(throttle * PedalGasAngle, 0, 0); }
            if (PedalGasY) { PedalGas.localEulerAngles = new Vector3(0, throttle * PedalGasAngle, 0); }
            if (PedalGasZ) { PedalGas.localEulerAngles = new Vector3(0, 0, throttle * PedalGasAngle); }
        }

        if (PedalClutch != null) { 
            if (PedalClutchX) { PedalClutch.localEulerAngles = new Vector3(clutch * PedalClutchAngle, 0, 0); }
            if (PedalClutchY) { PedalClutch.localEulerAngles = new Vector3(0, clutch * PedalClutchAngle, 0); }
            if (PedalClutchZ) { PedalClutch.localEulerAngles = new Vector3(0, 0, clutch * PedalClutchAngle);}
            }
        
        if (PedalBrake != null) {
            if (PedalBrakeX) { PedalBrake.localEulerAngles = new Vector3(brake * PedalBrakeAngle, 0, 0); }
            if (PedalBrakeY) { PedalBrake.localEulerAngles = new Vector3(0, brake * PedalBrakeAngle, 0);  }
            if (PedalBrakeZ) { PedalBrake.localEulerAngles = new Vector3(0, 0, brake * PedalBrakeAngle); }
        }

        if (THandBrake != null) {
            if (HandBrakeX) { THandBrake.localEulerAngles = new Vector3(handbrake * HandBrakeAngle, 0, 0); }
            if (HandBrakeY) { THandBrake.localEulerAngles = new Vector3(0, handbrake * HandBrakeAngle, 0); }
            if (HandBrakeZ) { THandBrake.localEulerAngles = new Vector3(0, 0, handbrake * HandBrakeAngle); }
        }

        // Blood effect on strong impact
        if (!nodeath && blood1 != null && driving && m.crsrLocked && RB.velocity.magnitude - LV.magnitude < -15f) {
            // A drop of more than 15 m/s in speed magnitude within one frame counts as a crash.
            // Changes of direction at equal speed do not. The first crash applies Damage(10), a
            // short horn and blood. A second crash while blood shows applies the harsher
            // Damage(5), a long horn, and kills the player if this is their car.
            if (blood1.activeSelf) {
                Damage(5);
                if (this == mainscript.M.player.Car) {
                    mainscript.M.player.Death();
                }
                HornHit(2, 5);
            } else {
                Damage(10);
                HornHit(.3f, 1);
            }

            blood1.SetActive(true);
            blood2.SetActive(true);
            mainscript.PlayClipAtPoint(SBlood01, blood1.transform.position, 1, true);
        } else if (RB.velocity.magnitude - LV.magnitude < -5) {
            // Smaller drops above 5 m/s apply Damage(25), which has the lowest odds per part.
            Damage(25);
        }


        // Distance tracking
        float dist = 0;

        // Distance is taken in CustomSpace-local units (metres) and × 0.001 gives km, so 20 m adds
        // 0.02. DistanceWrite records it only for the car the player is driving.
        if (speed > 0) {
            Vector3 cp = CustomSpace.InverseTransformPoint(transform.position);

            dist = (cp - lastPos).magnitude * .001f;

            distance += dist;

            if(driving && player.Car == this) {
                mainscript.DistanceWrite(dist);
            }
        }

        // Fuel LED based on current value
        ledFuel = Tank.F.C < lowFuelValue;

        // Stored after the crash check, ready for next frame's comparison.
        LV = RB.velocity;

        // Drives the physical speedometer's needles by their tipus. Fuel and temperature ease
        // towards their value, and fall to 0 with ignition off.
        if (kmhmeter != null && kmhmeter.part != null && kmhmeter.part.p.meter != null) {
            foreach (meterscript.meterstuff needle in kmhmeter.part.p.meter.mutatok) {
                if (needle.tipus == "speed") {
                    needle.value = speed;
                } else if (needle.tipus == "fuel") {
                    float t = ignition ? Tank.F.C : 0;
                    needle.value = Mathf.Lerp(needle.value, t, Time.deltaTime * 5);
                } else if (needle.tipus == "temp") {
                    float t = Engine != null ? ignition ? Engine.temp : 0 : 0;
                    needle.value = Mathf.Lerp(needle.value, t, Time.deltaTime * 5);
                } else if (needle.tipus == "battery") {
                    // The battery needle starts at 0.5 with ignition on, minus loads: 0.4 while
                    // starting, 0.2 per lampak step, and 0.1 each for the interior light, the
                    // indicator's lit phase and the horn. Engine rpm/25000 is added back. With
                    // lampak 1 at 2500 rpm: 0.5 − 0.2 + 0.1 = 0.4.
                    float v = ignition ? .5f : 0;
                    v -= starting ? .4f : 0;
                    v -= (lampak) * .2f;
                    v -= interiorLight ? .1f : 0;
                    v -= Mathf.Abs(indicator) < 2 && Mathf.Abs(indicator) > 1 ? .1f : 0;
                    v -= SHornSound.isPlaying ? .1f : 0;

                    if (Engine != null && !starting) {
                        v += Engine.rpm / 25000;
                    }

                    // A switched-on radio takes another 0.125, plus its v × 0.125.
                    if (GetComponentInChildren<radioscript>() != null) {
                        v -= GetComponentInChildren<radioscript>().ON ? .125f : 0;
                        v -= GetComponentInChildren<radioscript>().v * .125f;
                    }

                    v = Mathf.Clamp01(v);

                    needle.value = Mathf.Lerp(needle.value, v, Time.deltaTime * 7.5f);
                } else if (needle.tipus == "oil") {
                    float v = 0;
                    if (Engine != null && ignition) {
                        // The oil needle is the oil tank fraction, plus (output − temp) × 0.01,
                        // plus rpm/ledOilTestRpm × 0.001, all times 40. A full tank with output
                        // equal to temp gives about 40. It eases slowly, at 0.75 per second.
                        v = Engine.T.F.C / Engine.T.F.maxC + ((Engine.output - Engine.temp) * .01f) + ((Engine.rpm / ledOilTestRpm) * .001f);
                        v *= 40;
                    } else {
                        v = 0;
                    }
                    needle.value = Mathf.Lerp(needle.value, v, Time.deltaTime * .75f);
                } else if (needle.tipus == "rpm") {
                    if (Engine != null) {
                        needle.value = Mathf.Lerp(needle.value, Engine.rpm / 100, Time.deltaTime * 7.5f);
                    }
                }
            }

            foreach (ledkijelzoscript ledk in kmhmeter.part.p.meter.leds) {
                if (ledk.vname == "headlight") {
                    ledk.value = ledHeadlight ? 1 : 0;
                    ledk.Upd();
                } else if (ledk.vname == "headlight2") {
                    ledk.value = ledHeadlight2 ? 1 : 0;
                    ledk.Upd();
                } else if (ledk.vname == "oil") {
                    // The oil, fuel and battery lamps light only with ignition on. The headlight
                    // lamps read flags from the previous frame, because those flags are rebuilt
                    // just below.
                    ledk.value = ignition && ledOil ? 1 : 0;
                    ledk.Upd();
                } else if (ledk.vname == "fuel") {
                    ledk.value = ignition && ledFuel ? 1 : 0;
                    ledk.Upd();
                } else if (ledk.vname == "battery") {
                    ledk.value = ignition && ledBattery ? 1 : 0;
                    ledk.Upd();
                }
            }

            if (dist > 0) {
                foreach (meterscript.szamlap s in kmhmeter.part.p.meter.szamlapok) {
                    // The dial named "kilometerszamlalo" advances by this frame's distance.
                    if (s.name == "kilometerszamlalo") {
                        s.ChangeValue(dist);
                    }
                }
            }

            ledHeadlight = false;
            ledHeadlight2 = false;

            // With lampak 1 or 2, the meter turns on when ignition is on and off otherwise. With
            // lampak 0 it is always off.
            switch (lampak) {
                case 1:
                    ledHeadlight = true;
                    if (ignition) {
                        kmhmeter.part.p.meter.TurnOn();
                    } else {
                        kmhmeter.part.p.meter.TurnOff(false);
                    }
                break;
                case 2:
                    ledHeadlight = true;
                    ledHeadlight2 = true;
                    if (ignition) {
                        kmhmeter.part.p.meter.TurnOn();
                    } else {
                        kmhmeter.part.p.meter.TurnOff(false);
                    }
                break;
                case 0:
                    kmhmeter.part.p.meter.TurnOff(false);
                break;
            }
        }

        // lastPos is refreshed every frame, even when speed is 0, so time standing still never
        // adds distance.
        lastPos = CustomSpace.InverseTransformPoint(transform.position);

        // Engine, lights and exhaust smoke
        ParticleSystem.EmissionModule smokeEmission = psSmoke.emission;

        // With no engine fitted, the first engine found in EngineSlot is taken, but this frame
        // still runs as engine-less: every lamp off, no smoke, and the oil and battery LEDs on.
        if (Engine == null) {
            if (EngineSlot.part != null && EngineSlot.part.GetComponent<enginescript>() != null) {
                Engine = EngineSlot.part.GetComponent<enginescript>();
            }
            RLamp1.material = lampOff;
            RLamp2.material = lampOff;
            HLamp1.material = lampOff2;
            HLamp2.material = lampOff2;
            FLamp1.material = lampOff2;
            FLamp2.material = lampOff2;
            fekLight1.SetActive(false);
            fekLight2.SetActive(false);
            reverseLight1.SetActive(false);
            reverseLight2.SetActive(false);
            smokeEmission.enabled = false;
            smokeEmission.rateOverTime = 0;
            ledOil = true;
            ledBattery = true;
        } else if (EngineSlot.part == null) {
            Engine = null;
        } else {
            if (Engine.T != null) {
                ledOil = Engine.T.F.C < lowOilValue || Engine.rpm < ledOilTestRpm;
            }

            // Other meters in the car
            foreach (meterscript meter in gameObject.GetComponentsInChildren<meterscript>()) {
                // Every other meterscript in the car mirrors rpm and the three LED rules. This
                // only happens while kmhmeter is assigned.
                if (kmhmeter != null && (kmhmeter.part == null || kmhmeter.part.p.meter != meter)) {
                    meter.mutatok[0].value = Engine.rpm / 100;

                    foreach (ledkijelzoscript l in meter.leds) {
                        if (l.vname == "headlight2") {
                            l.value = Engine.temp > Engine.maxOptimalTemp2 - Engine.maxOptimalTemp1 ? 1 : 0;
                            l.Upd();
                        } else if (l.vname == "battery") {
                            l.value = Engine.rpm > Engine.maxRpm - Engine.starterRpm ? 1 : 0;
                            l.Upd();
                        } else if (l.vname == "headlight") {
                            if (Engine.rpm > Engine.maxRpm - Engine.starterRpm * .5f) {
                                if (l.value != 0) {
                                    l.value = 0;
                                } else {
                                    l.value = 1;
                                }
                            } else {
                                l.value = 0;
                            }
                            l.Upd();
                        }
                    }
                }
            }

            ledBattery = Engine.rpm < ledBatteryTestRpm;
            // Engine.Upd runs before the i-inputs are written further down, so the engine works
            // with the previous frame's throttle, clutch and gear.
            Engine.Upd(this);

            if (Engine.running) {
                // While running, brake lights follow brake above 0.01, reverse lamps follow gear
                // -1, HLamps stay lit, and smoke scales with rpm up to 200 particles per second at
                // maxRpm.
                if (coolant != null && Engine != null) {
                    coolant.Cool(speed, Engine);
                }

                if (brake > .01f) {
                    FLamp1.material = lampOn2;
                    FLamp2.material = lampOn2;
                    fekLight1.SetActive(true);
                    fekLight2.SetActive(true);
                } else {
                    FLamp1.material = lampOff2;
                    FLamp2.material = lampOff2;
                    fekLight1.SetActive(false);
                    fekLight2.SetActive(false);
                }

                if (gear == -1) {
                    RLamp1.material = lampOn;
                    RLamp2.material = lampOn;
                    reverseLight1.SetActive(true);
                    reverseLight2.SetActive(true);
                } else {
                    RLamp1.material = lampOff;
                    RLamp2.material = lampOff;
                    reverseLight1.SetActive(false);
                    reverseLight2.SetActive(false);
                }

                HLamp1.material = lampOn2;
                HLamp2.material = lampOn2;

                if (m.Settings.BSmoke) {
                    smokeEmission.enabled = true;
                    smokeEmission.rateOverTime = Mathf.InverseLerp(0, Engine.maxRpm, Engine.rpm) * 200;
                }
            } else {
                RLamp1.material = lampOff;
                RLamp2.material = lampOff;
                HLamp1.material = lampOff2;
                HLamp2.material = lampOff2;
                FLamp1.material = lampOff2;
                FLamp2.material = lampOff2;
                fekLight1.SetActive(false);
                fekLight2.SetActive(false);
                reverseLight1.SetActive(false);
                reverseLight2.SetActive(false);
                smokeEmission.enabled = false;
                smokeEmission.rateOverTime = 0;
            }
        }

        // Fuel consumption LEDs
        foreach (ledkijelzoscript cl in leds) {
            if (cl.vname == "consumption") {
                // consumedFuel is divided by deltaTime to give a per-second rate, times the LED's
                // multiplier, then smoothed with its debouncegainlerp.
                float consumption = Engine == null ? 0 : Engine.consumedFuel * (1 / Time.deltaTime) * cl.multiplier;
                cl.value = Mathf.Lerp(cl.value, consumption, cl.debouncegainlerp * Time.deltaTime);
                cl.Upd();
            }
        }

        SBrake.volume = brake * speed * brakeSoundM;
        RB.centerOfMass = centerOfMass.localPosition;
        // Speed is hard-capped at m.maxCarVelocity.
        RB.velocity = Vector3.ClampMagnitude(RB.velocity, m.maxCarVelocity);
        TsteerWheel.localEulerAngles = new Vector3(TsteerWheel.localEulerAngles.x, TsteerWheel.localEulerAngles.y, steer * FsteerM);

        // Interior light switch
        if (interiorLightswitch.turned) {
            // The toggle request is consumed here, so the interior light, its renderers and the
            // click follow one flip per request.
            interiorLightswitch.turned = false;
            interiorLight = !interiorLight;
            LinteriorLight.SetActive(interiorLight);
            if (LinteriorLight2 != null) {
                LinteriorLight2.SetActive(interiorLight);
            }
            SinteriorLightSource.PlayOneShot(turnedRadioSOund);
            if (interiorLightRenderer != null) {
                interiorLightRenderer.material = interiorLight ? lampOn : lampOff;
            }
            foreach (Renderer ir in interiorLightRenderers) {
                ir.material = interiorLight ? lampOn : lampOff;
            }
        }

        if (m.Settings.BSmoke) {
            // With smoke enabled, a finished system is restarted. With smoke disabled, particles
            // are cleared and stopped each frame.
            if (!psSmoke.IsAlive()) {
                psSmoke.Play();
            }
        } else {
            psSmoke.Clear();
            psSmoke.Stop();
        }

        // Headlight switch and ignition
        if (driverSeat != null) {
            if (driving2) {
                // The lights button steps lampak through 0 → 1 → 2 → 0. The Lamp1/Lamp2 renderers
                // light on each press and go dark on the wrap back to 0.
                if (iLightsBDown) {
                    lampak++;
                    SSounds.PlayOneShot(turnedRadioSOund, 1);
                    if (Lamp1 != null) {
                        Lamp1.material = lampOn;
                        Lamp2.material = lampOn;
                    }
                }

                if (lampak > 2) {
                    if (Lamp1 != null) {
                        Lamp1.material = lampOff;
                        Lamp2.material = lampOff;
                    }
                    lampak = 0;
                }

                if (iignition) {
                    // Holding ignition for startingTime turns ignition on and cranks. Releasing
                    // before that toggles ignition with a click. With startingTime 0.5, a 0.2 s
                    // tap toggles and a 0.6 s hold cranks. After a crank, starting clears one
                    // frame after release.
                    if (startingValue < startingTime) {
                        startingValue += Time.deltaTime;
                    } else {
                        ignition = true;
                        starting = true;
                    }
                } else if (lastignition) {
                    if (startingValue < startingTime) {
                        ignition = !ignition;
                        SSounds.PlayOneShot(turnedRadioSOund, 1);
                        startingValue = 0;
                    }
                } else {
                    starting = false;
                    startingValue = 0;
                }

                lastignition = iignition;
            } else {
                starting = false;
                startingValue = 0;
                lastignition = iignition;
            }
        }

        foreach (partslotscript hl in headlights) {
            if (hl.part != null && hl.part.p.headlight != null) {
                // Every fitted headlight part gets the same lampak state.
                hl.part.p.headlight.SwitchState(lampak);
            }
        }

        // Horn
        if (driving2 && ihorn > 0) {
            // Horn volume follows ihorn. Pitch moves from HornPitchMin on the coldest night to
            // HornPitchMax on the warmest day.
            SHornSound.volume = ihorn;
            if (!SHornSound.isPlaying) {
                SHornSound.Play();
            }
            SHornSound.pitch = Mathf.Lerp(HornPitchMin, HornPitchMax, Mathf.InverseLerp(m.napszak.tempNight, m.napszak.tempDay, m.napszak.temp));
        } else {
            SHornSound.Stop();
        }

        // The order matters. Stuff measures speed and avgRpm, ControlStuff applies input, the
        // engine receives this frame's values, and then selectedgr is refreshed before Throttle
        // applies wheel torque.
        Stuff();
        ControlStuff();

        if (!driving) {
            throttle = 0;
            clutch = 0;
            brake = 0;
        }

        if (Engine != null) {
            Engine.iThrottle = throttle;
            Engine.iWheelRpm = avgRpm;
            // The clutch is inverted for the engine, so iClutch 1 means fully engaged.
            Engine.iClutch = 1 - clutch;
            Engine.iGear = selectedgr;
            // gear + 1 must stay within the table, because the same entry supplies freeRun here
            // and the ratio below.
            Engine.iFreeRun = gears[gear + 1].freeRun;
            Engine.iDifferential = differentialRatio;
            Engine.iIgnition = ignition;
            Engine.iStart = starting;
            Engine.iSpeed = speed;
            Engine.iFuel = Tank;
            Engine.igroupScript = groupScript;
        }

        selectedgr = gears[gear + 1].ratio;
        Throttle();

        // Reverse gear whine
        if (Engine == null) {
            SReverseSound.volume = 0;
            SReverseSound.Stop();
        } else if (gear == -1) {
            if (!SReverseSound.isPlaying) {
                SReverseSound.Play();
            }
            // rev is rpm as a fraction of maxRpm. At half of maxRpm, the whine pitch is 1.0 and
            // its volume is halved again by half clutch.
            float rev = Mathf.InverseLerp(0, Engine.maxRpm, Mathf.Abs(Engine.rpm));
            SReverseSound.volume = rev * Engine.SReverseVolume * (1 - clutch);
            SReverseSound.pitch = Mathf.Lerp(.9f, 1.1f, rev);
        } else {
            SReverseSound.volume = 0;
            SReverseSound.Stop();
        }
    }

    

    /// <summary>
    /// The road-following driver. It picks a gear from speed bands, casts forward for obstacles to
    /// brake or reverse, walks mainscript.M.nG.roads as a chain of targets and steers towards the
    /// current one, and for buses with forced automatic mode handles stops and doors. It only
    /// writes input fields, and ControlStuff applies them later in the same Update.
    /// </summary>
    public void AI() {
        if (gameObject.GetComponent<roadscript>() != null && Engine != null) {
            roadscript rs = gameObject.GetComponent<roadscript>();

            // ---------- alap AI input -------------------------------------------
            ithrottle = 1f;
            ibrake = 0f;
            ihandbrakeBDown = BhandBrake;
            iignition = !Engine.running;
            driving = driving2 = true;

            igrDown = ignDown = ig1Down = ig2Down = ig3Down = ig4Down = ig5Down = ig6Down = false;
            ihorn = 0f;
            iclutch = 0f;

            // Scales the shift bands. With maxRpm 6000 and rpmChange 3, kdv is 1. With maxRpm 7200
            // and rpmChange 3, kdv is 1.2, moving the bands to 36, 72, and so on.
            float kdv = (Engine.maxRpm / 6000f) * (Engine.rpmChange / 3f);

            // Band targets are first below 30, second between 31 and 60, and so on. Speeds in the
            // gaps, such as 30–31, press no key and keep the gear. When the target differs, the
            // clutch is pressed and throttle cut, which lets ControlStuff shift. Five-entry tables
            // skip fourth and fifth, and six-entry tables skip fifth.
            if (speed < 30 * kdv) {
                ig1Down = true;
                if (gear != 1) {
                    iclutch = 1;
                    ithrottle = 0;
                }
            } else if (speed < 60 * kdv && speed > 31 * kdv) {
                ig2Down = true;
                if (gear != 2) {
                    iclutch = 1;
                    ithrottle = 0;
                }
            } else if (speed < 80 * kdv && speed > 61 * kdv) {
                ig3Down = true;
                if (gear != 3) {
                    iclutch = 1;
                    ithrottle = 0;
                }
            } else if (speed < 110 * kdv && speed > 81 * kdv && gears.Length != 5) {
                ig4Down = true;
                if (gear != 4) {
                    iclutch = 1;
                    ithrottle = 0;
                }
            } else if (speed > 111 * kdv && gears.Length != 6 && gears.Length != 5) {
                ig5Down = true;
                if (gear != 5) {
                    iclutch = 1;
                    ithrottle = 0;
                }
            }

            // The same night test as the item 127 display: lampak 1 when napszak.t is below 70 or
            // above 1150.
            if (m.napszak.t < 70 || m.napszak.t > 1150)
                lampak = 1;
            else
                lampak = 0;

            // ---------- akadály / közelség ------------------------------------
            float closestObstacle = Mathf.Infinity;

            // A 0.5 m sphere cast and a ray, both 30 m long, start midway between the first two
            // headlights.
            List<RaycastHit> hits = new List<RaycastHit>(
                Physics.SphereCastAll(Vector3.Lerp(headlights[0].transform.position,
                                                   headlights[1].transform.position, .5f),
                                      .5f, transform.forward, 30f));
            hits.AddRange(Physics.RaycastAll(Vector3.Lerp(headlights[0].transform.position,
                                                         headlights[1].transform.position, .5f),
                                             transform.forward, 30f));

            foreach (RaycastHit h in hits) {
                // Hits on this car itself are skipped.
                if (h.collider.gameObject.GetComponentInParent<carscript>() == this ||
                    h.collider.gameObject.GetComponent<carscript>() == this)
                    continue;

                // Mesh colliders count only when they lack both a roadscript and
                // releaseMeshOnDestroy. Every other collider counts.
                if ((h.collider.gameObject.GetComponent<MeshCollider>() != null &&
                     h.collider.gameObject.GetComponent<roadscript>() == null &&
                     h.collider.gameObject.GetComponent<releaseMeshOnDestroy>() == null)
                    || h.collider.gameObject.GetComponent<MeshCollider>() == null) {
                    if (Vector3.Distance(h.point, transform.position) < closestObstacle) {

                        // A hit object with a Rigidbody counts only if the collider itself carries
                        // a carscript or fpscontroller.
                        if (h.collider.GetComponent<Rigidbody>() == null ||
                            (h.collider.GetComponent<Rigidbody>() &&
                             (h.collider.GetComponent<carscript>() != null ||
                              h.collider.GetComponent<fpscontroller>() != null))) {
                            closestObstacle = Vector3.Distance(h.point, transform.position);

                            if ((h.collider.gameObject.GetComponentInParent<carscript>() &&
                                 m.player.Car == h.collider.gameObject.GetComponentInParent<carscript>()) ||
                                h.collider.gameObject.GetComponentInParent<fpscontroller>()) {
                                // Near the player or the player's car, the horn is pressed or
                                // released by Perlin noise at half speed.
                                ihorn = Mathf.Round(Mathf.PerlinNoise(Time.timeSinceLevelLoad * .5f, 0));
                            }
                        }
                    }
                }
            }

            // Elütés elkerülése
            if (closestObstacle < 5) {
                // Below 5 m, the car brakes fully with the clutch in while moving forward above 1
                // km/h. Between 5 and 20 m, brake eases from 1 to 0, so 12.5 m gives 0.5. Beyond
                // 20 m, throttle rises from 0 to 1 by 30 m.
                if (speed > 1 && gear != -1) {
                    ibrake = 1;
                    iclutch = 1;
                    ithrottle = 0;
                }
            } else if (closestObstacle < 20 && gear != -1) {
                ibrake = Mathf.Clamp01((closestObstacle - 5) / 15) * -1 + 1;
                ithrottle = 0;
            } else if (gear != -1) {
                ithrottle = Mathf.Clamp01((closestObstacle - 20) / 10);
            }

            // Ha akadálynál áll meg
            if (speed < 1 && closestObstacle < 25) {
                // When stopped within 25 m of an obstacle, reverse is requested first. Once in
                // reverse, throttle is 1 and the clutch releases from 1 at 0 rpm to 0 at half
                // maxRpm, held at 1 below twice starterRpm.
                ig1Down = ig2Down = ig3Down = ig4Down = ig5Down = ig6Down = ignDown = false;
                ithrottle = 1;
                iclutch = Mathf.Lerp(1, 0, Engine.rpm / (Engine.maxRpm * .5f));

                if (Engine.rpm < Engine.starterRpm * 2)
                    iclutch = 1;

                if (gear != -1) {
                    igrDown = true; iclutch = 1; ithrottle = 0;
                }
            }

            // TNR kereső (célközi pont keresése, ha nincs)
            if (rs.TNR == null) {
                // Without a target, the nearest road node is taken, and this frame ends there.
                float closestDistance = Mathf.Infinity;
                for (int i = 0; i < mainscript.M.nG.roads.Count; i++) {
                    if (mainscript.M.nG.roads[i].g == null || Vector3.Distance(mainscript.M.nG.roads[i].g.transform.position, transform.position) >= closestDistance)
                        continue;

                    closestDistance = Vector3.Distance(mainscript.M.nG.roads[i].g.transform.position, transform.position);
                    rs.TNR = mainscript.M.nG.roads[i].g.transform;
                }
                return;
            }

            // Közelednél következő pont
            if (Vector3.Distance(rs.TNR.position, transform.position) < 10) {

                // Buses remember each reached node as OldPetrolStationPos, which triggers the stop
                // logic below when it holds a buildingscript.
                if (forceAutoTransmission && gameObject.GetComponentInChildren<busdoorscripts>() != null) {
                    rs.OldPetrolStationPos = rs.TNR;
                }

                // The reached node is looked up in the road list, the last match winning, and the
                // next entry becomes the target. At the end of the list the target is cleared, and
                // the next frame picks the nearest node again.
                int index = -1;
                for (int i = 0; i < mainscript.M.nG.roads.Count; i++) {
                    if (mainscript.M.nG.roads[i].g == null || mainscript.M.nG.roads[i].g.transform != rs.TNR)
                        continue;
                    index = i;
                }
                rs.TNR = index != -1 && index + 1 < mainscript.M.nG.roads.Count ? mainscript.M.nG.roads[index + 1].g.transform : null;
            }

            if (rs.TNR == null)
                return;

            // Fordítás és steering
            Transform t = new GameObject().transform;
            // A throwaway child looks at the target. Its local yaw × 7.5, clamped to ±1, becomes
            // the steering input.
            t.SetParent(transform, false);
            t.localPosition = Vector3.zero;
            t.LookAt(rs.TNR);

            float lworth = t.localRotation.ToEuler().y * 7.5f;
            Destroy(t.gameObject);

            lworth = Mathf.Approximately(lworth, 0) ? 0 : lworth;

            isteer = Mathf.Clamp(lworth, -1f, 1f);

            // Kis véletlenszerűség kanyar közeli iránytartásra
            if (gear == -1 || (speed < 60f * kdv && speed > 10 && closestObstacle < 15)) {
                // In reverse, or at 10 km/h up to 60·kdv with an obstacle within 15 m, steering
                // goes to full lock on a side picked by slow Perlin noise.
                isteer = Mathf.PerlinNoise(Time.timeSinceLevelLoad * .1f, 0) < .5f ? -1 : 1;
            }

            // Driver's head looks at the player or the road ahead
            try {
                // The driver figure's head looks at the player within 10 m, otherwise at the
                // target. The −90° turn about its local x axis then corrects its orientation.
                if (driverSeat.transform.GetComponentInChildren<MeshRenderer>() != null && driverSeat.transform.GetComponentInChildren<fpscontroller>() == null) {
                    Transform head = driverSeat.transform.GetComponentInChildren<MeshRenderer>().transform;

                    if (Vector3.Distance(transform.position, mainscript.M.player.transform.position) < 10 && mainscript.M.player.Car != this) {
                        head.LookAt(mainscript.M.player.transform);
                    } else {
                        head.LookAt(rs.TNR);
                    }
                    head.Rotate(-90, 0, 0, Space.Self);

                    // The first dial of the speedometer is given a random value between 100 and
                    // 7500 whenever it reads below 750.
                    if (kmhmeter.part != null && kmhmeter.part.p.meter != null && kmhmeter.part.p.meter.szamlapok[0].value < 750) {
                        kmhmeter.part.p.meter.szamlapok[0].ChangeValue(Random.Range(100f, 7500f));
                    }
                }
            } catch {
                Debug.Log("head error");
            }

            // Indicators start when nearly stopped and are cleared once the car moves above 4 km/h
            // and the blink has passed 2.25.
            if (speed < 2.5f && indicator == 0) {
                indicator = 1;
            }

            if (speed > 4 && indicator > 2.25f) {
                indicator = 0;
            }

            // Busz ajtók kinyitása, beállt állomáson eltörlés
            if (forceAutoTransmission && gameObject.GetComponentInChildren<busdoorscripts>() != null) {
                // At a reached station, the bus brakes, selects neutral, engages the handbrake and
                // opens its doors below 5 km/h. It counts autoLastShifted down, twice as fast with
                // the player aboard, and at zero closes the doors and forgets the station.
                if (rs.OldPetrolStationPos != null && rs.OldPetrolStationPos.GetComponentInChildren<buildingscript>() != null) {
                    ithrottle = 0;
                    ibrake = 1;
                    iclutch = 1;
                    ihandbrakeBDown = !BhandBrake;

                    igrDown = ig1Down = ig2Down = ig3Down = iupshiftDown = idownshiftDown = false;
                    ignDown = true;

                    if (speed < 5) {
                        foreach (busdoorscripts.busdoor d in gameObject.GetComponentInChildren<busdoorscripts>().doors) {
                            if (!d.Bopened) {
                                d.Uopen[0].turned = true;
                            }
                        }
                    }
                    indicator = 0;

                    if (autoLastShifted > 0) {
                        autoLastShifted -= Time.deltaTime;
                        if (player.Car != null && player.Car == this) {
                            autoLastShifted -= Time.deltaTime;
                        }
                    } else {
                        foreach (busdoorscripts.busdoor d in gameObject.GetComponentInChildren<busdoorscripts>().doors) {
                            if (d.Bopened) {
                                d.Uopen[0].turned = true;
                            }
                        }
                        rs.OldPetrolStationPos = null;
                    }
                } else if (rs.TNR != null && rs.TNR.GetComponentInChildren<buildingscript>() != null) {
                    // When approaching a station target, the bus creeps in first gear at 0.125
                    // throttle above 10 km/h. A stop time of 15–50 s is drawn for the countdown.
                    ithrottle = speed > 10 ? .125f : 1;
                    igrDown = false;
                    ignDown = false;
                    ig1Down = true;
                    ig2Down = false;
                    ig3Down = false;
                    autoLastShifted = Random.Range(15f, 50f);
                }

                // Belső lámpa
                if (m.napszak.t < 75 || m.napszak.t > 1155) {
                    // Bus interior light at night, using slightly later thresholds of 75 and 1155.
                    if (!interiorLight) interiorLightswitch.turned = true;
                } else {
                    if (interiorLight) interiorLightswitch.turned = true;
                }

                // Ajtó kinyitása, ha ember áll melene
                if (speed < 2.5f && player.Car == null && Vector3.Distance(player.transform.position, headlights[1].transform.position) < 2.5f &&
                    !gameObject.GetComponentInChildren<busdoorscripts>().doors[0].Bopened) {
                        // The front door opens when the player stands on foot within 2.5 m of the
                        // second headlight while the bus is almost stopped.
                        gameObject.GetComponentInChildren<busdoorscripts>().doors[0].Uopen[0].turned = true;
                    }

                // Bezárás 10 km/h-n
                if (speed > 10) {
                    // Above 10 km/h, open doors get a close request. Where a door is Bsigned, the
                    // current target gains a disabled buildingscript, which the station checks
                    // still detect.
                    foreach (busdoorscripts.busdoor d in gameObject.GetComponentInChildren<busdoorscripts>().doors) {
                        if (d.Bopened) d.Uopen[0].turned = true;
                        if (d.Bsigned && rs.TNR.gameObject.GetComponent<buildingscript>() == null) {
                            rs.TNR.gameObject.AddComponent<buildingscript>();
                            rs.TNR.gameObject.GetComponent<buildingscript>().enabled = false;
                        }
                    }

                    // Nagyobb fék 50 km/h-n
                    if (speed > 50) {
                        // Bus speed limits: above 55 km/h, steering past 0.25 adds brake. The
                        // steering range shrinks to 1 − (speed − 50)/30, at least 0.1, so 65 km/h
                        // allows ±0.5. From 75 km/h throttle drops by (speed − 75)/5, and from 80
                        // km/h brake rises by (speed − 80)/10.
                        if (isteer > .25f && speed >= 55f) {
                            ibrake += ((isteer - .25f) / .75f) * ((speed - 55f) / 10f);
                            ibrake = Mathf.Clamp01(ibrake);
                        }

                        float f = speed - 50f;
                        f /= 30f;
                        f = 1f - f;

                        f = Mathf.Clamp(f, .1f, 1f);
                        isteer = Mathf.Clamp(isteer, f * -1f, f);

                        if (speed >= 75f) {
                            ithrottle -= (speed - 75f) / 5f;

                            ithrottle = Mathf.Clamp01(ithrottle);

                            if (speed >= 80f) {
                                ibrake += (speed - 80f) / 10f;

                                ibrake = Mathf.Clamp01(ibrake);
                            }
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerEnter(Collider c) {
        // Breakable triggers break when the car hits them above 40 km/h, and the car's Rigidbody
        // is passed along to TryBreak.
        if (c.gameObject.GetComponent<breakablescript>() != null && speed > 40f) {
            c.gameObject.GetComponent<breakablescript>().TryBreak(RB);
        }
    }
}
