/*
 * Records the collider's physic material and the object's layer once, through Start or an earlier
 * FStart call.
 */
using UnityEngine; //alap

public class layerScript : MonoBehaviour {
	public int defLayer;
	public bool started;
	public pickupable p;
	public PhysicMaterial dpm;

	void Start() {
		if (!started) {
			FStart();
		}
	}
	public void FStart() {
		dpm = GetComponent<Collider>().material;
		defLayer = gameObject.layer;
		started = true;
	}
}
