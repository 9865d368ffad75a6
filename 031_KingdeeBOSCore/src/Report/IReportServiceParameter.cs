namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.Metadata;

    /// <summary>
    /// 服务端动态查询参数,采用动态对象属性包特定查询参数
    /// </summary>
    public interface IReportServiceParameter
    {
        /// <summary>
        /// 上下文
        /// </summary>
        Context Context { get; set; }

        /// <summary>
        /// 报表源数据实体
        /// </summary>
        BusinessInfo BusinessInfo { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        IRptParams RptFilterParams { get; set; }

        /// <summary>
        /// 页面Id,当前默认为空
        /// 当前用于下层Control的区分(保证唯一性),采用报表执行ID值 <see cref="Kingdee.BOS.Core.DynamicForm.IDynamicFormView.PageId"/>
        /// </summary>
        string PageId { get; set; }

        /// <summary>
        /// 客户端是否禁止从数据库查询报表数据。
        /// 只用于灵活报表(限制EasyReport运行情况)
        /// </summary>
        bool UserParamDisableQueryDb { get; set; }
    }
}
