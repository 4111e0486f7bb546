using UnityEngine;

/// <summary>
/// Bobs this transform (the truck's tailgate) over the road; OverrideShake makes the bob that many
/// times stronger, fading back, and plays the truck model's bump animation.
/// </summary>
public class SmoothShake : MonoBehaviour {
	public float amplitude = 0.03f, frequency = 3f, fade = 4f;
	[HideInInspector]
	public Animation bumpAnim;
	Vector3 rest;
	float strength = 1f;

	void Awake() {
		rest = transform.localPosition;
	}

	public void OverrideShake(float strength) {
		this.strength = strength;
		if (bumpAnim != null) bumpAnim.Play();
	}

	void Update() {
		strength = Mathf.Max(1f, strength - fade * Time.deltaTime);
		transform.localPosition = rest + Vector3.up * ((Mathf.PingPong(Time.time * frequency, 1f) - 0.5f) * amplitude * strength);
	}
}
