using System.Collections.Generic;
using UnityEngine;

public class utanfutoscript : MonoBehaviour
{
    public Rigidbody RB;
    public Transform CenterOfMass;
    public List<WheelCollider> wheels;
    // Start is called before the first frame update
    void Start()
    {
        // centerOfMass is in the body's local space, hence the conversion from the marker's world
        // position.
        RB.centerOfMass = transform.InverseTransformPoint(CenterOfMass.position);
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var item in wheels)
        {
            item.brakeTorque = 0;
            // A tiny motor torque with brakes released each frame stops the wheel colliders from
            // settling into their resting brake state, so the trailer keeps rolling freely.
            item.motorTorque = 0.01f;
        }
    }
}
