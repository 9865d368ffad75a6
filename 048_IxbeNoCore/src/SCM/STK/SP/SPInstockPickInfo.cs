using Kingdee.BOS;
using System;

namespace IxbeNo.Core.SCM.STK.SP
{
    /// <summary>
    /// 委外拆卸回收 下游单据选单参数
    /// </summary>
    [Serializable]
    public class SPInstockPickInfo
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public long BillId { get; set; }

        /// <summary>
        /// 分录内码
        /// </summary>
        public long EntryId { get; set; }

        /// <summary>
        /// 分录序号
        /// </summary>
        public int EntrySeq { get; set; }
        
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
    }
}
