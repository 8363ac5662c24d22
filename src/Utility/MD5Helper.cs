/*
 * Hashes a string's UTF-8 bytes with MD5 and writes each of the 16 bytes as two lowercase hex
 * digits, so the result is always 32 characters; a null string makes GetBytes throw.
 */
using System.Security.Cryptography;
using System.Text;

namespace Transcoding.Utility
{
    public static class MD5Helper
    {
        /// <summary>
        /// 字符串 UTF-8 字节的 MD5，32 位小写十六进制
        /// </summary>
        public static string GetMD5String(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(s)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
