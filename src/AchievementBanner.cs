/*
 * Shows one slide-in banner at a time, either for a finished mission or for an IAchievementData
 * achievement. Each public entry starts a coroutine that polls isShowing every 0.1 s and then
 * claims the banner. It sets the icons and text, plays the position tween forward and starts
 * WaitAndReverseTween, which slides the banner back and clears isShowing. Mission banners use
 * either the generic mission icon or a weapon icon chosen by CheckForWeaponMission. Achievement
 * banners set the button's function name so a click reaches SessionMButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementBanner : MonoBehaviour 
{
    public UISprite icon;
    public UISprite iconBG;
    public UISprite weaponIcon;
    public UISprite weaponIconBG;
    public UILabel description;
  
    private UIButtonMessage myButton;
    private TweenPosition myTween;

    /// <summary>
    /// Set while a banner is on screen or sliding out, so later requests wait instead of
    /// overlapping. Coroutines run one at a time within a frame, so a waiter that sees this false
    /// sets it before another waiter can check it.
    /// </summary>
    private bool isShowing;

	void Awake()
	{
		myTween = GetComponent<TweenPosition>();
        // Starts the banner at the tween's start point, which is also where the reverse play
        // returns it.
        transform.localPosition = myTween.from;
      
        isShowing = false;

        myButton = GetComponent<UIButtonMessage>();
        // Only SessionMCompleteRoutine sets a function name. Mission banners and the end of
        // WaitAndReverseTween clear it again.
        myButton.functionName = string.Empty;
	}

    public void MissionComplete(Mission mission)
    {
        StartCoroutine(MissionCompleteRoutine(mission));
    }
  
    private IEnumerator MissionCompleteRoutine(Mission mission)
    {
        while (isShowing)
        {
            yield return new WaitForSeconds(0.1f);
        }
      
        isShowing = true;
        myButton.functionName = string.Empty;
        // None means a plain mission; any other type switches to the weapon icon pair.
        GrenadeManager.GrenadeType weaponType = CheckForWeaponMission(mission);
        if (weaponType == GrenadeManager.GrenadeType.None)
        {
            icon.enabled = true;
            iconBG.enabled = true;
            weaponIcon.enabled = false;
            weaponIconBG.enabled = false;
            
            icon.spriteName = "Missions_Icon";
            iconBG.spriteName = "Missions_Icon";
            icon.transform.localScale = Vector3.one * 90f;
            iconBG.transform.localScale = Vector3.one * 90f;
        }
        else
        {
            icon.enabled = false;
            iconBG.enabled = false;
            weaponIcon.enabled = true;
            weaponIconBG.enabled = true;

            // MakePixelPerfect sizes the weapon icon from its sprite, while the background keeps
            // the fixed scale of 90.
            weaponIconBG.transform.localScale = Vector3.one * 90f;

            weaponIcon.spriteName = GetWeaponMissionIcon(weaponType);
            weaponIcon.MakePixelPerfect();
        }
        
        description.text = mission.Description;
        myTween.Play(true);

        StartCoroutine(WaitAndReverseTween());
    }

    public void SessionMComplete(IAchievementData achievement)
    {
        StartCoroutine(SessionMCompleteRoutine(achievement));
    }

    private IEnumerator SessionMCompleteRoutine(IAchievementData achievement)
    {
        while (isShowing)
        {
            yield return new WaitForSeconds(0.1f);
        }

        isShowing = true;

        icon.enabled = true;
        iconBG.enabled = true;
        weaponIcon.enabled = false;
        weaponIconBG.enabled = false;

        myButton.functionName = "SessionMButton";
        iconBG.spriteName = "Blue_Square_Button";
        icon.spriteName = "Session_M";

        iconBG.transform.localScale = Vector3.one * 90f;
        icon.MakePixelPerfect();

        description.text = achievement.GetName();
        myTween.Play(true);

        StartCoroutine(WaitAndReverseTween());
    }

    private void DoneTween()
    {

    }

    private IEnumerator WaitAndReverseTween()
    {
        // Holds the banner for 2.5 s after the slide-in ends, then plays the tween backwards. With
        // a 0.5 s duration, the banner is fully in at 0.5 s, starts leaving at 3 s and clears
        // isShowing at 3.5 s.
        yield return new WaitForSeconds(myTween.duration + 2.5f);
        myTween.Play(false);
        yield return new WaitForSeconds(myTween.duration);

        myButton.functionName = string.Empty;
        isShowing = false;
    }

    void SessionMButton()
    {
        // Frees sounds, unused assets and managed memory before opening the portal. Nothing
        // happens when the handler is missing or inactive.
        if (SessionMHandler.Instance != null && SessionMHandler.SessionMActive)
        {
            SoundManager.instance.ExplicitUnload();
            Resources.UnloadUnusedAssets();
            GC.Collect();

            SessionMHandler.Instance.ShowPortal();
        }
    }

    private GrenadeManager.GrenadeType CheckForWeaponMission(Mission mission)
    {
        // The checks are not exclusive: each later match overwrites an earlier one, so a
        // RepairedMission always ends as RepairKit.
        GrenadeManager.GrenadeType weaponType = GrenadeManager.GrenadeType.None;

        if (mission is DestroyedWithMission)
        {
            weaponType = ((DestroyedWithMission)mission).Target;
        }

        if (mission is ItemUsedMission)
        {
            weaponType = ((ItemUsedMission)mission).Target;
        }

        if (mission is ItemBoughtMission)
        {
            weaponType = GrenadeManager.ConsumableToGrenade(((ItemBoughtMission)mission).Target);
        }

        if (mission is RepairedMission)
        {
            weaponType = GrenadeManager.GrenadeType.RepairKit;
        }

        return weaponType;
    }

    private string GetWeaponMissionIcon(GrenadeManager.GrenadeType type)
    {
        string spriteName = GrenadeManager.IconFor(type);
        
        // RepairKit gets its own sprite in place of the one IconFor returns.
        if (type == GrenadeManager.GrenadeType.RepairKit)
        {
            spriteName = "RepairIcon";
        }

        return spriteName;
    }
}
