// IxbeNo.FIN.HS.Common: one row of the other in/out-stock costing list (OtherStockCalListEdit) handed to the HS service
// helpers: the bill row, its amount/price/fee, the expense items and the accounting dimension (members as 053 uses them).
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class OtherStockCalObject
    {
        public string BillFormId { get; set; }

        public string BillTypeId { get; set; }

        public string BusinessType { get; set; }

        public string ConvertType { get; set; }

        /// <summary>The field key of the row's material ("FMaterialID", "FMaterialIDSETY"...).</summary>
        public string MaterialKey { get; set; }

        public long BillFId { get; set; }

        public long BillFEntryId { get; set; }

        public long BillFDetailId { get; set; }

        public decimal Amount { get; set; }

        public decimal Price { get; set; }

        public decimal FEE { get; set; }

        public bool AmountChanged { get; set; }

        public bool FeeAmountChanged { get; set; }

        public bool WeightChanged { get; set; }

        /// <summary>The expense items of the row, one dictionary of column -> value each.</summary>
        public List<Dictionary<string, object>> ExpenseObject { get; set; }

        public long AcctSystemId { get; set; }

        public long FinOrgId { get; set; }

        public long AcctPolicyId { get; set; }

        public long CurrencyId { get; set; }

        public bool IsDefaultAcctPolicy { get; set; }

        public bool defaultAcctSystem { get; set; }
    }
}
