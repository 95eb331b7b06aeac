/*
 * Sets the rigidbody's centre of mass at start to T's localPosition, falling back to this object's
 * Rigidbody when R is unassigned.
 */
using UnityEngine;

public class setcenterofmass : MonoBehaviour
{
    public Transform T;
    public Rigidbody R;

    void Start()
    {
        if (R == null && gameObject.GetComponent<Rigidbody>() != null)
        {
            R = gameObject.GetComponent<Rigidbody>();
        }
        if (R != null)
        {
            R.centerOfMass = T.localPosition;
        }
    }
}
