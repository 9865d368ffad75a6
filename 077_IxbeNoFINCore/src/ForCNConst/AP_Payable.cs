/*
 * Holds the string keys for the entities and fields of the payable bill as public constants on
 * AP_Payable, which extends CommonFiledBase. There is no logic, state or call order here: callers
 * read these constants instead of typing the literals, so one place defines each key. Almost every
 * constant's value equals its own name. The _Orm constants are the exception: their values drop
 * the leading F, and for the payment plan the value is AP_PAYABLEPLAN. Many keys come in families
 * that share a stem and differ by a suffix such as _Id, _D, _P, _H, _FY or _ZC, and every member
 * of a family is its own distinct string.
 */
namespace IxbeNo.FIN.Core.ForCNConst
{
	/// <summary>
	/// 应付单
	/// 系统ID = AP_Payable
	/// </summary>
	public class AP_Payable : CommonFiledBase
	{
		/// <summary>
		/// 基本信息
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// 物料明细
		/// </summary>
		public const string FEntityDetail = "FEntityDetail";

		/// <summary>
		/// 应付子单据
		/// </summary>
		public const string FsubHeadSuppiler = "FsubHeadSuppiler";

		/// <summary>
		/// 财务信息
		/// </summary>
		public const string FsubHeadFinc = "FsubHeadFinc";

		/// <summary>
		/// 付款计划
		/// </summary>
		public const string FEntityPlan = "FEntityPlan";

		/// <summary>
		/// 付款计划
		/// </summary>
		public const string FEntityPlan_Orm = "AP_PAYABLEPLAN";

		/// <summary>
		/// 税分录
		/// </summary>
		public const string FTaxDetailSubEntity = "FTaxDetailSubEntity";

		/// <summary>
		/// 核销记录
		/// </summary>
		public const string FEntityDetail_Link = "FEntityDetail_Link";

		/// <summary>
		/// 业务类型
		/// </summary>
		public const string FBizBillTypeId_Id = "FBizBillTypeId_Id";

		/// <summary>
		/// 来源单据类型
		/// </summary>
		public const string FBizFormId_Id = "FBizFormId_Id";

		/// <summary>
		/// 费用
		/// </summary>
		public const string FCOSTID_Id = "FCOSTID_Id";

		/// <summary>
		/// 成本中心
		/// </summary>
		public const string FCOSTDEPARTMENTID_Id = "FCOSTDEPARTMENTID_Id";

		/// <summary>
		/// 辅助属性
		/// </summary>
		public const string FAUXPROPID_Id = "FAUXPROPID_Id";

		/// <summary>
		/// 批号
		/// </summary>
		public const string FLot_Id = "FLot_Id";

		/// <summary>
		/// 固定资产
		/// </summary>
		public const string FASSETID_Id = "FASSETID_Id";

		/// <summary>
		/// 工序
		/// </summary>
		public const string FPROCESSID_Id = "FPROCESSID_Id";

		/// <summary>
		/// 计价单位
		/// </summary>
		public const string FPRICEUNITID_Id = "FPRICEUNITID_Id";

		/// <summary>
		/// 基本单位
		/// </summary>
		public const string FBASICUNITID_Id = "FBASICUNITID_Id";

		/// <summary>
		/// 领料部门
		/// </summary>
		public const string FFPRODEPARTMENTID_Id = "FFPRODEPARTMENTID_Id";

		/// <summary>
		/// 税组合
		/// </summary>
		public const string FTaxCombination_Id = "FTaxCombination_Id";

		/// <summary>
		/// 库存单位ID
		/// </summary>
		public const string FStockUnitId_Id = "FStockUnitId_Id";

		/// <summary>
		/// 物料编码
		/// </summary>
		public const string FMATERIALID_P_Id = "FMATERIALID_P_Id";

		/// <summary>
		/// 单位编码
		/// </summary>
		public const string FPRICEUNITID_P_Id = "FPRICEUNITID_P_Id";

		/// <summary>
		/// 税率ID
		/// </summary>
		public const string FTaxRateId_Id = "FTaxRateId_Id";

