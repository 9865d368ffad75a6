/*
 * Wraps KDAesEncryptor with string conversion: text becomes bytes through Encoding.Default and the
 * cipher bytes become Base64, and Decrypt reverses both steps. Neither method throws; each catches
 * and logs any exception under "BAS" and returns a fallback value.
 */
using System;
using System.Text;
using Kingdee.BOS.Security;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.Util
{
    public class AESEncryptUtil
    {
        /// <summary>
        /// 加密 
        /// </summary>
        public static string Encrypt(string strToEncrypt, string salt)
        {
            //处理null或空白字符串
            string result = strToEncrypt;
            // Blank or null input, and any failure, return the original string unchanged; the salt
            // is passed on without a check.
            try
            {
                if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strToEncrypt))
                {
                    byte[] inputBytes = Encoding.Default.GetBytes(strToEncrypt);
                    byte[] encryptBytes = KDAesEncryptor.Encrypt(inputBytes, salt);
                    result = encryptBytes.ToBase64();
                }
            }
            catch (Exception ex)
            {
                string log = string.Format("Encrypt Errror:{0} ", ex.Message);
                Logger.Error("BAS", log, ex);
            }
            return result;
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static string Decrypt(string strToDecrypt, string salt)
        {
            //处理null或空白字符串
            string result = string.Empty;
            // Unlike Encrypt, a blank salt is also refused, and blank input, blank salt or any
            // failure return an empty string. Decoding uses Encoding.Default, so text only comes
            // back intact when it was encrypted under the same default encoding.
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strToDecrypt) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(salt))
                {
                    byte[] inputBytes = strToDecrypt.Base64ToBytes();
                    byte[] decryptBytes = KDAesEncryptor.Decrypt(inputBytes, salt);
                    result = Encoding.Default.GetString(decryptBytes);
                }
            }
            catch (Exception ex)
            {
                string log = string.Format("Decrypt Errror:{0} strToDecrypt:{1} ", ex.Message, strToDecrypt);
                Logger.Error("BAS", log, ex);
            }
            return result;
        }
    }
}
