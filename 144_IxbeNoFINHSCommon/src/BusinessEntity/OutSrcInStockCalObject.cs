// IxbeNo.FIN.HS.Common: the fees of one outsourcing in-stock bill line (OutSrcInStockCalEdit / OutSrcInStockFee):
// expense items with amount, number and name, material and processing amounts by expense item, the line's quantity
// and currencies (members as 053's callers use them).
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class OutSrcInStockCalObject
    {
        public OutSrcInStockCalObject()
        {
        }

        public OutSrcInStockCalObject(long entryId, string billFormId, Dictionary<long, Tuple<decimal, string, string>> expenseAmount, decimal qty, decimal materialAmount, decimal processAmount, long srcCurrencyId, long currencyId)
        {
            this.BillFEntryId = entryId;
            this.BillFormId = billFormId;
            this.ExpenseAmount = expenseAmount;
            this.Qty = qty;
            this.MaterialAmount = materialAmount;
            this.ProcessAmount = processAmount;
            this.SrcCurrencyId = srcCurrencyId;
            this.CurrencyId = currencyId;
        }

        public long BillFEntryId { get; set; }

        public string BillFormId { get; set; }

        /// <summary>Expense item id -> (amount, number, name).</summary>
        public Dictionary<long, Tuple<decimal, string, string>> ExpenseAmount { get; set; }

        public decimal Qty { get; set; }

        public decimal MaterialAmount { get; set; }

        public decimal ProcessAmount { get; set; }

        public long SrcCurrencyId { get; set; }

        public long CurrencyId { get; set; }

        public decimal MaterialCost { get; set; }

        public long AcctOrgId { get; set; }

        public long AcctSysId { get; set; }

        public DateTime BusinessDate { get; set; }

        public AcctgPriceSource AcctgPriceSource { get; set; }

        /// <summary>The fees were re-stocked by an edit on the form.</summary>
        public bool IsRestockByEdit { get; set; }

        public bool NeedUpdateProcessFee { get; set; }

        /// <summary>The line's total: the sum of its expense items' amounts.</summary>
        public decimal Amount
        {
            get { return this.ExpenseAmount == null ? 0m : this.ExpenseAmount.Values.Sum(v => v.Item1); }
        }

        /// <summary>The processing part of the total: the items whose expense type is "WW" in the given item -> type map.</summary>
        public decimal GetProcessFee(Dictionary<long, string> expenseTypeDic)
        {
            if (this.ExpenseAmount == null || expenseTypeDic == null)
            {
                return 0m;
            }
            return this.ExpenseAmount.Where(a => expenseTypeDic.ContainsKey(a.Key) && expenseTypeDic[a.Key] == "WW").Sum(a => a.Value.Item1);
        }

        /// <summary>Material cost by expense item.</summary>
        public Dictionary<long, decimal> MaterialAmountList { get; set; }

        /// <summary>Processing cost by expense item.</summary>
        public Dictionary<long, decimal> ProcessAmountList { get; set; }
    }
}
