using UnityEngine;

/// <summary>
/// Plays pooled effects by name: its Explosion children (e.g. "Nuke", "Coins10"); a name with no
/// free child plays nothing.
/// </summary>
public class ExplosionManager : MonoBehaviour {
	public static ExplosionManager instance;

	void Awake() {
		instance = this;
	}

	public void ExplodeOne(Vector3 pos, string name, float soundDelay = 0f) {
		foreach (Explosion explosion in GetComponentsInChildren<Explosion>(true)) {
			if (explosion.name == name && !explosion.gameObject.activeSelf) {
				explosion.Play(pos, soundDelay);
				return;
			}
		}
	}
}
