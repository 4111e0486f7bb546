/*
 * Slide-in shop panel that offers three bundle sizes of one consumable, paired with an opposite
 * panel so only one of the two stays open. Show hides the opposite panel, records the weapon,
 * fills the price and quantity labels from three sorted store items, pauses time and tweens in at
 * the given height. Switching to another weapon first slides the panel out, then re-enters Show
 * from the completion callback. Hide(false) clears currentWeapon, deactivates the panel and hands
 * back the saved time scale, either to Time.timeScale or to the opposite panel if that panel is
 * open. A purchase spends in-game currency, closes the panel and runs the caller's callback; when
 * funds are short, it opens the purchase panel instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyWeaponPanel : MonoBehaviour
{
    private const float X_OFFSET_FROM_BUTTON = 130f;
    private const float X_HIDDEN_OFFSET_FROM_BUTTON = -360f;

    public UILabel buyQtyLabel1, buyQtyLabel2, buyQtyLabel3;
    public UILabel buyCostLabel1, buyCostLabel2, buyCostLabel3;
    
    public AnchorSide anchorSide;
    public Vector3 hiddenLocalPosition;
    public Vector3 shownLocalPosition;
    public BuyWeaponPanel oppositeBuyWeaponPanel;

    private TweenPosition tween;
    /// <summary>
    /// Holds a value while the panel is open or sliding out. Hide treats null as already hidden,
    /// and Show uses it to detect a switch.
    /// </summary>
    private Nullable<GrenadeManager.GrenadeType> currentWeapon;
    private List<ConsumableItem> storeItems;
    private Action onBuy;
    // The time scale before Show paused the game; Hide(false) puts it back.
    private Nullable<float> timeScaleOnShow;
	
    void Awake()
    {
        tween = GetComponent<TweenPosition>();
    }
	
    void Start()
    {
        InAppPurchase.OnPurchaseListener += UpdatePriceLabelColors;
    }

    void OnDestroy()
    {
        InAppPurchase.OnPurchaseListener -= UpdatePriceLabelColors;
    }
    
    public void ShowWeaponInfo()
    {
        Menu.instance.ShowWeaponLevelDialog(currentWeapon.Value, false);
    }

    public void Show(GrenadeManager.GrenadeType weapon, InventoryManager.ComsumableType consumableType, float yOffset, Action onBuyCallback)
    {
        // Runs first so the opposite panel starts sliding out even when this call returns early.
        oppositeBuyWeaponPanel.Hide(true, null);

        if (currentWeapon.HasValue)
        {
            if (currentWeapon.Value == weapon)
            {
                // Attempted to switch the panel to the same weapon it is already selected for, simply return
                return;
            }
            // The animated hide ends in Hide(false), which clears currentWeapon. The nested Show
            // call then passes this check and opens for the new weapon.
            Hide(true, () => Show(weapon, consumableType, yOffset, onBuyCallback));
            return;
        }
        
        storeItems = GetStoreItems(consumableType);
        currentWeapon = weapon;
        onBuy = onBuyCallback;
        // Every label below reads indices 0 to 2, so the panel cannot show fewer than three
        // matching items.
        if (storeItems.Count != 3)
        {
            // cant show, misconfiguration
            Debug.LogError("Attempted to open BuyWeaponPanel with ConsumableType '" + consumableType.ToString() + "' for which 3 ConsumableItems could NOT be found");
            Hide();
            return;
        }
        ConsumableItem item = storeItems[0];
        
        // Update labels
        buyCostLabel1.text = storeItems[0].GetCurrentPrice().ToString();
        buyQtyLabel1.text = storeItems[0].numberOfConsumables.ToString();
        buyCostLabel2.text = storeItems[1].GetCurrentPrice().ToString();
        buyQtyLabel2.text = storeItems[1].numberOfConsumables.ToString();
        buyCostLabel3.text = storeItems[2].GetCurrentPrice().ToString();
        buyQtyLabel3.text = storeItems[2].numberOfConsumables.ToString();
        
        
        UpdatePriceLabelColors();
        
        // Saved before pausing. If the opposite panel was still open and had paused time, this
        // holds the paused value, and that panel replaces it with its own saved scale when it
        // finishes hiding.
        timeScaleOnShow = Time.timeScale;
        GameController.PauseTimeScale();
        gameObject.SetActiveRecursively(true);
        
        // animate show
        Vector3 animateFrom = hiddenLocalPosition;
        // Only x comes from the hidden and shown positions. The caller's yOffset sets y, so the
        // panel slides horizontally at that height.
        animateFrom.y = yOffset;
        Vector3 animateTo = shownLocalPosition;
        animateTo.y = yOffset;
        
        if (tween != null)
        {
            tween.from = animateFrom;
            tween.to = animateTo;
            // Clears any completion handler left by an earlier animated Hide so it cannot fire at
            // the end of this show.
            tween.onFinished = null;
            tween.Reset();
            tween.Play(true);
        }
    }
    
    public void UpdatePriceLabelColors()
    {
        // Compares every price against the coin count, whatever currency the items use. A price of
        // 50 with 30 coins turns that label red, while a price of 30 with 30 coins stays white.
        int coins = InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Coins);
        
        // The purchase listener can also reach this before any Show, while storeItems is still
        // null.
        if (storeItems == null || storeItems.Count != 3)
            return;
        
        if ( storeItems[0].GetCurrentPrice() > coins)
            buyCostLabel1.color = Color.red;
        else
            buyCostLabel1.color = Color.white;
        
        if ( storeItems[1].GetCurrentPrice() > coins)
            buyCostLabel2.color = Color.red;
        else
            buyCostLabel2.color = Color.white;

        if ( storeItems[2].GetCurrentPrice() > coins)
            buyCostLabel3.color = Color.red;
        else
            buyCostLabel3.color = Color.white;
    }

    public void Hide(bool animated = true, Action completionHandler = null)
    {
        // Already hidden, so the completion runs at once. This lets Show and the opposite panel
        // call Hide without checking state.
        if (!currentWeapon.HasValue)
        {
            if (completionHandler != null)
                completionHandler();
            
            return;
        }
        
        if (animated)
        {
            Vector3 animateFrom = shownLocalPosition;
            // Keeps the current height so the slide-out is horizontal from wherever Show placed
            // the panel.
            animateFrom.y = transform.localPosition.y;
            Vector3 animateTo = hiddenLocalPosition;
            animateTo.y = transform.localPosition.y;

            if (tween)
            {
                tween.from = animateFrom;
                tween.to = animateTo;
                tween.Reset();
                tween.Play(true);
                // Assigned after Play. The handler finishes the hide without animation, then runs
                // the caller's completion.
                tween.onFinished = (UITweener tweener) =>
                {
                    Hide(false);
            
                    if (completionHandler != null)
                        completionHandler();
                };
            }

        }
        else 
        {
            currentWeapon = null;
            gameObject.SetActiveRecursively(false);
            // A paired panel opened while this one slid out takes over the time scale to put back.
            if (timeScaleOnShow.HasValue && oppositeBuyWeaponPanel.currentWeapon.HasValue)
                oppositeBuyWeaponPanel.timeScaleOnShow = timeScaleOnShow;
            else if (timeScaleOnShow.HasValue)
                Time.timeScale = timeScaleOnShow.Value;
            // Cleared in every case, so a later hide without a new Show leaves Time.timeScale
            // alone.
            timeScaleOnShow = null;
            
            if (completionHandler != null)
                completionHandler();
        }
    }

    private void BuySlot1() 
    {
        BuyItem(storeItems[0]);
    }

    private void BuySlot2() 
    {
        BuyItem(storeItems[1]);
    }

    private void BuySlot3() 
    {
        BuyItem(storeItems[2]);
    }

    private void CloseClicked()
    {
        Hide();
    }

    private List<ConsumableItem> GetStoreItems(InventoryManager.ComsumableType consumableType)
    {
        var allStoreItems = StoreManager.instance.GetStoreItems();
        var consumableOptions = new List<ConsumableItem>(3);
        
        // Find 3 ConsumableItems that are for the given ConsumableType
        foreach ( var existingItem in allStoreItems)
        {
            var consumableItem = existingItem as ConsumableItem;
            if (consumableItem == null)
                continue;
            
            if (consumableItem.consumableType == consumableType)
                consumableOptions.Add(consumableItem);
        }
        // Sorts by ConsumableItem's default ordering and keeps only the first three, so with five
        // matches the last two are dropped.
        consumableOptions.Sort();
        
        // Make sure we're only showing 3 of the ConsumableItems we found
        while (consumableOptions.Count > 3)
        {
            consumableOptions.RemoveAt(consumableOptions.Count-1);
        }
        
        return consumableOptions;
    }

    private bool CanBuyItem(ConsumableItem item)
    {
        // Items not paid with in-game currency are always allowed. Otherwise the owned count must
        // reach the price, so owning 100 buys an item priced 100.
        if (!item.usesInGameCurrency)
            return true;
        
        InventoryManager.ComsumableType currencyUsed = item.currencyUsed;
        int count = InventoryManager.instance.GetItemCount(currencyUsed);
        
        return count >= item.GetCurrentPrice();
    }

    private void BuyItem(ConsumableItem item)
    {
        if (CanBuyItem(item))
        {
            StoreManager.instance.purchaseItem(item, InventoryManager.PurchaseType.InGameCurrency);
            LifetimeStatsTracker.instance.IncrementGoodsPurchased();
            // Hide is animated, so the sound and onBuy run while the panel is still sliding out.
            Hide();

            if (item.consumableType == InventoryManager.ComsumableType.Mallets)
            {
                SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_thor_on_off", false);
            }
            
            if (onBuy != null)
                onBuy();
        } 
        else 
        {
            IAPPanel.instance.Show(true);
        }
    }
    
    public enum AnchorSide
    {
        Left,
        Right,
    }
}
