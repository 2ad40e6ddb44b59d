// Stand-in for UNET's low-level configuration types and enums (engine stand-in written for this project, not Unity's code).
using System.Collections.Generic;

namespace UnityEngine.Networking {
	public enum QosType {
		Unreliable, UnreliableFragmented, UnreliableSequenced, Reliable, ReliableFragmented, ReliableSequenced,
		StateUpdate, ReliableStateUpdate, AllCostDelivery, UnreliableFragmentedSequenced, ReliableFragmentedSequenced
	}

	public enum NetworkError : byte {
		Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong,
		WrongOperation, VersionMismatch, CRCMismatch, DNSFailure, UsageError
	}

	public enum NetworkEventType {
		DataEvent, ConnectEvent, DisconnectEvent, Nothing, BroadcastEvent
	}

	public class ConnectionConfig {
		internal readonly List<QosType> Channels = new List<QosType>();

		public byte AddChannel(QosType value) {
			Channels.Add(value);
			return (byte)(Channels.Count - 1);
		}
	}

	public class HostTopology {
		public ConnectionConfig DefaultConfig { get; private set; }

		/// <summary>
		/// maxDefaultConnections is dropped, so this stub sets no limit on connections per host. In
		/// Unity it caps them.
		/// </summary>
		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) {
			DefaultConfig = defaultConfig;
		}
	}
}

namespace UnityEngine.Networking.Types {
	public enum NetworkID : ulong {
		Invalid = ulong.MaxValue
	}

	public enum NodeID : ushort {
		Invalid = 0
	}
}
