namespace Kingdee.BOS.Util
{
    /// <summary>
    /// RSA相关PEM格式私钥公钥转换类
    /// </summary>
    public interface IRSAPemConvert
    {
        /// <summary>
        /// 将XML格式的RSA私钥转换为PEM格式的RSA私钥
        /// </summary>
        /// <param name="xmlPrivateKey"></param>
        /// <returns></returns>
        string ChangeToPEMPrivateKey(string xmlPrivateKey);

        /// <summary>
        /// 将XML格式的RSA公钥转换为PEM格式的RSA公钥
        /// </summary>
        /// <param name="xmlPublicKey"></param>
        /// <returns></returns>
        string ChangeToPEMPublicKey(string xmlPublicKey);

        /// <summary>
        /// 将PEM格式的RSA公钥转换为XML格式的RSA公钥
        /// </summary>
        /// <param name="pemPublicKey"></param>
        /// <returns></returns>
        string ChangeToXmlPublicKey(string pemPublicKey);

        /// <summary>
        /// 将PEM格式的RSA私钥转换为XML格式的RSA私钥
        /// </summary>
        /// <param name="pemPrivateKey"></param>
        /// <returns></returns>
        string ChangeToXmlPrivateKey(string pemPrivateKey);
    }
}
