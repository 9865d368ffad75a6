namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// Switches for formatting report data for display, export, print or web API.
    /// </summary>
    public class ReportFormatParameter
    {
        /// <summary>
        /// 报表数据类
        /// </summary>
        public IReportData ReportData;

        /// <summary>
        /// 是否为导出操作
        /// </summary>
        public bool IsExport;

        /// <summary>
        /// 是否为打印操作
        /// </summary>
        public bool IsPrint;

        /// <summary>
        /// 是否webapi调
        /// </summary>
        public bool IsWebApi;
        public FormatType FormmatType;

        /// <summary>
        /// 是否显示汇总数据（当前页面）
        /// 仅显示已报出的字段
        /// </summary>
        public bool IsShowSummaryData;
    }
}
