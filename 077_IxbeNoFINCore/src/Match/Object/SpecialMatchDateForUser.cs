using System;

namespace IxbeNo.FIN.Core.Match.Object
{
    /// <summary>
    /// One source-entry row in a match, carrying the amount and quantity matched this time for that
    /// entry, with the entry identified by form, bill ID, entry ID and row sequence.
    /// </summary>
    public class SpecialMatchDateForUser
    {
        /// <summary>
        /// 匹配类型
        /// </summary>
        public string FMatchType { get; set; }

        /// <summary>
        /// 源单单据类型
        /// </summary>
        public string FFormId { get; set; }

        /// <summary>
        /// 源单单据ID
        /// </summary>
        public long FBillId { get; set; }

        /// <summary>
        /// 源单单据EntryiD
        /// </summary>
        public long FEntryID { get; set; }

        /// <summary>
        /// 分录号
        /// </summary>
        public long FSeq { get; set; }

        /// <summary>
        /// 本次匹配金额
        /// </summary>
        public decimal FTheMatchAmount { get; set; }

        /// <summary>
        /// 本次匹配数量
        /// </summary>
        public decimal FTheMatchQty { get; set; }

        /// <summary>
        /// 资金用途
        /// </summary>
        public long  FPURPOSEID { get; set; }
    }
}
