/*
 * Client that reserves five extra transport channels on top of the base ones and keeps their ids,
 * which StormHockeyConnection uses both to choose the send channel and to route each incoming
 * packet by ChannelID.
 */
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;
using UnityEngine.Networking;

namespace Ru.Mirefen.AirhockeyVR.Networking {
	public class StormHockeyClient : Client {
		public StormHockeyClient(int bufferSize, int maxConnections, int serverPort, ConnectionCreator connectionCreator = null) : base(bufferSize, maxConnections, serverPort, connectionCreator) {
		}

		public int LobbyMessageChannel { get; private set; }
		public int NetworkGameStateSyncChannel { get; private set; }
		public int PlayerPositionChannel { get; private set; }
		public int WasherPositionChannel { get; private set; }
		public int WasherPositionAndVelocityChannel { get; private set; }

		protected override void AddChannels(ref ConnectionConfig cc) {
			base.AddChannels(ref cc);
			LobbyMessageChannel = cc.AddChannel(QosType.ReliableSequenced);
			NetworkGameStateSyncChannel = cc.AddChannel(QosType.ReliableSequenced);
			// The three position streams use StateUpdate, which is unreliable and keeps only the
			// newest message; lobby and game-state traffic uses ReliableSequenced for ordered,
			// guaranteed delivery.
			PlayerPositionChannel = cc.AddChannel(QosType.StateUpdate);
			WasherPositionChannel = cc.AddChannel(QosType.StateUpdate);
			WasherPositionAndVelocityChannel = cc.AddChannel(QosType.StateUpdate);
		}
	}
}
