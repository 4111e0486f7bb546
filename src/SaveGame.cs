/*
 * Saves a run in progress to KeychainPrefs and restores it into the game's singletons. Save copies
 * score, distance, wave, three mission progress values, terrain, scene, truck health and enemy max
 * speed under fixed keys, and sets a flag. Load returns at once unless that flag is nonzero;
 * otherwise it reads the same keys back and pushes them into GameController, Menu, EnemyManager,
 * MissionManager, RoadTileManager and Truck. OnApplicationPause calls Save when the app is paused,
 * so the flag records whether a resumable run existed at that moment.
 */
using System;
using UnityEngine;

public class SaveGame : MonoBehaviour 
{
	/// <summary>
	/// Key of the pending-save flag: 1 means the other keys hold a run to resume, while 0 or an
	/// absent key means there is none.
	/// </summary>
	private static String useSavedParam = "svUse";
	private static String distParam = "svDist";
	private static String scoreParam = "svScor";
	private static String waveParam = "svWave";
	private static String terrainParam = "svTerr";
	public static String sceneParam = "svScene";
	private static String mission1Param = "svMis1";
	private static String mission2Param = "svMis2";
	private static String mission3Param = "svMis3";
	private static String healthParam = "svHlth";
	private static String maxSpeedParam = "svSpeed";
	
	public bool useSavedGame = false;
	
	private int score;
	private int distance;
	private int wave;
	private int mission1Prog;
	private int mission2Prog;
	private int mission3Prog;
	private int health;
	private string terrain;
	private string scene;
	private float speed;
	
	public static SaveGame instance;

	void Awake () {
		instance = this;
	}
	
	public bool IsSavedGamePending() {
		return KeychainPrefs.GetInt(useSavedParam, 0) == 1;
	}
	
	public void DelSavedGame() {
		KeychainPrefs.SetInt(useSavedParam, 0);	
	}
	
	/// <summary>
	/// forceTileSwap only controls whether RoadTileManager is forced onto the saved terrain; every
	/// other loaded value is always applied.
	/// </summary>
	public void Load(bool forceTileSwap) {
		if(KeychainPrefs.GetInt(useSavedParam, 0) == 0) {
			return;	
		}
		
		distance = KeychainPrefs.GetInt(distParam);
		score = KeychainPrefs.GetInt(scoreParam);
		wave = KeychainPrefs.GetInt(waveParam);
		mission1Prog = KeychainPrefs.GetInt(mission1Param);
		mission2Prog = KeychainPrefs.GetInt(mission2Param);
		mission3Prog = KeychainPrefs.GetInt(mission3Param);
		terrain = KeychainPrefs.GetString(terrainParam);
		scene = KeychainPrefs.GetString(sceneParam);
		health = KeychainPrefs.GetInt(healthParam);
		speed = KeychainPrefs.GetFloat(maxSpeedParam);
		
		GameController.instance.SetScore(score);
		GameController.instance.SetDistance(distance);
		Menu.instance.scoreLabel.text = GameController.instance.score.ToString();
		
		EnemyManager.instance.CurrWaveCount = wave;
		EnemyManager.instance.InitializeWaveDetails(speed);
		EnemyManager.instance.hasMalletedBear = true;
		
		// Indices 0 to 2 of ActiveMissions are paired with the svMis1 to svMis3 keys, so at least
		// three active missions must exist.
		MissionManager.Singleton.ActiveMissions[0].CurAmount = mission1Prog;
		MissionManager.Singleton.ActiveMissions[1].CurAmount = mission2Prog;
		MissionManager.Singleton.ActiveMissions[2].CurAmount = mission3Prog;
		
		if(forceTileSwap) {
			RoadTileManager.instance.ForceTerrain(terrain);
		}
		
		Truck.instance.SetHealth(health);
	}
	
	public void Save(bool saveToUse) {
		// Passing false only clears the flag; the old values stay in storage, but Load ignores
		// them.
		if(!saveToUse) {
			KeychainPrefs.SetInt(useSavedParam, 0);
		} else {
			KeychainPrefs.SetInt(useSavedParam, 1);	
			KeychainPrefs.SetInt(scoreParam, GameController.instance.score);
			KeychainPrefs.SetInt(distParam, GameController.instance.distance);
			KeychainPrefs.SetInt(waveParam, EnemyManager.instance.CurrWaveCount);
			KeychainPrefs.SetInt(mission1Param, MissionManager.Singleton.ActiveMissions[0].CurAmount);
			KeychainPrefs.SetInt(mission2Param, MissionManager.Singleton.ActiveMissions[1].CurAmount);
			KeychainPrefs.SetInt(mission3Param, MissionManager.Singleton.ActiveMissions[2].CurAmount);
			KeychainPrefs.SetString(terrainParam, RoadTileManager.instance.lastTerrainName);
			KeychainPrefs.SetString(sceneParam, RoadTileManager.instance.lastSceneName);
			KeychainPrefs.SetInt(healthParam, Truck.instance.health);
			KeychainPrefs.SetFloat(maxSpeedParam, EnemyManager.instance.currMaxSpeed);
		}
	}
	
	void OnApplicationPause(bool isPaused) {
		if(isPaused) {
			// Save dereferences both singletons, so a pause that happens before either exists does
			// nothing.
			if(Menu.instance == null || GameController.instance == null) {
				return;	
			}
			if(!Menu.instance.isPausedOnStart) {
				// The save is kept usable only when the game is neither on its first start nor in
				// game over; otherwise the flag is cleared. Nothing is written at all while the
				// menu is paused on start.
				Save(!(Menu.instance.IsFirstStart() || GameController.instance.isGameOverState));
			}
		}
	}
}
