/*
 * Carries the report header and the row index of a clicked cell to plugin handlers, along with the
 * inherited Cancel flag. Handlers may change both values.
 */
namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    /// <summary>
    /// 单元格相关事件参数
    /// </summary>
    public class CellEventArgs : AbstractReportArgs
    {
        public CellEventArgs(ReportHeader header, int cellRowIndex)
        {
            this.Header = header;
            this.CellRowIndex = cellRowIndex;
        }
        /// <summary>
        /// 表头
        /// </summary>
        public ReportHeader Header { get; set; }

        /// <summary>
        /// 行索引
        /// </summary>
        public int CellRowIndex { get; set; }
    }
}
