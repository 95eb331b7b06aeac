/*
 * Places Fire straight above this object each frame, at their starting distance.
 */
using UnityEngine; //alap

public class keepcandlelight : MonoBehaviour {
	public Transform Fire;
	public float dist;
	void Start() {
		dist = (transform.position - Fire.position).magnitude;
	}
	void Update() {
		Fire.position = transform.position + Vector3.up * dist;
	}
}
