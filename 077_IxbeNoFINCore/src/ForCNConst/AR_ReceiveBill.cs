/*
 * Gathers the string keys of a receive bill's header, entry collections and fields as public
 * constants, for other code to name instead of typing literals. Every value equals its constant's
 * name, except the four ending in _Orm. Those four drop the leading F, and one of them also drops
 * a trailing _D. The class has no state or methods. Its members are compile-time consts, so
 * assemblies that use them hold copies of the values and pick up a change only when rebuilt.
 */
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// AR_收款单
    /// </summary>
    public class AR_ReceiveBill:CommonFiledBase
    {       
        //单据标识

        public const string FBillHead= "FBillHead";
        /// <summary>
        /// FRECEIVEBILLENTRY keeps the F prefix, while its twin on the next line lacks it, and the
        /// two strings never compare equal.
        /// </summary>
        public const string FRECEIVEBILLENTRY = "FRECEIVEBILLENTRY";
        /// <summary>
        /// Value RECEIVEBILLENTRY; use it only where the F-less form of the entry key is expected.
        /// </summary>
        public const string FRECEIVEBILLENTRY_Orm = "RECEIVEBILLENTRY";
        public const string FRECEIVEBILLSRCENTRY = "FRECEIVEBILLSRCENTRY";
        public const string FASSSALESORDER = "FASSSALESORDER";
        public const string FBILLRECEIVABLEENTRY = "FBILLRECEIVABLEENTRY";
        public const string FBILLSKDRECENTRY = "FBILLSKDRECENTRY";
        /// <summary>
        /// _Link is part of the value, so this key differs from FRECEIVEBILLSRCENTRY.
        /// </summary>
        public const string FRECEIVEBILLSRCENTRY_Link = "FRECEIVEBILLSRCENTRY_Link";
        /// <summary>
        /// Start of the _Id keys, running to FPAYORGID_Id. Each one's plain partner appears further
        /// down, for example FSALEORGID_Id and FSALEORGID, and the two are different strings.
        /// </summary>
        public const string FINNERACCOUNTID_Id = "FINNERACCOUNTID_Id";    
        public const string FCashAccount_Id = "FCashAccount_Id";
        public const string FMATERIALID_Id = "FMATERIALID_Id";
    	public const string FPURPOSEID_Id = "FPURPOSEID_Id";    
        public const string FACCOUNTID_Id = "FACCOUNTID_Id";
    	public const string FSRCSETTLETYPEID_Id = "FSRCSETTLETYPEID_Id";
    	public const string FSRCCURRENCYID_Id = "FSRCCURRENCYID_Id";
    	public const string FTempOrgId_Id = "FTempOrgId_Id";
    	public const string FInnerActId_Id = "FInnerActId_Id";
    	public const string FInnerAccountID_B_Id = "FInnerAccountID_B_Id";
    	/// <summary>
    	/// FReceivebleBillId_Id keeps this exact spelling and mixed case. Its plain partner
    	/// FReceivebleBillId is spelled the same way, and lookups must use it letter for letter.
    	/// </summary>
    	public const string FReceivebleBillId_Id = "FReceivebleBillId_Id";
    	public const string FPayPurse_Id = "FPayPurse_Id";
        public const string FSRCMATERIALID_Id = "FSRCMATERIALID_Id";
        public const string FBILLID_Id = "FBILLID_Id";
        public const string FModifierId_Id = "FModifierId_Id";    
        public const string FCURRENCYID_Id = "FCURRENCYID_Id";
    	public const string FSALEGROUPID_Id = "FSALEGROUPID_Id";
    	public const string FSALEDEPTID_Id = "FSALEDEPTID_Id";
    	public const string FSALEERID_Id = "FSALEERID_Id";
    	/// <summary>
    	/// Spelled with one R, while the refund-bill class has FMAINBOOKCURRID_Id, so code serving
    	/// both bills needs both constants.
    	/// </summary>
    	public const string FMAINBOOKCURID_Id = "FMAINBOOKCURID_Id";
    	/// <summary>
    	/// Creator here and Creater in the refund-bill class, so this key differs between the two
    	/// bills.
    	/// </summary>
    	public const string FCreatorId_Id = "FCreatorId_Id";
    	public const string FAPPROVERID_Id = "FAPPROVERID_Id";
    	public const string FSETTLEORGID_Id = "FSETTLEORGID_Id";
    	public const string FSALEORGID_Id = "FSALEORGID_Id";
    	public const string FEXCHANGETYPE_Id = "FEXCHANGETYPE_Id";
    	public const string FSETTLECUR_Id = "FSETTLECUR_Id";
    	public const string FScanPoint_Id = "FScanPoint_Id";
    	public const string FSETTLETYPEID_Id = "FSETTLETYPEID_Id";
    	public const string FACCOUNTSYSTEM_Id = "FACCOUNTSYSTEM_Id";
    	public const string FCancellerId_Id = "FCancellerId_Id";
    	public const string FDepartment_Id = "FDepartment_Id";
        public const string FPAYORGID_Id = "FPAYORGID_Id";
        
      

        
        /// <summary>
        /// Plain keys begin here, and each value is identical to its constant's name.
        /// </summary>
        public const string FBillNo = "FBillNo";
        public const string FDATE = "FDATE";
        public const string FModifyDate = "FModifyDate";
        public const string FModifierId = "FModifierId";
        public const string FEXCHANGERATE = "FEXCHANGERATE";
        public const string FCURRENCYID = "FCURRENCYID";
        public const string FWRITTENOFFSTATUS = "FWRITTENOFFSTATUS";
        public const string FSALEGROUPID = "FSALEGROUPID";
        public const string FSALEDEPTID = "FSALEDEPTID";
        public const string FBillTypeID = "FBillTypeID";
        public const string FREALRECAMOUNTFOR = "FREALRECAMOUNTFOR";
        public const string FSALEERID = "FSALEERID";
        /// <summary>
        /// _H is part of the value, so FRECEIVEAMOUNT_H and FRECEIVEAMOUNTFOR_H are separate keys.
        /// FREALRECAMOUNTFOR above and FREALRECAMOUNT_H below are likewise distinct.
        /// </summary>
        public const string FRECEIVEAMOUNT_H = "FRECEIVEAMOUNT_H";
        public const string FMAINBOOKCURID = "FMAINBOOKCURID";
        public const string FRECEIVEAMOUNTFOR_H = "FRECEIVEAMOUNTFOR_H";
        public const string FDOCUMENTSTATUS = "FDOCUMENTSTATUS";
        public const string FCreatorId = "FCreatorId";
        public const string FAPPROVERID = "FAPPROVERID";
        public const string FCreateDate = "FCreateDate";
        public const string FSETTLEORGID = "FSETTLEORGID";
        public const string FApproveDate = "FApproveDate";
        public const string FSALEORGID = "FSALEORGID";
        public const string FEXCHANGETYPE = "FEXCHANGETYPE";
        public const string FREALRECAMOUNT_H = "FREALRECAMOUNT_H";
        public const string FSETTLECUR = "FSETTLECUR";
        public const string FSETTLERATE = "FSETTLERATE";
        public const string FRECAMOUNTFOR = "FRECAMOUNTFOR";
        public const string FRECAMOUNT = "FRECAMOUNT";
        /// <summary>
        /// FISB2C, FWBSETTLENO, FKDPAYNO and FCASHSALE appear only in this class and not among the
        /// refund-bill constants.
        /// </summary>
        public const string FISB2C = "FISB2C";
        public const string FWBSETTLENO = "FWBSETTLENO";
        public const string FIsWriteOff = "FIsWriteOff";
        public const string FMatchMethodID = "FMatchMethodID";
        public const string FScanPoint = "FScanPoint";
        public const string FKDPAYNO = "FKDPAYNO";
        public const string FREMARK = "FREMARK";
        public const string FCASHSALE = "FCASHSALE";
        public const string FSOURCESYSTEM = "FSOURCESYSTEM";
        public const string FACCOUNTSYSTEM = "FACCOUNTSYSTEM";
        public const string FCancelDate = "FCancelDate";
        public const string FCancelStatus = "FCancelStatus";
        public const string FCancellerId = "FCancellerId";
        public const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";
        public const string FCONTACTUNIT = "FCONTACTUNIT";
        public const string FPAYUNITTYPE = "FPAYUNITTYPE";
        /// <summary>
        /// Value PAYUNITTYPE, without the F, while FPAYUNITTYPE above keeps it. Like FPAYUNIT and
        /// FPAYUNIT_Orm, this pair gives two forms of one key that never compare equal.
        /// </summary>
        public const string FPAYUNITTYPE_Orm= "PAYUNITTYPE";
        public const string FPAYUNIT = "FPAYUNIT";
        public const string FPAYUNIT_Orm = "PAYUNIT";
        public const string FBUSINESSTYPE = "FBUSINESSTYPE";
        public const string FCreditCheckResult = "FCreditCheckResult";
        public const string FISINIT = "FISINIT";
        public const string FDepartment = "FDepartment";
        public const string FPAYORGID = "FPAYORGID";
        /// <summary>
        /// FIsSameOrg is mixed case here, while the refund-bill class writes FISSAMEORG in
        /// capitals.
        /// </summary>
        public const string FIsSameOrg = "FIsSameOrg";
        public const string FINNERACCOUNTID = "FINNERACCOUNTID";
        public const string FINNERACCOUNTNAME = "FINNERACCOUNTNAME";
        /// <summary>
        /// FReFundAmount has a capital F inside Refund, and ordinal lookups need this exact casing.
        /// </summary>
        public const string FReFundAmount = "FReFundAmount";
        public const string FCashAccount = "FCashAccount";
        /// <summary>
        /// The _E keys FRECAMOUNTFOR_E and FRECAMOUNT_E are separate from FRECAMOUNTFOR and
        /// FRECAMOUNT declared above.
        /// </summary>
        public const string FRECAMOUNTFOR_E = "FRECAMOUNTFOR_E";
        public const string FRECAMOUNT_E = "FRECAMOUNT_E";
        public const string FPOSTDATE = "FPOSTDATE";
        public const string FOVERUNDERAMOUNT = "FOVERUNDERAMOUNT";
        public const string FISPOST = "FISPOST";
        public const string FMATERIALNAME = "FMATERIALNAME";
        public const string FSALEORDERNO = "FSALEORDERNO";
        public const string FMATERIALSEQ = "FMATERIALSEQ";
        public const string FORDERENTRYID = "FORDERENTRYID";
        public const string FTOPAYMENTAMOUNTFOR = "FTOPAYMENTAMOUNTFOR";
        public const string FMATERIALID = "FMATERIALID";
        public const string FPURPOSEID = "FPURPOSEID";
        public const string FBLEND = "FBLEND";
        public const string FSETTLENO = "FSETTLENO";
        public const string FWRITTENOFFAMOUNTFOR_D = "FWRITTENOFFAMOUNTFOR_D";
        public const string FCOMMENT = "FCOMMENT";
        public const string FOPPOSITEBANKACCOUNT = "FOPPOSITEBANKACCOUNT";
        public const string FOPPOSITECCOUNTNAME = "FOPPOSITECCOUNTNAME";
        public const string FRECEIVEITEM = "FRECEIVEITEM";
        public const string FHANDLINGCHARGEFOR = "FHANDLINGCHARGEFOR";
        public const string FHANDLINGCHARGE = "FHANDLINGCHARGE";
        /// <summary>
        /// Three related keys follow: FREALRECAMOUNTFOR_D, its _Orm form with value
        /// REALRECAMOUNTFOR, and FREALRECAMOUNT_D. The _Orm value drops both the F and the _D, so
        /// it matches neither of the other two.
        /// </summary>
        public const string FREALRECAMOUNTFOR_D = "FREALRECAMOUNTFOR_D";
        public const string FREALRECAMOUNTFOR_D_Orm = "REALRECAMOUNTFOR";
        public const string FREALRECAMOUNT_D= "FREALRECAMOUNT_D";
        public const string FASSTOTALAMOUNTFOR = "FASSTOTALAMOUNTFOR";
        public const string FRECEIVEITEMTYPE = "FRECEIVEITEMTYPE";
        public const string FSaleOrderID = "FSaleOrderID";
        public const string FACCOUNTID = "FACCOUNTID";
        public const string FRECACCOUNTNAME = "FRECACCOUNTNAME";
        public const string FRECBANKID = "FRECBANKID";
        public const string FOVERUNDERAMOUNTFOR = "FOVERUNDERAMOUNTFOR";
        public const string FOPPOSITEBANKNAME = "FOPPOSITEBANKNAME";
        public const string FWRITTENOFFSTATUS_D = "FWRITTENOFFSTATUS_D";
        public const string FRECTOTALAMOUNT = "FRECTOTALAMOUNT";
        /// <summary>
        /// FSETTLEDISTAMOUNT, FSETTLERECAMOUNT and their FOR forms are four separate keys, declared
        /// out of pair order.
        /// </summary>
        public const string FSETTLEDISTAMOUNT = "FSETTLEDISTAMOUNT";
        public const string FSETTLERECAMOUNT = "FSETTLERECAMOUNT";
        public const string FSETTLETYPEID = "FSETTLETYPEID";
        public const string FSETTLERECAMOUNTFOR = "FSETTLERECAMOUNTFOR";
        public const string FSETTLEDISTAMOUNTFOR = "FSETTLEDISTAMOUNTFOR";
        public const string FRECTOTALAMOUNTFOR = "FRECTOTALAMOUNTFOR";
        public const string FSRCBILLID = "FSRCBILLID";
        public const string FAFTTAXTOTALAMOUNT = "FAFTTAXTOTALAMOUNT";
        public const string FSRCSETTLETYPEID = "FSRCSETTLETYPEID";
        public const string FSRCCURRENCYID = "FSRCCURRENCYID";
        public const string FPLANRECAMOUNT = "FPLANRECAMOUNT";
        public const string FREALRECAMOUNT = "FREALRECAMOUNT";
        /// <summary>
        /// The refund-bill class has no constant named FSRCBILLTYPEID.
        /// </summary>
        public const string FSRCBILLTYPEID = "FSRCBILLTYPEID";
        public const string FSRCBILLNO = "FSRCBILLNO";
        public const string FSRCSEQ = "FSRCSEQ";
        public const string FSRCROWID = "FSRCROWID";
        public const string FORDERBILLNO = "FORDERBILLNO";
        public const string FSRCMATERIALID = "FSRCMATERIALID";
        public const string FSRCMATERIALNAME = "FSRCMATERIALNAME";
        public const string FSRCMATERIALSEQ = "FSRCMATERIALSEQ";
        public const string FSRCORDERENTRYID = "FSRCORDERENTRYID";
        public const string FEXPIRY = "FEXPIRY";        
        public const string FASSBILLNO = "FASSBILLNO";
        public const string FASSBILLID = "FASSBILLID";
        public const string FASSAMOUNTFOR= "FASSAMOUNTFOR";
        /// <summary>
        /// FASSAMOUNTFOR and FPREMATCHAMOUNTFOR have no counterpart in the refund-bill class.
        /// </summary>
        public const string FPREMATCHAMOUNTFOR= "FPREMATCHAMOUNTFOR";

        /// <summary>
        /// FTempOrgId, FInnerActId, FInnerAccountID_B, FBILLID, FReceivebleBillId and FPayPurse in
        /// this run each pair with an _Id constant in the block near the top.
        /// </summary>
        public const string FTempOrgId = "FTempOrgId";
        public const string FBPBILLNUMBER = "FBPBILLNUMBER";
        public const string FBILLPARAMOUNT = "FBILLPARAMOUNT";
        public const string FPARLEFTAMOUNTSTD = "FPARLEFTAMOUNTSTD";
        public const string FUSEDAMOUNTSTD = "FUSEDAMOUNTSTD";
        public const string FBPBILLPARAMOUNT = "FBPBILLPARAMOUNT";
        public const string FInnerAccountID_B = "FInnerAccountID_B";
        public const string FUSEDAMOUNTFOR = "FUSEDAMOUNTFOR";
        public const string FPARLEFTAMOUNTFOR = "FPARLEFTAMOUNTFOR";
        public const string FBPSETTLESTATUS = "FBPSETTLESTATUS";
        public const string FBILLID = "FBILLID";
        public const string FBPBILLTYPE = "FBPBILLTYPE";
        public const string FBPBILLDUEDATE = "FBPBILLDUEDATE";
        public const string FInnerActId = "FInnerActId";
        public const string FReceivebleBillId = "FReceivebleBillId";
        /// <summary>
        /// Casing differs from the refund-bill class, which writes FReTurnAmount. FReturnAmountStd
        /// below likewise differs from FReTurnAmountSTD there.
        /// </summary>
        public const string FReturnAmount = "FReturnAmount";
        public const string FKDBPARBILLTYPE = "FKDBPARBILLTYPE";
        /// <summary>
        /// FKDBPCUSTOMER and FKDBPARBILLTYPE are spelled differently from the refund-bill class's
        /// FKDBPARCUSTOMER and FKDBPBILLTYPE, so these keys are not shared.
        /// </summary>
        public const string FKDBPCUSTOMER = "FKDBPCUSTOMER";
        public const string FParAmount = "FParAmount";
        public const string FBCONTACTUNITTYPE = "FBCONTACTUNITTYPE";
        public const string FBCONTACTUNIT = "FBCONTACTUNIT";
        public const string FKDBPARBILLNO = "FKDBPARBILLNO";
        public const string FPayPurse = "FPayPurse";
    	public const string FPARAMOUNTSTD = "FPARAMOUNTSTD";
        public const string FReturnAmountStd = "FReturnAmountStd";
        
        /// <summary>
        /// FPD keys run to the end of the class. Several echo earlier keys with PD inserted, for
        /// example FPDRECAMOUNTFOR beside FRECAMOUNTFOR, yet each is its own string.
        /// </summary>
        public const string FPDRECACCOUNTNAME = "FPDRECACCOUNTNAME";
        public const string FPDRECBANKACCOUNTID = "FPDRECBANKACCOUNTID";
        public const string FPDRECBANKID = "FPDRECBANKID";
        /// <summary>
        /// FPDFCURRENCYID carries an extra F after PD, unlike FPDCURRENCYID in the refund-bill
        /// class.
        /// </summary>
        public const string FPDFCURRENCYID = "FPDFCURRENCYID";
        public const string FPDRECEIVEAMOUNTFOR = "FPDRECEIVEAMOUNTFOR";
        public const string FPDREALRECAMOUNTFOR = "FPDREALRECAMOUNTFOR";
        public const string FPDOPPOSITECCOUNTNAME = "FPDOPPOSITECCOUNTNAME";
        public const string FPDOPPOSITEBANKACCOUNT = "FPDOPPOSITEBANKACCOUNT";
        public const string FPDOPPOSITEBANKID = "FPDOPPOSITEBANKID";
        public const string FPDSETTLERECAMOUNTFOR = "FPDSETTLERECAMOUNTFOR";
        public const string FPDSETTLEDISTAMOUNTFOR = "FPDSETTLEDISTAMOUNTFOR";
        public const string FPDRECTOTALAMOUNTFOR = "FPDRECTOTALAMOUNTFOR";
        public const string FPDSETTLEPAYAMOUNT = "FPDSETTLEPAYAMOUNT";
        public const string FPDSETTLEDISTAMOUNT = "FPDSETTLEDISTAMOUNT";
        public const string FPDPAYTOTALAMOUNT = "FPDPAYTOTALAMOUNT";
        public const string FPDHDLCHARGEFOR = "FPDHDLCHARGEFOR";
        public const string FPDHDLCHARGE = "FPDHDLCHARGE";
        /// <summary>
        /// FPDRLRECAMOUNTFOR and FPDREALRECAMOUNTFOR both exist with different values, so the short
        /// RL form cannot stand in for the full one.
        /// </summary>
        public const string FPDRLRECAMOUNTFOR = "FPDRLRECAMOUNTFOR";
        public const string FPDRECAMOUNTFOR = "FPDRECAMOUNTFOR";
        public const string FPDRECAMOUNT = "FPDRECAMOUNT";
        public const string FPDRINNERACCOUNTNAME = "FPDRINNERACCOUNTNAME";
        public const string FPDRLRECAMOUNT = "FPDRLRECAMOUNT";
        public const string FPDOVERUNDERAMOUNTFOR = "FPDOVERUNDERAMOUNTFOR";
        public const string FPDOVERUNDERAMOUNT = "FPDOVERUNDERAMOUNT";
        /// <summary>
        /// Last key of the class. FPDRINNERACCOUNTID and FPDRINNERACCOUNTNAME use a PDR prefix, not
        /// the FPDINNERACCOUNT form of the refund-bill class.
        /// </summary>
        public const string FPDRINNERACCOUNTID = "FPDRINNERACCOUNTID";
    }
}
