using UnityEngine;

/// <summary>
/// Shakes the camera around the position SetPos remembered while shakeDuration runs down, then
/// puts it back there.
/// </summary>
public class CameraShake : MonoBehaviour {
	public float shakeDuration = 0f;	//Seconds of shaking left
	public float shakeAmount = 0.1f;

	private Vector3 originalPos;

	public void SetPos () {
		// A shake already under way keeps the resting position it started from.
		if (shakeDuration <= 0f) {
			originalPos = transform.localPosition;
		}
	}

	void Update () {
		if (shakeDuration <= 0f) {
			return;
		}

		shakeDuration -= Time.deltaTime;
		if (shakeDuration > 0f) {
			transform.localPosition = originalPos + new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), 0f) * shakeAmount;
		} else {
			shakeDuration = 0f;
			transform.localPosition = originalPos;
		}
	}
}
