namespace Kingdee.BOS.Core.Report
{
    using System.Collections.Generic;

    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// 报表模型服务接口
    /// </summary>
    public interface ISysReportModelService : IDynamicFormModelService
    {
        /// <summary>
        /// 组织隔离的组织
        /// </summary>
        long IsolationOrgId { get; set; }

        /// <summary>
        /// 组织隔离的组织集合
        /// </summary>
        List<string> IsolationOrgList { get; set; }

        /// <summary>
        /// 页面Id,每次打开模型服务为搜一值.
        /// SysReportView当前用于下层Control的区分(保证唯一性),采用报表执行ID值 <see cref="Kingdee.BOS.Core.DynamicForm.IDynamicFormView.PageId"/>
        /// </summary>
        string PageId { get; set; }

        /// <summary>
        /// 设置过滤参数
        /// </summary>
        /// <param name="filterParameter">过滤参数</param>
        void SetFilterParameter(FilterParameter filterParameter);

        /// <summary>
        /// 当前组织维度下是否有字段权限
        /// </summary>
        /// <param name="fieldKey">FieldKey</param>
        /// <returns>
        /// true 允许
        /// false 不允许
        /// </returns>
        bool IsAllowViewField(string fieldKey);

        /// <summary>
        /// 当前组织维度下是否有字段权限
        /// </summary>
        /// <param name="orgVal">组织</param>
        /// <param name="fieldKey">FieldKey</param>
        /// <returns>
        /// true 允许
        /// false 不允许
        /// </returns>
        bool IsAllowViewField(long orgVal, string fieldKey);

        /// <summary>
        /// 是否查询数据中
        /// </summary>
        bool IsQueryingData { get; set; }

        /// <summary>
        /// 是否服务正忙
        /// </summary>
        bool IsBusy { get; set; }

        /// <summary>
        /// 凭证行
        /// </summary>
        ReportVchInfo VchInfo { get; set; }

        //在子报表时，是否需要在进度条显示进度
        bool IsShowProcess { get; set; }

        /// <summary>
        /// 获取报表数据进度
        /// </summary>
        /// <returns></returns>
        ReportProcessInfo GetReportDataProcessValueAndTips();

        /// <summary>
        /// 重置报表数据进度
        /// </summary>
        void ResetReportDataProcess();
    }
}
