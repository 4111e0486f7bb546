/*
 * Level-up dialog that shows the coin reward. When the level unlocks a bear, it borrows the
 * NextUnlockManager head to display it and marks that outfit purchased. Effects start after the
 * panel and title tweens finish. DoOkClick stops the effects, hands the head back and refreshes
 * the next-unlock preview.
 */
using UnityEngine;
using System.Collections;

public class PlayerLevelDialog : Dialog {
	public UILabel wonCoinsLabel;
	public UILabel unlockedLabel;	
	public TweenScale titleTween;
	public ParticleHelper levelUpRays, levelUpRays2;
	public Spin raysSpin1, raysSpin2;
	public ParticleHelper levelUpConfetti, levelUpConfetti2;
	public Transform anchor;
	System.Action okDelegate;
	
	public TweenScale tweenPanel;
	/// <summary>
	/// Time.timeScale captured when the dialog opens, then written back both at the end of opening
	/// and when OK is pressed.
	/// </summary>
	float timeScaleOnOpen;

	public GameObject fbButton;

	public bool isActive = false;

	int level = 0;
	
	public void PlayLevelUpSound () {
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_level_up", audio, false, 1f, false, false, 1f);
	}
	
	public bool ShowLevelUpDialog (int lvl, int coinAmount, System.Action okDelegate) {
		timeScaleOnOpen = Time.timeScale;

		this.okDelegate = okDelegate;
		
		wonCoinsLabel.text = coinAmount.ToString();
		unlockedLabel.text = string.Empty;
		level = lvl;


		// A zero scale with a reset tween makes the panel grow in from nothing.
		tweenPanel.cachedTransform.localScale = Vector3.zero;
		tweenPanel.Reset();



		ShowOk("Level Up!!", "You have reached level " + lvl + "!", "YES", DoOkClick, true);

		if (NextUnlockManager.instance.UnlockedNewBear(lvl))
		{
            
			unlockedLabel.text = "+";
			// Places the head 48 units below the plus label.
			NextUnlockManager.instance.ShowLevelUpReward(anchor, new Vector3(0f, unlockedLabel.transform.localPosition.y - 48f, -44f));
			
			//Level up Unlock Bear
			BearOutfits.OutfitDetails unlockedBear = BearOutfits.GetUnlockedBearAt(level);
			SocialManager.instance.imgNameToShare = unlockedBear.imageUrl;
			Debug.Log ("Unlocked bear: " + unlockedBear.name + ", image at: " + unlockedBear.imageUrl);
			NGUITools.SetActive (fbButton, true);
			// Marking the outfit purchased here moves GetNextBear on to the following outfit when
			// DoOkClick calls UpdateValues.
			BearOutfits.PurchaseOutfit(unlockedBear);
			EnemyManager.instance.SetNewlyUnlocked(unlockedBear);
			/* End - Level Up Unlock Bear */
		} else {
			NGUITools.SetActive (fbButton, false);
		}

		// The global hide-Facebook setting overrides the unlock case.
		if ((int)GameParameters.hideAllFB == GameParameters.Bool.True) {
			NGUITools.SetActive (fbButton, false);
		}

		Time.timeScale = timeScaleOnOpen;
		tweenPanel.Play(true);

		StartCoroutine(PlayAnimations(tweenPanel.duration));
		
		isActive = true;
		return true;
	}

	public void ShareClicked () {
		SocialManager.instance.ShareUnlockBear();		
	}
	
	/// <summary>
	/// Both waits use scaled time, so with Time.timeScale at zero the sound and particles do not
	/// start.
	/// </summary>
	IEnumerator PlayAnimations (float dur) {
		yield return new WaitForSeconds(dur);
		titleTween.Play(true);
		
		yield return new WaitForSeconds(titleTween.duration);
		
		//particles
		PlayLevelUpSound();
		
		
		if (levelUpConfetti != null) {
			levelUpConfetti.ActivateAndPlay();
		} 
		if (levelUpConfetti2 != null) {
			levelUpConfetti2.ActivateAndPlay();
		}
		if (levelUpRays != null) {
			levelUpRays.ActivateAndPlay();
		}
		if (levelUpRays2 != null) {
			levelUpRays2.ActivateAndPlay();
		}		
		raysSpin1.doSpin = true;
		raysSpin2.doSpin = true;
	}
	
	void DoOkClick () {
		if (levelUpRays != null) {
			levelUpRays.Deactivate();
		}
		if (levelUpRays2 != null) {
			levelUpRays2.Deactivate();
		}
		if (levelUpConfetti != null) {
			levelUpConfetti.Deactivate();
		}
		if (levelUpConfetti2 != null) {
			levelUpConfetti2.Deactivate();
		}
	
		raysSpin1.doSpin = false;
		raysSpin2.doSpin = false;
		
		//Level Up Unlock Bear		
		NextUnlockManager.instance.head.transform.parent = NextUnlockManager.instance.transform;
		// UpdateValues sets the head's local position and scale, which is why the head is returned
		// to the manager just before this call.
		Menu.instance.nextUnlock.UpdateValues();
		Menu.instance.PlayerLevelDialogHidden();

		if (okDelegate != null) {
			okDelegate();
		}		
		

		Time.timeScale = timeScaleOnOpen;

		isActive = false;
	}
	
	public void CloseOnBack () {
		OkClicked();
	}
}
