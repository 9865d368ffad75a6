/*
 * Stores one IEConfigurationContainer for each data center, keyed by DBId, using the shared
 * DataCenterContainer logic.
 */
using Kingdee.BOS.DataCenterContainer;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 加密配置值存储
    /// </summary>
    internal class DataCenterEConfigurationContainer : DataCenterContainer<IEConfigurationContainer>
    {
        public DataCenterEConfigurationContainer() : base() { }
    }
}
