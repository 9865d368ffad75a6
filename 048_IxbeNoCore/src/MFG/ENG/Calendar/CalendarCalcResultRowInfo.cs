using Kingdee.BOS.Core.DynamicForm;
using System;

namespace IxbeNo.Core.MFG.ENG.Calendar
{
    /// <summary>
    /// 日历计算结果行信息
    /// </summary>
    [Serializable]
    public class CalendarCalcResultRowInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="rowIndex"></param>
        public CalendarCalcResultRowInfo(string entityKey, long rowIndex)
        {
            // Key and row index are fixed at construction and have private setters, so a result
            // stays tied to the source row it was created for.
            this.EntityKey = entityKey;
            this.RefRowIndex = rowIndex;

            // 默认是成功
            this.OperationResult = new OperationResult();
            // Each row counts as a success until the calculation marks it failed, so a row that is
            // never processed still reports success.
            this.OperationResult.IsSuccess = true;
        }
        /// <summary>
        /// 日历Id
        /// </summary>
        public long CalId { get; set; }
        /// <summary>
        /// 计算之前的日期
        /// </summary>
        public DateTime SrcDateTime { get; set; }

        /// <summary>
        /// 是否更新源日期
        /// </summary>
        public bool IsUpdateSrcDate { get; set; }

        /// <summary>
        /// 参数Key 例如需求分析的（BillEntity）
        /// </summary>
        public string EntityKey { get; private set; }

        /// <summary>
        /// 需求分析单据体的行Id
        /// </summary>
        public long RefRowIndex { get; private set; }

        /// <summary>
        /// 计算结果 
        /// </summary>
        public DateTime Result { get; set; }

        /// <summary>
        /// 计算结果日期的操作结果
        /// </summary>
        public IOperationResult OperationResult { get; private set; }
    }
}
