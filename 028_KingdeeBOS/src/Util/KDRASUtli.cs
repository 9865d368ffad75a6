/*
 * Wraps RSACryptoServiceProvider so that strings and bytes can be RSA-encrypted with an XML public
 * key and decrypted with an XML private key, and so that XML key pairs can be generated.
 * Encryption uses PKCS#1 v1.5 padding and one RSA block, so each input must fit in a single block.
 * The key-format conversions hold no logic: each call loads a converter type by reflection and
 * passes the key through to it.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// Marked obsolete in favor of KDRSAUtli, which has the same members and adds block-wise
    /// encryption, signing, hashing and more key helpers.
    /// </summary>
    [Obsolete("replace with KDRSAUtli")]
    public class KDRASUtli
    {
        /// <summary>
        /// 按照传入的系数、指数生成公钥XML
        /// </summary>
        /// <param name="modulus">系数</param>
        /// <param name="publicExponent">指数</param>
        /// <returns>返回包含系数、指数的公钥XML字符串</returns>
        public static string CreateKey(string modulus, string publicExponent)
        {
            // Values are inserted verbatim with no escaping, so they must already be in the Base64
            // form that FromXmlString expects for Modulus and Exponent.
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", modulus, publicExponent);
        }

        /// <summary>
        /// 根据传入的公钥和需要加密的数据进行加密 注意：此方法最长加密数量为117
        /// </summary>
        /// <param name="plainTextBArray">需要加密的数据</param>
        /// <param name="publicKey">公钥</param>
        /// <returns>加密后的字节数组</returns>
        public static byte[] RSAEncrypt(byte[] plainTextBArray, string publicKey)
        {
            byte[] array;
            RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
            rSACryptoServiceProvider.FromXmlString(publicKey);
            // Passing false selects PKCS#1 v1.5 padding, which takes 11 bytes of each block: a
            // 1024-bit key allows 128 - 11 = 117 bytes of input and a 2048-bit key allows 245;
            // longer input throws CryptographicException.
            array = rSACryptoServiceProvider.Encrypt(plainTextBArray, false);
            return array;
        }

        /// <summary>
        /// RSA 公钥加密算法
        /// </summary>
        /// <param name="encryptString"></param>
        /// <param name="xmlPublicKey"></param>
        /// <param name="encoding"></param>    
        /// <returns></returns>
        public static string Encrypt(string encryptString, string xmlPublicKey, Encoding encoding = null)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;
            // Null, empty or whitespace-only input returns an empty string before the key is
            // parsed, so a bad key is not detected in that case.
            if (string.IsNullOrWhiteSpace(encryptString))
                return "";
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlPublicKey);
            // Encrypts the encoded text as one block, so the byte length after encoding, not the
            // character count, must fit the padding limit described for RSAEncrypt.
            byte[] EncryptedDataBytes = rsa.Encrypt(encoding.GetBytes(encryptString), false);
            return Convert.ToBase64String(EncryptedDataBytes);
        }

        /// <summary>
        /// RSA 私钥解密算法
        /// 注：.net 2048位私钥能解密256位的值
        /// </summary>
        /// <param name="decryptString"></param>
        /// <param name="xmlPrivateKey"></param>
        /// <param name="encoding"></param>     
        /// <returns></returns>
        public static string Decrypt(string decryptString, string xmlPrivateKey, Encoding encoding = null)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;
            if (string.IsNullOrWhiteSpace(decryptString))
                return "";
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlPrivateKey);
            // The Base64 text must decode to exactly one ciphertext block, as produced by Encrypt;
            // data that was encrypted in several blocks cannot be decrypted here.
            byte[] base64Bytes = Convert.FromBase64String(decryptString);
            byte[] DecryptedDataBytes = rsa.Decrypt(base64Bytes, false);
            return encoding.GetString(DecryptedDataBytes);
        }

        /// <summary>
        /// 生成RSA密钥对
        /// </summary>
        /// <returns></returns>
        public static string[] RSAKey()
        {
            string[] strArray = new string[2];
            // Index 0 receives the full private key XML, including the private parameters, and
            // index 1 receives the public-only XML.
            using (RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(2048))
            {
                strArray[0] = rSACryptoServiceProvider.ToXmlString(true);
                strArray[1] = rSACryptoServiceProvider.ToXmlString(false);
            }
            return strArray;
        }

        public static string ChangeToJavaRSAPrivateKey(string xmlPrivateKey)
        {
            // Creates a new converter on every call, so each conversion repeats the reflection
            // lookup.
            return CreateRSAJavaConvert().ChangeToJavaRSAPrivateKey(xmlPrivateKey);
        }

        public static string ChangeToJavaRSAPublicKey(string xmlPublicKey)
        {
            return CreateRSAJavaConvert().ChangeToJavaRSAPublicKey(xmlPublicKey);
        }

        public static string ChangeToRSAXmlPublicKey(string publicKey)
        {
            return CreateRSAJavaConvert().ChangeToRSAXmlPublicKey(publicKey);
        }

        public static string ChangeToRSAXmlPrivateKey(string privateKey)
        {
            return CreateRSAJavaConvert().ChangeToRSAXmlPrivateKey(privateKey);
        }


        public static string ChangeToPEMPrivateKey(string xmlPrivateKey)
        {
            return CreateRSAPemConvert().ChangeToPEMPrivateKey(xmlPrivateKey);
        }

        public static string ChangeToPEMPublicKey(string xmlPublicKey)
        {
            return CreateRSAPemConvert().ChangeToPEMPublicKey(xmlPublicKey);
        }

        public static string ChangeToXmlPublicKey(string pemPublicKey)
        {
            return CreateRSAPemConvert().ChangeToXmlPublicKey(pemPublicKey);
        }

        public static string ChangeToXmlPrivateKey(string pemPrivateKey)
        {
            return CreateRSAPemConvert().ChangeToXmlPrivateKey(pemPrivateKey);
        }

        public static IRSAJavaConvert CreateRSAJavaConvert()
        {
            string typeName = "Kingdee.BOS.App.CloudHealthService.RSA.RSAConvert,Kingdee.BOS.App.CloudHealthService";
            // Type.GetType returns null when the assembly-qualified name cannot be resolved, and
            // reading .Assembly on null then throws NullReferenceException.
            Type type = Type.GetType(typeName);
            // If the loaded type does not implement IRSAJavaConvert, the as cast yields null and
            // the caller throws NullReferenceException when it invokes a method on it.
            return type.Assembly.CreateInstance(type.FullName) as IRSAJavaConvert;
        }

        public static IRSAPemConvert CreateRSAPemConvert()
        {
            string typeName = "Kingdee.BOS.App.CloudHealthService.RSA.RSAConvert,Kingdee.BOS.App.CloudHealthService";
            Type type = Type.GetType(typeName);
            // Names the same type as CreateRSAJavaConvert but casts it to the PEM interface, so
            // that one class serves both sets of conversions.
            return type.Assembly.CreateInstance(type.FullName) as IRSAPemConvert;
        }
    }
}
