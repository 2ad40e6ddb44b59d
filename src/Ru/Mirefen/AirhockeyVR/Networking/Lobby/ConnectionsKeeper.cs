/*
 * Keeps the list of live StormHockeyConnection objects reported by the client behaviour and turns
 * their lobby messages into callbacks. A connection joins the list when the client reports it, or
 * when GetConnection sees its status changed, provided it is not disconnected; it leaves when its
 * status becomes Disconnected. Add and remove events fire only on real list changes, so duplicates
 * are ignored.
 */
using System;
using System.Collections.Generic;
using Ru.Mirefen.SocketMessagingV2;

namespace Ru.Mirefen.AirhockeyVR.Networking.Lobby
{
    public class ConnectionsKeeper
    {
		/// <summary>
		/// These four have no default handler, so invoking one while unassigned throws; they must
		/// be set before a matching message or close arrives.
		/// </summary>
		public Action<StormHockeyConnection> OnConnectionCloseCallBack;
		public Action<StormHockeyConnection> OnGameRequestedCallback;
		public Action<StormHockeyConnection> OnCancelRequestedCallback;
		public Action<StormHockeyConnection> OnNotifyFromOwnerCallback;
        public Action<StormHockeyConnection> OnAddConnection = (StormHockeyConnection connection) =>
        {
        };
        public Action<StormHockeyConnection> OnRemoveConnection = (StormHockeyConnection connection) => 
        {
        };

		private List<StormHockeyConnection> allConnections = new List<StormHockeyConnection>();
		private StormHockeyClientBehaviour stormHockeyClient;

		public List<StormHockeyConnection> AllConnections { get{ return allConnections; }}

		public ConnectionsKeeper(StormHockeyClientBehaviour client)
		{
			stormHockeyClient = client;
			// Subscribing in the constructor means connections the client reports from now on are
			// tracked even before Start.
			stormHockeyClient.OnReceiveConnection += OnReceiveConnection;
		}

		public void Start()
		{
		}

		public void Stop(params StormHockeyConnection[] excepts)
		{
			// Excepted connections leave the list here, so the loop below does not close them.
			foreach (var item in excepts) {
				RemoveConnectionFromList(item);
			}

			// The copy lets the loop proceed even if closing a connection changes AllConnections.
			var connectionsCopy = AllConnections.ToArray();
			foreach (var item in connectionsCopy) {
				item.Close();
			}
		}

		public bool GetConnection(string address, out StormHockeyConnection stormConnection)
		{
			Connection conn;
			bool resultConnectionStatusIsChanged;
			var result = stormHockeyClient.GetConnection(address, out conn, out resultConnectionStatusIsChanged);
			if(result)
			{
				stormConnection = (StormHockeyConnection)conn;
				// When the client reports a status change, the connection is registered as if it
				// had just been received.
				if(resultConnectionStatusIsChanged)
				{
					OnReceiveConnection(conn);
				}
			}
			else
			{
				stormConnection = null;
			}
			return result;
		}
	
		private void OnReceiveConnection(Connection connection)
		{
			// Disconnected connections are neither subscribed nor listed.
			if (connection.Status != Connection.ConnectionStatus.Disconnected) {
				connection.OnStatusChanged += OnConnectionStatusChanged;
				SubscribeToConnection(connection);
			}
		}

		private void OnConnectionStatusChanged(Connection connection)
		{
			if (connection.Status == Connection.ConnectionStatus.Disconnected) {
				UnSubscribeFromConnection(connection);
				OnConnectionCloseCallBack((StormHockeyConnection) connection);
			}
		}
	
		private void OnReceiveLobbyMessage(LobbyMessage lobbyMessage, Connection connection)
		{
			switch (lobbyMessage) {
			case LobbyMessage.Notify:
				OnNotifyFromOwnerCallback((StormHockeyConnection) connection);
				break;
			case LobbyMessage.GameRequest:
				OnGameRequestedCallback((StormHockeyConnection)connection);
				break;
			case LobbyMessage.CancelGameRequest:
				OnCancelRequestedCallback((StormHockeyConnection)connection);
				break;
			default:
				break;
			}
		}

		private void SubscribeToConnection(Connection connection)
		{
			var stormConnection = (StormHockeyConnection)connection;
			stormConnection.OnReceiveLobbyMessage += OnReceiveLobbyMessage;
			AddConnectionsToList(stormConnection);
		}

		private void UnSubscribeFromConnection(Connection connection)
		{
			var stormConnection = (StormHockeyConnection)connection;
			stormConnection.OnReceiveLobbyMessage -= OnReceiveLobbyMessage;
			RemoveConnectionFromList(stormConnection);
		}

		private void AddConnectionsToList(StormHockeyConnection conn)
		{
			// The Contains check keeps each connection once and fires OnAddConnection once per
			// entry.
			if (!AllConnections.Contains(conn)) {
				AllConnections.Add(conn);
				OnAddConnection(conn);
			}
		}

		private void RemoveConnectionFromList(StormHockeyConnection conn)
		{
			if (AllConnections.Contains(conn)) {
				AllConnections.Remove(conn);
				OnRemoveConnection(conn);
			}
		}
	}
}
