using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen shown while an operation (an ad, a pull message) runs. It hides itself in
/// Awake, so it must start active for instance to be set.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
	public enum Style { ads, splash }

	public static LoadingPanel instance;

	public GameObject adsStyle;
	public GameObject splashStyle;

	public Action OnLoadingFinish;

	void Awake()
	{
		instance = this;
		NGUITools.SetActive(gameObject, false);
	}

	public void ChangeStyle(Style style)
	{
		NGUITools.SetActive(adsStyle, style == Style.ads);
		NGUITools.SetActive(splashStyle, style == Style.splash);
	}

	/// <summary>
	/// Shows the panel, runs the operation to its end, hides the panel and the splash, then calls
	/// OnLoadingFinish.
	/// </summary>
	public void ShowWithOperation(IEnumerator operation)
	{
		NGUITools.SetActive(gameObject, true);
		StartCoroutine(Run(operation));
	}

	private IEnumerator Run(IEnumerator operation)
	{
		yield return StartCoroutine(operation);
		Action finish = OnLoadingFinish;
		NGUITools.SetActive(gameObject, false);
		Singleton<LoadingScript>.GetInstance.Display(false);
		if (finish != null) finish();
	}
}
