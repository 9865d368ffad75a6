namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 检验规则分组依据（规则按具体组织、供应商、物料维度)
    /// </summary>
    public struct BDInspectRuleGroupingKey
    {
        /// <summary>
        /// 组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplierId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }
    }

    /// <summary>
    /// 规则不区分供应商时的分组依据（组织、物料维度)
    /// </summary>
    public struct BDRuleNotBySupplierGroupingKey
    {
        /// <summary>
        /// 组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }
    }

    /// <summary>
    /// 规则按检验类型分组作为分组四级维度
    /// </summary>
    public struct BDRuleByInspectTypeGroupingKey
    {
        /// <summary>
        /// 组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 检验类型
        /// </summary>
        public string InspectType { get; set; }
    }
}
