/*
 * Plays the game through the simulated host to check world selection, mission progress and
 * levelling, bear outfit unlocks and the achievement banner. Start can seed a fresh temp folder
 * with playerprefs.json, then steps from the splash to the main menu, so each test begins from
 * known saved values such as missionLevel. PlayAndDie starts a run, reports 500 m travelled and
 * wrecks the truck. Mission events reach the missions as BroadcastMessage calls on the mission
 * manager's object.
 */
using System.IO;
using com.ea.mg.sessionm;
using UnityEngine;
using Xunit;

// Choosing a world, levelling up and unlocking bears, missions and their banners.
public class ProgressTests
{
	/// <summary>
	/// Rubies are stored as the Bucks consumable, so every ruby count here reads that type.
	/// </summary>
	const InventoryManager.ComsumableType Rubies = InventoryManager.ComsumableType.Bucks;

	// From the splash to the main menu, with saved prefs when given.
	static void Start(string prefs = null)
	{
		// With no prefs, dir stays null and the scene starts without a seeded folder.
		string dir = null;
		if (prefs != null)
		{
			dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "playerprefs.json"), prefs);
		}
		Scenes.Start("LoadScene", dir);
		Host.RunSeconds(3);
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
	}

	static void PlayAndDie(float after)
	{
		Menu.instance.DoPlay();
		Host.RunSeconds(2);
		// 500 m is reported before the crash. The 100000 damage ends the run, and the after
		// seconds allow for game over and its dialogs.
		Broadcast("OnTravelled", 500);
		Truck.instance.TakeDamage(100000);
		Host.RunSeconds(after);
	}

	static void Broadcast(string message, object arg)
	{
		MissionManager.Singleton.BroadcastMessage(message, arg);
	}

	static void GiveRubies(int n)
	{
		InventoryManager.instance.AddItemCount(Rubies, n, InventoryManager.TransactionType.Earned);
	}

	[Fact]
	public void GameOverWorldSelectBuysEgyptThenChangesTheWorldBehindAFadeAndStartsARun()
	{
		Start();
		PlayAndDie(4);
		WorldSelectPanel world = Object.FindObjectOfType<WorldSelectPanel>();
		Assert.True(world.defaultSelectedSprite.enabled);
		Assert.False(world.egyptSelectedSprite.enabled);
		Assert.Contains("EgyptPrice: 50", Host.Show());
		// The old rhino is kept to check that the world change destroys it.
		GameObject oldRhino = CoinGoblin.truckInstance.gameObject;
		// Exactly 50 rubies buys Egypt at price 50, leaving 0.
		GiveRubies(50);
		Assert.True(Host.Tap("EgyptWorldButton"));
		Host.RunFrames(2);
		Assert.Contains("DialogBody: Unlock Egypt Scene now for 50 rubies?", Host.Show());
		Host.Tap("DialogOk");
		Host.RunFrames(2);
		Assert.Equal(0, InventoryManager.GetConsumableCount(Rubies));
		Assert.DoesNotContain("EgyptPrice: 50", Host.Show());
		// Once Egypt is bought, tapping it again travels there. The scene switches behind the
		// Travelling text, then the truck model, skybox, scenes[1] fog colour and rhino are
		// replaced and a run starts.
		Assert.True(Host.Tap("EgyptWorldButton"));
		Host.RunSeconds(1);
		Assert.Contains("WorldLoadingText: Travelling...", Host.Show());
		Assert.Equal("egypt", RoadTileManager.instance.currentScene);
		Host.RunSeconds(3);
		Assert.Equal("truck_egypt(Clone)", Truck.instance.truckModelParent.name);
		Assert.EndsWith("skybox_egypt", Truck.instance.skybox.material.mainTexture.name);
		Assert.Equal(RoadTileManager.instance.scenes[1].fogColor, RenderSettings.fogColor);
		Assert.Equal("CoinGoblinRhinoTruck_egypt(Clone)", CoinGoblin.truckInstance.name);
		Assert.True(oldRhino == null);
		Assert.DoesNotContain("WorldLoadingText: Travelling...", Host.Show());
		Assert.False(GameController.instance.isGameOverState);
		// Dying in Egypt brings back the world panel with Egypt selected.
		Truck.instance.TakeDamage(100000);
		Host.RunSeconds(4);
		Assert.True(world.egyptSelectedSprite.enabled);
		Assert.False(world.defaultSelectedSprite.enabled);
	}

	[Fact]
	public void EgyptIsNotBoughtWithOneRubyShortAndTheRubiesPanelOpens()
	{
		Start();
		PlayAndDie(4);
		// With 49 rubies, one short of 50, confirming doesn't buy. The count and the bought key
		// are untouched, the rubies panel opens and the world stays default.
		GiveRubies(49);
		Host.Tap("EgyptWorldButton");
		Host.RunFrames(2);
		Host.Tap("DialogOk");
		Host.RunFrames(2);
		Assert.Equal(49, InventoryManager.GetConsumableCount(Rubies));
		Assert.False(KeychainPrefs.HasKey(WorldSelectPanel.EGYPT_BOUGHT_PARAM));
		Assert.Contains("RubiesPanelCloseLabel: Close", Host.Show());
		Assert.Equal("default", RoadTileManager.instance.currentScene);
	}

	[Fact]
	public void FinishedMissionsLevelUpUnlockTheBearAndUnlockNowBuysTheNextForRubies()
	{
		// Starting at missionLevel 1, these events plus the run level the player up. The dialog
		// says level 3 while MissionLevel reads 2, and 200 coins and the first bear are awarded.
		Start("{\"missionLevel\":1}");
		Broadcast("OnCollected", 100);
		Broadcast("OnItemUsed", new ItemUsedMission.ItemUsed { Amount = 10, Type = GrenadeManager.GrenadeType.Darts });
		Broadcast("OnTravelled", 1500);
		PlayAndDie(8);
		var shown = Host.Show();
		Assert.Contains("PlayerLevelDialogBody: You have reached level 3!", shown);
		Assert.Contains("wonCoinsLabel: 200", shown);
		Assert.Contains("unlockedLabel: +", shown);
		Assert.Contains("LevelShareButtonLabel: Share", shown);
		Assert.True(BearOutfits.IsOutfitPurchased(BearOutfits.outfitList[0]));
		Assert.Equal(2, MissionManager.Singleton.MissionLevel);
		Host.Tap("PlayerLevelDialogOk");
		Host.RunSeconds(1);
		shown = Host.Show();
		// The next unlock is at level 5 for 8 rubies. Buying it unlocks the second outfit, spends
		// the 8 and moves the next unlock to level 8.
		Assert.Contains("myText: NEXT UNLOCK\nLEVEL 5", shown);
		Assert.Contains("UnlockNowLabel: 8", shown);
		Assert.Contains("Mission1Text: Travel 3000m", shown);
		GiveRubies(8);
		Host.Tap("UnlockNextButton");
		Host.RunFrames(2);
		Assert.Contains("DialogBody: Unlock next bear for 8 rubies?", Host.Show());
		Host.Tap("DialogOk");
		Host.RunFrames(2);
		Assert.True(BearOutfits.IsOutfitPurchased(BearOutfits.outfitList[1]));
		Assert.Equal(0, InventoryManager.GetConsumableCount(Rubies));
		Assert.Contains("myText: NEXT UNLOCK\nLEVEL 8", Host.Show());
	}

	// A saved level unlocks the bears up to it at start; the old level key asks for a corrupted level.
	[Theory]
	[InlineData("1", 0, false)]
	[InlineData("399", 398, false)]
	[InlineData("0", 5, true)]
	[InlineData("400", 5, true)]
	public void AnOldLevelKeyAsksForTheLevelAndStoresOneBelowWhenInRange(string typed, int stored, bool asksAgain)
	{
		// A saved missionLevel of 5 unlocks outfit 1 but not outfit 2 at start, and lvlsChkEd
		// makes the first play ask for the level.
		Start("{\"missionLevel\":5,\"lvlsChkEd\":1,\"lifeCoins\":20000}");
		Assert.True(BearOutfits.IsOutfitPurchased(BearOutfits.outfitList[1]));
		Assert.False(BearOutfits.IsOutfitPurchased(BearOutfits.outfitList[2]));
		Menu.instance.DoPlay();
		Host.RunSeconds(3);
		Assert.Contains("InputDialogTitle: We're Sorry", Host.Show());
		// Typing 1 stores 0 and typing 399 stores 398, and both clear the key. Typing 0 or 400 is
		// rejected: the level stays 5 and the key remains, so it asks again.
		Host.Send("LevelInput", "OnInput", typed);
		Host.Tap("InputDialogOk");
		Host.RunFrames(2);
		Assert.Equal(stored, MissionManager.Singleton.MissionLevel);
		Assert.Equal(asksAgain, KeychainPrefs.HasKey("lvlsChkEd"));
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(11, true)]
	[InlineData(12, false)]
	public void UnlockedGemAboveTwoWithLastDigitOne(int level, bool gem)
	{
		Host.Reset();
		// Level 11 gives a gem. Level 1 is not above two, and 12 ends in 2.
		Assert.Equal(gem, new GameObject("n").AddComponent<NextUnlockManager>().UnlockedGem(level));
	}

	[Fact]
	public void PlayEventsMoveMissionsShownOnPauseBannersComeOneAtATimeAndPerGameProgressResets()
	{
		Start("{\"missionLevel\":1,\"SessionMEligibleKey\":1}");
		Menu.instance.DoPlay();
		Host.RunSeconds(2);
		Broadcast("OnTravelled", 700);
		Broadcast("OnCollected", 100);
		Broadcast("OnItemUsed", new ItemUsedMission.ItemUsed { Amount = 10, Type = GrenadeManager.GrenadeType.Darts });
		Host.RunFrames(2);
		// Banners queue one at a time: the coins banner stays through the pause, and darts shows
		// only after play resumes. The achievement then waits a few seconds behind darts.
		AchievementBanner banner = MissionManager.Singleton.banner;
		Assert.Equal("Collect 100 coins", banner.description.text);
		Assert.False(banner.weaponIcon.enabled);
		Host.Tap("PauseButton");
		Host.RunFrames(2);
		var shown = Host.Show();
		Assert.Contains("Mission1Text: Travel 2000m in one game", shown);
		Assert.Contains("Mission3Text: Throw 10 darts", shown);
		Assert.Contains("progressLabel: 100/100", shown);
		Assert.Equal("Collect 100 coins", banner.description.text);
		Host.Tap("SmallPlayButton");
		Host.RunSeconds(5);
		Assert.Equal("Throw 10 darts", banner.description.text);
		Assert.True(banner.weaponIcon.enabled);
		SessionM.GetInstance().TestEarnAchievement("Achiever", true);
		Host.RunFrames(2);
		Assert.Equal("Throw 10 darts", banner.description.text);
		Host.RunSeconds(3);
		Assert.Equal("Achiever", banner.description.text);
		// The portal claims it, so no unclaimed achievement outlives this test (the SessionM stand-in is static).
		SessionMHandler.Instance.ShowPortal();
		Host.RunFrames(3);
		Assert.Equal(0, SessionM.GetInstance().GetUnclaimedAchievementCount());
		// After dying, the per-game travel mission resets to 0, while the 100 collected coins are
		// kept.
		Mission travel = MissionManager.Singleton.ActiveMissions[0];
		Assert.True(travel.CurAmount >= 700);
		Truck.instance.TakeDamage(100000);
		Host.RunSeconds(6);
		Assert.Equal(0, travel.CurAmount);
		Assert.Equal(100, MissionManager.Singleton.ActiveMissions[1].CurAmount);
		// Hiding the missions reveals the world panel, and the default world starts a new run.
		Assert.True(Host.Tap("HideMissionsButton"));
		Host.RunFrames(2);
		Assert.Contains("EgyptPrice: 50", Host.Show());
		Host.Tap("DefaultWorldButton");
		Host.RunFrames(2);
		Assert.False(GameController.instance.isGameOverState);
	}

	[Theory]
	[InlineData(0, "Missions_Icon")]
	[InlineData(1, "WeaponSlot_Darts")]
	[InlineData(2, "RepairIcon")]
	[InlineData(3, "WeaponSlot_Rock")]
	[InlineData(4, "WeaponSlot_Plunger")]
	public void EachMissionKindsBannerShowsItsWeaponIcon(int level, string icon)
	{
		Start("{\"missionLevel\":" + level + "}");
		// The third active mission is set one short of its amount, so a single event of that
		// level's kind finishes it and shows its banner.
		Mission mission = MissionManager.Singleton.ActiveMissions[2];
		mission.CurAmount = mission.Amount - 1;
		ConsumableItem plungers = ScriptableObject.CreateInstance<ConsumableItem>();
		plungers.consumableType = InventoryManager.ComsumableType.Plunger;
		string[] events = { "OnGameStart", "OnItemUsed", "OnRepaired", "OnDestroyedWith", "OnItemBought" };
		object[] args = { null, new ItemUsedMission.ItemUsed { Amount = 1, Type = GrenadeManager.GrenadeType.Darts }, null, GrenadeManager.GrenadeType.Rock, plungers };
		// Events without an argument use the parameterless BroadcastMessage, because Broadcast
		// always passes one.
		if (args[level] == null) MissionManager.Singleton.BroadcastMessage(events[level]);
		else Broadcast(events[level], args[level]);
		Host.RunFrames(2);
		AchievementBanner banner = MissionManager.Singleton.banner;
		Assert.True(mission.IsFinished);
		Assert.Equal(mission.Description, banner.description.text);
		// Level 0's banner shows only its main icon. The other levels enable the weapon icon,
		// whose sprite is checked instead.
		Assert.Equal(level != 0, banner.weaponIcon.enabled);
		Assert.Equal(icon, level == 0 ? banner.icon.spriteName : banner.weaponIcon.spriteName);
	}
}
