using UnityEngine;

/// <summary>
/// Turns this transform about z while doSpin is set, in real time.
/// </summary>
public class Spin : MonoBehaviour {
	public bool doSpin;
	public float speed = 90f;
	float angle, last;

	void Update() {
		float now = Time.realtimeSinceStartup;
		if (doSpin) {
			angle += speed * (now - last);
			transform.localRotation = Quaternion.Euler(0f, 0f, angle);
		}
		last = now;
	}
}
