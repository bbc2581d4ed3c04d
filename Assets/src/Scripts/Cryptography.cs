using System;
using System.Security.Cryptography;
using System.Text;

// String crypto of the client: saved data and the settings' server credentials are kept encrypted (AES, base64 text).
public static class Cryptography
{
	/// <summary>
	/// SHA-256 gives the 32 bytes of an AES-256 key and MD5 the 16 bytes of the CBC IV. Changing
	/// either string makes every saved cipher text unreadable.
	/// </summary>
	static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("GarbeRio.Extraordinaries.SaveData"));
	static readonly byte[] iv = MD5.HashData(Encoding.UTF8.GetBytes("GarbeRio.Extraordinaries.IV"));

	// The same text gives the same cipher text, so that encrypted names can be used as keys.
	public static string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv));
		}
	}

	public static string Decrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			// Throws on text that is not base64, or that was not made with this key and IV.
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), iv));
		}
	}

	public static string EncodeBase64(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	public static string DecodeBase64(string text)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(text));
	}
}
