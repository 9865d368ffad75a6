/*
 * Computes SHA-256 digests and returns them as hex text through Hex.ToHexString. The string
 * overloads encode the text, with UTF-8 by default, and hash the resulting bytes. The array
 * overload sorts the strings, joins them and hashes the result, unless a configuration switch
 * sends the array to SHA1Util instead.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 加密算法之一：SHA-256
    /// </summary>
    public class KDSHA256
    {
        /// <summary>
        /// Sha256（以UTF8编码）
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <returns>16进制编码字符串</returns>
        public static string Sha256Hex(string data)
        {
            return Sha256Hex(data, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Sha256
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <param name="encoding">字符编码</param>
        /// <returns>16进制编码字符串</returns>
        public static string Sha256Hex(string data, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(data);
            return Sha256Hex(bytes);
        }

        /// <summary>
        /// Sha256
        /// </summary>
        /// <param name="bytes">原始数据</param>
        /// <returns>16进制编码字符串</returns>
        public static string Sha256Hex(byte[] bytes)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(bytes);
                return Hex.ToHexString(hash, true);
            }
        }

        /// <summary>
        /// Sha256
        /// </summary>
        /// <param name="arr">需排序的原始数据</param>
        /// <returns>16进制编码字符串</returns>
        public static string Sha256Hex(string[] arr)
        {
            // A null or empty array returns string.Empty without hashing and without reading the
            // configuration.
            if (arr != null && arr.Length != 0)
            {
                // Only the exact, case-sensitive value "true" switches to SHA1Util.GetSignature,
                // so "True" keeps SHA-256.
                if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_SHA1GetSignedKeyCode") == "true")
                {
                    return SHA1Util.GetSignature(arr);
                }
                // Sorts the caller's array in place. Ordinal order compares character codes, so
                // {"b","A","a"} becomes "A","a","b" and is hashed as "Aab".
                Array.Sort(arr, StringComparer.Ordinal);
                string srcString = string.Join("", arr);
                return Sha256Hex(srcString, Encoding.UTF8);
            }
            return string.Empty;
        }
    }
}
