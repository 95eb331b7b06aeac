/*
 * A valve or cap on a fluid tank. It registers with its tank at Start and keeps a valve openness
 * from 0 to 1, which USE toggles and TUNE adjusts, while UpdCap moves the cap model and switches
 * the open and closed objects to match. Each frame, Update compares the cap's tilt with a pour
 * threshold derived from how full the tank is. When the cap is tilted past that threshold and the
 * valve is open, Update drains Tank.F.C, drives particle emission and colour, and plays the pour
 * sound. Filling() marks a short window during which those effects are not stopped.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;

public class tankcapscript : MonoBehaviour {
    public Sprite img;
    public bool canttube, tube;
    public string nameString;
    public bool filling;
    public int fillingV;
    public bool BforceColor;
    public Color forceColor;
    public float forceColorM;

    public bool canToggle, canTune;
    public int V;

    public AudioClip openSound, closeSound, tekerSound;
    public float openVolume, closeVolume, tekerVolume;

    public bool frot;
    public Vector3 closedRot, openRot;

    public float tuneSpeed, minRate, maxRate, maxSpeed, radius, valve, maxVolume, bounce, dampen;
    public GameObject gtext;

    public string capString;

    public tankscript Tank;
    public ParticleSystem ps, sps;
    public ParticleSystem.MainModule psmain, spsmain;
    public ParticleSystem.EmissionModule em;
    public ParticleSystem.CollisionModule psc;

    public float defPourAngle, pourAngle, rate, angle, angLerp, cLerp, flowA, speed;

    public float poured;

    public AudioSource SSource;

    [System.Serializable]
    public class saveclass:saveloadmanagerscript.saveclass {
        public float valve;
    }

    public List<GameObject> GOpen;
    public List<GameObject> GClosed;

    public Transform TCap, TOpen, TClosed;

    /// <summary>
    /// Any valve above 0 counts as open, so a partly tuned valve closes fully, while opening always
    /// sets it fully open.
    /// </summary>
    public void USE() {
        if(valve > 0) {
            //Open To Closed
            valve = 0;
            mainscript.PlayClipAtPoint(closeSound, transform.position, closeVolume);
        } else {
            //Closed To Open
            valve = 1;
            mainscript.PlayClipAtPoint(openSound, transform.position, openVolume);
        }
        UpdCap();
    }

    public void USE(bool pB) {
        // USE only runs when the valve is not already at the requested extreme: pB true needs
        // valve below 1, and pB false needs valve above 0.
        if((valve > 0 && !pB) || (valve < 1 && pB)) {
            USE();
        }
    }

    public void TUNE(float z) {
        // The sign of z gives the direction. For example, z 1, fluidTuneSpeed 0.1 and tuneSpeed
        // 0.5 give sp 0.05, which moves the valve from 0.3 to 0.35.
        float sp = z * mainscript.M.fluidTuneSpeed * tuneSpeed;
        // This is checked before clamping, so a turn that starts from fully closed or fully open
        // is silent; otherwise the volume is the step size.
        if(valve < 1 && valve > 0) {
            mainscript.PlayClipAtPoint(tekerSound, transform.position, Mathf.Abs(sp));
        }
        valve = Mathf.Clamp(valve + sp, 0, 1);
        UpdCap();
    }

    void Start() {
        // Registering lets the tank destroy this cap when the tank itself is destroyed.
        Tank.TC.Add(this);
        
        // The flow cap is the circle area times 0.025; radius 2 gives about 0.314 litres per
        // second at a fully open valve.
        flowA = radius * radius * Mathf.PI * 0.025f;
        // Particle modules are handles, so setting their properties later in Update writes through
        // to the systems.
        em = ps.emission;
        psmain = ps.main;
        spsmain = sps.main;
        // This needs an object named CustomSpace in the scene, and both systems share its
        // simulation space.
        psmain.customSimulationSpace = GameObject.Find("CustomSpace").transform;
        spsmain.customSimulationSpace = psmain.customSimulationSpace;
        psc = ps.collision;

        UpdCap();
    }

    public float playerAngle;

    public void UpdCap() {
        // The valve tests are complementary, so exactly one of the two object groups is active.
        foreach (GameObject g in GOpen) {
            g.SetActive(valve > 0);
        }
        foreach (GameObject g in GClosed) {
            g.SetActive(valve <= 0);
        }
        if(TCap != null) {
            if(TClosed != null) {
                // Both position and rotation blend linearly with the valve, so a valve of 0.5 puts
                // the cap halfway between the closed and open poses.
                TCap.position = Vector3.Lerp(TClosed.position, TOpen.position, valve);
            }
            if(frot) {
                // With frot set, Euler angles are interpolated directly instead of the closed and
                // open transforms' rotations.
                TCap.localEulerAngles = Vector3.Lerp(closedRot, openRot, valve);
            } else {
                TCap.rotation = Quaternion.Lerp(TClosed.rotation, TOpen.rotation, valve);
            }
        }
    }

    /// <summary>
    /// Unlike USE and TUNE, this sets the valve with no clamping and no sound.
    /// </summary>
    public void SetValve(float pv) {
        valve = pv;
        UpdCap();
    }

    public void Filling() {
        filling = true;
        // Update counts fillingV down once per frame, so filling stays true for about three frames
        // after the last call, and a continuous fill must call this every frame.
        fillingV = 3;
    }

    public bool noText, noAngle, noPour;

    public void PlayFillSound() {
        PlayFillSound(1);
    }

    /// <summary>
    /// The sound is non-looping; if it is already playing, only the volume changes.
    /// </summary>
    public void PlayFillSound(float v) {
        SSource.loop = false;
        SSource.volume = maxVolume * v;
        if(!SSource.isPlaying) {
            SSource.Play();
        }
    }

    public string GetCapString() {
        if(noText) {
            capString = "";
        } else if(Tank.F.C > 0) {
            string round = mainscript.SRound(Tank.F.C, "{0:0.0}"), mround = mainscript.SRound(Tank.F.maxC, "{0:0.0}");
            // A text ending in '0' loses its last two characters, so "5.0" becomes "5" and "5.5"
            // stays as it is.
            if(round[round.Length - 1] == '0') {
                round = round.Substring(0, round.Length - 2);
            }
            if(mround[mround.Length - 1] == '0') {
                mround = mround.Substring(0, mround.Length - 2);
            }
            bool full = false;
            // The tank counts as full when the rounded level and capacity texts match, for example
            // "10" and "10".
            if(round == mround) {
                full = true;
            }
            // Each fluid line is appended only when that component is above 0, with its share from
            // GetPercent rounded to a whole number.
            capString = (nameString.Length > 0 ? nameString + ": \n" : "") + round + (full ? " L (full)" : " / " + mround + " L") + (Tank.F.fuel > 0 ? "\n" + mainscript.SRound(Tank.F.GetPercent(Tank.F.fuel), "{0:0}") + "% Gas" : "") + (Tank.F.oil > 0 ? "\n" + mainscript.SRound(Tank.F.GetPercent(Tank.F.oil), "{0:0}") + "% Oil" : "") + (Tank.F.alcohol > 0 ? "\n" + mainscript.SRound(Tank.F.GetPercent(Tank.F.alcohol), "{0:0}") + "% Alcohol" : "") + (Tank.F.h2o > 0 ? "\n" + mainscript.SRound(Tank.F.GetPercent(Tank.F.h2o), "{0:0}") + "% Water" : "") + (Tank.F.blood > 0 ? "\n" + mainscript.SRound(Tank.F.GetPercent(Tank.F.blood), "{0:0}") + "% Diesel" : "");
        } else {
            capString = (nameString.Length > 0 ? nameString + ": \n" : "") + "empty";
        }
        return capString;
    }

    void Update() {
        if(Tank == null) {
            return;
        }

        if(fillingV > 0) {
            fillingV--;
        } else {
            filling = false;
        }

        // Bounce and dampen are applied only once the V frame counter reaches 0, and are then
        // reapplied every frame.
        if(V > 0) {
            V--;
        } else {
            psc.bounce = bounce;
            psc.dampen = dampen;
        }
        
        // The angle is 0 when the cap points straight up and 180 when it points down.
        angle = Vector3.Angle(Vector3.up, transform.forward);

        cLerp = Mathf.InverseLerp(0, Tank.F.maxC, Tank.F.C);
        if(!noAngle) {
            // A full tank pours at defPourAngle and an empty one only at 100. For example,
            // defPourAngle 60 and half full give pourAngle 80, and an angle of 90 then gives
            // angLerp 0.5.
            pourAngle = Mathf.Lerp(defPourAngle, 100, 1 - cLerp);
            angLerp = Mathf.InverseLerp(pourAngle, 100, angle);
        } else {
            // With noAngle set, tilt is ignored, pouring is at full strength and pourAngle keeps
            // its last value.
            angLerp = 1;
        }

        // The speed is capped at flowA times valve, so a closed valve yields 0.
        speed = Mathf.Clamp(angLerp * mainscript.M.pourSpeed + Tank.F.C * mainscript.M.pourSpeed, 0, flowA * valve);

        if(angle > pourAngle || noAngle) {
            if(valve > 0 && !noPour && !tube) {
                if(Tank.F.C > 0) {
                    psmain.startSpeed = Mathf.Lerp(0, maxSpeed, cLerp * angLerp);

                    if(BforceColor) {
                        psmain.startColor = Color.Lerp(Tank.F.GetColor(), forceColor, forceColorM);
                    } else {
                        psmain.startColor = Tank.F.GetColor();
                    }

                    // Mathf.Lerp clamps speed to the 0 to 1 range, so any speed of 1 or more gives
                    // maxRate.
                    em.rateOverTime = Mathf.Lerp(minRate, maxRate, speed);
                    em.rateOverDistance = Mathf.Lerp(minRate, maxRate, speed) * 2;
                    em.enabled = true;

                    // The drain is per frame; Tank.Upd then clamps the level at 0 and updates the
                    // mass.
                    poured = speed * Time.deltaTime;
                    Tank.F.C -= poured;
                    Tank.Upd();

                    SSource.volume = Mathf.Lerp(0, maxVolume, cLerp * angLerp * valve);
                    if(!SSource.isPlaying) {
                        SSource.Play();
                    }
                } else {
                    em.enabled = false;

                    poured = 0;

                    SSource.Stop();
                }
            } else {
                // While filling is true, emission and sound are left as they are instead of being
                // stopped.
                if(!filling) {
                    em.enabled = false;

                    poured = 0;

                    SSource.Stop();
                }
            }
        } else {
            if(!filling) {
                em.enabled = false;

                poured = 0;

                SSource.Stop();
            }
        }
    }
}
