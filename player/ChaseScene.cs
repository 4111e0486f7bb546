// ChaseScene: the road, the truck and the game's managers, the menu with its panels, the HUD and the dialogs.
using UnityEngine;

public static partial class Scenes
{
	static void ChaseScene()
	{
		GameObject game = Kit.Root("Game");
		GameObject cam = Kit.Obj(game, "MainCamera");
		GameController gc = game.AddComponent<GameController>();
		// The camera sits on a child, and the controller is handed it directly.
		gc.mainGameCamera = cam.AddComponent<Camera>();
		cam.AddComponent<SmoothShake2>();
		game.AddComponent<SaveGame>();
		game.AddComponent<InventoryManager>();
		game.AddComponent<StoreManager>();
		game.AddComponent<SoundManager>();
		game.AddComponent<GrenadeManager>();
		game.AddComponent<GrenadeUpgradeManager>();
		game.AddComponent<RoadTileManager>();
		game.AddComponent<EnemyManager>();
		game.AddComponent<ExplosionManager>();
		game.AddComponent<PowerupManager>();
		game.AddComponent<ElectricFence>();
		game.AddComponent<MalletManagerFix>();
		game.AddComponent<RhinoManager>();
		GameObject hats = Kit.Obj(game, "HatPool");
		hats.AddComponent<HatPool>();
		// One child per outfit, named after its head accessory, each with a Collider.
		foreach (BearOutfits.OutfitDetails o in BearOutfits.outfitList) Kit.Add<Collider>(hats, o.headAccessory);
		Kit.Obj(game, "MissionManager").AddComponent<MissionManager>();
		Kit.Obj(game, "LaunchBombs").AddComponent<LaunchBombs>();
		// This goblin is flagged as the boss.
		Kit.Obj(game, "Boss").AddComponent<CoinGoblin>().isBoss = true;
		GameObject coins = Kit.Obj(game, "CoinManager");
		coins.AddComponent<CoinManager>();
		// Ten coin drops, Coin0 to Coin9, under the coin manager.
		for (int i = 0; i < 10; i++) Kit.Obj(coins, "Coin" + i).AddComponent<GameDropItem>();
		GameObject crate = Kit.Obj(game, "PopupCrate");
		PopupCrate popup = crate.AddComponent<PopupCrate>();
		popup.nonExplodeRenderer = crate.AddComponent<MeshRenderer>();
		crate.AddComponent<AudioSource>();
		popup.exploder = Kit.Add<ModelExploder>(crate, "CratePieces");
		// A 2x2 grid: i % 2 - 0.5 gives x of -0.5 or 0.5, and integer i / 2 gives y of 0 or 1, so
		// piece 3 sits at (0.5, 1, 0).
		for (int i = 0; i < 4; i++) Kit.Obj(popup.exploder.gameObject, "CratePiece" + i).transform.localPosition = new Vector3(i % 2 - 0.5f, i / 2, 0f);
		game.AddComponent<MeshMemManager>();
		game.AddComponent<MemoryProfiler>();
		DecalPool decals = Kit.Obj(game, "Decals").AddComponent<DecalPool>();
		// Decals sit at y 0.05, just above the road tiles at y 0.
		decals.defaultY = 0.05f;
		decals.decals = new DecalPool.DecalHolder[4];
		for (int i = 0; i < 4; i++) decals.decals[i] = new DecalPool.DecalHolder { holder = Kit.Obj(decals.gameObject, "Decal" + i) };
		Truck(game);
		Road(game);

		GameObject services = Kit.Root("ChaseServices");
		GameObject social = Kit.Obj(services, "SocialManager");
		social.AddComponent<SocialManager>();
		social.AddComponent<FacebookFriendsManager>();
		social.AddComponent<FBGiftingManager>();
		social.AddComponent<FBScoreManager>();
		GameObject gaming = Kit.Obj(services, "GamingServices");
		GamingServicesManager gsm = gaming.AddComponent<GamingServicesManager>();
		// The field is named by a string, so renaming it is not caught at compile time.
		Set(gsm, "googleProvider", Kit.Add<GoogleGamingServices>(gaming, "GooglePlayGames"));
		Set(gsm, "amazonProvider", Kit.Add<GameCircleGamingServices>(gaming, "GameCircle"));
		GameObject iap = Kit.Obj(services, "InAppPurchase");
		InAppPurchase purchase = iap.AddComponent<InAppPurchase>();
		// Both store providers sit on the same object as InAppPurchase.
		Set(purchase, "googleProvider", iap.AddComponent<InAppPurchaseGoogle>());
		Set(purchase, "amazonProvider", iap.AddComponent<InAppPurchaseAmazon>());

		GameObject dialogs = Kit.Root("Dialogs");
		Dialog<Dialog>(dialogs, "Dialog");
		InputDialog input = Dialog<InputDialog>(dialogs, "InputDialog");
		input.inputField = Kit.Add<UIInput>(input.gameObject, "LevelInput");
		// The label is a child of the input field.
		input.inputField.label = Kit.Add<UILabel>(input.inputField.gameObject, "LevelInputText");
		Dialog<RubyGiftingPanel>(dialogs, "RubyGiftingPanel");
		Dialog<FBGiftingPanel>(dialogs, "FBGiftingPanel");
		WeaponLevelDialog weapon = Dialog<WeaponLevelDialog>(dialogs, "WeaponLevelDialog");
		// Sends ShareClicked to WeaponLevelDialog; ShowWeaponDialog decides when the button shows.
		weapon.fbButton = Kit.Button(weapon.gameObject, "WeaponShareButton", weapon.gameObject, "ShareClicked", "Share");
		OptionsPanel options = Dialog<OptionsPanel>(dialogs, "OptionsPanel");
		options.fbLogoutButton = Kit.Button(options.gameObject, "LogoutButton", options.gameObject, "Logout", "Logout");
		PlayerLevelDialog level = Dialog<PlayerLevelDialog>(dialogs, "PlayerLevelDialog");
		level.fbButton = Kit.Button(level.gameObject, "LevelShareButton", level.gameObject, "ShareClicked", "Share");
		level.tweenPanel = Kit.Tween<TweenScale>(level.gameObject);
		GamePadHelp pad = Dialog<GamePadHelp>(dialogs, "GamePadHelp");
		pad.uiTexture = pad.gameObject.AddComponent<UITexture>();
		// OK on the help dialog calls Hide on the dialog itself.
		Kit.Wire(pad.okButton, pad.gameObject, "Hide");
		// Built before the IAP panels and the HUD, which both keep it.
		OfferwallDialog offers = OfferDialog(dialogs);
		IapPanel(dialogs, "CoinsPanel", "Coins", offers);
		IapPanel(dialogs, "RubiesPanel", "Rubies", offers);
		// The two arrays pair by index and must have equal length: button i gets weapons[i] and
		// consumables[i].
		WeaponSelect(dialogs, "WeaponSelectDialog", new[] { GrenadeManager.GrenadeType.Rock, GrenadeManager.GrenadeType.Darts, GrenadeManager.GrenadeType.Plunger, GrenadeManager.GrenadeType.Mallet },
			new[] { InventoryManager.ComsumableType.Rock, InventoryManager.ComsumableType.Darts, InventoryManager.ComsumableType.Plunger, InventoryManager.ComsumableType.Mallets });
		WeaponSelect(dialogs, "PowerupSelectDialog", new[] { GrenadeManager.GrenadeType.ElecFence, GrenadeManager.GrenadeType.Nuke, GrenadeManager.GrenadeType.BossNuke, GrenadeManager.GrenadeType.RepairKit },
			new[] { InventoryManager.ComsumableType.ElecFence, InventoryManager.ComsumableType.Nukes, InventoryManager.ComsumableType.BossNuke, InventoryManager.ComsumableType.RepairKits });
		GameObject banner = Kit.Obj(dialogs, "AchievementBanner");
		banner.AddComponent<AchievementBanner>();
		Kit.Tween<TweenPosition>(banner);
		Kit.Wire(banner, banner, "SessionMButton");

		GameObject hud = Kit.Root("HUD");
		// The HUD is built first because the menu puts its pause button in it.
		Hud(hud, offers);
		MenuRoot(Kit.Root("Menu"), hud);
		// Finds the menu root just made; it is active, so Find sees it.
		SocialButtons(social, dialogs, GameObject.Find("Menu"));
		// Last, once every root exists, so Fill can look across the whole scene.
		Kit.Fill();
	}

