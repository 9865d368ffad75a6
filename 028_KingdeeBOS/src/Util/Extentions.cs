/*
 * Extension methods that convert between strings, UTF-8 bytes and Base64, plus a hex MD5 digest.
 * EncodingString and DecodingString are inverses, and both pass null through.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 文本与字节的扩展方法（Base64、UTF-8、MD5）
    /// </summary>
    public static class Extentions
    {
        /// <summary>
        /// 文本的UTF-8字节
        /// </summary>
        public static byte[] GetUtf8Bytes(this string value)
        {
            // A null string makes GetBytes throw ArgumentNullException.
            return Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// 编码成可放进请求的文本（UTF-8字节的Base64）；DecodingString还原
        /// </summary>
        public static string EncodingString(this string value)
        {
            // For example, "abc" encodes as "YWJj".
            return value == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// 还原EncodingString编码的文本
        /// </summary>
        public static string DecodingString(this string value)
        {
            // Text that is not valid Base64 throws a FormatException.
            return value == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        /// <summary>
        /// Base64文本转成字节
        /// </summary>
        public static byte[] Base64ToBytes(this string value)
        {
            return Convert.FromBase64String(value);
        }

        /// <summary>
        /// 字节转成Base64文本
        /// </summary>
        public static string ToBase64(this byte[] value)
        {
            return Convert.ToBase64String(value);
        }

        /// <summary>
        /// 是否合法的Base64文本
        /// </summary>
        public static bool IsBase64Formatted(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            string text = value.Trim();
            // The length check rejects without an exception. For example, "YWJ" fails here. Text
            // such as "YW Jj" is also rejected, even though FromBase64String would skip the inner
            // space.
            if (text.Length % 4 != 0)
            {
                return false;
            }
            try
            {
                Convert.FromBase64String(text);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// UTF-8文本的MD5值（32位小写十六进制）
        /// </summary>
        public static string ToMD5String(this string value)
        {
            using (MD5 md5 = MD5.Create())
            {
                // A null string is hashed as an empty string.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    // Each byte becomes two lowercase hex digits, so the 16-byte digest gives 32
                    // characters.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
