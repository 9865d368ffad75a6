using System.Collections.Generic;

namespace Kingdee.BOS.Excel
{
    /// <summary>
    /// Result of one batch callback; IsBreak is checked before HasNext and Rows.
    /// </summary>
    public class GetRowsResult
    {
        /// <summary>
        /// 是否有更多记录
        /// </summary>
        public bool HasNext { get; set; }

        /// <summary>
        /// 是否立即终止Excel构建
        /// </summary>
        public bool IsBreak { get; set; }

        /// <summary>
        /// 行集
        /// </summary>
        public IList<IExcelRow> Rows { get; set; }
    }
}
