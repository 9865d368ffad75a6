namespace IxbeNo.MFG.BusinessCommon
{
    /// <summary>
    /// 父项物料信息
    /// </summary>
    public class BomAParentMtrlInfo
    {
        /// <summary>
        /// BOMId
        /// </summary>
        public long BomId { get; set; }

        /// <summary>
        ///  使用组织
        /// </summary>
        public long BomUseOrgId { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public long ParentMtrlMasterId { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        public long ParentMtrlId { get; set; }

        /// <summary>
        /// 物料来源
        /// </summary>
        public string ParentMtrlErpClsID { get; set; }
    }
}
