/*
 * Registers LIGHT in mainscript.M.lights, showing it only when both street lamp flags are on, and
 * unregisters it on destroy.
 */
using UnityEngine; //alap

public class kozlampa : MonoBehaviour {
	public GameObject LIGHT;
	void Start() {
		mainscript.M.lights.Add(LIGHT);
		LIGHT.SetActive(mainscript.M.kozlampakOn && mainscript.M.kozlampakSwitchedOn);
	}
	private void OnDestroy() {
		if (mainscript.M.lights.Contains(LIGHT)) {
			mainscript.M.lights.Remove(LIGHT);
		}
	}
}
