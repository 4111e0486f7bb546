/*
 * Builds the three missions as components on its own object from the stored level and keeps their
 * progress under numbered keys. Missions call MissionFinished as they complete. The menu then
 * calls RefreshMissions, which reveals newly finished missions one by one. If all three are done,
 * it raises the level, which rebuilds the missions with zero progress and pays coins.
 */
using System.Collections;
using UnityEngine;

// Three active missions per level, built in code; finishing all three levels the player up.
public class MissionManager : Singleton<MissionManager> {
	const string LEVEL_KEY = "missionLevel", PROGRESS_KEY = "missionProgress";

	public AchievementBanner banner;
	[HideInInspector]
	public bool missionsAnimating;
	[HideInInspector]
	public Mission[] ActiveMissions = new Mission[3];
	MainMenuMission[] displays;

	public static MissionManager Singleton {
		get { return GetInstance; }
	}

	// Levels count from 0; DisplayLevel is the one the player sees.
	public int MissionLevel {
		get { return KeychainPrefs.GetInt(LEVEL_KEY, 0); }
		set {
			KeychainPrefs.SetInt(LEVEL_KEY, value);
			// Any set rebuilds the missions immediately and throws away their progress.
			CreateMissions(false);
		}
	}

	public int DisplayLevel {
		get { return MissionLevel + 1; }
	}

	void Awake() {
		if (SingletonFailure()) {
			return;
		}
		// Passing true reloads saved progress, so missions carry over between launches.
		CreateMissions(true);
	}

	void CreateMissions(bool keepProgress) {
		int level = MissionLevel;
		for (int i = 0; i < 3; i++) {
			if (ActiveMissions[i] != null) {
				// Each old mission is removed before its replacement is added to the same slot.
				ActiveMissions[i].enabled = false;
				Destroy(ActiveMissions[i]);
			}
			// Slots 0 and 1 are always travel and coins. Slot 2 cycles through kinds 2 to 6 by
			// level: level 0 gives Play, level 3 gives destroy with rocks, and level 4 gives the
			// plunger purchase.
			ActiveMissions[i] = NewMission(i < 2 ? i : 2 + level % 5, level);
			ActiveMissions[i].CurAmount = keepProgress ? KeychainPrefs.GetInt(PROGRESS_KEY + i, 0) : 0;
		}
		SaveActiveMissionsProgress();
	}

	Mission NewMission(int kind, int level) {
		// Targets scale with n = level + 1. At level 2 that means travel 3000m, collect 150 coins,
		// throw 15 darts, and destroy 30 bears.
		int n = level + 1;
		switch (kind) {
		case 0:
			// On odd levels the travel goal is per game and is cleared by ResetPerGameMissions;
			// level 1 asks for 2000m in one game.
			return Make<Mission>(Mission.Goal.Travel, 1000 * n, level % 2 == 1, level % 2 == 1 ? "Travel {0}m in one game" : "Travel {0}m");
		case 1:
			return Make<Mission>(Mission.Goal.Collect, 50 * n, false, "Collect {0} coins");
		case 2:
			// Play and repair goals grow by one every five levels; level 7 asks for 3 games.
			return Make<Mission>(Mission.Goal.Play, 2 + level / 5, false, "Play {0} games");
		case 3:
			ItemUsedMission used = Make<ItemUsedMission>(Mission.Goal.None, 5 * n, false, "Throw {0} darts");
			used.Target = GrenadeManager.GrenadeType.Darts;
			return used;
		case 4:
			return Make<RepairedMission>(Mission.Goal.None, 1 + level / 5, false, "Repair the truck {0} times");
		case 5:
			DestroyedWithMission destroyed = Make<DestroyedWithMission>(Mission.Goal.None, 10 * n, false, "Destroy {0} bears with rocks");
			destroyed.Target = GrenadeManager.GrenadeType.Rock;
			return destroyed;
		default:
			// Any kind above 5 ends up here, and the plunger goal is always one pack.
			ItemBoughtMission bought = Make<ItemBoughtMission>(Mission.Goal.None, 1, false, "Buy {0} pack of plungers");
			bought.Target = InventoryManager.ComsumableType.Plunger;
			return bought;
		}
	}

