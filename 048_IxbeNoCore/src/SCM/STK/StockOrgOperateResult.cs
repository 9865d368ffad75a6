/*
 * Holds one stock organization's operation outcome: its id, name, number and description, a
 * success flag, three OperateErrorInfo lists, a DynamicObject named MinusErrObject, and a
 * transaction id.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 用于组织用户选中的单据提交审核后的结果
    /// </summary>
    public class StockOrgOperateResult
    {
        public long StockOrgID { get; set; }

        public string StockOrgName { get; set; }

        public string StockOrgNumber { get; set; }

        public string StockOrgDesc { get; set; }

        /// <summary>
        /// Set per organization; the error lists carry details.
        /// </summary>
        public bool OperateSuccess { get; set; }

        public List<OperateErrorInfo> ErrInfo { get; set; }

        public DynamicObject MinusErrObject { get; set; }

        public List<OperateErrorInfo> StkCountBillAuditErrInfo { get; set; }

        public List<OperateErrorInfo> StkBillDraftErrInfo { get; set; }

        /// <summary>
        /// 事务处理的transactionId
        /// </summary>
        public string TransId { get; set; }
    }
}
