/*
 * Tracks a trigger contact: OnTriggerStay sets T and sensed with v = 3, and FixedUpdate clears
 * them once v counts down without a fresh contact.
 */
using UnityEngine;

public class sens : MonoBehaviour
{
    public int v;
    public bool sensed;
    public Transform T;
    void OnTriggerStay(Collider c)
    {
        T = c.transform;
        sensed = true;
        v = 3;
    }
    void FixedUpdate()
    {
        if (v > 0) { v--; }
        else
        {
            T = null;
            sensed = false;
        }
    }
}
