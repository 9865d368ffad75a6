namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 开户银行
    /// </summary>
    public class BD_BANK
    {
        /// <summary>
        /// 单据头
        /// </summary>
        public const string FBillHead = "FBillHead";

        /// <summary>
        /// 编码
        /// </summary>
        public const string FNumber = "FNumber";

        /// <summary>
        /// 开户银行类型
        /// </summary>
        public const string FBankType = "FBankType";

        /// <summary>
        /// 单据状态（审核，修改，创建，提交）
        /// </summary>
        public const string FDocumentStatus = "FDocumentStatus";

        /// <summary>
        /// 禁用人
        /// </summary>
        public const string FForbidderID = "FForbidderID";

        /// <summary>
        /// 名称(L)，银行名称切换不同语言显示不同的银行名称
        /// </summary>
        public const string FName = "FName";

        /// <summary>
        /// 创建人
        /// </summary>
        public const string FCreatorId = "FCreatorId";

        /// <summary>
        /// 禁用状态：禁用或沟通状态
        /// </summary>
        public const string FModifierId = "FModifierId";

        /// <summary>
        /// 审核人
        /// </summary>
        public const string FAuditorID = "FAuditorID";

        /// <summary>
        /// 禁用状态（已禁用或未禁用）：使用Boolean类型
        /// </summary>
        public const string FForbidStatus = "FForbidStatus";

        /// <summary>
        /// 创建时间
        /// </summary>
        public const string FCreateDate = "FCreateDate";

        /// <summary>
        /// 修改时间
        /// </summary>
        public const string FModifyDate = "FModifyDate";

        /// <summary>
        /// 审核时间
        /// </summary>
        public const string FAuditDate = "FAuditDate";

        /// <summary>
        /// 禁用时间
        /// </summary>
        public const string FForbidDate = "FForbidDate";

        /// <summary>
        /// 支付行号
        /// </summary>
        public const string FACNTBRANCHNUMBER = "FACNTBRANCHNUMBER";

        /// <summary>
        /// 系统预置
        /// </summary>
        public const string FIsSysPreset = "FIsSysPreset";

        /// <summary>
        /// 国家地区
        /// </summary>
        public const string FCountry = "FCountry";

        /// <summary>
        /// 省/州
        /// </summary>
        public const string FProvince = "FProvince";

        /// <summary>
        /// 省/州(L)，存为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNProvince = "FNProvince";

        /// <summary>
        /// 市
        /// </summary>
        public const string FCity = "FCity";

        /// <summary>
        /// 市(L)，V7.0存此字段是为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNCity = "FNCity";

        /// <summary>
        /// 区/县
        /// </summary>
        public const string FDistrict = "FDistrict";

        /// <summary>
        /// 区/县(L)，V7.0存为了不同语言显示不同的地区名称
        /// </summary>
        public const string FNDistrict = "FNDistrict";

        /// <summary>
        /// 生效日期
        /// </summary>
        public const string FStartDate = "FStartDate";

        /// <summary>
        /// 创建组织
        /// </summary>
        public const string FCreateOrgId = "FCreateOrgId";

        /// <summary>
        /// 失效日期
        /// </summary>
        public const string FEndDate = "FEndDate";

        /// <summary>
        /// 使用组织
        /// </summary>
        public const string FUseOrgId = "FUseOrgId";

        /// <summary>
        /// 地区代码
        /// </summary>
        public const string FACNTAREACODE = "FACNTAREACODE";

        /// <summary>
        /// 地区名称
        /// </summary>
        public const string FACNTAREANAME = "FACNTAREANAME";

        /// <summary>
        /// 开户银行地址
        /// </summary>
        public const string FADDRESS = "FADDRESS";

        /// <summary>
        /// 备注
        /// </summary>
        public const string FDescription = "FDescription";

        /// <summary>
        /// 源单Id，货币ID
        /// </summary>
        public const string FSRCBILLID = "FSRCBILLID";


        /// <summary>
        /// 银行信息
        /// </summary>
        public const string FBankDetail = "FBankDetail";

        /// <summary>
        /// DocumentStatus
        /// </summary>
        public const string DocumentStatus = "DocumentStatus";
        /// <summary>
        /// ForbidStatus
        /// </summary>
        public const string ForbidStatus = "ForbidStatus";
        /// <summary>
        /// Name
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// ACNTBRANCHNUMBER
        /// </summary>
        public const string ACNTBRANCHNUMBER = "ACNTBRANCHNUMBER";

        /// <summary>
        /// Country
        /// </summary>
        public const string Country = "Country";
        /// <summary>
        /// Province
        /// </summary>
        public const string Province = "Province";
        /// <summary>
        /// NProvince
        /// </summary>
        public const string NProvince = "NProvince";
        /// <summary>
        /// City
        /// </summary>
        public const string City = "City";
        /// <summary>
        /// NCity
        /// </summary>
        public const string NCity = "NCity";
        /// <summary>
        /// District
        /// </summary>
        public const string District = "District";
        /// <summary>
        /// NDistrict
        /// </summary>
        public const string NDistrict = "NDistrict";
        /// <summary>
        /// ACNTAREACODE
        /// </summary>
        public const string ACNTAREACODE = "ACNTAREACODE";
        /// <summary>
        /// ACNTAREANAME
        /// </summary>
        public const string ACNTAREANAME = "ACNTAREANAME";
        /// <summary>
        /// ADDRESS
        /// </summary>
        public const string ADDRESS = "ADDRESS";
        /// <summary>
        /// BankType
        /// </summary>
        public const string BankType = "BankType";
        /// <summary>
        /// StartDate
        /// </summary>
        public const string StartDate = "StartDate";
        /// <summary>
        /// EndDate
        /// </summary>
        public const string EndDate = "EndDate";
        /// <summary>
        /// Description
        /// </summary>
        public const string Description = "Description";
        /// <summary>
        /// AuditDate
        /// </summary>
        public const string AuditDate = "AuditDate";
        /// <summary>
        /// AuditorID
        /// </summary>
        public const string AuditorID = "AuditorID";
        /// <summary>
        /// CreateDate
        /// </summary>
        public const string CreateDate = "CreateDate";
        /// <summary>
        /// BankDetail
        /// </summary>
        public const string BankDetail = "BankDetail";

        /// <summary>
        /// CreateOrgId_Id
        /// </summary>
        public const string CreateOrgId_Id = "CreateOrgId_Id";
        /// <summary>
        /// UseOrgId_Id
        /// </summary>
        public const string UseOrgId_Id = "UseOrgId_Id";
        /// <summary>
        /// BankType_Id
        /// </summary>
        public const string BankType_Id = "BankType_Id";
    }
}
