/*
 * Declares the contract for containers of decrypted configuration items and for the provider that
 * hands out one global container and containers tied to a Context. EncryptConfigurationUtils reads
 * through the global one.
 */
using System.Collections.Generic;
using Kingdee.BOS.Database;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 加密配置项容器
    /// </summary>
    public interface IEConfigurationContainer
    {
        bool ContainsName(string itemName);

        /// <summary>
        /// 配置项解密后的值
        /// </summary>
        string GetValue(string itemName);

        /// <summary>
        /// 适用于指定终端的全部配置项的值
        /// </summary>
        Dictionary<string, string> GetItemValues(TerminalType terminalType);
    }

    /// <summary>
    /// 加密配置项容器的提供者（全局容器和按数据中心的容器）
    /// </summary>
    public interface IEConfigurationContainerProvider
    {
        void SetContainer(IEConfigurationContainer container);

        void SetContainer(Context ctx, IEConfigurationContainer container);

        /// <summary>
        /// Returns the container kept for ctx. The parameterless overload returns the global one,
        /// which callers such as EncryptConfigurationUtils allow to be null.
        /// </summary>
        IEConfigurationContainer GetConfiguationContainer(Context ctx);

        IEConfigurationContainer GetConfiguationContainer();
    }
}