		/// <summary>
		/// 退补关系
		/// </summary>
		public const string FTRANSFERID_Id = "FTRANSFERID_Id";

		/// <summary>
		/// 订单关联关系
		/// </summary>
		public const string FORDERID_Id = "FORDERID_Id";

		/// <summary>
		/// 结算方式
		/// </summary>
		public const string FSettleTypeID_Id = "FSettleTypeID_Id";

		/// <summary>
		/// 记账本位币
		/// </summary>
		public const string FMAINBOOKSTDCURRID_Id = "FMAINBOOKSTDCURRID_Id";

		/// <summary>
		/// 汇率类型
		/// </summary>
		public const string FEXCHANGETYPE_Id = "FEXCHANGETYPE_Id";

		/// <summary>
		/// 收付款类别
		/// </summary>
		public const string FChargeId_Id = "FChargeId_Id";

		/// <summary>
		/// 创建人
		/// </summary>
		public const string FCreatorId_Id = "FCreatorId_Id";

		/// <summary>
		/// 账务体系
		/// </summary>
		public const string FACCOUNTSYSTEM_Id = "FACCOUNTSYSTEM_Id";

		/// <summary>
		/// 作废人
		/// </summary>
		public const string FCancellerId_Id = "FCancellerId_Id";

		/// <summary>
		/// 收付款条件
		/// </summary>
		public const string FPayConditon_Id = "FPayConditon_Id";

		/// <summary>
		/// 供应商
		/// </summary>
		public const string FSUPPLIERID_Id = "FSUPPLIERID_Id";

		/// <summary>
		/// 采购组织
		/// </summary>
		public const string FPURCHASEORGID_Id = "FPURCHASEORGID_Id";

		/// <summary>
		/// 结算组织
		/// </summary>
		public const string FSETTLEORGID_Id = "FSETTLEORGID_Id";

		/// <summary>
		/// 币别
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";

		/// <summary>
		/// 修改人
		/// </summary>
		public const string FModifierId_Id = "FModifierId_Id";

		/// <summary>
		/// 审核人
		/// </summary>
		public const string FAPPROVERID_Id = "FAPPROVERID_Id";

		/// <summary>
		/// 物料
		/// </summary>
		public const string FMATERIALID_Id = "FMATERIALID_Id";

		/// <summary>
		/// 付款组织
		/// </summary>
		public const string FPAYORGID_Id = "FPAYORGID_Id";

		/// <summary>
		/// 采购部门
		/// </summary>
		public const string FPURCHASEDEPTID_Id = "FPURCHASEDEPTID_Id";

		/// <summary>
		/// 采购组
		/// </summary>
		public const string FPURCHASERGROUPID_Id = "FPURCHASERGROUPID_Id";

		/// <summary>
		/// 采购员
		/// </summary>
		public const string FPURCHASERID_Id = "FPURCHASERID_Id";

		/// <summary>
		/// FBillNo opens the block without doc comments. From here to the end, each value repeats
		/// its constant's name, except the four _Orm constants, so a new key can copy its name into
		/// the string. Because these are const, C# writes each value into every calling assembly at
		/// compile time, so a changed value does not reach callers until they are rebuilt.
		/// </summary>
		public const string FBillNo = "FBillNo";

		/// <summary>
		/// FCreatorId and FCreatorId_Id in the documented block differ only by the _Id suffix. They
		/// are two separate strings, so passing one where the other is expected names a different
		/// key. The same split holds for FCancellerId, FModifierId, FAPPROVERID, FSUPPLIERID and
		/// the other stems declared above with _Id.
		/// </summary>
		public const string FCreatorId = "FCreatorId";

		public const string FALLAMOUNTFOR = "FALLAMOUNTFOR";

		/// <summary>
		/// FENDDATE_H and FENDDATE further down are distinct keys. The _H is part of the value, so
		/// an ordinal string comparison against "FENDDATE" does not match "FENDDATE_H".
		/// </summary>
		public const string FENDDATE_H = "FENDDATE_H";

		public const string FOWNERTYPE = "FOWNERTYPE";

		public const string FOWNERID = "FOWNERID";

		public const string FACCOUNTSYSTEM = "FACCOUNTSYSTEM";

