using Kingdee.BOS.Core.DynamicForm;
using System;

namespace IxbeNo.Core.Mobile.Objects.RiskMonitor
{
    /// <summary>
    /// 发票查验常规卡片
    /// </summary>
    public class InvoiceCheckDataCard
    {
        /// <summary>
        /// 发票数量
        /// </summary>
        public int InvoiceCounts;

        /// <summary>
        /// 最早开票日期
        /// </summary>
        public DateTime EarliestInvoiceDate;

        /// <summary>
        /// 发票总金额
        /// </summary>
        public double InvoiceAmount;

        /// <summary>
        /// 本次报销金额
        /// </summary>
        public double RemibAmount;
    }
}
