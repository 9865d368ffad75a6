/*
 * Holds a settlement organization id, set by the constructor, and a currency id, which stays 0
 * until assigned; both can be changed later.
 */
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Core.Match
{
    public class SpecialDimensions
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SpecialDimensions(long settleOrgId)
        {
            this.SettleOrgID = settleOrgId;
        }
        /// <summary>
        /// 结算组织Id
        /// </summary>
        public long SettleOrgID { get; set; }
        /// <summary>
        /// 币别ID
        /// </summary>
        public long CurrencyID { get; set; }
    }
}
