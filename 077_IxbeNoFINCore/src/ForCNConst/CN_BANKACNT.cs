namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 银行账户
    /// </summary>
    public class CN_BANKACNT
    {
        /// <summary>
        /// 单据头
        /// </summary>
        public const string FBillHead = "FBillHead";

        /// <summary>
        /// 创建组织
        /// </summary>
        public const string FCreateOrgId = "FCreateOrgId";

        /// <summary>
        /// 编码
        /// </summary>
        public const string FNumber = "FNumber";

        /// <summary>
        /// 禁用状态：禁用或沟通状态
        /// </summary>
        public const string FForbidStatus = "FForbidStatus";

        /// <summary>
        /// 创建人
        /// </summary>
        public const string FCreatorId = "FCreatorId";

        /// <summary>
        /// 禁用人
        /// </summary>
        public const string FModifierId = "FModifierId";
        /// <summary>
        /// 开户银行
        /// </summary>
        /// 
        public const string FBANKID = "FBANKID";
        /// <summary>
        /// 创建时间
        /// </summary>
        /// 
        public const string FCreateDate = "FCreateDate";
        /// <summary>
        /// 账户名称
        /// </summary>
        /// 
        public const string FName = "FName";
        /// <summary>
        /// 开户银行地址
        /// </summary>
        /// 
        public const string FBANKADDRESS = "FBANKADDRESS";
        /// <summary>
        /// 修改时间
        /// </summary>
        /// 
        public const string FModifyDate = "FModifyDate";
        /// <summary>
        /// 支付行号
        /// </summary>
        /// 
        public const string  FACNTBRANCHNUMBER = "FACNTBRANCHNUMBER";
        /// <summary>
        /// 审核时间
        /// </summary>
        /// 
        public const string FApproveDate = "FApproveDate";
        /// <summary>
        /// 账户类型
        /// </summary>
        /// 
        public const string FBankType = "FBankType";
        /// <summary>
        /// 单据状态
        /// </summary>
        /// 
        public const string FDocumentStatus = "FDocumentStatus";
        /// <summary>
        /// 省
        /// </summary>
        /// 
        public const string FProvince = "FProvince";
        /// <summary>
        /// 市
        /// </summary>
        /// 
        public const string FCity = "FCity";
        /// <summary>
        /// 禁用人
        /// </summary>
        /// 
        public const string FForbidderID = "FForbidderID";
        /// <summary>
        /// 禁用时间
        /// </summary>
        /// 
        public const string FForbidDate = "FForbidDate";
        /// <summary>
        /// 审核人
        /// </summary>
        public const string FApproverId = "FApproverId";
        /// <summary>
        /// 区县
        /// </summary>
        /// 
        public const string FDistrict = "FDistrict";
        /// <summary>
        /// 使用组织
        /// </summary>
        /// 
        public const string FUseOrgId = "FUseOrgId";
        /// <summary>
        /// 地区代码
        /// </summary>
        public const string FACNTAREACODE = "FACNTAREACODE";
        /// <summary>
        /// 地区名称
        /// </summary>
        /// 
        public const string FACNTAREANAME = "FACNTAREANAME";
        /// <summary>
        /// 备注
        /// </summary>
        /// 
        public const string FDescription = "FDescription";
        /// <summary>
        /// 出入账
        /// </summary>
        /// 
        public const string FInOrOut = "FInOrOut";
        /// <summary>
        /// 源单Id，货币ID
        /// </summary>
        public const string FSRCBILLID = "FSRCBILLID";
        /// <summary>
        /// 是否自动归集
        /// </summary>
        public const string FIsFundUp = "FIsFundUp";

        /// <summary>
        /// 归集类型
        /// </summary>
        public const string FUpType = "FUpType";
        
        /// <summary>
        /// 归集金额
        /// </summary>
        public const string FUpAmount = "FUpAmount";
        
        /// <summary>
        /// 基本金
        /// </summary>
        public const string FBaseAmount = "FBaseAmount";
        
        /// <summary>
        /// 最小归集金额
        /// </summary>
        public const string FMinUpAmount = "FMinUpAmount";

        #region 原始元数据属性名
        /// <summary>
        /// The ORM_ names are entity property names, used when reading the data object. The
        /// F-prefixed keys above are form field keys. For example, FMinUpAmount on the form maps to
        /// MinUpAmount on the entity, and mixing the two sets makes a lookup miss.
        /// </summary>
        public const string ORM_MinUpAmount = "MinUpAmount";
        
        /// <summary>
        /// This is the entity property behind FIsFundUp. It controls whether automatic fund
        /// collection applies to the account.
        /// </summary>
        public const string ORM_IsFundUp = "IsFundUp";
        
        /// <summary>
        /// This is the entity property behind FUpType, the collection type.
        /// </summary>
        public const string ORM_UpType = "UpType";
        
        /// <summary>
        /// This is the entity property behind FUpAmount, the amount to collect.
        /// </summary>
        public const string ORM_UpAmount = "UpAmount";
        
        /// <summary>
        /// This is the entity property behind FBaseAmount, the base amount.
        /// </summary>
        public const string ORM_BaseAmount = "BaseAmount"; 
        #endregion
    }
}
