/*
 * Loads the current world's bear prefab. In Update it spawns bears behind the truck every
 * spawnInterval until the wave's quota is used up, then waits for every tracked bear to die before
 * starting a faster wave. Bears report deaths through BearKilled, which pays coins and points and
 * queues weapon level-ups for the end-of-run dialogs. Resumed restarts from wave 0 when play
 * resumes at distance 0. Spawning runs only while pauseBearSpawning is false, and it starts true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the world's bears after the truck in waves (each bigger and faster), tracks them and their
/// kills, and holds the weapon level-ups earned in the run until it ends.
/// </summary>
public class EnemyManager : MonoBehaviour {
	public static EnemyManager instance;
	[HideInInspector]
	public bool pauseBearMovement, pauseBearSpawning = true, hasMalletedBear, errorDetected;
	[HideInInspector]
	public float currMaxSpeed;
	public float startSpeed = 5f, speedPerWave = 1f, maxSpeed = 15f, spawnInterval = 2f, spawnDistance = 25f;
	public int CurrWaveCount { get; set; }
	List<EnemyCharacter> bears = new List<EnemyCharacter>();
	List<GrenadeManager.GrenadeType> levelUps = new List<GrenadeManager.GrenadeType>();
	List<BearOutfits.OutfitDetails> newlyUnlocked = new List<BearOutfits.OutfitDetails>();
	GameObject bearPrefab;
	int spawnedThisWave;
	float nextSpawn;

	void Awake() {
		instance = this;
		currMaxSpeed = startSpeed;
	}

	void Start() {
		LoadBearsByWorld(RoadTileManager.instance.currentScene);
	}

	void OnEnable() {
		Menu.OnUnPauseListener += Resumed;
	}

	void OnDisable() {
		Menu.OnUnPauseListener -= Resumed;
	}

	/// <summary>
	/// A run that starts from distance 0 starts again from the first wave.
	/// </summary>
	void Resumed() {
		pauseBearMovement = false;
		if (GameController.instance.distance == 0) {
			KillAll();
			CurrWaveCount = 0;
			InitializeWaveDetails(startSpeed);
		}
	}

	public void InitializeWaveDetails(float speed) {
		// A zero or negative speed falls back to startSpeed.
		currMaxSpeed = speed > 0f ? speed : startSpeed;
		spawnedThisWave = 0;
	}

	void Update() {
		if (pauseBearSpawning || bearPrefab == null || Truck.instance.playingDeath || GameController.instance.isGameOverState) return;
		// The wave quota is 3 plus 2 per wave, so wave 0 sends 3 bears and wave 2 sends 7. Once
		// all are sent, the next wave waits until the list is empty.
		if (spawnedThisWave >= 3 + 2 * CurrWaveCount) {
			if (bears.Count == 0) NextWave();
		} else if (Time.time >= nextSpawn) {
			nextSpawn = Time.time + spawnInterval;
			Spawn();
		}
	}

	void NextWave() {
		CurrWaveCount++;
		// The speed cap rises by speedPerWave and stops at maxSpeed. With the defaults it goes 5,
		// 6, 7 and reaches 15 at wave 10.
		InitializeWaveDetails(Mathf.Min(currMaxSpeed + speedPerWave, maxSpeed));
		// Every fifth wave calls the truck's coin goblin, but only when none is active already.
		if (CurrWaveCount % 5 == 0 && CoinGoblin.truckInstance != null && CoinGoblin.activeInstance == null) {
			CoinGoblin.truckInstance.Appear();
		}
	}

	/// <summary>
	/// A bear prefab without an EnemyCharacter is an error: flagged, and distance stops scoring.
	/// </summary>
	void Spawn() {
		GameObject go = (GameObject)Instantiate(bearPrefab);
		EnemyCharacter bear = go.GetComponent<EnemyCharacter>();
		if (bear == null) {
			errorDetected = true;
			Debug.LogError("Bear prefab has no EnemyCharacter");
			Destroy(go);
			return;
		}
		// Counted only after the component check, so a prefab that fails it never uses up the wave
		// quota.
		spawnedThisWave++;
		// Placed spawnDistance units behind the truck on x, with up to 2 units of random scatter
		// on z.
		go.transform.position = Truck.instance.transform.position + new Vector3(-spawnDistance, 0f, Random.Range(-2f, 2f));
		// Speed is random between half the cap and the cap, so a cap of 6 gives 3 to 6.
		bear.speed = Random.Range(currMaxSpeed / 2f, currMaxSpeed);
		// Newly unlocked outfits go one per bear, oldest first. The outfit is used up even when
		// the pool returns no hat for it.
		if (newlyUnlocked.Count > 0) {
			bear.hat = HatPool.instance.GetSpecificHat(newlyUnlocked[0].headAccessory);
			newlyUnlocked.RemoveAt(0);
			if (bear.hat != null) {
				bear.hat.parent = go.transform;
				bear.hat.localPosition = Vector3.up;
			}
		}
		bears.Add(bear);
	}

	public EnemyCharacter[] Bears {
		// Returns a copy, so the list can change while a caller loops over it, as KillAll and
		// KillBearsOnTruck do.
		get { return bears.ToArray(); }
	}

	public EnemyCharacter NearestBear(Vector3 pos, float range) {
		EnemyCharacter nearest = null;
		foreach (EnemyCharacter bear in bears) {
			float d = Vector3.Distance(bear.transform.position, pos);
			// range shrinks to each closer hit, so the result is the nearest bear strictly inside
			// the starting range, or null.
			if (d < range) {
				nearest = bear;
				range = d;
			}
		}
		return nearest;
	}

	public void BearKilled(EnemyCharacter bear, GrenadeManager.GrenadeType by) {
		bears.Remove(bear);
		// A kill by None, as from KillAll, only drops the bear from the list. It gives no coins,
		// score, mission message or upgrade credit.
		if (by == GrenadeManager.GrenadeType.None) return;
		CoinManager.instance.DropCoinHelper(bear.transform.position, bear.coins);
		GameController.instance.ScorePoints(bear.points);
		MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", by, SendMessageOptions.DontRequireReceiver);
		if (SessionMHandler.Instance != null) SessionMHandler.Instance.LogAction(SessionMHandler.ENEMY_DESTROY);
		// Each weapon is queued at most once per run, however many times AddKill returns true.
		if (GrenadeUpgradeManager.instance.AddKill(by) && !levelUps.Contains(by)) levelUps.Add(by);
	}

	public void KillBearsOnTruck(GrenadeManager.GrenadeType by = GrenadeManager.GrenadeType.RepairKit) {
		foreach (EnemyCharacter bear in Bears) {
			if (bear.onTruck) {
				bear.ApplyExplosion(new Vector2(-2f, 8f), true);
				bear.Kill(by);
			}
		}
	}

	void KillAll() {
		foreach (EnemyCharacter bear in Bears) {
			bear.ApplyExplosion(new Vector2(-2f, 8f), true);
			bear.Kill(GrenadeManager.GrenadeType.None);
		}
	}

	public void LoadBearsByWorld(string sceneName) {
		// The path follows the scene name, so a scene named desert loads BearPrefabs/bear_desert.
		// If nothing is found, bearPrefab is null and Update spawns nothing. Bears from the old
		// world are removed.
		bearPrefab = (GameObject)Resources.Load("BearPrefabs/bear_" + sceneName, typeof(GameObject));
		KillAll();
	}

	public void SetNewlyUnlocked(BearOutfits.OutfitDetails outfit) {
		newlyUnlocked.Add(outfit);
	}

	/// <summary>
	/// At the end of a run, shows each weapon level reached in it, one dialog at a time.
	/// </summary>
	public IEnumerator PlayUnlockLevelDialogs() {
		// Shows one dialog at a time: it yields while WeaponLevelDialog is active. When
		// ShowWeaponLevelDialog returns false, it moves to the next weapon without waiting.
		while (levelUps.Count > 0) {
			GrenadeManager.GrenadeType type = levelUps[0];
			levelUps.RemoveAt(0);
			if (Menu.instance.ShowWeaponLevelDialog(type, true)) {
				while (WeaponLevelDialog.instance.isActive) yield return null;
			}
		}
	}
}
