/*
 * Drives one store button, which shows a product, converts one ruby into coins, or opens the
 * earn-coins offerwall. The display is refreshed when a product is assigned and whenever the
 * owning panel becomes active. UpdateDisplay picks the mode and OnClick branches on the same
 * flags. The coin conversion path updates the inventory, logs analytics events and keeps a
 * persistent conversion count.
 */
using UnityEngine;

public class IAPButton : MonoBehaviour
{

    public UILabel productNameLabel;
    public UILabel productDescriptionLabel;
    public UILabel productPriceLabel;
    public InAppPriceDisplay iapPriceDisplay;
    public UISprite saleSprite;
    public IAPPanel iapPanel;
    public bool isConvertCoins;

    private StoreItem currentStoreItem;
    /// <summary>
    /// Set only by MakeEarnCoinsButton and never cleared, so once set, clicks open the offerwall.
    /// </summary>
    private bool isEarnCoins = false;
    public UITexture iconSprite;
    public Texture earnCoinsTexture;

    void Start()
    {
        // Registered here and removed in OnDestroy so that each panel activation refreshes prices
        // and labels.
        PanelActiveUtil.AddObserver(gameObject, this.OnPanelActive);    
    }
    void OnDestroy()
    {
        PanelActiveUtil.RemoveObserver(gameObject, this.OnPanelActive);
    }

    void OnPanelActive(bool isActive)
    {
        if (isActive) {
            UpdateDisplay();
        }
    }

    /// <summary>
    /// Stores the item and updates the labels before setting the price lookup id. The Amazon
    /// platform reads appleProductId and Google reads googleProductId. Other platforms leave the
    /// price display's identifier unchanged.
    /// </summary>
    public void SetIAPProduct(StoreItem item)
    {
        currentStoreItem = item;
        UpdateDisplay();

        if (GameConstants.app_platform == "Amazon" && iapPriceDisplay != null) {
			iapPriceDisplay.ProductIdentifier = item.appleProductId;
		}
		else if (GameConstants.app_platform == "Google" && iapPriceDisplay != null) {
			iapPriceDisplay.ProductIdentifier = item.googleProductId;
		}
	}

    void UpdateDisplay()
    {
        // Conversion buttons ignore any assigned item and always show a cost of one ruby for
        // coinsPerRuby coins.
        if (isConvertCoins)
        {
			productNameLabel.text = "Ruby To Coins";
			productPriceLabel.text = "1";
			productDescriptionLabel.text = (int)GameParameters.coinsPerRuby + " Coins";
			saleSprite.enabled = false;
            return;
        }
        if (currentStoreItem == null) {
			return;
		}
		if (currentStoreItem.productKey == "EarnCoinsIAP") {
			MakeEarnCoinsButton();
			return;
		}
        // Prices are refreshed before the labels are read from the item.
        StoreManager.instance.UpdateCloudPrices(currentStoreItem);
		productNameLabel.text = currentStoreItem.productName;

		if (productDescriptionLabel != null) {
			productDescriptionLabel.text = currentStoreItem.GetDescription();
		}
		

		saleSprite.enabled = currentStoreItem.isOnSale;

		// A double-coins item already owned never shows the sale badge, even when it is on sale.
		if (currentStoreItem.productKey == "DoubleCoinsIAP" && InventoryManager.instance.IsDoubleEarnedCoinsBought()) {
			saleSprite.enabled = false;
		}
    }

    /// <summary>
    /// Earn-coins takes priority over conversion, and a plain purchase is the fallback.
    /// </summary>
    private void OnClick()
    {
        if (isEarnCoins) {
			iapPanel.offerwallDialog.Show();
        }
        else if (isConvertCoins)
        {
            // With no rubies left, the coin panel closes and the ruby panel opens instead.
            if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks) <= 0)
            {
                IAPPanel.instance.Dismiss();
                IAPPanel.rubyInstance.Show();
            }
            else
            {
                DoRubyConversion();
            }
        }
        else {
            iapPanel.DoPurchase(currentStoreItem);
        }
    }

    /// <summary>
    /// Turns the button into a free earn-coins entry. Each label is checked for null because this
    /// is also called on buttons not fully wired.
    /// </summary>
    public void MakeEarnCoinsButton() {
		// Removes the InAppPriceDisplay component before the labels are set.
		Destroy(GetComponent<InAppPriceDisplay>());
		isEarnCoins = true;
		if (productNameLabel != null) {
			productNameLabel.text = "Earn Coins";
		}
		// The double-coins button becomes Earn Coins before it holds any product.
		if (productDescriptionLabel != null && currentStoreItem != null) {
			productDescriptionLabel.text = currentStoreItem.productDesc;
		}
		if (productPriceLabel != null) {
			productPriceLabel.text = "TAP";
		}
		if (iconSprite != null && earnCoinsTexture != null) {
			iconSprite.mainTexture = earnCoinsTexture;
		}
		if (saleSprite != null) {
			saleSprite.enabled = false;
		}
	}

    /// <summary>
    /// Adds coinsPerRuby coins, removes one ruby and logs the purchase and currency analytics. It
    /// also increments a persistent counter (4 becomes 5, say) that is reported bucketed by
    /// StatsTracking.ToRange.
    /// </summary>
    private void DoRubyConversion()
    {
        InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins, (int)GameParameters.coinsPerRuby, InventoryManager.TransactionType.IAP);

        InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, -1, InventoryManager.TransactionType.Spent);
        Yerdy.PurchasedItem("ConvertedCoins", "Rubies", 1, false);
        Yerdy.EarnedCurrency("Coins", Mathf.Abs((int)GameParameters.coinsPerRuby));
        int conversions = KeychainPrefs.GetInt("cOin2RubyTx", 0) + 1;
        KeychainPrefs.SetInt("cOin2RubyTx", conversions);
        StatsTracking.logEvent("CoinToRuby", "Conversions2Date", StatsTracking.ToRange(conversions, StatsTracking.playTimeMinuteBuckets));
    }
}
