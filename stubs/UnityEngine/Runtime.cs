// Stand-in for UnityEngine's runtime services: Time, Application, Debug, PlayerPrefs, JsonUtility, Input,
// KeyCode, GUI, Gizmos, SystemInfo, Screen (engine stand-in written for this project, not Unity's code).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine {
	public static class Time {
		// Inside FixedUpdate, time is the fixed step's time and deltaTime the fixed step, as in Unity.
		public static float time { get { return (float)(EngineHost.inFixedStep ? EngineHost.fixedNow : EngineHost.now); } }
		public static float deltaTime { get { return EngineHost.inFixedStep ? fixedDeltaTime : EngineHost.frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get { return EngineHost.frameCount; } }
	}

	public static class Application {
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		// OnApplicationQuit to every component, then EngineHost.QuitRequested.
		public static void Quit() {
			if (EngineHost.QuitRequested) return;
			EngineHost.SendToAll("OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogException(Exception exception) { EngineHost.LogException(exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	// Kept in memory; EngineHost.Reset empties it.
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

		static T Get<T>(string key, T defaultValue) {
			object value;
			return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void DeleteAll() { values.Clear(); }
	}

	// Public fields only (no properties), as Unity's JsonUtility.
	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
		};

		static void FieldsOnly(JsonTypeInfo info) {
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--) {
				FieldInfo field = info.Properties[i].AttributeProvider as FieldInfo;
				if (field == null || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) info.Properties.RemoveAt(i);
			}
		}

		public static string ToJson(object obj) {
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json) {
			if (string.IsNullOrEmpty(json)) return default(T);
			return JsonSerializer.Deserialize<T>(json, options);
		}
	}

	public enum KeyCode {
		None = 0,
		Escape = 27
	}

	// Keys are pressed by the host (EngineHost.PressKeyUp).
	public static class Input {
		public static bool GetKeyUp(KeyCode key) { return EngineHost.keysUp.Contains(key); }
	}

	// Buttons are clicked by the host (EngineHost.ClickButton); nothing is drawn.
	public static class GUI {
		public static bool Button(Rect position, string text) { return EngineHost.ConsumeClick(text); }
	}

	// Gizmos draw nothing here.
	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.MachineName; } }
	}

	// Holds the resolution last set; nothing is drawn.
	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}
}
