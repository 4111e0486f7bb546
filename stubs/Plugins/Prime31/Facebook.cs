// Stand-in for Prime31's Facebook plugin (Facebook, FacebookAndroid, FacebookCombo, FacebookManager, P31Error):
// a local player logs in; graph requests and dialogs are recorded in FacebookAndroid.requests and reported done.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message)
		{
			this.message = message;
		}
	}

	public static class FacebookManager
	{
		public static Action preLoginSucceededEvent;
		public static Action sessionOpenedEvent;
		public static Action<P31Error> loginFailedEvent;
		public static Action<string> dialogCompletedWithUrlEvent;
		public static Action<P31Error> dialogFailedEvent;
		public static Action<object> graphRequestCompletedEvent;
		public static Action<P31Error> graphRequestFailedEvent;
		public static Action reauthorizationSucceededEvent;
		public static Action<P31Error> reauthorizationFailedEvent;
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		/// <summary>
		/// Builds the token from the app id without any request, unlike Facebook, which fetches it
		/// from its server; the secret is unused.
		/// </summary>
		public void getAppAccessToken(string appId, string appSecret, Action<string> completionHandler)
		{
			Host.Later(() => completionHandler(appId + "|app-token"));
		}

		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			object result = FacebookAndroid.Graph(graphPath, "GET");
			Host.Later(() => completionHandler(null, result));
		}
	}

	public static class FacebookAndroid
	{
		public const string localUserId = "100000000000001";
		public const string localUserName = "Local Player";
		public static readonly List<string> requests = new List<string>();
		// Test hook: graph edges (e.g. "me/friends", "me/apprequests") list the entries a test puts there.
		public static readonly Dictionary<string, List<object>> graph = new Dictionary<string, List<object>>();
		internal static string accessToken;
		static int ids;

		/// <summary>
		/// Nothing reaches Facebook: "me" gives a fixed user, GET copies the edge's test list,
		/// DELETE drops entries with that id, and other methods give true.
		/// </summary>
		internal static object Graph(string path, string method)
		{
			requests.Add(method + " " + path);
			if (path == "me") return new Dictionary<string, object> { { "id", localUserId }, { "name", localUserName } };
			if (method == "DELETE")
			{
				foreach (List<object> edge in graph.Values) edge.RemoveAll(e => e is Dictionary<string, object> d && d.ContainsKey("id") && d["id"] + "" == path);
			}
			if (method != "GET") return true;
			List<object> data;
			return new Dictionary<string, object> { { "data", graph.TryGetValue(path, out data) ? new List<object>(data) : new List<object>() } };
		}

		public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
		{
			object result = Graph(graphPath, httpMethod);
			Host.Later(() => FacebookManager.graphRequestCompletedEvent?.Invoke(result));
		}

		public static void showDialog(string dialogType, Dictionary<string, string> options)
		{
			List<string> args = new List<string>();
			foreach (KeyValuePair<string, string> o in options) args.Add(o.Key + "=" + o.Value);
			requests.Add("dialog " + dialogType + " " + string.Join("&", args.ToArray()));
			ids++;
			string url = dialogType + "/" + ids;
			Host.Later(() => FacebookManager.dialogCompletedWithUrlEvent?.Invoke(url));
		}

		public static void logout()
		{
			accessToken = null;
		}
	}

	public static class FacebookCombo
	{
		public static void init()
		{
			if (FacebookAndroid.accessToken != null) Host.Later(() => FacebookManager.preLoginSucceededEvent?.Invoke());
		}

		public static bool isSessionValid()
		{
			return FacebookAndroid.accessToken != null;
		}

		public static string getAccessToken()
		{
			return FacebookAndroid.accessToken;
		}

		/// <summary>
		/// Always logs in and ignores the permissions, unlike Facebook, where the user is asked and
		/// may refuse.
		/// </summary>
		public static void loginWithReadPermissions(string[] permissions)
		{
			Host.Later(() =>
			{
				FacebookAndroid.accessToken = "token-" + FacebookAndroid.localUserId;
				FacebookManager.sessionOpenedEvent?.Invoke();
			});
		}

		public static void showDialog(string dialogType, Dictionary<string, string> options)
		{
			FacebookAndroid.showDialog(dialogType, options);
		}
	}
}
