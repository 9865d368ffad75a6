using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.WNReportFilter
{
    /// <summary>
    /// 过滤条件界面
    /// </summary>
    public interface IWNReportFilterView : ICommonFilterView, IDynamicFormView
    {
        /// <summary>
        /// 通用过滤条件数据模型
        /// </summary>
        IWNReportFilterModel Model { get; }

        /// <summary>
        /// 条件界面启动参数
        /// </summary>
        WNReportFilterOpenParameter OpenParameter { get; }
    }
}
