namespace Kingdee.BOS.Core.Report.CrossReport
{
    using System.Data;

    using Kingdee.BOS.Core.CommonFilter;

    /// <summary>
    /// ICrossReportModelService interface
    /// </summary>
    public interface ICrossReportModelService
    {
        /// <summary>
        /// 取得报表数据
        /// </summary>
        /// <param name="startRow">行索引</param>
        /// <param name="limit">设置的限制行数，最终行数以实际为准</param>
        /// <returns>Table</returns>
        DataTable GetData(int startRow, int limit);

        /// <summary>
        /// 销毁本次执行临时表
        /// </summary>
        void DropALLTable();

        /// <summary>
        /// 设置过滤参数
        /// </summary>
        /// <param name="filterParameter">过滤参数</param>
        void SetFilterParameter(FilterParameter filterParameter);

        /// <summary>
        /// 页面Id,每次打开模型服务为搜一值.
        /// SysReportView当前用于下层Control的区分(保证唯一性),采用报表执行ID值 <see cref="Kingdee.BOS.Core.DynamicForm.IDynamicFormView.PageId"/>
        /// </summary>
        string PageId { get; set; }

        /// <summary>
        /// 是否服务正忙
        /// </summary>
        bool IsBusy { get; set; }
    }
}
