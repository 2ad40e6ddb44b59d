/*
 * Subclass of BaseMessageReceiver that adds nothing: it passes the buffer size and four callbacks
 * straight to the base constructor, whose Update drains NetworkTransport events.
 */
using System;

namespace Ru.Mirefen.SocketMessagingV2 {

	/// <summary>
	/// Подкласс, но не такой нужный.
	/// </summary>
	public class MessageReceiver : BaseMessageReceiver {
		public MessageReceiver(	int bufferSize,
								Action<EventInfo> onConnectedEventCallback, 
								Action<EventInfo> onDisconnectEventCallback,
								Action<EventInfo, byte[], int> onDataEventCallback,
								Action<string, string> onReceivedBroadcastCallback) : base( bufferSize, onConnectedEventCallback, onDisconnectEventCallback, onDataEventCallback, onReceivedBroadcastCallback) { }
	}
}
