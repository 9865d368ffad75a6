/// <summary>
/// 信贷系统数据类型定义
/// </summary>
public class CN_OpenApply
{
    //标题部分
    public const string FBillHead = "FBillHead";
    /// <summary>
    /// Every constant in this class has a value identical to its identifier, so code that uses the
    /// constant and code that uses the literal text name the same key; changing an identifier
    /// without its value, or the reverse, breaks that match.
    /// </summary>
    public const string FBillHead_Link = "FBillHead_Link";
    public const string FBillNo = "FBillNo";
    public const string FDocumentStatus = "FDocumentStatus";
    public const string FModifierId = "FModifierId";
    public const string FCreatorId = "FCreatorId";
    public const string FModifyDate = "FModifyDate";
    public const string FCreateOrgId = "FCreateOrgId";
    public const string FCreateDate = "FCreateDate";
    public const string FDate = "FDate";
    public const string FUseOrgId = "FUseOrgId";

    //开户执照信息实体
    public const string FOpenReason = "FOpenReason";
    /// <summary>
    /// These keys keep their upper-case spelling, so a case-sensitive string comparison treats them
    /// as different from any mixed-case form.
    /// </summary>
    public const string FBANKID = "FBANKID";
    public const string FCANCELLERID = "FCANCELLERID";
    public const string FCANCELDATE = "FCANCELDATE";
    public const string FCNAPS = "FCNAPS";
    //页签2 银行信息
    public const string FApproveDate = "FApproveDate";
    public const string FBankType = "FBankType";
    public const string FProvince = "FProvince";
    /// <summary>
    /// FNProvince and NProvince, like the City, District and Country pairs below, are separate
    /// keys; the form without the leading F is its own value, not an alias.
    /// </summary>
    public const string FNProvince = "FNProvince";
    public const string NProvince = "NProvince";
    public const string FCity = "FCity";
    public const string FNCity = "FNCity";
    public const string NCity = "NCity";
    public const string FApproverId = "FApproverId";
    //页签3 执照明细
    public const string FDistrict = "FDistrict";
    public const string FNDistrict = "FNDistrict";
    public const string NDistrict = "NDistrict";
    public const string FCountry = "FCountry";
    public const string Country = "Country";
    public const string FACNTAREACODE = "FACNTAREACODE";
    public const string FACNTAREANAME = "FACNTAREANAME";
    public const string FCANCELSTATUS = "FCANCELSTATUS";
    //页签4 账户信息
    public const string FAccountProperty = "FAccountProperty";
    public const string FOpened = "FOpened";
    public const string FBankName = "FBankName";
    public const string FName = "FName";
    public const string FOpenAddressRec = "FOpenAddressRec";
    //页签5 附加信息
    public const string FBankDetail = "FBankDetail";
    /// <summary>
    /// BankDetail likewise stands apart from FBankDetail.
    /// </summary>
    public const string BankDetail = "BankDetail";
}
