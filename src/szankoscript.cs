/*
 * Drives a sled. While a seat without an engine is occupied and the cursor is locked, steering and
 * throttle become turning and pushing forces, the sled gets a higher mass, and wheel colliders
 * replace the plain colliders. An engine on a seat or on the sled is fuelled from a tank the
 * player carries, kept running, and used to scale the push while W is held. lastSeated makes the
 * collider swap happen only when the seating changes. FixedUpdate applies the forces and, while
 * seated, turns sideways velocity toward the heading.
 */
using UnityEngine;

public class szankoscript : MonoBehaviour
{
    public GameObject Colliders;
    public GameObject Wheels;
    public WheelCollider[] wheelColliders;

    public Rigidbody RB;

    public bool seated;

    public bool lastSeated;

    public seatscript[] seats;

    public float rotSpeed;

    public float pushSpeed;

    

    public float rot;
    public float push;

    public float velocityAlignRate;

    public float soundDist;
    public LayerMask lm;

    public AudioSource Source;
    public float speedSoundMin;
    public float speedSoundMax;

    public float speed;
    void Update()
    {
        seated = false;
        enginescript engine = null;
        // The loop stops at the first occupied seat without an engine, so engines on later seats
        // are missed. The fallback below searches the whole sled.
        foreach (seatscript s in seats)
        {
            if (s.inUse && s.GetComponentInChildren<enginescript>() == null)
            {
                seated = true;
                break;
            }
            if (s.GetComponentInChildren<enginescript>())
            {
                engine = s.GetComponentInChildren<enginescript>();
            }
        }
        if (engine == null && gameObject.GetComponentInChildren<enginescript>())
        {
            engine = gameObject.GetComponentInChildren<enginescript>();
        }
        if (seated && mainscript.M.crsrLocked)
        {
            // The steering sign flips when velocity points more than 90 degrees from forward.
            // Vector3.Angle returns 0 for zero velocity, so a stationary sled counts as going
            // forward.
            rot = mainscript.M.isteer * (Vector3.Angle(transform.forward, RB.velocity) < 90 ? 1 : -1);
            push = mainscript.M.ithrottle - mainscript.M.ibrake;
            // The sled is heavier while ridden (80) than while empty (10).
            RB.mass = 80;
        }
        else
        {
            RB.mass = 10;
            rot = 0;
            push = 0;
        }


        speed = RB.velocity.magnitude;
        // Sound needs ground within soundDist below the sled. Volume runs from 0 at speedSoundMin
        // to 1 at speedSoundMax, so with min 1 and max 5, a speed of 3 gives 0.5.
        if (mainscript.M.crsrLocked && Physics.Raycast(transform.position, -transform.up, soundDist, lm))
        {
            if (speed > speedSoundMin)
            {
                if (!Source.isPlaying)
                {
                    Source.Play();
                }
                Source.volume = Mathf.InverseLerp(speedSoundMin, speedSoundMax, speed);
            }
            else
            {
                Source.volume = 0;
                Source.Stop();
            }
        }
        else
        {
            Source.volume = 0;
            Source.Stop();
        }


        if (seated)
        {
            if (!lastSeated)
            {
                Colliders.SetActive(false);
                Wheels.SetActive(true);
                
                for (int i = 0; i < wheelColliders.Length; i++)
                {
                    wheelColliders[i].motorTorque = 0.01f;
                }
            }
            // This is the base push; an engine with W held replaces it below.
            pushSpeed = 8000;
            if (engine != null)
            {


                
                    try{
                        // Any carried item with a tank becomes the fuel source, and the last one
                        // in the inventory wins. A tank held in the hand overrides them all.
                        foreach (pickupable p in mainscript.M.player.inventory)
                        {
                            if (p != null && p.tank != null)
                            {
                                engine.iFuel = p.tank;
                            }
                        }
                        if (mainscript.M.player.pickedUp != null && mainscript.M.player.pickedUp.tank != null)
                        {
                            engine.iFuel = mainscript.M.player.pickedUp.tank;
                        }
                        else if (mainscript.M.player.pickedUp != null && mainscript.M.player.pickedUp.gameObject.GetComponentInChildren<meterscript>() != null)
                        {
                            // Otherwise a held meter shows forward speed in km/h: 5 m/s times 3.6
                            // reads 18.
                            mainscript.M.player.pickedUp.gameObject.GetComponentInChildren<meterscript>().mutatok[0].value = Vector3.Project(RB.velocity, transform.forward).magnitude * 3.6f;
                        }
                    }
                    catch
                    {
                        Debug.Log("error trying to fuel");
                    }
                
                if (engine.Fuel != null)
                {
                    engine.canRun = true;
                    engine.running = true;
                    engine.ignition = true;
                    engine.iThrottle = 0;
                    engine.iIgnition = true;
                    engine.iGear = 0;
                    // Whenever rpm falls below 75% of starter rpm, it is reset to starter rpm and
                    // the start sound plays again.
                    if (engine.rpm < engine.starterRpm * 0.75f)
                    {
                        engine.iStart = true;
                        engine.rpm = engine.starterRpm;
                        mainscript.PlayClipAtPoint(engine.SStart, transform.position, engine.SStartVolume);
                    }
                    if (engine.TRot != null)
                    {
                        // Turns TRot each frame by maxEngineRotate scaled by rpm over maxRpm.
                        engine.TRot.Rotate(0, 0, engine.maxEngineRotate * Mathf.InverseLerp(0, engine.maxRpm, engine.rpm));
                    }
                    else if (engine.twostroke)
                    {
                        // Oil weakness. minoil rises to 1 as the oil share falls oilTolerationMin
                        // below the required value, and maxoil as it rises oilTolerationMax above
                        // it. The lean side is squared, so halfway lean gives 0.25 and halfway
                        // rich gives 0.5.
                        float minoil = Mathf.InverseLerp(engine.FuelConsumption.oil, engine.FuelConsumption.oil - engine.oilTolerationMin, engine.Fuel.F.oil);
                        float maxoil = Mathf.InverseLerp(engine.FuelConsumption.oil, engine.FuelConsumption.oil + engine.oilTolerationMax, engine.Fuel.F.oil);
                        engine.OilWeak = Mathf.Max(minoil * minoil, maxoil);
                    }
                    engine.iDifferential = 4.4f;

                    // Needs actualFuel above 0.75 and ground within 1 unit below a point 2 units
                    // ahead of the sled.
                    if (Input.GetKey(KeyCode.W) && engine.actualFuel > 0.75f && Physics.Raycast(transform.position + transform.forward * 2, -Vector3.up, 1))
                    {
                        engine.iThrottle = 1;
                        // Push grows with rpm and temp, shrinks as rpmChange grows, and is
                        // quartered for a two-stroke.
                        pushSpeed = engine.rpm * 10 * (3 / engine.rpmChange) * engine.temp * (engine.twostroke ? 0.25f : 1);
                    }
                }
            }
        }
        else
        {
            if (lastSeated)
            {
                Colliders.SetActive(true);
                Wheels.SetActive(false);
            }
        }

        lastSeated = seated;

    }
    Vector3 rv;
    void FixedUpdate()
    {
        RB.AddForce(transform.forward * push * pushSpeed * Time.fixedDeltaTime);
        RB.AddForceAtPosition(transform.right * rotSpeed * rot, transform.forward * 10 * Time.fixedDeltaTime);
        RB.AddForceAtPosition(-transform.right * rotSpeed * rot, -transform.forward * 10 * Time.fixedDeltaTime);
        if (seated)
        {
            // The sideways part of velocity is pushed against and its size redirected forward. The
            // factor is 0 within 5 degrees of the heading and full at 90, so 47.5 degrees gives
            // half.
            rv = Vector3.Project(RB.velocity, transform.right) * velocityAlignRate * Mathf.InverseLerp(5, 90, Vector3.Angle(transform.forward, RB.velocity));
            RB.AddForce(-rv + transform.forward*rv.magnitude);
        }
    }
}
