using Kingdee.BOS.Configuation.EncryptConfiguration;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 公共工具
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// 密钥类配置项：先取加密配置，没有时取appSettings；都没有时为空串
        /// </summary>
        public static string GetTypeKeyConfig(string key)
        {
            return EncryptConfigurationUtils.GetValue(key);
        }
    }
}
