/*
 * Serializable request for available stock: organization, material, stock and auxiliary property
 * IDs plus a base-unit available quantity. It holds no logic.
 */
using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 商业差异合并库存可用量请求参数
    /// </summary>
    [Serializable]
    public class BBCAVBQueryArgs
    {
        public long OrgId { get; set; }

        /// <summary>
        /// MaterialId是多余的，可想模式使用，直接传入MaterialMasterId
        /// </summary>
        public long MaterialId { get; set; }
        public long StockId { get; set; }

        public long AuxPropId { get; set; }

        public decimal BaseUnitAvbQty { get; set; }
    }
}
