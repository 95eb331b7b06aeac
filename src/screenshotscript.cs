/*
 * Takes two screenshots per key press into persistentDataPath, named TLDSCRNSHT_ plus a timestamp:
 * one with ps enabled, suffixed _depth, and one with it disabled.
 */
using UnityEngine;

public class screenshotscript : MonoBehaviour
{
    public postprocessingscript psnext;
    public postprocessingscript ps;

    /// <summary>
    /// Counts down once per frame from 4: enable ps, capture, disable ps, capture. It only advances
    /// while ps is set.
    /// </summary>
    public int grab;

    public string sname, sdate;
    void Start()
    {
        sname = Application.persistentDataPath + "/TLDSCRNSHT_";
    }
    void Update()
    {
        if (grab == 0)
        {
            // A component waiting in psnext replaces ps only while no capture is running.
            if (psnext != null)
            {
                ps = psnext;
                psnext = null;
            }

            if (Input.GetButtonDown("ScreenShot"))
            {
                grab = 4;
                sdate = System.DateTime.Now.ToString("yyyy-MM-dd_HHmm_ss");
            }
        }
        if (ps != null)
        {
            if (grab == 4)
            {
                ps.enabled = true;
                grab -= 1;
            }
            else if(grab == 3)
            {
                ScreenCapture.CaptureScreenshot(sname + sdate + "_depth.png");
                grab -= 1;
            }
            else if (grab == 2)
            {
                ps.enabled = false;
                grab -= 1;
            }
            else if (grab == 1)
            {
                ScreenCapture.CaptureScreenshot(sname + sdate + ".png");
                grab -= 1;
            }
        }
    }
}
