/*
 * Converts text to and from Base64 RSA ciphertext using PKCS#1 v1.5 padding. Input longer than one
 * RSA block is split into chunks. GetPlaintText passes text through unchanged when it contains a
 * brace, treating it as JSON, and otherwise decrypts it with the built-in private key. Encryption
 * uses the embedded public key. Both directions share one block layout, so a string encrypted here
 * as several blocks is decrypted by reading it back in key-sized blocks.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Kingdee.BOS.Install.Core
{
    public class PlaintTextHelper
    {
        public static string GetPlaintText(string json)
        {
            // Any "{" anywhere counts as plain JSON, not only a leading one. Base64 has no braces,
            // so ciphertext always takes the decrypt branch. A null argument throws here.
            if (json.IndexOf("{") > -1)
            {
                return json;
            }
            else
            {
                return DecryptPlaintText(json);
            }
        }
        public static string DecryptPlaintText(string input)
        {
            string privateKey = @"RSA_PRIVATE_KEY_PLACEHOLDER";
            return DecryptPlaintText(input, privateKey);
        }
        /// <summary>
        /// Each ciphertext block is exactly KeySize/8 bytes, so input is read and decrypted one
        /// block at a time. All plaintext pieces are joined before UTF-8 decoding, so a multi-byte
        /// character split across two blocks still decodes correctly.
        /// </summary>
        public static string DecryptPlaintText(string input, string privateKey)
        {
            var csp = new RSACryptoServiceProvider();
            // The key is read from RSAKeyValue XML and must include the private parameters for
            // Decrypt to succeed.
            csp.FromXmlString(privateKey);
            
            var encryptBytes = Convert.FromBase64String(input);
            // For a 1024-bit key this is 128 bytes, one ciphertext block.
            var maxDecryptSize = csp.KeySize / 8;
            if (encryptBytes.Length <= maxDecryptSize)
            {
                return Encoding.UTF8.GetString(csp.Decrypt(encryptBytes, false));
            }

            using (var ms = new MemoryStream(encryptBytes))
            {
                using (var outputMs = new MemoryStream())
                {
                    var buff = new byte[maxDecryptSize];
                    var readNum = ms.Read(buff, 0, maxDecryptSize);
                    while (readNum > 0)
                    {
                        // Only the bytes actually read are copied, so a short final read is passed
                        // on at its true length instead of with stale buffer contents.
                        var temp = new byte[readNum];
                        Array.Copy(buff, 0, temp, 0, readNum);

                        var decryptBytes = csp.Decrypt(temp, false);

                        outputMs.Write(decryptBytes, 0, decryptBytes.Length);

                        readNum = ms.Read(buff, 0, maxDecryptSize);
                    }

                    return Encoding.UTF8.GetString(outputMs.ToArray(), 0, Convert.ToInt32(outputMs.Length));
                }
            }
        }

        public static string EncryptPlaintText(string input)
        {
            string publicKey = @"<RSAKeyValue><Modulus>xotOgsbLmKa0Ws+zOaeiHvudQ35R5qjK6iPsCxWK/8yC5o8H817LCSWO3ju7T1OvTsEJYLY4jZvLkai0uAaRKWukl6pYhyY114prCtLMyBx9EGlth4hKGiFggmeY59mClra3AX9P3DbUW7IdiR6yIYrcISFT81HMaAPAG8MSyGs=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            return EncryptPlaintText(input, publicKey);
        }
        
        /// <summary>
        /// Mirrors the decrypt method. The UTF-8 bytes are cut into pieces of at most KeySize/8 -
        /// 11 bytes, each piece becomes one full KeySize/8 ciphertext block, and the blocks are
        /// concatenated into one Base64 string.
        /// </summary>
        public static string EncryptPlaintText(string input, string publicKey)
        {
            var csp = new RSACryptoServiceProvider();
            csp.FromXmlString(publicKey);
            
            var temp = input;
            var encryptBytes = Encoding.UTF8.GetBytes(temp);
            // PKCS#1 v1.5 padding uses 11 bytes of every block, which gives 128 - 11 = 117 for a
            // 1024-bit key.
            var maxEncryptSize = csp.KeySize / 8 - 11; //117
            // Example: 300 UTF-8 bytes with a 1024-bit key exceed 117, so the loop below encrypts
            // pieces of 117, 117 and 66 bytes into three 128-byte blocks, 384 bytes before Base64.
            if (encryptBytes.Length <= maxEncryptSize)
            {
                return Convert.ToBase64String(csp.Encrypt(encryptBytes, false));
            }

            using (var ms = new MemoryStream(encryptBytes))
            {
                using (var outputMs = new MemoryStream())
                {
                    var buff = new byte[maxEncryptSize];
                    var readNum = ms.Read(buff, 0, maxEncryptSize);
                    while (readNum > 0)
                    {
                        // The last piece is usually shorter than the buffer. Copying it at its
                        // real length keeps leftover bytes from the previous piece out of the
                        // encryption.
                        var temp2 = new byte[readNum];
                        Array.Copy(buff, 0, temp2, 0, readNum);

                        var encBytes = csp.Encrypt(temp2, false);

                        outputMs.Write(encBytes, 0, encBytes.Length);

                        readNum = ms.Read(buff, 0, maxEncryptSize);
                    }

                    return Convert.ToBase64String(outputMs.ToArray(), 0, Convert.ToInt32(outputMs.Length));
                }
            }

            
        }

        private static string DESEncrypto(string plaint, string key)
        {
            byte[] keyValue = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            HashAlgorithm sha = HashAlgorithm.Create();
            string passKey = Convert.ToBase64String(sha.ComputeHash(Encoding.ASCII.GetBytes(key)));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.ASCII.GetBytes(passKey.Substring(0, 8));
            des.IV = keyValue;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(), CryptoStreamMode.Write);
            string result = null;
            using (StreamWriter sw = new StreamWriter(cStream))
            {
                sw.Write(plaint);
                sw.Flush();
                cStream.FlushFinalBlock();
                sw.Flush();
                result = Convert.ToBase64String(mStream.GetBuffer(), 0, (int)mStream.Length);
            }
            return result;
        }

        private static string DESDecrypto(string base64Text, string key)
        {
            byte[] keyValue = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            HashAlgorithm sha = HashAlgorithm.Create();
            string passKey = Convert.ToBase64String(sha.ComputeHash(Encoding.ASCII.GetBytes(key)));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.UTF8.GetBytes(passKey.Substring(0, 8));
            des.IV = keyValue;
            byte[] bytData = Convert.FromBase64String(base64Text);
            MemoryStream msd = new MemoryStream(bytData);
            CryptoStream csd = new CryptoStream(msd, des.CreateDecryptor(), CryptoStreamMode.Read);
            string result = null;
            using (StreamReader srd = new StreamReader(csd))
            {
                result = srd.ReadToEnd();
            }
            return result;
        }
    }
}
