// Stand-in for UnityEngine.Analytics' Analytics.CustomEvent (stand-in written for this project, not
// Unity's code). Events are recorded and logged instead of being sent.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics {
	/// <summary>
	/// CustomEvent here always returns Ok. Unity's AnalyticsResult also has failure values such as
	/// NotInitialized and TooManyItems.
	/// </summary>
	public enum AnalyticsResult {
		Ok
	}

	public static class Analytics {
		internal static readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Dictionary<string, object> copy = new Dictionary<string, object>(eventData);
			SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
			Debug.Log("Analytics: " + customEventName + " " + Format(copy));
			return AnalyticsResult.Ok;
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
