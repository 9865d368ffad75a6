using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    /// <summary>
    /// 整单齐套领料选项参数类
    /// </summary>
    [Serializable]
    public class WholeSetPickMtrlOption
    {
        /// <summary>
        /// 委外订单的委外组织ID
        /// </summary>
        public long SubOrgId { get; set; }

        /// <summary>
        /// 委外订单的采购组织
        /// </summary>
        public long PurOrgId { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public long SupplierId { get; set; }

        /// <summary>
        /// 需要排除的组件Id(排除的组件不参与整单齐套领料)
        /// </summary>
        public List<long> ExceptEntryIds { get; set; } 

    }
}