		public const string FISTAX = "FISTAX";

		public const string FCancellerId = "FCancellerId";

		public const string FCancelDate = "FCancelDate";

		public const string FCancelStatus = "FCancelStatus";

		public const string FPayConditon = "FPayConditon";

		public const string FSUPPLIERID = "FSUPPLIERID";

		/// <summary>
		/// FSUPPLIERID_Orm keeps the stem but drops the leading F: FSUPPLIERID is "FSUPPLIERID",
		/// while this one is "SUPPLIERID". The same pattern holds for RELATEHADPAYAMOUNT_P,
		/// PAYAMOUNTFOR and ENDDATE below. It does not hold for FEntityPlan_Orm, whose value
		/// AP_PAYABLEPLAN shares no stem with FEntityPlan.
		/// </summary>
		public const string FSUPPLIERID_Orm = "SUPPLIERID";

		public const string FPURCHASEORGID = "FPURCHASEORGID";

		public const string FBUSINESSTYPE = "FBUSINESSTYPE";

		public const string FByVerify = "FByVerify";

		public const string FOPENSTATUS = "FOPENSTATUS";

		public const string FDOCUMENTSTATUS = "FDOCUMENTSTATUS";

		/// <summary>
		/// FRelateHadPayAmount is mixed case with no suffix, while FRELATEHADPAYAMOUNT_P later in
		/// the class is upper case with _P. They are different strings, and a case-sensitive lookup
		/// needs the exact spelling of the one intended.
		/// </summary>
		public const string FRelateHadPayAmount = "FRelateHadPayAmount";

		public const string FDATE = "FDATE";

		public const string FSETTLEORGID = "FSETTLEORGID";

		/// <summary>
		/// FNOTWRITTENOFFAMOUNTFOR, FNOTWRITTENOFFAMOUNTFOR_P, FWRITTENOFFAMOUNTFOR_P,
		/// FWRITTENOFFSTATUS and FWRITTENOFFSTATUS_P are five different strings that only share the
		/// WRITTENOFF stem. Choosing between them depends on the suffix and the NOT prefix.
		/// </summary>
		public const string FNOTWRITTENOFFAMOUNTFOR = "FNOTWRITTENOFFAMOUNTFOR";

		public const string FCURRENCYID = "FCURRENCYID";

		public const string FBillTypeID = "FBillTypeID";

		public const string FModifierId = "FModifierId";

		public const string FAPPROVEDATE = "FAPPROVEDATE";

		public const string FCreateDate = "FCreateDate";

		public const string FModifyDate = "FModifyDate";

		public const string FAPPROVERID = "FAPPROVERID";

		public const string FWRITTENOFFSTATUS = "FWRITTENOFFSTATUS";

		public const string FISBYIV = "FISBYIV";

		public const string FISGENHSADJ = "FISGENHSADJ";

		public const string FISTAXINCOST = "FISTAXINCOST";

		public const string FMatchMethodID = "FMatchMethodID";

		public const string FISPRICEEXCLUDETAX = "FISPRICEEXCLUDETAX";

		public const string FAP_Remark = "FAP_Remark";

		public const string FSetAccountType = "FSetAccountType";

		public const string FISHookMatch = "FISHookMatch";

		public const string FIsWriteOff = "FIsWriteOff";

		public const string FRedBlue = "FRedBlue";

		public const string FISINVOICEARLIER = "FISINVOICEARLIER";

		public const string FPAYORGID = "FPAYORGID";

		public const string FINSTOCKBUSTYPE = "FINSTOCKBUSTYPE";

		public const string FMRBBUSTYPE = "FMRBBUSTYPE";

		public const string FPURCHASEDEPTID = "FPURCHASEDEPTID";

		public const string FPURCHASERGROUPID = "FPURCHASERGROUPID";

		public const string FPURCHASERID = "FPURCHASERID";

		public const string FSourceBillType = "FSourceBillType";

		public const string FISINIT = "FISINIT";

		public const string FBizBillTypeId = "FBizBillTypeId";

		public const string FBizBillNo = "FBizBillNo";

		public const string FBizFormId = "FBizFormId";

