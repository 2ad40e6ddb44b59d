// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and the coroutine types (engine stand-in
// written for this project, not Unity's code). Messages, timers and coroutines are run by EngineHost.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject attachedTo;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get { return attachedTo; } }
		public Transform transform { get { return attachedTo.transform; } }

		internal override string GetName() { return attachedTo != null ? attachedTo.name : base.GetName(); }

		internal override void SetName(string value) {
			if (attachedTo != null) attachedTo.name = value;
			else base.SetName(value);
		}

		public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }
		public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return attachedTo.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { attachedTo.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		bool enabledFlag = true;

		// A disabled behaviour gets no Start/Update/LateUpdate/FixedUpdate/OnGUI; the change sends OnEnable/OnDisable.
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (awoken && !IsDestroyed && attachedTo != null && attachedTo.activeInHierarchy) {
					EngineHost.Send(this, value ? "OnEnable" : "OnDisable", null, false);
				}
			}
		}

		internal void SetEnabledSilently(bool value) { enabledFlag = value; }
	}

	public class MonoBehaviour : Behaviour {
		// Timed by Time.time; runs even while the object is inactive or the script disabled, as Unity's.
		public void Invoke(string methodName, float time) {
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			return EngineHost.StartRoutine(this, routine, null);
		}

		// Finds the IEnumerator method by name (private ones and base classes' included).
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo method = EngineHost.FindMethod(GetType(), methodName, false, null);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, null);
			return EngineHost.StartRoutine(this, routine, methodName);
		}

		// Stops the coroutines this behaviour started by that name with StartCoroutine(string).
		public void StopCoroutine(string methodName) { EngineHost.StopRoutines(this, methodName); }
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal Coroutine() {
		}
	}
}
