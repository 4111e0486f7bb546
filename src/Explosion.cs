using UnityEngine;

/// <summary>
/// An effect that shows at a point for a while, with its sound, then hides to be used again.
/// </summary>
public class Explosion : MonoBehaviour {
	public float duration = 2f;
	public string sound;

	public void Play(Vector3 pos, float soundDelay) {
		transform.position = pos;
		gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(sound)) {
			SoundManager.instance.PlaySoundFromResourcesDelayed(sound, null, soundDelay, false, 1f);
		}
		Invoke("Hide", duration);
	}

	void Hide() {
		gameObject.SetActive(false);
	}
}
