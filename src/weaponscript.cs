/*
 * Runs a gun: Shot checks CanShoot, plays a sound, spends ammo and casts a ray, then applies
 * effects to what it hits. These include particles, a decal, force, breaking, killing an
 * fpscontroller, deflating tyres, exploding or holing tanks and smashing glass. Csoletores moves
 * the barrel-opening value FRValue between 0 and 1, plays edge sounds, and sets bbr once the
 * barrel reaches fully open. It then calls Refresh to pose the barrel and moving parts. CanShoot
 * only allows a shot in the barrel positions enabled by canShoot0/1/2, and Update stops the muzzle
 * flash and the barrel-move loop sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class weaponscript : MonoBehaviour
{

    /// <summary>
    /// Save data for the state that changes in play: ammo, bbr and FRValue.
    /// </summary>
    [System.Serializable]
    public class saveclass : saveloadmanagerscript.saveclass
    {
        public int ammo;
        public bool bbr;
        public float FRValue;
    }



    public Sprite weaponIcon;
    public string Rstring;
    public bool canReload;
    public string ammotype;
    public bool infinite;
    public float force;
    public bool explodeStuffs;
    public float explodeChance;
    public bool hithole;
    public int ammo;
    public int maxAmmo;



    public LayerMask LM;
    public LayerMask LM2;
    public Transform S;
    public AudioClip[] OneShotClip;
    public float audioM;
    public GameObject Spark;
    public GameObject Sand;

    public Light flash;
    public float flashTime;

    public float ShotTime;

    public GameObject bulletHole;
    public GameObject flash2;

    public pickupable P;
    public bool canShoot0, canShoot1, canShoot2;

    private void Update()
    {

        if (flash != null)
        {
            // After the flash has shown for flashTime, the light is hidden and the component
            // disables itself, so Update stops running until Shot re-enables it.
            if (Time.time - ShotTime >= flashTime)
            {
                flash.gameObject.SetActive(false);
                enabled = false;
            }
        }



        // Csoletores sets this countdown to 5 on any nonzero input, so the move-sound check below
        // only runs after input has stopped for 5 frames.
        if (BBcsomozgatasv > 0)
        {
            BBcsomozgatasv--;
            return;
        }

        // Stops the looping move clip once FRValue has not changed since the last Refresh.
        if (SSource != null && SSource.clip == SMove && SSource.isPlaying && FRValue == lastFRValue)
        {
            SSource.Stop();
            SSource.loop = false;
        }


        if (mainscript.trainerVisible == true && Input.GetKeyDown(KeyCode.F8))
        {
            // The physicsGun is added only once, and clearing all three shoot flags makes CanShoot
            // return false from then on.
            if (GetComponent<physicsGun>() == null)
            {
                gameObject.AddComponent<physicsGun>();
                canShoot0 = false;
                canShoot1 = false;
                canShoot2 = false;
            }
        }

    }


    public void Shot()
    {
        if (CanShoot() == true)
        {
            // A BB gun fires only after bbr was set by opening the barrel fully, even when it has
            // ammo.
            if (bbgun == true)
            {
                if (bbr == false)
                {
                    return;
                }
            }
            // The sound, the bbr reset and the hiding of BBAmmo all happen before the ammo check.
            // A shot allowed only by bbr with zero ammo therefore plays and resets them, then
            // returns unless infinite is set.
            mainscript.PlayClipAtPoint(OneShotClip[Random.Range(0, OneShotClip.Length)], S.position, audioM, true);
            bbr = false;
            if (BBAmmo != null)
            {
                BBAmmo.SetActive(false);
            }

            if (ammo > 0)
                ammo -= 1;
            else if (infinite == false)
                return;
            if (flash != null)
            {
                flash.gameObject.SetActive(true);
                enabled = true;
                ShotTime = Time.time;
            }

            Vector3 dir = S.forward;
            Vector3 st = S.position;
            // While held in the right hand, the ray starts from the player's Th transform instead
            // of S. The force below still pushes along S.forward.
            if (P.inRightHand)
            {
                st = mainscript.M.player.Th.position;
                dir = mainscript.M.player.Th.forward;
            }


            RaycastHit raycastHit;
            if (Physics.Raycast(st, dir, out raycastHit, Mathf.Infinity, LM))
            {
                // Hits on layer 17 or 19, or on objects tagged snow, spawn the Sand effect; other
                // hits spawn Spark.
                if (raycastHit.transform.gameObject.layer == 17 || raycastHit.transform.gameObject.layer == 19 || raycastHit.transform.gameObject.tag == "snow")
                {
                    if (Sand != null)
                    {
                        Instantiate(Sand, raycastHit.point, Quaternion.LookRotation(raycastHit.normal));
                    }
                }
                else
                {

                    if (Spark != null)
                    {
                        Instantiate(Spark, raycastHit.point, Quaternion.LookRotation(raycastHit.normal));
                    }
                }
                if (bulletHole != null)
                {
                    // The decal sits 0.01 units off the surface along the normal and is parented
                    // to the hit collider, so it moves with that object.
                    GameObject decal = Instantiate(bulletHole, raycastHit.point + raycastHit.normal * 0.01f, Quaternion.LookRotation(raycastHit.normal));
                    decal.transform.parent = raycastHit.collider.transform;
                }
                if (flash2 != null)
                {
                    Instantiate(flash2, S.position, Quaternion.identity);
                }
                // raycastHit.transform is the attached Rigidbody's transform when there is one, so
                // hitting a child collider pushes the whole body.
                if (raycastHit.transform.GetComponent<Rigidbody>() != null)
                {
                    raycastHit.transform.GetComponent<Rigidbody>().AddForceAtPosition(S.forward * force, raycastHit.point);
                }
                if (raycastHit.transform.GetComponent<breakablescript>() != null)
                {
                    raycastHit.transform.GetComponent<breakablescript>().TryBreak(force);
                }

                if (raycastHit.transform.GetComponent<fpscontroller>() != null)
                {
                    raycastHit.transform.GetComponent<fpscontroller>().Death();
                }

                if (raycastHit.transform.GetComponent<gumiscript>() != null)
                {
                    raycastHit.transform.GetComponent<gumiscript>().radius = 0.2125f;
                }
                else if (raycastHit.transform.GetComponentInParent<carscript>() != null)
                {
                    // Tyres on the hit car are deflated only when their centre lies between 0.2
                    // and 0.35 units from the hit point. For example, a hit 0.3 away deflates the
                    // tyre, but one 0.1 or 0.4 away does not.
                    foreach (gumiscript tyre in raycastHit.transform.GetComponentInParent<carscript>().GetComponentsInChildren<gumiscript>())
                    {
                        if (Vector3.Distance(tyre.transform.position, raycastHit.point) < 0.35f && Vector3.Distance(tyre.transform.position, raycastHit.point) > 0.2f)
                        {
                            tyre.radius = 0.2f;
                            tyre.gameObject.GetComponentInParent<wheelscript>().Refresh();
                            // This is written after Refresh, so the stored radius ends as 0.2
                            // whatever Refresh wrote.
                            tyre.gameObject.GetComponentInParent<wheelscript>().GetComponent<dataonmountscript>().SetFloat("radius", 0.2f);
                            foreach (WheelCollider w in tyre.gameObject.GetComponentInParent<carscript>().GetComponentsInChildren<WheelCollider>())
                            {
                                // Only WheelColliders within 0.1 units of this wheel's position
                                // are shrunk to match.
                                if (Vector3.Distance(w.transform.position, tyre.gameObject.GetComponentInParent<wheelscript>().transform.position) < 0.1f)
                                {
                                    w.radius = 0.2f;
                                }
                            }
                            // Destroy only takes effect at the end of the frame, so the tyre is
                            // first moved 1000 units down and out of the way for the rest of this
                            // frame.
                            tyre.transform.Translate(0, -1000, 0);
                            Destroy(tyre.gameObject);
                        }
                    }
                }


                // At most one tank is collected: from the hit transform, else from the collider
                // itself, else from the collider's parent, taking the first found.
                List<tankscript> tanks = new List<tankscript>();

                if (raycastHit.transform.GetComponent<tankscript>() != null)
                {
                    tanks.Add(raycastHit.transform.GetComponent<tankscript>());
                }

                else if (raycastHit.collider.GetComponent<tankscript>() != null)
                {
                    tanks.Add(raycastHit.collider.GetComponent<tankscript>());
                }
                else if (raycastHit.collider.transform.parent != null && raycastHit.collider.transform.parent.GetComponent<tankscript>() != null)
                {
                    tanks.Add(raycastHit.collider.transform.parent.GetComponent<tankscript>());
                }


                foreach (tankscript t in tanks)
                {

                    // && binds tighter than ||, so alwaysExplode always triggers. Otherwise
                    // explodeStuffs must be set and the roll must fall under explodeChance; with
                    // 0.25, about one hit in four explodes.
                    if (explodeStuffs && Random.Range(0f, 1f) < explodeChance || t.alwaysExplode)
                    {
                        t.TryExplode();
                    }
                    if (hithole && t.noShootHole == false)
                    {
                        // The hole is a tank cap fixed open (valve 1) with toggling, tuning and
                        // text turned off. It is tied to tank t and parented to the hit collider.
                        GameObject hole = Instantiate(mainscript.M.tankcaphole, raycastHit.point + raycastHit.normal * 0.01f, Quaternion.LookRotation(raycastHit.normal));
                        hole.transform.parent = raycastHit.collider.transform;
                        tankcapscript cap = hole.GetComponent<tankcapscript>();
                        cap.canToggle = false;
                        cap.canTune = false;
                        cap.radius = 1.5f;
                        cap.valve = 1f;
                        cap.noText = true;
                        cap.Tank = t;
                        cap.defPourAngle = 5f;

                    }
                }
                // Names are compared in lower case, so "Windshield" or "GLASS" also match.
                if (raycastHit.collider.transform.gameObject.name.ToLower().Contains("wind") || raycastHit.collider.transform.gameObject.name.ToLower().Contains("glass"))
                {
                    raycastHit.collider.transform.gameObject.SetActive(false);
                    // Sibling box colliders named with "wind" within 0.75 units of the hit piece
                    // are hidden with it.
                    foreach (BoxCollider bb in raycastHit.collider.transform.parent.gameObject.GetComponentsInChildren<BoxCollider>())
                    {
                        if (bb.transform.gameObject.name.ToLower().Contains("wind"))
                        {
                            if (Vector3.Distance(bb.transform.position, raycastHit.collider.transform.position) < 0.75f)
                            {
                                bb.gameObject.SetActive(false);
                            }
                        }
                    }
                    if (raycastHit.collider.transform.gameObject.GetComponentInParent<carscript>() != null)
                    {
                        foreach (MeshRenderer mr in raycastHit.collider.transform.gameObject.GetComponentInParent<carscript>().GetComponentsInChildren<MeshRenderer>())
                        {
                            // On a car, every glass-material mesh within 0.75 units of the hit
                            // piece is hidden, and the gbeer break clip plays at its centre.
                            if (mr.material.name.ToLower().Contains("glass"))
                            {
                                if (Vector3.Distance(mr.bounds.center, raycastHit.collider.transform.position) < 0.75f)
                                {
                                    mr.gameObject.SetActive(false);
                                    mainscript.PlayClipAtPoint(itemdatabase.d.gbeer.GetComponent<breakablescript>().clips[0], mr.bounds.center, 1, true);
                                }
                            }
                        }
                    }
                }
                else if (raycastHit.collider.transform.gameObject.GetComponent<MeshRenderer>() != null)
                {
                    if (raycastHit.collider.transform.gameObject.GetComponent<MeshRenderer>().material.name.ToLower().Contains("glass"))
                    {
                        raycastHit.collider.transform.gameObject.SetActive(false);
                        mainscript.PlayClipAtPoint(itemdatabase.d.gbeer.GetComponent<breakablescript>().clips[0], raycastHit.collider.transform.gameObject.GetComponent<MeshRenderer>().bounds.center, 1, 5, 75);
                    }
                }
            }

        }
    }



    public LayerMask LM0;
    [System.Serializable]
    public class Barrel
    {
        public Transform TRotBarrel;
        public float FBarrelMaxAngle;
        public bool inv;
        public float FBarrelRot;
    }
    [System.Serializable]
    public class MovingPart
    {
        public Transform T, T0, T1;
        public bool inv;
    }
    public GameObject BBAmmo;
    /// <summary>
    /// FRValue is the barrel opening, from 0 (closed) to 1 (fully open). lastFRValue is its value
    /// at the last Refresh. FRSpeed scales each input step.
    /// </summary>
    public float lastFRValue, FRValue, FRSpeed;
    public int BBcsomozgatasv;
    public bool bbgun;
    public bool letorhetocso;

    public List<Barrel> Barrels;
    public List<MovingPart> MovingParts;
    public bool bbr;

    public AudioSource SSource;
    public AudioClip SOpen, SOpenEnd, SClose, SMove, SReload;

    /// <summary>
    /// Adds pF * FRSpeed to the opening and clamps it to 0..1. Sounds play on each edge, and each
    /// later edge replaces the clip set by an earlier one in the same call. For example, with
    /// FRValue 0.9, pF 1 and FRSpeed 0.2, the value clamps to 1. Since lastFRValue was 0.9,
    /// SOpenEnd plays and bbr becomes true.
    /// </summary>
    public void Csoletores(float pF)
    {
        if (pF != 0f)
        {
            BBcsomozgatasv = 5;
        }

        FRValue = Mathf.Clamp(FRValue + pF * FRSpeed, 0, 1f);


        // The looping move clip only starts when the source is idle, so it never cuts off an edge
        // sound.
        if ((SMove != null) && FRValue != lastFRValue && !SSource.isPlaying)
        {
            SSource.clip = SMove;
            SSource.Play();
            SSource.loop = true;
        }


        if ((SOpen != null) && (FRValue != 0f) && (lastFRValue == 0f))
        {
            SSource.clip = SOpen;
            SSource.Play();
            SSource.loop = false;
        }

        if ((SOpenEnd != null) && FRValue == 1f && lastFRValue != 1f)
        {
            SSource.clip = SOpenEnd;
            SSource.Play();
            SSource.loop = false;
            bbr = true;
        }
        if ((SClose != null) && FRValue == 0f && lastFRValue != 0f)
        {
            SSource.clip = SClose;
            SSource.Play();
            SSource.loop = false;
        }


        if (bbgun == true)
        {
            // An empty BB gun can be reloaded only while the barrel is more than half open.
            canReload = FRValue > 0.5f && ammo < 1;
        }
        // Refresh must run last, because it copies FRValue into lastFRValue, which the edge checks
        // above compare against.
        Refresh();
    }


    public void Refresh()
    {
        lastFRValue = FRValue;
        foreach (Barrel B in Barrels)
        {
            // With FBarrelMaxAngle 40 and FRValue 0.5, the barrel sits at 20 degrees, or -20 when
            // inv is set.
            B.FBarrelRot = (B.inv ? -1 : 1) * Mathf.Lerp(0, B.FBarrelMaxAngle, FRValue);
            B.TRotBarrel.localEulerAngles = new Vector3(B.FBarrelRot, 0, 0);
        }

        foreach (MovingPart MP in MovingParts)
        {
            MP.T.position = Vector3.Lerp(MP.T0.position, MP.T1.position, MP.inv ? (1f - FRValue) : FRValue);
        }
    }

    public void ReloadBBGun()
    {
        // Sets ammo to exactly one, shows the loaded pellet and clears canReload until Csoletores
        // sets it again.
        ammo = 1;
        BBAmmo.SetActive(true);
        SSource.PlayOneShot(SReload, 1f);
        canReload = false;
    }



    /// <summary>
    /// Returns true only when a round is available (ammo, infinite or a ready BB gun) and the
    /// current opening is allowed. canShoot0 allows fully closed (0), canShoot1 fully open (1) and
    /// canShoot2 anything in between; with only canShoot0 set, FRValue 0.5 gives false.
    /// </summary>
    public bool CanShoot()
    {
        if (ammo > 0 || infinite || (bbgun && bbr))
        {
            if ((canShoot0 && FRValue == 0) ||
                (canShoot1 && FRValue == 1) ||
                (canShoot2 && FRValue > 0 && FRValue < 1)
                )
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
