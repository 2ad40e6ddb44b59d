using UnityEngine;

namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Компонент, который держит клиент и крутит его каждый кадр.
	/// </summary>
	public class BaseClientBehaviour : MonoBehaviour {
		public int BufferSize = 1024;
		public int MaxConnections = 8;
		public int ServerPort = 7777;

		private BaseClient client;

		/// <summary>
		/// Клиент создается при первом обращении, кто бы ни спросил первым.
		/// </summary>
		public BaseClient Client {
			get {
				if (client == null) {
					CreateClient();
				}
				return client;
			}
			protected set { client = value; }
		}

		protected virtual void CreateClient() {
			Client = new BaseClient(BufferSize, MaxConnections, ServerPort, GetConnectionCreator());
		}

		protected virtual ConnectionCreator GetConnectionCreator() {
			return null;
		}

		private void Update() {
			Client.Update();
		}
	}
}
