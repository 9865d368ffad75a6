/*
 * A serializable record of one rebate line. It ties account, customer, organization and currency
 * ids to a source bill entry, along with balance and rebate amounts and the material's quantities.
 * It also holds both the current and the old amount. All members are auto-properties with no
 * logic.
 */
using System;

namespace IxbeNo.Core.SCM.RPM
{
    [Serializable]
    public class RPRecordInfo
    {
        // ID
        public long BalanceAccountId { get; set; }
        /// <summary>
        /// Plain id values; an unset id reads as 0.
        /// </summary>
        public long AccountId { get; set; }
        public long BillEntryId { get; set; }
        public long BillId { get; set; }
        public long CurrencyId { get; set; }
        public long CustomerId { get; set; }
        public long OrderCustomerId { get; set; }
        public long GroupCustomerId { get; set; }
        public long FinOrgId { get; set; }
        // 单号
        public string BillNo { get; set; }
        public string FormId { get; set; }
        public string Key { get; set; }
        public string Remark { get; set; }
        public long SaleOrgId { get; set; }
        // 金额
        public decimal BalanceAmount { get; set; }
        public decimal RpAmount { get; set; }
        // 基本信息
        public string SrcType { get; set; }
        public long GoodsId { get; set; }
        public long MaterialId { get; set; }
        public long AuxPropId { get; set; }
        public long BaseUnitId { get; set; }
        public long UnitId { get; set; }
        public decimal Qty { get; set; }
        public decimal BaseQty { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// OldAmount sits beside Amount; this class never computes one from the other.
        /// </summary>
        public decimal OldAmount { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset business date reads as DateTime.MinValue.
        /// </summary>
        public DateTime BizDate { get; set; }
        public string IsGroupRebate { get; set; }       //整单返利标识
        public string DataSrcType { get; set; }

        public string presentType { get; set; }
    }
}
