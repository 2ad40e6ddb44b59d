using System;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Основа клиента: сокет, соединения и прием сообщений.
	/// </summary>
	public class BaseClient {
		/// <summary>
		/// Колбэк на подключение к нам другого игрока.
		/// </summary>
		public Action<Connection> OnReceiveConnectionCallback = connection => { };
		private MessageReceiver messageReceiver;

		public BaseClient(int bufferSize, int maxConnections, int serverPort, ConnectionCreator connectionCreator = null) {
			BufferSize = bufferSize;
			MaxConnections = maxConnections;
			ServerPort = serverPort;

			NetworkTransport.Init();
			ConnectionConfig config = new ConnectionConfig();
			AddChannels(ref config);
			ServerSocket = NetworkTransport.AddHost(new HostTopology(config, maxConnections), serverPort);

			ConnectionManager = new ConnectionManager(this, connectionCreator);
			ConnectionManager.OnReceiveConnection += connection => OnReceiveConnectionCallback(connection);
			messageReceiver = new MessageReceiver(bufferSize,
				ConnectionManager.OnConnectedEventCallback,
				ConnectionManager.OnDisconnectEventCallback,
				ConnectionManager.OnDataEventCallback,
				OnReceivedBroadcastCallback);
		}

		public int BufferSize { get; private set; }
		public int MaxConnections { get; private set; }
		public int ServerPort { get; private set; }
		/// <summary>
		/// Идентификатор хоста в транспорте.
		/// </summary>
		public int ServerSocket { get; private set; }
		public ConnectionManager ConnectionManager { get; private set; }

		/// <summary>
		/// Принимаем все накопившиеся пакеты.
		/// </summary>
		public void Update() {
			messageReceiver.Update();
		}

		/// <summary>
		/// Каналы добавляются здесь; их порядок должен совпадать у обоих игроков.
		/// </summary>
		protected virtual void AddChannels(ref ConnectionConfig config) { }

		protected virtual void OnReceivedBroadcastCallback(string address, string message) { }
	}
}
