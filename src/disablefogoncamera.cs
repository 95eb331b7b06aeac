/*
 * Turns fog off while this camera renders, then restores the BFog setting afterward.
 */
using UnityEngine;

public class disablefogoncamera : MonoBehaviour
{
    void OnPreRender()
    {
        RenderSettings.fog = false;
    }
    void OnPostRender()
    {
        RenderSettings.fog = mainscript.M.Settings.BFog;
    }
}
