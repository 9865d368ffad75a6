namespace Kingdee.BOS.Core.Report.CrossReport
{
    using System.Data;

    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Report.PivotReport;
    using System;

    /// <summary>
    /// CrossReportModel interface
    /// </summary>
    public interface ICrossReportModel : IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 动态查询参数
        /// </summary>
        IRptParams RptParams { get; set; }

        /// <summary>
        /// 报表过滤参数,可为空
        /// </summary>
        FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 报表标题
        /// </summary>
        ReportTitles ReportTitles { get; set; }

        /// <summary>
        /// 报表源数据集
        /// </summary>
        DataTable DataSource { get; }

        /// <summary>
        /// 报表属性
        /// </summary>
        /// <remarks>
        /// 为保持扩展不影响接口,使用ReportProperty进行描述
        /// Sys报表这些属性独立存在.
        /// </remarks>
        ReportProperty ReportProperty { get; set; }

        /// <summary>
        /// settinginfo
        /// </summary>
        PivotReportSettingInfo SettingInfo { get; set; }

        /// <summary>
        /// 释放资源
        /// </summary>
        void Close();

        /// <summary>
        /// 刷新
        /// </summary>
        void Refresh();

        /// <summary>
        /// 设置的限制
        /// </summary>
        int Limit { get; }

        /// <summary>
        /// 总行数
        /// </summary>
        int RowCount { get; }
    }
}
