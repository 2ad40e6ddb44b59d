namespace Ru.Mirefen.SocketMessagingV2 {
	/// <summary>
	/// Просто контейнер.
	/// </summary>
	public class RemoteCandidate {
		/// <summary>
		/// Адрес.
		/// </summary>
		public string Address;
		/// <summary>
		/// Время последнего обновления.
		/// </summary>
		public float LastUpdateTime;
		/// <summary>
		/// Полученная широковещательная информация.
		/// </summary>
		public BroadcastData BroadcastData;
	}
}
