using UnityEngine;

/// <summary>
/// A pooled coin: pops out at a point, falls (tossed, or hopping along with the truck) and goes back
/// to CoinManager's pool after its lifetime.
/// </summary>
public class GameDropItem : MonoBehaviour {
	public CoinManager.DropItemType key;
	public float lifetime = 1.2f;
	Vector3 velocity;
	float collectAt;

	public void Spawn(float scale, Vector3 pos) {
		gameObject.SetActive(true);
		transform.position = pos;
		transform.localScale = Vector3.one * scale;
		velocity = Vector3.zero;
		collectAt = Time.time + lifetime;
	}

	public void DropWithForces() {
		velocity = new Vector3(Random.Range(-3f, 3f), Random.Range(6f, 10f), Random.Range(-3f, 3f));
	}

	public void DropWithScript() {
		velocity = new Vector3((float)GameParameters.truckSpeed, 8f, 0f);
	}

	public void Inactivate() {
		velocity = Vector3.zero;
		gameObject.SetActive(false);
	}

	void Update() {
		velocity.y -= 25f * Time.deltaTime;
		transform.position += velocity * Time.deltaTime;
		if (Time.time >= collectAt) CoinManager.instance.CollectDropItem(this);
	}
}
