/*
 * Turns raw network data into typed UnityEvents, routing each message by comparing its channel id
 * with the ids held by the AirHockeyClient on the same object. Position data becomes a Vector2, a
 * command becomes its first byte, washer data becomes a position or a position plus velocity
 * depending on its size, and game-state data is deserialized into a GameState. Connect and
 * disconnect events are handed straight to the client. The client is looked up in Start, and every
 * handler goes through it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessaging.Test
{
    public class MessageHandler : MessageReceiver
    {
        [System.Serializable]
        public class PositionAndVelocityEvent : UnityEvent<Vector2, Vector2> { }

        [System.Serializable]
        public class OnCommandEvent : UnityEvent<byte> { }

        [System.Serializable]
        public class OnGameStateSyncEvent : UnityEvent<Ru.Mirefen.AirhockeyVR.Networking.Server.GameState> { }


        /// <summary>
        /// Supplies the channel ids used for routing and receives connection events.
        /// </summary>
        AirHockeyClient client;

        [HideInInspector]
        public UnityEngine.UI.ScrollRect.ScrollRectEvent OnPositionEvent = new UnityEngine.UI.ScrollRect.ScrollRectEvent();

        [HideInInspector]
        public UnityEngine.UI.ScrollRect.ScrollRectEvent OnWasherPositionEvent = new UnityEngine.UI.ScrollRect.ScrollRectEvent();

        [HideInInspector]
        public PositionAndVelocityEvent OnWasherVelocity = new PositionAndVelocityEvent();

        [HideInInspector]
        public OnCommandEvent OnCommand = new OnCommandEvent();

        [HideInInspector]
        public OnGameStateSyncEvent OnGameStateSync = new OnGameStateSyncEvent();

        protected override void OnDataEvent(MessageReceiver.EventInfo eventInfo, byte[] data, int dataSize)
        {
            // Each channel test is a separate if, so a message is checked against every channel
            // rather than stopping at the first match.
            if (eventInfo.ChannelID == client.Position2DChannel)
            {
                OnPositionEvent.Invoke(ConvertTools.ByteArrayToVector2(data));
            }

            if (eventInfo.ChannelID == client.CommandChannel)
            {
                // Only the first byte of the payload is read as the command.
                OnCommand.Invoke(data[0]);
            }

            if (eventInfo.ChannelID == client.WasherChannel)
            {
                // With N equal to TransmittedVector2Size, a payload of N bytes is a position only,
                // and one of 2N bytes is a position followed by a velocity. Any other size is
                // dropped.
                if (dataSize == Tools.TransmittedVector2Size)
                {
                    OnWasherPositionEvent.Invoke(ConvertTools.ByteArrayToVector2(data));
                }
                else if (dataSize == Tools.TransmittedVector2Size * 2)
                {
                    byte[] dataPosition = new byte[Tools.TransmittedVector2Size];
                    byte[] dataVelocity = new byte[Tools.TransmittedVector2Size];

                    // The first N bytes go to the position and the next N to the velocity, each
                    // converted from its own array.
                    System.Buffer.BlockCopy(data, 0, dataPosition, 0, Tools.TransmittedVector2Size);
                    System.Buffer.BlockCopy(data, Tools.TransmittedVector2Size, dataVelocity, 0, Tools.TransmittedVector2Size);


                    var position = ConvertTools.ByteArrayToVector2(dataPosition);
                    var velocity = ConvertTools.ByteArrayToVector2(dataVelocity);

                    OnWasherVelocity.Invoke(position, velocity);
                }
            }
            if (eventInfo.ChannelID == client.GameStateSyncChannel)
            {
                Ru.Mirefen.AirhockeyVR.Networking.Server.GameState gameState = Ru.Mirefen.AirhockeyVR.Networking.Server.GameState.Deserialize(data);
                OnGameStateSync.Invoke(gameState);
            }
        }

        protected override void OnConnectedEvent(MessageReceiver.EventInfo eventInfo)
        {
            client.OnConnectEvent(eventInfo);
        }

        protected override void OnDisconnectEvent(MessageReceiver.EventInfo eventInfo)
        {
            client.OnDisconnectEvent(eventInfo);
        }

        // Use this for initialization
        void Start()
        {
            client = GetComponent<AirHockeyClient>();
        }
    }
}