		public const string FMaterialDesc = "FMaterialDesc";

		public const string FALLOCATESTATUS = "FALLOCATESTATUS";

		public const string FHOOKSTATUS = "FHOOKSTATUS";

		public const string FCOSTID = "FCOSTID";

		public const string FCostName = "FCostName";

		public const string FINCLUDECOST = "FINCLUDECOST";

		public const string FINSTOCKID = "FINSTOCKID";

		public const string FOUTSTOCKID = "FOUTSTOCKID";

		public const string FISOUTSTOCK = "FISOUTSTOCK";

		public const string FCOSTDEPARTMENTID = "FCOSTDEPARTMENTID";

		public const string FAUXPROPID = "FAUXPROPID";

		public const string FLot = "FLot";

		public const string FASSETID = "FASSETID";

		public const string FASSETNAME = "FASSETNAME";

		public const string FMONUMBER = "FMONUMBER";

		public const string FMOENTRYSEQ = "FMOENTRYSEQ";

		public const string FOPNO = "FOPNO";

		public const string FSEQNUMBER = "FSEQNUMBER";

		public const string FOPERNUMBER = "FOPERNUMBER";

		public const string FPROCESSID = "FPROCESSID";

		public const string FBizID = "FBizID";

		public const string FBizEntryId = "FBizEntryId";

		public const string FSpecialAmountFor = "FSpecialAmountFor";

		public const string FSpecialQTY = "FSpecialQTY";

		public const string FComment = "FComment";

		public const string FIVALLAMOUNTFOR = "FIVALLAMOUNTFOR";

		public const string FDISCOUNTAMOUNT = "FDISCOUNTAMOUNT";

		/// <summary>
		/// The _D keys from here on include FTAXAMOUNT_D, FALLAMOUNT_D, FOPENSTATUS_D, FOPENQTY_D,
		/// FALLAMOUNTFOR_D and FTAXAMOUNTFOR_D. Several of them have an unsuffixed counterpart
		/// elsewhere: FALLAMOUNT_D pairs with FALLAMOUNT, and FOPENSTATUS_D pairs with FOPENSTATUS.
		/// Each pair is two separate keys.
		/// </summary>
		public const string FTAXAMOUNT_D = "FTAXAMOUNT_D";

		public const string FALLAMOUNT_D = "FALLAMOUNT_D";

		public const string FNOTAXAMOUNT_D = "FNOTAXAMOUNT_D";

		public const string FOPENSTATUS_D = "FOPENSTATUS_D";

		public const string FOPENAMOUNTFOR_D = "FOPENAMOUNTFOR_D";

		public const string FORDERNUMBER = "FORDERNUMBER";

		/// <summary>
		/// FPRICEUNITID, FPRICEUNITID_Id, FPRICEUNITID_P and FPRICEUNITID_P_Id are four distinct
		/// keys. FMATERIALID has the same four-way split, with FMATERIALID_Id, FMATERIALID_P and
		/// FMATERIALID_P_Id.
		/// </summary>
		public const string FPRICEUNITID = "FPRICEUNITID";

		public const string FBASICUNITID = "FBASICUNITID";

		public const string FFPRODEPARTMENTID = "FFPRODEPARTMENTID";

		public const string FBASICUNITQTY = "FBASICUNITQTY";

		public const string FBaseJoinQty = "FBaseJoinQty";

		public const string FSOURCETYPE = "FSOURCETYPE";

		public const string FSourceBillNo = "FSourceBillNo";

		public const string FTaxCombination = "FTaxCombination";

		public const string FBUYIVBASICQTY = "FBUYIVBASICQTY";

		public const string FBUYIVQTY = "FBUYIVQTY";

		public const string FOPENQTY_D = "FOPENQTY_D";

		public const string FTEMPTAXRATE = "FTEMPTAXRATE";

		public const string FMatchNotTaxAmtFor = "FMatchNotTaxAmtFor";

		public const string FHadMatchAmountFor = "FHadMatchAmountFor";

		public const string FSettleTran = "FSettleTran";

		public const string FPriceWithTax = "FPriceWithTax";

