/*
 * Serializable holder of query filters: lists of payer and receiver organisation IDs, settlement
 * types and currencies, a start and end date, and four flags for audit state and standard-currency
 * display and totals.
 */
using System;
using System.Collections.Generic;


namespace IxbeNo.FIN.Core.FilterCondition
{
    /// <summary>
    /// 查询条件
    /// </summary>
    [Serializable]
    public class FundsTransferRepayCondition
    {
        #region 构造函数
        /// <summary>
        /// Every list starts empty and every flag false, so callers can add IDs without a null
        /// check. StartDate and EndDate stay DateTime.MinValue until set.
        /// </summary>
        public FundsTransferRepayCondition()
        {
            this.PayOrgIds = new List<long>();
            this.ReceiveOrgIds = new List<long>();
            this.SettleType = new List<long>();
            this.CurrencyIds = new List<long>();
            this.IsNotAudit = false;
            this.IsShowStdCurrency = false;
            this.IsPayOrgStdCurrencySum = false;
            this.IsReceiveOrgStdCurrencySum = false;
        }
        #endregion
        #region 属性
        public List<long> PayOrgIds { get; set; }
        public List<long> ReceiveOrgIds { get; set; }
        public List<long> SettleType { get; set; }
        public List<long> CurrencyIds { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsNotAudit { get; set; }
        public bool IsShowStdCurrency { get; set; }
        public bool IsPayOrgStdCurrencySum { get; set; }
        public bool IsReceiveOrgStdCurrencySum { get; set; }
        #endregion
    }
}
