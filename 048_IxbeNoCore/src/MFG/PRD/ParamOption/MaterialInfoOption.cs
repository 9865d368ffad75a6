using System;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 序列号物料信息结构（组织+物料+序列号）
    /// </summary>
    [Serializable]
    public struct SerialNoAndOrgKey
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string serialNo { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long materialId { get; set; }

        /// <summary>
        /// 组织内码
        /// </summary>
        public long orgId { get; set; }
    }

    /// <summary>
    /// 批号物料信息结构（物料+批号）
    /// </summary>
    public struct LotAndOrgKey
    {
        /// <summary>
        /// 批号
        /// </summary>
        public string lotText { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long materialId { get; set; }
       
    }

    /// <summary>
    /// 使用组织和物料结构
    /// </summary>
    public struct MaterialAndOrg 
    {
        /// <summary>
        /// 使用组织
        /// </summary>
        public long useOrgId { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long materialId { get; set; }
    }


}
