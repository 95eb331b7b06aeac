/*
 * Simulates an engine each frame. Callers fill the i-prefixed input fields, and Update copies and
 * clears them before deriving fuel use, rpm, drive torque (output), engine braking (brakePower),
 * temperature and sounds. Any input not set again before the next Update therefore reads as zero
 * or false. Upd is called separately with a carscript: it moves the engine visuals, computes
 * OilWeak and drains the oil tank, and adds wear when the engine is overrevved while hot. OilWeak
 * and TempWeak reduce torque and stop the engine through canRun at 0.99 or more, while
 * coolantTankscript.Cool changes temp from outside.
 */
using UnityEngine;

public class enginescript : MonoBehaviour
{
    public float autoShiftClutchRpm;
    public float autoShiftMinRpm;
    public float autoShiftMaxRpm;
    public bool NoMotorBrake;
    public float actualFuel;
    public bool debug;
    /// <summary>
    /// Moves each i-prefixed input into its working field and then resets the input, so every value
    /// lasts one Update. noMotorBrake comes from the persistent NoMotorBrake field.
    /// </summary>
    void inputs()
    {
        throttle = iThrottle;
        wheelrpm = iWheelRpm;

        gear = iGear;
        clutch = iClutch;

        differential = iDifferential;
        noMotorBrake = NoMotorBrake;

        ignition = iIgnition;
        speed = iSpeed;
        start = iStart;

        groupScript = igroupScript;
        Fuel = iFuel;
        freeRun = iFreeRun;

        iThrottle = 0;
        iWheelRpm = 0;

        iClutch = 0;
        iGear = 0;

        iDifferential = 0;
        iNoMotorBrake = false;

        iIgnition = false;
        iStart = false;

        iSpeed = 0;

        igroupScript = null;
        iFuel = null;
        iFreeRun = false;
    }
    public bool canRun;
    public float iThrottle;
    public float iWheelRpm;

    public float iClutch;
    public float iGear;

    public bool iFreeRun;

    public float iDifferential;
    public bool iNoMotorBrake;

    public bool iIgnition;
    public bool iStart;

    public float iSpeed;

    public audioBasedOnInteriorsensscript igroupScript;
    public tankscript iFuel;

    public tankscript Fuel;

    public audioBasedOnInteriorsensscript groupScript;

    public float speed;

    public bool running;
    public bool start;

    public float dRpm;

    public bool noMotorBrake;
    public bool freeRun;

    public float differential;

    public float clutch;
    public float throttle;

    public float gear;
    public float wheelrpm;
    public float rpm;

    public bool ignition;

    public float suppliedFuel;
    public float output;
    public float brakePower;

    public bool lastRunning;

    public float starterRpm;
    public float startNm;
    public float startSpeed;

    public float consumptionM;

    public float modifier;

    public float outputchangeUp;
    public float brakechangeUp;
    public float rpmChange;

    public float maxRpm;
    public float maxNm;
    public float maxNmBrake;

    public AnimationCurve torqueCurve;

    public float minSuppliedFuel;
    public float shutdownRpm;

    public float temp;

    public float engineHeatGainMin;
    public float engineHeatGainMax;
    public float engineHeatLoss;
    public float engineHeatLossSpeedModifier;

    public float minOptimalTemp1;
    public float maxOptimalTemp1;

    public float minOptimalTemp2;
    public float maxOptimalTemp2;

    public float lastCoolTime;
    public float nextCoolTime;
    public float coollerp;

    public AudioSource SMotor;
    public AudioSource SAlap;
    public AudioClip SStop;
    public AudioClip SStart;

    public float SStopVolume;
    public float SStartVolume;
    public float SStartMinDist;
    public float SStartMaxDist;


    public float minMotorPitch;
    public float maxMotorPitch;

    public float minAlapPitch;
    public float maxAlapPitch;


    public float SMinAlapRpm;
    public float SMaxAlapRpm;


    public float SMinMotorRpm;
    public float SMaxMotorRpm;

    public float SMaxAlapSound;
    public float SMaxMotorSound;
    public float SReverseVolume;

    public bool noOverHeat;
    public bool twostroke;

    public float oilTolerationMin;
    public float oilTolerationMax;

    public Transform TMove;
    public Transform TRot;

    public float maxEngineVibrate;
    public float maxEngineVibrateSpeed;


    public float maxEngineRotate;


    public tankscript T;
    public float OilWeak;
    public float TempWeak;

    public float OilConsumptionModifier;

    public mainscript.fluid FuelConsumption;
    public float consumedFuel;
   
