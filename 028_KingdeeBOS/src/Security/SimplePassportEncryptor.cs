using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Security
{
    /// <summary>
    /// 简单通行证的解密：通行证是同一安装的另一系统用共享密钥（配置项 SimplePassportKey）以 KDAesEncryptor 加密的
    /// JSON（DbId、UserName、AppId、AppSecret）
    /// </summary>
    public static class SimplePassportEncryptor
    {
        public const string KeyConfigName = "SimplePassportKey";

        /// <summary>The passport's bytes, decrypted with the shared key of the setting; without the setting no passport opens.</summary>
        public static byte[] Decrypt(byte[] data)
        {
            string key = CommonUtil.GetTypeKeyConfig(KeyConfigName);
            if (string.IsNullOrEmpty(key))
            {
                throw new KDException("SimplePassport", string.Format("The shared key of simple passports (setting \"{0}\") is not set.", KeyConfigName));
            }
            return KDAesEncryptor.Decrypt(data, key);
        }
    }
}
