using System;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    /// <summary>
    /// Link from a line to a source bill entry, holding the source credit amount and the amount
    /// executed against it.
    /// </summary>
    public class BillCreditSrcEntry
    {
        /// <summary>
        /// 分录内码
        /// </summary>
        public Int64 LinkEntryId { get; set; }

        /// <summary>
        /// 档案内码
        /// </summary>
        public Int64 LinkArchiveEntryId { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal LinkBaseUnitQty { get; set; }

        /// <summary>
        /// 分录表名
        /// </summary>
        public String LinkTableName { get; set; }

        /// <summary>
        /// 源授信额度
        /// </summary>
        public decimal LinkSrcCreditAmount { get; set; }

        /// <summary>
        /// 执行授信额度
        /// </summary>
        public decimal LinkExecCreditAmount { get; set; }

        /// <summary>
        /// 授信目标单据类型
        /// </summary>
        public String CreditTargetFormId { get; set; }
    }
}
