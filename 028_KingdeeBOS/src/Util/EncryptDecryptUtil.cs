/*
 * A text wrapper over KDAesEncryptor. Encode turns the text into UTF-8 bytes, encrypts them and
 * writes the result as Base64, and Decode reverses these steps. The passphrase is read from
 * configuration on every call, so both ends must share the same EncryptDecryptKey setting.
 */
using System;
using System.Text;
using Kingdee.BOS.Security;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 传送或存放的文本（动态SQL、存储配置等）的加密：KDAesEncryptor以口令加密后转Base64；
    /// 口令取appSettings中的EncryptDecryptKey，没有时用内置的默认口令
    /// </summary>
    public static class EncryptDecryptUtil
    {
        private const string DefaultPassphrase = "Kingdee.BOS.EncryptDecrypt";

        /// <summary>
        /// 加密文本（null原样返回）
        /// </summary>
        public static object Encode(string text)
        {
            // Each call uses a new IV, so the same text encodes differently every time.
            return text == null ? null : Convert.ToBase64String(KDAesEncryptor.Encrypt(Encoding.UTF8.GetBytes(text), Passphrase()));
        }

        /// <summary>
        /// 解密Encode得出的文本（null原样返回）
        /// </summary>
        public static object Decode(string text)
        {
            // Text that is not valid Base64 throws a FormatException, and ciphertext made with
            // another passphrase normally throws a CryptographicException.
            return text == null ? null : Encoding.UTF8.GetString(KDAesEncryptor.Decrypt(Convert.FromBase64String(text), Passphrase()));
        }

        /// <summary>
        /// 解密服务端以Encode加密后返回的文本
        /// </summary>
        public static object Decode2(string text)
        {
            return Decode(text);
        }

        private static string Passphrase()
        {
            // With no configuration loaded, the built-in passphrase is used.
            string value = KDConfiguration.Current == null ? null : KDConfiguration.Current.GetAppSettingItemValue("EncryptDecryptKey");
            return string.IsNullOrWhiteSpace(value) ? DefaultPassphrase : value;
        }
    }
}
