using System;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 单据分配相关信息
    /// </summary>
    [Serializable]
    public class AllocateSourceInfo
    {
        /// <summary>
        /// 单据类型标识
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 单据内码
        /// </summary>
        public string SourceId{ get; set; }
        /// <summary>
        /// 目标组织
        /// </summary>
        public string DestOrgId{ get; set; }
    }
}
