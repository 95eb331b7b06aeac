/*
 * Senses the ground under one car wheel. Each physics step a ray cast down from the wheel
 * classifies the surface as sand or road, and the result drives dust and grass particles plus
 * ground, spring and skid sounds. The counter v keeps ground true for five steps after the last
 * hit. On the first FixedUpdate the particle systems are set to simulate in the car's CustomSpace,
 * or in a scene object named CustomSpace when no Car is set. The sounds use Car multipliers, and
 * slip compares the car's speed with wheel rpm averaged over five samples.
 */
using System.Collections.Generic;
using UnityEngine;

public class talajnezo : MonoBehaviour
{
    public WheelCollider W;
    /// <summary>
    /// Length of the rpm averaging window; set to 5 in Start only when W exists.
    /// </summary>
    int wrpmSmooth;
    [HideInInspector]
    public float wrpm;
    float[] wrpmarray;

    public List<ParticleSystem> grasss;
    public Rigidbody RB;

    /// <summary>
    /// Layer numbers, not masks. A hit on either of these counts as sand, and any other hit in LM
    /// counts as road.
    /// </summary>
    public int sandLayer;
    public int sandLayer2;

    public LayerMask LM;

    public LayerMask LMs;
    public LayerMask LMr;

    public float rayDist;

    public ParticleSystem ps;
    public ParticleSystem.EmissionModule em;
    public ParticleSystem.ShapeModule shape;
    public ParticleSystem.MainModule psM;
    /// <summary>
    /// Dust particles per second for each m/s of body speed.
    /// </summary>
    public float rateM;

    public ParticleSystem grasstrail;
    public ParticleSystem.EmissionModule gem;
    public ParticleSystem.MainModule gM;

    public bool ground;

    public AudioSource GroundSource;
    public AudioSource SpringSource;
    public AudioSource SlideSource;

    [HideInInspector]
    public mainscript m;
    /// <summary>
    /// Counts down from 5 after each ground hit; ground is true while it is above 0.
    /// </summary>
    [HideInInspector]
    public int v;
    [HideInInspector]
    public bool road;

    public carscript Car;
    /// <summary>
    /// Ray length at the previous grounded step, used to measure spring travel.
    /// </summary>
    public float lastDist;

    [HideInInspector]
    public float springv;
    public AudioClip[] springSounds;

    [HideInInspector]
    public float angle;

