/*
 * Drives the game through a simulated host to check its ad and offer-wall features: when the
 * interstitial rules allow an ad, how the 2X coin video multiplier starts and expires, how
 * offer-wall earnings become coins, and the ads demo scene. Each test starts the game with Launch,
 * which resets the host on a temp folder owned by this test instance, can point the settings fetch
 * at a written settings.json, and steps past the splash to the main menu. AdsDue chains two
 * launches and then lets the time between ads pass. The constructor and Dispose both clear the
 * static plugin counters, so one test's leftovers don't reach the next.
 */
using System;
using System.IO;
using System.Linq;
using com.brinerex.currency;
using com.brinerex.unityplugin.multiwall;
using SponsorPay;
using UnityEngine;
using Xunit;

public class AdsTests : IDisposable
{
	/// <summary>
	/// A fresh folder for each test instance, so saved prefs and settings from one test are never
	/// read by another; Dispose deletes it recursively.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "adstests-" + Guid.NewGuid().ToString("N"));

	// The game's static callbacks outlive a restart in one process: drop those earlier scenes left behind.
	public AdsTests()
	{
		FyberHandler.videoCompleted = null;
		BrinerexVideoManager.videoCompleted = null;
		BrinerexInterstitialManager.interstitialDismissed = null;
		// Running Dispose here also zeroes the static plugin counters before the test starts.
		Dispose();
	}

