/*
 * Builds the provider for encrypted configuration items. The single factory in Currnet hands out a
 * new builder on each call. The builder reads the eitems of the appParameterSetting section from
 * the current KDConfiguration and wraps them into a container on the provider.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Configuation.EncryptConfiguration.Configuration;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 加密配置的构建器工厂
    /// </summary>
    internal class EncryptConfigurationBuilderFactory
    {
        public static EncryptConfigurationBuilderFactory Currnet { get; private set; }

        static EncryptConfigurationBuilderFactory()
        {
            Currnet = new EncryptConfigurationBuilderFactory();
        }

        public EncryptConfigurationBuilder Create()
        {
            return new EncryptConfigurationBuilder();
        }
    }

    /// <summary>
    /// 加密配置的构建器：建立容器提供者，并以宿主配置中appParameterSetting节的eitems作全局容器
    /// </summary>
    internal class EncryptConfigurationBuilder
    {
        public IEConfigurationContainerProvider CreateEConfigurationContainerProvider()
        {
            EConfigurationContainerProvider provider = new EConfigurationContainerProvider();
            AppParameterSetting setting = null;
            // With no current configuration or no such section, the provider is returned without a
            // container.
            KDConfiguration configuration = KDConfiguration.Current;
            if (configuration != null && configuration.CommonConfiguration != null)
            {
                setting = configuration.CommonConfiguration.GetSection(AppParameterSetting.SectionName) as AppParameterSetting;
            }
            if (setting != null && setting.EItems != null)
            {
                Dictionary<string, EConfigurationItem> items = new Dictionary<string, EConfigurationItem>();
                foreach (KeyValuePairElement element in setting.EItems)
                {
                    // A repeated key keeps its last value. Values are stored as UTF-8 bytes, and a
                    // null value becomes an empty array.
                    items[element.Key] = new EConfigurationItem { Name = element.Key, Value = Encoding.UTF8.GetBytes(element.Value ?? string.Empty) };
                }
                provider.SetContainer(new EConfigurationContainer(items));
            }
            return provider;
        }
    }
}
