// Stand-in for the Unity Analytics (Cloud) plugin, UnityEngine.Cloud.Analytics.UnityAnalytics: each call is
// recorded in Sdk.Recorder and nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

	public static partial class UnityAnalytics
	{
		static bool started;
		public static AnalyticsResult StartSDK(string projectId) { started = true; Sdk.Recorder.Add("UnityAnalytics", "StartSDK", projectId); return AnalyticsResult.Ok; }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Sdk.Recorder.Add("UnityAnalytics", "CustomEvent", customEventName, eventData);
			return started ? AnalyticsResult.Ok : AnalyticsResult.NotInitialized;
		}
	}
}
