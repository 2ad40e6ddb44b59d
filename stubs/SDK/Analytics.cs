// Stand-in for UnityEngine.Analytics' Analytics.CustomEvent (stand-in written for this project, not
// Unity's code). Events are recorded and logged instead of being sent.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult {
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform
	}

	public static class Analytics {
		internal static readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

		// As Unity's, an event needs a name and carries at most 10 parameters.
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Dictionary<string, object> copy = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
			AnalyticsResult result = AnalyticsResult.Ok;
			if (string.IsNullOrEmpty(customEventName)) result = AnalyticsResult.InvalidData;
			else if (copy.Count > 10) result = AnalyticsResult.TooManyItems;
			if (result != AnalyticsResult.Ok) {
				Debug.LogWarning("Analytics: " + customEventName + " not sent: " + result);
				return result;
			}
			SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
			Debug.Log("Analytics: " + customEventName + " " + Format(copy));
			return result;
		}

		internal static string Format(IDictionary<string, object> data) {
			StringBuilder text = new StringBuilder("{");
			foreach (var p in data) {
				if (text.Length > 1) text.Append(", ");
				text.Append(p.Key).Append('=').Append(p.Value == null ? "null" : System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			}
			return text.Append('}').ToString();
		}

		internal static void ResetStandIn() {
			SentEvents.Clear();
		}
	}
}
