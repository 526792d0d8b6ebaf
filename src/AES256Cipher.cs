/*
 * Turns a string into Base64 AES ciphertext and back. Both methods build the same RijndaelManaged
 * setup (a 256-bit key from the UTF-8 bytes of XMLSecurityKey, 128-bit blocks, CBC mode, PKCS7
 * padding) and the same IV, so AES_decrypt reverses AES_encrypt.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System;

public class AES256Cipher : MonoSingleton <AES256Cipher>
{
	//AES 256 인코딩 / 디코딩
	//AES 256 CIPHER 비트/Base64 처리
	private static string XMLSecurityKey = "REPLACE_WITH_32_BYTE_SECRET_KEY_";

	public string AES_encrypt(string Input)
	{
		var aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128; //128bit 
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes(XMLSecurityKey); //싸이퍼 키 
		aes.IV = new byte[16];

		var encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
		byte[] outputBytes = null;
		using (var ms = new MemoryStream())
		{
			using (var cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
			{
				byte[] inputBytes = Encoding.UTF8.GetBytes(Input);
				cs.Write(inputBytes, 0, inputBytes.Length);
			}
			// The bytes are read only after the inner using ends, because disposing the
			// CryptoStream writes the final padded block; 5 input bytes give 16 output bytes,
			// which is 24 Base64 characters.
			outputBytes = ms.ToArray();
		}
		return Convert.ToBase64String(outputBytes);
	}

	public string AES_decrypt(string Input)
	{
		var aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128; //128bit 
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes(XMLSecurityKey); //싸이퍼 키 
		aes.IV = new byte[16];

		var decrypt = aes.CreateDecryptor();
		byte[] outputBytes = null;
		using (var ms = new MemoryStream())
		{
			using (var cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Write))
			{
				// Input that is not Base64 throws FormatException here, and bad padding shows up
				// as CryptographicException when the CryptoStream is disposed.
				byte[] inputBytes = Convert.FromBase64String(Input);
				cs.Write(inputBytes, 0, inputBytes.Length);
			}
			outputBytes = ms.ToArray();
		}
		return Encoding.UTF8.GetString(outputBytes);
	}
}
