/*
 * On Start it opens two transport hosts that share one topology. The host bound to Port takes
 * incoming connections, and the other, on a free port, connects out to RemoteAddress:RemotePort
 * and keeps that connection's id. IsConnectionValid changes only on connect and disconnect events
 * that match both that host and that connection. These events must be passed in from outside,
 * since nothing here calls the handlers. Subclasses add channels in AddChannels before the
 * topology is built.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessaging {
	/// <summary>
	/// Listens on Port (ServerSocket) and keeps its own connection out to the rival's RemoteAddress
	/// (ClientSocket, ClientConnection), over which it sends.
	/// </summary>
	public class Client : MonoBehaviour {
		public int Port = 8888;
		public string RemoteAddress;
		public int RemotePort = 8888;
		public int MaxConnections = 2;

		public int ServerSocket { get; private set; }
		public int ClientSocket { get; private set; }
		public int ClientConnection { get; private set; }
		public bool IsConnectionValid { get; private set; }

		public virtual void OnConnectEvent(MessageReceiver.EventInfo eventInfo) {
			if (eventInfo.HostID == ClientSocket && eventInfo.ConnectionID == ClientConnection) {
				IsConnectionValid = true;
			}
		}

		public virtual void OnDisconnectEvent(MessageReceiver.EventInfo eventInfo) {
			if (eventInfo.HostID == ClientSocket && eventInfo.ConnectionID == ClientConnection) {
				IsConnectionValid = false;
			}
		}

		protected virtual void AddChannels(ref ConnectionConfig cc) { }

		private void Start() {
			NetworkTransport.Init();
			ConnectionConfig cc = new ConnectionConfig();
			AddChannels(ref cc);
			HostTopology topology = new HostTopology(cc, MaxConnections);
			ServerSocket = NetworkTransport.AddHost(topology, Port);
			ClientSocket = NetworkTransport.AddHost(topology);
			byte error;
			ClientConnection = NetworkTransport.Connect(ClientSocket, RemoteAddress, RemotePort, 0, out error);
		}
	}
}
