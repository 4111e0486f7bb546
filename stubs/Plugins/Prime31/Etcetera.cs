// Stand-in for Prime31's Etcetera helpers used by the social code (HomeMadeEtcetera's activity view, ResultLogger).
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public static class HomeMadeEtcetera
	{
		// The device's activity spinner: none is drawn here, so there is nothing to hide.
		public static void hideActivityView()
		{
		}
	}

	public static class ResultLogger
	{
		public static void logObject(object result)
		{
			Debug.Log(JsonConvert.SerializeObject(result));
		}
	}
}
