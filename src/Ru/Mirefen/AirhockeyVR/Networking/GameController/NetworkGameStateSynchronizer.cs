/*
 * Keeps one NetworkGameState in step with the peer over a connection and re-raises its change
 * events as public callbacks. Start must come before SyncState. Start stores the connection,
 * subscribes to incoming states and creates a new state wired to the callbacks. Stop unsubscribes,
 * closes and drops the connection, but keeps the last state readable.
 */
using System;
using Ru.Mirefen.SocketMessagingV2;

namespace Ru.Mirefen.AirhockeyVR.Networking.GameController
{
    public class NetworkGameStateSynchronizer
    {
        public Action<PlayerType> OnWasherOwnerChangedCallback = newWasherOwner => { };

        public Action<byte> OnOwnerCountChangedCallback = newOwnerCount => { };

        public Action<byte> OnGuestCountChangedCallback = newGuestCount => { };

        public NetworkGameState GameState { get; private set; }

        public StormHockeyConnection Connection { get; private set; }

        public bool IsStarted { get; private set; }

        public void SyncState()
        {
            // Sends the whole current state. Connection is null before Start and after Stop.
            Connection.SendNetworkGameState(GameState);
        }

        public void Start(StormHockeyConnection connection)
        {
            Connection = connection;
            SubscribeToConnection();
            CreateNewGameState();
            IsStarted = true;
        }

        public void Stop()
        {
            ReleaseConnection();
            IsStarted = false;
        }

        private void CreateNewGameState()
        {
            GameState = new NetworkGameState();
            GameState.GuestCount.OnPropertyChanged += OnGuestCountChanged;
            GameState.OwnerCount.OnPropertyChanged += OnOwnerCountChanged;
            GameState.WasherOwner.OnPropertyChanged += OnWasherOwnerChanged;
        }

        private void SubscribeToConnection()
        {
            Connection.OnReceiveNetworkGameState += OnReceiveNetworkGameState;
        }

        private void ReleaseConnection()
        {
            Connection.OnReceiveNetworkGameState -= OnReceiveNetworkGameState;
            Connection.Close();
            Connection = null;
        }


        private void OnReceiveNetworkGameState(NetworkGameState networkGameState, Connection conn)
        {
            // States arriving before Start, after Stop, or from a connection other than the
            // current one are ignored. Accepted states go through Update, which raises callbacks
            // only for the fields that changed.
            if (IsStarted && Connection == conn)
            {
                GameState.Update(networkGameState);
            }
        }

        private void OnWasherOwnerChanged(PlayerType newWasherOwner)
        {
            OnWasherOwnerChangedCallback(newWasherOwner);
        }

        private void OnOwnerCountChanged(byte newOwnerCount)
        {
            OnOwnerCountChangedCallback(newOwnerCount);
        }
        
        private void OnGuestCountChanged(byte newGuestCount)
        {
            OnGuestCountChangedCallback(newGuestCount);
        }
    }
}
