namespace Kingdee.BOS.Core.ReportFilter
{
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata;
    using System;

    /// <summary>
    /// 取数SQL报表过滤界面模型对象
    /// </summary>
    public interface ISQLReportFilterModel : ICommonFilterModel, IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 报表描述对象
        /// </summary>
        BusinessInfo ReportBusinessInfo { get; }
    }
}
