// Stand-in for UNET's NetworkDiscovery component (engine stand-in written for this project, not Unity's code).
// Its Update drains its own host: a client hands each received broadcast to OnReceivedBroadcast, a server's polling
// keeps its periodic broadcast going.
using System.Text;

namespace UnityEngine.Networking {
	public class NetworkDiscovery : MonoBehaviour {
		const int MaxBroadcastMessageSize = 1024;

		public int broadcastPort = 47777;
		public int broadcastKey = 2222;
		public int broadcastVersion = 1;
		public int broadcastSubVersion = 1;
		public int broadcastInterval = 1000;
		public string broadcastData = "HELLO";
		public bool running;
		public bool isServer;
		public bool isClient;
		public int hostId = -1;

		HostTopology topology;
		byte[] outBuffer;
		byte[] inBuffer;

		public bool Initialize() {
			outBuffer = Encoding.Unicode.GetBytes(broadcastData ?? "");
			if (outBuffer.Length >= MaxBroadcastMessageSize) {
				Debug.LogError("NetworkDiscovery Initialize - data too large. max is " + MaxBroadcastMessageSize);
				return false;
			}
			inBuffer = new byte[MaxBroadcastMessageSize];
			hostId = -1;
			running = false;
			isServer = false;
			isClient = false;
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
			isClient = true;
			return true;
		}

		public bool StartAsServer() {
			if (hostId != -1 || running || inBuffer == null) {
				Debug.LogWarning("NetworkDiscovery StartAsServer: already started or not initialized");
				return false;
			}
			hostId = NetworkTransport.AddHost(topology, 0);
			if (hostId == -1) {
				Debug.LogError("NetworkDiscovery StartAsServer - addHost failed");
				return false;
			}
			byte error;
			if (!NetworkTransport.StartBroadcastDiscovery(hostId, broadcastPort, broadcastKey, broadcastVersion, broadcastSubVersion, outBuffer, outBuffer.Length, broadcastInterval, out error)) {
				Debug.LogError("NetworkDiscovery StartBroadcast failed err: " + (NetworkError)error);
				NetworkTransport.RemoveHost(hostId);
				hostId = -1;
				return false;
			}
			running = true;
			isServer = true;
			return true;
		}

		public void StopBroadcast() {
			if (hostId == -1) return;
			if (isServer) NetworkTransport.StopBroadcastDiscovery();
			NetworkTransport.RemoveHost(hostId);
			hostId = -1;
			running = false;
			isServer = false;
			isClient = false;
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
