// IxbeNo.FIN.HS.Common: one estimated in-stock row of the in-stock estimate form (InStockEstimateEdit) handed to the HS
// service helpers: the bill row, price/amount/rate, currency, price source and expense rows (members as 053 uses them).
using System;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class InStockEstimateObject
    {
        public string BillFormId { get; set; }

        public long BillFId { get; set; }

        public long BillFEntryId { get; set; }

        public decimal Price { get; set; }

        public decimal Amount { get; set; }

        public decimal ExchangeRate { get; set; }

        public long CurrencyId { get; set; }

        public AcctgPriceSource AcctgPriceSource { get; set; }

        public bool IsSetDefaultValue { get; set; }

        public DynamicObjectCollection ExpenseObject { get; set; }
    }
}
