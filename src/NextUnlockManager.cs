/*
 * Previews the first outfit not yet purchased, with its unlock level, texture and pooled hat, or
 * shows a placeholder once all are bought. UpdateValues gives any borrowed hat back to HatPool
 * before it takes the next one, so only one hat is held at a time. PlayerLevelDialog borrows the
 * head through ShowLevelUpReward and returns it before calling UpdateValues. The rest of the class
 * answers level-up checks and offers a one-off level correction.
 */
using UnityEngine;
using System;

public class NextUnlockManager : MonoBehaviour {

    public UILabel myText;
    public Renderer head;
    public Transform headLocator;
    private Transform currHat;

    public GameObject unlockSpecific;
    public GameObject unlockButton;

    //{ Retroactive GEM unlock
    private static string OLD_LEVELS_CHECKED_PARAM = "lvlsChkEd";
    private static string LEVELS_CHECKED_PARAM = "lvlsChkEd2";

    //} End - Retroactive GEM unlock

    int nextUnlockLevel;
    /// <summary>
    /// Null once every outfit is purchased, and in that case the nextUnlockLevel field above keeps
    /// its old value.
    /// </summary>
    BearOutfits.OutfitDetails nextOutfit;

    public static NextUnlockManager instance;
    public InputDialog inputDialog;

    void Awake() {
        instance = this;
    }

    public void UpdateValues() {
        UnequipHat();
        // Reset on each run so that the details are hidden only by the check at the end of this
        // method.
        unlockSpecific.transform.localScale = Vector3.one;

        nextOutfit = GetNextBear();
        if (nextOutfit == null) {
            // Top level, no more outfits
            myText.text = "MORE COMING SOON";
            Vector3 myTextPos = myText.transform.localPosition;
            myTextPos.x = -68f;

            myText.transform.localPosition = myTextPos;
            head.transform.localPosition = new Vector3(116f, -2.7f, -43.5f);
            head.transform.localScale = new Vector3(110f, 110f, 111f);
            head.material.mainTexture = (Texture2D)Resources.Load("Textures/teddy_null", typeof(Texture2D));
            head.gameObject.SetActive(true);
            // Hidden by a zero scale, not by deactivating it.
            unlockButton.transform.localScale = Vector3.zero;
            return;
        } else {
            NGUITools.SetActive(unlockButton, true);
        }

        nextUnlockLevel = nextOutfit.levelUnlocked;
        myText.text = "NEXT UNLOCK\nLEVEL " + nextOutfit.levelUnlocked;
        head.transform.localPosition = new Vector3(116f, -3f, -43.5f);
        head.transform.localScale = new Vector3(90f, 90f, 91f);
        head.material.mainTexture = (Texture2D)Resources.Load("Textures/" + nextOutfit.textureName, typeof(Texture2D));

        // The old hat already went back to the pool at the top of this method.
        currHat = HatPool.instance.GetSpecificHat(nextOutfit.headAccessory);
        EquipHat();

        head.gameObject.SetActive(true);
        if (nextOutfit.levelUnlocked <= 0) {
            Debug.Log("Next outfit levelUnlocked <= 0, hide");
            unlockSpecific.transform.localScale = Vector3.zero;
        }   
    }

    /// <summary>
    /// PlayerLevelDialog.DoOkClick moves the head back under this component before UpdateValues
    /// runs.
    /// </summary>
    public void ShowLevelUpReward(Transform parent, Vector3 pos) {
        head.transform.parent = parent;
	    head.transform.localPosition = pos;
    }

    public int GetNextUnlockLevel() {
        return nextUnlockLevel;
    }

    /// <summary>
    /// List order decides what is previewed next, because the first outfit not marked purchased
    /// wins.
    /// </summary>
    public BearOutfits.OutfitDetails GetNextBear() {
        foreach (BearOutfits.OutfitDetails outfit in BearOutfits.outfitList) {
            if (!BearOutfits.IsOutfitPurchased(outfit)) {
                return outfit;
            }
        }
        return null;
    }

