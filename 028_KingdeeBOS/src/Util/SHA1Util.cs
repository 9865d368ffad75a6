/*
 * Builds a signature from a set of strings by sorting them ordinally, joining them with no
 * separator, hashing the UTF-8 bytes with SHA-1 and returning the 40-character lowercase hex
 * digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// SHA1签名
    /// </summary>
    public static class SHA1Util
    {
        /// <summary>
        /// 签名：各项按序号排序（Ordinal）后直接连接，取UTF-8的SHA1值（小写十六进制）
        /// </summary>
        public static string GetSignature(string[] arr)
        {
            // Sorting a clone leaves the caller's array in its order, and {"b","a"} and {"a","b"}
            // both hash the text "ab".
            string[] items = (string[])arr.Clone();
            Array.Sort(items, StringComparer.Ordinal);
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(string.Join(string.Empty, items)));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
