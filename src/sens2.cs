/*
 * Polls a sphere of the given radius on layers LM each physics step. A hit sets sensed, T to the
 * first collider and T2 to all of them.
 */
using UnityEngine;

public class sens2 : MonoBehaviour
{
    public LayerMask LM;

    public int v;
    public bool sensed;
    public float radius;
    public Collider T;
    public Collider[] T2;
    public Collider[] cols;

    void FixedUpdate()
    {
        if (v > 0)
        {
            v--;
        }
        else
        {
            sensed = false;

            T = null;
            T2 = null;
        }

        // Runs after the clearing branch, so a hit in the same step restores the values at once.
        cols = Physics.OverlapSphere(transform.position, radius, LM);

        if (cols.Length != 0)
        {
            sensed = true;
            v = 3;
            T = cols[0];
            T2 = cols;
        }
    }
}