	public void Dispose()
	{
		// The Tapjoy points, the SponsorPay coin delta and the currency balance are static and get
		// credited into coins, so a leftover value would show up as extra coins in a later test.
		TapjoyPlugin.tapPoints = 0;
		SponsorPayPlugin.deltaOfCoins = 0;
		CurrencyManager.balance = 0;
		KeychainPrefs.ExitBatchMode();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// One start of the program on the data folder, up to the main menu; settings replace settings.json.
	void Launch(string settings = null)
	{
		// Each call resets the host on the same folder, so the saved state carries over and two
		// Launch calls count as two launches for the ads rules.
		Host.Reset(dir);
		Scenes.Register();
		Host.LoadScene("LoadScene");
		// The settings URL is set after the scene loads but before any time passes, so the fetch
		// during the splash reads this file.
		if (settings != null)
		{
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "settings.json"), settings);
			FetchSettings.GetInstance.settingsURL = Path.Combine(dir, "settings.json");
		}
		// Three seconds cover the splash, Return leaves it, and two more seconds reach the main
		// menu.
		Host.RunSeconds(3);
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
	}

	// The second launch, with the time between ads gone by.
	void AdsDue(string settings = null)
	{
		// The first launch only counts toward the two launches the ads need. Settings apply to the
		// second launch, and 121 seconds then pass so the time rule is met too.
		Launch();
		Launch(settings);
		Host.RunSeconds(121);
	}

	/// <summary>
	/// Read fresh from the inventory's Coins consumable each time, so tests compare counts taken
	/// before and after.
	/// </summary>
	static int Coins { get { return InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Coins); } }

	/// <summary>
	/// Starts a run, wrecks the truck with 1000 damage and waits six seconds, failing the test if
	/// game over isn't reached.
	/// </summary>
	static void GameOver()
	{
		Host.Send("Menu", "DoPlay", null);
		Host.RunSeconds(2);
		Truck.instance.TakeDamage(1000);
		Host.RunSeconds(6);
		Assert.True(GameController.instance.isGameOverState);
	}

	[Fact]
	public void InterstitialRunsAtPlayAfterGameOverWhenTheRulesAllow()
	{
		// On the first launch only 1 of the 2 required launches has happened, so the world button
		// at game over resumes play without an ad.
		Launch();
		GameOver();
		Host.Tap("DefaultWorldButton");
		Host.RunFrames(1);
		Assert.DoesNotContain("AdsLabel: Loading ad...", Host.Show());
		Assert.Contains("Not enough launches before ads, had 1, need 2", Host.Logs);
		Host.RunSeconds(3);
		Assert.False(GameController.instance.isGameOverState);

		// A second launch plus 121 seconds meets every rule, so the same tap shows the loading
		// label. Three seconds later play has resumed and ShouldShowAds refuses again right after
		// the ad.
		Launch();
		Host.RunSeconds(121);
		GameOver();
		Host.Tap("DefaultWorldButton");
		Assert.Contains("AdsLabel: Loading ad...", Host.Show());
		Assert.Contains("GameOverAdRunner.RunLoop - interstitial ready? True", Host.Logs);
		Assert.False(BrinerexInterstitialManager.HasInterstitial());
		Host.RunSeconds(3);
		Assert.True(BrinerexInterstitialManager.HasInterstitial());
		Assert.DoesNotContain("AdsLabel: Loading ad...", Host.Show());
		Assert.False(GameController.instance.isGameOverState);
		Assert.False(InterstitialHandler.Instance.ShouldShowAds());
	}

	[Fact]
	public void VideoFromTheMultiplierButtonMultipliesCoinsUntilItExpires()
	{
		Launch();
		Host.Send("Menu", "DoPlay", null);
		Host.RunSeconds(2);
		Assert.Contains("EarnMoreLabel: Want 2X Coins?", Host.Show());
		Host.Tap("EarnMoreButton");
		Host.RunFrames(2);
		Assert.Contains("VideoLabel: VIDEO FOR 2X COINS FOR 10 MINUTES!", Host.Show());
		// Offline, ShowVideo returns false. Back online, the video button activates the multiplier
		// within three frames.
		Host.SetOnline(false);
		Assert.False(BrinerexVideoManager.instance.ShowVideo());
		Host.SetOnline(true);
		Assert.True(Host.Tap("VideoButton"));
		Host.RunFrames(3);
		Assert.Contains("DialogTitle: Multiplier Activated", Host.Show());
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception"));
		// MultiExpires holds DateTime ticks. Subtracting the current ticks gives the time left,
		// expected just under 10 minutes.
		Assert.InRange(new TimeSpan(UtilScript.GetLongPref("MultiExpires") - DateTime.Now.Ticks).TotalMinutes, 9.9, 10);
		Host.Tap("DialogOk");
		Host.RunSeconds(2);
		Assert.Contains(Host.Show(), s => s.StartsWith("MultiplierLabel: 2X Expires\n9:5"));
		int before = Coins;
		// Dropping 3 coins while the multiplier is active credits 3 × 2 = 6.
		CoinManager.instance.DropCoinHelper(Vector3.zero, 3, CoinManager.DropStyle.Particles);
		Host.RunSeconds(3);
		Assert.Equal(before + 6, Coins);

		// Setting the expiry to now ends the multiplier, so the offer label returns and the next 3
		// coins credit only 3: before + 6 + 3 = before + 9.
		UtilScript.SaveLongPref("MultiExpires", DateTime.Now.Ticks);
		Host.RunSeconds(2);
		Assert.Contains("EarnMoreLabel: Want 2X Coins?", Host.Show());
		CoinManager.instance.DropCoinHelper(Vector3.zero, 3, CoinManager.DropStyle.Particles);
		Host.RunSeconds(3);
		Assert.Equal(before + 9, Coins);
	}

	[Fact]
	public void OffersFromTheEarnCoinsButtonCreditWhatTheWallsEarned()
	{
		Launch();
		Host.Tap("BuyCoinsButton");
		Host.RunFrames(2);
		// Offline, the offers panel shows the empty text and has no tappable offer button. Online,
		// it lists Free coins instead.
		Host.SetOnline(false);
		Host.Tap("CoinsPanelButton1");
		Assert.Contains("NoOffersText: No offers right now", Host.Show());
		Assert.False(Host.Tap("OfferButton"));
		Host.Tap("OfferCloseButton");
		Host.SetOnline(true);
		Host.Tap("CoinsPanelButton1");
		Assert.DoesNotContain("NoOffersText: No offers right now", Host.Show());
		Assert.Contains("OfferButtonLabel: Free coins", Host.Show());

		int before = Coins;
		// The 30 points are credited when the offer wall is shown, and the points counter is spent
		// down to 0.
		TapjoyPlugin.tapPoints = 30;
		Assert.True(Host.Tap("OfferButton"));
		Host.RunSeconds(4);
		Assert.Contains("Tapjoy: offerwall shown", Host.Logs);
		Assert.Equal(before + 30, Coins);
		Assert.Equal(0, TapjoyPlugin.tapPoints);

		// A balance of 12.4 is credited on close as 12 coins (30 + 12 = 42 over before), and the
		// balance is zeroed.
		CurrencyManager.balance = 12.4f;
		Host.Tap("OfferCloseButton");
		Host.RunFrames(3);
		Assert.Equal(before + 42, Coins);
		Assert.Equal(0f, CurrencyManager.balance);
	}

	[Fact]
	public void AdsDemoButtonsDriveVideosInterstitialsBannersAndA9()
	{
		Scenes.Start("AdsDemo", dir);
		Host.RunFrames(5);
		// Clicks an on-screen GUI button by its text, steps the given frames and returns the shown
		// texts.
		Func<string, int, System.Collections.Generic.List<string>> click = (text, frames) => { Host.ClickGui(text); Host.RunFrames(frames); return Host.Show(); };
		Assert.Contains("Video Available", click("Videos available?", 2));
		Assert.Contains("Video Completed, reward = 1", click("AdColony Video", 3));
		Assert.DoesNotContain("Video Completed", click("Ok", 2));
		Assert.Contains("Waiting for interstitialDismissed() callback", click("Show MoPub Interstitial", 2));
		Host.RunFrames(1);
		Assert.Contains("Interstitial Dismissed", Host.Show());
		Assert.Contains("    Mopub Inter callback: onInterstitialDismissed", click("Ok", 2));
		Assert.Contains("    Mopub Inter callback: onInterstitialLoaded", click("Request Mopub Interstitial", 3));
		Assert.Contains("    Mopub Banner Callback: onAdLoadedEvent", click("Create Mopub Banner", 3));
		// Creating the banner stores the phone banner ad unit id, and destroying it sets it back
		// to null.
		Assert.Equal("YOUR_MOPUB_PHONE_BANNER_ID", MoPubAndroid.bannerAdUnitId);
		click("Destroy MoPub Banner", 2);
		Assert.Null(MoPubAndroid.bannerAdUnitId);
		Assert.Contains("    A9 result: Interstitial Loaded: blank interstitial", click("Request A9 Interstitial", 3));
		Assert.Contains("    A9 result: Interstital dismissed: blank interstitial", click("Show A9 Interstitial", 3));
	}

	[Theory]
	[InlineData("enabled", "Ads not enabled")]
	[InlineData("launches", "Not enough launches before ads, had 1, need 2")]
	[InlineData("time", "Not enough time since last ad")]
	[InlineData("noads", "No ads is purchased")]
	[InlineData("offline", "No ads cause no internet")]
	public void ShouldShowAdsRefuses(string rule, string log)
	{
		// Each case breaks one rule and meets the others. One launch plus waiting fails only the
		// launch count, and two launches without waiting fail only the time rule. The remaining
		// cases start from AdsDue and break a single condition.
		if (rule == "launches") { Launch(); Host.RunSeconds(121); }
		else if (rule == "time") { Launch(); Launch(); }
		else AdsDue(rule == "enabled" ? "{\"InterstitialSettings\": {\"enabled\": false}}" : null);
		// A real-cash purchase is what makes ShouldShowAds report the no-ads refusal.
		if (rule == "noads") InventoryManager.instance.PurchaseItem(StoreManager.instance.GetProduct("CoinsIAPStarter2"), InventoryManager.PurchaseType.RealCash);
		if (rule == "offline") Host.SetOnline(false);
		Assert.False(InterstitialHandler.Instance.ShouldShowAds());
		// Log lines are matched by prefix, so the launch message must start with the had 1, need 2
		// counts.
		Assert.Contains(Host.Logs, l => l.StartsWith(log));
	}

	[Fact]
	public void AResumeAfterFifteenMinutesCountsAsALaunch()
	{
		Launch();
		// A 300-second pause is not a launch, so with one launch ads stay refused. A 901-second
		// pause, just over fifteen minutes, counts as the second launch, and by then the time rule
		// is also met.
		Host.PauseApp();
		Host.RunSeconds(300);
		Host.ResumeApp();
		Assert.False(InterstitialHandler.Instance.ShouldShowAds());
		Host.PauseApp();
		Host.RunSeconds(901);
		Host.ResumeApp();
		Assert.True(InterstitialHandler.Instance.ShouldShowAds());
	}

	[Theory]
	[InlineData(true, AdStatus.Success)]
	[InlineData(false, AdStatus.Failed)]
	public void OnlyAShownInterstitialRestartsTheTimeBetweenAds(bool loaded, AdStatus result)
	{
		AdsDue();
		// In the unloaded case ShowInterstitial is called before RunAds, and the runner then
		// doesn't run and ends Failed. ShouldShowAds stays true afterwards, while a successful
		// show restarts the timer and turns it false.
		if (!loaded) BrinerexInterstitialManager.ShowInterstitial();
		InterstitialHandler.Instance.StartCoroutine(InterstitialHandler.Instance.RunAds());
		GameOverAdRunner runner = UnityEngine.Object.FindObjectOfType<GameOverAdRunner>();
		Assert.Equal(loaded, runner.Running);
		Host.RunSeconds(1);
		Assert.Equal(result, runner.LastResult);
		Assert.Equal(!loaded, InterstitialHandler.Instance.ShouldShowAds());
	}

	[Theory]
	[InlineData(0, 0)]
	[InlineData(50, 50)]
	public void TapjoyCreditsTheBalanceItReadAndSpent(int points, int credited)
	{
		Launch();
		int before = Coins;
		TapjoyPlugin.tapPoints = points;
		// Pausing for 21 seconds and resuming credits the points that were read and spends them to
		// 0. With 0 points nothing is added.
		Host.PauseApp();
		Host.RunSeconds(21);
		Host.ResumeApp();
		Host.RunFrames(5);
		Assert.Equal(before + credited, Coins);
		Assert.Equal(0, TapjoyPlugin.tapPoints);
	}

	[Fact]
	public void SponsorPayRoundsTheCoinDelta()
	{
		Launch();
		int before = Coins;
		// A delta of 2.5 is credited as 2 coins.
		SponsorPayPlugin.deltaOfCoins = 2.5;
		Host.PauseApp();
		Host.RunSeconds(21);
		Host.ResumeApp();
		Host.RunFrames(3);
		Assert.Equal(before + 2, Coins);
	}

	[Theory]
	[InlineData("[\"tapjoy\", \"foo\", \"sponsorpay\"]", "tapjoy,sponsorpay")]
	[InlineData("[]", "flurry,tapjoy,sponsorpay,aarki")]
	[InlineData("[\"foo\"]", "")]
	public void MultiWallShowsTheSettingsOrderWithoutUnknownWalls(string order, string shown)
	{
		// Known wall names keep their settings order and unknown names such as foo are dropped. An
		// empty list falls back to the full default order, while a list of only unknown names
		// shows nothing.
		Launch("{\"GameParameters\": {\"offerWallOrder\": " + order + "}}");
		MultiWallAndroid.instance.ShowOfferwall();
		Assert.Equal(shown, WallManager.shown.Last());
	}
}
