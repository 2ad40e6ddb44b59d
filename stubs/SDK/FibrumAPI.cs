// Stand-in for the Fibrum SDK's FibrumAPI entry: purchase state and its analytics call (stand-in written
// for this project, not Fibrum's code). The app answers unpaid; only the tests assembly may change that.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FibrumAPI.Scripts {
	public class FibrumAPI {
		static FibrumAPI instance;

		internal readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static FibrumAPI Instance {
			get { return instance ?? (instance = new FibrumAPI()); }
		}

		public bool IsPurchased { get; internal set; }

		public void SendEvent(string eventName, IDictionary<string, object> eventData) {
			Dictionary<string, object> copy = new Dictionary<string, object>(eventData);
			SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, copy));
			Debug.Log("Fibrum analytics: " + eventName + " " + UnityEngine.Analytics.Analytics.Format(copy));
		}

		internal static void ResetStandIn() {
			instance = null;
		}
	}
}
