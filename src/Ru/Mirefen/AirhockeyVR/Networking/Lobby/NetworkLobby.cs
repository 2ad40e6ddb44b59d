/*
 * Wraps a RequestController and hands its start-game decision to a NetworkGameController. Opening
 * and closing the lobby start and stop request handling; when the request controller says a game
 * should begin, the lobby starts it as owner or guest on that connection and then raises
 * OnNetworkGameStarted.
 */
using System;
using Ru.Mirefen.SocketMessagingV2;
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking.Lobby
{
    public class NetworkLobby
    {
		public Action OnNetworkGameStarted = () => {};

		public bool IsOpened { get; private set; }
		public NetworkGameController NetworkGameController { get; private set; }
		public bool InRequesting{ get { return this.RequestController.InRequesting; }}
		public RequestController RequestController { get; private set;}

		public NetworkLobby(StormHockeyClientBehaviour client, NetworkGameController networkGameController)
		{
			this.RequestController = new RequestController(client);
			this.NetworkGameController = networkGameController;

			RequestController.OnNeedStartGame += OnNeedStartGame;
		}

		public void OpenLobby()
		{
			RequestController.Start();
			IsOpened = true;
		}

		public void CloseLobby()
		{
			// If a game is already running, its connection is spared from closing; otherwise every
			// tracked connection is closed.
			if(NetworkGameController.GameStateSynchronizer.IsStarted)
				RequestController.Stop(RequestController.RequestingConnection);
			else
				RequestController.Stop();
			
			IsOpened = false;
		}

		public void OnCandidateFound(RemoteCandidate remoteCandidate)
		{
			Debug.Log("OnCandidateFound " + remoteCandidate.Address);
			this.RequestController.NotifyCandidate(remoteCandidate);
		}

		public void RequestToGame(StormHockeyConnection conn)
		{
			RequestController.RequestToGame(conn);
		}
		public void RequestToGame(RemoteCandidate candidate)
		{
			RequestController.RequestToGame(candidate);
		}

		public void CancelRequest()
		{
			RequestController.CancelRequest();
		}

		private void OnNeedStartGame(StormHockeyConnection stormHockeyConnection, bool asOwner)
		{
			if (asOwner)
				NetworkGameController.StartAsOwner(stormHockeyConnection);
			else
				NetworkGameController.StartAsGuest(stormHockeyConnection);
			// Raised after the StartAsOwner or StartAsGuest call returns.
			OnNetworkGameStarted();
		}
	}
}
