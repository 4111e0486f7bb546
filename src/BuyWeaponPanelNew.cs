/*
 * Inline variant of the three-bundle shop that stays in place instead of sliding out and pausing
 * time. UpdateWeapon loads three sorted store items for a consumable type and fills the price and
 * quantity labels. Price colours and currency sprites refresh on purchase events and on every
 * Coins or Bucks inventory change through the listener registration. A slot button records the
 * tier, then BuyItem spends the item's own currency, marks the weapon as last bought on
 * weaponSelect, logs the purchase and runs the caller's callback. When funds are short, it opens
 * the coin or gem purchase panel instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyWeaponPanelNew : InventoryListener
{
    public UILabel buyQtyLabel1;
    public UILabel buyQtyLabel2;
    public UILabel buyQtyLabel3;
    public UILabel buyCostLabel1;
    public UILabel buyCostLabel2;
    public UILabel buyCostLabel3;
    public UISprite coinSprite1;
    public UISprite coinSprite2;
    public UISprite coinSprite3;
    private bool usesRubies;
    
    private Nullable<GrenadeManager.GrenadeType> currentWeapon;
    private List<ConsumableItem> storeItems;
    private Action onBuy;
    public WeaponSelectDialog weaponSelect;
    private int weaponTierBought;
	
    void Start()
    {
        InAppPurchase.OnPurchaseListener += UpdatePriceLabelColors;
        
        // Registers for both currencies because bundles may be priced in either. The matching
        // calls in OnDestroy stop updates once the panel is gone.
        InventoryManager.instance.RegisterInventoryListener(InventoryManager.ComsumableType.Coins, this);
        InventoryManager.instance.RegisterInventoryListener(InventoryManager.ComsumableType.Bucks, this);
    }
    
    void OnDestroy()
    {
        InAppPurchase.OnPurchaseListener -= UpdatePriceLabelColors;
        
        InventoryManager.instance.UnregisterInventoryListener(InventoryManager.ComsumableType.Coins, this);
        InventoryManager.instance.UnregisterInventoryListener(InventoryManager.ComsumableType.Bucks, this);
    }
    
    /// <summary>
    /// Ignores the count passed in; every change re-reads all three prices against the current
    /// balances.
    /// </summary>
    public override void UpdateInventory(int count)
    {
        UpdatePriceLabelColors();
    }

    public void UpdateWeapon(GrenadeManager.GrenadeType weapon, InventoryManager.ComsumableType consumableType, Action onBuyCallback)
    {
        // Repeating the current weapon does nothing. Any other weapon, or the first call, reloads
        // the items directly with no hide step.
        if (currentWeapon.HasValue)
        {
            if (currentWeapon.Value == weapon)
            {
                // Attempted to switch the panel to the same weapon it is already selected for, simply return
                return;
            }
        }
        
        storeItems = GetStoreItems(consumableType);
        currentWeapon = weapon;
        onBuy = onBuyCallback;
        // Labels and colours need exactly three items. With any other count the method stops after
        // logging, and the labels keep their previous text.
        if (storeItems.Count != 3)
        {
            // cant show, misconfiguration
            Debug.LogError("Attempted to open BuyWeaponPanel with ConsumableType '" + consumableType.ToString() + "' for which 3 ConsumableItems could NOT be found");
            return;
        }
        
        // Update labels
        buyCostLabel1.text = storeItems[0].GetCurrentPrice().ToString();
        buyQtyLabel1.text = storeItems[0].numberOfConsumables.ToString();
        buyCostLabel2.text = storeItems[1].GetCurrentPrice().ToString();
        buyQtyLabel2.text = storeItems[1].numberOfConsumables.ToString();
        buyCostLabel3.text = storeItems[2].GetCurrentPrice().ToString();
        buyQtyLabel3.text = storeItems[2].numberOfConsumables.ToString();
        
        UpdatePriceLabelColors();
    }

    public int GetBundle1Qty()
    {
        return storeItems[0].numberOfConsumables;
    }
    
    public void UpdatePriceLabelColors()
    {
        if (storeItems == null || storeItems.Count != 3)
            return;

        // Compares each price with the balance of that item's own currency.
        if (storeItems[0].GetCurrentPrice() > InventoryManager.GetConsumableCount(storeItems[0].currencyUsed))
        {
            buyCostLabel1.color = Color.red;
        }
        else
        {
            buyCostLabel1.color = Color.white;
        }

        if (storeItems[1].GetCurrentPrice() > InventoryManager.GetConsumableCount(storeItems[1].currencyUsed))
        {
            buyCostLabel2.color = Color.red;
        }
        else
        {
            buyCostLabel2.color = Color.white;
        }

        if (storeItems[2].GetCurrentPrice() > InventoryManager.GetConsumableCount(storeItems[2].currencyUsed))
        {
            buyCostLabel3.color = Color.red;
        }
        else
        {
            buyCostLabel3.color = Color.white;
        }

        // All three sprites follow storeItems[0]'s currency: Bucks shows the gem sprite, and
        // anything else shows the coin sprite.
        if (storeItems[0].currencyUsed == InventoryManager.ComsumableType.Bucks)
        {
            coinSprite1.spriteName = "Gem";
            coinSprite2.spriteName = "Gem";
            coinSprite3.spriteName = "Gem";
        }
        else
        {
            coinSprite1.spriteName = "coin";
            coinSprite2.spriteName = "coin";
            coinSprite3.spriteName = "coin";
        }
    }

    private void BuySlot1() 
    {
        // BuyItem's stats event reads weaponTierBought, so each slot sets it before buying; slot 2
        // logs tier "2".
        weaponTierBought = 1;
        BuyItem(storeItems[0]);
    }

    private void BuySlot2() 
    {
        weaponTierBought = 2;
        BuyItem(storeItems[1]);
    }

    private void BuySlot3() 
    {
        weaponTierBought = 3;
        BuyItem(storeItems[2]);
    }

    private List<ConsumableItem> GetStoreItems(InventoryManager.ComsumableType consumableType)
    {
        var allStoreItems = StoreManager.instance.GetStoreItems();
        var consumableOptions = new List<ConsumableItem>(3);
        
        // Find 3 ConsumableItems that are for the given ConsumableType
        foreach (var existingItem in allStoreItems)
        {
            var consumableItem = existingItem as ConsumableItem;
            if (consumableItem == null)
                continue;
            
            if (consumableItem.consumableType == consumableType)
                consumableOptions.Add(consumableItem);
        }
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
            // ConsumableToGrenade maps the bought consumable back to its weapon type for the
            // selection dialog.
            weaponSelect.lastBoughtWeapon = GrenadeManager.ConsumableToGrenade(item.consumableType);
            LifetimeStatsTracker.instance.IncrementGoodsPurchased();
            // The event name is PurchasedConsumable_ followed by the consumable type's enum name,
            // with the tier as a parameter.
            StatsTracking.logEvent("PurchasedConsumable_" + item.consumableType.ToString(), "tier", weaponTierBought.ToString());

            if (item.consumableType == InventoryManager.ComsumableType.Mallets)
            {
                SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_thor_on_off", false);
            }
            
            // There is no hide step here: the panel stays in place, and the callback runs right
            // after the purchase.
            if (onBuy != null)
                onBuy();
        } 
        else
        {
            // The shortfall panel follows the first item's currency: Bucks opens the gem purchase
            // panel, and anything else opens the coin one.
            if (storeItems[0].currencyUsed == InventoryManager.ComsumableType.Bucks)
            {
                IAPPanel.rubyInstance.Show(true);
            }
            else
            {
                IAPPanel.instance.Show(true);
            }
        }
    }
}
