/*
 * Stores a wheel's radius and s1/s2 slip values in its mount data: from the fitted tyre part when
 * present, otherwise the rim's felniRadius and the global defaults on mainscript.M.
 */
using UnityEngine;

public class wheelscript : MonoBehaviour
{
    public dataonmountscript data;
    public partslotscript gumi;
    public float felniRadius;



    public void Refresh()
    {
        if (gumi.part != null && gumi.part.p != null && gumi.part.p.gumi != null)
        {
            data.SetFloat("radius", gumi.part.p.gumi.radius);
            data.SetFloat("s1", gumi.part.p.gumi.slip1);
            data.SetFloat("s2", gumi.part.p.gumi.slip2);
        }
        else
        {
            data.SetFloat("radius", felniRadius);
            data.SetFloat("s1", mainscript.M.WheelSlip1);
            data.SetFloat("s2", mainscript.M.WheelSlip2);
        }
    }
}
