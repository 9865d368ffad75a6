/*
 * Bundles the inputs for a material-replenishment request that covers several BOM entries at once,
 * given both as ids and as data objects, together with a set count, pick type, stock location, lot
 * and serial numbers.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    /// <summary>
    /// 补料参数
    /// </summary>
    public class PickMtrlParam
    {
        public List<long> PpBomEntryIds { get; set; }
        public List<DynamicObject> PpBomInfos { get; set; }
        public decimal PickSet { get; set; }
        public bool IsPickSet { get; set; }
        public string PickType { get; set; }
        public long StockId { get; set; }
        public long StockLocId { get; set; }
        public long LotId { get; set; }
        public string LotText { get; set; }

        /// <summary>
        /// 序列号信息
        /// </summary>
        public List<SerialNumberVO> lSN { get; set; }
    }
}
