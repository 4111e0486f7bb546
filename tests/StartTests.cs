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
}