		public const string FALLAMOUNTFOR_D = "FALLAMOUNTFOR_D";

		public const string FWWINTYPE = "FWWINTYPE";

		public const string FStockUnitId = "FStockUnitId";

		public const string FStockBaseQty = "FStockBaseQty";

		public const string FStockQty = "FStockQty";

		public const string FPriceBaseDen = "FPriceBaseDen";

		public const string FStockBaseNum = "FStockBaseNum";

		public const string FOrderEntryID = "FOrderEntryID";

		public const string FORDERENTRYSEQ = "FORDERENTRYSEQ";

		public const string FPAYMENTAMOUNT = "FPAYMENTAMOUNT";

		public const string FBUYIVINIQTY = "FBUYIVINIQTY";

		public const string FBUYIVINIBASICQTY = "FBUYIVINIBASICQTY";

		public const string FIVINIALLAMOUNTFOR = "FIVINIALLAMOUNTFOR";

		public const string FPushRedQty = "FPushRedQty";

		public const string FIsFree = "FIsFree";

		/// <summary>
		/// FTAXAMOUNTFOR_D is upper case, while FTaxAmountFor below is mixed case and has no
		/// suffix. Likewise FNoTaxAmountFor_D differs from FNOTAXAMOUNT_D by case and by the For in
		/// the middle. The values keep this casing, so a case-sensitive match needs the exact
		/// constant.
		/// </summary>
		public const string FTAXAMOUNTFOR_D = "FTAXAMOUNTFOR_D";

		public const string FEntryTaxRate = "FEntryTaxRate";

		public const string FNoTaxAmountFor_D = "FNoTaxAmountFor_D";

		public const string FMATERIALID = "FMATERIALID";

		public const string FMaterialName = "FMaterialName";

		public const string FModel = "FModel";

		public const string FMaterialType = "FMaterialType";

		public const string FPrice = "FPrice";

		public const string FTaxPrice = "FTaxPrice";

		public const string FPriceCoefficient = "FPriceCoefficient";

		public const string FPriceQty = "FPriceQty";

		public const string FDISCOUNTAMOUNTFOR = "FDISCOUNTAMOUNTFOR";

		public const string FEntryDiscountRate = "FEntryDiscountRate";

		public const string FTRANSFERID = "FTRANSFERID";

		public const string FORDERID = "FORDERID";

		public const string FChargeId = "FChargeId";

		public const string FSettleTypeID = "FSettleTypeID";

		public const string FMAINBOOKSTDCURRID = "FMAINBOOKSTDCURRID";

		public const string FTaxAmountFor = "FTaxAmountFor";

		public const string FNoTaxAmountFor = "FNoTaxAmountFor";

		/// <summary>
		/// FTaxAmount, FTaxAmountFor, FTAXAMOUNT_D, FTAXAMOUNTFOR_D and FTaxAmount_T further down
		/// are five separate keys built on one stem. Only the suffix and the For part tell them
		/// apart.
		/// </summary>
		public const string FTaxAmount = "FTaxAmount";

		public const string FNoTaxAmount = "FNoTaxAmount";

		public const string FALLAMOUNT = "FALLAMOUNT";

		public const string FEXCHANGETYPE = "FEXCHANGETYPE";

		public const string FExchangeRate = "FExchangeRate";

		public const string FACCNTTIMEJUDGETIME = "FACCNTTIMEJUDGETIME";

		public const string FNOTWRITTENOFFAMOUNTFOR_P = "FNOTWRITTENOFFAMOUNTFOR_P";

		public const string FRELATEHADPAYAMOUNT_P = "FRELATEHADPAYAMOUNT_P";

		/// <summary>
		/// The F is dropped here but the _P suffix stays, so the value is RELATEHADPAYAMOUNT_P
		/// rather than RELATEHADPAYAMOUNT.
		/// </summary>
		public const string FRELATEHADPAYAMOUNT_P_Orm = "RELATEHADPAYAMOUNT_P";

		public const string FPAYRATE = "FPAYRATE";

		public const string FWRITTENOFFAMOUNTFOR_P = "FWRITTENOFFAMOUNTFOR_P";

