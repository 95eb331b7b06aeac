using UnityEngine;

/// <summary>
/// Attached to cameras in the game; registers the camera with the main script while it exists.
/// </summary>
public class camscript : MonoBehaviour {
	public bool mirror;  // True if the view requires mirroring
	public bool farCamera;
	public Camera cam;  // Camera on the same object
	public Camera pcam;
	public postprocessingscript[] postprocessing;
	public postprocessingscript depth;

	// Called on start
	void Start () {
		// Overwrites any inspector value for cam with the Camera on this object.
		cam = GetComponent<Camera>();
		// Registration happens in Start, so the camera is missing from Cams until its first frame.
		mainscript.M.Cams.Add(this);
	}
	// Called on destroy
	void OnDestroy() {
		mainscript.M.Cams.Remove(this);
	}
}
