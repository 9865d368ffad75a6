/*
 * Encrypts values of encrypted database fields so that the same value and key always give the same
 * ciphertext. Both the key and the IV come from the secret key text. Output is returned as Base64
 * text or as raw bytes, depending on the setting.
 */
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 加密存储字段的加密：AES（CBC，PKCS7），密钥与IV都由SecretKey经SHA256得出，
    /// 同一值总得出同一密文，所以过滤条件中的值加密后能与存放的密文比较
    /// </summary>
    public static class EncryptionUtils
    {
        /// <summary>
        /// 值的密文：文本字段为Base64文本，其余为字节；值为null时为null
        /// </summary>
        public static object Encryption(DbEncryptSetting setting)
        {
            if (setting == null || setting.Value == null)
            {
                return null;
            }
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                // A null secret key is hashed as an empty string. The 32-byte digest becomes an
                // AES-256 key.
                byte[] key = sha.ComputeHash(Encoding.UTF8.GetBytes(setting.SecretKey ?? string.Empty));
                aes.Key = key;
                byte[] iv = new byte[aes.BlockSize / 8];
                // The IV is the first 16 bytes of the SHA-256 of the key, a hash of a hash. It is
                // fixed for a given secret key.
                System.Array.Copy(sha.ComputeHash(key), iv, iv.Length);
                aes.IV = iv;
                byte[] plain = Encoding.UTF8.GetBytes(setting.Value);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    // TransformFinalBlock pads the data in a single call. For example, a 3-byte
                    // value gives 16 cipher bytes, which is 24 Base64 characters.
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    // The cast to object lets both branches of the conditional share one type.
                    return setting.IsString ? (object)System.Convert.ToBase64String(cipher) : cipher;
                }
            }
        }
    }
}
