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
    /// 系统报表服务接口
    /// </summary>
    public interface ISysReportViewService : IDynamicFormViewService, IDisposable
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
        /// 取得数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">限制</param>
        /// <returns>数据</returns>
        DataTable GetPrintData(int startRow, int limit);

        /// <summary>
        /// 取得导出数据包
        /// </summary>
        /// <param name="data">导出数据包</param>
        /// <returns>原始数据</returns>
        DataTable GetExportData(IReportData data);

        /// <summary>
        /// 获得导出数据和列头
        /// </summary>
        /// <param name="data">IReportData</param>
        /// <param name="listHeader">列</param>
        /// <returns>导出数据</returns>
        DataTable GetExportData(IReportData data, out List<ListHeader> listHeader);

        /// <summary>
        /// 取得报表Grid列集合
        /// </summary>
        /// <returns>列集合</returns>
        List<ListHeader> GetListField();

        /// <summary>
        /// get current rowvalue by Key
        /// </summary>
        /// <param name="sKey">Key</param>
        /// <returns>值</returns>
        object GetCurrentRowValue(string sKey);
        
        /// <summary>
        /// 报表快速打印
        /// </summary>
        /// <param name="pExInfo">ExportInfo</param>
        void ExportNotePrint(PrintExportInfo pExInfo);

        /// <summary>
        /// 取得导出数据包
        /// </summary>
        /// <param name="data">导出数据包</param>
        /// <returns>原始数据</returns>
        DataTable GetPrintData(IReportData data);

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
        /// 根据格式化参数对DataTable格式化
        /// </summary>
        /// <param name="parameter">格式化参数</param>
        /// <returns>格式化结果</returns>
        DataTable FormatTableWithParameter(ReportFormatParameter parameter);
    }
}
