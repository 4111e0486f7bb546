using UnityEngine;

// Holds the bears' hats as its direct children, named after the outfits' headAccessory.
public class HatPool : MonoBehaviour {
	public static HatPool instance;

	void Awake() {
		instance = this;
	}

	// A hat still in the pool, or null when there is none of that name.
	public Transform GetSpecificHat(string hatName) {
		foreach (Transform hat in GetComponentsInChildren<Transform>()) {
			if (hat.parent == transform && hat.gameObject.name == hatName) {
				return hat;
			}
		}
		return null;
	}

	public void ReturnHat(Transform hat) {
		hat.parent = transform;
	}
}
