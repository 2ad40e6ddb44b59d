using System;
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using Ru.Mirefen.AirhockeyVR.Networking.Lobby;
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;
using UnityEngine.Networking;

namespace Ru.Mirefen.AirhockeyVR.Networking {
	/// <summary>
	/// Соединение для игры.
	/// </summary>
	public class StormHockeyConnection : Connection {
		////////////////////////////////////////////////////////////////////////////////////////////
		// Поля
		////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Колбэк на получение сообщения от «лобби»-сервера.
		/// </summary>
		public Action<LobbyMessage, Connection> OnReceiveLobbyMessage = (message, connection) => { };
		/// <summary>
		/// Колбэк на получение сообщения о «игра-состоянии»-сервера.
		/// </summary>
		public Action<NetworkGameState, Connection> OnReceiveNetworkGameState = (state, connection) => { };
		/// <summary>
		/// Колбэк на получение сообщения данных с позицией игрока.
		/// </summary>
		public Action<Vector2, Connection> OnReceivePlayerPosition = (vector2, connection) => { };
		/// <summary>
		/// Колбэк на получение позиции шайбы.
		/// </summary>
		public Action<Vector2, Connection> OnReceiveWasherPosition = (vector2, connection) => { };
		/// <summary>
		/// Колбэк на получение данных о шайбе.
		/// </summary>
		public Action<Vector2, Vector2, Connection> OnReceiveWasherPositionAndVelocity = (position, velocity, connection) => { };
		/// <summary>
		/// Ссылка на клиент, но уже модный!
		/// </summary>
		private StormHockeyClient stormHockeyClient;
		public RemoteCandidate RemoteCandidate { get; set; }


		////////////////////////////////////////////////////////////////////////////////////////////
		// Свойства
		////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Клиент, приведенный к StormHockeyClient.
		/// </summary>
		private StormHockeyClient StormClient => stormHockeyClient ?? (stormHockeyClient = (StormHockeyClient)Client);


		////////////////////////////////////////////////////////////////////////////////////////////
		// Методы
		////////////////////////////////////////////////////////////////////////////////////////////
	
		/// <summary>
		/// Отправить данные о текущей позиции игрока.
		/// </summary>
		/// <param name="playerPosition">Позиция игрока.</param>
		public void SendPlayerPosition(Vector2 playerPosition) {
			Tools.SendVector2(playerPosition, StormClient.ServerSocket, ConnectionId, StormClient.PlayerPositionChannel);
		}

		/// <summary>
		/// Отправка позиции шайбы.
		/// </summary>
		/// <param name="washerPosition"></param>
		public void SendWasherPosition(Vector2 washerPosition) {
			Tools.SendVector2(washerPosition, StormClient.ServerSocket, ConnectionId, StormClient.WasherPositionChannel);
		}

		/// <summary>
		/// Отправка полной информации об шайбе.
		/// </summary>
		/// <param name="position">Позиция.</param>
		/// <param name="velocity">Вектор скорости.</param>
		public void SendWasherPositionAndVelocity(Vector2 position, Vector2 velocity) {
			// The position goes first and the velocity second, which is the order the receiving
			// side reads back.
			var arrayToSend = new[] {position, velocity};
			Tools.SendVector2Array(StormClient.ServerSocket, ConnectionId, StormClient.WasherPositionAndVelocityChannel, arrayToSend);
		}

		/// <summary>
		/// Отправка информации об состоянии игры.
		/// </summary>
		/// <param name="state">Состояние игры.</param>
		public void SendNetworkGameState(NetworkGameState state) {
			Tools.SendNetworkGameState(state, StormClient.ServerSocket, ConnectionId, StormClient.NetworkGameStateSyncChannel);
		}

		/// <summary>
		/// Отправка сообщения "Лобби". Касается небольшого количества команд на стадии загрузки игры.
		/// </summary>
		/// <param name="message">Сообщение.</param>
		/// <param name="errorCallback">Колбэк на ошибку. Может и не быть.</param>
		public void SendLobbyMessage(LobbyMessage message, Action<byte> errorCallback = null) {
			byte error;
			// The command is a single byte, so a LobbyMessage value has to fit in 0–255.
			Tools.SendByteCommand((byte)message, StormClient.ServerSocket, ConnectionId, StormClient.LobbyMessageChannel, out error);
			if (errorCallback != null) {
				// The error is passed to the callback even on success, where it is 0.
				errorCallback(error);
			}
		}


		/// <summary>
		/// События на получение данных.
		/// </summary>
		/// <param name="eventInfo">Информация о событии.</param>
		/// <param name="data">Данные.</param>
		/// <param name="size">Размер данных.</param>
		public override void OnDataEvent(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) {
			base.OnDataEvent(eventInfo, data, size);
			// Data on any channel not listed here is ignored.
			if (eventInfo.ChannelID == StormClient.LobbyMessageChannel) {
				HandleLobbyMessageChannel(eventInfo, data, size);
			} else if (eventInfo.ChannelID == StormClient.NetworkGameStateSyncChannel) {
				HandleNetworkGameStateSync(eventInfo, data, size);
			} else if (eventInfo.ChannelID == StormClient.PlayerPositionChannel) {
				HandlePlayerPositionChannel(eventInfo, data, size);
			} else if (eventInfo.ChannelID == StormClient.WasherPositionChannel) {
				HandleWasherPositionChannel(eventInfo, data, size);
			} else if (eventInfo.ChannelID == StormClient.WasherPositionAndVelocityChannel) {
				HandleWasherPositionAndVelocityChannel(eventInfo, data, size);
			}
		}

		private void HandleLobbyMessageChannel(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) {
			// Only data[0] is read; a zero-length message yields the zero left in the receive
			// buffer.
			OnReceiveLobbyMessage((LobbyMessage)data[0], this);
		}

		private void HandleNetworkGameStateSync(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) {
			OnReceiveNetworkGameState(NetworkGameState.Deserialize(data), this);
		}

		private void HandlePlayerPositionChannel(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) {
			// Unlike the puck channel, the size is not checked here.
			OnReceivePlayerPosition(SocketMessaging.ConvertTools.ByteArrayToVector2(data), this);
		}

		private void HandleWasherPositionChannel(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) {
			// 8 bytes hold one Vector2 as two 4-byte floats.
			if (size == 8) {
				OnReceiveWasherPosition(SocketMessaging.ConvertTools.ByteArrayToVector2(data), this);
			}
		}

		private void HandleWasherPositionAndVelocityChannel(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) {
			// Integer division lets 16–23 bytes through, e.g. a size of 20 gives 20 / 8 = 2; only
			// the first two vectors are read.
			if (size / 8 == 2) {
				var result = SocketMessaging.ConvertTools.ByteArrayToVector2Array(data);
				OnReceiveWasherPositionAndVelocity(result[0], result[1], this);
			}
		}

	}
}
