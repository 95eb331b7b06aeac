/*
 * Runs every rendered image of the camera through material M, and in FStart asks the camera for a
 * depth texture only when depthText and the heat-haze setting are both on, otherwise turning it
 * off.
 */
using UnityEngine;

public class postprocessingscript : MonoBehaviour {
    public Material M;
    public bool depthText;
    public Camera C;
    void Start() {
        FStart();
    }

    public void FStart() {
        if (C == null) {
            if (GetComponent<Camera>() != null) {
                C = GetComponent<Camera>();
            }
        }

        if (depthText && C != null && mainscript.M.Settings.BHeatHaze) {
            C.depthTextureMode = DepthTextureMode.Depth;
        } else if (C != null) {
            C.depthTextureMode = DepthTextureMode.None;
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        Graphics.Blit(source, destination, M);
    }
}