	T Make<T>(Mission.Goal goal, int amount, bool perGame, string text) where T : Mission {
		// Added to this object, so missions receive the BroadcastMessage calls sent through
		// MissionManager.Singleton.
		T mission = gameObject.AddComponent<T>();
		mission.goal = goal;
		mission.Amount = amount;
		mission.perGame = perGame;
		mission.text = text;
		return mission;
	}

	public void SaveActiveMissionsProgress() {
		for (int i = 0; i < 3; i++) {
			// Keys are the prefix plus the slot number, missionProgress0 to missionProgress2.
			KeychainPrefs.SetInt(PROGRESS_KEY + i, ActiveMissions[i].CurAmount);
		}
	}

	public void ResetPerGameMissions() {
		foreach (Mission mission in ActiveMissions) {
			// Finished per-game missions keep their count, so they stay complete.
			if (mission.perGame && !mission.IsFinished) {
				mission.CurAmount = 0;
			}
		}
	}

	public bool SomeMissionFinished() {
		foreach (Mission mission in ActiveMissions) {
			if (mission.newlyFinished) {
				return true;
			}
		}
		// Also true when all three are finished and none is newly finished.
		return AllFinished();
	}

	bool AllFinished() {
		foreach (Mission mission in ActiveMissions) {
			if (!mission.IsFinished) {
				return false;
			}
		}
		return true;
	}

	public void MissionFinished(Mission mission) {
		SaveActiveMissionsProgress();
		if (SessionMHandler.Instance != null) SessionMHandler.Instance.LogAction(SessionMHandler.MISSION_COMPLETE);
		if (banner != null) {
			banner.MissionComplete(mission);
		}
	}

	public void FinishedSessionM(IAchievementData achievement) {
		if (banner != null) {
			banner.SessionMComplete(achievement);
		}
	}

	public void RefreshMissionsNoDelay(MainMenuMission mission1, MainMenuMission mission2, MainMenuMission mission3) {
		displays = new MainMenuMission[] { mission1, mission2, mission3 };
		for (int i = 0; i < 3; i++) {
			displays[i].Show(ActiveMissions[i], true);
		}
	}

	// Newly finished missions are checked one by one; when all three are done the player levels up.
	public void RefreshMissions(MainMenuMission mission1, MainMenuMission mission2, MainMenuMission mission3) {
		displays = new MainMenuMission[] { mission1, mission2, mission3 };
		missionsAnimating = true;
		StartCoroutine(AnimateMissions());
	}

	IEnumerator AnimateMissions() {
		for (int i = 0; i < 3; i++) {
			// Newly finished missions get false here. Each gets true later, after its half-second
			// pause, along with the award sound.
			displays[i].Show(ActiveMissions[i], !ActiveMissions[i].newlyFinished);
		}
		for (int i = 0; i < 3; i++) {
			if (ActiveMissions[i].newlyFinished) {
				yield return new WaitForSeconds(0.5f);
				// Cleared so the same completion is not animated again.
				ActiveMissions[i].newlyFinished = false;
				displays[i].Show(ActiveMissions[i], true);
				SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_crate_award", false, 1f, false);
			}
		}
		if (AllFinished()) {
			yield return new WaitForSeconds(0.5f);
			LevelUp();
		}
		// Cleared as soon as LevelUp returns, not when the level dialog closes.
		missionsAnimating = false;
	}

	void LevelUp() {
		// The increment goes through the setter, which saves the level and rebuilds the missions
		// at zero.
		MissionLevel++;
		// The reward uses the new level: going from level 2 to 3 pays 300 coins, and the player
		// sees level 4.
		int coins = 100 * MissionLevel;
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins, coins, InventoryManager.TransactionType.Earned);
		StatsTracking.logEvent("Level Up", "level", DisplayLevel.ToString());
		Menu.instance.ShowPlayerLevelDialog(DisplayLevel, coins, delegate() {
			RefreshMissionsNoDelay(displays[0], displays[1], displays[2]);
			Menu.instance.UpdateNextLevelUnlockPrice();
		});
	}
}
