/*
 * On Start, optionally detaches all children, then destroys its own object after one second unless
 * dontDestroy is set.
 */
using UnityEngine;

public class childunparent : MonoBehaviour
{
    public GameObject g;
    public bool dontDestroy;
    public bool resetrotation;
    public bool manualUnparent;
    void Start()
    {
        if (manualUnparent) transform.DetachChildren();
        if (!dontDestroy) Destroy(gameObject,1);
    }
}
