using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES string cipher used for the battle log, the tag master and the encrypted save files.
/// The key is a text of any length: its SHA-256 digest is the 256-bit AES key. Each cipher text is
/// Base64 of a random 16-byte IV followed by the CBC/PKCS7 cipher bytes of the UTF-8 plain text.
/// </summary>
public static class AESCrypt
{
	const int IvSize = 16;

	static byte[] MakeKey(string key)
	{
		using (SHA256 sha = SHA256.Create())
		{
			return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
		}
	}

	/// <summary>
	/// Encrypts plain (null counts as empty) with key and returns the Base64 cipher text.
	/// </summary>
	public static string EncryptString(string plain, string key)
	{
		byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
		using (Aes aes = Aes.Create())
		{
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = MakeKey(key);
			aes.GenerateIV();
			using (ICryptoTransform enc = aes.CreateEncryptor())
			{
				byte[] body = enc.TransformFinalBlock(data, 0, data.Length);
				byte[] all = new byte[IvSize + body.Length];
				Buffer.BlockCopy(aes.IV, 0, all, 0, IvSize);
				Buffer.BlockCopy(body, 0, all, IvSize, body.Length);
				return Convert.ToBase64String(all);
			}
		}
	}

	/// <summary>
	/// Decrypts a cipher text made by EncryptString with the same key. A text that is not Base64,
	/// too short, or made with another key throws (FormatException or CryptographicException).
	/// </summary>
	public static string DecryptString(string cipher, string key)
	{
		byte[] all = Convert.FromBase64String(cipher ?? string.Empty);
		if (all.Length < IvSize * 2 || (all.Length - IvSize) % IvSize != 0)
		{
			throw new CryptographicException("AESCrypt: cipher text has a wrong length");
		}
		byte[] iv = new byte[IvSize];
		Buffer.BlockCopy(all, 0, iv, 0, IvSize);
		using (Aes aes = Aes.Create())
		{
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = MakeKey(key);
			aes.IV = iv;
			using (ICryptoTransform dec = aes.CreateDecryptor())
			{
				byte[] plain = dec.TransformFinalBlock(all, IvSize, all.Length - IvSize);
				return Encoding.UTF8.GetString(plain);
			}
		}
	}
}
