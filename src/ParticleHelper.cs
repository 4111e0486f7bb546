using UnityEngine;

/// <summary>
/// An effect object: played, it shows for duration seconds (0: until deactivated).
/// </summary>
public class ParticleHelper : MonoBehaviour {
	public float duration = 2f;

	public void ActivateAndPlay() {
		CancelInvoke("Deactivate");
		gameObject.SetActive(true);
		if (duration > 0f) Invoke("Deactivate", duration);
	}

	public void Deactivate() {
		CancelInvoke("Deactivate");
		gameObject.SetActive(false);
	}
}
