/*
 * Drives a light's intensity from several Perlin noise channels, each mapped into its own range,
 * then combined by maximum, minimum or sum.
 */
using System.Collections.Generic;
using UnityEngine; //alap

public class lightdither : MonoBehaviour {
	public Light light;
	[System.Serializable]
	public class dither {
		public float offsetX;
		public float offsetY;
		public float speed;
		public float speed2;
		public float minThershold;
		public float maxThershold;
		public float minValue, maxValue;
		public float value;
	}
	public List<dither> dithers;
	public bool max;
	public bool min;
	void Start() {
		//initialize values
		if (light == null && GetComponent<Light>() != null) {
			light = GetComponent<Light>();
		}
		for (int i = 0; i < dithers.Count; i++) {
			// Random offsets make each channel sample a different noise track.
			dithers[i].offsetX = Random.Range(0.0f, 1.0f);
			dithers[i].offsetY = Random.Range(0.0f, 1.0f);
		}
	}
	float f;
	private void Update() {
		foreach (dither d in dithers) {
			// The product speed * speed2 sets how fast each sample point moves along X over time.
			f = Mathf.PerlinNoise(d.offsetX + Time.time * d.speed * d.speed2, d.offsetY);
			if (f< d.minThershold) {
				d.value = d.minValue;
			} else if (f > d.maxThershold) {
				d.value = d.maxValue;
			} else {
				// Example: thresholds 0.3 and 0.7, a range of 0 to 2 and noise 0.5 give
				// InverseLerp 0.5, so value is 1.
				d.value = Mathf.Lerp(d.minValue, d.maxValue, Mathf.InverseLerp(d.minThershold, d.maxThershold, f));
			}
		}
		// max is checked before min, and both start from dithers[0], so these modes need at least
		// one entry; with neither set, the values are added.
		if (max) {
			f = dithers[0].value;
			for (int i = 1; i < dithers.Count; i++) {
				if (dithers[i].value > f) {
					f = dithers[i].value;
				}
			}
		}else if (min) {
			f = dithers[0].value;
			for (int i = 1; i < dithers.Count; i++) {
				if (dithers[i].value < f) {
					f = dithers[i].value;
				}
			}
		}  else {
			f = 0;
			for (int i = 0; i < dithers.Count; i++) {
				f += dithers[i].value;
			}
		}
		light.intensity = f;
	}
}
