namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 生成商务核算的单据(采购入库、采购退货、销售发货、销售退货、委外入库、委外退货)
    /// </summary>
    public class StockBill
    {
        /// <summary>
        /// 结算组织
        /// </summary>
        public long SettleOrg { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillType { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public long InterID { get; set; }

        /// <summary>
        /// 单据分录Id
        /// </summary>
        public long EntryID { get; set; }

        /// <summary>
        /// 来源单据分录ID
        /// </summary>
        public long SrcEntryID { get; set; }

        /// <summary>
        /// 本次核销数量
        /// </summary>
        public decimal HookQty { get; set; }
        /// <summary>
        /// 本次核销金额
        /// </summary>
        public decimal HookAmount { get; set; }

        /// <summary>
        /// 核销的源单位置金额
        /// </summary>
        public decimal SrcHookAmount { get; set; }

        /// <summary>
        /// 核销源单应付金额
        /// </summary>
        public decimal SrcHookAPAllAmount { get; set; }

        /// <summary>
        /// 原始分录成本要素
        /// </summary>
        public string CostFactors { get; set; }

        /// <summary>
        /// 来源单据币别
        /// </summary>
        public long SrcCurrencyID { get; set; }

        /// <summary>
        /// 来源单据汇率
        /// </summary>
        public decimal SrcExchangeRate { get; set; }

        /// <summary>
        /// 来源单据汇率类型ID
        /// </summary>
        public long SrcExchangeRateType { get; set; }

        /// <summary>
        /// 商务信息Id
        /// </summary>
        public long ExpenseId { get; set; }

        /// <summary>
        /// 采购入库，委外入库：源头费用承担方式；采购退货，委外退货：之前入库单关联的费用承担方式
        /// </summary>
        public long RealAutoAllocType { get; set; }
    }
}
