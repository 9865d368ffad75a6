using Kingdee.BOS.Core.Interaction;
using System;

namespace IxbeNo.FIN.Core.Match.Object
{
    /// <summary>
    /// 调整单数据类型
    /// </summary>
    [Serializable]
    public class OutBillDataType
    {
        /// <summary>
        /// 调整单内码
        /// </summary>
        public long FSRCBILLID { get; set; }

        /// <summary>
        /// 行内码
        /// </summary>
        public long FSRCROWID { get; set; }

        /// <summary>
        /// 来源单据内码
        /// </summary>
        public long FBillId { get; set; }

        /// <summary>
        /// 行内码
        /// </summary>
        public long FEntryID { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string FFormId { get; set; }

        /// <summary>
        /// 借贷方向
        /// </summary>
        public bool FIsOut { get; set; }

        /// <summary>
        /// 核销金额
        /// </summary>
        public decimal FTheMatchAmount { get; set; }

        /// <summary>
        /// 最大核销金额
        /// </summary>
        public decimal FMaxMatchAmount { get; set; }

        /// <summary>
        /// 是否核销完全
        /// </summary>
        public bool FIsMatch { get; set; }

        /// <summary>
        /// 客户内码
        /// </summary>
        public long FInCustomerId { get; set; }
    }
}
