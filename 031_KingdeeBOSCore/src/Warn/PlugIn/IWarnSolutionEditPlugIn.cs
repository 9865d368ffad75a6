/*
 * Warn solution edit plug-in contract exposing a context and the data source form metadata.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    /// <summary>
    /// 轻应用提醒插件
    /// </summary>
    public interface IWarnSolutionEditPlugIn
    {
        /// <summary>
        /// Read-only context for the plug-in.
        /// </summary>
        Context Context { get; }
        /// <summary>
        /// 数据源表单元数据
        /// </summary>
        FormMetadata WarnDataSourceMetadata { get; }
    }
}
