/*
 * Encrypts stored confidential values into prefixed Base64 text and decrypts them again. The
 * prefix marks which values are already ciphertext, so both directions pass other text through
 * unchanged and can run over a mix of old plain values and new ciphertext. CipherText and
 * DoProclaimText build their Aes object through CreateAes, which reads the key setting on every
 * call. Changing ConfidentialDataKey therefore means earlier ciphertext no longer decrypts to its
 * plaintext. The class also offers RSA encryption through KDRSAUtli and an HMAC digest for
 * passwords.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 机密数据（如邮箱密码）的加密保存：密文为前缀KDCD:加AES密文的Base64，密钥由配置项
    /// ConfidentialDataKey（加密配置或appSettings）经SHA256得出，没有配置时用内置的默认口令。
    /// 解密不带前缀的文本时原样返回。
    /// </summary>
    public static class ConfidentialDataSecurityUtil
    {
        /// <summary>
        /// Any text starting with this prefix is treated as ciphertext, including a plaintext that
        /// happens to begin with it.
        /// </summary>
        private const string Prefix = "KDCD:";
        private const string DefaultPassphrase = "Kingdee.BOS.ConfidentialData";

        /// <summary>
        /// 明文转成密文（null原样返回）
        /// </summary>
        public static string CipherText(string plainText)
        {
            // Text that already has the prefix is returned as it is, so calling CipherText twice
            // never encrypts a value twice.
            if (plainText == null || plainText.StartsWith(Prefix, StringComparison.Ordinal))
            {
                return plainText;
            }
            using (Aes aes = CreateAes())
            {
                // A random IV is used for each call, so the same text gives different ciphertext
                // each time. Values can only be compared after decryption.
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(data, 0, data.Length);
                    }
                    // The layout is the prefix, then Base64 of the 16 IV bytes plus the cipher
                    // bytes. For example, a 10-byte UTF-8 text gives 16 + 16 = 32 bytes, which is
                    // 44 Base64 characters, 49 characters with the prefix.
                    return Prefix + Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// 用服务器给出的RSA公钥（XML）加密明文（null原样返回）
        /// </summary>
        public static string CipherText(string plainText, string publicKey)
        {
            // The RSA work is done entirely by KDRSAUtli, and only a null plaintext is handled
            // here.
            return plainText == null ? null : KDRSAUtli.Encrypt(plainText, publicKey);
        }

        /// <summary>
        /// 密文转回明文；不是本工具生成的密文时原样返回
        /// </summary>
        public static string DoProclaimText(string cipherText)
        {
            // Text without the prefix is returned unchanged, so values stored before encryption
            // was used can still be read.
            if (cipherText == null || !cipherText.StartsWith(Prefix, StringComparison.Ordinal))
            {
                return cipherText;
            }
            // Text after the prefix that is not valid Base64 makes FromBase64String throw a
            // FormatException.
            byte[] data = Convert.FromBase64String(cipherText.Substring(Prefix.Length));
            using (Aes aes = CreateAes())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                // Fewer than 16 decoded bytes makes Array.Copy throw, because the IV is missing.
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream ms = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(cs, Encoding.UTF8))
                {
                    // A key that differs from the one used to encrypt normally fails the padding
                    // check and throws a CryptographicException while reading.
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 默认密钥：配置项ConfidentialDataKey，没有配置时为内置的默认口令
        /// </summary>
        public static string ConfidentialDataSecurityKey
        {
            get
            {
                // The setting is read on every access and never cached, so a configuration change
                // takes effect on the next encryption or decryption.
                string passphrase = CommonUtil.GetTypeKeyConfig("ConfidentialDataKey");
                // A missing, empty or whitespace-only setting falls back to the built-in
                // passphrase.
                return string.IsNullOrWhiteSpace(passphrase) ? DefaultPassphrase : passphrase;
            }
        }

        /// <summary>
        /// 密码的单向摘要（以key作HMAC-SHA256的密钥，Base64文本）：保存摘要，校验时比较摘要
        /// </summary>
        public static string GenVSecurityPW(string password, string key)
        {
            // A null key or password is hashed as an empty string. The same password and key
            // always give the same digest, 32 bytes written as 44 Base64 characters, so a login
            // check compares digests.
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? string.Empty)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)));
            }
        }

        private static Aes CreateAes()
        {
            string passphrase = ConfidentialDataSecurityKey;
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                // The SHA-256 digest of the passphrase is 32 bytes, so AES-256 is used.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(passphrase));
            }
            return aes;
        }
    }
}
