using UnityEngine;

/// <summary>
/// A bear: runs after the truck, jumps onto its tailgate and claws it until killed. Tap a bear on
/// the truck to swing the mallet at it. A killed bear flies off and is removed.
/// </summary>
public class EnemyCharacter : MonoBehaviour {
	public int health = 100, damage = 5, coins = 2, points = 10;
	public float attackInterval = 1.5f;
	[HideInInspector]
	public float speed;
	[HideInInspector]
	public bool onTruck, dead;
	[HideInInspector]
	public Transform hat;
	Vector3 fly;
	float nextAttack;

	public EnemyCharacter enemyObject {
		get { return this; }
	}

	void Update() {
		if (fly != Vector3.zero) {
			fly.y -= 20f * Time.deltaTime;
			transform.position += fly * Time.deltaTime;
		}
		if (dead) return;
		if (onTruck) {
			if (Time.time >= nextAttack && !Truck.instance.playingDeath) Attack();
			return;
		}
		Vector3 p = transform.position;
		p.x += ((float)GameParameters.truckSpeed + (EnemyManager.instance.pauseBearMovement ? 0f : speed)) * Time.deltaTime;
		transform.position = p;
		if (p.x >= Truck.instance.GetTailGateObject().position.x && !Truck.instance.playingDeath) JumpOnTruck();
	}

	/// <summary>
	/// The fence zaps it instead. Until the player has used the mallet, a bear waits longer before
	/// its first blow.
	/// </summary>
	void JumpOnTruck() {
		if (ElectricFence.instance != null && ElectricFence.instance.IsActive()) {
			ElectricFence.instance.Zap(this);
			return;
		}
		onTruck = true;
		transform.parent = Truck.instance.GetTailGateObject();
		transform.localPosition = new Vector3(0f, 1f, Random.Range(-1f, 1f));
		nextAttack = Time.time + attackInterval * (EnemyManager.instance.hasMalletedBear ? 1f : 3f);
	}

	void Attack() {
		Truck.instance.TakeDamage(damage);
		Truck.instance.PlayDamageParticles(transform.localPosition.z > 0f);
		nextAttack = Time.time + attackInterval;
	}

	void OnClick() {
		if (onTruck && !dead) MalletManagerFix.instance.Smash(this);
	}

	/// <summary>
	/// Knocks it off the truck with the given push; detach also lets go of the tailgate.
	/// </summary>
	public void ApplyExplosion(Vector2 force, bool detach) {
		if (detach) transform.parent = null;
		onTruck = false;
		fly = new Vector3(force.x, force.y, 0f);
	}

	public void ApplyDamageFromExplosion(Grenade.ExplosionInfo explosionInfo) {
		float d = Mathf.Max(0.25f, Vector3.Distance(new Vector3(explosionInfo.x, transform.position.y, explosionInfo.z), transform.position));
		TakeHit((int)(Mathf.Sqrt(1f / d) * explosionInfo.power), explosionInfo.weaponType, new Vector2(4f, 10f));
	}

	public void EnemyHitByNonExploding(Grenade.NonExplosionInfo nonExplodeInfo) {
		GrenadeManager.GrenadeType type = nonExplodeInfo.grenade.weaponType;
		TakeHit(GrenadeUpgradeManager.instance.GetPower(type), type, new Vector2(-2f, 5f));
	}

	void TakeHit(int amount, GrenadeManager.GrenadeType by, Vector2 push) {
		if (dead) return;
		health -= amount;
		if (health > 0) return;
		ApplyExplosion(push, true);
		Kill(by);
	}

	/// <summary>
	/// Killed by None (the truck's own death, a new run) it earns nothing.
	/// </summary>
	public void Kill(GrenadeManager.GrenadeType by) {
		if (dead) return;
		dead = true;
		EnemyManager.instance.BearKilled(this, by);
		Invoke("Remove", 1.5f);
	}

	void Remove() {
		if (hat != null) {
			hat.parent = HatPool.instance.transform;
			HatPool.instance.ReturnHat(hat);
		}
		Destroy(gameObject);
	}
}
