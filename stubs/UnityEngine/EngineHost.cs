// Stand-in for the Unity player loop and scene (engine stand-in written for this project, not Unity's code):
// the host (tests, example) runs frames and resets the scene through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
	public static class EngineHost {
		// Every live GameObject, parented or not, in creation order: the scene.
		internal static readonly List<GameObject> Objects = new List<GameObject>();

		internal static double now;
		internal static double fixedNow;
		internal static float frameDelta;
		internal static bool inFixedStep;
		internal static bool inGUI;
		internal static int frameCount;

		static HashSet<KeyCode> pendingKeysUp = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static List<string> pendingClicks = new List<string>();
		static List<string> clicks = new List<string>();

		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Exception> exceptions = new List<Exception>();
		const double Epsilon = 1e-6;

		public static bool QuitRequested { get; internal set; }

		// Exceptions thrown by messages, invokes and coroutines: Unity logs them and goes on; so does this.
		public static IReadOnlyList<Exception> Exceptions { get { return exceptions; } }

		// Input.GetKeyUp(key) answers true during the next RunFrame only.
		public static void PressKeyUp(KeyCode key) { pendingKeysUp.Add(key); }

		// GUI.Button with that text answers true once, in the next RunFrame's OnGUI.
		public static void ClickButton(string text) { pendingClicks.Add(text); }

		// One frame: Start, FixedUpdate steps of Time.fixedDeltaTime, Update, invokes, coroutines, LateUpdate, OnGUI.
		public static void RunFrame(float deltaTime) {
			frameCount++;
			keysUp = pendingKeysUp;
			pendingKeysUp = new HashSet<KeyCode>();
			clicks = pendingClicks;
			pendingClicks = new List<string>();
			frameDelta = deltaTime;
			now += deltaTime;

			RunStarts();
			// No cap applies here: RunFrame(1f) at a step of 0.02 runs fifty FixedUpdate steps.
			// Unity clamps the time a frame may advance by Time.maximumDeltaTime, which limits its
			// fixed steps.
			while (fixedNow + Time.fixedDeltaTime <= now + Epsilon) {
				fixedNow += Time.fixedDeltaTime;
				inFixedStep = true;
				try {
					Broadcast("FixedUpdate");
				} finally {
					inFixedStep = false;
				}
			}
			Broadcast("Update");
			RunInvokes();
			RunRoutines();
			Broadcast("LateUpdate");
			inGUI = true;
			try {
				// OnGUI runs once a frame here. Unity calls it several times a frame, once for
				// each GUI event such as Layout and Repaint.
				Broadcast("OnGUI");
			} finally {
				inGUI = false;
			}
			keysUp = new HashSet<KeyCode>();
			clicks = new List<string>();
		}

		// Destroys every object without messages and empties all static state of the stand-in.
		public static void Reset() {
			foreach (GameObject go in Objects) {
				go.IsDestroyed = true;
				foreach (Component c in go.components) c.IsDestroyed = true;
			}
			Objects.Clear();
			invokes.Clear();
			routines.Clear();
			exceptions.Clear();
			now = fixedNow = 0;
			frameDelta = 0f;
			frameCount = 0;
			inFixedStep = inGUI = false;
			Time.fixedDeltaTime = 0.02f;
			pendingKeysUp.Clear();
			keysUp.Clear();
			pendingClicks.Clear();
			clicks.Clear();
			QuitRequested = false;
			PlayerPrefs.DeleteAll();
			Screen.SetResolution(0, 0, false);
			Random.ResetStandIn();
			UnityEngine.Networking.NetworkTransport.Shutdown();
			Physics.ResetStandIn();
			LayerMask.ResetStandIn();
			UnityEngine.Analytics.Analytics.ResetStandIn();
			Assets.FibrumAPI.Scripts.FibrumAPI.ResetStandIn();
			global::OVRTouchpad.ResetStandIn();
		}

		internal static bool ConsumeClick(string text) {
			if (!inGUI) return false;
			return clicks.Remove(text);
		}

		internal static void LogException(Exception e) {
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methodCache = new Dictionary<(Type, string, Type, bool), MethodInfo>();

		// The method of that name on the most derived type first, then its bases; any access level.
		// Engine messages take no parameter; with withArg, a one-parameter method taking arg is preferred and
		// a parameterless one also answers, as SendMessage does.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg, object arg) {
			var key = (type, name, arg == null ? null : arg.GetType(), withArg);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(flags)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) none = m;
					else if (withArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
				}
				found = arg != null ? (one ?? none) : (none ?? one);
			}
			methodCache[key] = found;
			return found;
		}

		// Calls the message on the component if it has it.
		internal static bool Send(Component target, string name, object arg, bool withArg) {
			MethodInfo m = FindMethod(target.GetType(), name, withArg, arg);
			if (m == null) return false;
			try {
				// An iterator method such as IEnumerator Start() only builds its enumerator here,
				// which is then dropped, so none of its body runs. Unity starts such a Start as a
				// coroutine.
				m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			} catch (Exception e) {
				LogException(e);
			}
			return true;
		}

		static bool IsEnabled(Component c) {
			Behaviour b = c as Behaviour;
			return b == null || b.enabled;
		}

		static bool Runs(Component c) {
			return !c.IsDestroyed && c.attachedTo != null && !c.attachedTo.IsDestroyed && c.attachedTo.activeInHierarchy && IsEnabled(c);
		}

		static void Broadcast(string name) {
			List<Component> targets = new List<Component>();
			foreach (GameObject go in Objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c.started && IsEnabled(c) && FindMethod(c.GetType(), name, false, null) != null) targets.Add(c);
				}
			}
			foreach (Component c in targets) {
				if (Runs(c)) Send(c, name, null, false);
			}
		}

		// Start once for every enabled component on an active object, before its first Update.
		static void RunStarts() {
			for (int pass = 0; pass < 16; pass++) {
				List<Component> pending = new List<Component>();
				foreach (GameObject go in Objects) {
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.components) {
						if (c.awoken && !c.started && IsEnabled(c)) pending.Add(c);
					}
				}
				if (pending.Count == 0) return;
				foreach (Component c in pending) {
					if (c.started || !Runs(c)) continue;
					c.started = true;
					Send(c, "Start", null, false);
				}
			}
		}

		internal static void SendToAll(string name) {
			foreach (GameObject go in Objects.ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					if (!c.IsDestroyed) Send(c, name, null, false);
				}
			}
		}

		// ---- hierarchy, activation, destruction ----

		// The object and its descendants, depth first; with activeOnly, inactive children are not entered.
		internal static List<GameObject> Subtree(GameObject root, bool activeOnly) {
			List<GameObject> result = new List<GameObject>();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(root.transform);
			while (stack.Count > 0) {
				Transform t = stack.Pop();
				if (t.IsDestroyed) continue;
				result.Add(t.gameObject);
				for (int i = t.children.Count - 1; i >= 0; i--) {
					Transform child = t.children[i];
					if (!activeOnly || child.gameObject.activeSelf) stack.Push(child);
				}
			}
			return result;
		}

		internal static void AwakeAndEnable(Component c) {
			if (!c.awoken) {
				c.awoken = true;
				Send(c, "Awake", null, false);
			}
			if (Runs(c)) Send(c, "OnEnable", null, false);
		}

		internal static void HierarchyActiveChanged(GameObject root, bool active) {
			foreach (GameObject go in Subtree(root, true)) {
				foreach (Component c in go.components.ToArray()) {
					if (c.IsDestroyed) continue;
					if (active) {
						if (go.activeInHierarchy) AwakeAndEnable(c);
					} else {
						if (c.awoken && IsEnabled(c)) Send(c, "OnDisable", null, false);
						StopRoutines(c, null);
					}
				}
			}
		}

		/// <summary>
		/// Everything happens at once here, messages included. Unity's Object.Destroy waits until
		/// after the current Update loop before the object is gone; only DestroyImmediate acts at
		/// once.
		/// </summary>
		internal static void DestroyObject(Object obj) {
			if (ReferenceEquals(obj, null) || obj.IsDestroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				DestroyGameObject(go);
			} else if (comp is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (comp != null) {
				if (comp.awoken && IsEnabled(comp) && comp.attachedTo.activeInHierarchy) Send(comp, "OnDisable", null, false);
				Forget(comp);
				if (comp.awoken) Send(comp, "OnDestroy", null, false);
				comp.IsDestroyed = true;
				comp.attachedTo.components.Remove(comp);
			} else {
				obj.IsDestroyed = true;
			}
		}

		// OnDisable for what was running, then OnDestroy for what had woken, children included.
		static void DestroyGameObject(GameObject root) {
			List<GameObject> all = Subtree(root, false);
			foreach (GameObject go in all) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					if (!c.IsDestroyed && c.awoken && IsEnabled(c)) Send(c, "OnDisable", null, false);
				}
			}
			foreach (GameObject go in all) {
				foreach (Component c in go.components.ToArray()) {
					Forget(c);
					if (!c.IsDestroyed && c.awoken) Send(c, "OnDestroy", null, false);
				}
			}
			foreach (GameObject go in all) {
				go.IsDestroyed = true;
				foreach (Component c in go.components) c.IsDestroyed = true;
				Objects.Remove(go);
			}
			Transform parent = root.transform.parentTransform;
			if (!ReferenceEquals(parent, null)) parent.children.Remove(root.transform);
		}

		static void Forget(Component c) {
			StopRoutines(c, null);
			invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
		}

		// ---- Unity's serializer: which fields it keeps, null ones filled on AddComponent ----

		internal static bool IsSerialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			// A list of lists or of arrays, and an array of lists, pass this check, although Unity
			// does not serialize nested collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return IsSerializableUserType(t);
		}

		static bool IsSerializableUserType(Type t) {
			if (t.IsAbstract || t.IsGenericType || t.IsInterface || t.Assembly == typeof(object).Assembly) return false;
			if (typeof(Delegate).IsAssignableFrom(t) || !t.IsDefined(typeof(SerializableAttribute), false)) return false;
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static IEnumerable<FieldInfo> OwnFields(Type type) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(flags)) yield return f;
			}
		}

		static object NewSerializedValue(Type t, int depth) {
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsAbstract) return null;
			if (typeof(UnityEventBase).IsAssignableFrom(t) || IsSerializableUserType(t)) {
				if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
				object value = Activator.CreateInstance(t, true);
				if (!(value is UnityEventBase)) FillSerializedNulls(value, depth + 1);
				return value;
			}
			return null;
		}

		internal static void FillSerializedNulls(object target, int depth) {
			if (depth > 7) return;
			foreach (FieldInfo f in OwnFields(target.GetType())) {
				if (!IsSerialized(f)) continue;
				object value = f.GetValue(target);
				if (value == null) {
					value = NewSerializedValue(f.FieldType, depth);
					if (value != null) f.SetValue(target, value);
				} else if (!(value is Object) && !(value is UnityEventBase) && IsSerializableUserType(f.FieldType)) {
					FillSerializedNulls(value, depth + 1);
					if (f.FieldType.IsValueType) f.SetValue(target, value);
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original) {
			if (ReferenceEquals(original, null) || original.IsDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			foreach (GameObject src in Subtree(source, false)) {
				GameObject dst = new GameObject(src.name, src.transform is RectTransform);
				dst.SetActiveSilently(src.activeSelf);
				dst.layer = src.layer;
				map[src] = dst;
				map[src.transform] = dst.transform;
				Transform from = src.transform, to = dst.transform;
				if (src == source) {
					dst.name = src.name + "(Clone)";
					to.localPosition = from.position;
					to.localRotation = from.rotation;
					to.localScale = from.localScale;
				} else {
					Transform parent = (Transform)map[from.parentTransform];
					to.parentTransform = parent;
					parent.children.Add(to);
					to.localPosition = from.localPosition;
					to.localRotation = from.localRotation;
					to.localScale = from.localScale;
				}
				if (from is RectTransform) ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
				foreach (Component c in src.components) {
					if (c is Transform || c.IsDestroyed) continue;
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.attachedTo = dst;
					Behaviour b = c as Behaviour;
					if (b != null) ((Behaviour)copy).SetEnabledSilently(b.enabled);
					dst.components.Add(copy);
					map[c] = copy;
					sources.Add(c);
				}
			}
			foreach (Component c in sources) CopyFields(c, map[c], map, 0);
			GameObject root = (GameObject)map[source];
			if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
			return map[original];
		}

		// Scripts keep what Unity serializes; the stand-in's own components are copied whole.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth) {
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in OwnFields(from.GetType())) {
				if (f.IsStatic || f.IsLiteral) continue;
				if (!engineType && !IsSerialized(f)) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			}
		}

		// References into the copied hierarchy point at the copies; arrays, lists and serializable classes are
		// copied; events start with no runtime listener, as Unity's.
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > 7) return value;
			if (value is UnityEventBase) {
				return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : value;
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1) {
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (IsSerializableUserType(t)) {
				object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		// ---- Invoke ----

		class InvokeCall {
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) {
			invokes.Add(new InvokeCall { owner = owner, method = method, due = now + delay, rate = rate });
		}

		// A repeating call fires at most once a frame and keeps its own schedule.
		static void RunInvokes() {
			foreach (InvokeCall call in invokes.ToArray()) {
				if (!invokes.Contains(call) || now + Epsilon < call.due) continue;
				if (call.owner.IsDestroyed) {
					invokes.Remove(call);
					continue;
				}
				if (call.rate > 0f) call.due += call.rate;
				else invokes.Remove(call);
				if (FindMethod(call.owner.GetType(), call.method, false, null) == null) {
					Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
					continue;
				}
				Send(call.owner, call.method, null, false);
			}
		}

		// ---- coroutines ----

		class Routine {
			internal MonoBehaviour owner;
			internal string name;
			internal IEnumerator body;
			internal double waitUntil;
			internal int steppedFrame;
			internal bool finished;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name) {
			if (body == null) return null;
			if (!owner.gameObject.activeInHierarchy || owner.IsDestroyed) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = owner, name = name, body = body };
			routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		// Runs the coroutine to its next yield: null waits a frame, WaitForSeconds its time.
		static void Step(Routine r) {
			r.steppedFrame = frameCount;
			bool more;
			try {
				more = r.body.MoveNext();
			} catch (Exception e) {
				LogException(e);
				more = false;
			}
			if (!more) {
				Finish(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// Any other yielded value waits one frame here, a nested Coroutine or
			// WaitForEndOfFrame included. Unity would wait for the nested coroutine to finish, or
			// for the end of the frame.
			r.waitUntil = wait != null ? now + wait.seconds : now;
		}

		static void Finish(Routine r) {
			r.finished = true;
			routines.Remove(r);
		}

		static bool Ready(Routine r) {
			return r.steppedFrame < frameCount && now + Epsilon >= r.waitUntil;
		}

		static void RunRoutines() {
			foreach (Routine r in routines.ToArray()) {
				if (r.finished) continue;
				if (r.owner.IsDestroyed || !r.owner.gameObject.activeInHierarchy) {
					Finish(r);
					continue;
				}
				if (Ready(r)) Step(r);
			}
		}

		// name == null stops all of the owner's coroutines.
		internal static void StopRoutines(Component owner, string name) {
			foreach (Routine r in routines.ToArray()) {
				if (ReferenceEquals(r.owner, owner) && (name == null || r.name == name)) Finish(r);
			}
		}
	}
}
