using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Every method hashes the passphrase bytes with MD5 to form the key. A round trip needs the same
/// passphrase bytes, encoding, mode and padding on both sides.
/// </summary>
public class CryptographyTDES {

	/// <summary>
	/// Encrypt the given bytes using TDES algorithm.
	/// </summary>
	/// <param name="DataToEncrypt">
	/// A <see cref="System.Byte"/> array
	/// The data to be encrypted.
	/// </param>
	/// <param name="key">
	/// A <see cref="System.Byte"/> array
	/// The key to encrypt the data.
	/// </param>
	/// <returns>
	/// A <see cref="System.Byte"/> array
	/// The encrypted data.
	/// </returns>
	/// 
	public static byte[] EncryptByteToByte(byte[] DataToEncrypt, byte[] key)
	{
		// Step 1. We hash the passphrase using MD5
		// We use the MD5 hash generator as the result is a 128 bit byte array
		// which is a valid length for the TripleDES encoder we use below
		
		MD5CryptoServiceProvider encoderMD5 = new MD5CryptoServiceProvider();
		// MD5 always yields 16 bytes, a valid TripleDES key length, whatever the passphrase
		// length.
		byte[] trippleKey = encoderMD5.ComputeHash(key);

		// Step 2. Create a new TripleDESCryptoServiceProvider object
		TripleDESCryptoServiceProvider encoderTDES = new TripleDESCryptoServiceProvider();
		
		// Step 3. Setup the encoder
		encoderTDES.Key = trippleKey ;
		// ECB takes no IV, so nothing besides the ciphertext has to be stored. DecryptByteFromByte
		// must use the same mode.
		encoderTDES.Mode = CipherMode.ECB;
		// PKCS7 pads to 8-byte blocks. A 5-byte input gives 8 bytes, and an 8-byte input gives 16.
		encoderTDES.Padding = PaddingMode.PKCS7;
		
		try
		{
			// Step 4. Take the input data
			byte[] data = DataToEncrypt;
			
			// Step 5. Attempt to encrypt the data
			ICryptoTransform trans = encoderTDES.CreateEncryptor();
			return trans.TransformFinalBlock(data, 0, data.Length);
		}
		finally
		{
			// Clear the TripleDes and Hashprovider services of any sensitive information
			encoderTDES.Clear();
			// Runs in finally so the providers are cleared even when the transform throws.
			encoderMD5.Clear();
		}
	}
	
	/// <summary>Encrypt Data To Bytes</summary>
	public static byte[] EncryptStringToByte(string Message, string Passphrase)
	{
		UTF8Encoding utf8Encoder = new UTF8Encoding();
		// Both strings are UTF-8 encoded, so the decrypt side must encode the passphrase the same
		// way.
		return EncryptByteToByte(utf8Encoder.GetBytes(Message), utf8Encoder.GetBytes(Passphrase));
	}
	
	/// <summary>Encrypt Data To String</summary>
	public static string EncryptStringToString(string Message, string Passphrase)
	{
		UTF8Encoding utf8Encoder = new UTF8Encoding();
		// The Base64 output is the form DecryptStringFromString expects.
		return Convert.ToBase64String( EncryptByteToByte(utf8Encoder.GetBytes(Message), utf8Encoder.GetBytes(Passphrase)) );
	}
	
	/// <summary>Decrypt Data From Bytes</summary>
	public static byte[] DecryptByteFromByte(byte[] DataToDecrypt, byte[] key)
	{		
		// Step 1. We hash the passphrase using MD5
		// We use the MD5 hash generator as the result is a 128 bit byte array
		// which is a valid length for the TripleDES encoder we use below
		
		MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();
		byte[] trippleKey = hashMD5.ComputeHash(key);
		
		// Step 2. Create a new TripleDESCryptoServiceProvider object
		TripleDESCryptoServiceProvider decryptTDES = new TripleDESCryptoServiceProvider();
		
		// Step 3. Setup the decoder
		decryptTDES.Key = trippleKey;
		decryptTDES.Mode = CipherMode.ECB;
		decryptTDES.Padding = PaddingMode.PKCS7;

		try
		{
			
			// Step 4. Attempt to decrypt the data
			ICryptoTransform transDecrypt = decryptTDES.CreateDecryptor();
			// A wrong key or a truncated input can throw CryptographicException when the padding
			// is removed.
			return transDecrypt.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
		}
		finally
		{
			// Clear the TripleDes and Hashprovider services of any sensitive information
			decryptTDES.Clear();
			hashMD5.Clear();
		}
	}
	
	/// <summary>Decrypt Data From Bytes</summary>
	public static string DecryptStringFromByte(byte[] DataToDecrypt, string Passphrase)
	{
		UTF8Encoding utf8Encoder = new UTF8Encoding();
		return utf8Encoder.GetString(DecryptByteFromByte(DataToDecrypt, utf8Encoder.GetBytes(Passphrase)));
	}
	
	/// <summary>Decrypt Data From String</summary>
	public static string DecryptStringFromString(string Message, string Passphrase)
	{
		UTF8Encoding utf8Encoder = new UTF8Encoding();
		// Throws FormatException if Message is not valid Base64.
		return utf8Encoder.GetString(DecryptByteFromByte(Convert.FromBase64String(Message), utf8Encoder.GetBytes(Passphrase)));
	}
}
