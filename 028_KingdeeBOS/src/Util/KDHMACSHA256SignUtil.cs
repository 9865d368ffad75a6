/*
 * Produces HMAC-SHA256 signatures as Base64 text. The 32-byte MAC is first written as 64 lowercase
 * hex characters, and the bytes of that hex text are Base64-encoded, giving 88 characters. The
 * byte overload returns an empty string for an empty buffer and defaults to UTF-8; both overloads
 * treat a null secret as empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// HMACSHA256签名
    /// </summary>
    public class KDHMACSHA256SignUtil
    {
        public static string HMACSHA256Sign(byte[] buffer, string secret, Encoding encoding = null)
        {
            if (ListUtils.IsEmpty(buffer))
            {
                return string.Empty;
            }
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            secret = secret ?? "";
            var keyByte = encoding.GetBytes(secret);
            var byteArray = buffer;
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                var hashArray = hmacsha256.ComputeHash(byteArray);
                var stringBuilder = new StringBuilder();
                for (var i = 0; i < hashArray.Length; i++)
                    stringBuilder.Append(hashArray[i].ToString("x2"));
                // The hex text is ASCII, so under UTF-8 exactly 64 bytes are Base64-encoded here;
                // the same encoding also turns the secret into the key.
                return Convert.ToBase64String(encoding.GetBytes(stringBuilder.ToString()));
            }
        }
        /// <summary>
        /// Unlike the byte overload, encoding is required and there is no empty-input shortcut. An
        /// empty content is signed like any other, whereas an empty buffer returns an empty string.
        /// </summary>
        public static string HMACSHA256Sign(string content, string secret, Encoding encoding)
        {
            secret = secret ?? "";
            var keyByte = encoding.GetBytes(secret);
            var byteArray = encoding.GetBytes(content);
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                var hashArray = hmacsha256.ComputeHash(byteArray);
                var stringBuilder = new StringBuilder();
                for (var i = 0; i < hashArray.Length; i++)
                    stringBuilder.Append(hashArray[i].ToString("x2"));
                return Convert.ToBase64String(encoding.GetBytes(stringBuilder.ToString()));
            }
        }
    }
}