	static void Truck(GameObject game)
	{
		GameObject go = Kit.Obj(game, "Truck");
		Truck truck = go.AddComponent<Truck>();
		go.AddComponent<AudioSource>();
		GameObject tail = Kit.Obj(go, "TailGate");
		tail.AddComponent<SmoothShake>();
		truck.tailGate = tail.transform;
		// The truck model hangs under the tail gate, so it moves with the gate.
		truck.truckModelParent = Kit.Obj(tail, "TruckModel");
		// The skybox hangs under the game root, not the truck.
		truck.skybox = Kit.Obj(game, "Skybox").AddComponent<MeshRenderer>();
	}

	static void Road(GameObject game)
	{
		GameObject road = Kit.Obj(game, "Road");
		for (int i = 0; i < 2; i++)
		{
			GameObject tile = Kit.Obj(road, "Tile" + i);
			// Tiles sit 100 apart along x, matching that tileLength.
			tile.transform.localPosition = new Vector3(i * 100f, 0f, 0f);
			CustomTile ct = tile.AddComponent<CustomTile>();
			ct.m_mShape = tile.AddComponent<MegaShape>();
			MegaSpline spline = new MegaSpline();
			// Six knots leave five gaps; at knotSpaceing 20 that is 5 × 20 = 100, the tileLength
			// set below.
			for (int k = 0; k < 6; k++) spline.knots.Add(new MegaKnot());
			ct.m_mShape.splines.Add(spline);
			ct.m_loft = tile.AddComponent<MegaShapeLoft>();
			tile.AddComponent<MeshFilter>();
			tile.AddComponent<MeshRenderer>();
			ct.knotSpaceing = 20f;
			ct.variation = new Vector2(0f, 2f);
		}
		// RoadTileManager was added to the game root earlier; Road must run after that.
		RoadTileManager tiles = game.GetComponent<RoadTileManager>();
		// Children come in hierarchy order, Tile0 then Tile1.
		tiles.tiles = road.GetComponentsInChildren<CustomTile>();
		tiles.tileLength = 100f;
	}

