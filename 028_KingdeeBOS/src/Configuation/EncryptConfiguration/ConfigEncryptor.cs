/*
 * Encrypts and decrypts byte arrays through an AES256Encryptor type that is loaded by name with
 * reflection. The constructor creates that type with the given key buffer and caches its Encrypt
 * and Decrypt methods. If the type cannot be loaded, both methods return their input unchanged.
 */
using System;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// aes配置加密处理器
    /// </summary>
    public class ConfigEncryptor : IConfigEncryptor
    {
        /// <summary>
        /// Stays null when the encryptor type is not found; both methods check it before invoking.
        /// </summary>
        object aes256EncryptorInstance;
        System.Reflection.MethodBase _decryptMethod = null;
        System.Reflection.MethodBase _encryptMethod=null;

        public ConfigEncryptor(byte[] keyBuffer)
        {
            Type _entrypEncryptorType = System.Type.GetType("Kingdee.BOS.Security.AES.AES256Encryptor,Kingdee.BOS.Security");
            if (_entrypEncryptorType == null)
            {
                Kingdee.BOS.Log.Logger.Info("BOS", "can not load aes256Encryptor in Kingdee.BOS.Security");
                return;
            }
            // The methods are found by name alone and called later with a single byte-array
            // argument.
            _decryptMethod = _entrypEncryptorType.GetMethod("Decrypt");
            _encryptMethod = _entrypEncryptorType.GetMethod("Encrypt");
            object[] ctorParams = new object[] { keyBuffer };
            // The key buffer is passed as the only constructor argument.
            aes256EncryptorInstance = _entrypEncryptorType.Assembly.CreateInstance(_entrypEncryptorType.FullName, false,
                System.Reflection.BindingFlags.CreateInstance, null, ctorParams, null, null);
        }

        #region IConfigEncryptor 成员
        /// <summary>
        /// 解密字节数组
        /// </summary>
        /// <param name="strBuffer"></param>
        /// <returns></returns>
        public byte[] Decrypt(byte[] strBuffer)
        {
            if (aes256EncryptorInstance!=null&&_decryptMethod!=null)
            {
                byte[] decryptBuffer = (byte[])_decryptMethod.Invoke(aes256EncryptorInstance,new object[]{strBuffer });
                return decryptBuffer;
            }
            // Without a loaded encryptor, the same array is returned, so callers get the stored
            // bytes as they are.
            return strBuffer;
        }

        /// <summary>
        /// 加密字节数组
        /// </summary>
        /// <param name="strBuffer"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] strBuffer)
        {
            if (aes256EncryptorInstance!=null &&_encryptMethod!=null)
            {
                byte[] encryptBuffer = (byte[])_encryptMethod.Invoke(aes256EncryptorInstance, new object[] { strBuffer });
                return encryptBuffer;
            }
            return strBuffer;
        }
        #endregion
    }
}
