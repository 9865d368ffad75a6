using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 扩展Windows下OpenSSL转换出来的RSA秘钥的加密类
    /// </summary>
    public interface IBounchCastleRSAProvider
    {
        /// <summary>
        /// 通过私钥加密
        /// </summary>
        /// <param name="text"></param>
        /// <param name="xmlPrivateKey"></param>
        /// <param name="coding"></param>
        /// <returns></returns>
        string EncryptByPrivateKey(string text, string xmlPrivateKey, Encoding coding);

        /// <summary>
        /// 通过公钥解密
        /// </summary>
        /// <param name="crypt"></param>
        /// <param name="xmlPublicKey"></param>
        /// <param name="coding"></param>
        /// <returns></returns>
        string DecryptByPublicKey(string crypt, string xmlPublicKey, Encoding coding);
    }
}
