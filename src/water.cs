using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the tropical map's terrain, whose collider is made a trigger: bodies inside it are slowed and
/// sink slowly, as in water.
/// </summary>
public class water : MonoBehaviour
{
    public float drag = 2f;
    public float buoyancy = 0.8f;
    // OnTriggerStay comes once per collider, so a body with several colliders is acted on once a step.
    HashSet<Rigidbody> done = new HashSet<Rigidbody>();

    void FixedUpdate()
    {
        done.Clear();
    }

    void OnTriggerStay(Collider other)
    {
        Rigidbody rb = other.attachedRigidbody;
        if (rb == null || !done.Add(rb)) return;
        // Damps the velocity and lifts against most of gravity, so the body sinks slowly.
        rb.velocity *= 1f - Mathf.Clamp01(drag * Time.fixedDeltaTime);
        rb.AddForce(-Physics.gravity * buoyancy, ForceMode.Acceleration);
    }
}
