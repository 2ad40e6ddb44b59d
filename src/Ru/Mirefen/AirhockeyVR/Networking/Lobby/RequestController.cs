/*
 * Tracks one outgoing game request and the incoming requests from peers, and decides when a game
 * should start. A game starts when this side has requested a peer that has also requested it:
 * RequestToGame checks after sending, with this side as guest, and an incoming GameRequest checks
 * with this side as owner. Messages go through ConnectionsKeeper, and closed or cancelled peers
 * are dropped from the incoming list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ru.Mirefen.SocketMessagingV2;

namespace Ru.Mirefen.AirhockeyVR.Networking.Lobby
{
	public class RequestController
	{
		public ConnectionsKeeper ConnectionsKeeper { get; private set; }
		public Action<bool> OnRequestingStatusChanged = (bool newStatus) => { };
		public Action<StormHockeyConnection, bool> OnNeedStartGame = (StormHockeyConnection connection, bool asOwner) => { };

		/// <summary>
		/// The setter fires OnRequestingStatusChanged only on a real change.
		/// </summary>
		public bool InRequesting { get{ return inRequesting; }
			private set 
			{
				if(InRequesting != value) {
					inRequesting = value;
					OnRequestingStatusChanged(InRequesting);
				}
			}
		}

		public StormHockeyConnection RequestingConnection { get; private set; }

		/// <summary>
		/// Peers that have sent GameRequest and not since cancelled or disconnected.
		/// </summary>
		private List<StormHockeyConnection> inputConnections = new List<StormHockeyConnection>();
		private bool inRequesting = false;

		public RequestController(StormHockeyClientBehaviour client)
		{
			ConnectionsKeeper = new ConnectionsKeeper(client);

			ConnectionsKeeper.OnCancelRequestedCallback += OnCancelRequestedCallback;
			ConnectionsKeeper.OnGameRequestedCallback += OnGameRequestedCallback;
			ConnectionsKeeper.OnNotifyFromOwnerCallback += OnNotifyFromOwnerCallback;
			ConnectionsKeeper.OnConnectionCloseCallBack += OnConnectionCloseCallBack;
		}

		public void Start()
		{
			ConnectionsKeeper.Start();
		}

		public void Stop(params StormHockeyConnection[] excepts)
		{
			ConnectionsKeeper.Stop(excepts);
			inputConnections.Clear();
		}

		public void NotifyCandidate(RemoteCandidate candidate)
		{
			SendLobbyMessage(candidate.Address, LobbyMessage.Notify);
		}

		public void RequestToGame(StormHockeyConnection conn)
		{
			// Only one outgoing request at a time; a second call while requesting is ignored.
			if (!InRequesting) 
			{
				bool result = SendLobbyMessage(conn.Address, LobbyMessage.GameRequest);
				if(result)
				{
					SetRequestingStatus(conn);
					// Example: if A requests B first, A's check finds no request from B and waits;
					// when B then requests A, B finds A's request and starts as guest, and A, on
					// receiving it, starts as owner.
					CheckIfNeedStartGame(asOwner: false);
				}
			}
		}
		public void RequestToGame(RemoteCandidate candidate)
		{
			StormHockeyConnection conn;
			ConnectionsKeeper.GetConnection(candidate.Address, out conn);
			RequestToGame(conn);
		}

		public void CancelRequest()
		{
			if (InRequesting) 
			{
				SendLobbyMessage(RequestingConnection.Address, LobbyMessage.CancelGameRequest);
				ResetRequestingStatus();
			}
		}

		private void CheckIfNeedStartGame(bool asOwner)
		{
			if (InRequesting && inputConnections.Contains(RequestingConnection))
			{
				OnNeedStartGame(RequestingConnection, asOwner);
			}
		}

		private bool SendLobbyMessage(string address, LobbyMessage message)
		{
			StormHockeyConnection connection;
			var result = ConnectionsKeeper.GetConnection(address, out connection);
			if (result) {
				// A connection still connecting counts as sent: the message is queued on the
				// status event and goes out only if it reaches Connected.
				if(connection.Status == Connection.ConnectionStatus.WaitingForConnect)
				{
					connection.OnStatusChanged += connection1 => {
						if(connection.Status == Connection.ConnectionStatus.Connected)
							connection.SendLobbyMessage(message);
					};
					return true;
                }
                else if (connection.Status == Connection.ConnectionStatus.Connected)
                {
                    connection.SendLobbyMessage(message);
                    return true;
				} 
				else
				{
					// Any other status, or no connection for the address, reports failure, so
					// RequestToGame leaves the requesting state unchanged.
					return false;
				}
			} 
			else
			{
				return false;
			}
		}

		private void OnNotifyFromOwnerCallback(StormHockeyConnection stormHockeyConnection)
		{
		}

		private void OnGameRequestedCallback(StormHockeyConnection stormHockeyConnection)
		{
			inputConnections.Add(stormHockeyConnection);
			CheckIfNeedStartGame(asOwner: true);
		}

		private void OnCancelRequestedCallback(StormHockeyConnection stormHockeyConnection)
		{
			inputConnections.Remove(stormHockeyConnection);
		}

		private void OnConnectionCloseCallBack(StormHockeyConnection stormHockeyConnection)
		{
			inputConnections.Remove(stormHockeyConnection);
			// Losing the requested peer ends the outgoing request.
			if(InRequesting && RequestingConnection == stormHockeyConnection)
			{
				ResetRequestingStatus();
			}
		}

		private void ResetRequestingStatus()
		{
			RequestingConnection = null;
			InRequesting = false;
		}

		private void SetRequestingStatus(StormHockeyConnection conn)
		{
			RequestingConnection = conn;
			InRequesting = true;
		}
	}
}
