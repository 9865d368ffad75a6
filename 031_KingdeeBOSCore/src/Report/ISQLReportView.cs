namespace Kingdee.BOS.Core.Report
{
    using System.Data;

    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.JSON;

    /// <summary>
    /// SQL模式报表视图
    /// </summary>
    public interface ISQLReportView : IDynamicFormView
    {
        /// <summary>
        /// 模型对象
        /// </summary>
        ISQLReportModel Model { get; }

        /// <summary>
        /// 打开参数
        /// </summary>
        SQLReportOpenParameter OpenParameter { get; }

        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">限制</param>
        /// <returns>Json</returns>
        JSONObject GetData(int startRow, int limit);

        /// <summary>
        /// 当前选中的数据行
        /// </summary>
        DataRow[] SelectedDataRows { get; }

        /// <summary>
        /// formatt column value
        /// </summary>
        /// <param name="lh">列对象</param>
        /// <param name="dr">数据行</param>
        /// <param name="value">值</param>
        /// <returns>格式化值</returns>
        string FormatCellValue(ListHeader lh, DataRow dr, object value);
    }
}
