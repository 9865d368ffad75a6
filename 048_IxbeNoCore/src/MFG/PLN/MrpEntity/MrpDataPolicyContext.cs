using System;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 物料需求计划数据策略上下文
    /// </summary>
    [Serializable]
    public class MrpDataPolicyContext
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public MrpDataPolicyContext() { }

        /// <summary>
        /// 数据策略 ID
        /// </summary>    
        public long DataPolicyId { get; set; }
    }
}
