/*
 * Uses BouncyCastle for RSA work: it generates key pairs as Base64 DER text, with the public key
 * as X.509 SubjectPublicKeyInfo and the private key as PKCS#8 PrivateKeyInfo, and parses those
 * strings back into key parameters. On top of these it offers single-block operations: PKCS#1 v1.5
 * for private-key encryption and public-key decryption, and OAEP with SHA-256 for public-key
 * encryption and private-key decryption. KDRSAUtli's Java methods call the OAEP pair.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Kingdee.BOS.Util
{
    public class RSAUtils
    {
        /// <summary>
        /// Holds one generated key pair as two Base64 strings, in the formats that the matching key
        /// parsers below accept.
        /// </summary>
        internal struct RSAKEY
        {
            internal string PublicKey { get; set; }
            internal string PrivateKey { get; set; }
        }

        internal static RSAKEY GetKey()
        {
            //RSA密钥对的构造器
            RsaKeyPairGenerator keyGenerator = new RsaKeyPairGenerator();
            //RSA密钥构造器的参数
            RsaKeyGenerationParameters param = new RsaKeyGenerationParameters(
                BigInteger.ValueOf(65537),
                new SecureRandom(),
                2048, //密钥长度
                25);
            // The parameters give a public exponent of 65537, a 2048-bit modulus and a prime-test
            // certainty of 25.
            keyGenerator.Init(param);
            //生成密钥对  
            AsymmetricCipherKeyPair keyPair = keyGenerator.GenerateKeyPair();

            //分离公钥和私钥
            AsymmetricKeyParameter publicKey = keyPair.Public;
            AsymmetricKeyParameter privateKey = keyPair.Private;
            //将公钥和私钥转换为密钥信息结构
            SubjectPublicKeyInfo subjectPublicKeyInfo = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(publicKey);
            PrivateKeyInfo privateKeyInfo = PrivateKeyInfoFactory.CreatePrivateKeyInfo(privateKey);
            //再将结构转换为ASN1对象
            Asn1Object asn1ObjectPublic = subjectPublicKeyInfo.ToAsn1Object();
            //对ASN1对象进行编码
            byte[] publicInfoByte = asn1ObjectPublic.GetEncoded("UTF-8");
            //再将结构转换为ASN1对象
            Asn1Object asn1ObjectPrivate = privateKeyInfo.ToAsn1Object();
            //对ASN1对象进行编码
            byte[] privateInfoByte = asn1ObjectPrivate.GetEncoded("UTF-8");
            //返回Base64编码后的公私钥
            var key = new RSAKEY
            {
                PublicKey = Convert.ToBase64String(publicInfoByte),
                PrivateKey = Convert.ToBase64String(privateInfoByte)
            };
            // PublicKey can be parsed by GetPublicKeyParameter and PrivateKey by
            // GetPrivateKeyParameter, so the pair works with the encrypt and decrypt methods here.
            return key;
        }

        internal static AsymmetricKeyParameter GetPublicKeyParameter(string s)
        {
            byte[] data = Convert.FromBase64String(s);
            Asn1Object generalPublicKey = Asn1Object.FromByteArray(data);
            // PublicKeyFactory expects a DER SubjectPublicKeyInfo, which is the format GetKey
            // writes. Invalid Base64 throws FormatException before this point.
            var key = PublicKeyFactory.CreateKey(data);
            return key;
        }

        internal static AsymmetricKeyParameter GetPublicKeyParameter(byte[] publicInfoByte)
        {
            var key = PublicKeyFactory.CreateKey(publicInfoByte);
            return key;
        }

        internal static AsymmetricKeyParameter GetPrivateKeyParameter(string s)
        {
            byte[] data = Convert.FromBase64String(s);
            // PrivateKeyFactory expects a PKCS#8 PrivateKeyInfo, which is the format GetKey
            // writes; a raw PKCS#1 private key is not that structure.
            var key = PrivateKeyFactory.CreateKey(data);
            return key;
        }

        internal static AsymmetricKeyParameter GetPrivateKeyParameter(byte[] privateInfoByte)
        {
            Asn1Object pri = Asn1Object.FromByteArray(privateInfoByte);
            var key = PrivateKeyFactory.CreateKey(privateInfoByte);
            return key;
        }

        internal static string EncryptByPrivateKey(string s, string key)
        {
            // Encrypts with the private key and PKCS#1 v1.5 padding, and DecryptByPublicKey
            // reverses it. The text is always encoded as UTF-8, and for a 2048-bit key at most 245
            // bytes fit in the one block.
            IAsymmetricBlockCipher engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(true, GetPrivateKeyParameter(key));
            byte[] byteData = Encoding.UTF8.GetBytes(s);
            // ProcessBlock handles the whole input as one block and throws rather than splitting
            // input that is too long.
            var ResultData = engine.ProcessBlock(byteData, 0, byteData.Length);
            return Convert.ToBase64String(ResultData);
        }

        internal static byte[] EncryptByPrivateKey(byte[] byteData, string key)
        {
            IAsymmetricBlockCipher engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(true, GetPrivateKeyParameter(key));
            var ResultData = engine.ProcessBlock(byteData, 0, byteData.Length);
            return ResultData;
        }

        internal static string DecryptByPublicKey(string s, string key)
        {
            IAsymmetricBlockCipher engine = new Pkcs1Encoding(new RsaEngine());
            // Passing false sets the engine to decrypt. The padding must match
            // EncryptByPrivateKey, so ciphertext made with OAEP fails here.
            engine.Init(false, GetPublicKeyParameter(key));
            byte[] b = Convert.FromBase64String(s);
            byte[] resultData = engine.ProcessBlock(b, 0, b.Length);
            return Encoding.UTF8.GetString(resultData);
        }

        internal static byte[] DecryptByPublicKey(byte[] byteData, string key)
        {
            IAsymmetricBlockCipher engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(false, GetPublicKeyParameter(key));
            var resultData = engine.ProcessBlock(byteData, 0, byteData.Length);
            return resultData;
        }

        internal static string EncryptByPublicKey(string s, string key, Encoding encoding)
        {
            // OAEP with SHA-256 leaves 256 - 2*32 - 2 = 190 bytes of message space with a 2048-bit
            // key. The encoding must not be null here; KDRSAUtli.EncryptForJava supplies UTF-8
            // when it is not given.
            IAsymmetricBlockCipher engine = new OaepEncoding(new RsaEngine(), new Sha256Digest());
            engine.Init(true, GetPublicKeyParameter(key));
            var byteData = encoding.GetBytes(s);
            var ResultData = engine.ProcessBlock(byteData, 0, byteData.Length);
            return Convert.ToBase64String(ResultData);
        }

        internal static string DecryptByPrivateKey(string s, string key, Encoding encoding)
        {
            IAsymmetricBlockCipher engine = new OaepEncoding(new RsaEngine(), new Sha256Digest());
            // A wrong key or ciphertext made with other padding makes ProcessBlock throw instead
            // of returning garbage.
            engine.Init(false, GetPrivateKeyParameter(key));
            byte[] b = Convert.FromBase64String(s);
            byte[] resultData = engine.ProcessBlock(b, 0, b.Length);
            // Unlike EncryptByPublicKey, this method falls back to UTF-8 itself when the encoding
            // is null.
            return (encoding ?? Encoding.UTF8).GetString(resultData);
        }
    }
}
