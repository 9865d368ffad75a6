namespace Kingdee.BOS.Util
{
    /// <summary>
    /// Converts RSA keys between .NET XML form and Java-style text, in both directions for public
    /// and private keys; pair each method with its inverse to round-trip.
    /// </summary>
    public interface IRSAJavaConvert
    {
        /// <summary>
        /// 将XML格式的私钥转换为JAVA格式的PCKS#1私钥
        /// </summary>
        /// <param name="xmlPrivateKey">xml格式私钥</param>
        /// <returns>JAVA格式PCKS#1私钥</returns>
        string ChangeToJavaRSAPrivateKey(string xmlPrivateKey);

        /// <summary>
        /// 转换XML格式的公钥为JAVA格式的PCKS#1公钥
        /// </summary>
        /// <param name="xmlPublicKey">xml格式公钥</param>
        /// <returns>JAVA格式PCKS#1公钥</returns>
        string ChangeToJavaRSAPublicKey(string xmlPublicKey);

        /// <summary>
        /// 将JAVA格式的公钥转换为XML格式的公钥
        /// </summary>
        /// <param name="publicKey">JAVA格式公钥</param>
        /// <returns>XML格式公钥</returns>
        string ChangeToRSAXmlPublicKey(string publicKey);

        /// <summary>
        /// 将JAVA格式的私钥转换为XML格式的私钥
        /// </summary>
        /// <param name="privateKey">JAVA格式私钥</param>
        /// <returns>XML格式私钥</returns>
        string ChangeToRSAXmlPrivateKey(string privateKey);
    }
}
