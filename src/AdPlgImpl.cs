/*
 * Hosts an ad plugin inside a Unity web view and answers its callbacks. StartNewInstance decides
 * whether the feature runs, then InitBackend either reuses the existing AdPlugin singleton or
 * builds a new one. When it builds one, it wires this component's methods into a linking object.
 * Once enabled, Update hides the web view outside gameplay or while time is paused, and shows it
 * again otherwise. The callbacks store data in PlayerPrefs, move the web view, or start HTTP
 * requests.
 */
using System;
using UnityEngine;
using Ads;

public class AdPlgImpl : MonoBehaviour
{
	public string iOSPlatformID;
	public string AndroidPlatformID;
	public string EditorPlatformID;
	public string DefaultConnServer;
	public Ads.AdPlugin adplugin;
	public static bool DEBUG = false;
	public bool ActiveAndroid = false;
	public bool ActiveiOS = false;
	/// <summary>
	/// Set only by StartNewInstance, so Update does nothing until that method has run and passed
	/// its checks.
	/// </summary>
	bool isEnabled;
	public delegate void FunctionPointer ();

	/// <summary>
	/// Holds the visibility last applied, so SetVisibility is called only on a change and not every
	/// frame.
	/// </summary>
	internal bool cVisiblity = true;

	void Update(){
		if (!this.isEnabled) { return; }
		if (AdPlugin.singleton == null) { return; }

		if (AdPlugin.singleton.isReady) {
			if (!Menu.instance.isInGame || Time.timeScale == 0) {
				if (this.cVisiblity) {
					// The flag flips even when no web view exists, so that change is not retried
					// until the state flips back.
					this.cVisiblity = false;

					if (iWebView.Singleton != null && iWebView.Singleton.webViewObject != null) {
						if (AdPlgImpl.DEBUG) { Debug.Log ("Set visibility: " + this.cVisiblity); }
						iWebView.Singleton.webViewObject.SetVisibility (this.cVisiblity);
					}
				}
			}else{
				if (!this.cVisiblity) {
					this.cVisiblity = true;

					if (iWebView.Singleton != null && iWebView.Singleton.webViewObject != null) {
						if (AdPlgImpl.DEBUG) { Debug.Log ("Set visibility: " + this.cVisiblity); }
						iWebView.Singleton.webViewObject.SetVisibility (this.cVisiblity);
					}
				}
			}
		}
	}

	public void Start(){
	}


	public void StartNewInstance()
	{
        if (UtilScript.isShittyDevice() || !GameParameters.WebViewEnabled())
        {
            Debug.Log("wv disabled");
            this.isEnabled = false;
            return;
        }				

		if (!ActiveAndroid) {
			this.isEnabled = false;
			return;
		}

		this.isEnabled = true;
		
        Debug.Log("wv enabled");

		InitBackend ();
		
	}

	public void InitBackend(){
		// An existing singleton is refreshed rather than replaced, so repeated calls share one
		// plugin.
		if (AdPlugin.singleton != null) {
			adplugin = AdPlugin.singleton;
			adplugin.OnView ();
			adplugin.UpdateConfigurations ();
			return;
		}

		AdPlugin.linking linking = new Ads.AdPlugin.linking ();

		linking.LoadURI = new AdPlugin.linking.GenericCallbackObject(LoadURL);
		linking.HTTPReq = new AdPlugin.linking.HttpReqCallback(HTTPReq);
		linking.GetData = new AdPlugin.linking.GenericCallbackObject(GetData);
		linking.SetData = new AdPlugin.linking.GenericCallbackObject(SetData);
		linking.SetHeader = new AdPlugin.linking.GenericCallbackObject(SetHeader);
		linking.RemoveHeader = new AdPlugin.linking.GenericCallbackObject(RemoveHeader);
		linking.SetMargins = new AdPlugin.linking.GenericCallbackObject(SetMargins);

		string platform = null;

		// Only the Android ID is passed here; the iOS and Editor IDs are not read.
		platform = AndroidPlatformID;

		adplugin = new Ads.AdPlugin (linking, platform, DefaultConnServer);
	}

	public object SetData(object data){
		// Expects "key:value". The value is everything after the first colon, so "lvl:3:x" saves
		// "3:x" under "lvl"; input with no colon throws.
		string[] keyAndValue = ((string)data).Split (new char[] {':'}, 2);
		PlayerPrefs.SetString(keyAndValue[0], keyAndValue[1]);
		return null;
	}

	public object GetData (object data)
	{
		// A missing key yields PlayerPrefs' default rather than null.
		return PlayerPrefs.GetString ((string)data);
	}

	public object SetHeader (object data)
	{
		return null;
	}

	public object RemoveHeader (object data)
	{
		return null;
	}

	public object SetMargins(object data){
		// Throws unless data is a boxed Vector4.
		iWebView.Singleton.margins = (Vector4) data;
		return null;
	}

	public object LoadURL(object data){
		iWebView.Singleton.Url = (string)data;
		return null;
	}

	public object HTTPReq (HTTPRequest.FunctionPointer pointer, object data)
	{
		// Every request adds another HTTPRequest component to this GameObject.
		HTTPRequest request = gameObject.AddComponent<HTTPRequest> ();
		request.Init (pointer, (string)data);
		return null;
	}
}
