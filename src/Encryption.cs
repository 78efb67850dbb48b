using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES for the save file and its name. The IV is fixed, so the same text always gives the same
/// output; the Base64 output uses '-' and '_' in place of '+' and '/', so it is safe as a file name.
/// </summary>
public static class Encryption {

	private const string KEY = "k7Qz2LmV9xR4pT1wN8bY5cF3hJ6dS0aE";
	private const string IV = "Gq4Xw9Zt2Lp7Rk3M";

	public static string EncryptString(string text) {
		using (Aes aes = CreateAes()) {
			byte[] plain = Encoding.UTF8.GetBytes(text);
			byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
			return Convert.ToBase64String(cipher).Replace('+', '-').Replace('/', '_');
		}
	}

	public static string DecryptString(string text) {
		using (Aes aes = CreateAes()) {
			byte[] cipher = Convert.FromBase64String(text.Replace('-', '+').Replace('_', '/'));
			byte[] plain = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
			return Encoding.UTF8.GetString(plain);
		}
	}

	private static Aes CreateAes() {
		Aes aes = Aes.Create();
		aes.Key = Encoding.ASCII.GetBytes(KEY);
		aes.IV = Encoding.ASCII.GetBytes(IV);
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		return aes;
	}
}
