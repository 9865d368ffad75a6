using System.Collections.Concurrent;

namespace Kingdee.BOS.SyveDor.Verify
{
    /// <summary>
    /// Common fields for a report check item: the formula, plus the outcome set after the check.
    /// </summary>
    public abstract class AbstractRptVerifyArgs
    {
        /// <summary>
        /// 公式编码
        /// </summary>
        public string FormulaCode { get; set; }

        /// <summary>
        /// 公式名称
        /// </summary>
        public string FormulaName { get; set; }

        /// <summary>
        /// 公式
        /// </summary>
        public string FormulaExpression { get; set; }

        /// <summary>
        /// 校验错误信息
        /// </summary>
        public string FailMessage { get; set; }

        /// <summary>
        /// 是否验证成功
        /// </summary>
        public bool IsSuccess { get; set; }

    }
    /// <summary>
    /// A check item tied to a sheet and a cell range.
    /// </summary>
    public class RptVerifyInnerArgs : AbstractRptVerifyArgs
    {
        /// <summary>
        /// 工作表名称
        /// </summary>
        public string SheetId { get; set; }

        /// <summary>
        /// 单元格范围
        /// </summary>
        public string RangeList { get; set; }

    }

    /// <summary>
    /// Compares a left expression with a right one. The detail maps are concurrent so cell values
    /// can be added in parallel, keyed by cell address.
    /// </summary>
    public class RptVerifyItemArgs : AbstractRptVerifyArgs
    {
        /// <summary>
        /// 左值
        /// </summary>
        public string LeftExpressionInfo { get; set; }

        /// <summary>
        /// 右值
        /// </summary>
        public string RightExpressionInfo { get; set; }

        /// <summary>
        /// 右值，单元格范围详细数据项
        /// </summary>
        public ConcurrentDictionary<string, string> RightExprDetailInfo { get; set; }

        /// <summary>
        /// 左值，单元格范围详细数据项<单元格地址，单元格数值>
        /// </summary>
        public ConcurrentDictionary<string, string> LeftExprDetailInfo { get; set; }
    }
}