	static OfferwallDialog OfferDialog(GameObject parent)
	{
		// Starts inactive, hidden until shown.
		GameObject go = Kit.Obj(parent, "OfferwallDialog", false);
		OfferwallDialog d = go.AddComponent<OfferwallDialog>();
		d.videoButton = Kit.Button(go, "VideoButton", go, "VideoClicked", "Watch a video");
		d.offerButton = Kit.Button(go, "OfferButton", go, "OfferClicked", "Free coins");
		d.videoLabel = Kit.Add<UILabel>(go, "VideoLabel");
		Kit.Add<UILabel>(d.noOffersLabel = Kit.Obj(go, "NoOffersLabel"), "NoOffersText").text = "No offers right now";
		Kit.Button(go, "OfferCloseButton", go, "CloseClicked", "Close");
		return d;
	}

	static void IapPanel(GameObject parent, string name, string subcategory, OfferwallDialog offers)
	{
		GameObject go = Kit.Obj(parent, name);
		go.AddComponent<UIPanel>();
		IAPPanel p = go.AddComponent<IAPPanel>();
		p.subcategory = subcategory;
		// Child names carry the panel name, so the coins and rubies panels never share a name.
		p.noAdsLabel = Kit.Add<UILabel>(go, name + "NoAds");
		p.noAdsLabel.text = "Any purchase removes ads!";
		p.offerwallDialog = offers;
		// The coins panel gets four product buttons, every other panel three, named Button1
		// onward.
		int n = subcategory == "Coins" ? 4 : 3;
		p.buttons = new IAPButton[n];
		for (int i = 0; i < n; i++) p.buttons[i] = IapButton(go, name + "Button" + (i + 1));
		p.starterBundleButton = IapButton(go, name + "Starter");
		p.dblCoinsGroup = Kit.Obj(go, name + "DoubleCoins");
		p.doubleCoinsButton = IapButton(p.dblCoinsGroup, name + "DoubleCoinsButton");
		p.doubleCoinsBoughtLabel = Kit.Add<UILabel>(p.dblCoinsGroup, name + "DoubleCoinsBought");
		// Only the coins panel has a convert button, and the panel keeps no field for it.
		if (subcategory == "Coins") IapButton(go, name + "Convert").isConvertCoins = true;
		p.restoreButton = Kit.Button(go, name + "Restore", go, "RestoreClicked", "Restore");
		Kit.Button(go, name + "Close", go, "OnCloseClicked", "Close");
		p.stuffToMoveUp = new GameObject[0];
		p.disableOnAmazon = new GameObject[0];
	}

