// Stand-in for UNET's low-level UnityEngine.Networking.NetworkTransport (engine stand-in written for this project, not Unity's code).
// Real UDP between processes. Settings (read at use time): UNITY_DEVICE_ADDRESS = this device's address (default 127.0.0.1),
// UNITY_LAN_ADDRESSES = comma-separated addresses broadcast discovery sends to (default: the device address).
// Wire format: [type:1][senderConnId:4][targetConnId:4][channel:1][payload] for connection packets,
// [type:1][key:4][version:4][subversion:4][payload] for broadcasts.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking {
	public static class NetworkTransport {
		/// <summary>
		/// These packet types and their layout belong to this stub, so it can only exchange packets
		/// with other copies of itself, never with Unity's real transport.
		/// </summary>
		const byte ConnectRequest = 1, ConnectAccept = 2, Data = 3, DisconnectPacket = 4, Broadcast = 5, Ping = 6;
		const int HeaderSize = 10, BroadcastHeaderSize = 13, MaxPacketSize = 65000;
		const long ConnectRetryMs = 500;
		const int ConnectAttempts = 10;
		// As Unity's ConnectionConfig defaults: a connected peer is pinged every PingTimeout ms and is
		// disconnected (Timeout) when nothing is heard from it for DisconnectTimeout ms.
		const long PingTimeoutMs = 500, DisconnectTimeoutMs = 2000;

		enum State { Pending, Connected, Disconnected }

		class Connection {
			public int Id, RemoteId, Attempts;
			public IPEndPoint Remote;
			public State State;
			public long LastAttemptMs, LastHeardMs, LastPingMs;
		}

		class NetEvent {
			public long Seq;
			public NetworkEventType Type;
			public int ConnectionId, Channel;
			public byte Error;
			public byte[] Payload;
			public IPEndPoint From;
		}

		class Host {
			public Socket Socket;
			public HostTopology Topology;
			public readonly Dictionary<int, Connection> Connections = new Dictionary<int, Connection>();
			public readonly Queue<NetEvent> Events = new Queue<NetEvent>();
			public int NextConnectionId = 1;
			public bool HasCredentials;
			public int Key, Version, SubVersion;
			public NetEvent LastBroadcast;
		}

		static readonly List<Host> hosts = new List<Host>();
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static readonly byte[] receiveBuffer = new byte[65536];
		static long nextSeq;
		static bool discoveryRunning;
		static int discoveryHost, discoveryPort;
		static byte[] discoveryPacket;
		static long discoveryInterval, lastDiscoverySend;

		internal static string DeviceAddress {
			get {
				string a = Environment.GetEnvironmentVariable("UNITY_DEVICE_ADDRESS");
				return string.IsNullOrEmpty(a) ? "127.0.0.1" : a.Trim();
			}
		}

		static List<string> LanAddresses {
			get {
				var list = new List<string>();
				string v = Environment.GetEnvironmentVariable("UNITY_LAN_ADDRESSES");
				if (!string.IsNullOrEmpty(v)) {
					foreach (string s in v.Split(',')) {
						if (s.Trim().Length > 0) list.Add(s.Trim());
					}
				}
				if (list.Count == 0) list.Add(DeviceAddress);
				return list;
			}
		}

		/// <summary>
		/// Unity requires Init before the other NetworkTransport calls, but this stub works without
		/// it.
		/// </summary>
		public static void Init() {
			// Nothing to set up: AddHost opens the sockets.
		}

		public static void Shutdown() {
			foreach (Host h in hosts) {
				h.Socket.Close();
			}
			hosts.Clear();
			nextSeq = 0;
			discoveryRunning = false;
			discoveryPacket = null;
		}

		public static int AddHost(HostTopology topology, int port = 0, string ip = null) {
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			try {
				socket.Bind(new IPEndPoint(IPAddress.Parse(ip ?? DeviceAddress), port));
			} catch (Exception e) {
				socket.Close();
				Debug.LogError("NetworkTransport.AddHost: cannot bind " + (ip ?? DeviceAddress) + ":" + port + ": " + e.Message);
				return -1;
			}
			socket.Blocking = false;
			hosts.Add(new Host { Socket = socket, Topology = topology });
			return hosts.Count - 1;
		}

		public static int Connect(int hostId, string address, int port, int exeptionConnectionId, out byte error) {
			Host h = GetHost(hostId);
			if (h == null) {
				error = (byte)NetworkError.WrongHost;
				return 0;
			}
			IPAddress ipAddress;
			if (!IPAddress.TryParse(address, out ipAddress)) {
				error = (byte)NetworkError.DNSFailure;
				return 0;
			}
			var remote = new IPEndPoint(ipAddress, port);
			Connection c = FindActive(h, remote);
			if (c == null) {
				c = NewConnection(h, remote, State.Pending);
				c.Attempts = 1;
				c.LastAttemptMs = clock.ElapsedMilliseconds;
				SendPacket(h, remote, ConnectRequest, c.Id, 0, 0, null, 0);
			}
			error = (byte)NetworkError.Ok;
			return c.Id;
		}

		/// <summary>
		/// Every channel goes out as one bare UDP datagram, so Reliable and Sequenced QosTypes get
		/// no resend, ordering or fragmentation here, unlike in Unity. The size cap is
		/// MaxPacketSize for every channel rather than the config's PacketSize.
		/// </summary>
		public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error) {
			Host h = GetHost(hostId);
			Connection c;
			if (h == null) {
				error = (byte)NetworkError.WrongHost;
			} else if (!h.Connections.TryGetValue(connectionId, out c) || c.State != State.Connected) {
				error = (byte)NetworkError.WrongConnection;
			} else if (channelId < 0 || channelId >= h.Topology.DefaultConfig.Channels.Count) {
				error = (byte)NetworkError.WrongChannel;
			} else if (size < 0 || size > buffer.Length || size > MaxPacketSize) {
				error = (byte)NetworkError.MessageToLong;
			} else {
				SendPacket(h, c.Remote, Data, c.Id, c.RemoteId, (byte)channelId, buffer, size);
				error = (byte)NetworkError.Ok;
				return true;
			}
			return false;
		}

		public static bool Disconnect(int hostId, int connectionId, out byte error) {
			Host h = GetHost(hostId);
			Connection c;
			if (h == null) {
				error = (byte)NetworkError.WrongHost;
				return false;
			}
			if (!h.Connections.TryGetValue(connectionId, out c) || c.State == State.Disconnected) {
				error = (byte)NetworkError.WrongConnection;
				return false;
			}
			SendPacket(h, c.Remote, DisconnectPacket, c.Id, c.RemoteId, 0, null, 0);
			c.State = State.Disconnected;
			Enqueue(h, NetworkEventType.DisconnectEvent, c.Id, 0, NetworkError.Ok, null, null);
			error = (byte)NetworkError.Ok;
			return true;
		}

		public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
			Poll();
			hostId = -1;
			Host best = null;
			for (int i = 0; i < hosts.Count; i++) {
				Host h = hosts[i];
				if (h.Events.Count > 0 && (best == null || h.Events.Peek().Seq < best.Events.Peek().Seq)) {
					best = h;
					hostId = i;
				}
			}
			return Deliver(best, out connectionId, out channelId, buffer, bufferSize, out receivedSize, out error);
		}

		public static NetworkEventType ReceiveFromHost(int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
			Poll();
			Host h = GetHost(hostId);
			NetworkEventType type = Deliver(h != null && h.Events.Count > 0 ? h : null, out connectionId, out channelId, buffer, bufferSize, out receivedSize, out error);
			if (h == null) error = (byte)NetworkError.WrongHost;
			return type;
		}

		public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out NetworkID network, out NodeID dstNode, out byte error) {
			Host h = GetHost(hostId);
			Connection c = null;
			network = NetworkID.Invalid;
			dstNode = NodeID.Invalid;
			if (h == null || !h.Connections.TryGetValue(connectionId, out c)) {
				address = "";
				port = 0;
				error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongConnection);
				return;
			}
			address = c.Remote.Address.ToString();
			port = c.Remote.Port;
			error = (byte)NetworkError.Ok;
		}

		public static void SetBroadcastCredentials(int hostId, int key, int version, int subversion, out byte error) {
			Host h = GetHost(hostId);
			if (h == null) {
				error = (byte)NetworkError.WrongHost;
				return;
			}
			h.HasCredentials = true;
			h.Key = key;
			h.Version = version;
			h.SubVersion = subversion;
			error = (byte)NetworkError.Ok;
		}

		public static bool StartBroadcastDiscovery(int hostId, int broadcastPort, int key, int version, int subversion, byte[] buffer, int size, int timeout, out byte error) {
			if (GetHost(hostId) == null) {
				error = (byte)NetworkError.WrongHost;
				return false;
			}
			if (discoveryRunning) {
				error = (byte)NetworkError.WrongOperation;
				return false;
			}
			if (size < 0 || size > buffer.Length || size > MaxPacketSize - BroadcastHeaderSize) {
				error = (byte)NetworkError.MessageToLong;
				return false;
			}
			discoveryPacket = new byte[BroadcastHeaderSize + size];
			discoveryPacket[0] = Broadcast;
			WriteInt(discoveryPacket, 1, key);
			WriteInt(discoveryPacket, 5, version);
			WriteInt(discoveryPacket, 9, subversion);
			Buffer.BlockCopy(buffer, 0, discoveryPacket, BroadcastHeaderSize, size);
			discoveryHost = hostId;
			discoveryPort = broadcastPort;
			discoveryInterval = Math.Max(1, timeout);
			discoveryRunning = true;
			SendDiscovery();
			error = (byte)NetworkError.Ok;
			return true;
		}

		public static bool IsBroadcastDiscoveryRunning() {
			return discoveryRunning;
		}

		public static void StopBroadcastDiscovery() {
			discoveryRunning = false;
		}

		public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
			Host h = GetHost(hostId);
			receivedSize = 0;
			if (h == null || h.LastBroadcast == null) {
				error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongOperation);
				return;
			}
			byte[] p = h.LastBroadcast.Payload;
			receivedSize = p.Length;
			if (p.Length > bufferSize || p.Length > buffer.Length) {
				error = (byte)NetworkError.MessageToLong;
				return;
			}
			Buffer.BlockCopy(p, 0, buffer, 0, p.Length);
			error = (byte)NetworkError.Ok;
		}

		public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error) {
			Host h = GetHost(hostId);
			if (h == null || h.LastBroadcast == null) {
				address = "";
				port = 0;
				error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongOperation);
				return;
			}
			address = "::ffff:" + h.LastBroadcast.From.Address;
			port = h.LastBroadcast.From.Port;
			error = (byte)NetworkError.Ok;
		}

		static Host GetHost(int hostId) {
			return hostId >= 0 && hostId < hosts.Count ? hosts[hostId] : null;
		}

		static Connection FindActive(Host h, IPEndPoint remote) {
			foreach (Connection c in h.Connections.Values) {
				if (c.State != State.Disconnected && c.Remote.Equals(remote)) return c;
			}
			return null;
		}

		static Connection NewConnection(Host h, IPEndPoint remote, State state) {
			var c = new Connection { Id = h.NextConnectionId++, Remote = remote, State = state };
			h.Connections[c.Id] = c;
			return c;
		}

		static void Enqueue(Host h, NetworkEventType type, int connectionId, int channel, NetworkError error, byte[] payload, IPEndPoint from) {
			h.Events.Enqueue(new NetEvent { Seq = nextSeq++, Type = type, ConnectionId = connectionId, Channel = channel, Error = (byte)error, Payload = payload, From = from });
		}

		static NetworkEventType Deliver(Host h, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
			connectionId = 0;
			channelId = 0;
			receivedSize = 0;
			error = (byte)NetworkError.Ok;
			if (h == null) return NetworkEventType.Nothing;
			NetEvent e = h.Events.Dequeue();
			connectionId = e.ConnectionId;
			channelId = e.Channel;
			error = e.Error;
			if (e.Type == NetworkEventType.DataEvent) {
				receivedSize = e.Payload.Length;
				if (e.Payload.Length > bufferSize || e.Payload.Length > buffer.Length) {
					error = (byte)NetworkError.MessageToLong;
				} else {
					Buffer.BlockCopy(e.Payload, 0, buffer, 0, e.Payload.Length);
				}
			} else if (e.Type == NetworkEventType.BroadcastEvent) {
				h.LastBroadcast = e;
			}
			return e.Type;
		}

		/// <summary>
		/// Connect retries, pings, timeouts and discovery resends happen only here, and Poll runs
		/// only when Receive or ReceiveFromHost is called. Unity's transport does this work on its
		/// own threads, so here a silent peer is noticed only while the game keeps receiving.
		/// </summary>
		static void Poll() {
			long now = clock.ElapsedMilliseconds;
			if (discoveryRunning && now - lastDiscoverySend >= discoveryInterval) SendDiscovery();
			foreach (Host h in hosts.ToArray()) {
				foreach (Connection c in new List<Connection>(h.Connections.Values)) {
					if (c.State != State.Pending || now - c.LastAttemptMs < ConnectRetryMs) continue;
					if (c.Attempts >= ConnectAttempts) {
						c.State = State.Disconnected;
						Enqueue(h, NetworkEventType.DisconnectEvent, c.Id, 0, NetworkError.Timeout, null, null);
					} else {
						c.Attempts++;
						c.LastAttemptMs = now;
						SendPacket(h, c.Remote, ConnectRequest, c.Id, 0, 0, null, 0);
					}
				}
				for (int guard = 0; guard < 10000; guard++) {
					EndPoint from = new IPEndPoint(IPAddress.Any, 0);
					int n;
					try {
						if (h.Socket.Available == 0) break;
						n = h.Socket.ReceiveFrom(receiveBuffer, ref from);
					} catch (SocketException e) {
						if (e.SocketErrorCode == SocketError.WouldBlock) break;
						continue;
					} catch (ObjectDisposedException) {
						break;
					}
					Handle(h, (IPEndPoint)from, receiveBuffer, n);
				}
				foreach (Connection c in new List<Connection>(h.Connections.Values)) {
					if (c.State != State.Connected) continue;
					if (now - c.LastHeardMs > DisconnectTimeoutMs) {
						c.State = State.Disconnected;
						Enqueue(h, NetworkEventType.DisconnectEvent, c.Id, 0, NetworkError.Timeout, null, null);
					} else if (now - c.LastPingMs >= PingTimeoutMs) {
						c.LastPingMs = now;
						SendPacket(h, c.Remote, Ping, c.Id, c.RemoteId, 0, null, 0);
					}
				}
			}
		}

		static void Handle(Host h, IPEndPoint from, byte[] p, int n) {
			if (n < 1) return;
			if (p[0] == Broadcast) {
				if (n < BroadcastHeaderSize || !h.HasCredentials) return;
				if (ReadInt(p, 1) != h.Key || ReadInt(p, 5) != h.Version || ReadInt(p, 9) != h.SubVersion) return;
				Enqueue(h, NetworkEventType.BroadcastEvent, 0, 0, NetworkError.Ok, Slice(p, BroadcastHeaderSize, n), from);
				return;
			}
			if (n < HeaderSize) return;
			int sender = ReadInt(p, 1), target = ReadInt(p, 5);
			Connection c = FindActive(h, from);
			if (c != null && c.RemoteId == sender) c.LastHeardMs = clock.ElapsedMilliseconds;
			switch (p[0]) {
				case ConnectRequest:
					if (c != null && c.State == State.Connected && c.RemoteId != sender) {
						// The peer started over with a new connection: the old one is gone.
						c.State = State.Disconnected;
						Enqueue(h, NetworkEventType.DisconnectEvent, c.Id, 0, NetworkError.Ok, null, null);
						c = null;
					}
					if (c == null) c = NewConnection(h, from, State.Pending);
					if (c.State == State.Pending) {
						// A new peer, or both sides connected to each other at once: one connection.
						c.State = State.Connected;
						c.RemoteId = sender;
						c.LastHeardMs = clock.ElapsedMilliseconds;
						Enqueue(h, NetworkEventType.ConnectEvent, c.Id, 0, NetworkError.Ok, null, null);
					}
					SendPacket(h, from, ConnectAccept, c.Id, sender, 0, null, 0);
					break;
				case ConnectAccept:
					if (c != null && c.State == State.Pending && c.Id == target) {
						c.State = State.Connected;
						c.RemoteId = sender;
						c.LastHeardMs = clock.ElapsedMilliseconds;
						Enqueue(h, NetworkEventType.ConnectEvent, c.Id, 0, NetworkError.Ok, null, null);
					}
					break;
				case Data:
					if (c != null && c.State == State.Connected && c.RemoteId == sender && c.Id == target) {
						Enqueue(h, NetworkEventType.DataEvent, c.Id, p[9], NetworkError.Ok, Slice(p, HeaderSize, n), null);
					}
					break;
				case DisconnectPacket:
					if (c != null && (c.State == State.Connected ? c.RemoteId == sender : c.Id == target)) {
						c.State = State.Disconnected;
						Enqueue(h, NetworkEventType.DisconnectEvent, c.Id, 0, NetworkError.Ok, null, null);
					}
					break;
			}
		}

		/// <summary>
		/// Sends a unicast copy to each LanAddresses entry, whereas Unity's broadcast discovery
		/// sends a real UDP broadcast on the local network.
		/// </summary>
		static void SendDiscovery() {
			lastDiscoverySend = clock.ElapsedMilliseconds;
			Host h = GetHost(discoveryHost);
			if (h == null) return;
			foreach (string address in LanAddresses) {
				IPAddress ip;
				if (IPAddress.TryParse(address, out ip)) SendRaw(h, new IPEndPoint(ip, discoveryPort), discoveryPacket, discoveryPacket.Length);
			}
		}

		static void SendPacket(Host h, IPEndPoint to, byte type, int sender, int target, byte channel, byte[] payload, int size) {
			var p = new byte[HeaderSize + size];
			p[0] = type;
			WriteInt(p, 1, sender);
			WriteInt(p, 5, target);
			p[9] = channel;
			if (size > 0) Buffer.BlockCopy(payload, 0, p, HeaderSize, size);
			SendRaw(h, to, p, p.Length);
		}

		static void SendRaw(Host h, IPEndPoint to, byte[] p, int size) {
			try {
				h.Socket.SendTo(p, 0, size, SocketFlags.None, to);
			} catch (SocketException) {
				// Like UDP itself: a packet that cannot go out is lost.
			}
		}

		static byte[] Slice(byte[] p, int start, int end) {
			var r = new byte[end - start];
			Buffer.BlockCopy(p, start, r, 0, r.Length);
			return r;
		}

		static void WriteInt(byte[] p, int at, int v) {
			p[at] = (byte)v;
			p[at + 1] = (byte)(v >> 8);
			p[at + 2] = (byte)(v >> 16);
			p[at + 3] = (byte)(v >> 24);
		}

		static int ReadInt(byte[] p, int at) {
			return p[at] | (p[at + 1] << 8) | (p[at + 2] << 16) | (p[at + 3] << 24);
		}
	}
}
