/*
 * Credits coin rewards and shows them as pooled drop objects or particle bursts. DropCoinHelper
 * applies the double-coins and timed video multipliers, records stats at once, then credits the
 * inventory directly or after the HUD's coin-count animation delay. Drop objects come from child
 * GameDropItem pools keyed by type. A drop moves an item from the available list to the in-use
 * list, and CollectDropItem moves it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinManager : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so the last manager to awaken wins.
    /// </summary>
    public static CoinManager instance;
    public enum DropItemType { Coin }
    public enum DropStyle { Phys, Script, Particles }

    private const int MAX_COINS_PER_DROP = 7;
    
    private bool inited = false;
    
    private Dictionary<DropItemType, List<GameDropItem>> coinsAvail = new Dictionary<DropItemType, List<GameDropItem>>();
    private Dictionary<DropItemType, List<GameDropItem>> coinsInUse = new Dictionary<DropItemType, List<GameDropItem>>();

    public string[] coinDropSounds = new string[]{"Sounds/Game/SndGame_coin_multi"};

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Init may already have run if DropItems was called before Start.
        if (!inited)
            Init();
    }
    
    private void Init()
    {
        inited = true;

        //populate all pools.
        GameDropItem[] coins = GetComponentsInChildren<GameDropItem>();
        // GetComponentsInChildren without an argument skips inactive children, so only items
        // active when Init runs join a pool. Any key missing from the children has no list, and
        // looking it up later throws.
        foreach (GameDropItem coinScript in coins)
        {
            if (!coinsAvail.ContainsKey(coinScript.key))
            {
                coinsAvail.Add(coinScript.key, new List<GameDropItem>());
                coinsInUse.Add(coinScript.key, new List<GameDropItem>());
            }
            coinsAvail[coinScript.key].Add(coinScript);
            coinScript.Inactivate();
            coinScript.gameObject.SetActiveRecursively(false);
        }
    }

    public void AddCoins(int coins)
    {
        MissionManager.Singleton.BroadcastMessage("OnCollected", coins, SendMessageOptions.DontRequireReceiver);
        // Casts the currency enum to the consumable enum, so Coins must have the same numeric
        // value in both.
        InventoryManager.instance.AddItemCount((InventoryManager.ComsumableType)InventoryManager.CurrencyType.Coins, coins, InventoryManager.TransactionType.Earned);
        CoinsStatTracker.instance.AddCoins(coins);
    }

    private IEnumerator AddCoinsAfter(int amt, float wait)
    {
        yield return new WaitForSeconds(wait);
        AddCoins(amt);
    }

    public void DropCoinHelper(Vector3 pos, int amt, DropStyle dropStyle = DropStyle.Phys, float scale = 1f, AudioSource audioSrc = null, float soundDelay = .4f)
    {
        if (amt <= 0)
            return;

        if (InventoryManager.instance.IsDoubleEarnedCoinsBought())
        {
	        // Applies double coins first, then the video multiplier while MultiExpires, stored in
	        // ticks, is still in the future. For example, 3 coins with both active and a
	        // multiplier of 3 become 18.
	        amt *= 2;
        }

        if (UtilScript.GetLongPref("MultiExpires") > DateTime.Now.Ticks)
        {
            amt *= (int)GameParameters.videoCoinMultiplier;
        }
        
        // Stats count the amount now, while the inventory credit may wait for the HUD animation.
        LifetimeStatsTracker.instance.IncrementEarnedCoins(amt);
        RoundStatsTracker.instance.IncrementEarnedCoins(amt);

        if (Hud.instance != null)
        {
            // Amounts above 5 use the big counter. The float each counter returns is the delay
            // before the coins are credited.
            if (amt > 5)
            {
                StartCoroutine(AddCoinsAfter(amt, Hud.instance.ShowBigCoinCountWon(pos, amt)));
            }
            else
            {
                StartCoroutine(AddCoinsAfter(amt, Hud.instance.ShowCoinCountWon(pos, amt)));
            }
        }
        else
        {
            AddCoins(amt);
        }
        
        // Particle drops pick a burst by size and spawn no pooled objects: 11 or more uses
        // Coins15, 7 to 10 uses Coins10, and anything smaller uses Coins5.
        if (dropStyle == DropStyle.Particles)
        {
            if (amt > 10)
            {
                PlayDropParticles(pos, GrenadeManager.GrenadeType.Coins15, soundDelay);
            }
            else if (amt > 6)
            {
                PlayDropParticles(pos, GrenadeManager.GrenadeType.Coins10, soundDelay);
            }
            else
            {
                PlayDropParticles(pos, GrenadeManager.GrenadeType.Coins5, soundDelay);
            }
        }
        else
        {
            // Amounts below 5 play the single-coin sound. Without an audio source, the volume is
            // 0.7.
            if (amt < 5)
                SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/Game/SndGame_coin", audioSrc, soundDelay, true, audioSrc == null ? 0.7f : 1f);
            else
                SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/Game/SndGame_coin_multi", audioSrc, soundDelay, true, audioSrc == null ? 0.7f : 1f);
            
            DropItems(pos, DropItemType.Coin, amt, dropStyle, scale);
        }
    }

    public void DropItems(Vector3 pos, DropItemType key, int count = 1, DropStyle dropStyle = DropStyle.Phys, float scale = 1)
    {
        if (!inited)
            Init();

        // Spawns between 1 and 7 objects however large the amount, so 18 coins show 7. The loop
        // stops early when the pool runs dry.
        for (int i = 0; i < Mathf.Clamp(count, 1, MAX_COINS_PER_DROP); i++)
        {
            if (coinsAvail[key].Count == 0)
            {
                return;
            }
            
            PlayIndividualDropItem(pos, key, dropStyle, scale);
        }
    }

    public void PlayIndividualDropItem(Vector3 pos, DropItemType key, DropStyle dropStyle = DropStyle.Phys, float scale = 1)
    {
        // Takes the first available item. Callers must make sure the list is not empty, as
        // DropItems does.
        GameDropItem coin = coinsAvail[key][0];
        coinsInUse[key].Add(coin);
        coinsAvail[key].Remove(coin);
        
        coin.Spawn(scale, pos);

        // The Particles style, or any other, only spawns the item with no drop motion.
        if (dropStyle == DropStyle.Phys)
        {
            coin.DropWithForces();
        } 
        else if (dropStyle == DropStyle.Script)
        {
            coin.DropWithScript();
        }
    }
    
    public void CollectDropItem(GameDropItem dropItem)
    {
        dropItem.Inactivate();
        coinsInUse[dropItem.key].Remove(dropItem);
        coinsAvail[dropItem.key].Add(dropItem);
    }

    public void PlayDropParticles(Vector3 pos, GrenadeManager.GrenadeType explosionType, float soundDelay = 0f)
    {
        ExplosionManager.instance.ExplodeOne(pos, explosionType.ToString(), soundDelay: soundDelay);
    }
}
