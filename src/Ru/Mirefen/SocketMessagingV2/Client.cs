namespace Ru.Mirefen.SocketMessagingV2 {

	/// <summary>
	/// Проксюшка для клиента. Тут ничего вроде нет.
	/// </summary>
	public class Client : NetworkDiscoveryClient {
		/// <summary>
		/// Adds nothing; it forwards every argument to NetworkDiscoveryClient.
		/// </summary>
		public Client(int bufferSize, int maxConnections, int serverPort, ConnectionCreator connectionCreator = null): base(bufferSize, maxConnections, serverPort, connectionCreator) {}
	}
}
