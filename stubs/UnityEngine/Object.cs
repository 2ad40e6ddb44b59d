// Stand-in for UnityEngine's Object and ScriptableObject (engine stand-in written for this project, not
// Unity's code). A destroyed object compares equal to null and is false as a bool, as in Unity.
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName = "";

		// Set by Destroy/DestroyImmediate and by EngineHost.Reset; other stand-ins may read it.
		internal bool IsDestroyed;

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDestroyed; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Unity destroys at the end of the frame; here the object is gone (and == null) at once.
		public static void Destroy(Object obj) { EngineHost.DestroyObject(obj); }

		public static void DestroyImmediate(Object obj) { EngineHost.DestroyObject(obj); }

		public static Object Instantiate(Object original) { return EngineHost.Clone(original); }


		// Components (or GameObjects) on objects active in the hierarchy only, in creation order.
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in EngineHost.Objects) {
				if (go.IsDestroyed || !go.activeInHierarchy) continue;
				if (go is T) {
					found.Add(go as T);
					continue;
				}
				foreach (Component c in go.components) {
					if (c is T && !c.IsDestroyed) found.Add(c as T);
				}
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public class ScriptableObject : Object {
	}
}
