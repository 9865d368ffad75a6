using System;

namespace IxbeNo.FIN.Core.Object.HSHookObject
{
    /// <summary>
    /// 费用单据(费用出票单、其他应付单、采购费用发票)
    /// </summary>
    public class StockBillExp : StockBill
    {
        /// <summary>
        /// 单据来源FormId
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据行号
        /// </summary>
        public int BillSeq { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplierId { get; set; }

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