	static IAPButton IapButton(GameObject parent, string name)
	{
		GameObject go = Kit.Obj(parent, name);
		IAPButton b = go.AddComponent<IAPButton>();
		b.productPriceLabel = Kit.Add<UILabel>(go, name + "Price");
		b.productNameLabel = Kit.Add<UILabel>(go, name + "Name");
		b.iapPriceDisplay = go.AddComponent<InAppPriceDisplay>();
		// The price display writes into the button's own price label.
		b.iapPriceDisplay.priceLabel = b.productPriceLabel;
		return b;
	}

	static void WeaponSelect(GameObject parent, string name, GrenadeManager.GrenadeType[] weapons, InventoryManager.ComsumableType[] consumables)
	{
		GameObject go = Kit.Obj(parent, name);
		WeaponSelectDialog d = go.AddComponent<WeaponSelectDialog>();
		d.titleLabel = Kit.Add<UILabel>(go, name + "Title");
		d.bodyLabel = Kit.Add<UILabel>(go, name + "Body");
		d.noButton = Kit.Button(go, name + "No", go, "NoClicked", "No");
		d.tweenPanel = Kit.Tween<TweenPosition>(Kit.Obj(go, name + "Panel"));
		d.okButton = Kit.Button(go, name + "Select", go, "SelectClicked", "Select");
		// This UIButton is the one Wire added to okButton.
		d.selectButton = d.okButton.GetComponent<UIButton>();
		d.unlockWeaponButton = Kit.Button(go, name + "Unlock", go, "UnlockWeapon", "Unlock");
		Kit.Button(go, name + "Close", go, "Hide", "Close");
		Kit.Button(go, name + "Info", go, "ShowWeaponInfo", "Info");
		d.currentWeaponLabel = Kit.Add<UILabel>(go, name + "WeaponName");
		d.currentWeaponDescLabel = Kit.Add<UILabel>(go, name + "WeaponDesc");
		// The price label sits inside the unlock button.
		d.unlockWeaponPrice = Kit.Add<UILabel>(d.unlockWeaponButton, name + "UnlockPrice");
		GameObject scroll = Kit.Obj(d.tweenPanel.gameObject, name + "Scroll");
		scroll.AddComponent<UIPanel>();
		GameObject grid = Kit.Obj(scroll, name + "Grid");
		d.centerOnChild = grid.AddComponent<UICenterOnChild>();
		for (int i = 0; i < weapons.Length; i++)
		{
			GameObject b = Kit.Obj(grid, weapons[i] + "Button");
			// Buttons sit 200 apart along x, in the arrays' order.
			b.transform.localPosition = new Vector3(i * 200f, 0f, 0f);
			WeaponButtonNew wb = b.AddComponent<WeaponButtonNew>();
			wb.grenadeType = weapons[i];
			wb.consumableType = consumables[i];
			wb.countLabel = Kit.Add<UILabel>(b, weapons[i] + "Count");
			// Tapping a weapon button sends ScrollToObject to the dialog.
			Kit.Wire(b, go, "ScrollToObject");
			// lockSprite and newSprite are the parent objects WeaponButtonNew toggles; their
			// labels sit inside.
			Kit.Add<UILabel>(wb.lockSprite = Kit.Obj(b, weapons[i] + "Lock"), weapons[i] + "Locked").text = "LOCKED";
			Kit.Add<UILabel>(wb.newSprite = Kit.Obj(b, weapons[i] + "New"), weapons[i] + "NewLabel").text = "NEW";
		}
		GameObject upgrade = Kit.Obj(go, name + "Upgrade");
		d.upgradeDisplay = upgrade.AddComponent<GrenadeUpgradeDisplay>();
		// Wire returns the object it was given, so this is the button object.
		d.upgradeDisplay.upgradeButton = Kit.Wire(Kit.Obj(upgrade, name + "UpgradeButton"), go, "UpgradeClicked");
		d.upgradeDisplay.levelLabel = Kit.Add<UILabel>(upgrade, name + "Level");
		d.upgradeDisplay.progressLabel = Kit.Add<UILabel>(upgrade, name + "Progress");
		d.upgradeDisplay.priceLabel = Kit.Add<UILabel>(d.upgradeDisplay.upgradeButton, name + "UpgradePrice");
		GameObject buy = Kit.Obj(go, name + "BuyPanel");
		d.weaponBuyPanel = buy.AddComponent<BuyWeaponPanelNew>();
		d.weaponBuyPanel.weaponSelect = d;
		// Slots run 1 to 3, matching the BuySlot messages and the buyQtyLabel and buyCostLabel
		// field names.
		for (int i = 1; i <= 3; i++)
		{
			GameObject slot = Kit.Wire(Kit.Obj(buy, name + "Buy" + i), buy, "BuySlot" + i);
			Set(d.weaponBuyPanel, "buyQtyLabel" + i, Kit.Add<UILabel>(slot, name + "Qty" + i));
			Set(d.weaponBuyPanel, "buyCostLabel" + i, Kit.Add<UILabel>(slot, name + "Cost" + i));
		}
	}

