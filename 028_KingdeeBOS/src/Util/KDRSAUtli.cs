/*
 * Provides RSA encryption, decryption, MD5-based signing and key generation for XML keys through
 * RSACryptoServiceProvider, and Java-compatible encryption through RSAUtils. Encrypt and Decrypt
 * split data into blocks, so any length of text can be processed: plaintext is cut into chunks of
 * key size minus 11 bytes, and ciphertext into blocks of exactly the key size. Both methods rely
 * on that fixed block size to pair up. Sign, VerifySign and GetHash must all use MD5 together.
 * Key-format conversions load external converter types by reflection on every call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Util
{

    public class KDRSAUtli
    {

        /// <summary>
        /// 按照传入的系数、指数生成公钥XML
        /// </summary>
        /// <param name="modulus">系数</param>
        /// <param name="publicExponent">指数</param>
        /// <returns>返回包含系数、指数的公钥XML字符串</returns>
        public static string CreateKey(string modulus, string publicExponent)
        {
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
            // The using block disposes the provider even when FromXmlString or Encrypt throws.
            using (RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider())
            {
                rSACryptoServiceProvider.FromXmlString(publicKey);
                array = rSACryptoServiceProvider.Encrypt(plainTextBArray, false);
            }
            return array;
        }

        /// <summary>
        /// 使用公钥加密，返回Base64字符串
        /// </summary>
        /// <param name="encryptString"></param>
        /// <param name="javaPublicKey"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string EncryptForJava(string encryptString, string javaPublicKey,
            Encoding encoding = null)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;
            // Uses BouncyCastle OAEP padding with SHA-256 and a Base64 DER public key, so the
            // output can only be decrypted by DecryptForJava, not by Decrypt. With a 2048-bit key,
            // one block holds at most 256 - 2*32 - 2 = 190 bytes.
            return RSAUtils.EncryptByPublicKey(encryptString, javaPublicKey, encoding);
        }

        /// <summary>
        /// 使用私钥解密，返回字符串
        /// </summary>
        /// <param name="encryptString"></param>
        /// <param name="javaPrivateKey"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string DecryptForJava(string encryptString, string javaPrivateKey,
            Encoding encoding = null)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;
            // Expects Base64 ciphertext from EncryptForJava and a Base64 PKCS#8 private key, and
            // decrypts it as a single block.
            return RSAUtils.DecryptByPrivateKey(encryptString, javaPrivateKey, encoding);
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
            // This method has no blank-input shortcut: an empty string encodes to zero bytes, the
            // loop never runs and the result is an empty Base64 string, while a null string throws
            // from GetBytes.
            if (encoding == null)
                encoding = Encoding.UTF8;
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            try
            {
                rsa.FromXmlString(xmlPublicKey);
                byte[] EncryptedDataBytes;
                byte[] textBytes = encoding.GetBytes(encryptString);
                // PKCS#1 v1.5 padding takes 11 bytes per block, so for a 2048-bit key each chunk
                // is 245 bytes. For example, 600 bytes of input split into chunks of 245, 245 and
                // 110 bytes and produce three 256-byte blocks, which is 768 bytes or 1024 Base64
                // characters.
                int bufferSize = (rsa.KeySize / 8) - 11;
                byte[] buffer = new byte[bufferSize];
                using (MemoryStream msInput = new MemoryStream(textBytes))
                using (MemoryStream msOutput = new MemoryStream())
                {
                    // A MemoryStream read returns a short count only at the end of the data, so
                    // every chunk except the last is full.
                    int readLen = msInput.Read(buffer, 0, bufferSize);

                    while (readLen > 0)
                    {
                        // Copies into an array of the exact length because Encrypt processes the
                        // whole array, and on the last short read the buffer still holds bytes
                        // from the previous chunk.
                        byte[] dataToEnc = new byte[readLen];
                        Array.Copy(buffer, 0, dataToEnc, 0, readLen);
                        byte[] encryptedData = rsa.Encrypt(dataToEnc, false);
                        // Each encrypted block is exactly KeySize/8 bytes long whatever the chunk
                        // length, and Decrypt depends on that to find the block boundaries.
                        msOutput.Write(encryptedData, 0, encryptedData.Length);
                        readLen = msInput.Read(buffer, 0, bufferSize);
                    }
                    msInput.Close();
                    byte[] result = msOutput.ToArray();

                    return Convert.ToBase64String(result);
                }
            }
            finally
            {
                // Runs on both success and exception, so the provider is always released.
                if (rsa != null)
                    rsa.Dispose();
            }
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
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            try
            {
                // Decoding happens before the key is parsed, so invalid Base64 throws
                // FormatException even when the key is also bad. An empty string decodes to no
                // bytes and returns an empty string.
                byte[] base64Bytes = Convert.FromBase64String(decryptString);

                rsa.FromXmlString(xmlPrivateKey);

                // Uses the full modulus size because every ciphertext block written by Encrypt is
                // exactly that long: 768 bytes split into three 256-byte blocks for a 2048-bit
                // key. A trailing partial block fails with CryptographicException.
                int bufferSize = (rsa.KeySize / 8);
                byte[] buffer = new byte[bufferSize];

                using (MemoryStream msInput = new MemoryStream(base64Bytes))
                using (MemoryStream msOutput = new MemoryStream())
                {
                    int readLen = msInput.Read(buffer, 0, bufferSize);
                    while (readLen > 0)
                    {
                        byte[] dataToEnc = new byte[readLen];
                        Array.Copy(buffer, 0, dataToEnc, 0, readLen);
                        byte[] decryptedData = rsa.Decrypt(dataToEnc, false);
                        msOutput.Write(decryptedData, 0, decryptedData.Length);
                        readLen = msInput.Read(buffer, 0, bufferSize);
                    }
                    msInput.Close();
                    byte[] decryptedDatas = msOutput.ToArray();

                    // All chunks are joined before decoding, so a multi-byte character that
                    // Encrypt split across two chunks is rebuilt correctly.
                    return encoding.GetString(decryptedDatas);
                }
            }
            finally
            {
                if (rsa != null)
                    rsa.Dispose();
            }
        }

        /// <summary>
        /// RSA算法私钥签名
        /// </summary>
        /// <param name="content">签名内容</param>
        /// <param name="xmlPrivateKey">签名私钥</param>
        /// <param name="encoding">签名字符编码</param>
        /// <returns>签名后Base64字符串</returns>
        public static string Sign(string content, string xmlPrivateKey, Encoding encoding = null)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(xmlPrivateKey);
                    // Creates a PKCS#1 v1.5 signature over a precomputed hash. The algorithm set
                    // here must match the digest that GetHash produces, which is a 16-byte MD5
                    // value.
                    RSAPKCS1SignatureFormatter RSAFormatter = new RSAPKCS1SignatureFormatter(rsa);

                    //设置签名的算法为MD5
                    RSAFormatter.SetHashAlgorithm("MD5");

                    //执行签名
                    byte[] bytesToSign = GetHash(content, encoding);
                    byte[] signData = RSAFormatter.CreateSignature(bytesToSign);

                    return Convert.ToBase64String(signData);
                }
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the original exception with its stack trace unchanged, so
                // the catch has no effect on the result.
                throw;
            }
        }

        /// <summary>
        /// RSA算法公钥验签
        /// </summary>
        /// <param name="publicKey">公钥</param>
        /// <param name="signData">验签Base64字符串</param>
        /// <param name="content">待验签字符串</param>
        /// <param name="encoding">验签字符编码</param>
        /// <returns>true 验签成功/false 验签失败</returns>
        public static bool VerifySign(string publicKey, string content, string signData, Encoding encoding = null)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKey);
                    RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(rsa);
                    deformatter.SetHashAlgorithm("MD5");
                    byte[] hash = GetHash(content, encoding);
                    byte[] data = Convert.FromBase64String(signData);

                    // Recomputes the MD5 hash of the content and checks it against the decoded
                    // signature. Any change to the hashing in Sign has to be made here as well.
                    return deformatter.VerifySignature(hash, data);
                }
            }
            catch
            {
                // Every exception, including malformed key XML or invalid Base64, returns false,
                // so bad input looks the same to the caller as a signature that does not match.
                return false;
            }
        }

        /// <summary>
        /// 生成字符串md5哈希
        /// </summary>
        /// <param name="strSource">字符串</param>
        /// <returns>MD5哈希字节数组</returns>
        /// <param name="encoding">字符编码</param>
        public static byte[] GetHash(string strSource, Encoding encoding = null)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;
            // A null source string throws from GetBytes. A null encoding falls back to UTF-8, the
            // same default used by Sign and VerifySign.
            byte[] bytesSource = encoding.GetBytes(strSource);
            using (HashAlgorithm hash = HashAlgorithm.Create("MD5"))
            {
                return hash.ComputeHash(bytesSource);
            }
        }

        /// <summary>
        /// 生成RSA密钥对
        /// </summary>
        /// <returns></returns>
        public static string[] RSAKey()
        {

            string[] strArray = new string[2];
            // Always produces 2048-bit keys: index 0 is the private XML and index 1 the public
            // XML, the same layout as GetRSAKey with its default length.
            using (RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(2048))
            {
                strArray[0] = rSACryptoServiceProvider.ToXmlString(true);
                strArray[1] = rSACryptoServiceProvider.ToXmlString(false);
            }
            return strArray;
        }

        public static string[] GetRSAKey(int keyLength = 2048)
        {
            string[] strArray = new string[2];
            // A key length that the provider does not support makes the constructor throw
            // CryptographicException.
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keyLength))
            {
                strArray[0] = rsa.ToXmlString(true);
                strArray[1] = rsa.ToXmlString(false);
            }
            return strArray;
        }

        public static string[] GetJavaRSAKey(int keyLength = 2048)
        {
            string[] strArray = new string[2];
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keyLength))
            {
                // The XML keys are turned into the Java format by the reflected converter, keeping
                // index 0 for the private key and index 1 for the public key. This throws if the
                // converter assembly cannot be loaded.
                strArray[0] = ChangeToJavaRSAPrivateKey(rsa.ToXmlString(true));
                strArray[1] = ChangeToJavaRSAPublicKey(rsa.ToXmlString(false));
            }
            return strArray;
        }

        public static string ChangeToJavaRSAPrivateKey(string xmlPrivateKey)
        {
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
            // Type.GetType returns null for an unresolvable name, and .Assembly then throws
            // NullReferenceException. If the type lacks the interface, the as cast instead yields
            // null for the caller.
            string typeName = "Kingdee.BOS.App.CloudHealthService.RSA.RSAConvert,Kingdee.BOS.App.CloudHealthService";
            Type type = Type.GetType(typeName);
            return type.Assembly.CreateInstance(type.FullName) as IRSAJavaConvert;
        }

        public static IRSAPemConvert CreateRSAPemConvert()
        {
            string typeName = "Kingdee.BOS.App.CloudHealthService.RSA.RSAConvert,Kingdee.BOS.App.CloudHealthService";
            Type type = Type.GetType(typeName);
            return type.Assembly.CreateInstance(type.FullName) as IRSAPemConvert;
        }

        public static IBounchCastleRSAProvider CreateBounchCastleRSA()
        {
            // Uses the same reflection pattern as the converter factories but names a type in a
            // different assembly, with the same null behavior when that assembly or interface is
            // not available.
            string typeName = "Kingdee.BOS.App.Security.BounchCastleRSAProvider, Kingdee.BOS.App.Security";
            Type type = Type.GetType(typeName);
            return type.Assembly.CreateInstance(type.FullName) as IBounchCastleRSAProvider;
        }
    }
}
