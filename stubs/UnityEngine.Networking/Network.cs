// Stand-in for UnityEngine's legacy Network.player (engine stand-in written for this project, not Unity's code).
// The device address comes from the UNITY_DEVICE_ADDRESS environment variable (see NetworkTransport).
using UnityEngine.Networking;

namespace UnityEngine {
	public struct NetworkPlayer {
		public string ipAddress { get; private set; }

		internal NetworkPlayer(string address) : this() {
			ipAddress = address;
		}
	}

	public sealed class Network {
		public static NetworkPlayer player {
			get { return new NetworkPlayer(NetworkTransport.DeviceAddress); }
		}
	}
}
