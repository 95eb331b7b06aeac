/*
 * Turns value into an LED bar: Upd, called from outside, lights each led whose range holds value.
 */
using System.Collections.Generic;
using UnityEngine; //alap

public class ledkijelzoscript: MonoBehaviour {
	[System.Serializable]
	public class led{
		public Renderer r;
		public Material on, off;
		public float minValue, maxValue;
		public bool stayOnAfterMaximum;
	}
	public List<led> leds;
	public string vname;
	public float multiplier;
	public float value;
	public float debouncegainlerp;
	public float minValue, maxValue;
	public bool clamp;

	public void Upd() {
		if (clamp) {
			value = Mathf.Clamp(value, minValue, maxValue);
			// Clamp passes NaN through, and NaN fails both tests, so a NaN value becomes 0.
			if (!(value >= minValue && value <= maxValue)) {
				value = 0;
			}
		}
		foreach (led l in leds) {
			if (value < l.minValue) {
				l.r.material = l.off;
			} else if (value > l.maxValue) {
				if (l.stayOnAfterMaximum) {
					l.r.material = l.on;
				} else {
					l.r.material = l.off;
				}
			} else {
				l.r.material = l.on;
			}

		}
	}
}
