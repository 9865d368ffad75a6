namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 即时库存F7，基础资料参数类 
    /// </summary>
    public class LotF8InvFilterArgBD
    {
        #region
        /// <summary>
        /// 库存组织属性名或键
        /// </summary>
        public string StockOrgFieldKey { get; set; }
        /// <summary>
        /// 不含权归属类型属性名或键
        /// </summary>
        public string OwnerTypeFieldKey { get; set; }
        /// <summary>
        /// 含权归属组织属性名或键
        /// </summary>
        public string OwnerFieldKey { get; set; }
        /// <summary>
        /// 不含权保管类型属性名或键
        /// </summary>
        public string KeeperTypeFieldKey { get; set; }
        /// <summary>
        /// 不含权保管组织属性名或键
        /// </summary>
        public string KeeperFieldKey { get; set; }
        /// <summary>
        /// 物料属性名或键
        /// </summary>
        public string MaterialFieldKey { get; set; }
        /// <summary>
        /// 辅助属性属性名或键
        /// </summary>
        public string AuxpropFieldKey { get; set; }
        /// <summary>
        /// 仓库属性名或键
        /// </summary>
        public string StockFieldKey { get; set; }
        /// <summary>
        /// 库存状态属性名或键
        /// </summary>
        public string StockStatusFieldKey { get; set; }
        /// <summary>
        /// 仓位属性名或键
        /// </summary>
        public string StockLocFieldKey { get; set; }
        /// <summary>
        /// BOM版本属性名或键
        /// </summary>
        public string BomFieldKey { get; set; }
        /// <summary>
        /// 计划跟踪号属性名或键
        /// </summary>
        public string MtoFieldKey { get; set; }
        /// <summary>
        /// 项目属性名或键
        /// </summary>
        public string ProjectFieldKey { get; set; }
        #endregion
    }

    /// <summary>
    /// Pairs a lot text with a material master and an organization, so the same lot text under
    /// different materials or orgs stays a separate key.
    /// </summary>
    public class LotTextInfo
    {
        public long MaterialMasterId { get; set; }

        public string LotText { get; set; }

        public long OrgId { get; set; }
    }
}
