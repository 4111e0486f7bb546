using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Menu : MonoBehaviour {
	public delegate void GenericCallback();
	public event GenericCallback OnGameStart;

	public bool IsFirstStart() {
		return firstStart;
	}

    public static System.Action OnPauseListener = delegate() { };
    public static System.Action OnUnPauseListener = delegate() { };

    public UILabel buyCoinsLabel;

    public GameObject[] hideWhenMenuUp;
    UIWidget[] hiddenWidgets;
    bool[] hiddenWidgetStates;
    UITweener[] hiddenWidgetTweens;
    bool[] hiddenWidgetTweenStates;

    public UITweener pauseGameOverPanel; //UITweenGroup, TweenPosition or ComplicatedAnimation
    public UITweener mainMenuPanel;//UITweenGroup, TweenPosition or ComplicatedAnimation
    public UITweener headerPanel, headerPanel2, headerPanel3;//UITweenGroup, TweenPosition or ComplicatedAnimation

    public WeaponLevelDialog weaponLevelDialog;
    public PlayerLevelDialog playerlevelDialog;
    public OptionsPanel optionsPanel;
    public RubyGiftingPanel giftingPanel;
    public FBGiftingPanel fbGiftingPanel;

    bool mainMenuActive;
    bool pauseGameOverActive;

    public GameObject pauseMenuRoot, mainMenuRoot;

    public UIButton pauseButton;
    public UILabel pauseTitle;
    public GameObject trophiesButton;
    public GameObject smallPlayButton;
    public UIButton bigPlayButton;
    public GameObject toggleMissionsButton;
    public UILabel toggleMissionsLabel;

    public UIButton restartButton;
    public UIButton quitButton;

    public UIButton startButton;
    public UILabel title;
    UILabel startButtonLabel;

    private bool runGameOverAds;

    void Awake() {
        hiddenWidgets = new UIWidget[0];
        hiddenWidgetStates = new bool[0];
        hiddenWidgetTweens = new UITweener[0];
        hiddenWidgetTweenStates = new bool[0];
        
        instance = this;
        startButtonLabel = startButton.GetComponentInChildren<UILabel>();
        mainMenuActive = true;
        StartCoroutine(TurnHudOnOff());
        SetInMenuHudActive(false);

        if (GameConstants.app_platform == "Amazon") {
            if (buyCoinsLabel != null) {
                buyCoinsLabel.text = "Get Coins";
            }
        }
    }

    private IEnumerator TurnHudOnOff() {
        EnableHud(true);
        yield return new WaitForEndOfFrame();
        EnableHud(false);
    }

    public GameObject gameOverSpecificStuff;
    public UILabel gameOverScoreLabel, scoreLabel;
    public TweenScale gameOverNewHScore;

    public static Menu instance;

	[HideInInspector]
	public bool isPausedOnStart;

    [HideInInspector]
    public bool isInGame;
    
    public IAPPanel iapPanel;
    
    public UIPanel fpsPanel;

    public SlowingSpin startButtonSpin;
    public TweenPosition startButtonTween;

    public GameObject missionsBgBlocker, missionsCloseButton, missionsContinueButton;
    public GameObject actualMissionDisplays, playButtonDisplay;
    public MainMenuMission mission1, mission2, mission3;

    public CameraShake pauseGameOverShake, levelUpShake;

    public NextUnlockManager nextUnlock;

    public GameObject unlockNextButton;
    public UILabel unlockNowLabel;
    public GameObject infoButton;

    public UILabel buyCoinsButtonLabel;

    private bool firstStart = true;

    private string menuOpenSound = "Sounds/GUI/SndGUI_slide2";
    private string menuCloseSound = "Sounds/GUI/SndGUI_slide2";

    public float distAtStart = 0.0f;

    public GameObject fbShareButton;
    public GameObject setFocusOnPause, setFocusOnGameOverMissions, setFocusOnGameOverNoMissions;
    private int prevHighScore; //to check for newly unlocked bears

	public CoinMultiplier coinMultiplier;

    private bool playButtonEnabled = true;

	public void PlayLevelMenuOpen() {
        SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_mission_open", audio);
	}

	public void PlayLevelMenuClose() {
        SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_mission_close", audio);
	}

    int waitFrames = 0;

	// Use this for initialization
	void Start () {
        Debug.Log("MENU START, DEACTIVATE BEAR MOVEMENT");
        EnemyManager.instance.pauseBearMovement = true;
        
        iapPanel.gameObject.SetActive(false);
        prevHighScore = GameController.instance.scoreBestEver;
        if (buyCoinsButtonLabel != null && GameParameters.offersOverrideIAP == GameParameters.Bool.True) {
            buyCoinsButtonLabel.text = "Earn coins";
        }

        if (SaveGame.instance.IsSavedGamePending()) {
            Debug.Log("Save game found, show pause");
            NGUITools.SetActive(pauseMenuRoot, true);
            NGUITools.SetActive(mainMenuRoot, false);
            SaveGame.instance.Load(true);
            ShowPauseGameOver(false);
            GameController.ResetTimeScale();

            GameController.instance.isGameOverState = true;

            mainMenuActive = false;
			isPausedOnStart = true;

            StartCoroutine(DelayAllowContinue());
        }
        else {
            Debug.Log("NO Save game found, show start menu");
            NGUITools.SetActive(pauseMenuRoot, false);
            StartCoroutine(DelayMainMenu());
        }

        NextUnlockManager.instance.RetroactiveBearUnlockCheck();

        if (GameConstants.app_platform == "Amazon" && InputAndroidGamepad.instance != null && 
            InputAndroidGamepad.instance.joystickConnected) {
            InvokeRepeating("CheckFocus", 10f, 2f);
        }
	}

    private IEnumerator DelayAllowContinue() {
        yield return new WaitForSeconds(0.2f);
        UICamera.selectedObject = setFocusOnPause;
    }

    private IEnumerator DelayMainMenu() {
        yield return new WaitForSeconds(0.5f);
        ShowMainMenu();
    }

    private IEnumerator OnApplicationPause(bool paused) {

        if (null == Singleton<LoadingScript>.GetInstance) {
            Application.LoadLevel("LoadScene");
        }

        if ((IAPPanel.instance != null && IAPPanel.instance.gameObject.active )
         || WeaponLevelDialog.instance.isActive 
        || GameController.instance && GameController.instance.isGameOverState) {
            yield break;
        }

        if (!paused) {
            if (!firstStart) {
                if (Time.timeScale != 0) {
                    PauseClicked();
                }
            }
        }
        if (!paused) {
            for (int w = 0; w < 2; w++) {
                yield return null;
            }

            //show interstitial on resume if needed
            if (YerdyHandler.Instance.ShouldRunPullMessaging()) {
                Singleton<LoadingScript>.GetInstance.RunAds(false);
            }
        }
    }

    public void PauseClicked() {
        KeychainPrefs.ExitBatchMode();
        ShowPauseGameOver(false);
    }

    public void QuitClicked() {
        Dialog.Instance.ShowYesNo("Quit?", "Do you really want to save progress and quit?", "Yes", "No", Quit, null);
    }

    public void Quit() {
        Debug.Log("QUITTING");
        MissionManager.Singleton.SaveActiveMissionsProgress();
        if (!isPausedOnStart) {
            SaveGame.instance.Save(!(firstStart || GameController.instance.isGameOverState));
        }

        KeychainPrefs.ExitBatchMode();
        KeychainPrefs.Save();
        Application.Quit();
    }

    public void RestartClicked() {
        Dialog.Instance.ShowYesNo("Restart?", "All progress will  be lost", "Yes", "No", Restart, null);
    }

    public void Restart() {
        MissionManager.Singleton.ResetPerGameMissions();
        KeychainPrefs.Save();
        GameController.ResetTimeScale();
        GameController.instance.ResetGameStats();
        Truck.instance.Reset();
        DoPlay();
    }

    private void CoinsClicked() {
        if (GameParameters.offersOverrideIAP == GameParameters.Bool.False) {
	        IAPPanel.instance.Show();
        }
        else {
#if UNITY_IPHONE
            TapjoyIOSHandler.instance.ShowOffers();
#endif
        }
    }

    void MenuShown(bool firstRun = false) {
        if (!firstRun) {
            // The states of every listed object are kept together, so MenuHidden restores them all.
            hiddenWidgets = hideWhenMenuUp.SelectMany(g => g.GetComponentsInChildren<UIWidget>()).ToArray();
            hiddenWidgetTweens = hideWhenMenuUp.SelectMany(g => g.GetComponentsInChildren<UITweener>()).ToArray();

            hiddenWidgetStates = new bool[hiddenWidgets.Length];
            hiddenWidgetTweenStates = new bool[hiddenWidgetTweens.Length];

            for (int i = 0; i < hiddenWidgets.Length; i++) {
                hiddenWidgetStates[i] = hiddenWidgets[i].enabled;
                hiddenWidgets[i].enabled = false;
            }

            for (int i = 0; i < hiddenWidgetTweens.Length; i++) {
                hiddenWidgetTweenStates[i] = hiddenWidgetTweens[i].enabled;
                hiddenWidgetTweens[i].enabled = false;
            }
        }
        else {
            EnableHud(false);
        }
        SetInMenuHudActive(false);
    }

    private void EnableHud(bool enabled) {
        foreach (GameObject g in hideWhenMenuUp) {
            NGUITools.SetActive(g, enabled);
        }
    }

    void MenuHidden() {
        for (int i = 0; i < hiddenWidgets.Length; i++) {
            hiddenWidgets[i].enabled = hiddenWidgetStates[i];
        }

        for (int i = 0; i < hiddenWidgetTweens.Length; i++) {
            hiddenWidgetTweens[i].enabled = hiddenWidgetTweenStates[i];
        }

        foreach (GameObject g in hideWhenMenuUp) {
            NGUITools.SetActive(g, true);
        }

        if (Hud.instance != null) {
            Hud.instance.OnShown();
        }

        NGUITools.SetActive(mainMenuRoot, false);
    }

    public void ShowMainMenu() {
        MenuShown();

        NGUITools.SetActive(mainMenuRoot, true);
        NGUITools.SetActive(pauseMenuRoot, false);

        mainMenuActive = true;

        mainMenuPanel.eventReceiver = null;
        mainMenuPanel.callWhenFinished = string.Empty;

        mainMenuPanel.Reset();
        mainMenuPanel.Play(true);

        startButtonTween.Play(true);

        SetInMenuHudActive(false);
    }

    private void SetInMenuHudActive(bool enable) {
        NGUITools.SetActive(headerPanel.gameObject, enable);
        NGUITools.SetActive(headerPanel2.gameObject, enable);
        NGUITools.SetActive(headerPanel3.gameObject, enable);
    }

    void OnEnable() {
        
    }

    void CheckFocus() {
        if (UICamera.selectedObject != null) {
            if (mainMenuActive && GameController.instance.isGameOverState) {
                UICamera.selectedObject = setFocusOnPause;
            }
            else if (mainMenuActive) {
                if (actualMissionDisplays.active) {
                    UICamera.selectedObject = setFocusOnGameOverMissions;
                }
                else {
                    UICamera.selectedObject = setFocusOnGameOverNoMissions;
                }
            }
        }
    }

    public float ShowPauseGameOver(bool isGameOver, int score = -1) {

        MissionManager.Singleton.SaveActiveMissionsProgress();

        if (SoundManager.instance.MusicEnabled()) {
            SoundManager.instance.PlaySoundFromResources(menuOpenSound, false, 0.4f, false);
        }

        if (Hud.instance != null) {
            Hud.instance.HideAllToolboxes();
            Hud.instance.ShowPauseBG(true);
        }

        if (SocialManager.instance != null && FBGiftingManager.instance != null) {
            CheckForRequests();
        }
        
        isInGame = false;
        GrenadeManager.instance.EnableSounds(false);
        SetInMenuHudActive(true);
        if (pauseButton != null) {
        	NGUITools.SetActive(pauseButton.gameObject, false);   
    	}
        pauseGameOverActive = true;

        nextUnlock.UpdateValues();
        UpdateNextLevelUnlockPrice();

        if (!isGameOver) {
            GameController.PauseTimeScale();
        }
        else {
            Hud.instance.HideHudBottom();
        }

        if (scoreLabel != null && GameController.instance != null) {
            scoreLabel.text = GameController.instance.score.ToString();
        }

        OnPauseListener();

        iapPanel.gameObject.SetActive(false);

        NGUITools.SetActive(pauseMenuRoot, true);

        pauseGameOverPanel.eventReceiver = null;
        pauseGameOverPanel.callWhenFinished = string.Empty;

        pauseGameOverPanel.Play(true);

        if (!isGameOver) {
            KeychainPrefs.Save();

            UICamera.selectedObject = setFocusOnPause;
            NGUITools.SetActive(unlockNextButton, false);
            NGUITools.SetActive(infoButton, false);
            MissionManager.Singleton.RefreshMissionsNoDelay(mission1, mission2, mission3);
            NGUITools.SetActive(gameOverSpecificStuff, false);
            NGUITools.SetActive(trophiesButton, false);
            NGUITools.SetActive(smallPlayButton, true);
            NGUITools.SetActive(fbShareButton, false);
            pauseTitle.enabled = true;
            actualMissionDisplays.SetActive(true);
            missionsBgBlocker.SetActive(false);
            missionsCloseButton.SetActive(false);
            missionsContinueButton.SetActive(false);
            playButtonDisplay.SetActive(false);
            playButtonDisplay.GetComponent<WorldSelectPanel>().Hide();
        }
        else {
            NGUITools.SetActive(gameOverSpecificStuff, true);
            NGUITools.SetActive(unlockNextButton, true);
            NGUITools.SetActive(infoButton, true);
            
            NGUITools.SetActive(bigPlayButton.gameObject, false);

            if (MissionManager.Singleton.SomeMissionFinished()) {
                missionsBgBlocker.SetActive(true);
                missionsCloseButton.SetActive(true);
                missionsContinueButton.SetActive(true);
                UICamera.selectedObject = setFocusOnGameOverMissions;
                actualMissionDisplays.SetActive(true);
                playButtonDisplay.SetActive(false);
                playButtonDisplay.GetComponent<WorldSelectPanel>().Hide();

                MissionManager.Singleton.RefreshMissions(mission1, mission2, mission3);
                NGUITools.SetActive(toggleMissionsButton, false);
                NGUITools.SetActive(missionsContinueButton, false);
                missionsCloseButton.SetActive(false);
                StartCoroutine(EnablePlayButtonsAfterMissions());
            }
            else {
                UICamera.selectedObject = setFocusOnGameOverNoMissions;
                toggleMissionsLabel.text = "SHOW MISSIONS";
                actualMissionDisplays.SetActive(false);
                playButtonDisplay.SetActive(true);
                playButtonDisplay.GetComponent<WorldSelectPanel>().Show();
            }

            runGameOverAds = true;

            if ("Google" == GameConstants.app_platform) {
                NGUITools.SetActive(trophiesButton, false);
            }
            else {
                NGUITools.SetActive(trophiesButton, true);
            }

            NGUITools.SetActive(smallPlayButton, false);

            if (prevHighScore < score) {
                gameOverScoreLabel.text = "BEST SCORE  [FF0000]" + GameController.instance.scoreBestEver.ToString();
                gameOverNewHScore.Play(true);
                NGUITools.SetActive(fbShareButton, true);
            }
            else {
                gameOverScoreLabel.text = "BEST SCORE  [FFEE00]" + GameController.instance.scoreBestEver.ToString();
                NGUITools.SetActive(gameOverNewHScore.gameObject, false);
                NGUITools.SetActive(fbShareButton, true);
            }

            if (GameParameters.hideAllFB == GameParameters.Bool.True) {
                NGUITools.SetActive(fbShareButton, false);
            }

            prevHighScore = GameController.instance.scoreBestEver;

            pauseTitle.enabled = false;
        }
        return 0;
    }

    public void OptionsClicked() {
        optionsPanel.Show();
    }

    public void ShareClicked() {
        SocialManager.instance.ShareHighScore(prevHighScore);
    }

    //UI for sending out to friends
    public void RequestClicked() {
        SocialManager.instance.RequestGemsFromFriends();
    }

    //UI for checking & notifying users with notifications
    public void CheckForRequests() {
        SocialManager.instance.CheckForRequests();
    }

    public void UpdateNextLevelUnlockPrice() {
        unlockNowLabel.text = GetUnlockCost().ToString();
    }

    IEnumerator EnablePlayButtonsAfterMissions() {
        yield return new WaitForSeconds(0.2f);

        while (MissionManager.Singleton.missionsAnimating) {
            yield return new WaitForSeconds(0.2f);
        }
        NGUITools.SetActive(toggleMissionsButton, true);
        NGUITools.SetActive(missionsContinueButton, true);
        NGUITools.SetActive(missionsCloseButton, true);

        MissionManager.Singleton.ResetPerGameMissions();
    }

    public void PlayClicked() {
        if (playButtonEnabled) {
            playButtonEnabled = false;
	        SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_start", false, 1f, false);
            startButtonSpin.StartSpin();

            MissionManager.Singleton.BroadcastMessage("OnGameStart");
        }
    }

    private void SpinDone() {
        startButtonTween.Play(false);
        StartCoroutine(HideStartButton());
    }

    private IEnumerator HideStartButton() {
        yield return new WaitForSeconds(0.4f);
        DoPlay();

        yield return new WaitForSeconds(1.4f);
        playButtonEnabled = true;
    }

    public void DoPlayAfterAd() {
        DoPlay(true);
    }

    public void DoPlay() {
        DoPlay(false);
    }

    public void DoPlay(bool alreadyPlayedAd) {
        if (SessionMHandler.Instance.sessionMOpen) {
            return;
        }

        if (firstStart || runGameOverAds)
            CoinsStatTracker.instance.StartTracking();

        if (runGameOverAds && !alreadyPlayedAd && ShouldRunAds() && Application.internetReachability != NetworkReachability.NotReachable) {
            Debug.Log("[Menu.DoPlay()] - showing ads!!");
            runGameOverAds = false;
            Singleton<LoadingScript>.GetInstance.Display(true);
            LoadingPanel.instance.OnLoadingFinish = DoPlayAfterAd;
            Singleton<LoadingScript>.GetInstance.RunAds(true);
            return;
        }
        else {
            Debug.Log("[Menu.DoPlay()] - not showing ads, runGameOverAds=" + runGameOverAds +
                      ", alreadyPlayedAd: " + alreadyPlayedAd +
                      ", ShouldRunAds: " + ShouldRunAds());
            LoadingPanel.instance.OnLoadingFinish = null;
        }

        firstStart = false;
        runGameOverAds = false;
        SetInMenuHudActive(false);
        
        if (mainMenuActive) {
            mainMenuPanel.eventReceiver = gameObject;
            mainMenuPanel.callWhenFinished = "AnimationOutComplete";

            mainMenuPanel.Play(false);
            mainMenuActive = false;
        }
        else if (pauseGameOverActive) {
            pauseGameOverPanel.eventReceiver = gameObject;
            pauseGameOverPanel.callWhenFinished = "AnimationOutComplete";
            
            pauseGameOverPanel.Play(false);
            pauseGameOverActive = false;
        }
        SoundManager.instance.PlaySoundFromResources(menuCloseSound, false, 0.4f, false);

        GameController.instance.ContinuePressed();

        NGUITools.SetActive(fpsPanel.gameObject, false);

        NGUITools.SetActive(pauseButton.gameObject, true);
        if (Hud.instance != null) {
            Hud.instance.ShowPauseBG(false);
        }
        distAtStart = Truck.instance.transform.position.x;
        KeychainPrefs.EnterBatchMode();

        coinMultiplier.Activate(true);
    }

    void AnimationOutComplete() {
        isPausedOnStart = false;
        GameController.ResetTimeScale();
        MenuHidden();
        OnUnPauseListener();
        
        isInGame = true;
        GrenadeManager.instance.EnableSounds(true);
        
        if (EnemyManager.instance != null) {
            EnemyManager.instance.pauseBearSpawning = false;
        }
        
        Singleton<LoadingScript>.GetInstance.continueLoading = true;
        NGUITools.SetActive(pauseMenuRoot, false);

        if (Hud.instance != null) {
            Hud.instance.ShowPauseBG(false);
            GrenadeManager.instance.CheckPowerups();

            if (GameController.instance.justHadGameOver) {
                MissionManager.Singleton.ResetPerGameMissions();
                Hud.instance.LeftToolBoxTapped(GrenadeManager.instance.currentWeapon, true);
                GameController.instance.justHadGameOver = false;
            }
        }

        Truck.instance.ResetDistance();

        StartCoroutine(DelayRetroactiveCheck());
        if (OnGameStart != null) {
            OnGameStart();
        }
    }

    IEnumerator DelayRetroactiveCheck() {
        yield return new WaitForSeconds(1f);
        NextUnlockManager.instance.RetroactiveGemCheck();
    }

    //always get the next
    int GetUnlockCost() {
        BearOutfits.OutfitDetails outfit = NextUnlockManager.instance.GetNextBear();

        if (outfit == null) {
            return 0;
        }

        return outfit.rubyPrice;
    }

    public void UnlockNow() {
        if (levelUpPlaying) {
            return;
        }

        BearOutfits.OutfitDetails outfit = NextUnlockManager.instance.GetNextBear();
        if (outfit == null) {
            return;
        }
        int cost = outfit.rubyPrice;

        if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks) < cost) {
            IAPPanel.rubyInstance.Show(true);
            return;
        }

        string desc = "Unlock next bear for " + cost + " rubies?";
        if (cost == 1) {
            desc = "Unlock next bear for 1 ruby?";
        }

        Dialog.Instance.ShowYesNo("Unlock Next Bear?",
                desc,
                "YES",
                "NO",
            delegate() {
                InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, -cost, InventoryManager.TransactionType.Spent);
                string name = "UnlockBear" + outfit.name.ToString();
                Yerdy.PurchasedItem(name, "Rubies", Mathf.Abs(cost), false);
                BearOutfits.PurchaseOutfit(outfit);
                EnemyManager.instance.SetNewlyUnlocked(outfit);
                nextUnlock.UpdateValues();
                UpdateNextLevelUnlockPrice();
            });
    }

    private bool ShouldRunAds() {
        return YerdyHandler.Instance.ShouldRunPullMessaging() ||
               InterstitialHandler.Instance.ShouldShowAds();
    }

    public bool ShowWeaponLevelDialog(GrenadeManager.GrenadeType weaponType, bool onLevelUp, bool fromInfo = false) {
        return weaponLevelDialog.ShowWeaponDialog(weaponType, onLevelUp, fromInfo);
    }
    IEnumerator AnimateLevelUp(int lvl, int coinAmount, Action okDelegate) {
        yield return new WaitForSeconds(tweenTop.duration);
        instance.levelUpShake.QuickShake(1f);

        yield return new WaitForSeconds(1f);

        float initDur = tweenMissions.duration;
        tweenMissions.duration = initDur / 2;
        tweenTop.duration = initDur / 2;
        tweenBottom.duration = initDur / 2;
        tweenMissions.Play(false);
        tweenTop.Play(false);
        tweenBottom.Play(false);
        PlayLevelMenuOpen();

        yield return new WaitForSeconds(tweenTop.duration - .15f);
        playerlevelDialog.ShowLevelUpDialog(lvl, coinAmount, okDelegate);

        yield return new WaitForSeconds(0.5f);
        tweenMissions.duration = initDur;
        tweenTop.duration = initDur;
        tweenBottom.duration = initDur;
        NGUITools.SetActive(toggleMissionsButton, true);
        levelUpPlaying = false;
    }

    public void ShowPlayerLevelDialog(int lvl, int coinAmount, Action okDelegate) {
        levelUpPlaying = true;
        tweenMissions.Play(true);
        tweenTop.Play(true);
        tweenBottom.Play(true);
        PlayLevelMenuClose();
        StartCoroutine(AnimateLevelUp(lvl, coinAmount, okDelegate));
    }

    public void PlayerLevelDialogHidden() {
    }

    public void JustClosedIAP() {
        waitFrames = 5;
    }

    void Update() {
        if (waitFrames-- > 0) {
            return;
        }
        if ((Application.platform == RuntimePlatform.Android 
                && Input.GetKey(KeyCode.Escape))
                || (Application.platform == RuntimePlatform.OSXEditor
                    && Input.GetKey(KeyCode.B))) {
            waitFrames = 20;
            UtilScript.Log("BACK BUTTON PRESSED");
            if (iapPanel.IsShowing()) {
                UtilScript.Log("BACK BUTTON - DISMISS IAP");
                iapPanel.Dismiss();
                return;
            }

            if (weaponLevelDialog != null && weaponLevelDialog.isActive) {
                weaponLevelDialog.CloseOnBack();
                return;
            }

            if (playerlevelDialog != null && playerlevelDialog.isActive) {
                playerlevelDialog.CloseOnBack();
                return;
            }

            if (Dialog.Instance.IsShowing()) {
                UtilScript.Log("BACK BUTTON - DISMISS GENERIC DIALOG");
                Dialog.Instance.Dismiss();
                return;
            }

            if (isInGame && Hud.instance != null) {
                UtilScript.Log("BACK BUTTON - HIDE WEAPON MENU");
                if (Hud.instance.leftToolBoxUp) {
                    Hud.instance.HideLeftToolBox(true);
                    return;
                }

                if (Hud.instance.rightToolBoxUp) {
                    Hud.instance.HideRightToolBox(true);
                    return;
                }
            }

            if (optionsPanel.IsShowing()) {
                optionsPanel.CloseOnBack();
                return;
            }

            if (giftingPanel.IsShowing()) {
                giftingPanel.CloseOnBack();
                return;
            }

            if (isInGame) {
                UtilScript.Log("BACK BUTTON - PAUSE GAME");
                PauseClicked();
                return;
            }

            if (!isInGame && !GameController.instance.isGameOverState && Time.timeScale == 0) {
                if (GamePadHelp.gpInstance == null || !GamePadHelp.gpInstance.IsShowing()) {
                    UtilScript.Log("BACK BUTTON - RESUME");
                    DoPlay();
                    return;
                }
            }

            if (Singleton<LoadingScript>.GetInstance.IsStartSplashActive()) {
                UtilScript.Log("BACK BUTTON - STILL ON SPLASH");
                return;
            }

            PanelSlider panel = panelSliders[0];
            if (panel.isIn) {
                panel.BringOut();
                UtilScript.Log("BACK BUTTON - DISMISS MAIN MENU SLIDE PANEL");
                return;
            }

            panel = panelSliders[1];
            if (panel.isIn) {
                panel.BringOut();
                UtilScript.Log("BACK BUTTON - DISMISS MISSION PANEL");
                return;
            }

            UtilScript.Log("BACK BUTTON - QUIT GAME");
            Dialog.Instance.ShowYesNo("Quit Game?", "Do you really want to quit to home screen?", "Quit", "Cancel", delegate() { Quit(); });
        }
    }

    public void HideMissions() {
        if (levelUpPlaying || MissionManager.Singleton.missionsAnimating) {
            return;
        }
        actualMissionDisplays.SetActive(false);
        playButtonDisplay.SetActive(true);
        playButtonDisplay.GetComponent<WorldSelectPanel>().Show();
        toggleMissionsLabel.text = "SHOW MISSIONS";
    }

    public void ShowMissions() {
        if (actualMissionDisplays.active) {
            HideMissions();
        }
        else {
            actualMissionDisplays.SetActive(true);
            playButtonDisplay.SetActive(false);
            playButtonDisplay.GetComponent<WorldSelectPanel>().Hide();
            UICamera.selectedObject = setFocusOnGameOverMissions;
        }
    }

    public bool IsPauseGameOverActive() {
        return pauseGameOverActive;
    }

    public PanelSlider[] panelSliders;

    private bool levelUpPlaying = false;
    public TweenPosition tweenTop;
    public TweenPosition tweenBottom;
    public TweenScale tweenMissions;
}
