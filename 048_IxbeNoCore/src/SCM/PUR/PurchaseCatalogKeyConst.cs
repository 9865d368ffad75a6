namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 采购目录单据字段key
    /// </summary>
    public static class PurchaseCatalogKeyConst
    {
        #region 采购目录单据头
        /// <summary>
        /// This entry-entity key is all upper case, while the field keys below are mixed case.
        /// Lookups must use this exact string.
        /// </summary>
        public const string PUR_CatalogEntry = "PUR_CATALOGENTRY";
        /// <summary>
        /// CatalogObject sits in the header region beside the entry key, not among the entry field
        /// keys below.
        /// </summary>
        public const string CatalogObject = "CatalogObject"; //目录对象
        #endregion

        /// <summary>
        /// 序号
        /// </summary>
        public const string SEQ = "Seq";
        /// <summary>
        /// 物料 id
        /// </summary>
        public const string MaterialId_Id = "MaterialId_Id";
        /// <summary>
        /// 物料
        /// </summary>
        public const string MaterialId = "MaterialId";
        /// <summary>
        /// 单位 Id
        /// </summary>
        public const string Unit_Id = "UnitId_Id";
        /// <summary>
        /// 单位
        /// </summary>
        public const string Unit = "UnitId";
        /// <summary>
        /// 辅助属性 Id
        /// </summary>
        public const string AuxpropId_Id = "AuxpropID_Id";
        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string AuxpropId = "AuxpropID";
        /// <summary>
        /// 物料类型 Id
        /// </summary>
        public const string MaterialType_Id = "MaterialType_Id";
        /// <summary>
        /// 物料类型
        /// </summary>
        public const string MaterialType = "MaterialType";
        /// <summary>
        /// 生效日期
        /// </summary>
        public const string EffectiveDate = "EffectiveDate";
        /// <summary>
        /// 失效日期 
        /// </summary>
        public const string ExpiryDate = "ExpiryDate";
        /// <summary>
        /// 禁用状态 
        /// </summary>
        public const string ForbidStatus = "ForbidStatus";
        /// <summary>
        /// 源单据编码
        /// </summary>
        public const string SrcBillNo = "SrcBillNo";
    }
}
