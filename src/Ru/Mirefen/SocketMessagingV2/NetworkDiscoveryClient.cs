using System;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Штука для поиска игроков в локальной сети.
	/// </summary>
	public class NetworkDiscoveryClient : BaseClient {
		////////////////////////////////////////////////////////////////////////////////////////////
		// Константы широковещания.
		////////////////////////////////////////////////////////////////////////////////////////////
		
		/// <summary>
		/// Ключ широковещания.
		/// </summary>
		private const int BroadcastKey = 2222;
		/// <summary>
		/// Версия и подверсия широковещания.
		/// </summary>
		private const int BroadcastVersion = 1;
		/// <summary>
		/// Key, version and subversion must match on both peers, or their broadcasts are not
		/// received.
		/// </summary>
		private const int BroadcastSubVersion = 1;
		/// <summary>
		/// Интервал между отправками широковещательных пакетов (мс).
		/// </summary>
		private const int BroadcastInterval = 250;


		////////////////////////////////////////////////////////////////////////////////////////////
		// Поля
		////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Колбэк на получение широковещательного пакета.
		/// </summary>
		public Action<string, string> OnReceiveBroadcast = (address, message) => { };
		/// <summary>
		/// Информация
		/// </summary>
		public BroadcastData BroadcastData { get; set; }
		/// <summary>
		/// Состояние выхода в эфир.
		/// </summary>
		public bool IsDiscovering { get; private set; }
		/// <summary>
		/// Буфер с сериализованной информацией, которая рассылается
		/// каждый интервал.
		/// </summary>
		private byte[] msgOutBuffer;

		/// <summary>
		/// Конструктор клиента
		/// </summary>
		public NetworkDiscoveryClient(int bufferSize, int maxConnections, int serverPort, ConnectionCreator connectionCreator = null) : base(bufferSize, maxConnections, serverPort, connectionCreator) {
			// The credentials decide which broadcasts this socket accepts; the error is ignored.
			byte error;
			NetworkTransport.SetBroadcastCredentials(ServerSocket, BroadcastKey, BroadcastVersion, BroadcastSubVersion, out error);
		}


		/// <summary>
		/// Запускает рассылку информации о себе в локальной сети.
		/// </summary>
		public void StartNetworkDiscovery() {
			// BroadcastData must be set before this call; the payload is taken once, so later
			// changes do not go out until discovery restarts.
			msgOutBuffer = Tools.GetBytes(BroadcastData.Serialize());
			try {
				byte error;
				// The same payload is sent every 250 ms to ServerPort until StopNetworkDiscovery.
				if (!NetworkTransport.StartBroadcastDiscovery(ServerSocket, ServerPort, BroadcastKey, BroadcastVersion, BroadcastSubVersion, msgOutBuffer, msgOutBuffer.Length, BroadcastInterval, out error)) {
					IsDiscovering = false;
				} else {
					IsDiscovering = true;
				}
			} catch (Exception) {
				// Any exception counts as a failed start and is swallowed, leaving only
				// IsDiscovering to show it.
				IsDiscovering = false;
			}
		}

		public void StopNetworkDiscovery() {
			// Cleared first, so the flag reads false even when the transport reports no running
			// broadcast.
			IsDiscovering = false;
			if (NetworkTransport.IsBroadcastDiscoveryRunning()) {
				NetworkTransport.StopBroadcastDiscovery();
			}
		}

		/// <summary>
		/// Вызывает колбэк на получение широковещательного пакета.
		/// </summary>
		/// <param name="address">Адрес отправителя</param>
		/// <param name="message">Сообщение на рассмотрение</param>
		protected override void OnReceivedBroadcastCallback(string address, string message) {
			// Base handling runs before subscribers are notified.
			base.OnReceivedBroadcastCallback(address, message);
			OnReceiveBroadcast(address, message);
		}
	}
}
