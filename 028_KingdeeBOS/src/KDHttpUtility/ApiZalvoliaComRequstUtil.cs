/*
 * Helpers for the request builder: HMACSHA256Sign produces the signature text, and
 * ReplaceSpecialCharacter percent-escapes reserved URL characters.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;

namespace Kingdee.BOS.KDHttpUtility
{
    public class ApiZalvoliaComRequstUtil
    {
        /// <summary>
        /// Maps reserved URL characters to percent escapes and a space to '+'. Being
        /// expression-bodied, it builds a new dictionary on every access.
        /// </summary>
        private static Dictionary<string, string> SpecialCharacter =>  new Dictionary<string, string> { 
            { ":", "%3A" },
            { @"/", "%2F" },
            { @"?", "%3F" },
            { @"#", "%23" },
            { @"[", "%5B" },
            { @"]", "%5D" },
            { "@", "%40" },
            { @"!", "%21" },
            { @"$", "%24" },
            { @"&", "%26" },
            { @"‘", "%27" },
            { @"(", "%28" },
            { @")", "%29" },
            { @"*", "%2A" },
            { @"+", "%2B" },
            { @",", "%2C" },
            { @";", "%3B" },
            { @"=", "%3D" },
            { @"`", "%60" },
            { @" ", "+" }
        };

        /// <summary>
        /// The result is not the raw HMAC: the 32-byte hash is written as 64 lowercase hex
        /// characters, and those characters, encoded with encoding, are Base64-encoded into an
        /// 88-character string. A null secret is used as an empty key.
        /// </summary>
        public static string HMACSHA256Sign(string content, string secret, Encoding encoding)
        {
            if (null == secret)
            {
                secret = "";
            }

            byte[] secretBytes = encoding.GetBytes(secret);
            byte[] valueBytes = encoding.GetBytes(content);

            using (var hmacSHA256 = new HMACSHA256(secretBytes))
            {
                var tmpRes = hmacSHA256.ComputeHash(valueBytes);
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < tmpRes.Length; i++)
                {
                    builder.Append(tmpRes[i].ToString("x2"));
                }
                return Convert.ToBase64String(encoding.GetBytes(builder.ToString()));
            }
        }

        /// <summary>
        /// Each entry replaces every occurrence of its key across the whole string, and a null str
        /// throws on the first Replace.
        /// </summary>
        public static string ReplaceSpecialCharacter(string str)
        {
            foreach (var kv in SpecialCharacter)
            {
                str = str.Replace(kv.Key, kv.Value);
            }

            return str;
        }
    }
}
