using System.Collections.Generic;
using System.Linq;

namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Класс – навигатор в мире соединений.
	/// </summary>
	public class ConnectionManagerDataLayer {
		////////////////////////////////////////////////////////////////////////////////////////////
		// Поля
		////////////////////////////////////////////////////////////////////////////////////////////
		private Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
		/// <summary>
		/// Flat copy of the dictionary values for search by connection id; rebuilt after every add
		/// or remove.
		/// </summary>
		private List<Connection> cachedConnections = new List<Connection>();


		////////////////////////////////////////////////////////////////////////////////////////////
		// Таинства тайных соединений.
		////////////////////////////////////////////////////////////////////////////////////////////
	
		/// <summary>
		/// Добавление соединения.
		/// </summary>
		/// <param name="address">Адрес.</param>
		/// <param name="connection">Собственно Соединение.</param>
		protected void AddConnection(string address, Connection connection) {
			// Dictionary.Add throws on a duplicate address, so callers must check
			// FindValidConnection first.
			connections.Add(address, connection);
			RevalidateCachedConnections();
		}

		/// <summary>
		/// Удаление соединения (По Соединению).
		/// </summary>
		/// <param name="connection">Соединение.</param>
		protected void RemoveConnection(Connection connection) {
			// Removed by Address, so the Address field must not be changed after the connection is
			// added.
			connections.Remove(connection.Address);
			RevalidateCachedConnections();
		}

		/// <summary>
		/// Метод поиска соединения по адрессу.
		/// </summary>
		/// <param name="address">Адрес aka ip-address.</param>
		/// <returns>Соединение.</returns>
		protected Connection FindValidConnection(string address) {
			return connections.ContainsKey(address) ? connections[address] : null;
		}

		/// <summary>
		/// Метод поиска нужного соединения по информации, полученной при получении Эвента.
		/// Ищет по адресу, а если его не получить – по айдишнику соединения.
		/// </summary>
		/// <param name="eventInfo">Информация о событии.</param>
		/// <returns>Соединение.</returns>
		protected Connection FindValidConnectionByEventInfo(BaseMessageReceiver.EventInfo eventInfo) {
			string address;
			bool isValid = Tools.GetConnectionAddressByEventInfo(eventInfo, out address);
			return isValid ? FindValidConnection(address) : FindValidConnectionByConnectionId(eventInfo.ConnectionID);
		}

		/// <summary>
		/// Поиск соединения по ID.  
		/// </summary>
		/// <param name="connectionId">Идентификатор соединения.</param>
		/// <returns>Connection.</returns>
		protected Connection FindValidConnectionByConnectionId(int connectionId) {
			// Returns the first match or null; connection ids can repeat across host sockets, and
			// only the id is compared.
			return cachedConnections.Find(x => x.ConnectionId == connectionId);
		}

		/// <summary>
		/// Обновляет "Кеш" соединений.
		/// </summary>
		private void RevalidateCachedConnections() {
			cachedConnections = connections.Values.ToList();
		}
	}
}