	static void Hud(GameObject root, OfferwallDialog offers)
	{
		Hud hud = root.AddComponent<Hud>();
		hud.healthBar = Kit.Obj(root, "HealthBar").transform;
		hud.coinPopup = Popup(root, "CoinPopup");
		hud.bigCoinPopup = Popup(root, "BigCoinPopup");
		hud.weaponButton = Kit.Button(root, "WeaponButton", root, "WeaponButtonClicked");
		Kit.Add<UILabel>(hud.gameOverText = Kit.Obj(root, "GameOverText"), "GameOverLabel").text = "GAME OVER";
		hud.hudBottom = Kit.Obj(root, "HudBottom");
		Kit.Button(hud.hudBottom, "PowerupButton", root, "RightToolBoxTapped");
		hud.pauseBG = Kit.Obj(root, "PauseBG");
		// Five entries: use buttons UseNukes, UseBossNuke and UseRepairKits, then two None entries
		// named Indicator1 and Indicator2 (i - 2).
		InventoryManager.ComsumableType[] kinds = { InventoryManager.ComsumableType.Nukes, InventoryManager.ComsumableType.BossNuke, InventoryManager.ComsumableType.RepairKits, InventoryManager.ComsumableType.None, InventoryManager.ComsumableType.None };
		hud.powerupIndicators = new PowerupActive[2];
		for (int i = 0; i < kinds.Length; i++)
		{
			PowerupActive p = Kit.Add<PowerupActive>(hud.hudBottom, kinds[i] == InventoryManager.ComsumableType.None ? "Indicator" + (i - 2) : "Use" + kinds[i]);
			p.onlyConsumableType = kinds[i];
			p.remainingLabel = Kit.Add<UILabel>(p.gameObject, p.name + "Count");
			// Only i = 3 and 4 land in powerupIndicators, at 0 and 1, so its size of 2 must match
			// the None entries.
			if (i >= 3) hud.powerupIndicators[i - 3] = p;
		}
		GameObject multiplier = Kit.Obj(root, "CoinMultiplier");
		CoinMultiplier cm = multiplier.AddComponent<CoinMultiplier>();
		cm.offerwallDialog = offers;
		cm.label = Kit.Add<UILabel>(multiplier, "MultiplierLabel");
		cm.earnMore = Kit.Button(multiplier, "EarnMoreButton", multiplier, "EarnCoins");
		cm.buttonLabel = Kit.Add<UILabel>(cm.earnMore, "EarnMoreLabel");
		GrowLblBg grow = multiplier.AddComponent<GrowLblBg>();
		// The growing background follows the multiplier label.
		grow.label = cm.label;
		grow.sprite = Kit.Add<UISlicedSprite>(multiplier, "MultiplierBg");
		FPSngui fps = Kit.Add<FPSngui>(root, "FPS");
		fps.label = Kit.Add<UILabel>(fps.gameObject, "FPSLabel");
	}

	static HudPopup Popup(GameObject root, string name)
	{
		GameObject go = Kit.Obj(root, name);
		HudPopup p = go.AddComponent<HudPopup>();
		p.label = Kit.Add<UILabel>(go, name + "Label");
		p.specialText = Kit.Add<UITexture>(go, name + "Special");
		// Both tweens start disabled, as Kit.Tween leaves them.
		Kit.Tween<TweenPosition>(go);
		Kit.Tween<TweenScale>(go);
		return p;
	}

