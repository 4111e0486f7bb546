/*
 * Drives the game from its splash scene with keys, taps and console commands, then checks the
 * splash, the main menu, the quit dialogs and what a restart keeps. Test parallelization is off
 * for the whole assembly because every test runs against the static Host, KeychainPrefs and
 * singletons.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void SplashLoadsTheChaseSceneReturnGoesOnToTheMainMenuAndQuittingThereSavesNoRun()
	{
		Scenes.Start("LoadScene", null);
		Host.RunSeconds(3);
		Assert.Contains("TapToContinue: Tap to Continue", Host.Show());
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
		var shown = Host.Show();
		Assert.Contains("StartButtonLabel: PLAY", shown);
		Assert.DoesNotContain("TapToContinue: Tap to Continue", shown);
		Assert.DoesNotContain("PauseTitle: PAUSED", shown);
		Host.Key(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.True(Host.Tap("DialogOk"));
		Assert.False(SaveGame.instance.IsSavedGamePending());	// no run to resume
	}

	[Fact]
	public void BackOnTheSplashAsksToQuitAndQuitEndsTheProgram()
	{
		Scenes.Start("LoadScene", null);
		Host.RunSeconds(2);
		Host.Key(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.Contains("QuitDialogTitle: Quit Game?", Host.Show());
		Assert.True(Host.Tap("QuitDialogOk"));
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void SendCarriesOnlyTextAndQuitSavesWhatTheRunEarned()
	{
		// A new folder under the temp path for each run, so the restart at the end reads only the
		// save this test wrote.
		string data = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		Scenes.Start("LoadScene", data);
		foreach (string command in new[] { "wait 3", "key Return", "wait 2", "tap StartButton", "wait 3" }) Program.Run(command);
		int coins = Coins;
		// The console cannot reach AddCoins, so the balance stays the same and the no-receiver
		// error is logged instead.
		Program.Run("send CoinManager AddCoins 100000");
		Assert.Equal(coins, Coins);
		Assert.Contains("Error: SendMessage AddCoins has no receiver!", Host.Logs);
		CoinManager.instance.DropCoinHelper(Vector3.zero, 4);
		Host.RunSeconds(2);
		Program.Run("quit");
		Assert.True(Host.QuitRequested);
		Scenes.Start("LoadScene", data);
		// The save written on quit carries only the four dropped coins across the restart, giving
		// coins + 4.
		Assert.Equal(coins + 4, Coins);
		KeychainPrefs.ExitBatchMode();
	}

	static int Coins { get { return InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Coins); } }
}
