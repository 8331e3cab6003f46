/*
 * Hashes the password's UTF-16 bytes with MD5 and returns the 32-character lowercase hex digest as
 * UTF-8 bytes.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public class MD5Password
{
	public static byte[] Generate(string password)
	{
		MD5 md5Hash = MD5.Create();
		// 将输入字符串转换为字节数组并计算哈希数据
		byte[] data = md5Hash.ComputeHash(Encoding.Unicode.GetBytes(password));
		// 循环遍历哈希数据的每一个字节并格式化为十六进制字符串
		string hash = "";
		for (int i = 0; i < data.Length; i++)
		{
			hash += data[i].ToString("x2");
		}
		return Encoding.UTF8.GetBytes(hash);
	}
}
