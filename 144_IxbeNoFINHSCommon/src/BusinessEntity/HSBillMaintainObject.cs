// IxbeNo.FIN.HS.Common: one costing bill line being maintained by hand (HSBillMaintain): the line, its dimension and
// currency, the entered amount and price and the expense rows behind them.
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class HSBillMaintainObject
    {
        public long BillFId { get; set; }

        public long BillFEntryId { get; set; }

        public long DimId { get; set; }

        public string BillFormId { get; set; }

        public long LocalCurrencyId { get; set; }

        public string TransferDirect { get; set; }

        public decimal Amount { get; set; }

        public decimal Price { get; set; }

        public DynamicObjectCollection ExpenseObject { get; set; }
    }
}
