/*
 * Serializable record of one expense's amounts: accounting price and amount, assessed total,
 * remaining surplus, outbound amount and amounts per quoted sequence. Setting SumExpenseAmount
 * also resets SurplusAmount to the same value, so any change to SurplusAmount must come after it.
 * DiffExpenseAmount is computed on each read, and QuoteSeqAmount is created on first access.
 * SetExpensesDelete marks the expense for deletion and zeroes its amounts.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 费用单价及费用金额
    /// </summary>
    [Serializable]
    public class Expenses
    {
        private decimal _sumExpenseAmount = 0M;
        private Dictionary<long, decimal> _quoteSeqAmount;

        /// <summary>
        /// 费用ID
        /// </summary>
        public long ExpensesId { get; set; }
        /// <summary>
        /// 费用金额
        /// </summary>
        public decimal ExpensesAmount { get; set; }

        /// <summary>
        /// 核算费用单价
        /// </summary>
        public decimal AcctgExpensePrice { get; set; }

        /// <summary>
        /// 核算费用金额
        /// </summary>
        public decimal AcctgExpenseAmount { get; set; }


        /// <summary>
        /// 出库费用金额,上游出库料费用的金额
        /// </summary>
        public decimal OutExpenseAmount { get; set; }


        public decimal SumExpensePrice { get; set; }

        /// <summary>
        /// 评估金额
        /// </summary>
        public decimal SumExpenseAmount
        {
            get { return _sumExpenseAmount; }
            // Setting 100 here makes SurplusAmount 100 too, overwriting any earlier surplus.
            set { _sumExpenseAmount = value; SurplusAmount = value; ;}
        }

        public decimal SurplusAmount { get; set; }
        public decimal UpSurplusAmount { get; set; }

        /// <summary>
        /// 新增费用到核算费用金额或者评估费用金额
        /// </summary>
        public InsertType InsertInto { get; set; }

        /// <summary>
        /// 计算过程
        /// </summary>
        public string CalProcess { get; set; }

        /// <summary>
        /// 差异金额,评估费用-核算费用
        /// </summary>
        public decimal DiffExpenseAmount { get { return this.SumExpenseAmount - this.AcctgExpenseAmount; } }

        /// <summary>
        /// 报关单明细Id及其费用，因单品费用可对应多个报关单明细单品,比如一个合同可对应同一料品的两个报关单明细，但是只有一条单品。因此需要这样设置
        /// </summary>
        public Dictionary<long, decimal> QuoteSeqAmount
        {
            get
            {
                // The getter never returns null: a null assigned through the setter is replaced by
                // a new empty map on the next read.
                if (_quoteSeqAmount == null)
                {
                    _quoteSeqAmount = new Dictionary<long, decimal>();
                }
                return _quoteSeqAmount;
            }
            set
            {
                _quoteSeqAmount = value;
            }
        }
        /// <summary>
        /// 来源单据金额(可能会按正负生成同一费用的两条数据，此字段需区分)
        /// </summary>
        public decimal BillFeeAmount { get;set; }

        public void SetExpensesDelete()
        {
            this.InsertInto = InsertType.Delete;
            this.AcctgExpenseAmount = 0;
            AcctgExpensePrice = 0;
            ExpensesAmount = 0;
            SumExpenseAmount = 0;
            // Clears the map in place through the getter; ExpensesId, CalProcess and BillFeeAmount
            // are left unchanged.
            QuoteSeqAmount.Clear();
            this.UpSurplusAmount = 0;
            this.SurplusAmount = 0;
            this.OutExpenseAmount = 0;
            this.SumExpensePrice = 0;
        }
    }
}
