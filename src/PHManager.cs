/*
 * Keeps one persistent component that turns native string callbacks into calls on static reward
 * and purchase handlers, and forwards reports and requests to native functions. Awake makes the
 * first instance the singleton and destroys any later copies. Each native entry point does work
 * only in the iOS player and returns at once elsewhere.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

[AddComponentMenu("iOSAdLib/PHManager")]
public class PHManager : MonoBehaviour
{
	public delegate void HandleReward(string name, int quantity);	
	/// <summary>
	/// Defaults to an empty lambda, so a reward callback does nothing until a handler is assigned.
	/// </summary>
	public static HandleReward RewardHandler = (string name, int quantity) => {};

	public enum VGPResult
	{
		Buy,
		Cancel,
		Error
	}

	public delegate void HandleVGP(string productIdentifier);	
	public static HandleVGP VGPHandler = (string productIdentifier) => {};

	private static PHManager s_Instance = null;
	/// <summary>
	/// Indexed by the VGPResult value, so its order must match the enum; for example, Cancel maps
	/// to "cancel".
	/// </summary>
	private static string[] VGP_RESULTS = { "buy", "cancel", "error" };

	public static PHManager GetInstance
	{
		get
		{
			return s_Instance;
		}
	}

	void Awake()
	{
		if (s_Instance != null) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		this.gameObject.name = "PHManager";

		s_Instance = this;
	}

	void _HandleReward(string param)
	{
        if (String.IsNullOrEmpty(param))
        {
            return;
        }

        int index = param.IndexOf(';');
        if (index < 0)
        {
            return;
        }

        // Needs text on both sides of the first ';'. "coins;5" yields coins and 5, while ";5" and
        // "coins;" are dropped.
        if (index >= param.Length - 1 || index == 0)
        {
            return;
        }

        string name = param.Substring(0, index);
        string quantityStr = param.Substring(index + 1);

        int quantity;
        // Quantities that fail to parse, such as "coins;x", are dropped without any report.
        if (!Int32.TryParse(quantityStr, out quantity))
        {
            return;
        }

        RewardHandler(name, quantity);
	}

	void _HandleVGP(string param)
	{
		VGPHandler(param);
	}

	[DllImport("__Internal")]
	private static extern void _phReportVGPResult(string result);

	public void ReportVGPResult(VGPResult result)
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			return;
        }

        _phReportVGPResult(VGP_RESULTS[(int)result]);
	}

	[DllImport("__Internal")]
	private static extern void _phEarlyOpenCall(string app, string secret, string placements);

	public static void EarlyOpenCall(string app, string secret, string placements)
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			return;
        }

        if (placements == null) {
        	placements = string.Empty;
        }

        _phEarlyOpenCall(app, secret, placements);
	}

	[DllImport("__Internal")]
	private static extern void _phOpenMoreGames(string app, string secrets);

	public static void OpenMoreGames(string app, string secret)
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			return;
        }

        _phOpenMoreGames(app, secret);
	}
}
