/*
 * Packs Vector2 values into bytes and back as pairs of 4-byte floats, x first, in the machine's
 * byte order, for use as message payloads.
 */
using System;
using UnityEngine;

namespace Ru.Mirefen.SocketMessaging {
	/// <summary>
	/// A Vector2 travels as 8 bytes: x then y, each a 4-byte float.
	/// </summary>
	public class ConvertTools {
		public static byte[] Vector2ToByteArray(Vector2 vector) {
			byte[] result = new byte[8];
			Buffer.BlockCopy(new[] { vector.x, vector.y }, 0, result, 0, 8);
			return result;
		}

		public static Vector2 ByteArrayToVector2(byte[] data) {
			return new Vector2(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4));
		}

		public static Vector2[] ByteArrayToVector2Array(byte[] data) {
			// data.Length / 8 * 2 drops trailing bytes that don't make a whole vector: 20 bytes
			// give 4 floats, that is 2 vectors.
			float[] floats = new float[data.Length / 8 * 2];
			Buffer.BlockCopy(data, 0, floats, 0, floats.Length * 4);
			Vector2[] result = new Vector2[floats.Length / 2];
			for (int i = 0; i < result.Length; i++) {
				result[i] = new Vector2(floats[i * 2], floats[i * 2 + 1]);
			}
			return result;
		}
	}
}
