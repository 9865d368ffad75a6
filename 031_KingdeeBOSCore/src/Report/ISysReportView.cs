namespace Kingdee.BOS.Core.Report
{
    using System.Data;

    using Kingdee.BOS.Core.Report.EasyReport;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.JSON;

    /// <summary>
    /// 报表展示视图
    /// </summary>
    public interface ISysReportView : IDynamicFormView
    {
        /// <summary>
        /// 报表模型
        /// </summary>
        ISysReportModel Model { get; }

        /// <summary>
        /// 报表视图打开参数
        /// </summary>
        SysReportOpenParameter OpenParameter { get; }

        /// <summary>
        /// 取得报表数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">总行数</param>
        /// <returns>报表对象</returns>
        JSONObject GetData(int startRow, int limit);

        /// <summary>
        /// 当前行集合描述
        /// </summary>
        ReportSelectedRowCollection CanDealWithRows { get; }

        /// <summary>
        /// 当前选中的数据行
        /// </summary>
        DataRow[] SelectedDataRows { get; }

        /// <summary>
        /// 格式化单元格值
        /// </summary>
        /// <param name="header">截面对象</param>
        /// <param name="dr">当前单元格所在行数据</param>
        /// <param name="value">值</param>
        /// <param name="cellType">单元格类型</param>
        /// <returns>格式化值</returns>
        string FormatCellValue(ListHeader header, DataRow dr, object value, BOSEnums.Enu_ReportCellType cellType = BOSEnums.Enu_ReportCellType.Normal);

        /// <summary>
        /// 是否灵活报表
        /// </summary>
        bool IsEasyReport { get; }

        /// <summary>
        /// 灵活报表基本报表枚举
        /// </summary>
        EasyReportType EasyReportType { get; }
    }
}