		public const string FAPPLYAMOUNT = "FAPPLYAMOUNT";

		public const string FPAYREAPPLYAMT = "FPAYREAPPLYAMT";

		public const string FPURCHASEORDERNO = "FPURCHASEORDERNO";

		public const string FPURCHASEORDERID = "FPURCHASEORDERID";

		public const string FPAYABLEENTRYID = "FPAYABLEENTRYID";

		public const string FMATERIALID_P = "FMATERIALID_P";

		public const string FMATERIALSEQ = "FMATERIALSEQ";

		public const string FMaterialName_P = "FMaterialName_P";

		public const string FPRICE_P = "FPRICE_P";

		public const string FQTY_P = "FQTY_P";

		public const string FPRICEUNITID_P = "FPRICEUNITID_P";

		public const string FAPPLYQTY = "FAPPLYQTY";

		public const string FRELATEHADPAYQTY = "FRELATEHADPAYQTY";

		public const string FWRITTENOFFSTATUS_P = "FWRITTENOFFSTATUS_P";

		public const string FPAYAMOUNT = "FPAYAMOUNT";

		public const string FPAYAMOUNTFOR = "FPAYAMOUNTFOR";

		/// <summary>
		/// FPAYAMOUNTFOR_Orm is "PAYAMOUNTFOR", taken from FPAYAMOUNTFOR. FPAYAMOUNT just above is
		/// a separate key and has no _Orm counterpart.
		/// </summary>
		public const string FPAYAMOUNTFOR_Orm = "PAYAMOUNTFOR";

		public const string FENDDATE = "FENDDATE";

		/// <summary>
		/// ENDDATE is derived from FENDDATE. FENDDATE_H in the header block has no _Orm
		/// counterpart.
		/// </summary>
		public const string FENDDATE_Orm = "ENDDATE";

		public const string FTaxRateId = "FTaxRateId";

		public const string FTaxRate = "FTaxRate";

		public const string FTaxAmount_T = "FTaxAmount_T";

		public const string FCostPercent = "FCostPercent";

		public const string FCostAmount = "FCostAmount";

		public const string FVAT = "FVAT";

		public const string FSellerWithholding = "FSellerWithholding";

		public const string FBuyerWithholding = "FBuyerWithholding";

		/// <summary>
		/// From FPrENTRYTAXRATE onward, most keys start with FPr; FProxFALLAMOUNTFOR and the FPP
		/// constants are the exceptions. Several FPr keys repeat one stem bare, with _FY and with
		/// _ZC, for example FPrPRICE, FPrPRICE_FY and FPrPRICE_ZC. Each of these is its own key.
		/// </summary>
		public const string FPrENTRYTAXRATE = "FPrENTRYTAXRATE";

		public const string FProxFALLAMOUNTFOR = "FProxFALLAMOUNTFOR";

		/// <summary>
		/// FPPriceCoefficient differs from FPriceCoefficient only by the doubled P.
		/// FPPriceCoefficient_ZC further down is its _ZC partner.
		/// </summary>
		public const string FPPriceCoefficient = "FPPriceCoefficient";

		public const string FPrCostID = "FPrCostID";

		public const string FPrCostName = "FPrCostName";

		public const string FPrPRICE_FY = "FPrPRICE_FY";

		public const string FPrTAXPRICE_FY = "FPrTAXPRICE_FY";

		public const string FPrPRICEQTY_FY = "FPrPRICEQTY_FY";

		public const string FPrNOTAXAMOUNT = "FPrNOTAXAMOUNT";

		public const string FPrALLAMOUNT = "FPrALLAMOUNT";

		public const string FPrTAXAMOUNT = "FPrTAXAMOUNT";

		public const string FPrFNOTTAXAMOUNT_FY = "FPrFNOTTAXAMOUNT_FY";

		public const string FPrFMATERIALIDP = "FPrFMATERIALIDP";

		public const string FPrFMATERIALNameP = "FPrFMATERIALNameP";

		public const string FPrENTRYDISCOUNTRATE = "FPrENTRYDISCOUNTRATE";

		public const string FPrFENTRYDISCOUNT = "FPrFENTRYDISCOUNT";

