using UnityEngine;

/// <summary>
/// Sways this transform (a game camera) gently about where it rests; TweenedReset eases it back to
/// rest over a second, and the sway starts again from there.
/// </summary>
public class SmoothShake2 : MonoBehaviour {
	public Vector3 sway = new Vector3(0.05f, 0.05f, 0f);
	public float speed = 0.5f;
	Vector3 rest;
	float phase, resetUntil = -1f;

	void Awake() {
		rest = transform.localPosition;
	}

	public void TweenedReset() {
		resetUntil = Time.time + 1f;
		phase = 0f;
	}

	void Update() {
		if (Time.time < resetUntil) {
			transform.localPosition = Vector3.Lerp(transform.localPosition, rest, 5f * Time.deltaTime);
			return;
		}
		phase += speed * Time.deltaTime;
		transform.localPosition = rest + sway * (Mathf.PingPong(phase + 0.5f, 1f) * 2f - 1f);
	}
}
