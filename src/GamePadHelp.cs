/*
 * Shows a gamepad help dialog at most once per instance, loading its controller image from
 * Resources on show, choosing which menu button regains focus afterwards, and unloading the image
 * on hide.
 */
using UnityEngine;

public class GamePadHelp : Dialog
{
	public UITexture uiTexture;
	bool hasShownOnce;
	
	public string imagePath = "controller";
	
    public static GamePadHelp gpInstance;
	
	void Awake()
	{
		base.Awake();
		gpInstance = this;
		gameObject.SetActiveRecursively(false);
	}
	
	public bool Show()
	{
		// Returns false without showing when it has already been shown or no Android gamepad input
		// instance exists.
		if (hasShownOnce || InputAndroidGamepad.instance == null)
			return false;
		
		ShowOk(name.Contains("Powerup") ? "Power-up Selection" : "Weapon Selection", string.Empty, "SELECT", null, true);
		hasShownOnce = true;
		uiTexture.enabled = true;
		uiTexture.mainTexture = (Texture) Resources.Load(imagePath, typeof(Texture));
		uiTexture.MakePixelPerfect();
		canDismiss = false;
		
		//mark with these so we can go back to where the user was before
		if (Menu.instance.isPausedOnStart == false)
		{
			focusHistory = GameObject.Find("StartButton");
		}
		else
		{
			focusHistory = GameObject.Find("PlayAgainButton");
		}
		
		return true;
	}
	
	public void Hide()
	{
		uiTexture.enabled = false;
		// Holds the texture before clearing it so it can be unloaded once detached.
		Texture tex = uiTexture.mainTexture;
		uiTexture.mainTexture = null;
		if (tex != null)
			Resources.UnloadAsset(tex);
		
		
		base.Dismiss();
		
	}
}
