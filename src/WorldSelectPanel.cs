/*
 * Lets the player choose between the default scene and the Egypt scene; Egypt must first be bought
 * with rubies. Show loads the two button textures, sends BringIn and refreshes the buttons.
 * UpdateButtons reads the Egypt-bought key and the current scene to toggle the lock, play and
 * selected sprites. Choosing a scene starts SetScene, which fades to black, rebuilds the world,
 * frees memory and fades back, then restarts play if the game was over.
 */
using System;
using System.Collections;
using UnityEngine;

public class WorldSelectPanel : MonoBehaviour {
	public TweenColor fadeToBlack;
	public UILabel loadingText;
	
	public static String EGYPT_BOUGHT_PARAM = "BGHT_EGYPT";
	
	public UISprite unlockSprite;
	public UISprite unlockSprite2;
	public UILabel unlockPrice;
	public UITexture buttonDefault;
	public UITexture buttonEgypt;
	
	public UISprite playSprite1;
	public UISprite playSprite2;
	
	public UISprite egyptSelectedSprite;
	public UISprite defaultSelectedSprite;
	
	// Use this for initialization
	void Awake () 
	{
		// The fade overlay's collider is enabled only during a scene change, so it blocks input
		// while the screen is dark.
		fadeToBlack.collider.enabled = false;
		loadingText.text = String.Empty;
	}
	
	void Start() {
		unlockPrice.text = ((int)GameParameters.egyptPrice).ToString();
	}

	public void Show() {
		LoadButtonTextures();
		gameObject.SendMessage("BringIn", gameObject, SendMessageOptions.DontRequireReceiver);
		UpdateButtons();
	}
	
	public void Hide() {
		UnloadButtonTextures();
		gameObject.SendMessage("BringOut", gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() {
		UpdateButtons();
	}
	
	void UpdateButtons() {
		// Egypt counts as bought when the key is present, whatever its value. This method only
		// hides the lock sprites and never re-enables them.
		if(unlockSprite != null && KeychainPrefs.HasKey(EGYPT_BOUGHT_PARAM)) {
			this.unlockSprite.enabled = false;
			this.unlockSprite2.enabled = false;
			this.unlockPrice.enabled = false;
			if(playSprite1) {
				this.playSprite1.enabled = true;
			}
			if(playSprite2) {
				this.playSprite2.enabled = true;
			}
		} else {
			if(playSprite1) {
				this.playSprite1.enabled = false;
			}
			if(playSprite2) {
				this.playSprite2.enabled = false;
			}
		}
		
		// Any scene other than "default" highlights Egypt, and so does a missing RoadTileManager.
		if(RoadTileManager.instance != null && RoadTileManager.instance.currentScene == "default") {
			this.defaultSelectedSprite.enabled = true;
			this.egyptSelectedSprite.enabled = false;
		}
		else {
			this.defaultSelectedSprite.enabled = false;
			this.egyptSelectedSprite.enabled = true;
		}
	}
	
	void LoadButtonTextures() {
		if(buttonDefault != null) {
			buttonDefault.mainTexture = (Texture) Resources.Load("Textures/LevelSelect/LevelSelect_default", typeof(Texture));
		}
		
		if(buttonEgypt != null) {
			buttonEgypt.mainTexture = (Texture) Resources.Load("Textures/LevelSelect/LevelSelect_egypt", typeof(Texture));
		}
		
		if(base.GetComponent<UIPanel>() != null) {
			base.GetComponent<UIPanel>().Refresh();
		}
	}
	
	void UnloadButtonTextures() {
	}
	
	IEnumerator UnloadTexDelay() {
		yield return new WaitForSeconds(2f);
		Texture tmpTex;
		if(buttonDefault != null) {
			tmpTex = buttonDefault.mainTexture;
			buttonDefault.mainTexture = null;
			Resources.UnloadAsset(tmpTex);
		}
		if(buttonEgypt != null) {
			tmpTex = buttonEgypt.mainTexture;
			buttonEgypt.mainTexture = null;
			Resources.UnloadAsset(tmpTex);
		}
	}

	void SelectDefault() {
		StartCoroutine(SetScene("default"));
	}
	
	void SelectEgypt() {
		// If Egypt is not bought yet, a confirmation is shown, and PurchaseEgyptNow runs on Yes.
		if(KeychainPrefs.HasKey(EGYPT_BOUGHT_PARAM)) {
			StartCoroutine(SetScene("egypt"));
		} else {
			//show ask to purchase
			Dialog.Instance.ShowYesNo("Unlock Egypt", "Unlock Egypt Scene now for " + ((int)GameParameters.egyptPrice) + " rubies?", "Yes", "No", PurchaseEgyptNow, null, false);
		}
	}
	
	void PurchaseEgyptNow() {
		// The price is truncated to int for both the check and the deduction. With too few Bucks,
		// the ruby panel opens and nothing is spent.
		if((int)GameParameters.egyptPrice > InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks)) {
			IAPPanel.rubyInstance.Show(true);
			return;
		}
		
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, -(int)GameParameters.egyptPrice, InventoryManager.TransactionType.Spent);
		// KeychainPrefs.Save persists the bought flag right away, after the rubies have been
		// deducted.
		KeychainPrefs.SetInt(EGYPT_BOUGHT_PARAM, 1);
		KeychainPrefs.Save();
		Yerdy.PurchasedItem("BoughtEgypt", "Rubies", Mathf.Abs((int)GameParameters.egyptPrice), false);
		StatsTracking.logEvent("BoughtEgypt");
		UpdateButtons();
	}
	
	IEnumerator SetScene(String sceneName) {
		// Choosing the scene that is already loaded skips the fade and rebuild, but it still
		// reaches the restart check below.
		if(RoadTileManager.instance.currentScene != sceneName) {
			fadeToBlack.collider.enabled = true;
			fadeToBlack.Play(true);
			
			PanelSlider slider = this.GetComponent<PanelSlider>();
			if(slider) {
				slider.BringOut();
			}
			
			// Waits for the whole fade, so the rebuild happens on a black screen.
			yield return new WaitForSeconds(fadeToBlack.duration);
			loadingText.text = "Travelling...";	
			
			RoadTileManager.instance.SetScene(sceneName);
			EnemyManager.instance.LoadBearsByWorld(sceneName);
			GameController.instance.ResetGameStats();
			Truck.instance.Reset();
			Truck.instance.SetupTruckModel();
			Truck.instance.SetupSkybox();
			RenderSettings.fogColor = RoadTileManager.instance.GetCurrentSceneInfo().fogColor;
			
			RhinoManager.instance.UpdateArmoredTruck();
			
			// Garbage collection and UnloadUnusedAssets run after the rebuild, followed by a
			// further 2 seconds of "Travelling..." before the fade back.
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			yield return new WaitForSeconds(2f);
			
			loadingText.text = String.Empty;	
			fadeToBlack.Play(false);
			fadeToBlack.collider.enabled = false;
		}
		
		// After a game over, choosing a world starts a new run through Menu.DoPlay.
		if(Menu.instance != null && GameController.instance.isGameOverState) {
			Menu.instance.DoPlay();	
		}
		
		UnloadButtonTextures();
	}
}
