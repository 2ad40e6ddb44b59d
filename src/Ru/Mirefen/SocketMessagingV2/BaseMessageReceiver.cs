using System;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessagingV2 {

	/// <summary>
	/// А вот эта штука делает всю тяжелую работу.
	/// </summary>
	public class BaseMessageReceiver {
		////////////////////////////////////////////////////////////////////////////////////////////
		// Поля
		////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Сообщения от локальной системы о том, что мы удачно подключились к чьей-то игре.
		/// </summary>
		private Action<EventInfo> onConnectedEventCallback;
		/// <summary>
		/// Сообщения о разрыве соединения.
		/// </summary>
		private Action<EventInfo> onDisconnectEventCallback;
		/// <summary>
		/// Сообщения с данными от кого-то кому-то.
		/// </summary>
		private Action<EventInfo, byte[], int> onDataEventCallback;
		/// <summary>
		/// Входящие широковещательные сообщения.
		/// </summary>
		private Action<string, string> onReceivedBroadcastCallback;


		////////////////////////////////////////////////////////////////////////////////////////////
		// Инициализация
		////////////////////////////////////////////////////////////////////////////////////////////
	
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="bufferSize">Размер буфера для пакетов</param>
		/// <param name="onConnectedEventCallback">Колбэк на совершение коннекта.</param>
		/// <param name="onDisconnectEventCallback">Колбэк на разрыв соединения.</param>
		/// <param name="onDataEventCallback">Колбэк на получение данных.</param>
		/// <param name="onReceivedBroadcastCallback">Колбэк на широковещательные пакеты.</param>
		public BaseMessageReceiver(int bufferSize,
									Action<EventInfo> onConnectedEventCallback,
									Action<EventInfo> onDisconnectEventCallback,
									Action<EventInfo, byte[], int> onDataEventCallback,
									Action<string, string> onReceivedBroadcastCallback) {
			BufferSize = bufferSize;
			this.onConnectedEventCallback = onConnectedEventCallback;
			this.onDisconnectEventCallback = onDisconnectEventCallback;
			this.onDataEventCallback = onDataEventCallback;
			this.onReceivedBroadcastCallback = onReceivedBroadcastCallback;
		}

		/// <summary>
		/// Размер буфера для пакетов.
		/// </summary>
		public int BufferSize { get; private set; }

		/// <summary>
		/// Каждый "тик" принимаем все накопившиеся пакеты
		/// и раздаем их по колбэкам.
		/// </summary>
		public virtual void Update() {
			NetworkEventType recData;
			// Drains the whole transport queue each tick and stops only when Receive reports
			// Nothing, so one call can fire many callbacks.
			do {
				int recHostID;
				int recConnectionID;
				int recChannelID;
				int dataSize;
				byte error;
				// A new buffer per event, because data callbacks receive this array directly and
				// could keep it past the next Receive call.
				byte[] buffer = new byte[BufferSize];
				recData = NetworkTransport.Receive(
					out recHostID, out recConnectionID, out recChannelID, buffer, BufferSize, out dataSize, out error);
				// Built for every event, including Nothing; only the switch below decides whether
				// anything is dispatched.
				EventInfo eventInfo = new EventInfo {
					HostID = recHostID,
					ConnectionID = recConnectionID,
					ChannelID = recChannelID,
					Error = error
				};

				switch (recData) {
					case NetworkEventType.Nothing:
						break;
					case NetworkEventType.ConnectEvent:
						onConnectedEventCallback(eventInfo);
						break;
					case NetworkEventType.DataEvent:
						// dataSize bytes are valid, and the rest of the buffer up to BufferSize is
						// zeros, so handlers must use the size, not the array length.
						onDataEventCallback(eventInfo, buffer, dataSize);
						break;
					case NetworkEventType.DisconnectEvent:
						onDisconnectEventCallback(eventInfo);
						break;
					case NetworkEventType.BroadcastEvent:
						HandleBroadcastEvent(eventInfo);
						break;
				}
			} while (recData != NetworkEventType.Nothing);
		}

		/// <summary>
		/// Структурка с инфой о событии.
		/// </summary>
		public struct EventInfo {
			public int HostID;
			public int ConnectionID;
			public int ChannelID;
			public byte Error;

			public override string ToString() {
				// Error is shown as its NetworkError name, e.g. 0 prints as Ok.
				return "HostId = " + HostID +
					   " ConnectionID = " + ConnectionID +
					   " ChannelID = " + ChannelID + " " + (NetworkError)Error;
			}
		}

		/// <summary>
		/// Лобби-сообщения. Эдакие широковещательные пакеты.
		/// </summary>
		/// <param name="eventInfo"></param>
		private void HandleBroadcastEvent(EventInfo eventInfo) {
			byte[] buffer = new byte[BufferSize];
			byte error;
			int messageSize;
			// The message length comes back in messageSize but is not used; the whole zero-padded
			// buffer goes on to Tools.GetString.
			NetworkTransport.GetBroadcastConnectionMessage(eventInfo.HostID, buffer, BufferSize, out messageSize,
				out error);
			string address;
			int port;
			// The error from both broadcast calls is ignored, so the callback fires even if either
			// call failed.
			NetworkTransport.GetBroadcastConnectionInfo(eventInfo.HostID, out address, out port, out error);
			onReceivedBroadcastCallback(address, Tools.GetString(buffer));
		}
	}
}
