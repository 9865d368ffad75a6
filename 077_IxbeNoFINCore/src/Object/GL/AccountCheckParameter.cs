using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// The scope of an account check: book system, organization, policy and period. SettleOrgIdLst
    /// stays null until a caller sets it.
    /// </summary>
    public class AccountCheckParameter
    {
        /// <summary>
        /// 账簿体系
        /// </summary>
        public long AcctSystemId { get; set; }
        /// <summary>
        /// 账簿核算组织
        /// </summary>
        public long AcctOrgId { get; set; }
        /// <summary>
        /// 会计政策
        /// </summary>
        public long AcctPolicyId { get; set; }
        /// <summary>
        /// 年
        /// </summary>
        public int CurYear { get; set; }
        /// <summary>
        /// 期
        /// </summary>
        public int CurPeriod { get; set; }
        /// <summary>
        /// 账簿币别
        /// </summary>
        public long CurrencyId { get; set; }
        /// <summary>
        /// 会计政策开始日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 会计政策结束日期
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 关联核算组织ID
        /// </summary>
        public List<long> SettleOrgIdLst { get; set; }
    }
}
