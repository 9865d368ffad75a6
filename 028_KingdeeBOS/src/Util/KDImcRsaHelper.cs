/*
 * Decrypts Base64 RSA ciphertext with a Base64-encoded public key through BouncyCastle. It returns
 * the plain text decoded with the caller's encoding, or an empty string after logging any failure.
 */
using System;
using System.Text;
using Kingdee.BOS.Log;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Asn1;

namespace Kingdee.BOS.Util
{
    /// <summary> 
    /// 即时通RSA帮助类，用于加密，解密操作 
    /// </summary> 
    public class KDImcRsaHelper
    {
        /// <summary>
        /// 使用公钥解密
        /// </summary>
        /// <param name="sbPublicKey">公钥</param>
        /// <param name="strEncryptString">解密的字符</param>
        /// <param name="enc">编码</param>
        /// <returns></returns>
        public static string RSADecryptByPublicKey(string sbPublicKey, string strEncryptString, Encoding enc)
        {
            string m_strDecrypt = string.Empty;
            try
            {
                // The key text must be Base64 public key info; the cast yields null for a key that
                // is not RSA.
                RsaKeyParameters publicKey = PublicKeyFactory.CreateKey(Convert.FromBase64String(sbPublicKey)) as RsaKeyParameters;
                byte[] decryptBytes = null;
                var cipher = CipherUtilities.GetCipher("RSA/ECB/PKCS1Padding");           //使用RSA/ECB/NoPadding解密时候容易得到一个长度为128前面唯序添加00的64位字节数组。
                // Init with false selects decryption; with a public key, this reverses an
                // encryption made with the private key under PKCS#1 padding.
                cipher.Init(false, publicKey);
                byte[] encryptBytes = Convert.FromBase64String(strEncryptString);
                decryptBytes = cipher.DoFinal(encryptBytes);
                m_strDecrypt = enc.GetString(decryptBytes);//重点！否则客户端无法解密

            }
            catch (Exception ex)
            {
                // Every failure, including bad Base64 or a null encoding, is logged and swallowed
                // here, so callers see only an empty string.
                BOS.Log.Logger.Error("BOS", "KDImcRsaHelper.RSADecryptByPublicKey()", ex);
            }

            return m_strDecrypt;
        }

    }
}
