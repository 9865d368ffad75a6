using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 联副产用料表库存数量刷新参数
    /// </summary>
    [Serializable]
    public class PPBOMInventoryRefreashOption
    {
        /// <summary>
        /// 生产组织内码
        /// </summary>
        public long PrdOrgId { get; set; }
        /// <summary>
        /// 供应组织内码集合
        /// </summary>
        public List<long> supplyOrgIds { get; set; }
        /// <summary>
        /// 物料内码集合
        /// </summary>
        public List<long>  materialId { get; set; }
    }
}
