namespace Ru.Mirefen.SocketMessaging.Test {
	public class Tools {
		/// <summary>
		/// One Vector2: two 4-byte floats.
		/// </summary>
		public const int TransmittedVector2Size = 8;
	}
}
