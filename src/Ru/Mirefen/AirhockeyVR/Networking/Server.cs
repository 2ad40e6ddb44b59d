/*
 * Holds the shared game state for a networked match and reacts to incoming syncs. Start wires up
 * MessageHandler's sync and command events on the same GameObject. A received state replaces the
 * current one only when some field differs; then OnGameStateSync fires and, once both sides are
 * marked started, OnGameStart fires too. Subclasses push the current state outward through
 * AirHockeyClient.
 */
using Ru.Mirefen.SocketMessaging.Test;
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
    public class Server : MonoBehaviour
    {
        /// <summary>
        /// Stored as one byte in the serialized state: Owner is 0 and Guest is 1.
        /// </summary>
        public enum Player : byte
        {
            Owner = 0,
            Guest
        }

        public class GameState
        {
            public byte OwnerCount;
            public byte GuestCount;
            public Player WasherOwner;			
            public bool IsOwnerStartedGame;
            public bool IsGuestStartedGame;

            public byte[] Serialize()
            {
                // The layout is a fixed five bytes: OwnerCount, GuestCount, WasherOwner,
                // IsOwnerStartedGame, IsGuestStartedGame. For example, counts 2 and 1, with Guest
                // owning the washer and only the owner started, give {2, 1, 1, 1, 0}.
                return new byte[] 
                {
                    OwnerCount,
                    GuestCount,
                    (byte)WasherOwner,
                                        System.Convert.ToByte(IsOwnerStartedGame),
                    System.Convert.ToByte(IsGuestStartedGame)
                };
            }

            public static GameState Deserialize(byte[] source)
            {
                // Reads the same indices, so the source needs at least five bytes. Any nonzero
                // flag byte reads as true.
                return new GameState()
                {
                    OwnerCount = source[0],
                    GuestCount = source[1],
                    WasherOwner = (Player)source[2],
                    IsOwnerStartedGame = System.Convert.ToBoolean(source[3]),
                    IsGuestStartedGame = System.Convert.ToBoolean(source[4])
                };
            }

            /// <summary>
            /// Overwrites the fields of the existing destination object, so every holder of that
            /// reference sees the new values.
            /// </summary>
            public static void Copy(GameState source, ref GameState destination)
            {
                destination.OwnerCount = source.OwnerCount;
                destination.GuestCount = source.GuestCount;
                destination.WasherOwner = source.WasherOwner;
                destination.IsOwnerStartedGame = source.IsOwnerStartedGame;
                destination.IsGuestStartedGame = source.IsGuestStartedGame;
            }

            public static bool HandleSyncGameState(GameState currentState, GameState newState)
            {
                // Only compares and changes neither state. Any single differing field makes it
                // return true.
                bool stateChanged = false;

                if (currentState.OwnerCount != newState.OwnerCount)
                    stateChanged = true;

                if (currentState.GuestCount != newState.GuestCount)
                    stateChanged = true;

                if (currentState.WasherOwner != newState.WasherOwner)
                    stateChanged = true;

                if (currentState.IsOwnerStartedGame != newState.IsOwnerStartedGame)
                    stateChanged = true;

                if (currentState.IsGuestStartedGame != newState.IsGuestStartedGame)
                    stateChanged = true;

                return stateChanged;
            }
        }

        public GameState CurrentGameState { get; protected set; }

        protected AirHockeyClient client;
        protected MessageHandler messageHandler;
        public UnityEvent OnGameStart = new UnityEvent();
        public MessageHandler.OnGameStateSyncEvent OnGameStateSync = new MessageHandler.OnGameStateSyncEvent();

        /// <summary>
        /// CurrentGameState is null until this runs. AirHockeyClient and MessageHandler must be on
        /// the same GameObject.
        /// </summary>
        protected virtual void Start()
        {
            CurrentGameState = new GameState();
            client = GetComponent<AirHockeyClient>();
            messageHandler = GetComponent<MessageHandler>();
            messageHandler.OnGameStateSync.AddListener(OnGameStatesSync);
            messageHandler.OnCommand.AddListener(OnCommand);
        }

        protected virtual void OnCommand(byte command)
        {
        }

        protected virtual void OnGameStatesSync(GameState gameState)
        {
            var stateChanged = GameState.HandleSyncGameState(CurrentGameState, gameState);
            if (stateChanged)
            {
                Debug.Log("Server stateChanged");
                // Takes the received object itself rather than copying its fields into the old
                // one.
                CurrentGameState = gameState;
                ProvokeOnGameStateSyncEvent();
            }
        }

        protected void ProvokeOnGameStateSyncEvent()
        {
            OnGameStateSync.Invoke(CurrentGameState);
            // This runs on every call while both flags are set, not only on the transition, so
            // OnGameStart can fire more than once.
            if (CurrentGameState.IsGuestStartedGame && CurrentGameState.IsOwnerStartedGame) 
            {
                OnGameStart.Invoke();
            }
        }

        protected void SyncCurrentGameState()
        {
            client.SyncGameState(CurrentGameState);
        }
    }
}
