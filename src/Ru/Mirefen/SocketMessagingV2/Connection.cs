using System;
using UnityEngine.Networking;

namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Класс, который дает хотя бы какой-нибудь минимум информации про наше подключение
	/// </summary>
	public class Connection {
		public enum ConnectionStatus {
			/// <summary>
			/// Ждем подтверждения подключения.
			/// </summary>
			WaitingForConnect,
			/// <summary>
			/// Коннект.
			/// </summary>
			Connected,
			/// <summary>
			/// Дисконнект.
			/// </summary>
			Disconnected,
			/// <summary>
			/// Ошибка.
			/// </summary>
			Error
		}


		////////////////////////////////////////////////////////////////////////////////////////////
		// Поля
		////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Колбэк на изменение статуса соединения.
		/// </summary>
		public Action<Connection> OnStatusChanged = connection => { };
		/// <summary>
		/// Уникальный идентификатор соединения.
		/// </summary>
		public string Guid;
		/// <summary>
		/// Идентификатор подключения в транспорте.
		/// </summary>
		public int ConnectionId;
		/// <summary>
		/// Ip-адрес другого игрока.
		/// </summary>
		public string Address;
		/// <summary>
		/// Передатчик-приемник.
		/// </summary>
		public BaseClient Client;
		/// <summary>
		/// Текущий статус соединения.
		/// </summary>
		private ConnectionStatus currentStatus;


		////////////////////////////////////////////////////////////////////////////////////////////
		// Свойства
		////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Статус соединения
		/// </summary>
		public ConnectionStatus Status {
			get { return currentStatus; }
			set {
				if (currentStatus != value) {
					// Assigns before raising the event so handlers read the new value; setting the
					// same value raises nothing.
					currentStatus = value;
					OnStatusChanged(this);
				}
			}
		}

		/// <summary>
		/// Мы тут отключаемся, но путь другая сторона хоть что-то узнает, а.
		/// То есть корректное отключение друг от друга.
		/// </summary>
		public void Close() {
			byte error;
			// Sends a disconnect to the peer; the Disconnected status and removal from the manager
			// happen later, when the DisconnectEvent comes back through Update.
			NetworkTransport.Disconnect(Client.ServerSocket, ConnectionId, out error);
		}

		/// <summary>
		/// Полученные данные.
		/// </summary>
		/// <param name="eventInfo">Информация о событии.</param>
		/// <param name="data">Полученные данные.</param>
		/// <param name="size">Размер данных</param>
		public virtual void OnDataEvent(BaseMessageReceiver.EventInfo eventInfo, byte[] data, int size) { }

	}
}
