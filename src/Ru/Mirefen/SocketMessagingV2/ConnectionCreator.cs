/*
 * Default connection factory; subclasses override CreateConnection to return derived Connection
 * types.
 */
using System;

namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Ну, это типа фабрика.
	/// </summary>
	public class ConnectionCreator {
		public ConnectionCreator() {}

		/// <summary>
		/// Создает соединение.
		/// </summary>
		public virtual Connection CreateConnection(int connectionId, Connection.ConnectionStatus status, string address, BaseClient client) {
			// Setting Status goes through the property setter, so any status other than the
			// default WaitingForConnect raises OnStatusChanged while it still holds the empty
			// handler.
			return new Connection {
				ConnectionId = connectionId,
				Guid = System.Guid.NewGuid().ToString(),
				Status = status,
				Address = address,
				Client = client,
			};
		}
	}
}
