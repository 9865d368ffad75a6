namespace Kingdee.BOS.Core.ReportFilter
{
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata;
    using System;

    /// <summary>
    /// The z sys report filter model.
    /// </summary>
    public interface ISysReportFilterModel : ICommonFilterModel, IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 报表描述对象
        /// </summary>
        BusinessInfo ReportBusinessInfo { get; }
    }
}
