/*
 * Stores one sales order suite line: master id, sales quantity, BOM entry id and a base numerator
 * and denominator pair.
 */
using System;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 销售订单套件数据 存储套件信息
    /// </summary>
    [Serializable]
    public class SaleSuiteData
    {
        public long MasterId { get; set; }
        public decimal SaleQty { get; set; }
        /// <summary>
        /// The numerator and denominator are stored separately; nothing here divides them or guards
        /// against a zero denominator.
        /// </summary>
        public decimal BaseDenominator { get; set; }
        public decimal BaseNumerator { get; set; }
        public long BomEntryId { get; set; }
    }
}
