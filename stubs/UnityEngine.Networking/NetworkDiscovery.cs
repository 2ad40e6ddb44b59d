// Stand-in for UNET's NetworkDiscovery component (engine stand-in written for this project, not Unity's code).
// Only the listening side is here: Update drains its own host and hands each received broadcast to OnReceivedBroadcast.
using System.Text;

namespace UnityEngine.Networking {
	public class NetworkDiscovery : MonoBehaviour {
		const int MaxBroadcastMessageSize = 1024;

		public int broadcastPort = 47777;
		public int broadcastKey = 2222;
		public int broadcastVersion = 1;
		public int broadcastSubVersion = 1;
		public bool running;
		public int hostId = -1;

		HostTopology topology;
		byte[] inBuffer;

		/// <summary>
		/// This stub's Initialize always returns true and prepares only the receiving side. Unity's
		/// Initialize also encodes broadcastData and returns false when it is too long.
		/// </summary>
		public bool Initialize() {
			inBuffer = new byte[MaxBroadcastMessageSize];
			hostId = -1;
			running = false;
			var cc = new ConnectionConfig();
			cc.AddChannel(QosType.Unreliable);
			topology = new HostTopology(cc, 1);
			return true;
		}

		public bool StartAsClient() {
			if (hostId != -1 || running || inBuffer == null) {
				Debug.LogWarning("NetworkDiscovery StartAsClient: already started or not initialized");
				return false;
			}
			hostId = NetworkTransport.AddHost(topology, broadcastPort);
			if (hostId == -1) {
				Debug.LogError("NetworkDiscovery StartAsClient - addHost failed");
				return false;
			}
			byte error;
			NetworkTransport.SetBroadcastCredentials(hostId, broadcastKey, broadcastVersion, broadcastSubVersion, out error);
			running = true;
			return true;
		}

		public virtual void OnReceivedBroadcast(string fromAddress, string data) {
		}

		void Update() {
			if (hostId == -1) return;
			NetworkEventType type;
			do {
				int connectionId, channelId, size;
				byte error;
				type = NetworkTransport.ReceiveFromHost(hostId, out connectionId, out channelId, inBuffer, inBuffer.Length, out size, out error);
				if (type == NetworkEventType.BroadcastEvent) {
					NetworkTransport.GetBroadcastConnectionMessage(hostId, inBuffer, inBuffer.Length, out size, out error);
					if (error != (byte)NetworkError.Ok) continue;
					string address;
					int port;
					NetworkTransport.GetBroadcastConnectionInfo(hostId, out address, out port, out error);
					OnReceivedBroadcast(address, Encoding.Unicode.GetString(inBuffer, 0, size));
				}
			} while (type != NetworkEventType.Nothing && hostId != -1);
		}
	}
}
