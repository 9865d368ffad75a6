namespace Kingdee.BOS.Core.Report
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.NotePrint;
    using Kingdee.BOS.Excel;
    using Kingdee.BOS.JSON;

    /// <summary>
    /// 取数SQL模式服务
    /// </summary>
    public interface ISQLReportViewService : IDynamicFormViewService, IDisposable
    {
        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">限制</param>
        /// <returns>数据</returns>
        JSONObject GetData(int startRow, int limit);

        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">限制</param>
        /// <returns>数据</returns>
        DataTable GetExportData(int startRow, int limit);

        /// <summary>
        /// 取得报表Grid列集合
        /// </summary>
        /// <returns>列集合</returns>
        List<ListHeader> GetListField();

        /// <summary>
        /// 报表快速打印
        /// </summary>
        /// <param name="pExInfo">ExportInfo</param>
        void ExportNotePrint(PrintExportInfo pExInfo);

        /// <summary>
        /// 取得导出数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">限制</param>
        /// <returns>Excel数据行</returns>
        List<IExcelRow2> GetRows(int startRow, int limit);

        /// <summary>
        /// 取得导出合计行数据
        /// </summary>
        /// <returns>合计行数据集合</returns>
        List<IExcelRow2> GetSummaryRows();

        /// <summary>
        /// 获取当前行指定列的值
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        object GetCurrentRowValue(string sKey);
    }
}
