/*
 * Carries one matched sale price list entry: what it prices and its price type, its priority and
 * tax flag, the material keys and custom fields it matched on, the price itself as a
 * GetSalePriceResult, its restriction sets and its validity dates.
 */
using IxbeNo.Core.SCM.SalePrice;
using System;

namespace IxbeNo.SCM.App.Core.SalePrice
{
    public class SalePriceListResult
    {
        public string PriceFor { get; set; }

        public string PriceType { get; set; }

        public int Priority { get; set; }

        public Boolean IsIncludedTax { get; set; }

        public long MasterId { get; set; }

        public Int64 MaterialGroupId { get; set; }

        public Int64 BomId { get; set; }

        public Int64 AuxPropId { get; set; }

        public string LotText { get; set; }

        public string DefBaseDataOId { get; set; }

        public string DefBaseDataTId { get; set; }

        public string DefAssistantOId { get; set; }

        public string DefAssistantTId { get; set; }

        public string DefTextO { get; set; }

        public string DefTextT { get; set; }

        public GetSalePriceResult GetSalePriceResult { get; set; }

        /// <summary>
        /// Restriction sets for this entry; its HasLimitation tells an unrestricted list from a
        /// restricted one.
        /// </summary>
        public SalePriceListLimitation Limitation { get; set; }

        public DateTime EffectDate { get; set; }

        public DateTime ExpiredDate { get; set; }
    }
}
