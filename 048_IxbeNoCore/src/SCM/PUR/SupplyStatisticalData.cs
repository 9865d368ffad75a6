/*
 * A serializable record of one supplier's supply statistics for a material under a purchasing
 * organization. It holds order totals, minimum and maximum quantities, validity dates, the most
 * recent order, and status and quota order values.
 */
namespace IxbeNo.Core.SCM.PUR
{
    using System;

    /// <summary>
    /// Serializable, so the whole record can be copied or transported; every member is an
    /// auto-property with no logic.
    /// </summary>
    [Serializable]
    public class SupplyStatisticalData
    {
        public long PurOrgid { get; set; }

        public long MaterialId { get; set; }

        public long AuxPropId { get; set; }

        public long Supplierid { get; set; }

        public decimal AllOrderAmount { get; set; }

        public decimal OrderNum { get; set; }

        public decimal AllOrderNum { get; set; }

        public decimal AllBaseOrderQty { get; set; }

        /// <summary>
        /// Max and min quantities are plain settable values; nothing here enforces that minimum is
        /// at most maximum.
        /// </summary>
        public decimal MaxBaseOrderQty { get; set; }

        public decimal MinBaseOrderQty { get; set; }

        public decimal AllOrderQty { get; set; }

        public decimal MinOrderQty { get; set; }

        public decimal MaxOrderQty { get; set; }

        /// <summary>
        /// These dates are nullable, so an absent date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? EffectiveDate { get; set; }

        public DateTime? ExpiryDate { get; set; }

        public DateTime? RecentOrderDate { get; set; }

        public DateTime? FirstOrderDate { get; set; }

        public string RecentOrderNo { get; set; }

        public string SupMatNo { get; set; }

        public string SupMatName { get; set; }

        public long UnitId { get; set; }

        public long BaseUnitId { get; set; }

        public string ForbidStatus { get; set; }

        public string SupplyStatus { get; set; }

        public string SupplyType { get; set; }

        public int Seq { get; set; }

        public int QuotaOrder { get; set; }

        public string IsSourceControl { get; set; }
    }
}
