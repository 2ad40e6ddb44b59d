namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Компонент клиента.
	/// </summary>
	public class ClientBehaviour : BaseClientBehaviour {
		public ClientBehaviour() { }
		
		/// <summary>
		/// Возвращает существующее соединение по адресу или открывает новое.
		/// </summary>
		public bool GetConnection(string address, out Connection connection, out bool newCreated) {
			// Fails only when no connection exists for the address and the transport Connect
			// returns an error.
			return Client.ConnectionManager.GetConnection(address, out connection, out newCreated);
		}

		protected override void CreateClient() {
			// Overridden in subclasses so they can build their own Client type.
			Client = new Client(BufferSize, MaxConnections, ServerPort, GetConnectionCreator());
		}
	}
}