    /// <summary>
    /// Set once the simulation space is assigned, so that assignment happens once.
    /// </summary>
    bool hasCustom;
    void Start()
    {
        m = mainscript.M;

        if (ps != null)
        {
            em = ps.emission;
            shape = ps.shape;
            psM = ps.main;
        }
        if (grasstrail != null)
        {
            gem = grasstrail.emission;
            gM = grasstrail.main;
        }
        // Falls back to the root's Rigidbody. FixedUpdate repeats this check each step while RB is
        // null.
        if (RB == null && transform.root.GetComponent<Rigidbody>() != null)
        {
            RB = transform.root.GetComponent<Rigidbody>();
        }
        if (W != null)
        {
            wrpmSmooth = 5;
            wrpmarray = new float[wrpmSmooth];
        }
    }
    private void FixedUpdate()
    {
        if (RB == null && transform.root.GetComponent<Rigidbody>() != null)
        {
            RB = transform.root.GetComponent<Rigidbody>();
        }
        if (!hasCustom)
        {
            if (Car != null)
            {
                if (ps != null)
                {
                    psM.customSimulationSpace = Car.CustomSpace;
                }
                if (grasstrail != null)
                {
                    gM.customSimulationSpace = Car.CustomSpace;
                }
                hasCustom = true;
            }
            else
            {
                if (ps != null)
                {
                    psM.customSimulationSpace = GameObject.Find("CustomSpace").transform;
                }
                if (grasstrail != null)
                {
                    gM.customSimulationSpace = GameObject.Find("CustomSpace").transform;
                }
                hasCustom = true;
            }
        }
        // v is read before the ray is cast. On the first hit after being airborne, ground
        // therefore stays false until the next step. After the last hit, v runs 5, 4, 3, 2, 1, so
        // ground holds for five more steps.
        if (v > 0)
        {
            ground = true;
            v--;
        }
        else
        {
            ground = false;
            road = false;
        }

        Ray wheelRay = new Ray(transform.position, -transform.up);
        Debug.DrawRay(wheelRay.origin, wheelRay.direction * rayDist);

        if (ps != null)
        {
            if (m.Settings.BSmoke)
            {
                // Restarts dust whenever it is dead or stopped while smoke is on. Turning smoke
                // off also clears the particles already alive.
                if (!ps.IsAlive() || ps.isStopped) ps.Play();
            }
            else
            {
                if (!ps.isStopped)
                {
                    ps.Clear();
                    ps.Stop();
                }
            }
        }

        if (Physics.Raycast(wheelRay, out RaycastHit hit, rayDist, LM))
        {
            if (hit.collider.gameObject.layer == sandLayer || hit.collider.gameObject.layer == sandLayer2)
            {
                road = false;
                if (ps != null && m.Settings.BSmoke)
                {
                    em.enabled = true;
                    if (RB != null)
                    {
                        // Emission follows speed: rateM 2 at 10 m/s gives 20 particles per second.
                        // The shape faces opposite the velocity, in the particle system's local
                        // space.
                        em.rateOverTime = RB.velocity.magnitude * rateM;
                        shape.rotation = Quaternion.FromToRotation(Vector3.forward, ps.transform.InverseTransformDirection(-RB.velocity)).eulerAngles;
                    }
                }

            }
            else
            {
                road = true;
                if (ps != null && m.Settings.BSmoke)
                {
                    em.enabled = false;
                }
            }
            v = 5;
        }
        else
        {
            if (ps != null && m.Settings.BSmoke)
            {
                em.enabled = false;
            }
        }

        if (grasstrail != null)
        {
            // Grass emission stops while airborne, but the systems are cleared and stopped only
            // when the grass setting is off.
            gem.enabled = ground && m.Settings.BGrass;
            if (m.Settings.BGrass)
            {
                if (!grasstrail.IsAlive()) grasstrail.Play();
            }
            else
            {
                grasstrail.Clear();
                grasstrail.Stop();
            }
        }
        foreach (ParticleSystem p in grasss)
        {
            ParticleSystem.EmissionModule em = p.emission;
            em.enabled = ground && m.Settings.BGrass;
            if (m.Settings.BGrass)
            {
                if (!p.IsAlive()) p.Play();
            }
            else
            {
                p.Clear();
                p.Stop();
            }
        }
        if (GroundSource != null)
        {
            if (ground && RB != null && Car != null)
            {
                if (RB.velocity.magnitude > 1)
                {
                    if (!GroundSource.isPlaying)
                    {
                        GroundSource.Play();
                        // Each start jumps to a random sample in the clip.
                        GroundSource.timeSamples = Random.Range(0, GroundSource.clip.samples);
                    }
                    // Volume reaches full at 5 m/s and is halved on road; without a Car no sound plays.
                    GroundSource.volume = Mathf.InverseLerp(0, 5, RB.velocity.magnitude) * (road ? 0.5f : 1) * Car.groundSoundM;
                }
                else
                {
                    GroundSource.Stop();
                }
            }
            else
            {
                GroundSource.Stop();
            }
        }

        if (SpringSource != null)
        {
            if (ground && Car != null)
            {
                // The ray missed this step while v still holds ground, so hit is empty and the
                // spring sound stops.
                if (hit.transform == null)
                {
                    SpringSource.Stop();
                }
                else
                {
                    float dist = Vector3.Distance(wheelRay.origin, hit.point);
                    float changes = dist - lastDist;
                    // Pitch eases toward 1 plus the change in ray length times springPitchM,
                    // clamped to 0.95..1.05. A change of 0.01 with springPitchM 2 targets 1.02. At
                    // a 0.02 s step it moves a tenth of the way each step.
                    SpringSource.pitch = Mathf.Lerp(SpringSource.pitch, Mathf.Clamp(1f + changes * Car.springPitchM, 0.95f, 1.05f), Time.fixedDeltaTime * 5);
                    // The target volume also scales with fixedDeltaTime.
                    springv = Mathf.Abs(changes) * Car.springSoundM * Time.fixedDeltaTime;
                    SpringSource.volume = Mathf.Lerp(SpringSource.volume, springv, Time.fixedDeltaTime * 5);
                    if (!SpringSource.isPlaying)
                    {
                        SpringSource.timeSamples = Random.Range(0, SpringSource.clip.samples);
                        SpringSource.Play();
                    }
                    lastDist = dist;
                }
            }
            else
            {
                SpringSource.Stop();
            }
        }

        if (SlideSource != null)
        {
            if (ground && RB != null && Car != null)
            {
                float slideVolume = 0;
                float slipVolume = 0;
                // Takes the smaller of the angles to forward and to backward, so straight
                // reversing counts as 0 and pure sideways motion as 90.
                angle = Mathf.Min(Vector3.Angle(RB.velocity, transform.forward), Vector3.Angle(RB.velocity, -transform.forward));
                if (angle > Car.slideAngle)
                {
                    if (!SlideSource.isPlaying)
                    {
                        SlideSource.Play();
                    }
                    // Volume grows with both the angle past slideAngle and the speed. With
                    // slideAngle 30, angle 60 and half of maxSlideVolumeSpeed, it gives 0.5 * 0.5
                    // = 0.25.
                    slideVolume = Mathf.InverseLerp(Car.slideAngle, 90, angle) * Mathf.InverseLerp(0, Car.maxSlideVolumeSpeed, RB.velocity.magnitude);
                }
                if (W != null)
                {
                    // Shifts the history one place, dropping the oldest sample, stores the current
                    // rpm at index 0, and averages all five. The array starts at zeros, so the
                    // first few averages run low.
                    for (int i = wrpmSmooth - 2; i >= 0; i--)
                    {
                        wrpmarray[i + 1] = wrpmarray[i];
                    }
                    wrpmarray[0] = W.rpm;
                    wrpm = 0;
                    for (int i = 0; i < wrpmSmooth; i++)
                    {
                        wrpm += wrpmarray[i];
                    }
                    wrpm /= wrpmSmooth;
                    // rpm * 2πr / 60 gives m/s, and times 3.6 gives km/h. For radius 0.3 at 500
                    // rpm: 1.885 * 500 / 60 ≈ 15.7 m/s ≈ 56.5 km/h, compared against Car.speed.
                    float wrpmX = Mathf.Abs(Car.speed - Mathf.Abs(wrpm) * (W.radius * 2 * Mathf.PI / 60 * 3.6f));
                    // Slip up to CarMinSpeedDif is ignored; above it, slip volume rises to 1 at
                    // CarMaxSpeedDif.
                    if (wrpmX > m.CarMinSpeedDif)
                    {
                        wrpmX = Mathf.InverseLerp(m.CarMinSpeedDif, m.CarMaxSpeedDif, wrpmX);
                        if (!SlideSource.isPlaying)
                        {
                            SlideSource.Play();
                        }
                        slipVolume = wrpmX;
                    }

                }
                // The sum can reach 2, and Mathf.Lerp clamps it to 1 for the pitch.
                float volume = slideVolume + slipVolume;
                if (volume == 0) SlideSource.Stop();
                else
                {
                    if (road)
                    {
                        // The clip and its levels are set every step from the latest road flag.
                        SlideSource.clip = m.SSkidRoad;
                        SlideSource.volume = volume * m.SkidRoadVolume;
                        SlideSource.pitch = Mathf.Lerp(m.SkidRoadPitchMin, m.SkidRoadPitchMax, volume);

                    }
                    else
                    {
                        SlideSource.clip = m.SSkidDirt;
                        SlideSource.volume = volume * m.SkidDirtVolume;
                        SlideSource.pitch = Mathf.Lerp(m.SkidDirtPitchMin, m.SkidDirtPitchMax, volume);
                    }
                }
            }
            else
            {
                SlideSource.volume = 0;
                SlideSource.Stop();
            }
        }
    }
}
