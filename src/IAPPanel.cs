/*
 * Runs a modal store panel that serves either coins or rubies, chosen by the subcategory field set
 * on each instance. Awake registers the panel as the static coin or ruby instance and records the
 * starting layout. Start fills the buttons from the store, and Show and UpdateButtons adjust
 * visibility per platform and parameters. UpdateButtons shifts the layout up when the starter
 * bundle is hidden. Purchases swap the menu for a loading view until a result callback restores
 * it. Update runs the starter bundle countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class IAPPanel : MenuModalDialog
{
	/// <summary>
	/// The coin panel registers here and any other subcategory registers as rubyInstance, which
	/// IAPButton uses to switch from coins to rubies.
	/// </summary>
	public static IAPPanel instance;
	public static IAPPanel rubyInstance;
	private const string COINS_SUBCATEGORY = "Coins";
	private const string RUBIES_SUBCATEGORY = "Rubies";
	private const string STARTER_SUBCATEGORY = "StarterEgypt";
	private const string DOUBLE_COINS_SUBCATEGORY = "DoubleCoins";
	public string subcategory = COINS_SUBCATEGORY;

	public GameObject fbRequestButton;
    public GameObject background;
    public IAPButton[] buttons;
    public UILabel titleLabel;
    public IAPButton starterBundleButton;
    public UILabel starterBundleTimeleft;
    public UILabel noAdsLabel;
	public IAPButton doubleCoinsButton;
	public UILabel doubleCoinsBoughtLabel;
    public GameObject menuAnchor;
    public GameObject loadingAnchor;
	public GameObject dblCoinsGroup;
	public GameObject restoreButton;
	public GameObject[] disableOnAmazon;
	public GameObject[] stuffToMoveUp;
	public GameObject defaultFocus;
	/// <summary>
	/// Starting y of each stuffToMoveUp object, so UpdateButtons can set absolute heights rather
	/// than adding offsets repeatedly.
	/// </summary>
	Dictionary<GameObject, float> initHeights = new Dictionary<GameObject, float>();

    private Dictionary<GameObject, Vector3> initialIAPButtonPositions;
    private float initialBackgroundHeight;
    private float STARTER_BUNDLE_HEIGHT_CHANGE = 120f;

    public OfferwallDialog offerwallDialog;

	private StoreItem doubleCoinsProduct;
	/// <summary>
	/// Seconds left on the starter bundle when it was last fetched. Values of 0 or below switch the
	/// countdown off in Update.
	/// </summary>
	private float initialTimeLeft = -1f;
	private float timeSinceLastUpdate = 0f;
	private float lastRealTime = 0f;
	private float timeFetchedAt = 0.0f;

	/// <summary>
	/// Guards Update so the expiry triggers UpdateButtons once per fetched countdown.
	/// </summary>
	private bool buttonsFresh = false;

	private bool restoring = false;
	private List<string> restoredProducts;

    protected override void Awake() {
        StarterBundleTimeTracker.Initialize();
        this.initialIAPButtonPositions = new Dictionary<GameObject, Vector3>();
        // Layout is recorded before anything moves, because UpdateButtons always recomputes from
        // these values.
        foreach (var button in this.buttons) {
            this.initialIAPButtonPositions[button.gameObject] = button.transform.localPosition;
        }
        this.initialBackgroundHeight = this.background.transform.localScale.y;
		if (subcategory == COINS_SUBCATEGORY) {
			instance = this;
			this.initialIAPButtonPositions[this.doubleCoinsButton.gameObject] = this.doubleCoinsButton.transform.localPosition;
		}
		else {
			rubyInstance = this;
		}
        base.Awake();

		foreach (var obj in stuffToMoveUp) {
			initHeights.Add(obj, obj.transform.localPosition.y);
		}

		if (GameConstants.app_platform == "Google") {
			NGUITools.SetActive(dblCoinsGroup, false);
		}
    }

    void Start() {
        if ((int)GameParameters.showNoAdsLabel == (int)MockParam.Off) {
            this.noAdsLabel.text = string.Empty;
        }

        List<StoreItem> items;
        items = this.GetIAPProducts(this.subcategory);
	    
        // Buttons beyond the product count keep no product, and products beyond the button count
        // are not shown.
        for (int i = 0; i < this.buttons.Length; i++) {
            if (items.Count > i) {
                this.buttons[i].SetIAPProduct(items[i]);
            }
        }

	    List<StoreItem> startupItems = this.GetIAPProducts(STARTER_SUBCATEGORY);
	    var starterItem = StoreManager.instance.GetProduct("CoinsIAPStarter2");
	    this.starterBundleButton.SetIAPProduct(starterItem);

		if (subcategory == COINS_SUBCATEGORY) {
			//If free tap to get 2x coins IAP
			if ((int)GameParameters.earnCoinsButton == (int)MockParam.On || GameConstants.app_platform == "Amazon") {
				doubleCoinsBoughtLabel.text = "TAP";
				doubleCoinsButton.MakeEarnCoinsButton();
			} else {
				doubleCoinsBoughtLabel.text = "BOUGHT";	
				var doubleCoinsProducts = GetIAPProducts(DOUBLE_COINS_SUBCATEGORY);
				// The coin panel needs at least one DoubleCoins product unless the earn-coins
				// button replaces it.
				doubleCoinsProduct = doubleCoinsProducts[0];
				this.doubleCoinsButton.SetIAPProduct(this.doubleCoinsProduct);
			}
		}
        if (GameConstants.app_platform == "Amazon") {
			noAdsLabel.enabled = false;
			noAdsLabel.text = string.Empty;
        }
    }

	void OnEnable() {
		// Re-applied on every enable so the earn-coins button reflects the parameter each time the
		// panel opens.
		if (subcategory == COINS_SUBCATEGORY && (int)GameParameters.earnCoinsButton == (int)MockParam.On) {
			doubleCoinsBoughtLabel.text = "TAP";
			doubleCoinsButton.MakeEarnCoinsButton();
		}
	}

    void OnDestroy() {
    }

    public override void Show(bool pause = true) {
		// When offers override IAP, the panel does not open at all.
		if ((int)GameParameters.offersOverrideIAP == (int)MockParam.On) {
			Debug.Log("Offers override IAP??");
			return;
		}
		InAppPurchase.instance.OnIapPanelOpen();
        base.Show(pause);
		NGUITools.SetActive(loadingAnchor, false);
		if (offerwallDialog != null) {
			NGUITools.SetActive(offerwallDialog.gameObject, false);
		}
		UICamera.selectedObject = defaultFocus;
        this.UpdateButtons();
		if (subcategory == COINS_SUBCATEGORY) {
			Yerdy.LogFeatureUse ("iap_coins");
		}
		else if (subcategory == RUBIES_SUBCATEGORY) {
			Yerdy.LogFeatureUse ("iap_rubies");
		}
    }

	/// <summary>
	/// Opens the panel and buys the item for productKey at once. An unknown key reports false to
	/// the handler without starting a purchase.
	/// </summary>
	public void ShowAndStartPurchase(string productKey, System.Action<bool> completionHandler = null) {
		InAppPurchase.instance.OnIapPanelOpen();
		Show(true);
		var storeItem = StoreManager.instance.GetProductAmbiguousKey(productKey);
		if (storeItem != null) {
			DoPurchase(storeItem, completionHandler);
		} else {
			if (completionHandler != null) {
				completionHandler(false);
			}
		}
	}

    public void OnCloseClicked()
    {
        this.Dismiss();
    }

    void OnDebugPress()
    {
		InventoryManager.instance.AddItemCount((InventoryManager.ComsumableType)InventoryManager.CurrencyType.Coins, 1000, InventoryManager.TransactionType.Earned);
    }

    /// <summary>
    /// Both success and failure restore the menu, hide the loading view, refresh buttons and
    /// forward the result flag.
    /// </summary>
    public void DoPurchase(StoreItem storeItem, System.Action<bool> completionHandler = null)
    {
		NGUITools.SetActive(menuAnchor, false);
		NGUITools.SetActive(loadingAnchor, true);
		Action<bool> purchaseFinished = (success) => {
			NGUITools.SetActive(menuAnchor, true);
			NGUITools.SetActive(loadingAnchor, false);
			UpdateButtons();
			if (completionHandler != null) {
				completionHandler(success);
			}
		};
		InAppPurchase.instance.StartPurchase(storeItem, () => { purchaseFinished(true); }, () => { purchaseFinished (false); }, "IAPPanel");
    }

	void Update()
	{
		if (initialTimeLeft <= 0f) {
			return;
		}
		// The time left is derived from the real time since the fetch. With 3600 s fetched at 100
		// s and now at 160.5 s, the label shows 3539.5 s.
		float delta = Time.realtimeSinceStartup - timeFetchedAt;
		// The label text is rewritten at most about once a second.
		if (initialTimeLeft - delta > 0f && timeSinceLastUpdate > 1f) {
			starterBundleTimeleft.text = StarterBundleTimeTracker.TimeLeftString(initialTimeLeft - delta);
			lastRealTime = Time.realtimeSinceStartup;
			timeSinceLastUpdate = 0f;
		}
		// After expiry, UpdateButtons re-reads the tracker, which can hide the bundle and reset
		// the countdown.
		if (initialTimeLeft - delta < 0f && !buttonsFresh) {
			UpdateButtons();
			buttonsFresh = true;
		}
		timeSinceLastUpdate = Time.realtimeSinceStartup - lastRealTime;
	}

    /// <summary>
    /// Recomputes visibility and layout from current state, so it is called after show, purchases,
    /// restores and countdown expiry.
    /// </summary>
    private void UpdateButtons()
    {
		if (this.subcategory == COINS_SUBCATEGORY && GameConstants.app_platform == "Google" && (int)GameParameters.earnCoinsButton == (int)MockParam.Off) {
            NGUITools.SetActive(this.dblCoinsGroup, false);
        }
        bool shouldDisplayStartupPanel = false;

	    // The Amazon platform never shows the starter bundle.
	    if (GameConstants.app_platform != "Amazon") {
				float? timeLeft = StarterBundleTimeTracker.GetTimeLeft();
				if (timeLeft == null) {
					starterBundleTimeleft.text = string.Empty;
					initialTimeLeft = -1f;
				}
				else {
					starterBundleTimeleft.text = StarterBundleTimeTracker.TimeLeftString(timeLeft.Value);
					initialTimeLeft = timeLeft.Value;
					timeFetchedAt = Time.realtimeSinceStartup;
				}
				buttonsFresh = false;
				
				shouldDisplayStartupPanel = StarterBundleTimeTracker.ShouldDisplay();
				if (!shouldDisplayStartupPanel) {
					initialTimeLeft = -1f;
				}
	    }
        NGUITools.SetActive(this.starterBundleButton.gameObject, shouldDisplayStartupPanel);
        foreach (var kv in this.initialIAPButtonPositions) {
            Vector3 pos = kv.Value;
            // Without the starter bundle, every button moves up 120 units and the background loses
            // 120 in height. For example, an initial background height of 600 becomes 480.
            if (!shouldDisplayStartupPanel) {
                pos += Vector3.up * this.STARTER_BUNDLE_HEIGHT_CHANGE;
            }
            kv.Key.transform.localPosition = pos;
        }
		foreach (var obj in stuffToMoveUp) {
			Vector3 pos = obj.transform.localPosition;
			if (shouldDisplayStartupPanel) {
				pos.y = initHeights[obj];
			} else {
				pos.y = initHeights[obj] + STARTER_BUNDLE_HEIGHT_CHANGE;
			}
			obj.transform.localPosition = pos;
		}
        Vector3 scale = this.background.transform.localScale;
        if (!shouldDisplayStartupPanel) {
            scale.y = this.initialBackgroundHeight - this.STARTER_BUNDLE_HEIGHT_CHANGE;
        } else {
            scale.y = this.initialBackgroundHeight;
        }
        this.background.transform.localScale = scale;

		if (this.subcategory == COINS_SUBCATEGORY) {
            bool isDoubleBought = InventoryManager.instance.IsDoubleEarnedCoinsBought();

            if (GameConstants.app_platform == "Amazon") {
                isDoubleBought = true;
            } else if (GameConstants.app_platform != "Google") {
                // Only platforms other than Amazon and Google show the bought label and disable
                // the owned double-coins button's collider.
                NGUITools.SetActive(this.doubleCoinsBoughtLabel.gameObject, isDoubleBought);
                NGUITools.SetActive(this.doubleCoinsButton.productPriceLabel.gameObject, !isDoubleBought);
                this.doubleCoinsButton.collider.enabled = !isDoubleBought;
                if (isDoubleBought) {
                    this.doubleCoinsBoughtLabel.text = "BOUGHT";
                }
            }
        }
		if (GameConstants.app_platform == "Amazon" || GameConstants.app_platform == "Google") {
			NGUITools.SetActive(restoreButton, false);
		}
		if ((int)GameParameters.hideAllFB == (int)MockParam.On && fbRequestButton != null) {
			NGUITools.SetActive(fbRequestButton, false);
		}
    }

    /// <summary>
    /// Returns IAP items in the given subcategory, sorted by StoreItem's default comparer.
    /// Earn-coins is dropped when the parameter hides it or on Amazon.
    /// </summary>
    private List<StoreItem> GetIAPProducts(string subcategory) {
		List<StoreItem> allProducts = StoreManager.instance.GetStoreItems();
		List<StoreItem> filteredProducts = new List<StoreItem>(); //only IAP & subcategory
		foreach (StoreItem s in allProducts) {
			if (s.myCategory == StoreItem.Category.IAP && s.subCategory == subcategory) {
				if (s.productKey == "EarnCoinsIAP" && (!GameParameters.ShowEarnCoins() || GamePlatform.app_platform == "Amazon")) {
					continue;
				}
				filteredProducts.Add(s);
			}
		}
		filteredProducts.Sort();
		return filteredProducts;
    }

	void LateUpdate() {
		// On Android, Escape is the back button and closes the panel.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
			Menu.instance.JustClosedIAP();
			OnCloseClicked();
		}
	}

	private void RestoreClicked() {
	}

	/// <summary>
	/// Waits four end-of-frame steps and then goes down the failure path.
	/// </summary>
	private System.Collections.IEnumerator TestRestoreFail() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Debug.Log("Restore failed!");
		RestoreFailed();
	}

	/// <summary>
	/// Grants again, as restored purchases, only the collected products whose id contains
	/// DoubleCoins or Egypt, then refreshes the layout.
	/// </summary>
	public void RestoreSuccess() {
		Debug.Log("Restore Success, panel=" + name);
		NGUITools.SetActive(menuAnchor, true);
		NGUITools.SetActive(loadingAnchor, false);
		Dialog.Instance.ShowOk("Restore success!", "Your purchases have been restored!", "Ok");
		restoring = false;
		if (restoredProducts != null) {
			foreach (string product in restoredProducts) {
				Debug.Log("Completing purchase restore for product " + product);
				if (product.Contains(DOUBLE_COINS_SUBCATEGORY)) {
					Debug.Log ("Completing purchase restore for DoubleCoins ");
					InventoryManager.instance.PurchaseItem(StoreManager.instance.GetInAppProduct(product), InventoryManager.PurchaseType.RestoredPurchase);
				}
				if (product.Contains("Egypt")) {
					Debug.Log ("Completing purchase restore for Egypt");
					InventoryManager.instance.PurchaseItem(StoreManager.instance.GetInAppProduct(product), InventoryManager.PurchaseType.RestoredPurchase);
				}
			}
		}
		UpdateButtons();
	}
	
	public void RestoreFailed() {
		Debug.Log("Restore Failed, panel=" + name);
		NGUITools.SetActive(menuAnchor, true);
		NGUITools.SetActive(loadingAnchor, false);
		UpdateButtons();
		Dialog.Instance.ShowOk("Restore failed!", "We're sorry, there was an error connecting to iTunes", "Ok");
		restoring = false;
	}

	/// <summary>
	/// Purchase results are collected only while a restore is in progress, for RestoreSuccess to
	/// process.
	/// </summary>
	private void purchaseSuccessful(string productIdentifier, string receipt, int quantity) {
		if (restoring) {
			restoredProducts.Add (productIdentifier);
		}
	}
}
