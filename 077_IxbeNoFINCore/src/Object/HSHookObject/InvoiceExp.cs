using System;

namespace IxbeNo.FIN.Core.Object.HSHookObject
{
    /// <summary>
    /// 费用发票——用于核销生成商务核算单据
    /// </summary>
    public class InvoiceExp:Invoice
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据行号
        /// </summary>
        public int BillSeq { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplierId { get; set; }

        /// <summary>
        /// 费用承担部门Id
        /// </summary>
        public long CostDepartmentId { get; set; }

        /// <summary>
        /// 本位币Id
        /// </summary>
        public long LocalCurrencyId { get; set; }

        /// <summary>
        /// 核算金额（本位币）
        /// </summary>
        public decimal AmountLC { get; set; }

        /// <summary>
        /// 含税金额（本位币）
        /// </summary>
        public decimal InTaxAmountLC { get; set; }
    }
}
