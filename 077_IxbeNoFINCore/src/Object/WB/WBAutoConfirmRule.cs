using System;

namespace IxbeNo.FIN.Core.Object.WB
{
    /// <summary>
    /// 外贸凭证自动确认规则
    /// </summary>
    public class WBAutoConfirmRule
    {
        /// <summary>
        /// 是否自动确认
        /// </summary>
        public bool IsAutoConfim { get; set; }

        /// <summary>
        /// 传送往来件规则
        /// </summary>
        public int ContactUnitRule { get; set; }

        /// <summary>
        /// 传送往来件类型
        /// </summary>
        public string ContactUnitType { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public long SettleOrgId { get; set; }

        /// <summary>
        /// 结算方式
        /// </summary>
        public long SettleType { get; set; }

        /// <summary>
        /// 用途,1-采购，2-销售
        /// </summary>
        public long PurposeId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillType { get; set; }

        /// <summary>
        /// 指定往来户，FEntryID
        /// </summary>
        public long FixedUnit { get; set; }

        /// <summary>
        /// 付款组织
        /// </summary>
        public long PayOrgId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string Formid { get; set; }
    }
}
