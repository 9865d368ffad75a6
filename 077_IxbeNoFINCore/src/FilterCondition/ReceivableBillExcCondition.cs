/*
 * Carries the filter settings for a receivable query: an organisation list, a contact-unit range,
 * a currency, a bill-number range, business dates and a settle state. The constructor defaults the
 * list, id, flag, contact objects, currency and bill-number bounds. AdvanceFilterString,
 * GroupbyFields, OrderbyFields and SettleState stay null until set, and BizDateFrom and BizDateTo
 * stay DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Core.FilterCondition
{
    public class ReceivableBillExcCondition
    {
        public ReceivableBillExcCondition()
        {
            // An empty list rather than null, so callers can add organisations directly.
            this.RecOrgList = new List<long>();
            this.AffiliationID = 0;
            this.InShowUnAduit = false;
            this.ContactUnitType = string.Empty;
            this.StartContactObj = new NumberNameId();
            this.EndContactObj = new NumberNameId();
            this.Currency = new NumberNameId();
            // The bill-number bounds start empty, not null, so string checks on them need no null
            // guard; the business dates get no such default.
            this.BillNoFrom = string.Empty; 
            this.BillNoTo = string.Empty;
        }

        /// <summary>
        /// 查询机构集合
        /// </summary>
        public List<long> RecOrgList { get; set; }

        /// <summary>
        /// 关联关系Id
        /// </summary>
        public long AffiliationID { get; set; }

        /// <summary>
        /// 含未审核凭证
        /// </summary>
        public bool InShowUnAduit { get; set; }

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public string ContactUnitType { get; set; }

        /// <summary>
        /// 起始往来单位
        /// </summary>
        public NumberNameId StartContactObj { get; set; }

        /// <summary>
        /// 终止往来单位
        /// </summary>
        public NumberNameId EndContactObj { get; set; }

        /// <summary>
        /// Currency filter, a new NumberNameId by default.
        /// </summary>
        public NumberNameId Currency { get; set; }
        
        /// <summary>
        /// 高级过滤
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
        /// 应收账款发票号从
        /// </summary>
        public string BillNoFrom { get; set; }

        /// <summary>
        /// 应收账款发票号至
        /// </summary>
        public string BillNoTo { get; set; }

        /// <summary>
        /// 单据日期从
        /// </summary>
        public DateTime BizDateFrom { get; set; }

        /// <summary>
        /// 单据日期至
        /// </summary>
        public DateTime BizDateTo { get; set; }

        /// <summary>
        /// 结算状态
        /// </summary>
        public string SettleState { get; set; }
    }
}
