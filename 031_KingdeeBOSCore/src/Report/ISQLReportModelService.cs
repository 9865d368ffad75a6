namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// 取数SQL模式模型服务
    /// </summary>
    public interface ISQLReportModelService : IDynamicFormModelService
    {
        /// <summary>
        /// 设置过滤参数
        /// </summary>
        /// <param name="filterParameter">过滤参数</param>
        void SetFilterParameter(SQLFilterParameter filterParameter);
    }
}
