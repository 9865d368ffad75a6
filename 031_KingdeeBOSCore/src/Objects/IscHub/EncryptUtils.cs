/*
 * Decrypts Base64 text with AES, using a key derived from a passphrase with MD5.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Core.Objects.IscHub
{
    public class EncryptUtils
    {
        /// <summary>
        /// 数据的解密
        /// </summary>
        public static string AESDecrypt(string content, string decryptKey)
        {
            // Null, empty or whitespace input is returned unchanged, with no decoding.
            if (string.IsNullOrWhiteSpace(content))
            {
                return content;
            }
            // MD5 always gives 16 bytes, so the cipher runs with a 128-bit key whatever the
            // passphrase length.
            byte[] keyArray = GetMD5(decryptKey);
            // Input that is not valid Base64 throws FormatException here.
            byte[] toEncryptArray = Convert.FromBase64String(content);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            // ECB needs no IV, so none is set. TransformFinalBlock removes the PKCS7 padding
            // before the UTF-8 decode.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }

        private static byte[] GetMD5(String strtmp)
        {
            using (MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(strtmp);
                byte[] keyByte = md5CSP.ComputeHash(bytes);
                return keyByte;
            }
        }
    }
}
