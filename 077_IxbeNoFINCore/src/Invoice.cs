namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 卡片类单据(采购发票、销售发票、增值税专用发票、暂估采购发票)
    /// </summary>
    public class Invoice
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
        /// 本次核销数量
        /// </summary>
        public decimal HookQty { get; set; }
        /// <summary>
        /// 本次核销金额
        /// </summary>
        public decimal HookAmount { get; set; }

        /// <summary>
        /// 核销源单应付金额
        /// </summary>
        public decimal HookAPAllAmount { get; set; }

        /// <summary>
        /// 发票单价
        /// </summary>
        public decimal InvoicePrice { get; set; }

        /// <summary>
        /// 商务信息
        /// </summary>
        public long ExpenseId { get; set; }

        /// <summary>
        /// 发票原币币别Id
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 发票原币汇率
        /// </summary>
        public decimal ExchangeRate { get; set; }

        /// <summary>
        /// 发票原币汇率类型Id
        /// </summary>
        public long ExchangeRateType { get; set; }

        /// <summary>
        /// Defaults to None, so an invoice that never sets a source reports none instead of an
        /// arbitrary enum value.
        /// </summary>
        private ExpAllocSource allocationSource = ExpAllocSource.None;
        /// <summary>
        /// 汇总来源
        /// </summary>
        public ExpAllocSource AllocationSource
        {
            get { return allocationSource; }
            set { allocationSource = value; }
        }

        /// <summary>
        /// Defaults to None, for the same reason as the allocation source.
        /// </summary>
        private ExpAllocCriterion allocationCriterion = ExpAllocCriterion.None;
        /// <summary>
        /// 分摊标准
        /// </summary>
        public ExpAllocCriterion AllocationCriterion
        {
            get { return allocationCriterion; }
            set { allocationCriterion = value; }
        }
    }
}
