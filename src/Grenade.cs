using UnityEngine;

/// <summary>
/// A thrown weapon: flies in an arc from the truck to its target and hits the bear (or the coin
/// goblin) it lands on.
/// </summary>
public class Grenade : MonoBehaviour {
	public struct ExplosionInfo {
		public float x, z, power;
		public GrenadeManager.GrenadeType weaponType;
	}

	public struct NonExplosionInfo {
		public Grenade grenade;
	}

	public GrenadeManager.GrenadeType weaponType;
	public bool shouldBounceOfBikes = true;
	[HideInInspector]
	public bool deflectForceApplied;
	public float flightTime = 0.6f, arcHeight = 3f, hitRadius = 2f;
	Vector3 start;
	Transform target;
	float t;

	/// <summary>
	/// start is taken relative to the truck, so the throw keeps up with it.
	/// </summary>
	public void Launch(Vector3 startOffset, Transform target) {
		start = startOffset;
		this.target = target;
	}

	void Update() {
		if (deflectForceApplied && shouldBounceOfBikes) {
			// Pushed off the armoured truck (RhinoCollider): it falls away and is gone.
			rigidbody.useGravity = true;
			Destroy(gameObject, 1f);
			enabled = false;
			return;
		}
		t += Time.deltaTime / flightTime;
		Vector3 truck = Truck.instance.transform.position;
		Vector3 end = target != null ? target.position : truck + start + new Vector3(-12f, -start.y, 0f);
		Vector3 p = Vector3.Lerp(truck + start, end, Mathf.Clamp(t, 0f, 1f));
		p.y += arcHeight * 4f * t * (1f - t);
		transform.position = p;
		if (t >= 1f) Land();
	}

	void Land() {
		NonExplosionInfo info;
		info.grenade = this;
		EnemyCharacter bear = EnemyManager.instance.NearestBear(transform.position, hitRadius);
		if (bear != null) {
			PlayHitSound();
			bear.EnemyHitByNonExploding(info);
		} else if (CoinGoblin.activeInstance != null && Vector3.Distance(CoinGoblin.activeInstance.transform.position, transform.position) < hitRadius) {
			PlayHitSound();
			CoinGoblin.activeInstance.EnemyHitByNonExploding(this);
		}
		Destroy(gameObject);
	}

	public void PlayHitSound() {
		SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_hit_" + weaponType, false, 1f, false);
	}
}
