using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    /// <summary>
    /// 提醒操作插入接口
    /// </summary>
    public interface IWarnServicePlugIn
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
        /// Session context the alert service plug-in runs under.
        /// </summary>
        Context Context { get; }

    }
}
