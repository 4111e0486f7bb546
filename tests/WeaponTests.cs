/*
 * Plays runs from the main menu and checks the weapon and powerup dialogs. This covers unlocking,
 * buying and upgrading weapons, cost colours, powerup use and cooldown, and the HUD indicator
 * slots. StartRun brings each test into a live run. Give sets inventory counts to exact values.
 * Tap presses a named object and then lets time pass, so each assertion sees the game after the
 * press has taken effect.
 */
using System.Collections.Generic;
using com.ea.mg.sessionm;
using UnityEngine;
using Xunit;

public class WeaponTests
{
	/// <summary>
	/// Rubies is the Bucks consumable under another name.
	/// </summary>
	const InventoryManager.ComsumableType Coins = InventoryManager.ComsumableType.Coins, Rubies = InventoryManager.ComsumableType.Bucks,
		Nukes = InventoryManager.ComsumableType.Nukes;

	/// <summary>
	/// Clears the SessionM action log first so later checks see only this run. Then it goes through
	/// splash, menu and Play, and waits four seconds into the run.
	/// </summary>
	static void StartRun()
	{
		SessionM.loggedActions.Clear();
		Scenes.Start("LoadScene", null);
		Host.RunSeconds(3);
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
		Assert.True(Host.Tap("StartButton"));
		Host.RunSeconds(4);
	}

	static int Count(InventoryManager.ComsumableType type)
	{
		return InventoryManager.GetConsumableCount(type);
	}

	/// <summary>
	/// Sets a count rather than adding to it, by adding the gap to the target. Holding 3 and asking
	/// for 12 adds 9, and a target below the current count adds a negative amount.
	/// </summary>
	static void Give(InventoryManager.ComsumableType type, int n)
	{
		InventoryManager.instance.AddItemCount(type, n - Count(type), InventoryManager.TransactionType.Earned);
	}

	/// <summary>
	/// Fails the test and names the object when the tap hits nothing, then lets the game run for
	/// the wait.
	/// </summary>
	static void Tap(string name, float wait = 1f)
	{
		Assert.True(Host.Tap(name), name);
		Host.RunSeconds(wait);
	}

	/// <summary>
	/// Slot runs from 1 to 3 and picks the matching cost label on the buy panel of the weapon or
	/// powerup dialog.
	/// </summary>
	static Color CostColor(int slot, bool powerups = false)
	{
		BuyWeaponPanelNew p = (powerups ? WeaponSelectDialog.PSDInstance : WeaponSelectDialog.WSDInstance).weaponBuyPanel;
		return new[] { p.buyCostLabel1, p.buyCostLabel2, p.buyCostLabel3 }[slot - 1].color;
	}