    float dt;
    /// <summary>
    /// Time the start clip was last played, so the clip only restarts after its full length has
    /// passed.
    /// </summary>
    float lastStarted;
    private void Update()
    {
        dt = Time.deltaTime;
        inputs();
        // canRun uses values left from the previous frame: rpm, OilWeak, TempWeak and actualFuel,
        // which is refreshed only further down.
        canRun = rpm>shutdownRpm && OilWeak<0.99f && TempWeak<0.99f && actualFuel>0.3f;
        
        running = ignition && canRun;

        if (running)
        {
            // Example: minSuppliedFuel 0.2, throttle 0.5 and actualFuel 1 give Lerp(0.2, 1, 0.5) =
            // 0.6. At zero throttle the supply is minSuppliedFuel, the idle level.
            suppliedFuel = Mathf.Lerp(minSuppliedFuel, 1, throttle*actualFuel);
        }
        else
        {
            suppliedFuel = 0;
        }
        // Without a fuel tank, actualFuel becomes 0. That zeroes suppliedFuel below and makes
        // canRun false on the next frame.
        if (Fuel == null) actualFuel = 0;
        else
        {
            actualFuel = Fuel.F.canRun(FuelConsumption, consumptionM*dt*mainscript.M.defConsumption);
            // Consumption uses suppliedFuel before it is scaled by actualFuel. The rate per unit
            // rises from 20% of FuelConsumption.C at rpm 0 to the full rate at maxRpm.
            Fuel.F.C -= consumedFuel = suppliedFuel * dt * mainscript.M.defConsumption * Mathf.Lerp(FuelConsumption.C*0.2f,FuelConsumption.C, Mathf.InverseLerp(0, maxRpm, rpm));
            Fuel.Upd();
        }

        // Scaled a second time, so poor fuel lowers both the target rpm and the torque.
        suppliedFuel *= actualFuel;

        // Target rpm: maxRpm 6000 with suppliedFuel 0.6 gives a dRpm of 3600.
        dRpm = maxRpm * suppliedFuel;


        // In neutral, rpm eases toward dRpm. Holding start pulls rpm up toward starterRpm three
        // times faster.
        if (gear == 0)
        {
            rpm = Mathf.Lerp(rpm, dRpm, rpmChange * dt);
            if (start)
                if (rpm < starterRpm)
                    rpm = Mathf.Lerp(rpm, starterRpm, rpmChange * dt*3);
        }
        else if (start)
        {
            if (rpm < starterRpm)
                rpm = Mathf.Lerp(rpm, starterRpm, rpmChange * dt * 3);
        }
        else
        {
            // In gear, the wheel-side rpm through gear and differential is blended with dRpm by
            // clutch. Clutch 1 ties rpm to the wheels, and clutch 0 leaves it free.
            float dWRPM = Mathf.Abs(wheelrpm * gear * differential);
            // With freeRun, if the wheels turn faster than the engine wants, the clutch is
            // released for this frame. That also zeroes output and brakePower at the end of
            // Update.
            if (freeRun && dRpm < dWRPM) clutch = 0;
            rpm =Mathf.Lerp(rpm, Mathf.Lerp(dRpm, dWRPM, clutch), dt * rpmChange);
        }

        float Nm,bNm;
        // Below 10 rpm the engine gives no drive torque and full engine braking.
        if (rpm < 10)
        {
            bNm = maxNmBrake;
            Nm = 0;
        }
        else
        {
            Nm = Mathf.Clamp(torqueCurve.Evaluate(rpm), 0, maxNm) * suppliedFuel;
            // Braking grows with how far rpm exceeds the target: maxRpm 6000, rpm 4000 and dRpm
            // 1000 give InverseLerp(0, 6000, 3000) = 0.5 of maxNmBrake.
            bNm = maxNmBrake * Mathf.InverseLerp(0, maxRpm, rpm - dRpm);
            if (bNm < 0) bNm = 0;
        }
        if (noMotorBrake) bNm = 0;

        // Torque drops at once but rises gradually at the outputchangeUp rate; brakePower below
        // follows the same rule with brakechangeUp.
        if (output > Nm)
        {
            output = Nm;
        }
        else
        {
            output = Mathf.Lerp(output, Nm, outputchangeUp * dt);
        }

        if (brakePower > bNm)
        {
            brakePower = bNm;
        }
        else
        {
            brakePower = Mathf.Lerp(brakePower, bNm, brakechangeUp * dt);
        }
        if (start)
        {
            // Starter torque is startNm at standstill and falls linearly to 0 at startSpeed.
            // Engine braking is off while starting.
            output = Mathf.Lerp(0, startNm, Mathf.InverseLerp(startSpeed, 0, speed));
            brakePower = 0;

            if (Time.time - lastStarted > SStart.length)
            {
                lastStarted = Time.time;
                // SStartMinDist 0 selects the PlayClipAtPoint overload that takes no distance
                // range.
                if (SStartMinDist == 0)
                {
                    mainscript.PlayClipAtPoint(SStart, transform.position, SStartVolume);
                }
                else
                {
                    mainscript.PlayClipAtPoint(SStart, transform.position, SStartVolume, SStartMinDist, SStartMaxDist);
                }
            }
        }

        temp = Mathf.Clamp(temp, mainscript.M.minCarTemp, mainscript.M.maxCarTemp);
        // noOverHeat caps temp at minOptimalTemp2, where TempWeak is still 0.
        if (noOverHeat && temp > minOptimalTemp2) temp = minOptimalTemp2;

        // Cubed overheat loss: halfway between minOptimalTemp2 and maxOptimalTemp2 gives 0.5³ =
        // 0.125, so output keeps 87.5%.
        TempWeak = Mathf.Pow(Mathf.InverseLerp(minOptimalTemp2, maxOptimalTemp2, temp),3);
        output *= 1 - TempWeak;
        output *= 1 - OilWeak;
        if (running || start)
        {
            // Heat gain is a per-minute rate, divided by 60. It rises from engineHeatGainMin at
            // idle rpm (maxRpm × minSuppliedFuel) to engineHeatGainMax at maxRpm, plus
            // mainscript.M.currentTempM.
            temp += dt * ((Mathf.Lerp(engineHeatGainMin, engineHeatGainMax,Mathf.InverseLerp(maxRpm*minSuppliedFuel,  maxRpm,rpm))+mainscript.M.currentTempM) / 60);
        }

        temp += mainscript.M.calcTempChange(temp, speed*engineHeatLossSpeedModifier, engineHeatLoss);
        if (running)
        {
            // SAlap is full at or below SMinAlapRpm and silent at SMaxAlapRpm, while SMotor fades
            // in between SMinMotorRpm and SMaxMotorRpm.
            SAlap.volume = Mathf.InverseLerp(SMaxAlapRpm, SMinAlapRpm, rpm) * SMaxAlapSound;
            SMotor.volume = Mathf.InverseLerp(SMinMotorRpm, SMaxMotorRpm, rpm) * SMaxMotorSound;

            // Pitch sums two 0-to-1 ramps, so it reaches maxAlapPitch at SMaxAlapRpm and keeps
            // rising unclamped up to twice that rpm. SMotor pitch does the same around maxRpm.
            SAlap.pitch = Mathf.LerpUnclamped(minAlapPitch, maxAlapPitch, Mathf.InverseLerp(0, SMaxAlapRpm, rpm)+Mathf.InverseLerp(SMaxAlapRpm,SMaxAlapRpm*2,rpm));
            SMotor.pitch = Mathf.LerpUnclamped(minMotorPitch, maxMotorPitch, Mathf.InverseLerp(SMinMotorRpm, maxRpm, rpm) + Mathf.InverseLerp(maxRpm, maxRpm * 2, rpm));

            if (!SAlap.isPlaying) SAlap.Play();
            if (!SMotor.isPlaying) SMotor.Play();
        }
        else
        {
            SAlap.Stop();
            SMotor.Stop();
        }

        // Plays the stop clip once, on the frame when running turns false.
        if (lastRunning && !running)
        {
            mainscript.PlayClipAtPoint(SStop, transform.position, SStopVolume);
        }
        lastRunning = running;

        // While a stopped engine is hot, a random cooling clip plays at random intervals. Higher
        // temp raises coollerp, which shifts the interval, volume and pitch ranges from their min
        // settings toward their max settings.
        if (temp>mainscript.M.minCoolSoundTemp && !running && Time.time - lastCoolTime >= nextCoolTime)
        {
            coollerp = Mathf.InverseLerp(mainscript.M.minCoolSoundTemp, mainscript.M.maxCoolSoundTemp, temp);
            nextCoolTime = Random.Range(Mathf.Lerp(mainscript.M.minCoolTimeMin, mainscript.M.maxCoolTimeMin, coollerp),
                                        Mathf.Lerp(mainscript.M.minCoolTimeMax, mainscript.M.maxCoolTimeMax, coollerp));
            lastCoolTime = Time.time;
            mainscript.PlayClipAtPoint(mainscript.M.CarCoolingSounds[Random.Range(0, mainscript.M.CarCoolingSounds.Length)],
                                        transform.position,
                                        Random.Range(Mathf.Lerp(mainscript.M.minCoolVolumeMin, mainscript.M.maxCoolVolumeMin, coollerp),
                                                    Mathf.Lerp(mainscript.M.minCoolVolumeMax, mainscript.M.maxCoolVolumeMax, coollerp)),
                                        Random.Range(Mathf.Lerp(mainscript.M.minCoolPitchMin, mainscript.M.maxCoolPitchMin, coollerp),
                                                    Mathf.Lerp(mainscript.M.minCoolPitchMax, mainscript.M.maxCoolPitchMax, coollerp)),
                                        groupScript==null? mainscript.M.defGroup : groupScript.selectedGroup);
        }

        // Final scaling by modifier and clutch; clutch 0 removes both drive torque and engine
        // braking.
        output *= modifier * clutch;
        brakePower *= modifier * clutch;
    }

