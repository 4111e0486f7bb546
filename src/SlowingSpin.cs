using UnityEngine;

/// <summary>
/// Spins this transform a few whole turns, slowing to a stop, in real time; then sends "SpinDone"
/// to the receiver (the Menu when none is set).
/// </summary>
public class SlowingSpin : MonoBehaviour {
	public float duration = 1f;
	public int turns = 3;
	public GameObject receiver;
	float startTime = -1f;

	public void StartSpin() {
		startTime = Time.realtimeSinceStartup;
	}

	void Update() {
		if (startTime < 0f) return;
		float t = Mathf.Clamp((Time.realtimeSinceStartup - startTime) / duration, 0f, 1f);
		transform.localRotation = Quaternion.Euler(0f, 0f, -360f * turns * (1f - (1f - t) * (1f - t)));
		if (t >= 1f) {
			startTime = -1f;
			(receiver != null ? receiver : Menu.instance.gameObject).SendMessage("SpinDone");
		}
	}
}
