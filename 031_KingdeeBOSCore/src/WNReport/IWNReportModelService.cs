using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.WNReport
{
    /// <summary>
    /// 标准报表模型Service
    /// </summary>
    public interface IWNReportModelService : IDynamicFormModelService
    {
        /// <summary>
        /// 设置查询方案参数
        /// </summary>
        /// <param name="filterParameter"></param>
        void SetFilterParameter(FilterParameter filterParameter);
    }
}
