/*
 * Keeps a reflection probe in step with the game settings. It registers in
 * mainscript.M.reflections on Start, removes itself on destroy, and applies the current settings
 * through Upd.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering;

public class reflectionsscript : MonoBehaviour
{
    private ReflectionProbe RP;
    private void Start()
    {
        mainscript.M.reflections.Add(this);
        RP = GetComponent<ReflectionProbe>();
        Upd(mainscript.M.Settings.BReflection);
    }
    private void OnDestroy()
    {
        mainscript.M.reflections.Remove(this);
    }
    public void Upd(bool pB)
    {
        RP.enabled = pB;
        // High rate renders all six faces in one update; otherwise one face renders per frame.
        if (mainscript.M.Settings.BHighRate)
        {
            RP.timeSlicingMode = ReflectionProbeTimeSlicingMode.NoTimeSlicing;
        }
        else
        {
            RP.timeSlicingMode = ReflectionProbeTimeSlicingMode.IndividualFaces;
        }
    }

}
