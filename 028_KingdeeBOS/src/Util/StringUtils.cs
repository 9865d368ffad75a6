using System;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 字符串工具
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 不分大小写比较（两者都为null时相等）
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 按分隔符拆成列表（去掉空项）；null得到空列表
        /// </summary>
        public static System.Collections.Generic.List<string> ToList(this string value, string separator)
        {
            return value == null
                ? new System.Collections.Generic.List<string>()
                : new System.Collections.Generic.List<string>(value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// 为null或空串
        /// </summary>
        /// <summary>
        /// 是否数字文本：可带正负号，至多一个小数点，小数点后须有数字
        /// </summary>
        public static bool IsNumeric(string value)
        {
            return !string.IsNullOrWhiteSpace(value) && System.Text.RegularExpressions.Regex.IsMatch(value.Trim(), @"^[+-]?\d*[.]?\d+$");
        }

        public static bool IsEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 全角字符转成半角
        /// </summary>
        public static string ToDBC(string input)
        {
            if (input == null)
            {
                return null;
            }
            char[] chars = input.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == '\u3000')
                {
                    chars[i] = ' ';
                }
                else if (chars[i] > '\uFF00' && chars[i] < '\uFF5F')
                {
                    chars[i] = (char)(chars[i] - 0xFEE0);
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 指定位置的字符
        /// </summary>
        public static char CharAt(this string value, int index)
        {
            return value[index];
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
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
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
