using System;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// 全月平均法，其它出入库权重存储对象
    /// </summary>
    public class OtherBillWeightInfo
    {
        /// <summary>
        /// 单据类型标识
        /// </summary>
        public string BillFormId { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType { get; set; }
        /// <summary>
        /// 单据分录内码
        /// </summary>
        public long EntryId { get; set; }
        /// <summary>
        /// 源单分录内码
        /// </summary>
        public long SrcEntryID { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Queity { get; set; }
    }
}
