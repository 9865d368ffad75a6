using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.FilterCondition
{
    /// <summary>
    /// 收款单余额流水账表查询实体
    /// </summary>
    [Serializable]
    public class ReceivableBillTransactCondition
    {
        public ReceivableBillTransactCondition()
        {
            this.RecOrgList = new List<long>();
            this.AffiliationID = 0;
            this.UseFDATE = false;
            this.ContactUnitType = string.Empty;
            // Contact range and currency start as empty objects rather than null, so reading their
            // members needs no null check.
            this.StartContactObj = new NumberNameId();
            this.EndContactObj = new NumberNameId();
            this.Currency = new NumberNameId();
            // Empty bill number bounds mean no bill number range was entered.
            this.BillNoFrom = string.Empty;
            this.BillNoTo = string.Empty;
            // Both extra bill kinds are excluded unless explicitly switched on.
            this.IsShowPledge = false;
            this.IsShowTrust=false;
        }
        /// <summary>
        /// 收款组织
        /// </summary>
        public List<long> RecOrgList { get; set; }
        /// <summary>
        /// 所属公司
        /// </summary>
        public long AffiliationID { get; set; }
        /// <summary>
        /// 使用日期为单据付款日期
        /// </summary>
        public bool UseFDATE { get; set; }
        /// <summary>
        /// 往来单位类型
        /// </summary>
        public string ContactUnitType { get; set; }
        /// <summary>
        /// 往来单位起始
        /// </summary>
        public NumberNameId StartContactObj { get; set; }
        /// <summary>
        /// 往来单位结束
        /// </summary>
        public NumberNameId EndContactObj { get; set; }
        /// <summary>
        /// 币别
        /// </summary>
        public NumberNameId Currency { get; set; }
        /// <summary>
        /// 高级过滤字符串
        /// </summary>
        public string AdvanceFilterString { get; set; }
        /// <summary>
        /// 分组字段
        /// </summary>
        public string GroupbyFields { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public string OrderbyFields { get; set; }
        /// <summary>
        /// 单据编号起始
        /// </summary>
        public string BillNoFrom { get; set; }
        /// <summary>
        /// 单据编号结束
        /// </summary>
        public string BillNoTo { get; set; }
        /// <summary>
        /// 单据日期起
        /// </summary>
        public DateTime BizDateFrom { get; set; }
        /// <summary>
        /// 单据日期终
        /// </summary>
        public DateTime BizDateTo { get; set; }
        /// <summary>
        /// 核销状态
        /// </summary>
        public string SettleState { get; set; }
        /// <summary>
        /// 是否查询质押单
        /// </summary>
        public bool IsShowPledge { get; set; }

        /// <summary>
        /// Has no description; defaults to false in the constructor.
        /// </summary>
        public bool IsShowTrust { get; set; }
    }
}
