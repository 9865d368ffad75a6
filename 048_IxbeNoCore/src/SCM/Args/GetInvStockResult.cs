using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// Result of a stock detail lookup. EntryId and Row hold whatever the request carried, so
    /// results can be matched back to their requests. Each quantity sits next to its own unit id
    /// and precision; StockBaseUnitQty is in BaseUnitId, and ExtAuxUnitQty is in ExtAuxUnitId.
    /// </summary>
    [Serializable]
    public class GetInvStockResult
    {
        /// <summary>
        /// 回传
        /// </summary>
        public object EntryId { get; set; }

        /// <summary>
        /// 回传
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 物料标识,物料标识(未启用辅助属性、未启用保质期、未启用仓位)
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 计量单位标识
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 基本计量单位标识
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 基本计量单位库存量
        /// </summary>
        public decimal StockBaseUnitQty { get; set; }

        /// <summary>
        /// 库存量
        /// </summary>
        public decimal StockQty { get; set; }

        /// <summary>
        /// 辅助计量单位标识
        /// </summary>
        public long SecUnitId { get; set; }

        /// <summary>
        /// 辅助计量单位数量
        /// </summary>
        public decimal SecUnitQty { get; set; }


        /// <summary>
        /// 库存辅助单位标识
        /// </summary>
        public long ExtAuxUnitId { get; set; }

        /// <summary>
        /// 库存辅助单位数量
        /// </summary>
        public decimal ExtAuxUnitQty { get; set; }

        /// <summary>
        /// 单位精度 isAux=false
        /// </summary>
        public int UnitIdPrecision { get; set; }

        /// <summary>
        /// 库存辅助单位精度  isAux=true
        /// </summary>
        public int ExtAuxUnitIdPrecision { get; set; }

    }
}
