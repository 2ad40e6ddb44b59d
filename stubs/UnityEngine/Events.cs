// Stand-in for UnityEngine.Events (UnityEvent with 0 to 2 arguments and the UnityAction delegates), written
// for this project, not Unity's code. Only runtime listeners exist here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase {
		readonly List<Delegate> listeners = new List<Delegate>();

		protected void Add(Delegate call) {
			if (call != null) listeners.Add(call);
		}

		// Removes every registration of that target and method, as Unity does.
		protected void Remove(Delegate call) {
			if (call != null) listeners.RemoveAll(d => d.Equals(call));
		}

		public void RemoveAllListeners() {
			listeners.Clear();
		}

		// A snapshot: listeners added or removed during an Invoke take effect from the next Invoke.
		protected Delegate[] Calls() {
			return listeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke() {
			foreach (Delegate d in Calls()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0) {
			foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase {
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

		public void Invoke(T0 arg0, T1 arg1) {
			foreach (Delegate d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}
}
