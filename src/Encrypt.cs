/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as uppercase hex text.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

public class Encrypt {

	public static string HashWithMD5(string stringToHash)
	{
		MD5 md5 = MD5.Create();
		byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(stringToHash);
		byte[] hashedBytes = md5.ComputeHash(inputBytes);
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hashedBytes.Length; i++)
		{
			// X2 gives two uppercase digits per byte, so 16 bytes become 32 characters.
			sb.Append(hashedBytes[i].ToString("X2"));
		}
		return sb.ToString();
	}

}
