/*
 * Encrypts and decrypts strings with DESCryptoServiceProvider at its default mode and padding,
 * turning text into bytes with Encoding.Default and carrying ciphertext as Base64. The Key
 * property is cut to eight bytes by Encoder, and those same bytes serve as both key and IV in both
 * directions. Key must therefore be set, and be the same, before Encrypt and Decrypt.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Mobile.Web
{
    public sealed class DES
    {
        public string IV
        {
            get
            {
                return iv;
            }
            set
            {
                iv = value;
            }
        }
       public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }
        private string iv="";
        private string key="";
        /// <summary>
        /// Returns the ciphertext as Base64. Padding rounds up to a multiple of eight bytes: a
        /// 5-byte input becomes 8 bytes, which is 12 Base64 characters, and an 8-byte input becomes
        /// 16 bytes, which is 24 characters.
        /// </summary>
        public string Encrypt(string sourceString)
        {
            byte[] btKey = Encoder(key);
            byte[] btIV = btKey;
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] inData = Encoding.Default.GetBytes(sourceString);
                try
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(btKey, btIV), CryptoStreamMode.Write))
                    {
                        cs.Write(inData, 0, inData.Length);
                        cs.FlushFinalBlock();
                    }

                    return Convert.ToBase64String(ms.ToArray());
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Input that is not valid Base64 throws before the try block; a wrong key or corrupt data
        /// reaches the catch instead.
        /// </summary>
        public string Decrypt(string encryptedString)
        {
            byte[] btKey = Encoder(key);
            byte[] btIV = btKey;
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] inData = Convert.FromBase64String(encryptedString);
                try
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(btKey, btIV), CryptoStreamMode.Write))
                    {
                        cs.Write(inData, 0, inData.Length);
                        cs.FlushFinalBlock();
                    }

                    return Encoding.Default.GetString(ms.ToArray());
                }
                catch
                {
                    // On failure the caller gets a serialized JSON error in place of the plain
                    // text: success false, errorCode 2 and empty data. Either way the result is a
                    // string.
                    JSONObject obj = new JSONObject();
                    obj.Put("success",false);
                    obj.Put("error",ResManager.LoadKDString("用户或密码错误！", "002130030007423", SubSystemType.MOB));
                    obj.Put("errorCode",2);
                    obj.Put("data",string.Empty);
                    string ret= KDObjectConverter.SerializeObject(obj);
                    return ret;
                }
            }
        }

        /// <summary>
        /// Only the first eight encoded bytes of the key are kept. A 10-byte key keeps bytes 0 to
        /// 7, while a 5-byte key fills positions 0 to 4 and leaves positions 5 to 7 as first set in
        /// realKey.
        /// </summary>
        private byte[] Encoder(string key)
        {
            byte[] realKey = Encoding.Default.GetBytes("\0\0\0\0\0\0\0\0");
            byte[] inKey = Encoding.Default.GetBytes(key);

            if (inKey.Length > 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    realKey[i] = inKey[i];
                }
            }
            else
            {
                for (int i = 0; i < inKey.Length; i++)
                {
                    realKey[i] = inKey[i];
                }
            }

            return realKey;
        }      
    }
}
