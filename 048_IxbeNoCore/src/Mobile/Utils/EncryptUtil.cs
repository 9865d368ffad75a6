/*
 * Computes hexadecimal digests (MD5, SHA-1, SHA-256) of strings and performs AES encryption in ECB
 * mode with PKCS7 padding, returning Base64 text. The token pair ties these together: EncryptToken
 * and DecryptToken both get a key from GenerateSecretKey and pass it to AesEncryptECB or
 * AesDecryptECB. GenerateSecretKey hashes the requesting client's IP with SHA-256 and keeps 32 hex
 * characters. A token encrypted in one request can therefore be decrypted only in a request whose
 * IP lookup gives the same string. The digest helpers differ in how they encode input text and in
 * the letter case of their output.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.ClientIPSecurity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace IxbeNo.Core.Mobile.Utils
{
    public class EncryptUtil
    {
        /// <summary>
        /// md5加密
        /// </summary>
        /// <param name="encypStr">加密的字符</param>
        /// <param name="charset">字符编码，无效时使用GB2312</param>
        /// <returns>返回大写字符串</returns>
        public static string GetMD5(string encypStr, string charset)
        {
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider()) {
                string retStr;
                byte[] inputBye;
                byte[] outputBye;
                try
                {
                    // GetEncoding throws for an unknown charset name, and the catch then retries
                    // with GB2312. A null encypStr makes GetBytes throw in both branches, so that
                    // exception propagates out of the catch.
                    inputBye = Encoding.GetEncoding(charset).GetBytes(encypStr);
                }
                catch (Exception ex)
                {
                    inputBye = Encoding.GetEncoding("GB2312").GetBytes(encypStr);
                }
                outputBye = md5.ComputeHash(inputBye);
                // BitConverter gives pairs such as "0A-1B-…". Removing the dashes leaves 32 hex
                // characters for the 16-byte MD5 hash, and ToUpper keeps the case the summary
                // promises.
                retStr = BitConverter.ToString(outputBye);
                retStr = retStr.Replace("-", "").ToUpper();

                return retStr;
            }
        }

        /// <summary> 
        /// SHA1 加密，返回大写字符串 
        /// </summary> 
        /// <param name="str">需要加密字符串</param> 
        /// <returns>返回40位大写字符串</returns> 
        public static string GetSha1(string str)
        {
            //建立SHA1对象 

            using (SHA1 sha = new SHA1CryptoServiceProvider())
            {
                // ASCIIEncoding turns every non-ASCII character into '?' before hashing. The
                // result is 40 uppercase hex characters with the dashes removed.
                var enc = new ASCIIEncoding();

                //将str转换成byte[] 
                byte[] dataToHash = enc.GetBytes(str);

                //Hash运算 
                byte[] dataHashed = sha.ComputeHash(dataToHash);

                //将运算结果转换成string 
                string hash = BitConverter.ToString(dataHashed).Replace("-", "");

                return hash;
            }
        }

        /// <summary>
        /// SHA1加密
        /// </summary>
        /// <param name="sourceStr">原字符</param>
        /// <returns></returns>
        public static string Sha1(string sourceStr)
        {
            using (SHA1 sha1 = new SHA1CryptoServiceProvider())
            {
                // Encoding.Default follows the process default code page, so the digest of
                // non-ASCII text depends on the host. The output is 40 uppercase hex characters.
                byte[] SHA1Data = sha1.ComputeHash(Encoding.Default.GetBytes(sourceStr));
                string Value = BitConverter.ToString(SHA1Data);
                Value = Value.Replace("-", "");

                return Value;
            }
        }

        public static string ToHash256SignatureString(string sourceStr)
        {
            using (HashAlgorithm hashAlgorithm = SHA256.Create())
            {
                // Hashes the UTF-8 bytes and returns 64 uppercase hex characters: 32 bytes at two
                // characters each, dashes removed.
                var bytes = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(sourceStr));
                return BitConverter.ToString(bytes).Replace("-", "");
            }
        }
        public static string EncryptToken(Context ctx)
        {
            // Without a context or user token there is nothing to encrypt, so null is returned and
            // AesEncryptECB is not called.
            if (ctx == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctx.UserToken))
            {
                return null;
            }
            // The key is derived from the current HTTP request, so this only works while a request
            // is in progress.
            string secretKey = GenerateSecretKey();
            return AesEncryptECB(ctx.UserToken, secretKey);
        }

        public static string DecryptToken(string content)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
            {
                return null;
            }
            string secretKey = GenerateSecretKey();
            // Decryption succeeds only when GenerateSecretKey yields the same key as at encryption
            // time, that is, when the client IP lookup returns the same string.
            return AesDecryptECB(content, secretKey);
        }

        private static string GenerateSecretKey()
        {
            string clientIPOld = ClientIPAuthentication.GetClientIPOld(HttpContext.Current.Request);
            // The SHA-256 hex string has 64 ASCII characters. Keeping the first 32 gives exactly
            // 32 UTF-8 bytes, which passes the length check in the AES methods as a 256-bit key. A
            // null IP is hashed as the empty string, and a null HttpContext.Current makes the
            // Request access throw.
            return EncryptUtil.ToHash256SignatureString(clientIPOld ?? "").Substring(0, 32);
        }

        /// <summary>
        /// ECB 模式加密
        /// </summary>
        /// <param name="content">加密串</param>
        /// <param name="aesKey">密钥，必须32位</param>
        /// <returns>加密后，base64编码字符串</returns>
        public static string AesEncryptECB(string content, string aesKey)
        {
            // Empty or whitespace content returns null before the key is checked, so a bad key is
            // not reported for empty input.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
            {
                return null;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(aesKey);
            // The length is counted in UTF-8 bytes, not characters, so a 32-character key
            // containing non-ASCII characters is rejected.
            if (bytes.Length != 32)
            {
                throw new KDException("AesEncryptECB", ResManager.LoadKDString("参数异常，请检查参数！", "002405000009186", SubSystemType.BOS));
            }
            byte[] bytes2 = Encoding.UTF8.GetBytes(content);
            // RijndaelManaged with its default 128-bit block acts as AES. ECB uses no IV, so the
            // same content and key always produce the same output.
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged
            {
                Key = bytes,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor();
                // PKCS7 pads to the next multiple of 16 bytes and always adds at least one byte.
                // For example, 20 bytes of UTF-8 become 32 bytes, which Base64 renders as 44
                // characters, and exactly 16 bytes also become 32.
                byte[] inArray = cryptoTransform.TransformFinalBlock(bytes2, 0, bytes2.Length);
                return Convert.ToBase64String(inArray, 0, inArray.Length);
            }
        }

        /// <summary>
        /// ECB 模式解密
        /// </summary>
        /// <param name="decryptStr">加密后的字符串</param>
        /// <param name="aesKey">加密key,32位</param>
        /// <returns>解密后，原串</returns>
        public static string AesDecryptECB(string decryptStr, string aesKey)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(decryptStr))
            {
                return null;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(aesKey);
            if (bytes.Length != 32)
            {
                throw new KDException("AesDecryptECB", ResManager.LoadKDString("参数异常，请检查参数！", "002405000009186", SubSystemType.BOS));
            }
            // Text that is not valid Base64 throws FormatException here.
            byte[] array = Convert.FromBase64String(decryptStr);
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged
            {
                Key = bytes,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();
                // A wrong key or altered data usually breaks the PKCS7 padding check and throws
                // CryptographicException. The padding is stripped before the bytes are decoded as
                // UTF-8.
                byte[] bytes2 = cryptoTransform.TransformFinalBlock(array, 0, array.Length);
                return Encoding.UTF8.GetString(bytes2);
            }
        }
    }
}
