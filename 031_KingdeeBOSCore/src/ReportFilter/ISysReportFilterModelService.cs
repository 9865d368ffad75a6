namespace Kingdee.BOS.Core.ReportFilter
{
    using System.Collections.Generic;

    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Permission;
    using Kingdee.BOS.Core.Report;

    /// <summary>
    /// 报表过滤参数模型服务
    /// </summary>
    public interface ISysReportFilterModelService : ICommonFilterModelService, IDynamicFormModelService
    {
        /// <summary>
        /// 过滤方式:Query/Like/Default=Like査询[默认]
        /// </summary>
        FilterFieldInfo FilterFieldInfo { get; set; }

        /// <summary>
        /// 组织视图
        /// </summary>
        /// <returns>组织数据</returns>
        List<Organization> GetUserOrg();

        /// <summary>
        /// 凭证影响报表的标志数据
        /// </summary>
        ReportVchInfo VchInfo { get; }
    }
}
