/*
 * Connects an object to a point through a ConfigurableJoint and keeps it there, detaching and
 * attaching again when the connection breaks. Every Attach overload ends in Attach(Transform),
 * first setting the target, ignoring collisions with a given collider or aligning to a surface
 * normal. While attached, Update holds the object at its point; when the joint is missing, has
 * lost its body, or the point's root object has changed, it makes a new point, detaches, and
 * attaches there 0.1 s later. With ConnectCars, point becomes stayInPlace and the given point is
 * kept as originalTarget, whose root supplies the connected body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class attachablescript : MonoBehaviour
{
    public Transform defParent;
    public bool ConnectCars;
    public Transform stayInPlace;
    public attachTargetscript target;
    public attachTargetscript lastTarget;
    public bool snapYtoNormal;
    public bool faceDir;
    public bool lockRotation;
    public bool onlyToPoint;
    public string[] tipus;
    public Rigidbody RB;
    public ConfigurableJoint J;
    public bool attached;
    public Transform point;
    public Transform lastRoot;
    public bool reatach;
    public Transform reatachPoint;
    /// <summary>
    /// Time at which a reattach was scheduled; Update waits 0.1 s from it.
    /// </summary>
    public float time;
    /// <summary>
    /// This object's colliders: made to ignore the attached collider, switched off while waiting to
    /// reattach and switched on again by Attach.
    /// </summary>
    public List<Collider> C;
    public Collider attachedC;
    public Transform originalTarget;

    private void Start()
    {
        // Falls back to the current parent and to this object's own rigidbody when none are set.
        if (defParent == null)
        {
            defParent = transform.parent;
        }

        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
    }

    private void Update()
    {
        // During the 0.1 s wait the object is pinned at reatachPoint with its colliders off;
        // afterwards it attaches there again with the same collider, and with its last target when
        // there is one.
        if (reatach)
        {
            if (Time.time - time >= 0.1f)
            {
                if (lastTarget != null)
                {
                    Attach(reatachPoint, attachedC, lastTarget);
                }
                else
                {
                    Attach(reatachPoint, attachedC);
                }
                reatach = false;
            }
            else
            {
                transform.position = reatachPoint.position;
                foreach (var c in C)
                {
                    c.enabled = false;
                }
            }
        }
        else if (attached)
        {
            // lastTarget outlives Detach, which clears target, so a later reattach can restore it.
            if (target != null) lastTarget = target;
            // If the point object has been destroyed, the attachment just ends and no reattach is
            // scheduled.
            if (point == null)
            {
                Detach();
                return;
            }
            else
            {
                transform.position = point.position;
            }


            if (J != null && J.connectedBody != null)
            {
                // Keeps the connected anchor on the point's current position in the body's local
                // space, so the joint follows the point if it moves on that body.
                J.connectedAnchor = J.connectedBody.transform.InverseTransformPoint(point.position);
            }

            // Reattach is scheduled when there is no joint, its body is gone, or the point now
            // sits under a different root object than last frame.
            if (J == null || (J != null && J.connectedBody == null ||
                              point.root != lastRoot)) //extract, attach closer to base (dont rotate)
            {
                if (point != null)
                {
                    // A new transform copies the current spot (originalTarget's with ConnectCars)
                    // so that it survives Detach, which destroys the point itself.
                    reatachPoint = new GameObject().transform;
                    if (ConnectCars)
                    {
                        reatachPoint.parent = originalTarget.parent;
                        reatachPoint.position = originalTarget.position;
                    }
                    else
                    {
                        reatachPoint.parent = point.parent;
                        reatachPoint.position = point.position;
                    }

                    reatach = true;
                    time = Time.time;
                }

                Detach();
            }

            if (point != null) lastRoot = point.root;
        }
    }

    /// <summary>
    /// Picks the body for the joint: the rigidbody on the root of originalTarget (with ConnectCars)
    /// or of point. If that root has none, a kinematic, gravity-free rigidbody of mass 2 is added
    /// to point, so the joint always gets a body. The connected anchor is then point's position in
    /// that body's local space. J must already exist, so Attach calls this only after creating it.
    /// </summary>
    public void RefreshRB()
    {
        Transform attachedTo = null;
        if (ConnectCars)
        {
            attachedTo = originalTarget;
        }
        else
        {
            attachedTo = point;
        }
        Rigidbody rb;
        if (attachedTo.root.GetComponent<Rigidbody>() != null)
        {
            rb = attachedTo.root.GetComponent<Rigidbody>();
        }
        else
        {
            rb = point.gameObject.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.isKinematic = true;
            rb.mass = 2;
            rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }

        J.connectedBody = rb;
        J.connectedAnchor = J.connectedBody.transform.InverseTransformPoint(point.position);
    }
    
    /// <summary>
    /// Attaches to a fresh attachPoint that copies the target's parent, position and rotation, so
    /// the point that Detach later destroys is a copy and not the target's own transform.
    /// </summary>
    public void Attach(attachTargetscript Ptarget)
    {
        target = Ptarget;
        Transform Ppoint = new GameObject().transform;
        Ppoint.gameObject.name = "attachPoint";
        Ppoint.parent = Ptarget.target.parent;
        Ppoint.position = Ptarget.target.position;
        Ppoint.rotation = Ptarget.target.rotation;
        Attach(Ppoint, Ptarget);
    }

    /// <summary>
    /// These overloads only set target before delegating; the overloads without one keep whatever
    /// target is already set.
    /// </summary>
    public void Attach(Transform Ppoint, attachTargetscript Ptarget)
    {
        target = Ptarget;
        Attach(Ppoint);
    }
    public void Attach(Transform Ppoint, Collider pC, attachTargetscript Ptarget)
    {
        target = Ptarget;
        Attach(Ppoint, pC);
    }
    
    public void Attach(Transform Ppoint, RaycastHit hit, attachTargetscript Ptarget)
    {
        target = Ptarget;
        Attach(Ppoint, hit);
    }

    /// <summary>
    /// Collisions between this object's colliders and the collider it attaches to are ignored until
    /// Detach turns them back on.
    /// </summary>
    public void Attach(Transform Ppoint, Collider pC)
    {
        attachedC = pC;
        if (C != null && attachedC != null)
        {
            foreach (var c in C)
            {
                Physics.IgnoreCollision(c, attachedC);
            }
        }

        Attach(Ppoint);
    }
    
    public void Attach(Transform Ppoint, RaycastHit hit)
    {
        attachedC = hit.collider;
        if (C != null && attachedC != null)
        {
            foreach (var c in C)
            {
                Physics.IgnoreCollision(c, attachedC);
            }
        }

        if (snapYtoNormal)
        {
            // Starts from this object's rotation, then tilts it until its up axis matches the hit
            // surface's normal.
            Ppoint.rotation = transform.rotation;
            Ppoint.up = hit.normal;
        }

        Attach(Ppoint);
    }

    /// <summary>
    /// Marks the object attached, chooses the point, moves the object onto it, then builds and
    /// configures a new joint.
    /// </summary>
    public void Attach(Transform Ppoint)
    {
        attached = true;
        if (ConnectCars)
        {
            originalTarget = Ppoint;
        }
        
        point = ConnectCars ? stayInPlace : Ppoint;
        lastRoot = point.root;
        transform.position = point.position;
        if (faceDir)
        {
            transform.rotation = point.rotation;
            transform.position = point.position;
        }

        // Without its own rigidbody, the joint goes on the point's root object; otherwise it goes
        // on this object, and J.transform differs accordingly.
        if (GetComponent<Rigidbody>() == null)
        {
            J = point.root.gameObject.AddComponent<ConfigurableJoint>();
        }
        else
        {
            J = gameObject.AddComponent<ConfigurableJoint>();
        }

        J.autoConfigureConnectedAnchor = false;
        // With ConnectCars the anchor is stayInPlace's position in the joint owner's local space;
        // otherwise it is the owner's origin.
        if (ConnectCars)
        {
            J.anchor = J.transform.InverseTransformPoint(point.position);
        }
        else
        {
            J.anchor = Vector3.zero;
        }
        RefreshRB();

        if (lockRotation)
        {
            J.angularXMotion = ConfigurableJointMotion.Locked;
            J.angularYMotion = ConfigurableJointMotion.Locked;
            J.angularZMotion = ConfigurableJointMotion.Locked;
        }
        else
        {
            J.angularXMotion = ConfigurableJointMotion.Free;
            J.angularYMotion = ConfigurableJointMotion.Free;
            J.angularZMotion = ConfigurableJointMotion.Free;
        }

        // Movement along every axis is locked, and rotation only with lockRotation; projection
        // pulls the bodies back when they drift apart.
        J.xMotion = ConfigurableJointMotion.Locked;
        J.yMotion = ConfigurableJointMotion.Locked;
        J.zMotion = ConfigurableJointMotion.Locked;
        J.projectionMode = JointProjectionMode.PositionAndRotation;
        J.enablePreprocessing = false;
        J.enableCollision = false;
        // Turns back on the colliders that were switched off while waiting to reattach.
        foreach (var c in C)
        {
            c.enabled = true;
        }
    }

    /// <summary>
    /// Ends the attachment: removes the joint and the temporary point, clears target while keeping
    /// lastTarget, and restores collisions with attachedC; attachedC itself stays set so a
    /// scheduled reattach can ignore the same collider again.
    /// </summary>
    public void Detach()
    {
        if (ConnectCars)
        {
            transform.parent = defParent;
        }
        attached = false;
        target = null;
        if (J != null)
        {
            Destroy(J);
        }
        // With ConnectCars, point is stayInPlace, which must survive detaching; the given point
        // was kept as originalTarget and goes instead.
        if (point != null && !ConnectCars)
        {
            Destroy(point.gameObject);
        }
        else if (ConnectCars && originalTarget != null)
        {
            Destroy(originalTarget.gameObject);
        }

        if (attachedC != null)
        {
            foreach (var c in C)
            {
                Physics.IgnoreCollision(c, attachedC, false);
            }
        }
    }

    [Serializable]
    public class saveclass : saveloadmanagerscript.saveclass
    {
        /// <summary>
        /// Stores the save record of the target this object is attached to.
        /// </summary>
        public attachTargetscript.saveclass target;
    }
}
