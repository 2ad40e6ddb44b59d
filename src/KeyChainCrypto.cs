/*
 * Converts a text and a secret into a Base64 string with DES, and converts it back. Both
 * directions get the same 8-byte key and IV from the secret through GetKeys, so a string decrypts
 * only with the secret that made it.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class KeyChainCrypto {


	/// <summary>
	/// The key takes the secret's first eight UTF-8 bytes and repeats the last byte when the secret
	/// is shorter. The IV takes the bytes backwards from the end and repeats the first byte. For
	/// "abc": key a b c c c c c c, IV c b a a a a a a.
	/// </summary>
	private static void GetKeys(string secret, out byte[] key, out byte[] iv)
	{
		byte[] pwBytes = System.Text.Encoding.UTF8.GetBytes (secret);
		key = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
		iv = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
		for (int i = 0; i < key.Length; i++) {
			if (pwBytes.Length <= i) {
				key [i] = pwBytes [pwBytes.Length - 1];
			} else {
				key [i] = pwBytes [i];
			}
		}

		for (int i = 0; i < iv.Length; i++) {
			if ((pwBytes.Length - 1 - i) < 0) {
				iv [i] = pwBytes [0];
			} else {
				iv [i] = pwBytes [pwBytes.Length - 1 - i];
			}
		}
	}

	public static string Crypt(string text, string secret) {
		byte[] key, iv;
		GetKeys (secret, out key, out iv);

		SymmetricAlgorithm des = DES.Create();
		ICryptoTransform desEncrypt = des.CreateEncryptor(key, iv);
		byte[] utf = UnicodeEncoding.Unicode.GetBytes(text);
		byte[] data = desEncrypt.TransformFinalBlock(utf,0,utf.Length);
		return Convert.ToBase64String(data);
	}

	public static string Decrypt(string text, string secret) {
		byte[] key, iv;
		GetKeys (secret, out key, out iv);

		SymmetricAlgorithm des = DES.Create();
		ICryptoTransform desDecrypt = des.CreateDecryptor(key, iv);
		byte[] utf = Convert.FromBase64String(text);
		byte[] data = desDecrypt.TransformFinalBlock(utf,0,utf.Length);
		return UnicodeEncoding.Unicode.GetString(data);
	}

}
