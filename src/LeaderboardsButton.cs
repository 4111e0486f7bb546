/*
 * Hides the leaderboards button when the gaming services manager reports leaderboards unavailable,
 * checking each frame and on panel activation. Clicking logs the feature use and opens
 * leaderboards. The observer registered in Start is removed in OnDestroy.
 */
using UnityEngine;

public class LeaderboardsButton : MonoBehaviour 
{
	void Start()
	{
		PanelActiveUtil.AddObserver(this.gameObject, this.OnPanelActiveChanged);
	}
	
	void OnDestroy()
	{
		PanelActiveUtil.RemoveObserver(this.gameObject, this.OnPanelActiveChanged);
	}
	
	void OnClick()
	{
		Yerdy.LogFeatureUse("leaderboards");
		
		GamingServicesManager.instance.ShowLeaderboards();
	}
	
	void OnPanelActiveChanged(bool isActive)
	{
		if (isActive)
		{
			this.HideIfNeeded();
		}
	}
	
	void HideIfNeeded()
	{
		if (GamingServicesManager.instance.CanShowLeaderboards == false)
		{
			if (this.gameObject.active == true)
			{
				NGUITools.SetActive(this.gameObject, false);
			}
		}
	}

	void Update () 
	{
		this.HideIfNeeded();
	}
}
