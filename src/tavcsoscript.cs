/*
 * Renders a camera into a per-instance copy of a render texture and shows it on the listed
 * renderers as both main and emission texture. While the V frame counter is above 0, CamS replaces
 * CamR and heat haze follows the settings. OnDestroy releases the texture and the material.
 */
using UnityEngine;

public class tavcsoscript : MonoBehaviour
{
    public float fov;
    public GameObject CamR, CamS;
    public Camera Cam;
    public Material defM;
    public RenderTexture defRt;

    public Renderer[] R;

    public int V;

    public Material M;
    public RenderTexture rt;

    public postprocessingscript heathaze;

    void Start() {
        // The texture and material are copied so that each instance shows only its own camera.
        rt = new RenderTexture(defRt);

        Cam.targetTexture = rt;

        M = new Material(defM);
        M.mainTexture = rt;

        rt.Create();

        M.SetTexture("_EmissionMap", rt);

        foreach(Renderer r in R) {
            r.material = M;
        }
    }

    private void OnDestroy() {
        if(rt != null) {
            rt.Release();
            Destroy(rt);
        }
        Destroy(M);
    }

    void Update() {
        if(V > 0) {
            V--;

            CamR.SetActive(false);
            CamS.SetActive(true);


            heathaze.enabled = mainscript.M.Settings.BHeatHaze;
        } else {
            CamR.SetActive(true);
            CamS.SetActive(false);
        }
    }
}
