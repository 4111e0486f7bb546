/*
 * Finds the direct children once and keeps their resting positions. Explode shows them and gives
 * each an outward velocity, and Update moves them under gravity. Once duration passes, Reconstruct
 * puts them back and hides them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blows a model's pieces (its children) apart, then puts them back, hidden.
/// </summary>
public class ModelExploder : MonoBehaviour {
	public float force = 6f, duration = 1.5f;
	Transform[] pieces;
	Vector3[] homes, velocities;
	float endAt = -1f;

	void Init() {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in GetComponentsInChildren<Transform>(true)) {
			// Only direct children become pieces; deeper descendants move with their parent.
			if (child.parent == transform) children.Add(child);
		}
		pieces = children.ToArray();
		homes = new Vector3[pieces.Length];
		velocities = new Vector3[pieces.Length];
		for (int i = 0; i < pieces.Length; i++) homes[i] = pieces[i].localPosition;
	}

	public void Reconstruct() {
		if (pieces == null) Init();
		endAt = -1f;
		for (int i = 0; i < pieces.Length; i++) {
			pieces[i].localPosition = homes[i];
			pieces[i].gameObject.SetActive(false);
		}
	}

	public void Explode() {
		if (pieces == null) Init();
		endAt = Time.time + duration;
		for (int i = 0; i < pieces.Length; i++) {
			pieces[i].gameObject.SetActive(true);
			// Velocity is the piece's home offset plus up to 1 unit of random spread on x and z,
			// with a fixed 2 upward, all multiplied by force. With force 6, a piece at x=1 gets an
			// x speed between 0 and 12.
			velocities[i] = new Vector3(homes[i].x + Random.Range(-1f, 1f), 2f, homes[i].z + Random.Range(-1f, 1f)) * force;
		}
	}

	void Update() {
		// A negative endAt means idle.
		if (endAt < 0f) return;
		if (Time.time >= endAt) {
			Reconstruct();
			return;
		}
		for (int i = 0; i < pieces.Length; i++) {
			// A fixed gravity of 20 units/s², applied in local space.
			velocities[i].y -= 20f * Time.deltaTime;
			pieces[i].localPosition += velocities[i] * Time.deltaTime;
		}
	}
}
