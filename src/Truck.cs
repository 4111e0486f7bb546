/*
 * Drives the player truck. Update moves it along +x at currentSpeed each frame and publishes its
 * position in s_v3TruckPosition. It tracks health, updating the HUD bar on every change, and when
 * health reaches zero it runs a single death sequence that ends in GameController.PlayerDied.
 * TrackDistance samples distance every 0.1 s, leaves out travel while the weapon level dialog is
 * open, and scores one increment per unit travelled. It also loads the truck model and skybox for
 * the current scene and grants starting coins on the first game.
 */
using UnityEngine;
using System.Collections;

public class Truck : MonoBehaviour {
	[HideInInspector]
	public int health;
	public Transform grenadeSpawnPoint;
	public bool takesGrenadeDamage;				// If true, allow the player to take grenade damage

	public static float defaultSpeed = 25;
	
	private float currentSpeed;				// The current speed of the truck
	
	public static Truck instance;			// Singleton
	
	private SmoothShake2[] cameraTweens;
	
	/// <summary>
	/// Written in Update before the move, so it holds the position from the start of that frame.
	/// </summary>
	public static Vector3 s_v3TruckPosition;
	
	public ParticleHelper deathExplosion;
	
	public Renderer truckRenderer;
	private Transform myTransform;
	private Vector3 moveVector = Vector3.zero;
	
	/// <summary>
	/// Guards the death sequence so it starts only once; ResetHealth clears it.
	/// </summary>
	[HideInInspector]
	public bool playingDeath;				// gameover flag
	public Transform tailGate;
	
	public ParticleHelper repairParticles;
	private bool isRepairing;
	/// <summary>
	/// Stays -1 until HealToMax first runs; after that it holds the Time.time of the last repair.
	/// </summary>
	[HideInInspector]
	public float timeOfLastRepair = -1;
	
	public ParticleHelper damageParticlesLeft;
	public ParticleHelper damageParticlesRight;
	
	public CameraShake cameraShake;			// Generic Camera Shaker
	
	
	// score distance stuff
	private Vector3 startPosition;
	/// <summary>
	/// Serves as both the distance step and the points per step; with 1, each full unit of x travel
	/// scores one.
	/// </summary>
	private int distanceScoreIncrements = 1;	// Score X number of points for every Y distance traveled
	
	// Truck Model Parts
	public GameObject truckModelParent;
	private Vector3 truckModelPos = new Vector3(0f, -0.25f, 2.25f);
	private Vector3 truckModelScale = new Vector3(1.85f, 1.7f, 1.7f);
	
	// Skybox
	public Renderer skybox;
	
	// Distance tracking
	private Explosion playDeathExplosion;
	private float distanceStart;
	private float distance;
	private float nextDistanceTarget = 0;
	/// <summary>
	/// -1 means nothing is recorded; set to x on the first tick with the weapon dialog open.
	/// </summary>
	private float lastXBeforePause = -1;
	/// <summary>
	/// Total x travelled while the dialog was open; it is subtracted from distance.
	/// </summary>
	private float totalDistanceDurPause = 0;
	private bool wasWeaponDialogUp = false;
	
	private bool sentTapjoyScoreEvent = false;
	
	void Awake() {
		instance = this;
		myTransform = transform;
		startPosition = myTransform.position;
		
		currentSpeed = GameParameters.truckSpeed;
		
		
		// Pause/Unpause Events
		Menu.OnUnPauseListener += UnPauseListener;
		
		// Collected once so PlayDeath can reset every child shake tween.
		cameraTweens = GetComponentsInChildren<SmoothShake2>();
	}
	
	void Start() {
		if(!SoundManager.instance.SoundEnabled()) audio.Stop();
		ResetHealth();
		SetupTruckModel();
		SetupSkybox();
		
		// On first play only
		if(LifetimeStatsTracker.instance.GetGamesPlayed() <= 1 && !KeychainPrefs.HasKey("GaveStartCoins")){
			KeychainPrefs.SetInt("GaveStartCoins", 1);
			StartCoroutine(AssignStartCoins());
		}
		
	}
	
	/*
	 * Attempts to get the remote coin value to assign,
	 * but shows a default in case settings are not yet downloaded
	 */
	private IEnumerator AssignStartCoins(){
		// The wait lasts 5 times GameController.timeScale, measured in Time.time, with a check
		// every 0.1 s.
		float timeoutLength = 5f * GameController.timeScale;
		float startTime = Time.time;
		
		// Attempt to assign while not timed out
		while(Time.time < startTime + timeoutLength){
			yield return new WaitForSeconds(0.1f);
			
			// A remote value of 0 or below counts as not yet downloaded.
			if((int)GameParameters.coinStartValue > 0){
				InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins,
					(int)GameParameters.coinStartValue, InventoryManager.TransactionType.Earned);
				yield break;
			}
		}
			