	static void MenuRoot(GameObject root, GameObject hud)
	{
		Menu m = root.AddComponent<Menu>();
		root.AddComponent<AudioSource>();
		GameObject main = m.mainMenuRoot = Kit.Obj(root, "MainMenu");
		m.mainMenuPanel = Kit.Tween<TweenPosition>(main);
		GameObject start = Kit.Button(main, "StartButton", root, "PlayClicked", "PLAY");
		m.startButton = start.GetComponent<UIButton>();
		start.AddComponent<UIButtonKeys>();
		m.startButtonSpin = start.AddComponent<SlowingSpin>();
		m.startButtonSpin.receiver = root;
		m.startButtonTween = Kit.Tween<TweenPosition>(start);
		GameObject buyCoins = Kit.Button(main, "BuyCoinsButton", root, "CoinsClicked");
		// Both label fields point at the one label.
		m.buyCoinsLabel = m.buyCoinsButtonLabel = Kit.Add<UILabel>(buyCoins, "BuyCoinsLabel");
		m.buyCoinsLabel.text = "Buy Coins";
		Kit.Button(main, "OptionsButton", root, "OptionsClicked", "Options");
		GameObject trophies = Kit.Button(main, "LeaderboardsButton", null, null, "Leaderboards");
		// DestroyImmediate, not Destroy, so the message component is gone at once and
		// LeaderboardsButton takes its place.
		Object.DestroyImmediate(trophies.GetComponent<UIButtonMessage>());
		trophies.AddComponent<LeaderboardsButton>();
		GameObject sessionM = Kit.Obj(main, "SessionMButton");
		sessionM.AddComponent<SessionMButton>();
		m.panelSliders = new PanelSlider[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject panel = Kit.Obj(main, i == 0 ? "SlidePanel" : "MissionPanel");
			PanelSlider s = m.panelSliders[i] = panel.AddComponent<PanelSlider>();
			// Both panels start 400 below; the slide-in starts from and the slide-out ends at that
			// spot.
			panel.transform.localPosition = new Vector3(0f, -400f, 0f);
			TweenPosition tin = Kit.Tween<TweenPosition>(panel), tout = Kit.Tween<TweenPosition>(panel);
			tin.from = tout.to = panel.transform.localPosition;
			s.slideInTween = tin;
			s.slideOutTween = tout;
			// The toggle sits on the main menu, not on the panel, and sends ToggleSlide to the
			// panel.
			Kit.Button(main, panel.name + "Toggle", panel, "ToggleSlide", i == 0 ? "More" : "Missions");
		}

		GameObject pause = m.pauseMenuRoot = Kit.Obj(root, "PauseMenu");
		m.pauseGameOverPanel = Kit.Tween<TweenPosition>(pause);
		m.pauseTitle = Kit.Add<UILabel>(pause, "PauseTitle");
		m.pauseTitle.text = "PAUSED";
		m.scoreLabel = Kit.Add<UILabel>(pause, "ScoreLabel");
		m.smallPlayButton = Kit.Button(pause, "SmallPlayButton", root, "DoPlay", "Resume");
		m.restartButton = Kit.Button(pause, "RestartButton", root, "RestartClicked", "Restart").GetComponent<UIButton>();
		m.quitButton = Kit.Button(pause, "QuitButton", root, "QuitClicked", "Quit").GetComponent<UIButton>();
		// Found by name, so the ChaseServices root with its GamingServices object must be built
		// and active before the menu.
		m.trophiesButton = Kit.Button(pause, "TrophiesButton", gamingTarget(), "ShowLeaderboards", "Trophies");
		GameObject over = m.gameOverSpecificStuff = Kit.Obj(pause, "GameOver");
		m.gameOverScoreLabel = Kit.Add<UILabel>(over, "BestScoreLabel");
		m.gameOverNewHScore = Kit.Tween<TweenScale>(Kit.Add<UILabel>(over, "NewBestLabel").gameObject);
		m.gameOverNewHScore.GetComponent<UILabel>().text = "NEW BEST!";
		m.fbShareButton = Kit.Button(over, "ShareButton", root, "ShareClicked", "Share");
		m.bigPlayButton = Kit.Button(pause, "BigPlayButton", root, "DoPlay", "Play").GetComponent<UIButton>();
		m.unlockNextButton = Kit.Button(over, "UnlockNextButton", root, "UnlockNow", "Unlock now");
		m.unlockNowLabel = Kit.Add<UILabel>(m.unlockNextButton, "UnlockNowLabel");
		m.infoButton = Kit.Obj(over, "InfoButton");
		m.toggleMissionsButton = Kit.Button(pause, "ToggleMissionsButton", root, "ShowMissions");
		m.toggleMissionsLabel = Kit.Add<UILabel>(m.toggleMissionsButton, "ToggleMissionsLabel");
		// The missions blocker and both hide buttons start inactive; both buttons send
		// HideMissions.
		m.missionsBgBlocker = Kit.Obj(pause, "MissionsBgBlocker", false);
		m.missionsCloseButton = Kit.Button(pause, "HideMissionsButton", root, "HideMissions", "Hide Missions", false);
		m.missionsContinueButton = Kit.Button(pause, "MissionsContinueButton", root, "HideMissions", "Continue", false);
		m.actualMissionDisplays = Kit.Obj(pause, "Missions");
		m.mission1 = Mission(m.actualMissionDisplays, "Mission1");
		m.mission2 = Mission(m.actualMissionDisplays, "Mission2");
		m.mission3 = Mission(m.actualMissionDisplays, "Mission3");
		m.playButtonDisplay = Kit.Obj(pause, "WorldSelect");
		WorldSelect(m.playButtonDisplay);
		GameObject next = Kit.Obj(over, "NextUnlock");
		NextUnlockManager nu = m.nextUnlock = next.AddComponent<NextUnlockManager>();
		nu.head = Kit.Obj(next, "Head").AddComponent<MeshRenderer>();
		// The unlock manager and the menu share one unlock button.
		nu.unlockButton = m.unlockNextButton;
		m.tweenTop = Kit.Tween<TweenPosition>(Kit.Obj(pause, "Top"));
		m.tweenBottom = Kit.Tween<TweenPosition>(Kit.Obj(pause, "Bottom"));
		m.tweenMissions = Kit.Tween<TweenScale>(m.actualMissionDisplays);
		m.headerPanel = Kit.Tween<TweenPosition>(Kit.Obj(root, "Header"));
		m.headerPanel2 = Kit.Tween<TweenPosition>(Kit.Obj(root, "Header2"));
		m.headerPanel3 = Kit.Tween<TweenPosition>(Kit.Obj(root, "Header3"));
		// The pause button lives in the HUD but sends PauseClicked to the menu root.
		m.pauseButton = Kit.Button(hud, "PauseButton", root, "PauseClicked", "II").GetComponent<UIButton>();
		m.hideWhenMenuUp = new[] { hud };
		m.fpsPanel = Kit.Add<UIPanel>(root, "FpsPanel");
		Kit.Add<FPS>(m.fpsPanel.gameObject, "FPSBox");
		// Needs IapPanel to have built an active CoinsPanel first; GameObject.Find sees only
		// active objects, and a miss makes this line throw.
		m.iapPanel = GameObject.Find("CoinsPanel").GetComponent<IAPPanel>();
	}

