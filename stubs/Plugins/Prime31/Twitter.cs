// Stand-in for Prime31's Twitter plugin for Android (TwitterAndroid, TwitterManager): a local player logs in;
// status updates are recorded in TwitterAndroid.posts and reported done.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class TwitterManager
	{
		public static Action<string> loginSucceededEvent;
		public static Action<string> loginFailedEvent;
		public static Action<object> requestDidFinishEvent;
	}

	public static class TwitterAndroid
	{
		public static readonly List<string> posts = new List<string>();
		static bool loggedIn;

		public static bool isLoggedIn()
		{
			return loggedIn;
		}

		public static void showLoginDialog(bool useExternalBrowserForAuthentication)
		{
			Host.Later(() =>
			{
				loggedIn = true;
				TwitterManager.loginSucceededEvent?.Invoke("LocalPlayer");
			});
		}

		public static void postStatusUpdate(string status)
		{
			posts.Add(status);
			Host.Later(() => TwitterManager.requestDidFinishEvent?.Invoke(new Dictionary<string, object> { { "text", status } }));
		}
	}
}
