/*
 * Factory that returns StormHockeyConnection in place of the base Connection, each with a fresh
 * random Guid, so game channel dispatch applies to every connection it creates.
 */
using Ru.Mirefen.SocketMessagingV2;

namespace Ru.Mirefen.AirhockeyVR.Networking {
	public class StormHockeyConnectionCreator : ConnectionCreator {
		public override Connection CreateConnection(int connectionId, Connection.ConnectionStatus status, string address, BaseClient client) {
			return new StormHockeyConnection {
				ConnectionId = connectionId,
				Guid = System.Guid.NewGuid().ToString(),
				Status = status,
				Address = address,
				Client = client,
			};
		}
	}
}
