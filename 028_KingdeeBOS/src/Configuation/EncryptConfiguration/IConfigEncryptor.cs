namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 配置项加密器
    /// </summary>
    public interface IConfigEncryptor
    {
        byte[] Decrypt(byte[] strBuffer);

        byte[] Encrypt(byte[] strBuffer);
    }

    /// <summary>
    /// 按加密类型提供加密器
    /// </summary>
    public interface IConfigEncryptorProvider
    {
        /// <summary>
        /// 指定加密类型的加密器，没有时为null
        /// </summary>
        IConfigEncryptor GetConfigEncryptor(string encryptType);
    }
}