	[Fact]
	public void WeaponDialogCentresUnlocksBuysAndSelectsAWeapon()
	{
		StartRun();
		Give(Coins, 1000);
		Give(Rubies, 12);
		Tap("WeaponButton");
		// Opening the weapon dialog pauses the game, and selecting a weapon at the end brings the
		// time scale back to 1.
		Assert.Equal(0f, Time.timeScale);
		List<string> shown = Host.Show();
		Assert.Contains("WeaponSelectDialogWeaponName: Rock", shown);
		Assert.DoesNotContain("WeaponSelectDialogQty1: 25", shown);
		Tap("DartsButton");
		Assert.Contains("WeaponSelectDialogUnlockPrice: 10", Host.Show());
		Tap("WeaponSelectDialogUnlock");
		Assert.Contains("DialogBody: Unlock weapon for 10 rubies?", Host.Show());
		Tap("DialogOk");
		// Unlocking darts takes 10 of the 12 rubies and grants 25 darts.
		Assert.Equal(2, Count(Rubies));
		Assert.Equal(25, Count(InventoryManager.ComsumableType.Darts));
		shown = Host.Show();
		Assert.Contains("WeaponSelectDialogWeaponDesc: Sharp darts that hit harder than rocks.", shown);
		Assert.Contains("WeaponSelectDialogCost2: 650", shown);
		Assert.Contains("WeaponSelectDialogQty3: 150", shown);
		Tap("WeaponSelectDialogBuy1");
		// Bundle 1 costs 300: coins fall from 1000 to 700 and darts rise from 25 to 50. With 700
		// left, the 650 bundle stays white and bundle 3 turns red.
		Assert.Equal(700, Count(Coins));
		Assert.Equal(50, Count(InventoryManager.ComsumableType.Darts));
		Assert.Equal(Color.white, CostColor(2));
		Assert.Equal(Color.red, CostColor(3));
		Tap("WeaponSelectDialogBuy3");
		// Tapping the red bundle buys nothing and opens the coins panel instead.
		Assert.Equal(700, Count(Coins));
		Assert.True(IAPPanel.instance.IsShowing());
		Tap("CoinsPanelClose");
		Tap("WeaponSelectDialogInfo");
		Assert.Contains("WeaponLevelDialogTitle: Darts", Host.Show());
		Tap("WeaponLevelDialogOk");
		Tap("WeaponSelectDialogSelect");
		Assert.Equal(GrenadeManager.GrenadeType.Darts, GrenadeManager.instance.currentWeapon);
		Assert.False(WeaponSelectDialog.WSDInstance.IsShowing());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AWeaponThatRanOutIsOfferedAtTheNextRunAndAThrowFallsBackToTheRock()
	{
		StartRun();
		Give(InventoryManager.ComsumableType.Darts, 1);
		GrenadeManager.instance.SwitchWeapon(GrenadeManager.GrenadeType.Darts);
		Tap("LaunchBombs");
		Truck.instance.TakeDamage(1000);
		Host.RunSeconds(3);
		// Throwing the only dart and then destroying the truck ends the run.
		Assert.Contains(SessionMHandler.FINISHED_GAME, SessionM.loggedActions);
		Tap("DefaultWorldButton");
		// The next run opens the weapon dialog on the spent darts. After the dialog closes, a
		// throw falls back to the rock.
		Assert.Contains("WeaponSelectDialogWeaponName: Darts", Host.Show());
		Tap("WeaponSelectDialogClose");
		Tap("LaunchBombs");
		Assert.Equal(GrenadeManager.GrenadeType.Rock, GrenadeManager.instance.currentWeapon);
	}

	[Fact]
	public void PowerupButtonsUseOneRepairAndNukeWithCooldownAndLeaveWhenSpent()
	{
		StartRun();
		MissionManager.Singleton.MissionLevel = 2;
		Give(Nukes, 2);
		Give(InventoryManager.ComsumableType.RepairKits, 1);
		Tap("PowerupButton");
		Tap("PowerupSelectDialogClose");
		Assert.Contains("UseNukesCount: 2", Host.Show());
		Truck.instance.TakeDamage(30);
		Tap("UseRepairKits");
		Assert.Equal(0, Count(InventoryManager.ComsumableType.RepairKits));
		Assert.Null(GameObject.Find("UseRepairKits"));
		// Using the kit advances ActiveMissions[2] to 1, and its button disappears once no kits
		// are left.
		Assert.Equal(1, MissionManager.Singleton.ActiveMissions[2].CurAmount);
		Tap("UseNukes");
		// The second tap comes within the cooldown, so only one nuke is spent and 2 becomes 1.
		Tap("UseNukes");
		Assert.Equal(1, Count(Nukes));
		// Entries equal to "visit" are filtered out, and the rest must appear in exactly this
		// order.
		Assert.Equal(new[] { "missionComplete", "usedRepair", "launchNuke" }, SessionM.loggedActions.FindAll(a => a != "visit"));
		Assert.Contains("UseNukesCount: 1", Host.Show());
	}

	[Fact]
	public void BuyPanelNeedsThreeBundlesAndColoursEachPriceByItsOwnCurrency()
	{
		StartRun();
		BuyWeaponPanelNew panel = WeaponSelectDialog.WSDInstance.weaponBuyPanel;
		panel.UpdateWeapon(GrenadeManager.GrenadeType.Rock, InventoryManager.ComsumableType.Rock, null);
		// Rock does not have three buy bundles, so updating the panel for it logs an error.
		Assert.Contains(Host.Logs, l => l.Contains("'Rock' for which 3 ConsumableItems could NOT be found"));
		StoreItem nukes2 = StoreManager.instance.GetProduct("Nukes2");
		// Nukes2 is priced in rubies for this test only. The finally block restores coins even if
		// an assertion fails.
		nukes2.currencyUsed = Rubies;
		try
		{
			Give(Coins, 2500);
			Give(Rubies, 0);
			Tap("PowerupButton");
			Tap("NukeButton");
			// With 2500 coins and no rubies, bundle 1 is white while bundles 2 and 3 are red.
			// Giving 2000 rubies turns the ruby-priced bundle 2 white.
			Assert.Equal(new[] { Color.white, Color.red, Color.red }, new[] { CostColor(1, true), CostColor(2, true), CostColor(3, true) });
			Give(Rubies, 2000);
			Assert.Equal(Color.white, CostColor(2, true));
		}
		finally
		{
			nukes2.currencyUsed = Coins;
		}
	}

	[Fact]
	public void UnlockSetsTheKeyAndGivesThePlungerBundleOrAsksForRubies()
	{
		StartRun();
		WeaponSelectDialog d = WeaponSelectDialog.WSDInstance;
		Give(Rubies, 19);
		Tap("WeaponButton");
		Tap("PlungerButton");
		Tap("WeaponSelectDialogUnlock");
		// At 19 rubies the unlock buys nothing and opens the rubies panel. At 20 it asks for
		// confirmation, spends all 20, sets UnlockPlunger and gives 15 plungers.
		Assert.True(IAPPanel.rubyInstance.IsShowing());
		Assert.False(KeychainPrefs.HasKey("UnlockPlunger"));
		Tap("RubiesPanelClose");
		Give(Rubies, 20);
		Tap("WeaponSelectDialogUnlock");
		Tap("DialogOk");
		Assert.True(KeychainPrefs.HasKey("UnlockPlunger"));
		Assert.Equal(15, Count(InventoryManager.ComsumableType.Plunger));
		Assert.Equal(0, Count(Rubies));
		Assert.Null(GameObject.Find("PlungerLock"));
		Assert.Contains("WeaponSelectDialogQty1: 15", Host.Show());
	}

	[Fact]
	public void UpgradeLoopStopsAtTheNextLevelAndBlocksSelect()
	{
		StartRun();
		GrenadeUpgrade darts = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(GrenadeManager.GrenadeType.Darts);
		KeychainPrefs.SetInt("WeaponKills_Darts", 7);
		Give(InventoryManager.ComsumableType.Darts, 5);
		Give(Rubies, 10);
		Tap("WeaponButton");
		Tap("DartsButton");
		Tap("WeaponSelectDialogUpgradeButton");
		// The upgrade takes 8 of the 10 rubies, leaving 10 - 8 = 2.
		Tap("DialogOk", 0.1f);
		Assert.Equal(2, Count(Rubies));
		// Three seconds after Select is tapped the dialog is still open. By then kills have gone
		// from 7 to 50, level 2 is shown and the next upgrade is priced at 15.
		Tap("WeaponSelectDialogSelect", 3f);
		Assert.True(WeaponSelectDialog.WSDInstance.IsShowing());
		Assert.Equal(50, darts.GetKills());
		Assert.Contains("WeaponSelectDialogLevel: LEVEL 2", Host.Show());
		Assert.Contains("WeaponSelectDialogUpgradePrice: 15", Host.Show());
	}

	[Fact]
	public void PowerupGuardsAndIndicatorSlotsFenceBeforeMallet()
	{
		StartRun();
		PowerupActive nuke = PowerupActive.powerupButtons[Nukes];
		// With no nukes held, using one changes nothing.
		nuke.UseNuke();
		Assert.Equal(0, Count(Nukes));
		Give(Nukes, 2);
		PowerupActive.ActivateAvailButtons();
		Time.timeScale = 0f;
		// While the game is paused, a use spends nothing.
		nuke.UseNuke();
		Time.timeScale = 1f;
		Assert.Equal(2, Count(Nukes));
		nuke.UseNuke();
		Host.RunSeconds(1);
		// A second use one second later falls within the cooldown. After 19 more seconds the last
		// nuke is used and its button hides once none are left.
		nuke.UseNuke();
		Assert.Equal(1, Count(Nukes));
		Host.RunSeconds(19);
		Truck.instance.SetHealth(100);
		nuke.UseNuke();
		Assert.Equal(0, Count(Nukes));
		Assert.False(nuke.gameObject.activeSelf);

		Give(InventoryManager.ComsumableType.Mallets, 1);
		Give(InventoryManager.ComsumableType.ElecFence, 1);
		GrenadeManager.instance.SwitchWeapon(GrenadeManager.GrenadeType.Mallet);
		GrenadeManager.instance.SwitchWeapon(GrenadeManager.GrenadeType.ElecFence);
		PowerupActive[] slots = Hud.instance.powerupIndicators;
		// After the mallet and then the fence are chosen, the fence takes indicator slot 0 and the
		// hammer slot 1.
		Assert.Equal(new[] { "WeaponSlot_ElectFence", "ThorsHammer" }, new[] { slots[0].powerupSprite.spriteName, slots[1].powerupSprite.spriteName });
		// Tapping the first indicator leaves the fence inactive, moves the hammer into slot 0 and
		// hides slot 1.
		Tap("Indicator1");
		Assert.False(ElectricFence.instance.IsActive());
		Assert.Equal("ThorsHammer", slots[0].powerupSprite.spriteName);
		Assert.False(slots[1].gameObject.activeSelf);
	}
}
