/*
 * Checks the game's use of outside services: Amazon GameCircle leaderboards, Facebook and Twitter
 * sharing, Flurry events, Yerdy messages and rewards, SessionM and remote settings. It does this
 * by reading the events, requests and actions those classes record statically, and it also covers
 * plain helpers such as range buckets, weighted dice and enum parsing. Play resets the host, sets
 * the platform and loads LoadScene, and can point FetchSettings at a temporary JSON file before
 * time advances. LoadSettings instead starts FetchSettings alone on a fresh object. Tests that
 * switch to Amazon put Google back in finally, because the platform is static and later tests read
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ea.mg.sessionm;
using Prime31;
using UnityEngine;
using Xunit;
using CT = InventoryManager.ComsumableType;

public class ServicesTests
{
	/// <summary>
	/// The leaderboard id under which the Amazon game over score is posted.
	/// </summary>
	const string Board = "com_brinerex_explosions_score";

	// With settings, the game reads that JSON in place of Resources/settings.json.
	static void Play(string platform = "Google", string settings = null)
	{
		// Set before the reset and load, so startup sees this platform.
		GamePlatform.app_platform = platform;
		Host.Reset();
		Scenes.Register();
		Host.LoadScene("LoadScene");
		// Set before RunSeconds advances time, so FetchSettings reads this file instead.
		if (settings != null) FetchSettings.GetInstance.settingsURL = SettingsFile(settings);
		Host.RunSeconds(3);
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
	}

	static void GameOver(int score)
	{
		// Adds score as distance before the lethal damage; four seconds reach the final screen.
		GameController.instance.ScoreDistance(score);
		Truck.instance.TakeDamage(1000);
		Host.RunSeconds(4);
	}

	static int Count(CT type) { return InventoryManager.GetConsumableCount(type); }

	static string SettingsFile(string json)
	{
		// Each call gets its own temp path, so no test reads another's settings.
		string path = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(path, json);
		return path;
	}

	// Settings read from a file of the test's own, by the game's FetchSettings, with the given parts started beside it.
	static void LoadSettings(string json, Action<GameObject> add = null)
	{
		Host.Reset();
		GameObject go = new GameObject("Services");
		// settingsURL is set straight after AddComponent, before the three frames in which it is
		// read. add attaches other parts, such as SessionMHandler, to the same object.
		go.AddComponent<FetchSettings>().settingsURL = SettingsFile(json);
		if (add != null) add(go);
		Host.RunFrames(3);
	}

	[Fact]
	public void AmazonLeaderboardsAuthenticateTakeTheGameOverScoreAndShowTheBoard()
	{
		// The static collections are emptied so that only this test's entries count.
		GameCircle.bestScores.Clear();
		Yerdy.events.Clear();
		try {
			Play("Amazon");
			Assert.Contains("platform AMAZON", Yerdy.events);
			Assert.Contains("GameCircle - serviceReadyEvent", Host.Logs);
			Assert.Contains("LeaderboardsButtonLabel: Leaderboards", Host.Show());
			// A game over at 1234 is recorded as the best under Board. Trophies then shows that
			// board, with exactly one matching log line.
			GameOver(1234);
			Assert.Equal(1234, GameCircle.bestScores[Board]);
			Assert.True(Host.Tap("TrophiesButton"));
			Assert.Single(Host.Logs, l => l == "GameCircle leaderboard " + Board + ": local player 1234");
		} finally { GamePlatform.app_platform = "Google"; }
		// On Google nothing is posted, and neither the leaderboards nor the trophies label shows.
		GameCircle.bestScores.Clear();
		Play();
		GameOver(50);
		Assert.Empty(GameCircle.bestScores);
		Assert.DoesNotContain("LeaderboardsButtonLabel: Leaderboards", Host.Show());
		Assert.DoesNotContain("TrophiesButtonLabel: Trophies", Host.Show());
	}

	[Fact]
	public void GameCircleRetriesOfflineOffersLoginAndHidesTheButtonWhenUnsupported()
	{
		try {
			Play("Amazon");
			// While offline, a not-ready event leads to a logged retry within six seconds, and
			// Leaderboards answers with Not connected. Back online, OK retries and a second ready
			// event makes leaderboards available.
			Host.SetOnline(false);
			GameCircleManager.serviceNotReadyEvent("offline");
			Host.RunSeconds(6);
			Assert.Contains("Retrying authentication with Amazon GameCircle...", Host.Logs);
			Assert.True(Host.Tap("LeaderboardsButton"));
			Assert.Contains("DialogTitle: Not connected", Host.Show());
			Host.SetOnline(true);
			Assert.True(Host.Tap("DialogOk"));
			Host.RunSeconds(6);
			Assert.True(GamingServicesManager.instance.CanShowLeaderboards);
			Assert.Contains("GameCircle - serviceNotReadyEvent (offline)", Host.Logs);
			Assert.Equal(2, Host.Logs.Count(l => l == "GameCircle - serviceReadyEvent"));
			// CANNOT_BIND, unlike offline, removes the leaderboards button within two frames.
			GameCircleManager.serviceNotReadyEvent("CANNOT_BIND");
			Host.RunFrames(2);
			Assert.DoesNotContain("LeaderboardsButtonLabel: Leaderboards", Host.Show());
		} finally { GamePlatform.app_platform = "Google"; }
	}

	[Fact]
	public void FacebookShareConnectsOnceForRubiesThenPostsOptionsLogOutAndTweetsPost()
	{
		// The test starts logged out with no requests; the first Share while offline only warns.
		FacebookAndroid.requests.Clear();
		FacebookAndroid.logout();
		Play();
		Assert.True(Host.Tap("OptionsButton"));
		Assert.DoesNotContain("LogoutButtonLabel: Logout", Host.Show());
		Assert.True(Host.Tap("OptionsPanelOk"));
		GameOver(300);
		Host.SetOnline(false);
		Assert.True(Host.Tap("ShareButton"));
		Assert.Contains("DialogTitle: Not Connected", Host.Show());
		Host.SetOnline(true);
		// Online, Share offers 5 rubies for connecting. Accepting credits 5 Bucks and posts the
		// high score feed. A later Invite after logging out credits nothing more.
		Assert.True(Host.Tap("ShareButton"));
		Assert.Contains("DialogBody: Connect to Facebook and receive 5 rubies?", Host.Show());
		Assert.True(Host.Tap("DialogOk"));
		Host.RunFrames(5);
		Assert.Equal(5, Count(CT.Bucks));
		Assert.Contains(FacebookAndroid.requests, r => r.StartsWith("dialog feed description=I got a new high score of 300"));
		Assert.True(Host.Tap("OptionsButton"));
		Assert.Contains("LogoutButtonLabel: Logout", Host.Show());
		Assert.True(Host.Tap("LogoutButton"));
		Host.RunFrames(3);
		Assert.False(SocialManager.instance.IsConnectedToFB());
		Assert.DoesNotContain("LogoutButtonLabel: Logout", Host.Show());
		Assert.True(Host.Tap("OptionsPanelOk"));
		Assert.True(Host.Tap("InviteButton"));
		Host.RunFrames(5);
		Assert.Equal(5, Count(CT.Bucks));
		Assert.Contains(FacebookAndroid.requests, r => r.StartsWith("dialog apprequests message=Nobody likes"));
		// The tweet reports success within four frames.
		Assert.True(Host.Tap("TweetButton"));
		Host.RunFrames(4);
		Assert.Contains("DialogBody: Twitter post succeeded!", Host.Show());
		bool loggedOut = false;
		// The callback has run by the time DoFacebookLogout returns.
		SocialManager.instance.DoFacebookLogout(() => loggedOut = true);
		Assert.True(loggedOut);
	}

	[Fact]
	public void FacebookConnectPaysNoRubiesWhileTheRewardIsOff()
	{
		FacebookAndroid.logout();
		// The bundled settings are copied with gemsForConnectEnabled set to 0; connecting still
		// works but pays no Bucks.
		string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/settings.json"));
		Play(settings: settings.Replace("\"gemsForConnectEnabled\": 1", "\"gemsForConnectEnabled\": 0"));
		Assert.True(Host.Tap("AskFriendsButton"));
		Host.RunFrames(5);
		Assert.True(SocialManager.instance.IsConnectedToFB());
		Assert.Equal(0, Count(CT.Bucks));
	}

	[Theory]
	[InlineData("AskFriendsButton", "dialog apprequests message=Send me some rubies!&data=gems")]
	[InlineData("WeaponShareButton", "dialog feed description=I leveled up my Darts to level 1 in")]
	[InlineData("LevelShareButton", "dialog feed description=I unlocked a new bear")]
	public void SharesAndRequestsPromptForTheLoginFirst(string button, string request)
	{
		FacebookAndroid.logout();
		Play();
		// The weapon and level dialogs are opened first so their share buttons exist. Requests are
		// cleared afterwards, so only the tapped button's request is matched.
		if (button == "WeaponShareButton") Menu.instance.ShowWeaponLevelDialog(GrenadeManager.GrenadeType.Darts, true);
		if (button == "LevelShareButton") Menu.instance.ShowPlayerLevelDialog(5, 100, null);
		Host.RunSeconds(3);
		FacebookAndroid.requests.Clear();
		Assert.True(Host.Tap(button));
		Assert.Contains("DialogTitle: Facebook Connect?", Host.Show());
		Assert.True(Host.Tap("DialogOk"));
		Host.RunFrames(5);
		Assert.Equal(5, Count(CT.Bucks));
		Assert.Contains(FacebookAndroid.requests, r => r.StartsWith(request));
	}

	[Fact]
	public void AnalyticsKeepPlayTimeAcrossPausesEndTimedEventsAndBucketTheGameOver()
	{
		Play();
		// SpinDone starts the play clock. Ten seconds later an app pause stores 8–10 s of session
		// time and ends the open timed event before the session end.
		Host.Send("Menu", "SpinDone", null);
		Host.RunSeconds(10);
		StatsTracking.startTimedEvent("Run");
		Host.PauseApp();
		Assert.InRange(KeychainPrefs.GetFloat("totalSessionTime", 0), 8f, 10f);
		Assert.Equal(new[] { "end timed event Run", "session end" }, FlurryAndroid.events.Skip(FlurryAndroid.events.Count - 2));
		// After resuming, five more seconds and a game over bring the total to 15–18, with only
		// one session start sent in all.
		Host.ResumeApp();
		Assert.True(Host.Tap("SmallPlayButton"));
		Host.RunSeconds(5);
		GameOver(2500);
		Assert.InRange(KeychainPrefs.GetFloat("totalSessionTime", 0), 15f, 18f);
		// Distance 2500 falls in the 2500-5000 bucket, one game in 1-2 and play time in 0-1.
		Assert.Contains(FlurryAndroid.events, e => e.StartsWith("event Game Over {Distance=2500-5000") && e.EndsWith("Games Played=1-2, Play Time=0-1}"));
		Assert.Equal(1, FlurryAndroid.events.Count(e => e == "session start"));
	}

	[Theory]
	[InlineData(9, "0-10", 0)]
	[InlineData(10, "10-20", 10)]
	[InlineData(29, "20-30", 20)]
	[InlineData(30, ">30", 30)]
	public void ToRangeBucketsAtTheEdges(int value, string range, int bottom)
	{
		// With buckets 10, 20 and 30, a value on a boundary goes to the bucket above it (10 →
		// 10-20). Values below 10 go to 0-10, and 30 or more to >30. The bottom is the range's
		// lower edge, and the double overload agrees.
		int[] buckets = { 10, 20, 30 };
		Assert.Equal(range, StatsTracking.ToRange(value, buckets));
		Assert.Equal(bottom, StatsTracking.ToNumericRangeBottom(value, buckets));
		Assert.Equal(range, StatsTracking.ToRange((double)value, new double[] { 10, 20, 30 }));
	}

	[Fact]
	public void YerdyPullMessagesShowAtLaunchAndOnResumeRewardAndBuy()
	{
		// A launch message queued before Play grants 3 rubies and 40 coins on top of the starting
		// coins.
		Yerdy.TestAddMessage("launch", new Dictionary<string, int> { { "Rubies", 3 }, { "Coins", 40 } }, null, null);
		Yerdy.events.Clear();
		Play();
		// Yerdy gets the platform and then the key before anything else.
		Assert.Equal(new[] { "platform GOOGLE", "Google LVL key set" }, Yerdy.events.Take(2));
		Assert.Contains("message shown launch", Yerdy.events);
		Assert.Equal(3, Count(CT.Bucks));
		Assert.Equal(GameParameters.coinStartValue + 40, Count(CT.Coins));
		// A message added mid-session is not pulled at once. Resuming the app shows it, opens the
		// coins panel and starts the iap.coins2 purchase.
		Yerdy.TestAddMessage("launch_single", null, "iap.coins2", null);
		Assert.False(YerdyHandler.Instance.ShouldRunPullMessaging());
		Host.PauseApp();
		Host.ResumeApp();
		Host.RunSeconds(3);
		Assert.Contains("message shown launch_single", Yerdy.events);
		Assert.Contains("CoinsPanelButton3Name: Bag of Coins", Host.Show());
		Assert.Contains("InAppPurchase.StartPurchase - iap.coins2", Host.Logs);
	}

	/// <summary>
	/// Reward names match exactly and by case, and Rubies credits Bucks. An unmatched name such as
	/// repairkits credits nothing, so the three totals stay the same.
	/// </summary>
	[Theory]
	[InlineData("Rubies", CT.Bucks)]
	[InlineData("Coins", CT.Coins)]
	[InlineData("RepairKits", CT.RepairKits)]
	[InlineData("repairkits", CT.None)]
	public void YerdyRewardsAreCreditedByName(string name, CT type)
	{
		Play();
		int before = Count(CT.Bucks) + Count(CT.Coins) + Count(CT.RepairKits), was = Count(type);
		YerdyCallbacks.HandleRewards(new Dictionary<string, int> { { name, 7 } });
		if (type != CT.None) Assert.Equal(was + 7, Count(type));
		Assert.Equal(before + (type == CT.None ? 0 : 7), Count(CT.Bucks) + Count(CT.Coins) + Count(CT.RepairKits));
	}

	[Fact]
	public void SessionMButtonBadgeBannerAndPortalPauseAndRestoreTime()
	{
		Play();
		Assert.Contains("SessionMLabel: Rewards", Host.Show());
		// The badge shows a second after the achievement. Tapping the button stops time and opens
		// the portal; three frames later time is back to its earlier scale, the portal is closed
		// and the badge is cleared.
		SessionM.GetInstance().TestEarnAchievement("Bear Basher", true);
		Host.RunSeconds(1);
		Assert.Contains("SessionMBadgeCount: 1", Host.Show());
		Assert.Contains("description: Bear Basher", Host.Show());
		float scale = Time.timeScale;
		Assert.True(Host.Tap("SessionMButton"));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(SessionMHandler.Instance.sessionMOpen);
		Host.RunFrames(3);
		Assert.Equal(scale, Time.timeScale);
		Assert.False(SessionMHandler.Instance.sessionMOpen);
		Assert.DoesNotContain("SessionMBadgeCount: 1", Host.Show());
	}

	[Fact]
	public void SessionMBatchesKillsByTwentyAndFollowsEligibility()
	{
		Play();
		SessionM.loggedActions.Clear();
		// 45 kills send two batched actions of 20 and keep the remaining 5 in the keychain for the
		// next batch.
		for (int i = 0; i < 45; i++) SessionMHandler.Instance.LogAction(SessionMHandler.ENEMY_DESTROY);
		Assert.Equal(new[] { "enemyDestroy20", "enemyDestroy20" }, SessionM.loggedActions);
		Assert.Equal(5, KeychainPrefs.GetInt("SessionMBatched.enemyDestroy20"));
		// Only boolean false makes the user ineligible; the string "no" leaves the button shown.
		SessionMHandler.Instance.NotifyUserInfoChanged(SessionM.GetInstance(), new Dictionary<string, object> { { "eligible", "no" } });
		Assert.True(SessionMHandler.SessionMButtonVisible);
		SessionMHandler.Instance.NotifyUserInfoChanged(SessionM.GetInstance(), new Dictionary<string, object> { { "eligible", false } });
		Host.RunFrames(1);
		Assert.False(SessionMHandler.SessionMButtonVisible);
		Assert.DoesNotContain("SessionMLabel: Rewards", Host.Show());
		SessionM.loggedActions.Clear();
		// With SessionM disabled in settings, a new handler is inactive and logs nothing.
		LoadSettings("{\"SessionM\": {\"enabled\": false}}", go => go.AddComponent<SessionMHandler>());
		SessionMHandler.Instance.LogAction("visit");
		Assert.False(SessionMHandler.SessionMActive);
		Assert.Empty(SessionM.loggedActions);
	}

	[Fact]
	public void RemoteSettingsTuneTheValuesAndKeepDefaultsWhereAbsent()
	{
		Play();
		Assert.Equal(250, (int)GameParameters.coinStartValue);
		Assert.Equal(new[] { "flurry", "tapjoy", "sponsorpay", "aarki" }, GameParameters.offerWallOrder.Value);
		// Weights for a, b and c are registered before the settings load. b becomes 3, zzz is
		// ignored, and c and a stay at 1 because 0 and -2 are not applied.
		CloudDiceRoll<string> dice = new CloudDiceRoll<string>("Weights") { { 1f, "a" }, { 1f, "b" }, { 1f, "c" } };
		LoadSettings("{\"GameParameters\": {\"coinsPerRuby\": 7}, \"Weights\": {\"b\": 3, \"zzz\": 5, \"c\": 0, \"a\": -2}}");
		// After this load coinsPerRuby is 7, coinStartValue reads 0 and offerWallOrder is empty.
		Assert.Equal(7, (int)GameParameters.coinsPerRuby);
		Assert.Equal(0, (int)GameParameters.coinStartValue);
		Assert.Empty(GameParameters.offerWallOrder.Value);
		Assert.Equal(new[] { 1f, 3f, 1f }, dice.Weights);
		// A fresh Play brings coinsPerRuby back to 100.
		Play();
		Assert.Equal(100, (int)GameParameters.coinsPerRuby);
	}

	[Fact]
	public void DiceRollFollowsItsWeightsAndRefusesBadOnes()
	{
		DiceRoll<string> dice = new DiceRoll<string> { { 1f, "a" }, { 3f, "b" } };
		// Seed 7 makes the 4000 rolls repeatable. Weights 1:3 give about 3000 b's (±150), and
		// equal weights about 2000.
		UnityEngine.Random.seed = 7;
		Assert.InRange(Enumerable.Range(0, 4000).Count(i => dice.Roll() == "b"), 2850, 3150);
		dice.SetOutcomeWeight(1f, "b");
		Assert.InRange(Enumerable.Range(0, 4000).Count(i => dice.Roll() == "b"), 1850, 2150);
		// A zero or negative weight, or an unknown outcome, throws ArgumentException; rolling with
		// no outcomes throws a plain Exception.
		Assert.Throws<ArgumentException>(() => dice.AddOutcome(0f, "c"));
		Assert.Throws<ArgumentException>(() => dice.SetOutcomeWeight(-1f, "a"));
		Assert.Throws<ArgumentException>(() => dice.SetOutcomeWeight(2f, "zzz"));
		Assert.Throws<Exception>(() => new DiceRoll<int>().Roll());
	}

	[Fact]
	public void EnumUtilParsesExactNamesAndPositions()
	{
		CT parsed;
		// TryParse matches names exactly, including case, rejects numeric strings and leaves None
		// on failure. GetEnumFor maps 2 to Bucks and an out-of-range 99 to None.
		Assert.True(EnumUtil.TryParse("Nukes", out parsed));
		Assert.Equal(CT.Nukes, parsed);
		Assert.False(EnumUtil.TryParse("nukes", out parsed));
		Assert.Equal(CT.None, parsed);
		Assert.False(EnumUtil.TryParse("7", out parsed));
		Assert.Equal(CT.Bucks, EnumUtil.GetEnumFor<CT>(2));
		Assert.Equal(CT.None, EnumUtil.GetEnumFor<CT>(99));
	}
}