		public const string FPrPRICE = "FPrPRICE";

		public const string FPrPRICEQTY = "FPrPRICEQTY";

		public const string FPrFNOTTAXAMOUNT = "FPrFNOTTAXAMOUNT";

		public const string FPrFENTRYTAXAMOUNT = "FPrFENTRYTAXAMOUNT";

		public const string FPrTAXPRICE = "FPrTAXPRICE";

		public const string FPrFENTRYTOTALTAX = "FPrFENTRYTOTALTAX";

		public const string FPrDISCOUNTAMOUNT = "FPrDISCOUNTAMOUNT";

		public const string FPrFENTRYTOTALTAX_FY = "FPrFENTRYTOTALTAX_FY";

		public const string FPrFENTRYTAXAMOUNT_FY = "FPrFENTRYTAXAMOUNT_FY";

		public const string FPrENTRYTAXRATE_FY = "FPrENTRYTAXRATE_FY";

		/// <summary>
		/// FLJPH1, FLJFZSX2, FLJPH2 and FLJFZSX1 are declared out of numeric order. The order of
		/// const declarations has no effect, because each one is read by name. The digit is part of
		/// each value, so the 1 and 2 keys are distinct.
		/// </summary>
		public const string FLJPH1 = "FLJPH1";

		public const string FLJFZSX2 = "FLJFZSX2";

		public const string FLJPH2 = "FLJPH2";

		public const string FLJFZSX1 = "FLJFZSX1";

		public const string FPrTAXAMOUNT_FY = "FPrTAXAMOUNT_FY";

		public const string FPrALLAMOUNT_FY = "FPrALLAMOUNT_FY";

		public const string FPrNOTAXAMOUNT_FY = "FPrNOTAXAMOUNT_FY";

		public const string FPrFNOTTAXAMOUNT_ZC = "FPrFNOTTAXAMOUNT_ZC";

		public const string FPrENTRYDISCOUNTRATE_ZC = "FPrENTRYDISCOUNTRATE_ZC";

		public const string FPrFENTRYTAXAMOUNT_ZC = "FPrFENTRYTAXAMOUNT_ZC";

		public const string FPrFENTRYTOTALTAX_ZC = "FPrFENTRYTOTALTAX_ZC";

		public const string FPrFENTRYDISCOUNT_ZC = "FPrFENTRYDISCOUNT_ZC";

		/// <summary>
		/// FPrFMATERIALID_UseTax and FPrFMATERIALName_UseTax share stems with FPrFMATERIALIDP and
		/// FPrFMATERIALNameP above. The _UseTax ending makes them separate keys from those.
		/// </summary>
		public const string FPrFMATERIALID_UseTax = "FPrFMATERIALID_UseTax";

		public const string FPrFMATERIALName_UseTax = "FPrFMATERIALName_UseTax";

		public const string FPrPRICEQTY_ZC = "FPrPRICEQTY_ZC";

		public const string FPPriceCoefficient_ZC = "FPPriceCoefficient_ZC";

		public const string FPrNOTAXAMOUNT_ZC = "FPrNOTAXAMOUNT_ZC";

		public const string FPrTAXAMOUNT_ZC = "FPrTAXAMOUNT_ZC";

		public const string FPrDISCOUNTAMOUNT_ZC = "FPrDISCOUNTAMOUNT_ZC";

		public const string FPrALLAMOUNT_ZC = "FPrALLAMOUNT_ZC";

		/// <summary>
		/// FPrFPURCHASEDEPTID is a third key next to FPURCHASEDEPTID and FPURCHASEDEPTID_Id.
		/// FPrFPURCHASERID below stands the same way next to FPURCHASERID and FPURCHASERID_Id.
		/// </summary>
		public const string FPrFPURCHASEDEPTID = "FPrFPURCHASEDEPTID";

		public const string FPrFPURCHASERID = "FPrFPURCHASERID";

		/// <summary>
		/// FPrPRICE_ZC ends the class. Like every constant in this block that is not an _Orm
		/// variant, its value is exactly its name.
		/// </summary>
		public const string FPrPRICE_ZC = "FPrPRICE_ZC";
	}
}
