/*
 * While ScaleTransform is active, lights one led at a time in sequence every upTime seconds and
 * pulses that transform's scale between minScale and maxScale.
 */
using UnityEngine;

public class nyilscript : MonoBehaviour
{
	public Renderer[] leds;
	public float upTime;
	public Material Off;
	public Material On;

	public Transform ScaleTransform;
	public float minScale;
	public float maxScale;
	public float scaleSpeed;
	public float scaleValue;

	public int current;

	float ltime;
	void FixedUpdate(){
		if (ScaleTransform.gameObject.activeSelf) {
			if (Time.time - ltime >= upTime) {
				ltime = Time.time;
				if (current >= leds.Length) {
					current = 0;
				}
				for (int i = 0; i < leds.Length; i++) {
					leds [i].material = Off;
				}
				leds [current].material = On;
				current++;
			}

			scaleValue += Time.deltaTime * scaleSpeed;
			if ((scaleValue > 90) || (scaleValue < -90)) {
				scaleSpeed *= -1;
			}
			// scaleValue swings between about -90 and 90 degrees, and (sin + 1) * 0.5 maps it to
			// 0..1; for example, 0 gives 0.5, which is halfway between the two scales.
			ScaleTransform.localScale = Vector3.one * Mathf.Lerp (minScale, maxScale, Mathf.Clamp ((Mathf.Sin (scaleValue * Mathf.Deg2Rad) + 1f) * 0.5f, 0, 1));
		}
	}
}
