/*
 * Each frame puts the visual wheel T at the WheelCollider's simulated pose, then copies radius and
 * friction stiffness from the mounted wheel part's data onto the collider.
 */
using UnityEngine;

public class wheelgraphicsscript : MonoBehaviour {
    public WheelCollider W;
    public WheelCollider W2;

    public Transform T;
    public partslotscript slot;

	// Use this for initialization
	void Start () {
		// When no collider is assigned, it falls back to a WheelCollider on this same object.
		if(W==null)
        {
            if (GetComponent<WheelCollider>() != null)
            {
                W = GetComponent<WheelCollider>();
            }
        }
	}
	
    public void WheelSize()
    {
        if (slot.part != null && slot.part.p.wheel != null)
        {
            // Reads the same radius, s1 and s2 keys that wheelscript.Refresh stores.
            W.radius = slot.part.p.wheel.data.GetFloat("radius");
            // WheelFrictionCurve is a struct, so copies are edited and then assigned back for the
            // change to take effect.
            WheelFrictionCurve forF = W.forwardFriction;
            WheelFrictionCurve sideF = W.sidewaysFriction;

            forF.stiffness = slot.part.p.wheel.data.GetFloat("s1");
            sideF.stiffness = slot.part.p.wheel.data.GetFloat("s2");
            
            W.forwardFriction = forF;
            W.sidewaysFriction = sideF;
        }
    }

	// Update is called once per frame
	void Update () {
        Graphics();
        WheelSize();
    }

    public void Graphics()
    {
        Quaternion quat;
        Vector3 pos;
        W.GetWorldPose(out pos, out quat);

        if (W2 != null)
        {
            Quaternion quat2;
            Vector3 pos2;
            W2.GetWorldPose(out pos2, out quat2);

            // With a second collider, the wheel sits midway between both poses, while the rotation
            // still comes from W alone.
            pos = (pos + pos2) * 0.5f;
        }

        if (T != null)
        {
            T.position = pos;
            T.rotation = quat;
        }
    }
}
