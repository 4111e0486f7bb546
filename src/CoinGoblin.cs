using UnityEngine;

/// <summary>
/// A coin carrier that chases the truck for a while: each hit shakes coins loose and beating it
/// drops a pile. The armoured truck (truckInstance) comes every fifth wave; the boss (bossInstance)
/// every bossDistance travelled, counted over runs. Parked far below the road when not chasing.
/// </summary>
public class CoinGoblin : MonoBehaviour {
	public static CoinGoblin activeInstance, truckInstance, bossInstance;
	const string DISTANCE_KEY = "CoinGoblinDistance";
	public bool isBoss;
	public int hitPoints = 500, coinsPerHit = 2, coinsOnDefeat = 30, bossDistance = 3000;
	public float chaseTime = 20f;
	public Vector3 chaseOffset = new Vector3(-12f, 0f, 0f);
	[HideInInspector]
	public int health;
	float leaveAt;

	void Awake() {
		if (isBoss) bossInstance = this;
		else truckInstance = this;
	}

	void Update() {
		if (activeInstance == this) {
			if (Time.time > leaveAt || Truck.instance.playingDeath) Leave();
			else transform.position = Truck.instance.transform.position + chaseOffset;
		} else if (isBoss && activeInstance == null && Menu.instance != null && Menu.instance.isInGame && !Truck.instance.playingDeath
			&& KeychainPrefs.GetInt(DISTANCE_KEY, 0) + GameController.instance.distance >= bossDistance) {
			KeychainPrefs.SetInt(DISTANCE_KEY, -GameController.instance.distance);
			Appear();
		}
	}

	public void Appear() {
		health = hitPoints;
		activeInstance = this;
		leaveAt = Time.time + chaseTime;
		transform.position = Truck.instance.transform.position + chaseOffset;
	}

	void Leave() {
		if (activeInstance == this) activeInstance = null;
		transform.localPosition = new Vector3(0f, -1000f, 0f);
	}

	public void PlayDamageAnim() {
		SmoothShake shake = GetComponentInChildren<SmoothShake>();
		if (shake != null) shake.OverrideShake(5f);
	}

	public void EnemyHitByNonExploding(Grenade grenade) {
		Hit(GrenadeUpgradeManager.instance.GetPower(grenade.weaponType));
	}

	public void ApplyDamageFromExplosion(Grenade.ExplosionInfo explosionInfo) {
		float d = Mathf.Max(0.25f, Vector3.Distance(new Vector3(explosionInfo.x, transform.position.y, explosionInfo.z), transform.position));
		Hit((int)(Mathf.Sqrt(1f / d) * explosionInfo.power));
	}

	/// <summary>
	/// A blast reaches the armoured truck through its parts (RhinoCollider), the boss directly.
	/// </summary>
	public void TakeExplosion(Grenade.ExplosionInfo blast) {
		RhinoCollider[] parts = GetComponentsInChildren<RhinoCollider>();
		if (parts.Length == 0) ApplyDamageFromExplosion(blast);
		foreach (RhinoCollider part in parts) part.ApplyDamageFromExplosion(blast);
	}

	public void Hit(int damage) {
		if (activeInstance != this || damage <= 0) return;
		health -= damage;
		CoinManager.instance.DropCoinHelper(transform.position, health > 0 ? coinsPerHit : coinsOnDefeat, CoinManager.DropStyle.Particles);
		if (health > 0) return;
		if (SessionMHandler.Instance != null) SessionMHandler.Instance.LogAction(SessionMHandler.KILL_COIN_GOBLIN);
		Leave();
	}

	/// <summary>
	/// At the end of a run, adds its distance toward the boss's next visit.
	/// </summary>
	public void AddDistance() {
		KeychainPrefs.SetInt(DISTANCE_KEY, KeychainPrefs.GetInt(DISTANCE_KEY, 0) + GameController.instance.distance);
	}

	public void SafeDestroy() {
		Leave();
		if (truckInstance == this) truckInstance = null;
		Destroy(gameObject);
	}
}
