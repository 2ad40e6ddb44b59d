using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Класс, который контролит соединения.
	/// Он позволяет подключиться клиенту из локальной сети после получения широковещательного пакета.
	/// </summary>
	public class ConnectionManager : ConnectionManagerDataLayer {
		public Action<Connection> OnReceiveConnection = connection => { };
		/// <summary>
		/// Ссылка на клиент.
		/// </summary>
		public BaseClient Client { get; private set; }
		private ConnectionCreator connectionCreator;

		public ConnectionManager(BaseClient client, ConnectionCreator connectionCreator = null) {
			Client = client;
			this.connectionCreator = connectionCreator ?? new ConnectionCreator();
		}

		/// <summary>
		/// Запрос подключения: возвращает существующее соединение или открывает новое.
		/// </summary>
		public bool GetConnection(string address, out Connection connection, out bool newCreated) {
			// Connections are keyed by address, so at most one exists per peer address whatever
			// its status.
			var verifiableConnection = FindValidConnection(address);
			if (verifiableConnection != null) {
				connection = verifiableConnection;
				newCreated = false;
				return true;
			}

			newCreated = false;
			// The new connection is stored as WaitingForConnect until OnConnectedEventCallback
			// marks it Connected.
			bool canOpenConnection = OpenConnection(address, out connection);
			if (canOpenConnection) {
				newCreated = true;
				AddConnection(address, connection);
			}

			return canOpenConnection;
		}

		/// <summary>
		/// Колбэчек на отключение.
		/// </summary>
		/// <param name="eventInfo"></param>
		public void OnDisconnectEventCallback(BaseMessageReceiver.EventInfo eventInfo) {
			// Looks up by address when the event gives one, otherwise by the transport connection
			// id.
			var verifiableConnection = FindValidConnectionByEventInfo(eventInfo);
			if (verifiableConnection != null) {
				// Status changes before removal, so status handlers still see the connection held
				// in the manager.
				verifiableConnection.Status = Connection.ConnectionStatus.Disconnected;
				RemoveConnection(verifiableConnection);
			} else {
				Debug.LogWarning("What The Hell?");
			}
		}

		/// <summary>
		/// Здесь происходит события на совершение коннекта.
		/// </summary>
		/// <param name="eventInfo">Информация о событии.</param>
		public void OnConnectedEventCallback(BaseMessageReceiver.EventInfo eventInfo) {
			var verifiableConnection = FindValidConnectionByEventInfo(eventInfo);
			if (verifiableConnection != null) {
				verifiableConnection.Status = Connection.ConnectionStatus.Connected;
			} else {
				// No known connection means the peer connected to us; it is created already
				// Connected and announced through OnReceiveConnection.
				string address;
				Tools.GetConnectionAddressByEventInfo(eventInfo, out address);
				verifiableConnection = CreateConnection(
					eventInfo.ConnectionID, Connection.ConnectionStatus.Connected, address);
				AddConnection(address, verifiableConnection);
				OnReceiveConnection(verifiableConnection);
			}
		}

		/// <summary>
		/// Здесь происходит события на получение сообщения.
		/// </summary>
		/// <param name="eventInfo">Информация о событии.</param>
		/// <param name="data">Данные.</param>
		/// <param name="size">Размер данных.</param>
		public void OnDataEventCallback(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) {
			// Matched by connection id only; data for an unknown id is dropped without notice.
			var verifiableConnection = FindValidConnectionByConnectionId(eventInfo.ConnectionID);
			if (verifiableConnection != null) {
				verifiableConnection.OnDataEvent(eventInfo, data, size);
			}
		}

		/// <summary>
		/// Создает новый объект коннекшн по Адрессу, если коннекшн удачен :)
		/// </summary>
		/// <param name="address">Адрес.</param>
		/// <param name="connection">Коннект.</param>
		/// <returns></returns>
		private bool OpenConnection(string address, out Connection connection) {
			int connectionId;
			bool isValid = AttemptConnect(address, out connectionId);
			if (isValid) {
				connection = CreateConnection(connectionId,
					Connection.ConnectionStatus.WaitingForConnect, address);
				return true;
			}

			connection = null;
			return false;
		}

		/// <summary>
		/// Фабрик метод для ConnectionCreator
		/// </summary>
		private Connection CreateConnection(int connectionId, Connection.ConnectionStatus status, string address) {
			return connectionCreator.CreateConnection(connectionId, status, address, Client);
		}

		/// <summary>
		/// Попытка подключиться.
		/// Проверяет успешность по коду ошибки.
		/// </summary>
		private bool AttemptConnect(string address, out int connectionId) {
			byte error;
			// Exception configuration id 0; connectionId is meaningful only when error is
			// NetworkError.Ok.
			connectionId = NetworkTransport.Connect(Client.ServerSocket, address, Client.ServerPort, 0, out error);
			if (error == (byte)NetworkError.Ok) {  
				return true;
			}

			return false;
		}
	}
}
