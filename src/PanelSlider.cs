/*
 * Slides a panel in or out with two tweens and records the result in isIn. It can optionally
 * mirror a partner panel and close on the Android back key.
 */
using UnityEngine;

public class PanelSlider : MonoBehaviour {

	public UITweener slideInTween, slideOutTween;
	public PanelSlider syncWith;
	
	[HideInInspector]
	public bool isIn = false;
    public bool shouldCheckAndroidBackButton = false;
	
	public void BringIn () {
		slideInTween.Reset();
		slideInTween.Play(true);
		isIn = true;
	}
	
	public void BringOut () {
		slideOutTween.Reset();
		slideOutTween.Play(true);
		isIn = false;
	}
	
	public void ToggleSlide () {
		
		// With a partner, the direction comes from the partner: if the partner is in, this panel
		// goes out.
		bool bringIn = !isIn;
		if (syncWith != null) {
			bringIn = !syncWith.isIn;
		}
		
		if (bringIn) {
			BringIn();
		} else {
			BringOut();
		}
	}

    void FixedUpdate()
    {

        if (shouldCheckAndroidBackButton == true){
            // Back closes this panel when it is unsynced and in, or when it is synced and out.
            if ((syncWith == null && isIn == true) || (syncWith != null && isIn == false))
            {
                //{ Check for back button to close current panel	
                if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
                {
                    Menu.instance.JustClosedIAP();
                    ToggleSlide();
                }
                //} EndCheckForBackButton	
            }
        }
    }
}
