// Stands in for Unity Analytics: each event is written to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class UnityAnalytics
	{
		public static AnalyticsResult StartSDK(string appId)
		{
			Debug.Log("Analytics: StartSDK " + appId);
			return AnalyticsResult.Ok;
		}

		/// <summary>
		/// This stub only logs the event and returns Ok. Unity's service sends the event to its
		/// servers.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
			Debug.Log("Analytics: " + customEventName + " {" + data + "}");
			return AnalyticsResult.Ok;
		}
	}
}
