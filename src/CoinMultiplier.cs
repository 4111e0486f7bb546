/*
 * Shows the countdown of the timed coin multiplier, stored as ticks in the MultiExpires pref. Once
 * the multiplier lapses, it shows an optional button offering it instead. Activate polls
 * UpdateLabel every second, and HideButton only clears a flag that the next poll applies.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class CoinMultiplier : MonoBehaviour
{
    public UILabel label;
    public UILabel buttonLabel;
    public GameObject earnMore;
    [HideInInspector]
    public bool isOn = false;
	public OfferwallDialog offerwallDialog;
    private bool showButton;

    void Awake()
    {
        label.text = string.Empty;
    }

    /// <summary>
    /// CancelInvoke runs first so repeated activation does not stack timers. hideButtonAfterDelay
    /// takes effect only when no multiplier is running.
    /// </summary>
    public void Activate(bool hideButtonAfterDelay = false)
    {
        Debug.LogError("Activating...");
		CancelInvoke();
        gameObject.SetActive(true);
        InvokeRepeating("UpdateLabel", 1f, 1f);
        
        showButton = ((int)GameParameters.showInGameVideoButton == GameParameters.Bool.True);
        if (!showButton)
        {
            earnMore.SetActive(false);
        }

        if (hideButtonAfterDelay && UtilScript.GetLongPref("MultiExpires") < DateTime.Now.Ticks)
        {
            Invoke("HideButton", 5f);
        }
    }

    void OnEnable()
    {
        UpdateLabel();
    }
  	
    public void Deactivate()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    void Start()
    {
        Activate();
    }
    
    private void HideButton()
    {
        showButton = false;
    }

    void UpdateLabel()
    {
        var expiration = UtilScript.GetLongPref("MultiExpires");
        if (expiration > DateTime.Now.Ticks)
        {
            earnMore.SetActive(false);
            isOn = true;
            TimeSpan expires = new TimeSpan(expiration - DateTime.Now.Ticks);
            // Shows the minutes and seconds of the remaining time: 754,000,000 ticks left is 75.4
            // s and displays as 1:15.
            label.text = ((int)GameParameters.videoCoinMultiplier) + "X Expires\n" + (string.Format("{0:D1}:{1:D2}", expires.Minutes , expires.Seconds));
        }
        else
        {
            isOn = false;
            if (showButton)
            {
                earnMore.SetActive(true);
                buttonLabel.text = "Want " + (int)GameParameters.videoCoinMultiplier + "X Coins?";
            }
            else
            {
                earnMore.SetActive(false);
            }
            label.text = string.Empty;
        }
		
    }

    public void EarnCoins()
    {
        Debug.LogError("EArn coins clicked, show IAP");
        IAPPanel.instance.Show();
		offerwallDialog.Show ();
    }
}
