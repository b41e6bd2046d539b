/*
 * Returns the 32-character lowercase hex MD5 of a string's UTF-8 bytes.
 */
using System.Security.Cryptography;
using System.Text;

public class Md5 {
	public static string Md5Sum(string strToEncrypt) {
		return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
	}
}
