using System;
using System.Security.Cryptography;
using System.Text;

namespace Sticky.Utils
{
	/// <summary>
	/// Keyed hashes and the XOR cipher of the web services.
	/// </summary>
	public static class Encryption
	{
		public enum Type { SHA256 }

		/// <summary>
		/// The keyed hash (HMAC) of the data, as lower-case hex.
		/// </summary>
		public static string Hash(string data, string key, Type type)
		{
			switch (type)
			{
				case Type.SHA256:
					using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
					{
						return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
					}
				default:
					throw new ArgumentException("Unsupported hash type '" + type + "'", "type");
			}
		}

		/// <summary>
		/// XORs each character of the text with the key's, the key repeating; applying it twice gives the text back.
		/// </summary>
		public static string XorCrypt(string text, string key)
		{
			var result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
				result.Append((char)(text[i] ^ key[i % key.Length]));
			return result.ToString();
		}
	}
}