    /// <summary>
    /// Same as Upd(C, false), so vibration and rotation scale with rpm.
    /// </summary>
    public void Upd(carscript C)
    {
        Upd(C,false);
    }

    public void Upd(carscript C, bool ignition)
    {
        float maxVibr;
        float maxRot;
        // With ignition false, rotation and vibration scale with rpm/maxRpm. With ignition true,
        // they are at full strength regardless of rpm.
        if (!ignition)
        {
            maxRot = maxEngineRotate * Mathf.InverseLerp(0, maxRpm, rpm);
            maxVibr = maxEngineVibrate * Mathf.InverseLerp(0, maxRpm, rpm);
        }
        else
        {
            maxRot = maxEngineRotate;
            maxVibr = maxEngineVibrate;
        }

        // Rotates TRot by maxRot degrees on each call.
        if (TRot != null) TRot.Rotate(0, 0, maxRot);

        Vector3 nullpoz = Vector3.zero;
        Vector3 current = TMove.localPosition;
        // The target is a random direction from the local origin with length Time.deltaTime. TMove
        // therefore jitters near zero, with a strength set by maxVibr × maxEngineVibrateSpeed.
        Vector3 target = nullpoz + Random.insideUnitSphere.normalized * Time.deltaTime;
        TMove.localPosition = Vector3.Lerp(current, target, maxVibr * maxEngineVibrateSpeed);
        if (C.EngineMove != null)
        {
            C.EngineMove.position = TMove.position;
        }
        if (twostroke)
        {
            // The two-stroke oil ratio in C.Tank is compared with FuelConsumption.oil. Too little
            // oil ramps minMod to 1 at oil − oilTolerationMin, and too much ramps maxMod to 1 at
            // oil + oilTolerationMax. Example: target 0.04, tolerance 0.02 and tank 0.03 give
            // minMod 0.5, squared to 0.25.
            float minMod = Mathf.InverseLerp(FuelConsumption.oil, FuelConsumption.oil - oilTolerationMin, C.Tank.F.oil);
            float maxMod = Mathf.InverseLerp(FuelConsumption.oil, FuelConsumption.oil + oilTolerationMax, C.Tank.F.oil);

            OilWeak = Mathf.Max(minMod * minMod, maxMod);
        }
        else if (T != null)
        {
            // Four-stroke wear starts below 30% of tank capacity in oil and is total at empty.
            OilWeak = Mathf.InverseLerp(T.F.maxC*0.3f, 0, T.F.C*T.F.oil);
        }
        // Cubing keeps mild shortfalls small: the 0.25 above becomes about 0.0156.
        OilWeak = Mathf.Pow(OilWeak, 3);

        // Oil drains only while the tank holds some, and faster as OilConsumptionModifier grows.
        if (T != null && T.F.C>0)
        {
            T.F.C -= mainscript.M.defOilConsumption * OilConsumptionModifier * Time.deltaTime;
            T.Upd();
        }
        
        // Overrev damage needs rpm at or above maxRpm's ten-rpm band and temp at least midway
        // between maxOptimalTemp1 and maxOptimalTemp2.
        if (Mathf.RoundToInt(rpm)/10>=Mathf.RoundToInt(maxRpm)/10 && temp>=maxOptimalTemp1+(maxOptimalTemp2-maxOptimalTemp1)/2)
        {
            // The effect spawns only while OilConsumptionModifier equals 1. Starting from 1, it
            // therefore appears once, on the first overrev frame.
            if (OilConsumptionModifier==1)
            {
                GameObject effect =Instantiate(itemdatabase.d.gdiszgyertya.GetComponentInChildren<flashlightscript>().GON.gameObject, gameObject.transform,false);
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale *= 10;
                effect.SetActive(true);
            }
            // Each second of overrev adds 1 to the oil drain multiplier: three seconds take it
            // from 1 to about 4.
            OilConsumptionModifier += Time.deltaTime;
        }
    }
}
