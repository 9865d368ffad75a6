/*
 * Encrypts and decrypts byte arrays under a passphrase, and the two methods only work as a pair
 * with the same salt. Encrypt writes the generated IV in clear ahead of the ciphertext, and
 * Decrypt reads it back from there. Both obtain their Aes object from CreateAes, which always sets
 * a 32-byte key, so AES-256 is used.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Security
{
    /// <summary>
    /// AES加解密：密钥由salt（口令）经SHA256得出，密文为随机IV加上AES（CBC，PKCS7）密文
    /// </summary>
    public static class KDAesEncryptor
    {
        /// <summary>
        /// 用salt加密
        /// </summary>
        public static byte[] Encrypt(byte[] input, string salt)
        {
            using (Aes aes = CreateAes(salt))
            {
                // A new IV is generated on every call, so encrypting the same input twice gives
                // different output.
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    // The IV goes into the MemoryStream before the CryptoStream wraps it, so only
                    // the bytes after the IV are encrypted.
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    // Disposing the CryptoStream writes the final padded block. The result must
                    // not be read before this using block ends.
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(input, 0, input.Length);
                    }
                    // ToArray still works on the MemoryStream after the CryptoStream has closed
                    // it. For example, 20 input bytes give 16 IV bytes plus 32 padded cipher
                    // bytes, 48 bytes in all.
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// 用salt解密Encrypt得出的密文
        /// </summary>
        public static byte[] Decrypt(byte[] input, string salt)
        {
            using (Aes aes = CreateAes(salt))
            {
                // BlockSize is 128 bits, so the IV takes the first 16 bytes of the input.
                byte[] iv = new byte[aes.BlockSize / 8];
                // Input shorter than 16 bytes makes Array.Copy throw before any decryption is
                // attempted.
                Array.Copy(input, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream result = new MemoryStream())
                {
                    // Only the bytes after the IV are decrypted. A wrong salt or damaged data
                    // normally fails on the padding check with a CryptographicException.
                    using (CryptoStream cs = new CryptoStream(new MemoryStream(input, iv.Length, input.Length - iv.Length), aes.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        cs.CopyTo(result);
                    }
                    return result.ToArray();
                }
            }
        }

        private static Aes CreateAes(string salt)
        {
            // A null salt is rejected here, so both Encrypt and Decrypt throw
            // ArgumentNullException before doing any work.
            if (salt == null)
            {
                throw new ArgumentNullException("salt");
            }
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                // The SHA-256 digest of the salt's UTF-8 bytes is 32 bytes, which selects a
                // 256-bit key.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(salt));
            }
            return aes;
        }
    }
}
