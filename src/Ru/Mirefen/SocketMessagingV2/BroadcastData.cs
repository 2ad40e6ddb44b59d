/*
 * Describes this device for LAN discovery and converts to and from JSON through the serializable
 * JSONStorage mirror, since JsonUtility serializes public fields but not these private-setter
 * properties.
 */
using System;
using UnityEngine;

namespace Ru.Mirefen.SocketMessagingV2 {
	public class BroadcastData {
		public BroadcastData(bool isRandom = false) {
			// A double holding the milliseconds of local clock time since DateTime.MinValue.
			ServerStartTime = (DateTime.Now - DateTime.MinValue).TotalMilliseconds;
			DeviceName = SystemInfo.deviceModel;
			IsRandomGame = isRandom;
		}


		public double ServerStartTime { get; private set; }
		public string DeviceName { get; private set; }
		public bool IsRandomGame { get; set; }


		public static BroadcastData Parse(string source) {
			Debug.Log(source);
			return CreateFromJSONStorage(JsonUtility.FromJson<JSONStorage>(source));
		}

		/// <summary>
		/// The constructor reads the clock and device model here, and the initializer then
		/// overwrites all three values with the stored ones.
		/// </summary>
		public static BroadcastData CreateFromJSONStorage(JSONStorage storage) {
			return new BroadcastData(false) {
				ServerStartTime = storage.ServerStartTime,
				DeviceName = storage.DeviceName,
				IsRandomGame = storage.IsRandomGame
			};
		}


		public string Serialize() {
			return JsonUtility.ToJson(GenerateJsonStorage());
		}

		public JSONStorage GenerateJsonStorage() {
			return new JSONStorage {
				ServerStartTime = ServerStartTime,
				DeviceName = DeviceName,
				IsRandomGame = IsRandomGame
			};
		}

		/// <summary>
		/// Field names here become the JSON keys, so renaming one breaks parsing of broadcasts from
		/// peers that use the old name.
		/// </summary>
		[Serializable]
		public class JSONStorage {
			public double ServerStartTime;
			public string DeviceName;
			public bool IsRandomGame;
		}
	}
}
