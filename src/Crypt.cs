/*
 * Encrypts strings to bytes and back with AES in CBC mode. The key and IV are the UTF-8 bytes of
 * the two constants. Encrypt and Decrypt set up an instance only to hand its Key and IV to the
 * stream helpers, which run the transform through a CryptoStream over a MemoryStream. Text written
 * by Encrypt reads back only through Decrypt with the same constants.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public class Crypt {
	
	/// <summary>
	/// Both strings become bytes through UTF-8. The IV must come to 16 bytes, the 128-bit block
	/// size, and the key to a length AES accepts.
	/// </summary>
	const string AesIV = @"YOUR_AES_IV_16BY";
	const string AesKey = @"YOUR_AES_KEY_16B";
	
	
	public static byte[] Encrypt(string text) {
		byte[] crypt;
		
		// Aes作成
		using (RijndaelManaged aes = new RijndaelManaged()) {
			aes.BlockSize = 128;
			aes.KeySize = 128;
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			aes.Key = Encoding.UTF8.GetBytes(AesKey);
			aes.IV = Encoding.UTF8.GetBytes(AesIV);
			
			// 暗号化
			crypt = EncryptStringToBytes(text, aes.Key, aes.IV);
		}
		return crypt;
	}
	
	public static string Decrypt(byte[] crypt) {
		string text;
		// Aes作成
		using (RijndaelManaged aes = new RijndaelManaged()) {
			aes.BlockSize = 128;
			aes.KeySize = 128;
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			aes.Key = Encoding.UTF8.GetBytes(AesKey);
			aes.IV = Encoding.UTF8.GetBytes(AesIV);
			// 復号
			text = DecryptStringFromBytes(crypt, aes.Key, aes.IV);
		}
		return text;
	}
	
	public static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV) {
		// An empty string is rejected the same way as null, so empty text cannot be encrypted.
		if (plainText == null || plainText.Length <= 0) {
			throw new ArgumentNullException("plainText");
		}
		if (Key == null || Key.Length == 0) {
			throw new ArgumentNullException("Key");
		}
		if (IV == null || IV.Length == 0) {
			throw new ArgumentNullException("IV");
		}
		byte[] encrypted;

		using (RijndaelManaged aesAlg = new RijndaelManaged()) {
			aesAlg.Key = Key;
			aesAlg.IV = IV;
			// Create an encryptor to perform the stream transform. 
			ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

			using (MemoryStream msEncrypt = new MemoryStream()) {
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
					using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
						//Write all data to the stream.
						swEncrypt.Write(plainText);
					}
					// ToArray runs after the writer is disposed, because disposing it closes the
					// CryptoStream, which writes the final padded block. With PKCS7, a 5-byte text
					// gives 16 bytes and a 16-byte text gives 32.
					encrypted = msEncrypt.ToArray();
				}
			}
		}
		return encrypted;
	}
	
	static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV) {
		if (cipherText == null || cipherText.Length == 0) {
			throw new ArgumentNullException("cipherText");
		}
		if (Key == null || Key.Length == 0) {
			throw new ArgumentNullException("Key");
		}
		if (IV == null || IV.Length == 0) {
			throw new ArgumentNullException("IV");
		}

		// Declare the string used to hold the decrypted text.
		string plaintext = null;

		using (RijndaelManaged aesAlg = new RijndaelManaged()) {
			aesAlg.Key = Key;
			aesAlg.IV = IV;

			// Create a decrytor to perform the stream transform.
			ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

			using (MemoryStream msDecrypt = new MemoryStream(cipherText)) {
				using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
					using (StreamReader srDecrypt = new StreamReader(csDecrypt)) {
						plaintext = srDecrypt.ReadToEnd();
					}
				}
			}
		}
		return plaintext;
	}
}
