// Stand-in for UnityEngine.Analytics.Analytics: events go to the log, e.g. "Analytics DeviceInfo {Platform=Android,
// ApiLevel=29}" (parameters in the order given), and are always accepted.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok = 0 }

	public static class Analytics {
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			var parts = new List<string>();
			if (eventData != null)
				foreach (var p in eventData) parts.Add(p.Key + "=" + (p.Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : p.Value?.ToString()));
			Debug.Log("Analytics " + customEventName + " {" + string.Join(", ", parts) + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId) {
			Debug.Log("Analytics SetUserId " + userId);
			return AnalyticsResult.Ok;
		}
	}
}
