/*
 * Plays runs end to end from the main menu and checks HUD text, game state and data written to
 * disk. ToMenu leaves keychain batch mode, loads LoadScene with an optional data directory and
 * dismisses the splash; Play then taps StartButton and waits, so a run is under way when a test
 * begins. Tests that save and resume pass one temporary directory to both loads, so the second
 * start sees what the first wrote. Die deals lethal damage and waits for the game over screen.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// A run from the main menu: play, pause, save and resume, damage and game over, coins.
public class RunTests
{
	static void ToMenu(string data = null)
	{
		// Batch mode is left before every load. During a run pref writes wait for the batch to
		// end, as DuringARunPrefsAreWrittenOnlyWhenTheBatchEnds shows.
		KeychainPrefs.ExitBatchMode();
		Scenes.Start("LoadScene", data);
		Host.RunSeconds(3);
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
	}

	static void Play(string data = null)
	{
		ToMenu(data);
		Assert.True(Host.Tap("StartButton"));
		Host.RunSeconds(3);
	}

	static int Coins { get { return InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Coins); } }

	static void Die()
	{
		// 1000 damage is far above the 100 full health seen in these tests, so one call ends the
		// run from full health.
		Truck.instance.TakeDamage(1000);
		Host.RunSeconds(3);
	}

	[Fact]
	public void PlaySpinsSlidesTheMenuOutAndTheTruckScoresDistance()
	{
		ToMenu();
		// Half a second after the tap the button still reads PLAY. By three seconds the menu has
		// gone, pause shows II, and time runs at normal speed.
		Host.Tap("StartButton");
		Host.RunSeconds(0.5f);
		Assert.Contains("StartButtonLabel: PLAY", Host.Show());
		Host.RunSeconds(2.5f);
		var shown = Host.Show();
		Assert.DoesNotContain("StartButtonLabel: PLAY", shown);
		Assert.Contains("PauseButtonLabel: II", shown);
		Assert.Contains("EarnMoreLabel: Want 2X Coins?", shown);
		Assert.True(Menu.instance.isInGame);
		Assert.Equal(1f, Time.timeScale);
		int score = GameController.instance.score;
		Assert.True(score > 0);
		// Score equals the distance travelled.
		Assert.Equal(GameController.instance.distance, score);
		Mission[] missions = MissionManager.Singleton.ActiveMissions;
		Assert.Equal(score - 1, missions[0].CurAmount);	// the first unit travelled is not broadcast
		Assert.Equal(1, missions[2].CurAmount);	// OnGameStart: play 2 games
	}

	[Fact]
	public void PauseResumeRestartAndQuitFromThePauseMenu()
	{
		Play();
		// While paused, the score stays fixed across a second. Two seconds after resuming it must
		// have grown by more than 10.
		Host.Tap("PauseButton");
		Host.RunSeconds(1);
		int score = GameController.instance.score;
		var shown = Host.Show();
		Assert.Contains("PauseTitle: PAUSED", shown);
		Assert.Contains("ScoreLabel: " + score, shown);
		Assert.Contains("Mission1Text: Travel 1000m", shown);
		// The FPS panel is hidden while the pause menu shows.
		Assert.False(Menu.instance.fpsPanel.gameObject.activeSelf);
		Host.RunSeconds(1);
		Assert.Equal(score, GameController.instance.score);
		Host.Tap("SmallPlayButton");
		Host.RunSeconds(2);
		Assert.True(GameController.instance.score > score + 10);
		Host.Tap("PauseButton");
		// Restart asks first. Confirming starts the run again, so half a second later the score is
		// below 10.
		Host.Tap("RestartButton");
		Assert.Contains("DialogTitle: Restart?", Host.Show());
		Host.Tap("DialogOk");
		Host.RunSeconds(0.5f);
		Assert.True(GameController.instance.score < 10);
		Host.Tap("PauseButton");
		Host.Tap("QuitButton");
		Assert.Contains("DialogTitle: Quit?", Host.Show());
		// Confirming quit requests that the app quit and leaves a saved game pending, which the
		// next start can resume.
		Host.Tap("DialogOk");
		Assert.True(Host.QuitRequested);
		Assert.True(SaveGame.instance.IsSavedGamePending());
	}

	[Fact]
	public void PausingTheAppSavesTheRunAndTheNextStartOpensItPaused()
	{
		// A fresh temporary directory gives this test an empty save, and both loads share it.
		string data = Path.Combine(Path.GetTempPath(), "runtests-" + Guid.NewGuid().ToString("N"));
		Play(data);
		// 30 damage from 100 leaves 70, which the restored health bar shows as 0.7.
		Truck.instance.TakeDamage(30);
		// Pausing and resuming the app brings up the pause menu within three frames.
		Host.PauseApp();
		Host.ResumeApp();
		Host.RunFrames(3);
		Assert.Contains("PauseTitle: PAUSED", Host.Show());
		Host.Tap("SmallPlayButton");
		Host.RunSeconds(2);
		Host.PauseApp();	// the missions' own save, from the pause menu, is now behind the run
		int score = GameController.instance.score, health = Truck.instance.health, travelled = MissionManager.Singleton.ActiveMissions[0].CurAmount;
		Assert.Equal(70, health);

		// Reloading from the same directory opens paused on the saved run. Score, distance,
		// health, bar and first-mission progress all match the values captured at the second app
		// pause, and play then continues from there.
		ToMenu(data);
		var shown = Host.Show();
		Assert.Contains("PauseTitle: PAUSED", shown);
		Assert.Contains("ScoreLabel: " + score, shown);
		Assert.DoesNotContain("StartButtonLabel: PLAY", shown);
		Assert.Contains("progressLabel: " + travelled + "/1000", shown);
		Assert.Equal(score, GameController.instance.distance);
		Assert.Equal(health, Truck.instance.health);
		Assert.Equal(0.7f, Hud.instance.healthBar.localScale.x, 3);
		Assert.Equal(travelled, MissionManager.Singleton.ActiveMissions[0].CurAmount);
		Host.Tap("SmallPlayButton");
		Host.RunSeconds(2);
		Assert.True(GameController.instance.score > score);
	}

	[Fact]
	public void DamageMovesTheHealthBarRepairFillsItAndDeathShowsTheGameOverScreen()
	{
		Play();
		Assert.Equal(250, Coins);	// the first play's starting coins
		// 10 of 100 health gives 0.9. After HealToMax the bar is checked full only after three
		// seconds.
		Truck.instance.TakeDamage(10);
		Assert.Equal(0.9f, Hud.instance.healthBar.localScale.x, 3);
		Truck.instance.HealToMax();
		Host.RunSeconds(3);
		Assert.Equal(1f, Hud.instance.healthBar.localScale.x, 3);
		Assert.True(Truck.instance.IsMaxHealth());
		Truck.instance.TakeDamage(1000);
		// GAME OVER shows at once with the bar at 0. Three seconds later the final screen shows
		// the score as best in [FF0000] with NEW BEST and Share, and no Trophies label.
		Assert.Contains("GameOverLabel: GAME OVER", Host.Show());
		Assert.Equal(0f, Hud.instance.healthBar.localScale.x, 3);
		Host.RunSeconds(3);
		int score = GameController.instance.score;
		var shown = Host.Show();
		Assert.Contains("BestScoreLabel: BEST SCORE  [FF0000]" + score, shown);
		Assert.Contains("NewBestLabel: NEW BEST!", shown);
		Assert.Contains("ShareButtonLabel: Share", shown);
		Assert.DoesNotContain("TrophiesButtonLabel: Trophies", shown);
		Assert.DoesNotContain("PauseTitle: PAUSED", shown);
		Assert.True(Menu.instance.playButtonDisplay.activeSelf);
		Assert.True(GameController.instance.isGameOverState);
		// Toggling missions shows the first mission's progress out of 1000.
		Host.Tap("ToggleMissionsButton");
		Assert.Contains("progressLabel: " + MissionManager.Singleton.ActiveMissions[0].CurAmount + "/1000", Host.Show());
	}

	[Fact]
	public void DroppedCoinsPopUpOnTheHudAndAreCreditedAfterIt()
	{
		Play();
		int coins = Coins;
		// Three coins dropped at the truck show +3 in the next frame as three GameDropItem
		// children, but they are credited only within the following second.
		CoinManager.instance.DropCoinHelper(Truck.instance.transform.position, 3);
		Host.Frame();
		Assert.Contains("CoinPopupLabel: +3", Host.Show());
		Assert.Equal(coins, Coins);
		Assert.Equal(3, CoinManager.instance.GetComponentsInChildren<GameDropItem>().Length);
		Host.RunSeconds(1);
		Assert.Equal(coins + 3, Coins);
		// The drops are 0.2 s apart, so at 0.4 s only the +1 popup is still up.
		CoinManager.instance.DropCoinHelper(Truck.instance.transform.position, 2);
		Host.RunSeconds(0.2f);
		CoinManager.instance.DropCoinHelper(Truck.instance.transform.position, 1);
		Host.RunSeconds(0.2f);	// the first popup's hide time has passed; the second still shows
		Assert.Contains("CoinPopupLabel: +1", Host.Show());
		// A multiplier three minutes out reads about 2:58 after the 1.1 s wait, hence the prefix
		// 2:5. The offer to earn 2X is withdrawn.
		UtilScript.SaveLongPref("MultiExpires", DateTime.Now.AddMinutes(3).Ticks);
		Host.RunSeconds(1.1f);
		var shown = Host.Show();
		Assert.Contains(shown, s => s.StartsWith("MultiplierLabel: 2X Expires\n2:5"));
		Assert.DoesNotContain("EarnMoreLabel: Want 2X Coins?", shown);
	}

	/// <summary>
	/// Doubling and the video multiplier each double the credit: 3 gives 3, 6 or 12, and 0 stays 0.
	/// The round tracker counts the same credited amount.
	/// </summary>
	[Theory]
	[InlineData(false, false, 3, 3)]
	[InlineData(true, false, 3, 6)]
	[InlineData(true, true, 3, 12)]
	[InlineData(true, true, 0, 0)]
	public void DoubleCoinsAndTheVideoMultiplierStack(bool doubleCoins, bool video, int amount, int credited)
	{
		Play();
		// Both flags are set after Play and still count, so they are read when coins are credited
		// rather than at the start of the run.
		if (doubleCoins) KeychainPrefs.SetInt("InvDoubleCoins", 1);
		UtilScript.SaveLongPref("MultiExpires", video ? DateTime.Now.AddMinutes(3).Ticks : 0);
		int coins = Coins, round = RoundStatsTracker.instance.coinsEarned;
		CoinManager.instance.DropCoinHelper(Vector3.zero, amount);
		Host.RunSeconds(1);
		Assert.Equal(coins + credited, Coins);
		Assert.Equal(round + credited, RoundStatsTracker.instance.coinsEarned);
	}

	[Fact]
	public void LoadAppliesTheSaveOnlyWhilePendingAndAGameOverLeavesNothingToResume()
	{
		string data = Path.Combine(Path.GetTempPath(), "runtests-" + Guid.NewGuid().ToString("N"));
		Play(data);
		// Save(true) leaves a pending save. Load(false) restores score and health but leaves the
		// terrain name, while Load(true) also brings back the saved StraightHilly.
		SaveGame.instance.Save(true);
		int score = GameController.instance.score;
		GameController.instance.SetScore(5);
		Truck.instance.SetHealth(40);
		RoadTileManager.instance.lastTerrainName = "Straight";
		SaveGame.instance.Load(false);
		Assert.Equal(score, GameController.instance.score);
		Assert.Equal(100, Truck.instance.health);
		Assert.Equal("Straight", RoadTileManager.instance.lastTerrainName);	// the terrain only with forceTileSwap
		SaveGame.instance.Load(true);
		Assert.Equal("StraightHilly", RoadTileManager.instance.lastTerrainName);
		// Save(false) leaves nothing pending, so Load(true) changes nothing and the score stays 5.
		SaveGame.instance.Save(false);
		GameController.instance.SetScore(5);
		SaveGame.instance.Load(true);
		Assert.Equal(5, GameController.instance.score);
		Assert.False(SaveGame.instance.IsSavedGamePending());

		// Dying clears a pending save, and a later app pause writes none. The next start therefore
		// shows PLAY rather than a paused run.
		SaveGame.instance.Save(true);
		Die();
		Assert.False(SaveGame.instance.IsSavedGamePending());
		Host.PauseApp();
		Assert.False(SaveGame.instance.IsSavedGamePending());
		ToMenu(data);
		Assert.Contains("StartButtonLabel: PLAY", Host.Show());
		Assert.DoesNotContain("PauseTitle: PAUSED", Host.Show());
	}

	[Fact]
	public void BackClosesTheTopmostThingFirst()
	{
		Play();
		// Seven layers are open. order lists them topmost first, and each Escape must close
		// exactly order[i] while all those beneath stay open. The last entry, in game, gives way
		// to the pause menu.
		Menu.instance.optionsPanel.Show();
		Menu.instance.giftingPanel.Show();
		Dialog.Instance.ShowOk("Note", "Hello", "OK");
		Menu.instance.playerlevelDialog.ShowLevelUpDialog(2, 200, delegate () { });
		Menu.instance.ShowWeaponLevelDialog(GrenadeManager.GrenadeType.Rock, false);
		Menu.instance.iapPanel.Show();
		// 25 frames let the panels finish showing before the first Escape.
		Host.RunFrames(25);
		Func<bool>[] order = {
			() => Menu.instance.iapPanel.IsShowing(), () => WeaponLevelDialog.instance.isActive, () => Menu.instance.playerlevelDialog.isActive,
			() => Dialog.Instance.IsShowing(), () => Menu.instance.optionsPanel.IsShowing(), () => Menu.instance.giftingPanel.IsShowing(), () => Menu.instance.isInGame
		};
		for (int i = 0; i < order.Length; i++)
		{
			for (int j = i; j < order.Length; j++) Assert.True(order[j](), "before back " + i + ": " + j);
			Host.Key(KeyCode.Escape);
			Host.RunFrames(30);
			Assert.False(order[i](), "back " + i);
		}
		Assert.Contains("PauseTitle: PAUSED", Host.Show());
		// Escape on the pause menu resumes the run.
		Host.Key(KeyCode.Escape);
		Host.RunFrames(30);
		Assert.True(Menu.instance.isInGame);	// resumed
		Host.Tap("WeaponButton");
		Host.RunFrames(25);
		Assert.True(Hud.instance.leftToolBoxUp);
		Host.Key(KeyCode.Escape);
		Host.RunFrames(30);
		Assert.False(Hud.instance.leftToolBoxUp);
		Assert.True(Menu.instance.isInGame);	// the weapon menu goes before a pause
		// After game over, the first Escape slides panel 1 out; only the next one asks to quit.
		Die();
		Menu.instance.panelSliders[1].BringIn();
		Host.RunFrames(25);
		Host.Key(KeyCode.Escape);
		Host.RunFrames(30);
		Assert.False(Menu.instance.panelSliders[1].isIn);
		Assert.DoesNotContain("DialogTitle: Quit Game?", Host.Show());
		Host.Key(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.Contains("DialogTitle: Quit Game?", Host.Show());
	}

	[Fact]
	public void ABestScoreIsKeptAndOnlyAHigherScoreIsMarkedNew()
	{
		Play();
		// 500 becomes the best score, shown in [FF0000]. A lower second run shows the best in
		// [FFEE00] without NEW BEST.
		GameController.instance.SetScore(500);
		Die();
		Assert.Contains("BestScoreLabel: BEST SCORE  [FF0000]500", Host.Show());
		Host.Tap("RestartButton");
		Host.Tap("DialogOk");
		Host.RunSeconds(2);
		Assert.True(GameController.instance.score < 100);
		Die();
		var shown = Host.Show();
		Assert.Contains("BestScoreLabel: BEST SCORE  [FFEE00]500", shown);
		Assert.DoesNotContain("NewBestLabel: NEW BEST!", shown);
		Assert.Contains("ShareButtonLabel: Share", shown);
		// Reloading from the persistent data path reads the stored best of 500 back.
		ToMenu(Application.persistentDataPath);
		Assert.Equal(500, GameController.instance.scoreBestEver);
	}

	[Fact]
	public void DuringARunPrefsAreWrittenOnlyWhenTheBatchEnds()
	{
		Play();
		// A change made during the run is not on disk until the pause writes it. After resuming,
		// the next change waits for death before it is written.
		string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Darts, 7, InventoryManager.TransactionType.Earned);
		Assert.False(File.Exists(file) && File.ReadAllText(file).Contains("Inv_Darts"));
		Host.Tap("PauseButton");
		Assert.Contains("\"Inv_Darts\": 7", File.ReadAllText(file));
		Host.Tap("SmallPlayButton");
		Host.RunSeconds(1);
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Darts, 1, InventoryManager.TransactionType.Earned);
		Assert.Contains("\"Inv_Darts\": 7", File.ReadAllText(file));
		Die();
		Assert.Contains("\"Inv_Darts\": 8", File.ReadAllText(file));
	}
}
