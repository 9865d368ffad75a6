namespace Kingdee.BOS.Core.Report.CrossReport
{
    using System.Data;

    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.List;

    /// <summary>
    /// cross report view interface
    /// </summary>
    public interface ICrossReportView
    {
        /// <summary>
        /// 模型对象
        /// </summary>
        ICrossReportModel Model { get; }
      
        /// <summary>
        /// cross report open pareament
        /// </summary>
        SysReportOpenParameter OpenParameter { get; }

        /// <summary>
        /// formatt column value
        /// </summary>
        /// <param name="header">截面对象</param>
        /// <param name="dr">当前单元格所在行数据</param>
        /// <param name="value">值</param>
        /// <param name="cellType">单元格类型</param>
        /// <returns>格式化值</returns>
        string FormatCellValue(ListHeader header, DataRow dr, object value, BOSEnums.Enu_ReportCellType cellType);
    }
}
