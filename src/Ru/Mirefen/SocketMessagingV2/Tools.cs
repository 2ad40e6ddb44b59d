using System;
using System.Text;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;

namespace Ru.Mirefen.SocketMessagingV2 {
	public class Tools {
		public static byte[] GetBytes(string source) {
			return Encoding.UTF8.GetBytes(source);
		}

		/// <summary>
		/// Читает строку до первого нулевого байта: буфер приема дополнен нулями.
		/// </summary>
		public static string GetString(byte[] source) {
			int length = Array.IndexOf(source, (byte)0);
			return Encoding.UTF8.GetString(source, 0, length < 0 ? source.Length : length);
		}

		/// <summary>
		/// Адрес другой стороны соединения из события; false, если транспорт его не дал.
		/// </summary>
		public static bool GetConnectionAddressByEventInfo(BaseMessageReceiver.EventInfo eventInfo, out string address) {
			int port;
			NetworkID network;
			NodeID node;
			byte error;
			NetworkTransport.GetConnectionInfo(eventInfo.HostID, eventInfo.ConnectionID, out address, out port, out network, out node, out error);
			return error == (byte)NetworkError.Ok && !string.IsNullOrEmpty(address);
		}
	}
}
