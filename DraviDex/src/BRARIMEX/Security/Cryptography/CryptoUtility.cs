/*
 * One-shot string encryption and decryption that build a SymmetricCrypter, optionally of a chosen
 * algorithm type, from a string key and IV for each call and dispose it afterwards. The byte
 * helpers turn key and IV strings into ASCII bytes and pad short IVs to eight bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BRARIMEX.Security.Cryptography
{
	public static class CryptoUtility
	{
		public static byte[] GetKeyBytes(string key)
		{
			// Characters outside ASCII become '?', so distinct key strings can yield the same
			// bytes.
			return Encoding.ASCII.GetBytes(key);
		}

		public static byte[] GetIVBytes(string iv)
		{
			return GetIVBytes(Encoding.ASCII.GetBytes(iv));
		}

		// hack!!!!
		// just fit des
		// not check length
		public static byte[] GetIVBytes(byte[] bytes)
		{
			if (bytes == null) return new byte[8];
			if (bytes.Length < 8)
			{
				// A 3-byte input becomes an 8-byte array with those bytes first and five zeros
				// after; inputs of 8 or more bytes are returned unchanged.
				var newBytes = new byte[8];
				for (int i = 0; i < bytes.Length; i++)
				{
					newBytes[i] = bytes[i];
				}
				return newBytes;
			}
			return bytes;
		}

		public static string Encrypt(string text, string key, string iv = null)
		{
			if (key == null) throw new System.NullReferenceException("key is null");
			using (var crypter = new SymmetricCrypter(key, iv))
			{
				return crypter.Encrypt(text);
			}
		}

		public static string Encrypt<T>(string text, string key, string iv = null) where T : SymmetricAlgorithm, new()
		{
			if (key == null) throw new System.NullReferenceException("key is null");
			using (var crypter = new SymmetricCrypter<T>(key, iv))
			{
				return crypter.Encrypt(text);
			}
		}

		public static string Decrypt(string cipher, string key, string iv = null)
		{
			if (key == null) throw new System.NullReferenceException("key is null");
			using (var crypter = new SymmetricCrypter(key, iv))
			{
				return crypter.Decrypt(cipher);
			}
		}

		public static string Decrypt<T>(string cipher, string key, string iv = null) where T : SymmetricAlgorithm, new()
		{
			if (key == null) throw new System.NullReferenceException("key is null");
			using (var crypter = new SymmetricCrypter<T>(key, iv))
			{
				return crypter.Decrypt(cipher);
			}
		}
	}
}
