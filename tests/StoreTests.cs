/*
 * Checks the coins and rubies store panels on the Google and Amazon platforms. Each test sets
 * static payment hooks on GoogleIAB or AmazonIAP, then starts the game to the main menu with Menu.
 * Purchases are driven by taps or by IAPPanel.ShowAndStartPurchase. Results are read back from
 * inventory counts, KeychainPrefs keys, the host log and the analytics event lists. Dispose clears
 * those hooks after each test so nothing carries into the next.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests : System.IDisposable
{
	/// <summary>
	/// Sets the platform before the scene starts, then waits out the splash, presses Return and
	/// waits again so the main menu is showing. Passing the same data folder twice acts as a
	/// restart.
	/// </summary>
	static void Menu(string platform = "Google", string data = null)
	{
		GamePlatform.app_platform = platform;
		KeychainPrefs.ExitBatchMode();
		Scenes.Start("LoadScene", data);
		Host.RunSeconds(3);
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
	}

	static int Count(InventoryManager.ComsumableType t) { return InventoryManager.GetConsumableCount(t); }

	/// <summary>
	/// xUnit calls this after each test. It resets the platform to Google, turns off test payment
	/// and clears test SKUs, Amazon entitlements and owned items so one test's setup never reaches
	/// another.
	/// </summary>
	public void Dispose()
	{
		GamePlatform.app_platform = "Google";
		GoogleIAB.testPays = AmazonIAP.testPays = false;
		GoogleIAB.testSkus.Clear();
		AmazonIAP.testEntitled.Clear();
		GoogleIAB.owned.Clear();
	}

	[Fact]
	public void BuyingCoinsFailsUnpaidAndThePanelReturnsToItsMenu()
	{
		Menu();
		Assert.True(Host.Tap("BuyCoinsButton"));
		Host.RunSeconds(1);
		var shown = Host.Show();
		Assert.Contains("CoinsPanelButton2Name: Pile of Coins", shown);
		Assert.Contains("CoinsPanelNoAds: Any purchase removes ads!", shown);
		// A newly shown starter bundle timer reads just under 48 hours.
		Assert.Contains(shown, s => s.StartsWith("starterBundleTimeleft: 47:59:"));
		Assert.Null(GameObject.Find("CoinsPanelRestore"));
		int coins = Count(InventoryManager.ComsumableType.Coins);
		Assert.True(Host.Tap("CoinsPanelButton2"));
		Host.RunSeconds(1);
		shown = Host.Show();
		Assert.Contains("DialogTitle: Purchase Failed", shown);
		Assert.Contains("DialogBody: Payment declined: no payment method on this account", shown);
		Assert.Contains("CoinsPanelButton2Name: Pile of Coins", shown);
		Assert.Equal(coins, Count(InventoryManager.ComsumableType.Coins));
		// A declined payment grants no coins, leaves no OPK key and does not remove ads.
		Assert.False(KeychainPrefs.HasKey("OPK"));
		Assert.False(InventoryManager.instance.IsNoAdsPurchased());
		Host.Tap("DialogOk");
		// Offline, the same tap gets a Not Connected dialog instead of a payment attempt.
		Host.SetOnline(false);
		Host.Tap("CoinsPanelButton2");
		Host.RunFrames(2);
		Assert.Contains("DialogTitle: Not Connected", Host.Show());
	}

	[Fact]
	public void ConvertTurnsARubyIntoCoinsOrOpensTheRubiesPanel()
	{
		Menu();
		Host.Tap("BuyCoinsButton");
		Host.RunFrames(5);
		Assert.Contains("CoinsPanelConvertName: Ruby To Coins", Host.Show());
		Host.Tap("CoinsPanelConvert");
		Host.RunFrames(2);
		// With no rubies, the convert button closes the coins panel and opens the rubies panel.
		Assert.False(IAPPanel.instance.IsShowing());
		Assert.True(IAPPanel.rubyInstance.IsShowing());
		Assert.Contains("RubiesPanelButton1Name: Handful of Rubies", Host.Show());
		IAPPanel.rubyInstance.Dismiss();
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, 2, InventoryManager.TransactionType.Earned);
		int coins = Count(InventoryManager.ComsumableType.Coins);
		Host.Tap("BuyCoinsButton");
		Host.RunFrames(2);
		Host.Tap("CoinsPanelConvert");
		// With 2 rubies, one is spent (2 becomes 1) and coins rise by 100, while the coins panel
		// stays open.
		Assert.Equal(coins + 100, Count(InventoryManager.ComsumableType.Coins));
		Assert.Equal(1, Count(InventoryManager.ComsumableType.Bucks));
		Assert.True(IAPPanel.instance.IsShowing());
	}

	[Fact]
	public void APaidConsumableIsConsumedThenAddedAndReported()
	{
		GoogleIAB.testPays = true;
		// Registering the SKU with a price is what lets the panel and both GetPrice overloads show
		// $0.99.
		GoogleIAB.testSkus.Add(new GoogleSkuInfo { productId = "iap.coins1", price = "$0.99" });
		Menu();
		int coins = Count(InventoryManager.ComsumableType.Coins);
		Host.Tap("BuyCoinsButton");
		Host.RunFrames(5);
		Assert.Contains("CoinsPanelButton2Price: $0.99", Host.Show());
		StoreItem pile = StoreManager.instance.GetProduct("CoinsIAP1");
		Assert.Equal("$0.99", InAppPurchase.instance.GetPrice(pile));
		Assert.Equal("$0.99", InAppPurchase.instance.GetPrice("iap.coins1"));
		Host.Tap("CoinsPanelButton2");
		Host.RunFrames(5);
		Assert.Equal(coins + 5000, Count(InventoryManager.ComsumableType.Coins));
		// The log order shows the coin pack is consumed with the store before the purchase is
		// finalized.
		Assert.True(Host.Logs.IndexOf("InAppPurchaseGoogle call consumeProduct:iap.coins1") < Host.Logs.IndexOf("InAppPurchase.FinalizePurchase - iap.coins1"));
		Assert.Contains("in-app Google iap.coins1 $0.99 gives 5000 Coins", Yerdy.events);
		Assert.Contains("event IAP Purchase {productName=Pile of Coins}", FlurryAndroid.events);
		// A finished purchase leaves none of the OPK, ORK or OSDK keys, and it turns off ads.
		Assert.False(KeychainPrefs.HasKey("OPK") || KeychainPrefs.HasKey("ORK") || KeychainPrefs.HasKey("OSDK"));
		Assert.True(InventoryManager.instance.IsNoAdsPurchased());
		Assert.DoesNotContain(Host.Show(), s => s.StartsWith("DialogTitle"));
	}

	[Theory]
	[InlineData("CoinsIAPStarter2", "in-app Google iap.starteregypt  gives 20 Rubies, 20000 Coins")]
	[InlineData("DoubleCoinsIAP", "in-app Google iap.doublecoins  gives ")]
	public void APaidBundleOrDoubleCoinsIsAddedWithoutConsuming(string key, string reported)
	{
		GoogleIAB.testPays = true;
		Menu();
		int coins = Count(InventoryManager.ComsumableType.Coins);
		IAPPanel.instance.ShowAndStartPurchase(key);
		Host.RunFrames(5);
		Assert.Contains(reported, Yerdy.events);
		// Unlike coin packs, bundles and double coins are never passed to consumeProduct.
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("InAppPurchaseGoogle call consumeProduct"));
		if (key == "DoubleCoinsIAP") Assert.True(InventoryManager.instance.IsDoubleEarnedCoinsBought());
		else
		{
			Assert.Equal(coins + 20000, Count(InventoryManager.ComsumableType.Coins));
			Assert.Equal(20, Count(InventoryManager.ComsumableType.Bucks));
			Assert.False(GameObject.Find("CoinsPanelStarter"));
			// Once the starter bundle is bought, its row is gone and the first button moves up to
			// y 120.
			Assert.Equal(120f, GameObject.Find("CoinsPanelButton1").transform.localPosition.y);
		}
	}

	[Fact]
	public void AnOutstandingPurchaseIsOfferedAgainAtTheNextStart()
	{
		string data = Path.Combine(Path.GetTempPath(), "store-retry-" + System.Guid.NewGuid().ToString("N"));
		GoogleIAB.testPays = true;
		Menu("Google", data);
		Host.Tap("BuyCoinsButton");
		Host.Tap("CoinsPanelConvert");
		Host.RunFrames(3);
		Host.Tap("RubiesPanelButton1");
		// Polls for at most 90 frames and stops as soon as OPK is written. The restart below then
		// happens while the rubies purchase is still recorded as pending.
		for (int i = 0; i < 90 && !KeychainPrefs.HasKey("OPK"); i++) Host.Frame();
		Assert.Equal("RubiesIAP1", KeychainPrefs.GetString("OPK"));
		Menu("Google", data);
		// On the next start, the pending purchase is offered again and grants nothing until OK is
		// tapped. Then 10 rubies arrive and OPK is cleared.
		Assert.Contains("DialogTitle: Incomplete Purchase", Host.Show());
		Assert.Equal(0, Count(InventoryManager.ComsumableType.Bucks));
		Host.Tap("DialogOk");
		Host.RunFrames(3);
		Assert.Equal(10, Count(InventoryManager.ComsumableType.Bucks));
		Assert.Contains("in-app Google iap.rubies1  gives 10 Rubies", Yerdy.events);
		Assert.False(KeychainPrefs.HasKey("OPK"));
	}

	[Fact]
	public void AmazonAlreadyEntitledRestoresTheItem()
	{
		// Amazon reporting the SKU as already entitled counts as a purchase, so both double coins
		// and no ads are granted.
		AmazonIAP.testEntitled.Add("iap.doublecoins");
		Menu("Amazon");
		IAPPanel.instance.ShowAndStartPurchase("DoubleCoinsIAP");
		Host.RunFrames(5);
		Assert.True(InventoryManager.instance.IsDoubleEarnedCoinsBought());
		Assert.True(InventoryManager.instance.IsNoAdsPurchased());
		Assert.Contains("CoinsPanelButton1Name: Pile of Coins", Host.Show());
	}

	[Theory]
	[InlineData("Google", "BuyCoinsButton", "CoinsPanel", "Earn Coins|Pile of Coins|Bag of Coins|Chest of Coins")]
	[InlineData("Amazon", "BuyCoinsButton", "CoinsPanel", "Pile of Coins|Bag of Coins|Chest of Coins")]
	[InlineData("Google", "CoinsPanelConvert", "RubiesPanel", "Handful of Rubies|Pouch of Rubies|Vault of Rubies")]
	public void PanelsListTheirSubcategorySortedAndEarnCoinsOnlyOnGoogle(string platform, string opener, string panel, string names)
	{
		Menu(platform);
		Host.Tap("BuyCoinsButton");
		Host.RunFrames(2);
		if (opener != "BuyCoinsButton") Host.Tap(opener);
		Host.RunFrames(2);
		var shown = Host.Show();
		string[] expected = names.Split('|');
		// Buttons are numbered from 1 in the expected order. The next number must be absent so
		// that no extra product is listed.
		for (int i = 0; i < expected.Length; i++) Assert.Contains(panel + "Button" + (i + 1) + "Name: " + expected[i], shown);
		Assert.DoesNotContain(shown, s => s.StartsWith(panel + "Button" + (expected.Length + 1) + "Name"));
		// The no-ads line and the starter row appear exactly when the platform is Google.
		Assert.Equal(platform == "Google", shown.Exists(s => s == panel + "NoAds: Any purchase removes ads!"));
		Assert.Equal(platform == "Google", GameObject.Find(panel + "Starter") != null);
	}
}
