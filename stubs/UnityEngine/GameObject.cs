// Stand-in for UnityEngine's GameObject (engine stand-in written for this project, not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		Transform transformComponent;
		bool activeSelfFlag = true;

		public GameObject(string name, params Type[] components) : this(name, Array.Exists(components ?? new Type[0], t => t == typeof(RectTransform))) {
			if (components == null) return;
			foreach (Type t in components) {
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}

		// Used by the constructor above and by Instantiate: a bare object with its Transform, in the scene.
		internal GameObject(string name, bool rectTransform) {
			this.name = name;
			transformComponent = rectTransform ? new RectTransform() : new Transform();
			transformComponent.attachedTo = this;
			this.components.Add(transformComponent);
			EngineHost.Objects.Add(this);
		}

		public Transform transform { get { return transformComponent; } }

		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transformComponent; (object)t != null; t = t.parentTransform) {
					if ((object)t.attachedTo == null || !t.attachedTo.activeSelfFlag) return false;
				}
				return true;
			}
		}

		// OnEnable/OnDisable (and first Awake) reach the part of the hierarchy whose active state changes.
		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (IsDestroyed) return;
			bool now = activeInHierarchy;
			if (was != now) EngineHost.HierarchyActiveChanged(this, now);
		}

		// Instantiate sets the copy's state before any message runs.
		internal void SetActiveSilently(bool value) { activeSelfFlag = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) {
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform)) ReplaceTransform();
				return componentType.IsInstanceOfType(transformComponent) ? transformComponent : null;
			}
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				RequireComponent r = (RequireComponent)attribute;
				foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 }) {
					if (required != null && GetComponent(required) == null) AddComponent(required);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.attachedTo = this;
			EngineHost.FillSerializedNulls(c, 0);
			components.Add(c);
			if (activeInHierarchy && !IsDestroyed) EngineHost.AwakeAndEnable(c);
			return c;
		}

		// AddComponent<RectTransform>() swaps the plain Transform for a RectTransform in place.
		void ReplaceTransform() {
			Transform old = transformComponent;
			RectTransform rt = new RectTransform();
			rt.attachedTo = this;
			rt.CopyStateFrom(old);
			transformComponent = rt;
			components[components.IndexOf(old)] = rt;
			old.IsDestroyed = true;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T && !c.IsDestroyed) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.IsDestroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T && !c.IsDestroyed) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		// This object first, then its children depth first; objects inactive in the hierarchy are skipped
		// unless includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			foreach (GameObject go in EngineHost.Subtree(this, !includeInactive)) {
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c is T && !c.IsDestroyed) found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		// Calls the method of that name on every component of this object (disabled ones too), as Unity does.
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToArray()) {
				if (!c.IsDestroyed) EngineHost.Send(c, methodName, value, true);
			}
		}

		// An active object by name, or by path ("Parent/Child").
		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in EngineHost.Objects) {
				if (go.IsDestroyed || go.name != first) continue;
				if (slash < 0) {
					if (go.activeInHierarchy) return go;
					continue;
				}
				if ((object)go.transform.parent != null) continue;
				Transform t = go.transform.Find(path.Substring(slash + 1));
				if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
