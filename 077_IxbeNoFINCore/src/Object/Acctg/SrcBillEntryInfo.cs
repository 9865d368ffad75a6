using System;
using IxbeNo.Core.FIN.HS;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// 源单分录信息
    /// </summary>
    public class SrcBillEntryInfo : BillEntryInfo
    {
        /// <summary>
        /// 核算数量
        /// </summary>
        public decimal AcctgQty { get; set; }

        /// <summary>
        /// 核算金额
        /// </summary>
        public decimal AcctgAmount { get; set; }


        /// <summary>
        /// 核算维度分录Id
        /// </summary>
        public long AcctgIndexEntryId { get; set; }

        /// <summary>
        /// 序列号标记
        /// </summary>
        public string SeqFlag { get; set; }
    }
}