		// Give a base value
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins,
			250, InventoryManager.TransactionType.Earned);
	}

	void OnDestroy() {
		// unsubscribe
		Menu.OnUnPauseListener -= UnPauseListener;
	}
	
	void Update() {
		moveVector = myTransform.position;
		
		s_v3TruckPosition = moveVector;
		
		// Movement scales with frame time: at speed 25 and deltaTime 0.02, the truck moves 0.5
		// units.
		moveVector.x += currentSpeed * Time.deltaTime;
		
		myTransform.position = moveVector;

	}

	public void QuickShake(float dur = 0.4F) {
		if (cameraShake != null) cameraShake.QuickShake(dur);
	}
	
	public void HealToMax(){
		StartCoroutine( "GradualHealToMax" );
		repairParticles.ActivateAndPlay();
		timeOfLastRepair = Time.time;
	}
	
	private IEnumerator GradualHealToMax() {
		isRepairing = true;
		int maxHealth = (int)GameParameters.truckHitPoints;
		// Each step adds deltaTime * 5 to the shown value and then waits about that long, so the
		// bar fills at roughly 5 per second; going from 20 to 100 takes about 16 seconds or more.
		float shownHealth = health;
		while(shownHealth < maxHealth) {
			shownHealth += Time.deltaTime * 5;
			Hud.UpdateHealth(shownHealth / maxHealth);
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		// health itself only jumps to the maximum at the end, and TakeDamage ignores hits while
		// isRepairing is true.
		health = maxHealth;
		Hud.UpdateHealth(1.0f);
		isRepairing = false;
	}
	
	public bool IsMaxHealth() {
		return health==(int)GameParameters.truckHitPoints;
	}
	
	public void SetHealth(int newHealth) {
		health = newHealth;
		Hud.UpdateHealth((float)health/(int)GameParameters.truckHitPoints);
	}
	
	public void TakeDamage(int damage) {
		if(isRepairing) return;
		
		health -= damage;
		
		// Player has died
		if (health <= 0) {
			// Clamped to zero so the HUD ratio never goes below zero.
			health = 0;
			
			// Later lethal hits only update the HUD and shake the camera; the death sequence and
			// the save deletion run once.
			if (!playingDeath) {
				playingDeath = true;
				Hud.instance.ShowGameOverText();
 				StartCoroutine( PlayDeath() );
				
				// No room for deleting game when revive logic implemented
				SaveGame.instance.DelSavedGame();
			}
		}
		
		Hud.UpdateHealth((float)health/(int)GameParameters.truckHitPoints);
		
		QuickShake(0.4f);
	}

	private IEnumerator PlayDeath() {
		// Stops distance sampling so no distance score accrues after death.
		CancelInvoke("TrackDistance");
		CoinGoblin.bossInstance.AddDistance();
		
		SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_nuke_explode");
		
		LaunchBombs.instance.RemoveWeapon();
		
		foreach(SmoothShake2 tween in cameraTweens) tween.TweenedReset();
		
		deathExplosion.ActivateAndPlay();

		// Every enemy under the tailgate is blown upward and killed.
		foreach (EnemyCharacter enemy in tailGate.gameObject.GetComponentsInChildren<EnemyCharacter>()) {
			enemy.ApplyExplosion(
				new Vector2(-0.1F, 10),
				true
			);
			
			enemy.enemyObject.Kill(GrenadeManager.GrenadeType.None);
		}
		
		yield return new WaitForSeconds(2.2f);
		
		// Ensure dialogs aren't up when playing death sequence
		yield return StartCoroutine(EnemyManager.instance.PlayUnlockLevelDialogs());
		// PlayerDied is only called once no weapon level dialog is open.
		while(WeaponLevelDialog.instance.isActive) {
			yield return null;
		}
		
		// Game over
		GameController.instance.PlayerDied();
	}
	
	void UpdateDamageVisuals() {
	}
	
	public void ResetHealth() {
		playingDeath = false;
		// Clearing the death flag here lets a later lethal hit start a new death sequence.
		health = (int)GameParameters.truckHitPoints;
		Hud.UpdateHealth(1.0f);
	}

	public void Reset() {
		ResetHealth();
		ResetDistance();
		// Runs as a coroutine so the truck can stay still for 0.1 s after the road tiles reset.
		StartCoroutine( ResetPosition() );
	}
	
	private IEnumerator ResetPosition() {
		myTransform.position = startPosition;
		currentSpeed = 0;
		RoadTileManager.instance.Reset();
		yield return new WaitForSeconds( 0.1F );
		currentSpeed = GameParameters.truckSpeed;
	}

	public void ResetDistance(){
		wasWeaponDialogUp = false;
		lastXBeforePause = -1;
		totalDistanceDurPause = 0;
		distanceStart = transform.position.x;
		distance = 0;
		nextDistanceTarget = 0;
		// Each call adds another 0.1 s repetition; the CancelInvoke in PlayDeath stops all of
		// them.
		InvokeRepeating("TrackDistance", 0, 0.1f);
	}
	
	private void TrackDistance () {
		// While repair dialog is up, don't track time
		if(WeaponLevelDialog.instance.isActive) {
			// Only the first tick while the dialog is open records the x where it opened.
			if(!wasWeaponDialogUp) {
				lastXBeforePause = transform.position.x;
			}
			wasWeaponDialogUp = true;
			return;
		}
			
		// When the repair dialog turns off calculate remaining side of distance
		if(wasWeaponDialogUp) {
			// Calculate distance before pause
			totalDistanceDurPause += transform.position.x - lastXBeforePause;
			
			wasWeaponDialogUp = false;
		}
		
		// Travel while the dialog was open is subtracted. For example, with a start of 0, the
		// dialog open from x 300 to 340, and x now at 500, distance is 500 - 0 - 40 = 460.
		distance = (transform.position.x - distanceStart) - totalDistanceDurPause;
		
		if(EnemyManager.instance != null &&
		   EnemyManager.instance.errorDetected) {
			// Distance is still updated, but nothing is scored while an enemy error is flagged.
			return;
		}
		
		if(distance > nextDistanceTarget && !playingDeath) {
			// The first crossing past zero scores distance but sends no OnTravelled message to
			// missions.
			if(nextDistanceTarget != 0) {
				MissionManager.Singleton.BroadcastMessage("OnTravelled", distanceScoreIncrements,
					SendMessageOptions.DontRequireReceiver);
			}
			
			// Fires once per truck instance, only on Google, after the game's distance passes
			// 2000.
			if(!sentTapjoyScoreEvent && GameConstants.PLATFORM_GOOGLE == GameConstants.app_platform && GameController.instance.distance > 2000) {
				sentTapjoyScoreEvent = true;
				
				TapjoyPlugin.ActionComplete("YOUR_TAPJOY_DISTANCE_ACTION_ID");
			}
			
			// The target moves up one step per tick at most, so a large jump in x is scored over
			// several ticks.
			nextDistanceTarget += distanceScoreIncrements;
			GameController.instance.ScoreDistance(distanceScoreIncrements);
		}
	}
	
	public void ApplyDamageFromExplosion(Grenade.ExplosionInfo explosionInfo) {
		// Subject to grenade damage (defaults disabled)
		if(!takesGrenadeDamage) {
			return;
		}
		
		// Using the truck's own y for the explosion point measures distance in the horizontal
		// plane only.
		float d = Vector3.Distance(new Vector3(explosionInfo.x, transform.position.y, explosionInfo.z), transform.position);
		// Damage falls with the inverse square root of distance: at distance 4 the scale is 0.5,
		// so power 100 deals 50.
		float scaledPower = Mathf.Sqrt(1f / d);

		TakeDamage((int)(scaledPower * explosionInfo.power));
		GetComponentInChildren<SmoothShake>().OverrideShake(10);
	}
	
	public Transform GetTailGateObject() {
		return tailGate;
	}

	void UnPauseListener() { // unused for now
	}
	public void PlayDamageParticles(bool right) {
		if(right) {
			damageParticlesRight.ActivateAndPlay();
		}
		else{
			damageParticlesLeft.ActivateAndPlay();
		}
	}
	
	public void EnableSounds(bool enable) {
		if(enable) audio.Play();
		else audio.Stop();
	}
	
	/*
	 * Truck Model Code
	 */
	
	public void SetupTruckModel() {
		// Destroys any earlier model, so repeated calls leave one model under the tailgate.
		if(truckModelParent != null)
			Destroy(truckModelParent);

		// Load prefab from scene name reference
		GameObject prefab = (GameObject)Resources.Load("TruckPrefabs/truck_" + RoadTileManager.instance.GetCurrentSceneInfo().sceneName, typeof(GameObject));
		
		var newModel = (GameObject)Instantiate(prefab);
		newModel.transform.parent = tailGate;
		newModel.transform.localScale = truckModelScale;
		newModel.transform.localPosition = truckModelPos;
		newModel.transform.localRotation = Quaternion.identity;
		
		truckModelParent = newModel;
		truckRenderer = newModel.GetComponent<TruckModelPrefab>().truckRenderer;
		
		// Swap bump identifier on tailgate
		tailGate.GetComponent<SmoothShake>().bumpAnim = newModel.animation;
	}
	
	/*
	 * Skybox Code
	 */
	
	public void SetupSkybox() {
		// The texture name also comes from the current scene name, the same way as the truck
		// model.
		skybox.material.mainTexture = (Texture2D)Resources.Load("Textures/BG/skybox_" + RoadTileManager.instance.GetCurrentSceneInfo().sceneName, typeof(Texture2D));
	}
}
