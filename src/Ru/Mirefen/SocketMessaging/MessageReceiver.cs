/*
 * Each Update pulls every pending event from all transport hosts until Receive reports Nothing. It
 * passes connect, data and disconnect events, with their host, connection, channel and error, to
 * virtual methods for subclasses. Any other event type, such as a broadcast, is taken off the
 * queue and ignored.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessaging {
	/// <summary>
	/// Drains the transport every frame and hands each event to the virtual handlers.
	/// </summary>
	public class MessageReceiver : MonoBehaviour {
		public int BufferSize = 1024;

		public struct EventInfo {
			public int HostID;
			public int ConnectionID;
			public int ChannelID;
			public byte Error;
		}

		protected virtual void OnDataEvent(EventInfo eventInfo, byte[] data, int dataSize) { }

		protected virtual void OnConnectedEvent(EventInfo eventInfo) { }

		protected virtual void OnDisconnectEvent(EventInfo eventInfo) { }

		private void Update() {
			NetworkEventType eventType;
			do {
				int hostId;
				int connectionId;
				int channelId;
				int dataSize;
				byte error;
				// A fresh buffer is made for each event, so a subclass may keep the array given to
				// OnDataEvent. Only its first dataSize bytes hold message data.
				byte[] buffer = new byte[BufferSize];
				eventType = NetworkTransport.Receive(out hostId, out connectionId, out channelId, buffer, BufferSize, out dataSize, out error);
				EventInfo eventInfo = new EventInfo { HostID = hostId, ConnectionID = connectionId, ChannelID = channelId, Error = error };

				switch (eventType) {
					case NetworkEventType.ConnectEvent:
						OnConnectedEvent(eventInfo);
						break;
					case NetworkEventType.DataEvent:
						OnDataEvent(eventInfo, buffer, dataSize);
						break;
					case NetworkEventType.DisconnectEvent:
						OnDisconnectEvent(eventInfo);
						break;
				}
			} while (eventType != NetworkEventType.Nothing);
		}
	}
}