    public void ShowBearInfo() {
        Application.OpenURL(GameParameters.bearInfoURL);
    }

    /// <summary>
    /// Clearing currHat at the end makes a second call do nothing.
    /// </summary>
    void UnequipHat() {
        if (currHat == null) {
            return;
        }

        UtilScript.SetLayerRecursively(currHat.gameObject, 10);
        currHat.parent = HatPool.instance.transform;
        currHat.localPosition = Vector3.zero;
        currHat.localScale = Vector3.one;
        if (currHat.rigidbody != null) {
            currHat.rigidbody.isKinematic = true;
        }
        HatPool.instance.ReturnHat(currHat);
        currHat = null;
    }

    /// <summary>
    /// The disabled collider and kinematic body keep the hat fixed on the head under headLocator.
    /// </summary>
    void EquipHat() {
        if (currHat == null) {
            return;
        }

        UtilScript.SetLayerRecursively(currHat.gameObject, 11);
        currHat.parent = headLocator;
        currHat.localPosition = Vector3.zero;
        currHat.localRotation = Quaternion.Euler(0f, 0f, 0f);
        currHat.localScale = new Vector3(0.666f, 0.666f, 0.667f);
        currHat.collider.enabled = false;
        if (currHat.rigidbody != null) {
            currHat.rigidbody.isKinematic = true;
        }
    }

    //{RETROACTIVE GEM CHECK
    public bool UnlockedNewBear(int level)
    {
        if (BearOutfits.UnlockedSomethingNew(level))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for levels above 2 that end in the digit 1, so 11 and 21 give true while 1 and 20 give
    /// false.
    /// </summary>
    public bool UnlockedGem (int level) {
        if (level > 2 && GetLastDigit(level) == '1') {
            return true;
        }
        return false;
    }

    char GetLastDigit(int number) {
        string str = number.ToString();
        return str[str.Length-1];
    }

    public void RetroactiveGemCheck ()
    {
        // Offered only while the old key exists, the display level is below 26 and lifetime coins
        // are above 10000.
        if (KeychainPrefs.HasKey(OLD_LEVELS_CHECKED_PARAM) && MissionManager.Singleton.DisplayLevel < 26 && LifetimeStatsTracker.instance.GetCoinsEarned() > 10000)
        {
            inputDialog.ShowInputDialog(new System.Action(ResetLevel), new System.Action(NoClicked));
            return;
        }
    }

    public void RetroactiveBearUnlockCheck()
    {
        // Marks as purchased every outfit at or below the current display level, including any
        // with a level of zero or below.
        foreach (BearOutfits.OutfitDetails outfit in BearOutfits.outfitList)
       {
            if (outfit.levelUnlocked <= MissionManager.Singleton.DisplayLevel)
            {
                BearOutfits.PurchaseOutfit(outfit);
            }
        }
    }

    void ResetLevel()
    {
        int lvl = inputDialog.GetLevel();
        Debug.Log("Entered level is " + lvl);
        // Only entries from 1 to 399 are applied. Any other entry keeps the old key, so the dialog
        // can come back.
        if (lvl > 0 && lvl < 400)
        {
            // Stored one below the entry, so entering 12 stores 11.
            MissionManager.Singleton.MissionLevel = lvl-1;
            KeychainPrefs.DeleteKey(OLD_LEVELS_CHECKED_PARAM);
            PushError.instance.PushErrorMessage("LevelFixing-User selected level " + lvl, false);
        }
    }
    
    void NoClicked()
    {
        // Declining also clears the key, so RetroactiveGemCheck stops offering the dialog while
        // the key stays absent.
        KeychainPrefs.DeleteKey(OLD_LEVELS_CHECKED_PARAM);
        PushError.instance.PushErrorMessage("LevelFixing-User selected not to fix level ", false);
    }
	//} END - RETROACTIVE GEM CHECK
}
