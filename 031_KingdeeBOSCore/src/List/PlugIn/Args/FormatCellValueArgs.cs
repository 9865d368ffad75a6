#region Using directives
#endregion
namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 列表格式化列的值的参数
    /// </summary>
    public class FormatCellValueArgs
    {
        /// <summary>
        /// Passes false, so this overload never marks the row as a summary row.
        /// </summary>
        public FormatCellValueArgs(ListHeader header, object value) : this(header, value, false) { }
        /// <summary>
        /// 列表格式化列的值的参数
        /// </summary>
        /// <param name="header">当前列表列头</param>
        /// <param name="value">列表单元格值</param>
        /// <param name="IsSummaryRow">是否合计行</param>
        public FormatCellValueArgs(ListHeader header, object value, bool IsSummaryRow)
        {
            // Header and Value can only be set here, so a format handler cannot replace the raw
            // value; it writes its result to FormateValue instead.
            this.Header = header;
            this.Value = value;
            this.IsSummaryRow = IsSummaryRow;
        }
        /// <summary>
        /// 当前行数据
        /// </summary>
        public IDataRow DataRow { get; set; }
        /// <summary>
        /// 当前列头
        /// </summary>
        public ListHeader Header { get; private set; }
        /// <summary>
        /// 当前列原始值
        /// </summary>
        public object Value { get; private set; }
        /// <summary>
        /// 格式后的值
        /// </summary>
        public string FormateValue { get; set; }
        /// <summary>
        /// 是否是合计行
        /// </summary>
        public bool IsSummaryRow { get; set; }
    }
}
