/*
 * Reads one configuration value by key, trying the global encrypted-configuration container first
 * and then the plain appSettings lookup, and never returns null.
 */
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 读取加密配置项：先取全局的加密配置容器，没有此项时取appSettings；都没有时为空串
    /// </summary>
    public static class EncryptConfigurationUtils
    {
        public static string GetValue(string key)
        {
            IEConfigurationContainer container = EConfigurationContainerProvider.Current.GetConfiguationContainer();
            string value = container == null ? null : container.GetValue(key);
            // An empty string from the container counts as missing, so a blank encrypted entry
            // still lets the appSettings value through.
            if (string.IsNullOrEmpty(value))
            {
                value = KDConfiguration.GetConfigItemValue(key);
            }
            return value ?? string.Empty;
        }
    }
}
