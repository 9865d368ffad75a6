/*
 * Gathers the string keys of a refund bill's header, entry collections and fields as public
 * constants, so other code can name them through this class instead of typing literals. Every
 * value equals its constant's own name, except the two ending in _Orm. Those two drop the leading
 * F, and one of them also drops a _D suffix. The class holds no state and no methods. Every member
 * is a compile-time const, so callers in other assemblies copy the value into their own build and
 * see a changed value only after they are rebuilt.
 */
using Kingdee.BOS.Core.Metadata;


namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// AP_付款退款单
    /// </summary>
    public class AP_RefundBill:CommonFiledBase
    {
        /// <summary>
        /// Same value as the FBillHead constant in the receive-bill class, so either class yields
        /// the identical header key.
        /// </summary>
        public const string FBillHead = "FBillHead";
        public const string FREFUNDBILLENTRY = "FREFUNDBILLENTRY";
        /// <summary>
        /// Same key as FREFUNDBILLENTRY but without the F, giving the value REFUNDBILLENTRY. The
        /// two strings never compare equal, so use the form that the receiving code expects.
        /// </summary>
        public const string FREFUNDBILLENTRY_Orm = "REFUNDBILLENTRY";
        public const string FRefundBillSrcEntity = "FRefundBillSrcEntity";
        public const string FRefundBillRecEntry = "FRefundBillRecEntry";
        public const string FBILLREFUNDRECENTRY = "FBILLREFUNDRECENTRY";
        public const string FREFUNDBILLPAYABLEENTRY = "FREFUNDBILLPAYABLEENTRY";
        /// <summary>
        /// The _Link suffix is part of the string, so this key differs from FRefundBillSrcEntity
        /// and the two cannot be swapped.
        /// </summary>
        public const string FRefundBillSrcEntity_Link = "FRefundBillSrcEntity_Link";
        /// <summary>
        /// From here through FINNERACCOUNTID_T_Id each value is a field key with _Id appended.
        /// Every one has a plain partner further down, for example FSRCSETTLETYPEID_Id here and
        /// FSRCSETTLETYPEID below. The two are distinct strings, so choose the one that matches the
        /// key the caller needs.
        /// </summary>
        public const string FSRCSETTLETYPEID_Id = "FSRCSETTLETYPEID_Id";
        public const string FPRICEUNITID_Id = "FPRICEUNITID_Id";
        public const string FSRCCURRENCYID_Id = "FSRCCURRENCYID_Id";
        public const string FPAYPURPOSEID_Id = "FPAYPURPOSEID_Id";
        public const string FSRCMATERIALID_Id = "FSRCMATERIALID_Id";
        public const string FPURPOSEID_Id = "FPURPOSEID_Id";
        public const string FINNERACCOUNTID_Id = "FINNERACCOUNTID_Id";
        public const string FCOSTID_Id = "FCOSTID_Id";
        /// <summary>
        /// Casing is kept exactly as written, mixed here and upper case in neighbours such as
        /// FCOSTID_Id. This matters wherever keys are compared ordinally.
        /// </summary>
        public const string FCashAccount_Id = "FCashAccount_Id";
        public const string FMATERIALID_Id = "FMATERIALID_Id";
        public const string FSRCPRICEUNITID_Id = "FSRCPRICEUNITID_Id";
        public const string FTempOrgId_Id = "FTempOrgId_Id";
        public const string FPAYBILLID_Id = "FPAYBILLID_Id";
        public const string FPAYPURSEPAYID_Id = "FPAYPURSEPAYID_Id";
        public const string FBillRecId_Id = "FBillRecId_Id";
        public const string FPayPurseId_Id = "FPayPurseId_Id";
        public const string FInnerActId_Id = "FInnerActId_Id";
        public const string FInnerAccountID_B_Id = "FInnerAccountID_B_Id";
        public const string FBILLID_Id = "FBILLID_Id";
        public const string FPurchaserId_Id = "FPurchaserId_Id";
        public const string FPurchaserGroupId_Id = "FPurchaserGroupId_Id";
        public const string FPurchaseDeptId_Id = "FPurchaseDeptId_Id";
        public const string FAPPROVERID_Id = "FAPPROVERID_Id";
        /// <summary>
        /// Spelled Creater here, while the receive-bill class uses FCreatorId_Id, so code shared
        /// between the two bills cannot use one literal for both.
        /// </summary>
        public const string FCreaterId_Id = "FCreaterId_Id";
        public const string FSETTLEORGID_Id = "FSETTLEORGID_Id";
        public const string FPURCHASEORGID_Id = "FPURCHASEORGID_Id";
        public const string FEXCHANGETYPE_Id = "FEXCHANGETYPE_Id";
        /// <summary>
        /// Spelled with two R's, unlike FMAINBOOKCURID_Id in the receive-bill class.
        /// </summary>
        public const string FMAINBOOKCURRID_Id = "FMAINBOOKCURRID_Id";
        public const string FCURRENCYID_Id = "FCURRENCYID_Id";
        public const string FModifierId_Id = "FModifierId_Id";
        public const string FACCOUNTID_Id = "FACCOUNTID_Id";
        public const string FCancellerId_Id = "FCancellerId_Id";
        public const string FScanPoint_Id = "FScanPoint_Id";
        public const string FSETTLETYPEID_Id = "FSETTLETYPEID_Id";
        public const string FACCOUNTSYSTEM_Id = "FACCOUNTSYSTEM_Id";
        public const string FDepartment_Id = "FDepartment_Id";
        public const string FPAYORGID_Id = "FPAYORGID_Id";
        public const string FSETTLECUR_Id = "FSETTLECUR_Id";
        /// <summary>
        /// Last of the _Id keys. Its plain partner FINNERACCOUNTID_T sits near the end of the
        /// class, apart from FINNERACCOUNTID.
        /// </summary>
        public const string FINNERACCOUNTID_T_Id = "FINNERACCOUNTID_T_Id";


        /// <summary>
        /// Plain keys start here, and each value is identical to the constant's name. Renaming a
        /// constant without changing its value leaves the two out of step.
        /// </summary>
        public const string FBillNo = "FBillNo";
        /// <summary>
        /// FREFUNDTOTALAMOUNTFOR and FREFUNDTOTALAMOUNT below differ only by the FOR ending, yet
        /// they are separate strings.
        /// </summary>
        public const string FREFUNDTOTALAMOUNTFOR = "FREFUNDTOTALAMOUNTFOR";
        public const string FPurchaserId = "FPurchaserId";
        public const string FPurchaserGroupId = "FPurchaserGroupId";
        public const string FPurchaseDeptId = "FPurchaseDeptId";
        public const string FAPPROVERID = "FAPPROVERID";
        public const string FREALREFUNDAMOUNTFOR = "FREALREFUNDAMOUNTFOR";
        public const string FDOCUMENTSTATUS = "FDOCUMENTSTATUS";
        public const string FCreaterId = "FCreaterId";
        public const string FCreateDate = "FCreateDate";
        public const string FSETTLEORGID = "FSETTLEORGID";
        public const string FApproveDate = "FApproveDate";
        public const string FPURCHASEORGID = "FPURCHASEORGID";
        public const string FEXCHANGETYPE = "FEXCHANGETYPE";
        public const string FMAINBOOKCURRID = "FMAINBOOKCURRID";
        public const string FDATE = "FDATE";
        public const string FCURRENCYID = "FCURRENCYID";
        public const string FModifyDate = "FModifyDate";
        public const string FModifierId = "FModifierId";
        public const string FEXCHANGERATE = "FEXCHANGERATE";
        public const string FWRITTENOFFSTATUS = "FWRITTENOFFSTATUS";
        public const string FBillTypeID = "FBillTypeID";
        public const string FREFUNDTOTALAMOUNT = "FREFUNDTOTALAMOUNT";
        public const string FREALREFUNDAMOUNT = "FREALREFUNDAMOUNT";
        public const string FCancellerId = "FCancellerId";
        public const string FIsWriteOff = "FIsWriteOff";
        public const string FMatchMethodID = "FMatchMethodID";
        public const string FScanPoint = "FScanPoint";
        public const string FISFROMALLREFUND = "FISFROMALLREFUND";
        public const string FREMARK = "FREMARK";
        public const string FACCOUNTSYSTEM = "FACCOUNTSYSTEM";
        /// <summary>
        /// The _H, _E and _D endings belong to the value, so FREFUNDAMOUNT, FREFUNDAMOUNT_H and
        /// FREFUNDAMOUNT_E are three distinct keys. The same holds for the FOR forms such as
        /// FREFUNDAMOUNTFOR_H and FREFUNDAMOUNTFOR_E.
        /// </summary>
        public const string FREFUNDAMOUNTFOR_H = "FREFUNDAMOUNTFOR_H";
        public const string FCancelStatus = "FCancelStatus";
        public const string FCancelDate = "FCancelDate";
        public const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";
        public const string FCONTACTUNIT = "FCONTACTUNIT";
        public const string FPAYUNITTYPE = "FPAYUNITTYPE";
        public const string FPAYUNIT = "FPAYUNIT";
        public const string FSOURCESYSTEM = "FSOURCESYSTEM";
        public const string FREFUNDAMOUNT_H = "FREFUNDAMOUNT_H";
        public const string FBUSINESSTYPE = "FBUSINESSTYPE";
        public const string FDepartment = "FDepartment";
        public const string FPAYORGID = "FPAYORGID";
        public const string FISSAMEORG = "FISSAMEORG";
        public const string FSETTLECUR = "FSETTLECUR";
        public const string FSETTLERATE = "FSETTLERATE";
        public const string FISINIT = "FISINIT";
        /// <summary>
        /// FPRICE, FQTY and FPRICEUNITID each have a source counterpart later on (FSRCPRICE,
        /// FSRCQTY, FSRCPRICEUNITID), each with its own distinct value.
        /// </summary>
        public const string FPRICE = "FPRICE";
        public const string FQTY = "FQTY";
        public const string FPRICEUNITID = "FPRICEUNITID";
        public const string FPURCHASEORDERNUMBER = "FPURCHASEORDERNUMBER";
        public const string FMATERIALSEQ = "FMATERIALSEQ";
        public const string FSETTLENO = "FSETTLENO";
        public const string FBLEND = "FBLEND";
        public const string FOPPOSITEBANKNAME = "FOPPOSITEBANKNAME";
        public const string FPURPOSEID = "FPURPOSEID";
        public const string FINNERACCOUNTID = "FINNERACCOUNTID";
        public const string FINNERACCOUNTNAME = "FINNERACCOUNTNAME";
        public const string FCOSTID = "FCOSTID";
        public const string FORDERENTRYID = "FORDERENTRYID";
        public const string FCashAccount = "FCashAccount";
        public const string FREFUNDAMOUNT_E = "FREFUNDAMOUNT_E";
        public const string FPOSTDATE = "FPOSTDATE";
        public const string FISPOST = "FISPOST";
        public const string FPURCHASEORDERNO = "FPURCHASEORDERNO";
        public const string FPURCHASEORDERID = "FPURCHASEORDERID";
        public const string FMATERIALID = "FMATERIALID";
        public const string FMATERIALNAME = "FMATERIALNAME";
        public const string FREFUNDAMOUNTFOR_E = "FREFUNDAMOUNTFOR_E";
        public const string FBankID = "FBankID";
        public const string FACCOUNTNAME = "FACCOUNTNAME";
        public const string FREALREFUNDAMOUNT_D = "FREALREFUNDAMOUNT_D";
        public const string FACCOUNTID = "FACCOUNTID";
        public const string FSETTLETYPEID = "FSETTLETYPEID";
        public const string FREFUNDAMOUNTFOR = "FREFUNDAMOUNTFOR";
        public const string FNOTE = "FNOTE";
        public const string FWRITTENOFFAMOUNTFOR_D = "FWRITTENOFFAMOUNTFOR_D";
        public const string FOPPOSITECCOUNTNAME = "FOPPOSITECCOUNTNAME";
        public const string FOPPOSITEBANKACCOUNT = "FOPPOSITEBANKACCOUNT";
        public const string FREFUNDAMOUNT = "FREFUNDAMOUNT";
        public const string FHANDLINGCHARGEFOR = "FHANDLINGCHARGEFOR";
        public const string FREALREFUNDAMOUNTFOR_D = "FREALREFUNDAMOUNTFOR_D";
        /// <summary>
        /// Value REALREFUNDAMOUNTFOR drops both the leading F and the _D suffix, so it matches
        /// neither FREALREFUNDAMOUNTFOR_D nor FREALREFUNDAMOUNTFOR. It is the only constant here
        /// whose value loses more than the F.
        /// </summary>
        public const string FREALREFUNDAMOUNTFOR_D_Orm = "REALREFUNDAMOUNTFOR";
        public const string FHANDLINGCHARGE = "FHANDLINGCHARGE";
        public const string FWRITTENOFFSTATUS_D = "FWRITTENOFFSTATUS_D";
        public const string FAFTTAXTOTALAMOUNT = "FAFTTAXTOTALAMOUNT";
        public const string FSRCSETTLETYPEID = "FSRCSETTLETYPEID";
        /// <summary>
        /// _S is yet another suffix, so FREALREFUNDAMOUNT_S, FREALREFUNDAMOUNT_D and
        /// FREALREFUNDAMOUNT are three separate keys.
        /// </summary>
        public const string FREALREFUNDAMOUNT_S = "FREALREFUNDAMOUNT_S";
        public const string FSRCBILLID = "FSRCBILLID";
        public const string FSRCROWID = "FSRCROWID";
        public const string FSRCSEQ = "FSRCSEQ";
        public const string FSRCCURRENCYID = "FSRCCURRENCYID";
        public const string FSOURCETYPE = "FSOURCETYPE";
        public const string FSRCBILLNO = "FSRCBILLNO";
        public const string FEXPIRY = "FEXPIRY";
        public const string FPAYPURPOSEID = "FPAYPURPOSEID";
        public const string FSRCMATERIALID = "FSRCMATERIALID";
        public const string FSRCMATERIALNAME = "FSRCMATERIALNAME";
        public const string FPLANREFUNDAMOUNT = "FPLANREFUNDAMOUNT";
        public const string FSRCPURCHASEORDERNO = "FSRCPURCHASEORDERNO";
        public const string FSRCMATERIALSEQ = "FSRCMATERIALSEQ";
        public const string FSRCPRICEUNITID = "FSRCPRICEUNITID";
        public const string FSRCORDERENTRYID = "FSRCORDERENTRYID";
        public const string FSRCPRICE = "FSRCPRICE";
        public const string FSRCQTY = "FSRCQTY";
        /// <summary>
        /// FBillRecId, FPayPurseId and FInnerActId each have an _Id twin in the block near the top
        /// of the class.
        /// </summary>
        public const string FBillRecId = "FBillRecId";
        public const string FKDBPBILLTYPE = "FKDBPBILLTYPE";
        public const string FKDBPARCUSTOMER = "FKDBPARCUSTOMER";
        public const string FPayPurseId = "FPayPurseId";
        /// <summary>
        /// Written with a capital T in ReTurn. The receive-bill class uses FReturnAmount, and under
        /// ordinal comparison the two strings differ.
        /// </summary>
        public const string FReTurnAmount = "FReTurnAmount";
        public const string FInnerActId = "FInnerActId";
        public const string FBCONTACTUNITTYPE = "FBCONTACTUNITTYPE";
        public const string FBCONTACTUNIT = "FBCONTACTUNIT";
        public const string FKDBPARBILLNO = "FKDBPARBILLNO";
        /// <summary>
        /// Ends in STD in upper case, while the receive-bill class writes FReturnAmountStd.
        /// </summary>
        public const string FReTurnAmountSTD = "FReTurnAmountSTD";
        public const string FPARAMOUNTSTD = "FPARAMOUNTSTD";
        public const string FParAmount = "FParAmount";
        public const string FBPSETTLESTATUS = "FBPSETTLESTATUS";
        public const string FTempOrgId = "FTempOrgId";
        public const string FBPBILLPARAMOUNT = "FBPBILLPARAMOUNT";
        public const string FBILLPARAMOUNTSTD = "FBILLPARAMOUNTSTD";
        public const string FPARLEFTAMOUNTSTD = "FPARLEFTAMOUNTSTD";
        public const string FUSEDAMOUNTSTD = "FUSEDAMOUNTSTD";
        public const string FBPBILLNUMBER = "FBPBILLNUMBER";
        public const string FBPBILLDUEDATE = "FBPBILLDUEDATE";
        public const string FUSEDAMOUNTFOR = "FUSEDAMOUNTFOR";
        public const string FBPBILLTYPE = "FBPBILLTYPE";
        public const string FPARLEFTAMOUNTFOR = "FPARLEFTAMOUNTFOR";
        /// <summary>
        /// FInnerAccountID_B is a different key from FINNERACCOUNTID in spelling as well as case.
        /// </summary>
        public const string FInnerAccountID_B = "FInnerAccountID_B";
        public const string FBILLID = "FBILLID";
        public const string FPAYBILLID = "FPAYBILLID";
        public const string FPCONTACTUNITTYPE = "FPCONTACTUNITTYPE";
        public const string FPAYCONTACTUNIT = "FPAYCONTACTUNIT";
        /// <summary>
        /// The _T suffix keeps this key apart from FBPBILLPARAMOUNT above.
        /// </summary>
        public const string FBPBILLPARAMOUNT_T = "FBPBILLPARAMOUNT_T";
        public const string FRETURNBILLAMOUNT = "FRETURNBILLAMOUNT";
        public const string FKDBPBILLNO = "FKDBPBILLNO";
        public const string FPAYPURSEPAYID = "FPAYPURSEPAYID";
        public const string FKDBPPARAMOUNTFOR = "FKDBPPARAMOUNTFOR";
        public const string FPAYBILLTYPE = "FPAYBILLTYPE";
        public const string FBILLPARAMOUNTFOR = "FBILLPARAMOUNTFOR";
        public const string FINNERACCOUNTID_T = "FINNERACCOUNTID_T";
        /// <summary>
        /// From here to the end every key starts with FPD. Several mirror an earlier key with PD
        /// inserted, such as FPDREFUNDAMOUNTFOR beside FREFUNDAMOUNTFOR, but each is its own
        /// string.
        /// </summary>
        public const string FPDOPPOSITECCOUNTNAME = "FPDOPPOSITECCOUNTNAME";
        public const string FPDOPPOSITEBANKID = "FPDOPPOSITEBANKID";
        public const string FPDREFUNDAMOUNTFOR = "FPDREFUNDAMOUNTFOR";
        public const string FPDREFUNDAMOUNT = "FPDREFUNDAMOUNT";
        public const string FPDOPPOSITEBANKACCOUNT = "FPDOPPOSITEBANKACCOUNT";
        public const string FPDREFUNDTOTALAMOUNTFOR = "FPDREFUNDTOTALAMOUNTFOR";
        public const string FPDREALREFUNDAMOUNTFOR = "FPDREALREFUNDAMOUNTFOR";
        public const string FPDHANDLINGCHARGEFOR = "FPDHANDLINGCHARGEFOR";
        /// <summary>
        /// FPDREALREFUNDAMOUNTFOR_D and FPDREALREFUNDAMOUNTFOR both exist here, repeating the _D
        /// split of the non-FPD keys.
        /// </summary>
        public const string FPDREALREFUNDAMOUNTFOR_D = "FPDREALREFUNDAMOUNTFOR_D";
        public const string FPDHANDLINGCHARGE = "FPDHANDLINGCHARGE";
        public const string FPDCURRENCYID = "FPDCURRENCYID";
        public const string FPDREALREFUNDAMOUNT = "FPDREALREFUNDAMOUNT";
        public const string FPDBANKID = "FPDBANKID";
        public const string FPDBANKACCOUNT = "FPDBANKACCOUNT";
        public const string FPDACCOUNTNAME = "FPDACCOUNTNAME";
        public const string FPDREFUNDAMOUNT_E = "FPDREFUNDAMOUNT_E";
        public const string FPDREFUNDAMOUNTFOR_E = "FPDREFUNDAMOUNTFOR_E";
        public const string FPDINNERACCOUNT = "FPDINNERACCOUNT";
        /// <summary>
        /// Final key of the class. A new field follows the same pattern as the rest: a const whose
        /// value matches its name exactly, including case.
        /// </summary>
        public const string FPDINNERACNTNAME = "FPDINNERACNTNAME";
    }
}
