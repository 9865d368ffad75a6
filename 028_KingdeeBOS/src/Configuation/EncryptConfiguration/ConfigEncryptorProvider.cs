/*
 * Holds a single provider, created in the static constructor; GetConfigEncryptor returns null for
 * every encryption type, so items that name a type are read without decryption.
 */
namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 配置加密处理提供者
    /// </summary>
    internal class ConfigEncryptorProvider:IConfigEncryptorProvider
    {
        /// <summary>
        /// 当前实例
        /// </summary>
        public static ConfigEncryptorProvider Current { get; private set; }

        static ConfigEncryptorProvider()
        {
            Current = new ConfigEncryptorProvider();
        }

        public IConfigEncryptor GetConfigEncryptor(string encryptType)
        {
            return null;
        }
    }
}
