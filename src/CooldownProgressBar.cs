using UnityEngine;

/// <summary>
/// A power-up's cooldown: the bar shrinks as it runs out, and the object hides itself when done.
/// </summary>
public class CooldownProgressBar : MonoBehaviour {
	public float cooldownPeriod = 10f;
	[HideInInspector]
	public float timeOfLast = -1000f;
	public Transform bar;
	Vector3 fullScale;

	public bool isCoolingDown {
		get { return Time.time - timeOfLast < cooldownPeriod; }
	}

	void Awake() {
		if (bar != null) fullScale = bar.localScale;
	}

	void Update() {
		if (!isCoolingDown) {
			gameObject.SetActive(false);
		} else if (bar != null) {
			bar.localScale = new Vector3(fullScale.x * (1f - (Time.time - timeOfLast) / cooldownPeriod), fullScale.y, fullScale.z);
		}
	}
}
