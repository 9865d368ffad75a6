namespace Kingdee.BOS.Core.ReportFilter
{
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// SQL报表过滤参数模型服务
    /// </summary>
    public interface ISQLReportFilterModelService : ICommonFilterModelService, IDynamicFormModelService
    {
        /// <summary>
        /// 报表过滤参数对象
        /// </summary>
        SQLFilterObject SQLFilterObject { get; set; }
    }
}
