/*
 * Enum parsing, plus helpers that serialize vectors, a game state or a single byte and send them
 * through NetworkTransport on the given host, connection and channel.
 */
using System;
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using Ru.Mirefen.SocketMessaging;
using UnityEngine;
using UnityEngine.Networking;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// Enum parsing and the send helpers of the game connection.
    /// </summary>
    public class Tools
    {
        public static T ParseEnum<T>(string value)
        {
            // Enum.Parse is case-sensitive here, also accepts numeric strings, and throws for an
            // unknown name.
            return (T)Enum.Parse(typeof(T), value);
        }

        public static void SendVector2(Vector2 vector, int hostId, int connectionId, int channelId)
        {
            Send(ConvertTools.Vector2ToByteArray(vector), hostId, connectionId, channelId);
        }

        /// <summary>
        /// The vectors go one after another, 8 bytes each.
        /// </summary>
        public static void SendVector2Array(int hostId, int connectionId, int channelId, Vector2[] vectors)
        {
            // Three vectors give 24 bytes, with vector i at offset i*8; only the first 8 bytes of
            // each conversion are copied.
            byte[] buffer = new byte[vectors.Length * 8];
            for (int i = 0; i < vectors.Length; i++)
            {
                Buffer.BlockCopy(ConvertTools.Vector2ToByteArray(vectors[i]), 0, buffer, i * 8, 8);
            }
            Send(buffer, hostId, connectionId, channelId);
        }

        public static void SendNetworkGameState(NetworkGameState state, int hostId, int connectionId, int channelId)
        {
            Send(state.Serialize(), hostId, connectionId, channelId);
        }

        public static void SendByteCommand(byte command, int hostId, int connectionId, int channelId, out byte error)
        {
            // The command goes as a one-byte message, and its transport error is handed back to
            // the caller.
            NetworkTransport.Send(hostId, connectionId, channelId, new[] { command }, 1, out error);
        }

        private static void Send(byte[] buffer, int hostId, int connectionId, int channelId)
        {
            byte error;
            // Sends the whole buffer.
            NetworkTransport.Send(hostId, connectionId, channelId, buffer, buffer.Length, out error);
        }
    }
}
