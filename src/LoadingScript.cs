using UnityEngine;
using System.Collections;

// ===================================================================================
// ===================================================================================
public class LoadingScript : Singleton<LoadingScript> 
{
	public LoadingPanel loadingPanel;
	
	public  UILabel 	tapToContinue;
	public	TweenScale 	tapTween;

	public bool		    continueLoading = false;
	public bool		    startSplashActive = true;

	private bool		pullAlreadyShownOnStart = false;

	public  Dialog		quitDialog;
	
	public TextureUnloader splashTexture;
	
	// ---------------------------------------------------------------------------
	void Awake()
	{
		// Ensure only a single instance of this object exists.
		if (SingletonFailure())
		{
			return;
		}
		
		// optimization to help load times
		splashTexture.LoadTexture();
	}

	void Tapped()
	{
		continueLoading = true;
		startSplashActive = false;
		if (SoundManager.instance != null)
		{
			SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_select", true, 1f, false);
		}
	}
	
	// ------------------------------------------------------------------------
	// 
	// ------------------------------------------------------------------------
	IEnumerator Start()
	{		
		// When a Menu instance already exists, the scene load, tap prompt and messaging are all
		// skipped.
		if (Menu.instance != null)
		{
			yield break;
		}

		// The load is additive so the splash and this object stay up while the chase scene loads.
		AsyncOperation async = Application.LoadLevelAdditiveAsync("ChaseScene");

		yield return async;
            
		yield return new WaitForSeconds(1);
			
		tapToContinue.text = "Tap to Continue";
		tapTween.Play(true);

		// This waits for Tapped to set continueLoading. Pull messaging may show during the wait,
		// but pullAlreadyShownOnStart limits it to once.
		while(!continueLoading)
		{
			yield return new WaitForEndOfFrame();
			
			if (YerdyHandler.Instance.ShouldRunPullMessaging() && !this.pullAlreadyShownOnStart)
			{
				this.pullAlreadyShownOnStart = true;
				this.loadingPanel.ShowWithOperation(YerdyHandler.Instance.RunPullMessaging());
			}
		}
		
		tapToContinue.text = "Loading...";
		// If messaging did not run during the wait, it runs now. In that case the splash is not
		// hidden here and stays up with the loading panel.
		if (YerdyHandler.Instance.ShouldRunPullMessaging() && !this.pullAlreadyShownOnStart)
		{
			this.loadingPanel.ShowWithOperation(YerdyHandler.Instance.RunPullMessaging());
		}
		else
		{
			this.Display(false);
		}
	}
	
	public void RunAds(bool useAdsStyle = true)
	{
		//Loading the splash screen texture again because it won't redisplay if it was unloaded
		this.LoadSplash(true);

		NGUITools.SetActive(this.gameObject, true);
		NGUITools.SetActive(this.quitDialog.gameObject, false);
		this.loadingPanel.ChangeStyle(useAdsStyle == true ? LoadingPanel.Style.ads : LoadingPanel.Style.splash);
		
		// Pull messaging takes priority over interstitial ads.
		if (YerdyHandler.Instance.ShouldRunPullMessaging())
		{
			this.loadingPanel.ShowWithOperation(YerdyHandler.Instance.RunPullMessaging());
		}
		else
		{
			this.loadingPanel.ShowWithOperation(InterstitialHandler.Instance.RunAds());
		}
	}

	public void Display(bool enabled)
	{
		// Before the first tap this method changes nothing, because the Amazon block below also
		// needs continueLoading.
		if (continueLoading)
		{
			NGUITools.SetActiveChildren(this.gameObject, enabled);
			// The quit dialog is forced off after the children are toggled, so showing the splash
			// never shows it.
			NGUITools.SetActive(this.quitDialog.gameObject, false);

			//Unloading the splash
			this.LoadSplash(enabled);
		}
		
		//if we are no longer displaying the splash and this platform is Amazon
		//and a joystick is connected, then set the item in focus to the
		//appropriate starting point
		if (!enabled && continueLoading && GamePlatform.app_platform == "Amazon" && InputAndroidGamepad.instance != null && InputAndroidGamepad.instance.joystickConnected)
		{
			GameObject sendingObject = null;
			
			//either the normal start button or a menu instance where the play again button is active
			sendingObject = GameObject.Find("StartButton");

			// The start button is preferred, and the play-again button is used only when no start
			// button is found.
			if (sendingObject != null)
			{
				sendingObject.GetComponent<UIButtonKeys>().ForceSelected();
			}
			else
			{
				sendingObject = GameObject.Find("PlayAgainButton");
				if (sendingObject != null)
				{
					sendingObject.GetComponent<UIButtonKeys>().ForceSelected();
				}
			}
			
			//Need to do this for the game over dialog
			if (GamePadHelp.gpInstance != null)
			{
				GamePadHelp.gpInstance.Show();
			}
		}
		
	}

	public void LoadSplash(bool enabled)
	{
		Debug.Log("LoadingScript.LoadSplash ( " + enabled + ")");
		if (enabled)
		{
			this.splashTexture.LoadTexture();
		}
		else
		{
			this.splashTexture.UnloadTexture();
		}
	}

	public bool IsStartSplashActive()
	{
		return this.startSplashActive;
	}
	
	void Update()
	{		
		//kind of gross hotkeying for back button.  a lot is custom to the loading script because of 
		// how ad plugins interact..
		if (Application.platform == RuntimePlatform.Android &&  Input.GetKey (KeyCode.Escape) || Application.platform == RuntimePlatform.OSXEditor && Input.GetKey (KeyCode.B))
		{
			// Back offers quitting only before the tap. After that this script ignores it.
			if (!Singleton<LoadingScript>.GetInstance.continueLoading && !quitDialog.IsShowing())
			{
				Debug.Log("LOADING SCRIPT - BACK BUTTON - STILL ON SPLASH");
				quitDialog.ShowYesNo("Quit Game?", "Do you really want to quit to home screen?", "Quit", "Cancel", () =>
			    {
			        Application.Quit();
			    }, null, false);
			}
		}
		
		// Gamepad A or Return count as a tap. The guard keeps Tapped to a single run.
		if((InputAndroidGamepad.instance != null && InputAndroidGamepad.instance.getA()) || Input.GetKey (KeyCode.Return))
		{
			if (!continueLoading)
				Tapped ();
		}
	}
}
