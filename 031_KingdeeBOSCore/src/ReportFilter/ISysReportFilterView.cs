namespace Kingdee.BOS.Core.ReportFilter
{
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// 报表通用过滤界面
    /// </summary>
    public interface ISysReportFilterView : ICommonFilterView, IDynamicFormView
    {
        /// <summary>
        /// 过滤界面模型
        /// </summary>
        ISysReportFilterModel Model { get; }

        /// <summary>
        /// 报表打开参数
        /// </summary>
        SysReportFilterOpenParameter OpenParameter { get; }
    }
}
