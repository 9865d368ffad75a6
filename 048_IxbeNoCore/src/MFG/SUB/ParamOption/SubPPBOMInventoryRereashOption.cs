using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    // 委外保存参数用于获取物料库存查询判断是否满足齐套条件
    [Serializable]
    public class SubPPBOMInventoryRereashOption
    {
        /// <summary>
        /// 生产组织
        /// </summary>
        public long PrdOrgId { get; set; }
        /// <summary>
        /// 供应组织
        /// </summary>
        public List<long> supplyOrgIds { get; set; }
        /// <summary>
        /// 物料
        /// </summary>
        public List<long> materialId { get; set; }
    }
}
