using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.FIN.Core.ForCNConst
{
	/// <summary>
	/// 付款单
	/// </summary>
	public class AP_PayBill:CommonFiledBase
	{
		/// <summary>
		/// 单据头
		/// </summary>
		public new const string FBillHead="FBillHead";
		/// <summary>
		/// 付款单核销方式
		/// </summary>
		public const string FPAYBILLENTRY="FPAYBILLENTRY";
		/// <summary>
		/// The new modifier hides a member of the same name in CommonFiledBase. Code that names
		/// AP_PayBill gets this value, and code that names the base class still gets the base
		/// value. The ORM key is the field key with its leading F removed.
		/// </summary>
		public new const string FPAYBILLENTRY_Orm="PAYBILLENTRY";
		/// <summary>
		/// 付款源单信息
		/// </summary>
		public const string FPAYBILLSRCENTRY="FPAYBILLSRCENTRY";
		/// <summary>
		/// 固定资产采购订单
		/// </summary>
		public const string FASSPURCHASEORDER="FASSPURCHASEORDER";
		/// <summary>
		/// 付款核销记录
		/// </summary>
		public const string FBILLPAYABLEENTRY="FBILLPAYABLEENTRY";
		/// <summary>
		/// 核销记录
		/// </summary>
		public const string FBILLRECEIVABLEENTRY="FBILLRECEIVABLEENTRY";
		/// <summary>
		/// This key is the field key with _Link appended. It is declared new, so it hides a base
		/// member rather than adding one.
		/// </summary>
		public new const string FPAYBILLSRCENTRY_Link="FPAYBILLSRCENTRY_Link";
		/// <summary>
		/// From here to FSETTLECUR_Id, each key is a field key defined further down with _Id
		/// appended, for example FMATERIALID becomes FMATERIALID_Id. All of them hide base members
		/// of the same name. If a field key is renamed, its _Id partner has to be renamed with it,
		/// because the compiler does not tie the two together.
		/// </summary>
		public new const string FMATERIALID_Id="FMATERIALID_Id";
		public new const string FEXPENSEDEPTID_E_Id="FEXPENSEDEPTID_E_Id";
		public new const string FPRICEUNITID_Id="FPRICEUNITID_Id";
		public new const string FSRCSETTLETYPEID_Id="FSRCSETTLETYPEID_Id";
		public new const string FCashAccount_Id="FCashAccount_Id";
		public new const string FPURPOSEID_Id="FPURPOSEID_Id";
		public new const string FBankTypeRec_Id="FBankTypeRec_Id";
		public new const string FProvince_Id="FProvince_Id";
		public new const string FCity_Id="FCity_Id";
		public new const string FDistrict_Id="FDistrict_Id";
		public new const string FSubmitUser_Id="FSubmitUser_Id";
		public new const string FINNERACCOUNTID_Id="FINNERACCOUNTID_Id";
		public new const string FCOSTID_Id="FCOSTID_Id";
		public new const string FBILLID_Id="FBILLID_Id";
		public new const string FINNERACCOUNTID_B_Id="FINNERACCOUNTID_B_Id";
		public new const string FTempOrgId_Id="FTempOrgId_Id";
		public new const string FInnerActId_Id="FInnerActId_Id";
		public new const string FReceivebleBillId_Id="FReceivebleBillId_Id";
		public new const string FPayPurse_Id="FPayPurse_Id";
		public new const string FACCOUNTID_Id="FACCOUNTID_Id";
		public new const string FSRCCURRENCYID_Id="FSRCCURRENCYID_Id";
		public new const string FPAYPURPOSEID_Id="FPAYPURPOSEID_Id";
		public new const string FSRCCOSTID_Id="FSRCCOSTID_Id";
		public new const string FSRCMATERIALID_Id="FSRCMATERIALID_Id";
		public new const string FEXPENSEDEPTID_Id="FEXPENSEDEPTID_Id";
		public new const string FSRCPRICEUNITID_Id="FSRCPRICEUNITID_Id";
		public new const string FPURCHASERGROUPID_Id="FPURCHASERGROUPID_Id";
		public new const string FPURCHASEDEPTID_Id="FPURCHASEDEPTID_Id";
		public new const string FACCOUNTSYSTEM_Id="FACCOUNTSYSTEM_Id";
		public new const string FCancellerId_Id="FCancellerId_Id";
		public new const string FPURCHASERID_Id="FPURCHASERID_Id";
		public new const string FCreatorId_Id="FCreatorId_Id";
		public new const string FAPPROVERID_Id="FAPPROVERID_Id";
		public new const string FSETTLEORGID_Id="FSETTLEORGID_Id";
		public new const string FPURCHASEORGID_Id="FPURCHASEORGID_Id";
		public new const string FCURRENCYID_Id="FCURRENCYID_Id";
		public new const string FModifierId_Id="FModifierId_Id";
		public new const string FSETTLETYPEID_Id="FSETTLETYPEID_Id";
		public new const string FDepartment_Id="FDepartment_Id";
		public new const string FScanPoint_Id="FScanPoint_Id";
		public new const string FPAYORGID_Id="FPAYORGID_Id";
		public new const string FEXCHANGETYPE_Id="FEXCHANGETYPE_Id";
		public new const string FMAINBOOKID_Id="FMAINBOOKID_Id";
		public new const string FSETTLECUR_Id="FSETTLECUR_Id";
		/// <summary>
		/// This hides the base FBillNo with an identical string, so callers that go through either
		/// class read the same key.
		/// </summary>
		public new const string FBillNo="FBillNo";
		/// <summary>
		/// 采购组
		/// </summary>
		public new const string FPURCHASERGROUPID="FPURCHASERGROUPID";
		/// <summary>
		/// This ORM key is the field key above without its leading F. The same pattern holds for
		/// every _Orm constant in this class.
		/// </summary>
		public new const string FPURCHASERGROUPID_Orm="PURCHASERGROUPID";
		/// <summary>
		/// 采购部门
		/// </summary>
		public new const string FPURCHASEDEPTID="FPURCHASEDEPTID";
		public new const string FPURCHASEDEPTID_Orm="PURCHASEDEPTID";
		/// <summary>
		/// 剩余应付额(本位币)
		/// </summary>
		public const string FREALPAYAMOUNTFOR_H="FREALPAYAMOUNTFOR_H";
		/// <summary>
		/// 账套
		/// </summary>
		public const string FACCOUNTSYSTEM="FACCOUNTSYSTEM";
		/// <summary>
		/// 反审核人ID
		/// </summary>
		public new const string FCancellerId="FCancellerId";
		/// <summary>
		/// 反审核状态
		/// </summary>
		public new const string FCancelStatus="FCancelStatus";
		/// <summary>
		/// 反审核日期
		/// </summary>
		public new const string FCancelDate="FCancelDate";
		/// <summary>
		/// 付款对象类型
		/// </summary>
		public const string FCONTACTUNITTYPE="FCONTACTUNITTYPE";
		/// <summary>
		/// Because this ORM key hides a base member, the value a caller gets depends on whether the
		/// call names AP_PayBill or CommonFiledBase.
		/// </summary>
		public new const string FCONTACTUNITTYPE_Orm="CONTACTUNITTYPE";
		/// <summary>
		/// 付款对象编码
		/// </summary>
		public const string FCONTACTUNIT="FCONTACTUNIT";
		public new const string FCONTACTUNIT_Orm="CONTACTUNIT";
		/// <summary>
		/// 费用承担类型
		/// </summary>
		public const string FRECTUNITTYPE="FRECTUNITTYPE";
		public new const string FRECTUNITTYPE_Orm="RECTUNITTYPE";
		/// <summary>
		/// 费用承担对象
		/// </summary>
		public const string FRECTUNIT="FRECTUNIT";
		public new const string FRECTUNIT_Orm="RECTUNIT";
		/// <summary>
		/// 源单系统
		/// </summary>
		public const string FSOURCESYSTEM="FSOURCESYSTEM";
		/// <summary>
		/// 业务类型
		/// </summary>
		public const string FBUSINESSTYPE="FBUSINESSTYPE";
		/// <summary>
		/// 采购员
		/// </summary>
		public new const string FPURCHASERID="FPURCHASERID";
		/// <summary>
		/// This is a const, so its value is copied into every assembly that uses it at compile
		/// time. Changing it only takes effect in callers once they are rebuilt.
		/// </summary>
		public new const string FPURCHASERID_Orm="PURCHASERID";
		/// <summary>
		/// 初始化
		/// </summary>
		public const string FISINIT="FISINIT";
		/// <summary>
		/// 单据类型
		/// </summary>
		public new const string FBillTypeID="FBillTypeID";
		/// <summary>
		/// The ORM key keeps the mixed case of the field key and only drops the leading F.
		/// </summary>
		public new const string FBillTypeID_Orm="BillTypeID";
		/// <summary>
		/// 单据状态
		/// </summary>
		public const string FDOCUMENTSTATUS="FDOCUMENTSTATUS";
		/// <summary>
		/// 创建人
		/// </summary>
		public new const string FCreatorId="FCreatorId";
		/// <summary>
		/// 审核人ID
		/// </summary>
		public const string FAPPROVERID="FAPPROVERID";
		/// <summary>
		/// 创建日期
		/// </summary>
		public new const string FCreateDate="FCreateDate";
		/// <summary>
		/// 结算组织
		/// </summary>
		public new const string FSETTLEORGID="FSETTLEORGID";
		/// <summary>
		/// This ORM key pairs with FSETTLEORGID above and with FSETTLEORGID_Id, so all three must
		/// change together if the field is renamed.
		/// </summary>
		public new const string FSETTLEORGID_Orm="SETTLEORGID";
		/// <summary>
		/// 审核日期
		/// </summary>
		public new const string FApproveDate="FApproveDate";
		/// <summary>
		/// 采购组织
		/// </summary>
		public new const string FPURCHASEORGID="FPURCHASEORGID";
		public new const string FPURCHASEORGID_Orm="PURCHASEORGID";
		/// <summary>
		/// 本次付款总额(本位币)
		/// </summary>
		public const string FPAYTOTALAMOUNTFOR_H="FPAYTOTALAMOUNTFOR_H";
		/// <summary>
		/// 币别
		/// </summary>
		public new const string FCURRENCYID="FCURRENCYID";
		public new const string FCURRENCYID_Orm="CURRENCYID";
		/// <summary>
		/// 单据日期
		/// </summary>
		public const string FDATE="FDATE";
		/// <summary>
		/// Unlike most of the ORM keys here, this one is declared without new.
		/// </summary>
		public const string FDATE_Orm="DATE";
		/// <summary>
		/// 最后修改日期
		/// </summary>
		public new const string FModifyDate="FModifyDate";
		/// <summary>
		/// 最后修改人
		/// </summary>
		public new const string FModifierId="FModifierId";
		/// <summary>
		/// 核销状态
		/// </summary>
		public const string FWRITTENOFFSTATUS="FWRITTENOFFSTATUS";
		/// <summary>
		/// 核销方式
		/// </summary>
		public const string FMatchMethodID="FMatchMethodID";
		/// <summary>
		/// 实付金额
		/// </summary>
		public const string FREALPAY="FREALPAY";
		/// <summary>
		/// 备注
		/// </summary>
		public const string FREMARK="FREMARK";
		/// <summary>
		/// 记账日期
		/// </summary>
		public const string FBookingDate="FBookingDate";
		/// <summary>
		/// This key has no description. It is used as it stands.
		/// </summary>
		public const string FIsWriteOff="FIsWriteOff";
		/// <summary>
		/// 部门
		/// </summary>
		public const string FDepartment="FDepartment";
		/// <summary>
		/// 扫描点
		/// </summary>
		public const string FScanPoint="FScanPoint";
		/// <summary>
		/// 付款组织
		/// </summary>
		public const string FPAYORGID="FPAYORGID";
		/// <summary>
		/// 同一组织
		/// </summary>
		public const string FISSAMEORG="FISSAMEORG";
		/// <summary>
		/// 暂估应付冲回
		/// </summary>
		public const string FIsCredit="FIsCredit";
		/// <summary>
		/// 结算汇率
		/// </summary>
		public const string FSETTLERATE="FSETTLERATE";
		/// <summary>
		/// 本次付款原币
		/// </summary>
		public const string FPAYAMOUNTFOR="FPAYAMOUNTFOR";
		/// <summary>
		/// 汇率类型
		/// </summary>
		public const string FEXCHANGETYPE="FEXCHANGETYPE";
		/// <summary>
		/// 主账簿
		/// </summary>
		public const string FMAINBOOKID="FMAINBOOKID";
		/// <summary>
		/// 结算币别
		/// </summary>
		public const string FSETTLECUR="FSETTLECUR";
		/// <summary>
		/// 本次付款总额(本位币
		/// </summary>
		public const string FPAYTOTALAMOUNT_H="FPAYTOTALAMOUNT_H";
		/// <summary>
		/// 本次付款(本位币)
		/// </summary>
		public const string FPAYAMOUNT="FPAYAMOUNT";
		/// <summary>
		/// 实付金额(本位币)
		/// </summary>
		public const string FREALPAYAMOUNT_H="FREALPAYAMOUNT_H";
		/// <summary>
		/// 汇率
		/// </summary>
		public const string FEXCHANGERATE="FEXCHANGERATE";
		/// <summary>
		/// 过账日期
		/// </summary>
		public const string FPOSTDATE="FPOSTDATE";
		/// <summary>
		/// 物料编码
		/// </summary>
		public const string FMATERIALID="FMATERIALID";
		/// <summary>
		/// 物料名称
		/// </summary>
		public const string FMATERIALNAME="FMATERIALNAME";
		/// <summary>
		/// 采购订单号
		/// </summary>
		public const string FPURCHASEORDERNO="FPURCHASEORDERNO";
		/// <summary>
		/// 物料行号
		/// </summary>
		public const string FMATERIALSEQ="FMATERIALSEQ";
		/// <summary>
		/// 订单行ID
		/// </summary>
		public const string FORDERENTRYID="FORDERENTRYID";
		/// <summary>
		/// 入账类型
		/// </summary>
		public const string FRuZhangType="FRuZhangType";
		/// <summary>
		/// This key has no description. It is used as it stands.
		/// </summary>
		public const string FEBMSG="FEBMSG";
		/// <summary>
		/// 汇兑损益(本位币)
		/// </summary>
		public const string FOVERSHORTAGEFOR="FOVERSHORTAGEFOR";
		/// <summary>
		/// 汇兑损益(原币)
		/// </summary>
		public const string FOVERSHORTAGE="FOVERSHORTAGE";
		/// <summary>
		/// 是否生成单据凭证
		/// </summary>
		public const string FISPOST="FISPOST";
		/// <summary>
		/// 费用承担部门
		/// </summary>
		public const string FEXPENSEDEPTID_E="FEXPENSEDEPTID_E";
		/// <summary>
		/// 订单单位
		/// </summary>
		public const string FPRICEUNITID="FPRICEUNITID";
		/// <summary>
		/// 含税单价
		/// </summary>
		public const string FPRICE="FPRICE";
		/// <summary>
		/// 采购数量
		/// </summary>
		public const string FQTY="FQTY";
		/// <summary>
		/// 拒付/退款数量
		/// </summary>
		public const string FREFUNDQTY="FREFUNDQTY";
		/// <summary>
		/// SWIFT码
		/// </summary>
		public const string FSwiftCode="FSwiftCode";
		/// <summary>
		/// 付款类别
		/// </summary>
		public const string FPayType="FPayType";
		/// <summary>
		/// 本次付款
		/// </summary>
		public const string FPAYAMOUNT_E="FPAYAMOUNT_E";
		/// <summary>
		/// 本次付款(本位币)
		/// </summary>
		public const string FPAYAMOUNTFOR_E="FPAYAMOUNTFOR_E";
		/// <summary>
		/// 付款账户
		/// </summary>
		public const string FCashAccount="FCashAccount";
		/// <summary>
		/// 内部账户名称
		/// </summary>
		public const string FPAYACCOUNTNAME="FPAYACCOUNTNAME";
		/// <summary>
		/// 付款账户账号
		/// </summary>
		public const string FPAYBANKID="FPAYBANKID";
		/// <summary>
		/// 账户名称
		/// </summary>
		public const string FOPPOSITEBANKNAME="FOPPOSITEBANKNAME";
		/// <summary>
		/// This ORM key pairs with FOPPOSITEBANKNAME directly above and follows the same rule of
		/// dropping the leading F.
		/// </summary>
		public const string FOPPOSITEBANKNAME_Orm="OPPOSITEBANKNAME";
		/// <summary>
		/// 收款人宿主编号
		/// </summary>
		public const string FSETTLENO="FSETTLENO";
		/// <summary>
		/// 附言
		/// </summary>
		public const string FBLEND="FBLEND";
		/// <summary>
		/// 付款用途
		/// </summary>
		public const string FPURPOSEID="FPURPOSEID";
		/// <summary>
		/// 开户行地址
		/// </summary>
		public const string FOpenAddressRec="FOpenAddressRec";
		/// <summary>
		/// 是否收款银行账户
		/// </summary>
		public const string FRecType="FRecType";
		/// <summary>
		/// CNAPS号
		/// </summary>
		public const string FCNAPS="FCNAPS";
		/// <summary>
		/// 收款方类型
		/// </summary>
		public const string FBankTypeRec="FBankTypeRec";
		/// <summary>
		/// 省份
		/// </summary>
		public const string FProvince="FProvince";
		/// <summary>
		/// The ORM key keeps the mixed case of FProvince. FCity and FDistrict below follow the same
		/// pattern.
		/// </summary>
		public const string FProvince_Orm="Province";
		/// <summary>
		/// 城市
		/// </summary>
		public const string FCity="FCity";
		/// <summary>
		/// This ORM key pairs with FCity and its _Id form FCity_Id.
		/// </summary>
		public const string FCity_Orm="City";
		/// <summary>
		/// 区/县
		/// </summary>
		public const string FDistrict="FDistrict";
		/// <summary>
		/// This ORM key pairs with FDistrict and its _Id form FDistrict_Id.
		/// </summary>
		public const string FDistrict_Orm="District";
		/// <summary>
		/// 紧急标识
		/// </summary>
		public const string FUrgent="FUrgent";
		/// <summary>
		/// 上传状态
		/// </summary>
		public const string FSubmitStatus="FSubmitStatus";
		/// <summary>
		/// 上传人
		/// </summary>
		public const string FSubmitUser="FSubmitUser";
		/// <summary>
		/// 上传银行时间
		/// </summary>
		public const string FSubmitBankTime="FSubmitBankTime";
		/// <summary>
		/// 银行返回状态
		/// </summary>
		public const string FBankStatus="FBankStatus";
		/// <summary>
		/// 银行返回编码
		/// </summary>
		public const string FBankCode="FBankCode";
		/// <summary>
		/// 付款公司账户
		/// </summary>
		public const string FINNERACCOUNTID="FINNERACCOUNTID";
		/// <summary>
		/// 付款公司账户名
		/// </summary>
		public const string FINNERACCOUNTNAME="FINNERACCOUNTNAME";
		/// <summary>
		/// 成本对象
		/// </summary>
		public const string FCOSTID="FCOSTID";
		/// <summary>
		/// 已退款金额
		/// </summary>
		public const string FRefundAmount="FRefundAmount";
		/// <summary>
		/// 费用科目
		/// </summary>
		public const string FACCOUNTID="FACCOUNTID";
		/// <summary>
		/// This ORM key pairs with FACCOUNTID and its _Id form FACCOUNTID_Id.
		/// </summary>
		public const string FACCOUNTID_Orm="ACCOUNTID";
		/// <summary>
		/// 采购订单内码
		/// </summary>
		public const string FPURCHASEORDERID="FPURCHASEORDERID";
		/// <summary>
		/// 资产类型
		/// </summary>
		public const string FPAYITEMTYPE="FPAYITEMTYPE";
		/// <summary>
		/// 资产金额合计
		/// </summary>
		public const string FASSTOTALAMOUNTFOR="FASSTOTALAMOUNTFOR";
		/// <summary>
		/// 结算方式ID
		/// </summary>
		public const string FSETTLETYPEID_Orm="SETTLETYPEID";
		/// <summary>
		/// 结算方式
		/// </summary>
		public const string FSETTLETYPEID="FSETTLETYPEID";
		/// <summary>
		/// 结算金额(结算币别)
		/// </summary>
		public const string FSETTLEPAYAMOUNTFOR="FSETTLEPAYAMOUNTFOR";
		/// <summary>
		/// 结算税额(结算币别)
		/// </summary>
		public const string FSETTLEDISTAMOUNTFOR="FSETTLEDISTAMOUNTFOR";
		/// <summary>
		/// 单据金额(付款币别)
		/// </summary>
		public const string FPAYTOTALAMOUNTFOR="FPAYTOTALAMOUNTFOR";
		/// <summary>
		/// 结算金额(本位币)
		/// </summary>
		public const string FSETTLEPAYAMOUNT="FSETTLEPAYAMOUNT";
		/// <summary>
		/// 结算税额(本位币)
		/// </summary>
		public const string FSETTLEDISTAMOUNT="FSETTLEDISTAMOUNT";
		/// <summary>
		/// 单据金额(本位币)
		/// </summary>
		public const string FPAYTOTALAMOUNT="FPAYTOTALAMOUNT";
		/// <summary>
		/// 核销状态
		/// </summary>
		public const string FWRITTENOFFSTATUS_D="FWRITTENOFFSTATUS_D";
		/// <summary>
		/// 已核销金额(本位币)
		/// </summary>
		public const string FWRITTENOFFAMOUNTFOR_D="FWRITTENOFFAMOUNTFOR_D";
		/// <summary>
		/// 账号
		/// </summary>
		public const string FOPPOSITEBANKACCOUNT="FOPPOSITEBANKACCOUNT";
		/// <summary>
		/// This ORM key pairs with FOPPOSITEBANKACCOUNT directly above.
		/// </summary>
		public const string FOPPOSITEBANKACCOUNT_Orm="OPPOSITEBANKACCOUNT";
		/// <summary>
		/// 附言1
		/// </summary>
		public const string FCOMMENT="FCOMMENT";
		/// <summary>
		/// 名称
		/// </summary>
		public const string FOPPOSITECCOUNTNAME="FOPPOSITECCOUNTNAME";
		/// <summary>
		/// This ORM key pairs with FOPPOSITECCOUNTNAME directly above, spelled exactly as that key
		/// is. The key strings must match the form metadata character for character, or lookups
		/// will fail at run time even though the code still compiles.
		/// </summary>
		public const string FOPPOSITECCOUNTNAME_Orm="OPPOSITECCOUNTNAME";
		/// <summary>
		/// 付款摘要
		/// </summary>
		public const string FPAYITEM="FPAYITEM";
		/// <summary>
		/// 手续费(本位币)
		/// </summary>
		public const string FHANDLINGCHARGEFOR="FHANDLINGCHARGEFOR";
		/// <summary>
		/// 手续费
		/// </summary>
		public const string FHANDLINGCHARGE="FHANDLINGCHARGE";
		/// <summary>
		/// 实付金额(本位币)
		/// </summary>
		public const string FREALPAYAMOUNTFOR_D="FREALPAYAMOUNTFOR_D";
		/// <summary>
		/// This ORM key is the field key without its leading F and without the _D suffix, so it
		/// does not map one-to-one to the constant above it.
		/// </summary>
		public const string FREALPAYAMOUNTFOR_Orm="REALPAYAMOUNTFOR";
		/// <summary>
		/// 实付金额
		/// </summary>
		public const string FREALPAYAMOUNT_D="FREALPAYAMOUNT_D";
		/// <summary>
		/// 代扣税合计
		/// </summary>
		public const string FAFTTAXTOTALAMOUNT="FAFTTAXTOTALAMOUNT";
		/// <summary>
		/// 挂账承兑日
		/// </summary>
		public const string FOPENACCOUNTDATE="FOPENACCOUNTDATE";
		/// <summary>
		/// 实付金额(单据币别)
		/// </summary>
		public const string FREALPAYAMOUNT_S="FREALPAYAMOUNT_S";
		/// <summary>
		/// 结算方式ID
		/// </summary>
		public const string FSRCSETTLETYPEID="FSRCSETTLETYPEID";
		/// <summary>
		/// 源单内码
		/// </summary>
		public const string FSRCBILLID="FSRCBILLID";
		/// <summary>
		/// 源单行标识
		/// </summary>
		public const string FSRCROWID="FSRCROWID";
		/// <summary>
		/// 源单分录ID
		/// </summary>
		public const string FSRCSEQ="FSRCSEQ";
		/// <summary>
		/// 到期日
		/// </summary>
		public const string FEXPIRY="FEXPIRY";
		/// <summary>
		/// 源单金额(付款币)
		/// </summary>
		public const string FPLANPAYAMOUNT="FPLANPAYAMOUNT";
		/// <summary>
		/// 源单币别
		/// </summary>
		public const string FSRCCURRENCYID="FSRCCURRENCYID";
		/// <summary>
		/// 源单类型
		/// </summary>
		public const string FSOURCETYPE="FSOURCETYPE";
		/// <summary>
		/// 源单编号
		/// </summary>
		public const string FSRCBILLNO="FSRCBILLNO";
		/// <summary>
		/// 用途类型
		/// </summary>
		public const string FPAYPURPOSEID="FPAYPURPOSEID";
		/// <summary>
		/// 计划计息金额
		/// </summary>
		public const string FPlanInstAmount="FPlanInstAmount";
		/// <summary>
		/// 付款实现金额
		/// </summary>
		public const string FRealPclAmount="FRealPclAmount";
		/// <summary>
		/// 实际计息金额
		/// </summary>
		public const string FRealInstAmount="FRealInstAmount";
		/// <summary>
		/// 源单成本
		/// </summary>
		public const string FSRCCOSTID="FSRCCOSTID";
		/// <summary>
		/// 源单订单号
		/// </summary>
		public const string FPURORDERNO="FPURORDERNO";
		/// <summary>
		/// 源单物料
		/// </summary>
		public const string FSRCMATERIALID="FSRCMATERIALID";
		/// <summary>
		/// 源单物料名称
		/// </summary>
		public const string FSRCMATERIALNAME="FSRCMATERIALNAME";
		/// <summary>
		/// 源单行号
		/// </summary>
		public const string FSRCMATERIALSEQ="FSRCMATERIALSEQ";
		/// <summary>
		/// 源单订单行ID
		/// </summary>
		public const string FSRCORDERENTRYID="FSRCORDERENTRYID";
		/// <summary>
		/// 税额(原币)
		/// </summary>
		public const string FTAXAMOUNT="FTAXAMOUNT";
		/// <summary>
		/// 税额(本位币)
		/// </summary>
		public const string FTAXAMOUNTLOC="FTAXAMOUNTLOC";
		/// <summary>
		/// 费用承担部门
		/// </summary>
		public const string FEXPENSEDEPTID="FEXPENSEDEPTID";
		/// <summary>
		/// 计划付款(本位币)
		/// </summary>
		public const string FPLANPAYAMOUNTLOC="FPLANPAYAMOUNTLOC";
		/// <summary>
		/// 实付金额(本位币)
		/// </summary>
		public const string FREALPAYAMOUNTLOC="FREALPAYAMOUNTLOC";
		/// <summary>
		/// 预付订单单号
		/// </summary>
		public const string FPREPAYORDERNO="FPREPAYORDERNO";
		/// <summary>
		/// 备注
		/// </summary>
		public const string FSRCREMARK="FSRCREMARK";
		/// <summary>
		/// The keys from here to FBILLID have no description and are used as they stand. FBILLID
		/// also has an _Id form, FBILLID_Id, declared above.
		/// </summary>
		public const string FSRCPRICEUNITID="FSRCPRICEUNITID";
		public const string FSRCPRICE="FSRCPRICE";
		public const string FSRCQTY="FSRCQTY";
		public const string FPREMATCHAMOUNTFOR="FPREMATCHAMOUNTFOR";
		public const string FASSAMOUNTFOR="FASSAMOUNTFOR";
		public const string FASSBILLID="FASSBILLID";
		public const string FASSBILLNO="FASSBILLNO";
		public const string FBILLID="FBILLID";
		/// <summary>
		/// 源单类型
		/// </summary>
		public const string FKDBPBILLTYPE="FKDBPBILLTYPE";
		/// <summary>
		/// These two keys have no description and are used as they stand.
		/// </summary>
		public const string FKDBPDUEDATE="FKDBPDUEDATE";
		public const string FKDBPSETTLESTATUS="FKDBPSETTLESTATUS";
		/// <summary>
		/// 未用金额
		/// </summary>
		public const string FPARLEFTAMOUNTFOR="FPARLEFTAMOUNTFOR";
		/// <summary>
		/// 已用金额
		/// </summary>
		public const string FUSEDAMOUNTFOR="FUSEDAMOUNTFOR";
		/// <summary>
		/// The keys FINNERACCOUNTID_B, FTempOrgId and FKDBPBILLNO have no description. The first
		/// two also have _Id forms declared above.
		/// </summary>
		public const string FINNERACCOUNTID_B="FINNERACCOUNTID_B";
		public const string FTempOrgId="FTempOrgId";
		public const string FKDBPBILLNO="FKDBPBILLNO";
		/// <summary>
		/// 预收/退款金额
		/// </summary>
		public const string FKDBPPARAMOUNT="FKDBPPARAMOUNT";
		/// <summary>
		/// 预付款金额
		/// </summary>
		public const string FBPPARAMOUNT="FBPPARAMOUNT";
		/// <summary>
		/// 未用金额
		/// </summary>
		public const string FPARLEFTAMOUNT="FPARLEFTAMOUNT";
		/// <summary>
		/// 已用金额
		/// </summary>
		public const string FUSEDAMOUNT="FUSEDAMOUNT";
		/// <summary>
		/// FInnerActId, FReceivebleBillId and FPayPurse each have an _Id form declared above. The
		/// spelling of FReceivebleBillId must stay exactly as it is, so that it keeps matching its
		/// _Id key.
		/// </summary>
		public const string FInnerActId="FInnerActId";
		public const string FReceivebleBillId="FReceivebleBillId";
		public const string FPayPurse="FPayPurse";
		/// <summary>
		/// The keys from here to FReturnAmountStd have no description and are used as they stand.
		/// </summary>
		public const string FReturnAmount="FReturnAmount";
		public const string FKDBPARBILLTYPE="FKDBPARBILLTYPE";
		public const string FKDBPCUSTOMER="FKDBPCUSTOMER";
		public const string FParAmount="FParAmount";
		/// <summary>
		/// These two keys repeat FCONTACTUNITTYPE and FCONTACTUNIT with a B inserted after the
		/// leading F. They are separate keys and do not share values with the header fields.
		/// </summary>
		public const string FBCONTACTUNITTYPE="FBCONTACTUNITTYPE";
		public const string FBCONTACTUNIT="FBCONTACTUNIT";
		/// <summary>
		/// This key and FReturnAmountStd have no description and are used as they stand.
		/// </summary>
		public const string FPARAMOUNTSTD="FPARAMOUNTSTD";
		public const string FReturnAmountStd="FReturnAmountStd";
		/// <summary>
		/// 单据编号
		/// </summary>
		public const string FKDBPARBILLNO="FKDBPARBILLNO";
		/// <summary>
		/// 手续费
		/// </summary>
		public const string FPDHANDLINGCHARGEFOR="FPDHANDLINGCHARGEFOR";
		/// <summary>
		/// 手续费(原)
		/// </summary>
		public const string FPDHANDLINGCHARGE="FPDHANDLINGCHARGE";
		/// <summary>
		/// 实付金额
		/// </summary>
		public const string FPDREALPAYAMOUNTFOR_D="FPDREALPAYAMOUNTFOR_D";
		/// <summary>
		/// 实付金额(原)
		/// </summary>
		public const string FPDREALPAYAMOUNT="FPDREALPAYAMOUNT";
		/// <summary>
		/// 省份
		/// </summary>
		public const string FProvinceP="FProvinceP";
		/// <summary>
		/// 城市
		/// </summary>
		public const string FCityP="FCityP";
		/// <summary>
		/// 类型
		/// </summary>
		public const string FRecTypeP="FRecTypeP";
		/// <summary>
		/// 区/县
		/// </summary>
		public const string FDistrictP="FDistrictP";
		/// <summary>
		/// 开户行地
		/// </summary>
		public const string FOpenAddressRecP="FOpenAddressRecP";
		/// <summary>
		/// 类型
		/// </summary>
		public const string FBankTypeRecP="FBankTypeRecP";
		/// <summary>
		/// 对方付款行
		/// </summary>
		public const string FPDOPPOSITEBANKID="FPDOPPOSITEBANKID";
		/// <summary>
		/// 账号
		/// </summary>
		public const string FPDPAYBANKACCOUNT="FPDPAYBANKACCOUNT";
		/// <summary>
		/// 名称
		/// </summary>
		public const string FPDPAYACCOUNTNAME="FPDPAYACCOUNTNAME";
		/// <summary>
		/// 账户
		/// </summary>
		public const string FPDPAYBANKID="FPDPAYBANKID";
		/// <summary>
		/// 结算金额(结算币)
		/// </summary>
		public const string FPDSETTLEPAYAMOUNTFOR="FPDSETTLEPAYAMOUNTFOR";
		/// <summary>
		/// 结算税额(结算币)
		/// </summary>
		public const string FPDSETTLEDISTAMOUNTFOR="FPDSETTLEDISTAMOUNTFOR";
		/// <summary>
		/// 单据金额(付款币)
		/// </summary>
		public const string FPDPAYTOTALAMOUNTFOR="FPDPAYTOTALAMOUNTFOR";
		/// <summary>
		/// 结算金额(本位币)
		/// </summary>
		public const string FPDSETTLEPAYAMOUNT="FPDSETTLEPAYAMOUNT";
		/// <summary>
		/// 结算税额(本位币)
		/// </summary>
		public const string FPDSETTLEDISTAMOUNT="FPDSETTLEDISTAMOUNT";
		/// <summary>
		/// 单据金额(本位)
		/// </summary>
		public const string FPDPAYTOTALAMOUNT="FPDPAYTOTALAMOUNT";
		/// <summary>
		/// 账号
		/// </summary>
		public const string FPDOPPOSITEBANKACCOUNT="FPDOPPOSITEBANKACCOUNT";
		/// <summary>
		/// 名称
		/// </summary>
		public const string FPDOPPOSITECCOUNTNAME="FPDOPPOSITECCOUNTNAME";
		/// <summary>
		/// 紧急标识
		/// </summary>
		public const string FUrgentP="FUrgentP";
		/// <summary>
		/// CNAPS号
		/// </summary>
		public const string FCNAPSP="FCNAPSP";
		/// <summary>
		/// 付款类别
		/// </summary>
		public const string FPayTypeP="FPayTypeP";
		/// <summary>
		/// SWIFT码
		/// </summary>
		public const string FSwiftCodeP="FSwiftCodeP";
		/// <summary>
		/// 本次付款
		/// </summary>
		public const string FPDFPAYAMOUNT="FPDFPAYAMOUNT";
		/// <summary>
		/// 上传人
		/// </summary>
		public const string FSUBMITUSERP="FSUBMITUSERP";
		/// <summary>
		/// 上传银行时间
		/// </summary>
		public const string FSubmitBankTimeP="FSubmitBankTimeP";
		/// <summary>
		/// 上传状态
		/// </summary>
		public const string FSUBMITSTATUSP="FSUBMITSTATUSP";
		/// <summary>
		/// 银行返回状态
		/// </summary>
		public const string FBANKSTATUSP="FBANKSTATUSP";
		/// <summary>
		/// 银行返回编码
		/// </summary>
		public const string FBankCodeP="FBankCodeP";
		/// <summary>
		/// 付款公司账户
		/// </summary>
		public const string FPDINNERACCOUNT="FPDINNERACCOUNT";
		/// <summary>
		/// 付款公司账户名
		/// </summary>
		public const string FPDINNERACNTNAME="FPDINNERACNTNAME";
		/// <summary>
		/// 付款币别
		/// </summary>
		public const string FPDFCURRENCYID="FPDFCURRENCYID";
		/// <summary>
		/// 本次付款总额(本位币)
		/// </summary>
		public const string FPDPAYTOTALAMOUNTFOR_H="FPDPAYTOTALAMOUNTFOR_H";
		/// <summary>
		/// 实付金额(本位币)
		/// </summary>
		public const string FPDREALPAYAMOUNTFOR="FPDREALPAYAMOUNTFOR";
		/// <summary>
		/// 本次付款(本位币)
		/// </summary>
		public const string FPDPAYAMOUNTFOR="FPDPAYAMOUNTFOR";
		/// <summary>
		/// 入账类型
		/// </summary>
		public const string FRuZhangTypeP="FRuZhangTypeP";
		
		
		//构造函数
		public AP_PayBill()
		{
		}
	}
}
