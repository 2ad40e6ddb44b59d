/*
 * Component that builds a StormHockeyClient around StormHockeyConnectionCreator, so its
 * connections are StormHockeyConnection objects, and relays the client's new-connection callback
 * to OnReceiveConnection.
 */
using System;
using Ru.Mirefen.SocketMessagingV2;

namespace Ru.Mirefen.AirhockeyVR.Networking {
	public class StormHockeyClientBehaviour : ClientBehaviour {
		/// <summary>
		/// The empty default lets the relay invoke it when nothing has subscribed.
		/// </summary>
		public Action<Connection> OnReceiveConnection = connection => { };
		private StormHockeyConnectionCreator connectionCreator = new StormHockeyConnectionCreator();

		protected override ConnectionCreator GetConnectionCreator() {
			return connectionCreator;
		}

		protected override void CreateClient() {
			Client = new StormHockeyClient(BufferSize, MaxConnections, ServerPort, GetConnectionCreator());
			Client.OnReceiveConnectionCallback += OnReceiveConnectionCallback;
		}

		private void OnReceiveConnectionCallback(Connection connection) {
			OnReceiveConnection(connection);
		}
	}
}
