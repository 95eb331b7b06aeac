/*
 * Drives the depth of field and motion blur of the active post-processing profile each frame from
 * where the view transform h points and how fast its root body moves. The profile is chosen by a
 * setting before its settings are read, so changes go to the live profile.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class postprocesscontrol : MonoBehaviour {

    public LayerMask LM;

    public Transform h;

    public PostProcessProfile PMain, PC64;
    public PostProcessProfile P;

    public float focusDistance;
    public float minFocusDistance;
    public float maxFocusDistance;
    public float nightFocusDistance;
    public float focusLerp;    

    public float outcucc;    

    public float shutter;
    public float minShutter;
    public float maxShutter;
    public float minSpeed;
    public float maxSpeed;
    public float shutterLerp;

    public PostProcessVolume PPV;

    private void Start() {
        PPV = mainscript.M.GetComponent<PostProcessVolume>();
    }

    void Update() {
        P = mainscript.M.Settings.BC64Color ? PC64 : PMain;

        PPV.profile = P;

        RaycastHit RH;
        // The focus target is the nearest hit on LM along h's forward ray, or maxFocusDistance
        // when nothing is hit.
        if (Physics.Raycast(h.position, h.forward, out RH, maxFocusDistance, LM)) {
            focusDistance = RH.distance;
        } else {
            focusDistance = maxFocusDistance;
        }

        // At night the target is capped at nightFocusDistance; in the two transitions the cap
        // blends between the day and night limits by napszak.lerp.
        if (mainscript.M.napszak.este) {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, nightFocusDistance);
        } else if (mainscript.M.napszak.esteledik) {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, Mathf.Lerp(maxFocusDistance, nightFocusDistance, mainscript.M.napszak.lerp));
        } else if (mainscript.M.napszak.reggeledik) {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, Mathf.Lerp(nightFocusDistance, maxFocusDistance, mainscript.M.napszak.lerp));
        }

        DepthOfField DOF;
        P.TryGetSettings(out DOF);

        outcucc = Mathf.Lerp(DOF.focusDistance.value, focusDistance, focusLerp * Time.deltaTime);        

        // With the cursor free, blur is forced on and focus eases toward minFocusDistance by a
        // fixed fraction per frame; otherwise the smoothed target is used and the setting decides.
        if (!mainscript.M.crsrLocked) {
            DOF.enabled.value = true;
            DOF.focusDistance.value = Mathf.Lerp(DOF.focusDistance.value, minFocusDistance, focusLerp*0.1f);
        } else {
            DOF.enabled.value = mainscript.M.Settings.BDof;
            DOF.focusDistance.value = outcucc;
        }
        

        MotionBlur MB = null;
        P.TryGetSettings(out MB);

        if (h.root.GetComponent<Rigidbody>() != null) {
            // Speed goes from m/s to km/h before mapping: minSpeed 0, maxSpeed 100 and 25 m/s give
            // 90 km/h, 0.9 of the way from minShutter to maxShutter.
            shutter = Mathf.Lerp(minShutter, maxShutter, Mathf.InverseLerp(minSpeed, maxSpeed, h.root.GetComponent<Rigidbody>().velocity.magnitude * 3.6f));
        } else {
            shutter = minShutter;
        }
        shutter = Mathf.Lerp(MB.shutterAngle.value, shutter, shutterLerp * Time.deltaTime);
        MB.shutterAngle.value = shutter;
    }
}
