/*
 * Encrypts and decrypts strings with AES under a password-derived key, as Base64 text whose first
 * 16 bytes are the IV. Both directions use CreateAes, so one password and the fixed salt always
 * yield the same key while each encryption gets a new IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// パスワードによる文字列の暗号化・復号クラスです (AES、Base64 文字列)。
	/// </summary>
	public static class CipherUtility
	{
		private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SPRobot.CipherUtility");

		/// <summary>
		/// 暗号化する。先頭に IV を付けて Base64 にする。
		/// </summary>
		public static string EncryptString(string text, string pass)
		{
			using (var aes = CreateAes(pass))
			using (var ms = new MemoryStream())
			{
				ms.Write(aes.IV, 0, aes.IV.Length);
				using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					var bytes = Encoding.UTF8.GetBytes(text);
					cs.Write(bytes, 0, bytes.Length);
				}
				// Read after the CryptoStream is disposed, which writes the final padded block;
				// e.g. 5 UTF-8 bytes become 16 cipher bytes plus the 16-byte IV, 32 bytes before
				// Base64.
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		/// <summary>
		/// 復号する。パスワードが違う場合や壊れた文字列は例外になる。
		/// </summary>
		public static string DecryptString(string text, string pass)
		{
			var data = Convert.FromBase64String(text);
			using (var aes = CreateAes(pass))
			{
				// BlockSize is 128 bits, so the first 16 bytes are the IV, replacing the random
				// one CreateAes generated.
				var iv = new byte[aes.BlockSize / 8];
				Array.Copy(data, iv, iv.Length);
				aes.IV = iv;
				using (var decryptor = aes.CreateDecryptor())
				{
					var bytes = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(bytes);
				}
			}
		}

		private static Aes CreateAes(string pass)
		{
			var aes = Aes.Create();
			using (var key = new Rfc2898DeriveBytes(pass, Salt, 1000))
			{
				aes.Key = key.GetBytes(32);
			}
			aes.GenerateIV();
			return aes;
		}
	}
}
