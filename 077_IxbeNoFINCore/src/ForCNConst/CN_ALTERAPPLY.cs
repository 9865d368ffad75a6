namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 账户变更申请
    /// </summary>
    public class CN_ALTERAPPLY : CommonFiledBase
    {
        /// <summary>
        /// 单据头（变更后）
        /// </summary>
        public const string FBillHead = "FBillHead";
        /// <summary>
        /// 账户
        /// </summary>
        public const string FINNERACCOUNTID = "FINNERACCOUNTID";

        /// <summary>
        /// 新内部账户
        /// </summary>
        public const string FNEWINNERACCOUNTID = "FNEWINNERACCOUNTID";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FDocumentStatus = "FDocumentStatus";

        /// <summary>
        /// 变更组织
        /// </summary>
        public const string FAlterOrgId = "FAlterOrgId";

        /// <summary>
        /// 修改人
        /// </summary>
        public const string FModifierId = "FModifierId";

        /// <summary>
        /// 创建人
        /// </summary>
        public const string FCreatorId = "FCreatorId";

        /// <summary>
        /// 单据编码
        /// </summary>
        public const string FBillNo = "FBillNo";

        /// <summary>
        /// 修改时间
        /// </summary>
        public const string FModifyDate = "FModifyDate";

        /// <summary>
        /// 创建时间
        /// </summary>
        public const string FCreateDate = "FCreateDate";

        /// <summary>
        /// 日期
        /// </summary>
        public const string FDate = "FDate";

        /// <summary>
        /// 使用组织
        /// </summary>
        public const string FUseOrgId = "FUseOrgId";

        /// <summary>
        /// 创建组织
        /// </summary>
        public const string FCreateOrgId = "FCreateOrgId";

        /// <summary>
        /// 变更账号原因
        /// </summary>
        public const string FAlterReason = "FAlterReason";

        /// <summary>
        /// 开户行
        /// </summary>
        public const string FBANKID = "FBANKID";

        /// <summary>
        /// 名称
        /// </summary>
        public const string FName = "FName";

        /// <summary>
        /// 注销人
        /// </summary>
        public const string FCANCELLERID = "FCANCELLERID";

        /// <summary>
        /// 注销日期
        /// </summary>
        public const string FCANCELDATE = "FCANCELDATE";

        /// <summary>
        /// 变更后银行Id
        /// </summary>
        public const string FNewCanps = "FNewCanps";


        /// <summary>
        /// 变更前银行Id
        /// </summary>
        public const string FCNAPS = "FCNAPS";

        /// <summary>
        /// 开户银行类别
        /// </summary>
        public const string FBankType = "FBankType";

        /// <summary>
        /// 审核日期
        /// </summary>
        public const string FApproveDate = "FApproveDate";

        /// <summary>
        /// 省/州
        /// </summary>
        public const string FProvince = "FProvince";


        /// <summary>
        /// 省/州(1033),V7.0存此字段是为了不同语言显示不同的地区名称 
        /// </summary>
        public const string FNProvince = "FNProvince";

        /// <summary>
        /// 省/州(L), 冗余字段
        /// </summary>
        public const string NProvince = "NProvince";

        /// <summary>
        /// 变更后省/州
        /// </summary>
        public const string FNewProvince = "FNewProvince";


        /// <summary>
        /// 变更后省/州（ 1033语言) 存为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNNewProvince = "FNNewProvince";

        /// <summary>
        /// 变更后省/州（当前语言), 冗余字段
        /// </summary>
        public const string NNewProvince = "NNewProvince";



        /// <summary>
        /// 市
        /// </summary>
        public const string FCity = "FCity";

        /// <summary>
        /// 市(1033)，V7.0存此字段是为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNCity = "FNCity";

        /// <summary>
        /// 市(L)，冗余字段
        /// </summary>
        public const string NCity = "NCity";


        /// <summary>
        /// 变更后 市
        /// </summary>
        public const string FNewCity = "FNewCity";

        /// <summary>
        /// 变更后 市(1033)，V7.0存此字段是为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNNewCity = "FNNewCity";

        /// <summary>
        /// 变更后 市(L)，冗余字段
        /// </summary>
        public const string NNewCity = "NNewCity";

        /// <summary>
        /// 审核人
        /// </summary>
        public const string FApproverId = "FApproverId";

        /// <summary>
        /// 变更后 区/县
        /// </summary>
        public const string FNewDistrict = "FNewDistrict";

        /// <summary>
        /// 变更后 区/县（1033），V7.0存此字段是为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNNewDistrict = "FNNewDistrict";

        /// <summary>
        /// 变更后 区/县（当前语言），冗余字段
        /// </summary>
        public const string NNewDistrict = "NNewDistrict";

        /// <summary>
        /// 区县
        /// </summary>
        public const string FDistrict = "FDistrict";

        /// <summary>
        /// 区/县(1033)，V7.0存此字段是为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNDistrict = "FNDistrict";

        /// <summary>
        /// 区/县(L)，冗余字段
        /// </summary>
        public const string NDistrict = "NDistrict";

        /// <summary>
        /// 国家地区
        /// </summary>
        public const string Country = "Country";

        /// <summary>
        /// 国家地区
        /// </summary>
        public const string FCountry = "FCountry";

        /// <summary>
        /// 变更后国家
        /// </summary>
        public const string FNewCountry = "FNewCountry";

        /// <summary>
        /// 变更后国家（冗余字段)
        /// </summary>
        public const string NewCountry = "NewCountry";


        /// <summary>
        /// 地区代码
        /// </summary>
        public const string FACNTAREACODE = "FACNTAREACODE";

        /// <summary>
        /// 变更后 地区代码
        /// </summary>
        public const string FNEWACNTAREACODE = "FNEWACNTAREACODE";

        /// <summary>
        /// 地区名称
        /// </summary>
        public const string FACNTAREANAME = "FACNTAREANAME";

        /// <summary>
        /// 变更后 地区名称
        /// </summary>
        public const string FNEWACNTAREANAME = "FNEWACNTAREANAME";

        /// <summary>
        /// 变更后 备注
        /// </summary>
        public const string FNewDescription = "FNewDescription";

        /// <summary>
        /// 备注
        /// </summary>
        public const string FDescription = "FDescription";

        /// <summary>
        /// 注销状态
        /// </summary>
        public const string FCANCELSTATUS = "FCANCELSTATUS";

        /// <summary>
        /// 变更后 账户性质
        /// </summary>
        public const string FNewAcctProperty = "FNewAcctProperty";

        /// <summary>
        /// 变更后 开户银行地址名称
        /// </summary>
        public const string FNewBankAddress = "FNewBankAddress";
        
        /// <summary>
        /// 变更前 开户银行地址名称
        /// </summary>
        public const string FOpenAddressRec = "FOpenAddressRec";

        /// <summary>
        /// 账户性质
        /// </summary>
        public  const string FAccountProperty = "FAccountProperty";

        /// <summary>
        /// 账户性质
        /// </summary>
        public const string FAcctProperty = "FAcctProperty";

        /// <summary>
        /// 银行账户
        /// </summary>
        public const string FBankAcntId = "FBankAcntId";

        /// <summary>
        /// 变更后 开户行Id
        /// </summary>
        public const string FNewBankId = "FNewBankId";
     
        /// <summary>
        /// 变更后 开户行名称
        /// </summary>
        public const string FNewBankName = "FNewBankName"; 
    }
}
