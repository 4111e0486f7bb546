using UnityEngine;

/// <summary>
/// Shakes this transform around where it rests for a while, in real time, so it also shakes
/// menus while the game is paused.
/// </summary>
public class CameraShake : MonoBehaviour {
	public float amount = 0.3f;
	Vector3 rest;
	float endAt = -1f;

	public void QuickShake(float duration) {
		if (endAt < 0f) rest = transform.localPosition;
		endAt = Time.realtimeSinceStartup + duration;
	}

	void Update() {
		if (endAt < 0f) return;
		if (Time.realtimeSinceStartup >= endAt) {
			transform.localPosition = rest;
			endAt = -1f;
		} else {
			transform.localPosition = rest + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
		}
	}
}
