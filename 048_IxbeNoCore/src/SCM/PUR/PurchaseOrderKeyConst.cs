namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 采购订单单据字段key
    /// </summary>
    public static class PurchaseOrderKeyConst
    {
        #region 采购订单单据头
        /// <summary>
        /// 采购订单单据体标识
        /// </summary>
        public const string PUR_PoorderEntry = "POOrderEntry";  //采购订单单据体标识
        /// <summary>
        /// 单据日期
        /// </summary>
        public const string billDate = "FDate";//单据日期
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
        public const string Unit_Id = "FUnitId_Id";
        /// <summary>
        /// 单位
        /// </summary>
        public const string Unit = "FUnitId";
        /// <summary>
        /// 辅助属性 Id
        /// </summary>
        public const string AuxpropId_Id = "AuxPropId_Id";
        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string AuxpropId = "AuxPropId";
        /// <summary>
        /// 物料类型 Id
        /// </summary>
        public const string MaterialType_Id = "FMaterialType_Id";
        /// <summary>
        /// 物料类型
        /// </summary>
        public const string MaterialType = "FMaterialType";
    }
}
