/*
 * String and byte helpers over ICrypter: text is encoded (UTF-8 by default), pushed through the
 * crypter's encrypting stream into memory and returned as Base64, and decryption reverses each
 * step. CryptoTransformExtensions runs a raw ICryptoTransform the same way through a write-mode
 * CryptoStream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BRARIMEX.Security.Cryptography
{
	public static class CrypterExtensions
	{
		public static string Encrypt(this ICrypter crypter, string text, Encoding encoding = null)
		{
			var mEncoding = encoding ?? Encoding.UTF8;
			var data = mEncoding.GetBytes(text);
			var enc = Encrypt(crypter, data);
			// Base64 keeps arbitrary cipher bytes representable as text; Decrypt must be given the
			// same encoding to get the original string back.
			return Convert.ToBase64String(enc);
		}

		public static byte[] Encrypt(this ICrypter crypter, params byte[] buffer)
		{
			// Because the parameter is params, a call with no bytes passes an empty array.
			return Encrypt(crypter, buffer, 0, buffer.Length);
		}

		public static byte[] Encrypt(this ICrypter crypter, byte[] buffer, int offset, int count)
		{
			using (var ms = new MemoryStream())
			{
				using (var stream = crypter.Encrypt(ms))
				{
					stream.Write(buffer, offset, count);
					return ms.ToArray();
				}
			}
		}

		public static string Decrypt(this ICrypter crypter, string cipher, Encoding encoding = null)
		{
			var mEncoding = encoding ?? Encoding.UTF8;
			// Input that is not valid Base64 throws FormatException before the crypter is used.
			var data = Convert.FromBase64String(cipher);
			byte[] dec = Decrypt(crypter, data);
			return mEncoding.GetString(dec);
		}

		public static byte[] Decrypt(this ICrypter crypter, params byte[] buffer)
		{
			return Decrypt(crypter, buffer, 0, buffer.Length);
		}

		public static byte[] Decrypt(this ICrypter crypter, byte[] buffer, int offset, int count)
		{
			using (var ms = new MemoryStream())
			{
				using (var stream = crypter.Decrypt(ms))
				{
					stream.Write(buffer, offset, count);
					return ms.ToArray();
				}
			}
		}
	}

	public static class CryptoTransformExtensions
	{
		public static byte[] TransformBytes(this ICryptoTransform cryptoTransform, params byte[] buffer)
		{
			return TransformBytes(cryptoTransform, buffer, 0, buffer.Length);
		}

		public static byte[] TransformBytes(this ICryptoTransform cryptoTransform, byte[] buffer, int offset, int count)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (CryptoStream stream = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
				{
					stream.Write(buffer, offset, count);
				}
				// The CryptoStream is disposed first so its final block reaches ms; ToArray still
				// works on the closed MemoryStream.
				return ms.ToArray();
			}
		}
	}
}
