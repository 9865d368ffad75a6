using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    /// <summary>
    /// 提醒消息插件
    /// </summary>
    public interface IWarnMessagePlugIn
    {
        /// <summary>
        /// 获取提醒对象模型元数据
        /// </summary>
        BusinessInfo WarnObjectBusinessInfo { get; }
        /// <summary>
        /// 获取数据源模型元数据
        /// </summary>
        BusinessInfo WarnDataSourceBusinessInfo { get; }
        /// <summary>
        /// 获取提醒方案模型元数据
        /// </summary>
        BusinessInfo WarnSolutionBusinessInfo { get; }
        /// <summary>
        /// 是否批量构建消息--默认false
        /// </summary>
        bool IsAllowBatch { get; }

        /// <summary>
        /// Session context the alert message plug-in runs under; metadata above is read within it.
        /// </summary>
        Context Context { get; }
    }
}