	static GameObject gamingTarget()
	{
		return GameObject.Find("GamingServices");
	}

	static MainMenuMission Mission(GameObject parent, string name)
	{
		MainMenuMission mm = Kit.Add<MainMenuMission>(parent, name);
		mm.descriptionLabel = Kit.Add<UILabel>(mm.gameObject, name + "Text");
		return mm;
	}

	static void WorldSelect(GameObject go)
	{
		WorldSelectPanel w = go.AddComponent<WorldSelectPanel>();
		go.AddComponent<UIPanel>();
		w.fadeToBlack = Kit.Tween<TweenColor>(Kit.Add<UISprite>(go, "FadeToBlack").gameObject);
		w.fadeToBlack.gameObject.AddComponent<Collider>();
		w.loadingText = Kit.Add<UILabel>(go, "WorldLoadingText");
		w.buttonDefault = Kit.Add<UITexture>(go, "DefaultWorldButton");
		// Each world button sends its select message to the panel.
		Kit.Wire(w.buttonDefault.gameObject, go, "SelectDefault");
		w.buttonEgypt = Kit.Add<UITexture>(go, "EgyptWorldButton");
		Kit.Wire(w.buttonEgypt.gameObject, go, "SelectEgypt");
		w.unlockPrice = Kit.Add<UILabel>(go, "EgyptPrice");
	}
}
