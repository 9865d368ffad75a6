using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 拣配库存数量刷新参数
    /// </summary>
    [Serializable]
    public class PickMtrlInventoryRefreashOption
    {
        /// <summary>
        /// 仓库组织内码
        /// </summary>
        public long stockOrgId { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        public List<long> materialId { get; set; }
    }
}
