/*
 * Unity component that builds a NetworkLobby in Awake and joins it to local match-making
 * discovery. Candidates found by broadcasting are passed to the lobby, which sends each a Notify
 * message; connection, request and game-start events from the lobby's ConnectionsKeeper and
 * RequestController are re-raised through this component's public actions. StormHockeyClient,
 * LocaleMatchMaking and NetworkGameController must be set before Awake, and the other methods
 * depend on the lobby Awake creates.
 */
using System;
using System.Collections.Generic;
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking.Lobby
{
    public class NetworkLobbyBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Default no-op handlers let the forwarding callbacks invoke these without null checks.
        /// </summary>
        public Action<StormHockeyConnection> OnAddConnection = (StormHockeyConnection connection) => { };
        public Action<StormHockeyConnection> OnRemoveConnection = (StormHockeyConnection connection) => { };
        public Action<StormHockeyConnection> OnGameRequested = (StormHockeyConnection connection) => { };
        public Action<StormHockeyConnection> OnGameRequestCanceled = (StormHockeyConnection connection) => { };
        public Action OnNetworkGameStarted = () => { };

        public bool InRequesting { get { return this.lobby.InRequesting; } }
        public List<StormHockeyConnection> AllConnections { get { return LobbyRequestController.ConnectionsKeeper.AllConnections; } }
        /// <summary>
        /// These properties read through the lobby, so they fail if accessed before Awake.
        /// </summary>
        public RequestController LobbyRequestController { get { return lobby.RequestController; } }

        public StormHockeyClientBehaviour StormHockeyClient;
        public LocaleMatchMaking LocaleMatchMaking;
        public NetworkGameControllerBehaviour NetworkGameController;

        private NetworkLobby lobby;

        public void OpenLobby(bool isRandomGame = false)
        {
            lobby.OpenLobby();

            this.LocaleMatchMaking.StartBroadcasting(isRandomGame);

            // Candidates already in the list would not raise OnAddCandidate again, so each is
            // notified here directly.
            foreach (var cand in this.LocaleMatchMaking.Candidates){
                lobby.OnCandidateFound(cand);
            }
        }

        public void CloseLobby()
        {
            lobby.CloseLobby();

            this.LocaleMatchMaking.StopBroadcasting();
        }

        public void RequestToGame(StormHockeyConnection candidate)
        {
            lobby.RequestToGame(candidate);
        }

        public void RequestToGame(RemoteCandidate candidate)
        {
            lobby.RequestToGame(candidate);
        }

        public void CancelRequest()
        {
            lobby.CancelRequest();
        }

        public RemoteCandidate GetCandidateByConnection(StormHockeyConnection conn)
        {
            // Match is by address; returns null when no candidate has that address.
            return this.LocaleMatchMaking.Candidates.Find(x => x.Address == conn.Address);
        }

        private void Awake()
        {
            // The lobby takes the inner GameController, so NetworkGameController must be assigned
            // in the inspector before this runs.
            lobby = new NetworkLobby(this.StormHockeyClient, NetworkGameController.GameController);

            // Private relays below forward each event to the public actions, so outside code
            // subscribes to this component rather than to the inner objects.
            lobby.RequestController.ConnectionsKeeper.OnAddConnection += OnAddConnectionCallback;
            lobby.RequestController.ConnectionsKeeper.OnRemoveConnection += OnRemoveConnectionCallback;
            lobby.RequestController.ConnectionsKeeper.OnGameRequestedCallback += OnGameRequestedCallback;
            lobby.RequestController.ConnectionsKeeper.OnCancelRequestedCallback += OnCancelRequestedCallback;
            lobby.OnNetworkGameStarted += OnNetworkGameStartedCallback;
            // New candidates are notified as soon as discovery adds them.
            LocaleMatchMaking.OnAddCandidate += OnAddCandidate;
        }

        private void OnNetworkGameStartedCallback()
        {
            OnNetworkGameStarted();
        }

        private void OnGameRequestedCallback(StormHockeyConnection stormHockeyConnection)
        {
            OnGameRequested(stormHockeyConnection);
        }

        private void OnCancelRequestedCallback(StormHockeyConnection stormHockeyConnection)
        {
            OnGameRequestCanceled(stormHockeyConnection);
        }

        private void OnRemoveConnectionCallback(StormHockeyConnection stormHockeyConnection)
        {
            OnRemoveConnection(stormHockeyConnection);
        }

        private void OnAddConnectionCallback(StormHockeyConnection stormHockeyConnection)
        {
            OnAddConnection(stormHockeyConnection);
        }

        private void OnAddCandidate(RemoteCandidate remoteCandidate)
        {
            lobby.OnCandidateFound(remoteCandidate);
        }
	}
}
