/*
 * Explode finds colliders within a radius of 10 × multiplier. It asks each breakablescript on a
 * collider, or on its parent, to break with explosionForce² falling linearly to 0 at the edge.
 * Each distinct rigidbody is then pushed once with an impulse.
 */
using System.Collections.Generic;
using UnityEngine;

public class explosionscript : MonoBehaviour
{
    public float explosionForce;
    public float multiplier;
    /// <summary>
    /// Changes the fields themselves, so repeated calls compound. Example: multiplier 1 and pF 20
    /// give multiplier 2 and a 20-unit radius.
    /// </summary>
    public void Explode(float pF)
    {
        explosionForce *= pF;
        multiplier *= pF*0.1f;
        Explode();
    }
    public void Explode()
    {
        float maxSphere = 10 * multiplier;
        Collider[] nearby = Physics.OverlapSphere(transform.position, maxSphere);
        List<Rigidbody> RB = new List<Rigidbody>();

        foreach (var nearbyObject in nearby)
        {
            // Colliders that share a rigidbody add it only once, so it gets a single impulse.
            if (nearbyObject.attachedRigidbody != null && !RB.Contains(nearbyObject.attachedRigidbody))
            {
                RB.Add(nearbyObject.attachedRigidbody);
            }
            if (nearbyObject.transform.GetComponent<breakablescript>())
            {
                breakablescript breakable = nearbyObject.transform.GetComponent<breakablescript>();
                if (!breakable.destroyed)
                {
                    breakable.TryBreak((explosionForce * explosionForce) * Mathf.InverseLerp(maxSphere, 0, Vector3.Distance(transform.position, breakable.transform.position)));
                }
            }
            else if (nearbyObject.transform.parent != null && nearbyObject.transform.parent.GetComponent<breakablescript>())
            {
                breakablescript breakable = nearbyObject.transform.parent.GetComponent<breakablescript>();
                if (!breakable.destroyed)
                {
                    breakable.TryBreak((explosionForce * explosionForce) * Mathf.InverseLerp(maxSphere, 0, Vector3.Distance(transform.position, breakable.transform.position)));
                }
            }
        }

        foreach (var rb in RB)
        {
            // multiplier also serves as the upwards modifier of the impulse.
            rb.AddExplosionForce(explosionForce * multiplier, transform.position, maxSphere, multiplier, ForceMode.Impulse);
        }

    }
}
