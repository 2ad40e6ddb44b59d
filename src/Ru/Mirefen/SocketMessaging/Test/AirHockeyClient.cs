/*
 * Test client for the older messaging API: it adds four channels and sends 2D positions, puck
 * data, one-byte commands and serialized game state to the peer. Connect and disconnect events
 * whose HostID equals ServerSocket are also raised as OnConnectRival and OnDisconnectRival. Each
 * send method returns early when IsConnectionValid is false and ignores the transport error code.
 */
using static Ru.Mirefen.AirhockeyVR.Networking.Server;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessaging.Test {
	public class AirHockeyClient : Client {
		public byte Position2DChannel { get; private set; }
		public byte CommandChannel { get; private set; }
		public byte WasherChannel { get; private set; }
		public byte GameStateSyncChannel { get; private set; }

		[HideInInspector]
		public UnityEvent OnConnectRival;
		[HideInInspector]
		public UnityEvent OnDisconnectRival;

		/// <summary>
		/// Base handling runs first; the rival event fires only for events on the server socket.
		/// </summary>
		public override void OnConnectEvent(MessageReceiver.EventInfo eventInfo) {
			base.OnConnectEvent(eventInfo);
			if (eventInfo.HostID == ServerSocket) {
				OnConnectRival.Invoke();
			}
		}

		public override void OnDisconnectEvent(MessageReceiver.EventInfo eventInfo) {
			base.OnDisconnectEvent(eventInfo);
			if (eventInfo.HostID == ServerSocket) {
				OnDisconnectRival.Invoke();
			}
		}

		public void SendPosition(Vector2 vector2) {
			// если соединение невалидно, то и слать нечего...
			if (!IsConnectionValid) {
				return;
			}
			byte error;
			var sendBuffer = ConvertTools.Vector2ToByteArray(vector2);
			NetworkTransport.Send(
				ClientSocket, ClientConnection, Position2DChannel, sendBuffer, sendBuffer.Length, out error);

		}
		public void SendWasherPosition(Vector2 vector2) {
			// если соединение невалидно, то и слать нечего...
			if (!IsConnectionValid) {
				return;
			}
			byte error;
			var sendBuffer = ConvertTools.Vector2ToByteArray(vector2);
			NetworkTransport.Send(
				ClientSocket, ClientConnection, WasherChannel, sendBuffer, sendBuffer.Length, out error);

		}

		/// <summary>
		/// Packs position and then velocity into one buffer of two TransmittedVector2Size blocks,
		/// with position at offset 0 and velocity directly after it, so the receiver has to read
		/// them in that order.
		/// </summary>
		public void SendWasherPositionAndVelocity(Vector2 position, Vector2 velocity) {
			if (!IsConnectionValid) {
				return;
			}
			byte error;
			var sendBuffer = new byte[Tools.TransmittedVector2Size*2];
			var blockPos = ConvertTools.Vector2ToByteArray(position);
			var blockVel = ConvertTools.Vector2ToByteArray(velocity);
			System.Buffer.BlockCopy(blockPos, 0, sendBuffer, 0, Tools.TransmittedVector2Size);
			System.Buffer.BlockCopy(blockVel, 0, sendBuffer, Tools.TransmittedVector2Size, Tools.TransmittedVector2Size);
			
			NetworkTransport.Send(
				ClientSocket, ClientConnection, WasherChannel, sendBuffer, sendBuffer.Length, out error);
		}

		public void SendByteCommand(byte command) {
			// если соединение невалидно, то и слать нечего...
			if (!IsConnectionValid) {
				return;
			}
			byte error;
			// A command is exactly one byte, so the buffer length and the send size are both 1.
			var sendBuffer = new byte[1];
			sendBuffer[0] = command;
			NetworkTransport.Send(
				ClientSocket, ClientConnection, CommandChannel, sendBuffer, 1, out error);
		}

		public void SyncGameState(GameState gameState) {
			if (!IsConnectionValid) {
				return;
			}
			byte error;
			var sendBuffer = gameState.Serialize();
			NetworkTransport.Send(
				ClientSocket, ClientConnection, GameStateSyncChannel, sendBuffer, sendBuffer.Length, out error);
		}

		/// <summary>
		/// Channel ids come back from the config as bytes. StateUpdate keeps only the newest
		/// position, ReliableSequenced delivers commands in order, ReliableStateUpdate keeps the
		/// latest puck data reliably, and Reliable guarantees game-state delivery without ordering.
		/// </summary>
		protected override void AddChannels(ref ConnectionConfig cc) {
			base.AddChannels(ref cc);

			Position2DChannel = cc.AddChannel(QosType.StateUpdate);
			CommandChannel = cc.AddChannel(QosType.ReliableSequenced);
			WasherChannel = cc.AddChannel(QosType.ReliableStateUpdate);
			GameStateSyncChannel = cc.AddChannel(QosType.Reliable);
		}
	}
}
