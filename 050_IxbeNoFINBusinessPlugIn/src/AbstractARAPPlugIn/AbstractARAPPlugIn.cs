/*
 * Maps a form identifier to the field, entry and property key strings that the accounts-receivable
 * and accounts-payable logic reads from a bill: head fields, detail entries, settlement entries,
 * source-bill entries and toolbar items. Each class switches once in its constructor on an exact,
 * case-sensitive form id ("AR_RECEIVEBILL", "AP_PAYBILL", "AR_REFUNDBILL", "AP_REFUNDBILL", and in
 * some classes "CN_PAYAPPLY") and exposes the result through read-only properties. Any form id
 * that matches no case leaves the field initializers in place. The classes hold only strings and
 * one enum or int, share no state with each other, and can be built in any order.
 */
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    #region 表头关联字段数据
    /// <summary>
    /// Holds the head-level key names for one form. Keys that never vary keep their own name as the
    /// value. The business org, unit type, unit, department, group and salesman keys start empty
    /// and are filled only by a matching case. For an unknown form id they stay empty, and
    /// RecPayType stays Payable.
    /// </summary>
    public class BillHeadInfo
    {
        public string FBILLTYPEID { get { return _FBILLTYPEID; } }
        public string FSETTLEORGID { get { return _FSETTLEORGID; } }
        public string FPAYORGID { get { return _FPAYORGID; } }
        public string FMAINBOOKCURRID { get { return _FMAINBOOKCURRID; } }
        public string FEXCHANGETYPE { get { return _FEXCHANGETYPE; } }
        public string FDATE { get { return _FDATE; } }
        public string FCURRENCYID { get { return _FCURRENCYID; } }
        public string FSETTLECUR { get { return _FSETTLECUR; } }
        public string FEXCHANGERATE { get { return _FEXCHANGERATE; } }
        public string FSETTLERATE { get { return _FSETTLERATE; } }
        public string FCONTACTUNITTYPE { get { return _FCONTACTUNITTYPE; } }
        public string FCONTACTUNIT { get { return _FCONTACTUNIT; } }
        public string FPAYUNITTYPE { get { return _FPAYUNITTYPE; } }
        public string FPAYUNIT { get { return _FPAYUNIT; } }
        public string FRECTUNITTYPE { get { return _FRECTUNITTYPE; } }
        public string FRECTUNIT { get { return _FRECTUNIT; } }
        public string FBUSINESSTYPE { get { return _FBUSINESSTYPE; } }
        public string FBUSINESSORGID { get { return _FBUSINESSORGID; } }
        public string FBUSINESSUNITTYPE { get { return _FBUSINESSUNITTYPE; } }
        public string FBUSINESSUNIT { get { return _FBUSINESSUNIT; } }
        public string FDEPARTMENT { get { return _FDEPARTMENT; } }
        public string FBUSINESSGROUP { get { return _FBUSINESSGROUP; } }
        public string FSALESMAN { get { return _FSALESMAN; } }
        /// <summary>
        /// Is Receivable only for AR_RECEIVEBILL and AR_REFUNDBILL. It is Payable for AP_PAYBILL,
        /// AP_REFUNDBILL, CN_PAYAPPLY and any unmatched id, because the field initializer already
        /// holds Payable.
        /// </summary>
        public RecPayType RecPayType { get { return _RecPayType; } }

        public string FSETTLEMAINBOOKID { get { return _FSETTLEMAINBOOKID; } }
        public string FSETTLEEXCHANGETYPE { get { return _FSETTLEEXCHANGETYPE; } }

        private string _FBILLTYPEID = "FBILLTYPEID";
        private string _FSETTLEORGID = "FSETTLEORGID";
        private string _FPAYORGID = "FPAYORGID";
        private string _FMAINBOOKCURRID = "FMAINBOOKCURRID";
        private string _FEXCHANGETYPE = "FEXCHANGETYPE";
        private string _FDATE = "FDATE";
        private string _FCURRENCYID = "FCURRENCYID";
        private string _FSETTLECUR = "FSETTLECUR";
        private string _FEXCHANGERATE = "FEXCHANGERATE";
        private string _FSETTLERATE = "FSETTLERATE";
        private string _FCONTACTUNITTYPE = "FCONTACTUNITTYPE";
        private string _FCONTACTUNIT = "FCONTACTUNIT";
        private string _FPAYUNITTYPE = "FPAYUNITTYPE";
        private string _FPAYUNIT = "FPAYUNIT";
        private string _FRECTUNITTYPE = "FRECTUNITTYPE";
        private string _FRECTUNIT = "FRECTUNIT";
        private string _FBUSINESSTYPE = "FBUSINESSTYPE";
        /// <summary>
        /// These six start empty, so a caller reading them for an unmatched form gets "", not a
        /// key. CN_PAYAPPLY fills only the unit type and unit, so its org, department, group and
        /// salesman keys stay "".
        /// </summary>
        private string _FBUSINESSORGID = string.Empty;
        private string _FBUSINESSUNITTYPE = string.Empty;
        private string _FBUSINESSUNIT = string.Empty;
        private string _FDEPARTMENT = string.Empty;
        private string _FBUSINESSGROUP = string.Empty;
        private string _FSALESMAN = string.Empty;
        /// <summary>
        /// CN_PAYAPPLY never assigns this field, so it inherits Payable from here.
        /// </summary>
        private RecPayType _RecPayType = RecPayType.Payable;
        private string _FSETTLEMAINBOOKID = "FSETTLEMAINBOOKID";
        private string _FSETTLEEXCHANGETYPE = "FSETTLEEXCHANGETYPE";

        /// <summary>
        /// A null strFormId matches no case, because a string switch with no null or default label
        /// simply falls through. The object then keeps every initializer value.
        /// </summary>
        public BillHeadInfo(string strFormId)
        {
            switch (strFormId)
            {
                case "AR_RECEIVEBILL":
                    this._FBUSINESSORGID = "FSALEORGID";
                    // The business counterparty points at the payer fields on a receive bill and
                    // at the receiver fields on a pay bill. The refund bills invert this:
                    // AR_REFUNDBILL uses FRECTUNITTYPE/FRECTUNIT and AP_REFUNDBILL uses
                    // FPAYUNITTYPE/FPAYUNIT.
                    this._FBUSINESSUNITTYPE = "FPAYUNITTYPE";
                    this._FBUSINESSUNIT = "FPAYUNIT";
                    this._FDEPARTMENT = "FSALEDEPTID";
                    this._FBUSINESSGROUP = "FSALEGROUPID";
                    this._FSALESMAN = "FSALEERID";
                    // The main book currency key varies by form: "FMAINBOOKCURID" here,
                    // "FMAINBOOKID" for AP_PAYBILL and CN_PAYAPPLY, and the default
                    // "FMAINBOOKCURRID" for both refund bills, which do not override it.
                    this._FMAINBOOKCURRID = "FMAINBOOKCURID";
                    this._RecPayType = RecPayType.Receivable;
                    break;
                case "AP_PAYBILL":
                    this._FBUSINESSORGID = "FPURCHASEORGID";
                    this._FBUSINESSUNITTYPE = "FRECTUNITTYPE";
                    this._FBUSINESSUNIT = "FRECTUNIT";
                    this._FDEPARTMENT = "FPURCHASEDEPTID";
                    this._FBUSINESSGROUP = "FPURCHASERGROUPID";
                    this._FSALESMAN = "FPURCHASERID";
                    this._FMAINBOOKCURRID = "FMAINBOOKID";
                    this._RecPayType = RecPayType.Payable;
                    break;
                case "AR_REFUNDBILL":
                    this._FBUSINESSORGID = "FSALEORGID";
                    this._FBUSINESSUNITTYPE = "FRECTUNITTYPE";
                    this._FBUSINESSUNIT = "FRECTUNIT";
                    this._FDEPARTMENT = "FSALEDEPTID";
                    this._FBUSINESSGROUP = "FSALEGROUPID";
                    this._FSALESMAN = "FSALEERID";
                    this._RecPayType = RecPayType.Receivable;
                    break;
                case "AP_REFUNDBILL":
                    this._FBUSINESSORGID = "FPURCHASEORGID";
                    this._FBUSINESSUNITTYPE = "FPAYUNITTYPE";
                    this._FBUSINESSUNIT = "FPAYUNIT";
                    this._FDEPARTMENT = "FPURCHASEDEPTID";
                    this._FBUSINESSGROUP = "FPURCHASERGROUPID";
                    this._FSALESMAN = "FPURCHASERID";
                    this._RecPayType = RecPayType.Payable;
                    break;
                // Only the business unit keys and the main book key are set here. The sales and
                // purchase org, department, group, salesman and RecPayType keep their defaults.
                case "CN_PAYAPPLY":
                    this._FBUSINESSUNITTYPE = "FRECTUNITTYPE";
                    this._FBUSINESSUNIT = "FRECTUNIT";
                    this._FMAINBOOKCURRID = "FMAINBOOKID";
                    break;
            }
        }
    }
    #endregion

    #region 明细关联字段数据
    /// <summary>
    /// Holds the detail-entry key names for one form. Unlike the other string keys,
    /// FSALESPURORDERID is an auto-property with no initializer. It is therefore null, not "", for
    /// every form except AR_RECEIVEBILL and AP_PAYBILL.
    /// </summary>
    public class BillMainDetailInfo
    {
        public string FDETAILBILLENTRY { get { return _FDETAILBILLENTRY; } }
        public string FMOREDETAILBILLENTRY { get { return _FMOREDETAILBILLENTRY; } }
        /// <summary>
        /// The opposite-account bank keys default to their own names. Only CN_PAYAPPLY replaces
        /// them, with the FEACH... keys.
        /// </summary>
        public string FOPPOSITEBANKACCOUNT { get { return _FOPPOSITEBANKACCOUNT; } }
        public string FOPPOSITECCOUNTNAME { get { return _FOPPOSITECCOUNTNAME; } }
        public string FOPPOSITEBANKNAME { get { return _FOPPOSITEBANKNAME; } }
        public string FSETTLETYPEID { get { return _FSETTLETYPEID; } }
        public string FPURPOSEID { get { return _FPURPOSEID; } }
        public string FBUSINESSAMOUNT { get { return _FBUSINESSAMOUNT; } }
        public string FRECPAYITEMTYPE { get { return _FRECPAYITEMTYPE; } }
        public string FSALESPURORDERID { private set; get; }
        public string FACCOUNTID { get { return _FACCOUNTID; } }
        public string FRECPAYAMOUNTFOR { get { return _FRECPAYAMOUNTFOR; } }
        public string FCashAccount { get { return _FCashAccount; } }

        private string _FOPPOSITEBANKACCOUNT = "FOPPOSITEBANKACCOUNT";
        private string _FOPPOSITECCOUNTNAME = "FOPPOSITECCOUNTNAME";
        private string _FOPPOSITEBANKNAME = "FOPPOSITEBANKNAME";
        private string _FSETTLETYPEID = "FSETTLETYPEID";
        private string _FPURPOSEID = "FPURPOSEID";
        /// <summary>
        /// The detail entry key is set for all five known forms. The business amount and rec/pay
        /// amount keys are set for all but CN_PAYAPPLY. The item type key is set only for the
        /// receive and pay bills. The "more detail" entry key is set only for AP_PAYBILL and
        /// CN_PAYAPPLY.
        /// </summary>
        private string _FDETAILBILLENTRY = string.Empty;
        private string _FBUSINESSAMOUNT = string.Empty;
        private string _FRECPAYAMOUNTFOR = string.Empty;
        private string _FRECPAYITEMTYPE = string.Empty;
        /// <summary>
        /// Every case that assigns this writes the same "FACCOUNTID" it already holds, so the
        /// account key is "FACCOUNTID" for any form id.
        /// </summary>
        private string _FACCOUNTID = "FACCOUNTID";
        /// <summary>
        /// FCashAccount is never changed by the constructor and is the same for every form.
        /// </summary>
        private string _FCashAccount = "FCashAccount";
        private string _FMOREDETAILBILLENTRY = string.Empty;

        public BillMainDetailInfo(string strFormId)
        {
            switch (strFormId)
            {
                case "AR_RECEIVEBILL":
                    this._FDETAILBILLENTRY = "FRECEIVEBILLENTRY";
                    this._FBUSINESSAMOUNT = "FRECTOTALAMOUNTFOR";
                    this._FRECPAYITEMTYPE = "FRECEIVEITEMTYPE";
                    this.FSALESPURORDERID = "FSALEORDERID";
                    this._FACCOUNTID = "FACCOUNTID";
                    this._FRECPAYAMOUNTFOR = "FRECAMOUNTFOR_E";
                    break;
                case "AP_PAYBILL":
                    this._FDETAILBILLENTRY = "FPAYBILLENTRY";
                    this._FBUSINESSAMOUNT = "FPAYTOTALAMOUNTFOR";
                    this._FRECPAYITEMTYPE = "FPAYITEMTYPE";
                    this.FSALESPURORDERID = "FPURCHASEORDERID";
                    this._FACCOUNTID = "FACCOUNTID";
                    this._FRECPAYAMOUNTFOR = "FPAYAMOUNTFOR_E";
                    this._FMOREDETAILBILLENTRY = "FPAYBILLMORERECENTRY";
                    break;
                // Both refund forms resolve to the same detail entry and the same amount keys, so
                // they are interchangeable for this class.
                case "AR_REFUNDBILL":
                    this._FDETAILBILLENTRY = "FREFUNDBILLENTRY";
                    this._FBUSINESSAMOUNT = "FREFUNDAMOUNTFOR";
                    this._FACCOUNTID = "FACCOUNTID";
                    this._FRECPAYAMOUNTFOR = "FREFUNDAMOUNTFOR_E";
                    break;
                case "AP_REFUNDBILL":
                    this._FDETAILBILLENTRY = "FREFUNDBILLENTRY";
                    this._FBUSINESSAMOUNT = "FREFUNDAMOUNTFOR";
                    this._FACCOUNTID = "FACCOUNTID";
                    this._FRECPAYAMOUNTFOR = "FREFUNDAMOUNTFOR_E";
                    break;
                case "CN_PAYAPPLY":
                    this._FDETAILBILLENTRY = "FPAYAPPLYENTRY";
                    this._FOPPOSITEBANKACCOUNT = "FEACHBANKACCOUNT";
                    this._FOPPOSITECCOUNTNAME = "FEACHCCOUNTNAME";
                    this._FOPPOSITEBANKNAME = "FEACHBANKNAME";
                    this._FMOREDETAILBILLENTRY = "FPAYAPPLYMORERECENTRY";
                    break;
            }
        }
    }
    #endregion

    #region 单据核销信息
    /// <summary>
    /// Holds the key names for the entries that tie a bill to payable or receivable bill records,
    /// and the related amount keys. Only the four AR/AP forms are handled. For CN_PAYAPPLY or any
    /// other id, every case-dependent key stays "" and ReturnBillEnumValue stays 0.
    /// </summary>
    public class BillRecPayBillInfo
    {
        /// <summary>
        /// Set to 2 for AP_PAYBILL and 5 for the other three handled forms. It is 0 when the form
        /// id matches no case, because no initializer is given.
        /// </summary>
        private int _ReturnBillEnumValue;

        public string FBILLID { get { return _FBILLID; } }
        public string FBILLRECID { get { return _FBILLRECID; } }
        public string FReceivebleBillId { get { return _FReceivebleBillId; } }
        public string FParAmountFor { get { return _FParAmountFor; } }
        public string FUSEDAMOUNTFOR { get { return _FUSEDAMOUNTFOR; } }
        public string FPARLEFTAMOUNTFOR { get { return _FPARLEFTAMOUNTFOR; } }
        public string BillRealRecFormId { get { return _BillRealRecFormId; } }
        public string BILLENTRYRECERTY  { get { return _BILLENTRYRECERTY; } }
        public string BillRecFormId { get { return _BillRecFormId; } }
        public string FBILLENTRY { get { return _FBILLENTRY; } }
        public string BILLENTRYPROPERTY { get { return _BILLENTRYPROPERTY; } }
        public string BillFormId { get { return _BillFormId; } }
        public string BillRealFormId { get { return _BillRealFormId; } }
        public string FDETAILBILLENTRY { get { return _FDETAILBILLENTRY; } }
        public string REALAMOUNTFOR { get { return _REALAMOUNTFOR; } }
        public int ReturnBillEnumValue { get { return _ReturnBillEnumValue; } }
        /// <summary>
        /// The two refund entry keys are fixed by their initializers and are the same for every
        /// form id.
        /// </summary>
        public string REFUNDRECBILLENTRY { get { return _REFUNDRECBILLENTRY; } }
        public string REFUNDPAYBILLENTRY { get { return _REFUNDPAYBILLENTRY; } }
        public string BILLID_ID { get { return _BILLID_ID; } }
        
        /// <summary>
        /// FBILLID, FReceivebleBillId, FParAmountFor, FUSEDAMOUNTFOR and FPARLEFTAMOUNTFOR never
        /// change with the form. All other string fields start empty and depend on the switch.
        /// </summary>
        private string _FBILLID = "FBILLID";
        private string _FBILLRECID = string.Empty;
        private string _FReceivebleBillId = "FReceivebleBillId";
        private string _FParAmountFor = "FParAmountFor";
        private string _FUSEDAMOUNTFOR = "FUSEDAMOUNTFOR";
        private string _FPARLEFTAMOUNTFOR = "FPARLEFTAMOUNTFOR";
        private string _FBILLENTRY = string.Empty;
        private string _BILLENTRYPROPERTY = string.Empty;
        private string _BillFormId = string.Empty;
        private string _BillRealRecFormId = string.Empty;
        private string _BILLENTRYRECERTY = string.Empty;
        private string _BillRecFormId = string.Empty;
        private string _BillRealFormId = string.Empty;
        private string _FDETAILBILLENTRY = string.Empty;
        private string _REALAMOUNTFOR = string.Empty;
        private string _REFUNDRECBILLENTRY = "FREFUNDBILLRECEIVENTRY";
        private string _REFUNDPAYBILLENTRY = "FREFUNDBILLPAYABLEENTRY";
        private string _BILLID_ID = string.Empty;

        public BillRecPayBillInfo(string strFormId)
        {
            switch (strFormId)
            {

                // Each case fills two groups. The first group (FBILLENTRY through REALAMOUNTFOR)
                // describes the bill records this form settles. The second group
                // (BillRealRecFormId, BillRecFormId, BILLENTRYRECERTY, FBILLRECID) describes a
                // receivable-side entry. For AP_PAYBILL the first group points at payable records
                // and the second at receivable ones.
                case "AP_PAYBILL":
                    this._FBILLENTRY = "FBILLPAYABLEENTRY";
                    this._BILLENTRYPROPERTY = "PAYBILLPAYABLE";
                    this._BillFormId = "V_CN_BILLPAYABLE";
                    this._BillRealFormId = "CN_BILLPAYABLE";
                    this._FDETAILBILLENTRY = "FPAYBILLENTRY";
                    this._REALAMOUNTFOR = "REALPAYAMOUNTFOR";
                    this._ReturnBillEnumValue = 2;

                    // BillRecFormId is "V_CN_BILLRECEIVABLE" in all four cases, so only the entry
                    // keys in this group differ between forms.
                    this._BillRealRecFormId = "FBILLRECEIVABLEENTRY";
                    this._BillRecFormId = "V_CN_BILLRECEIVABLE";
                    this._BILLENTRYRECERTY = "BILLRECEIVABLEENTRY";
                    // FBILLRECID resolves to "FRECEIVEBLEBILLID" for the pay and receive bills and
                    // to "FBILLRECID" for both refund bills.
                    this._FBILLRECID = "FRECEIVEBLEBILLID";

                    this._BILLID_ID = "BILLID_ID";
                    break;
                // For AR_RECEIVEBILL both groups point at receivable records. The second group
                // uses the FBILLSKDRECENTRY / BILLSKDRECEIVABLEENTRY keys instead of those used by
                // AP_PAYBILL.
                case "AR_RECEIVEBILL":
                    this._FBILLENTRY = "FBILLRECEIVABLEENTRY";
                    this._BILLENTRYPROPERTY = "RECEIVEBILLREC";
                    this._BillFormId = "V_CN_BILLRECEIVABLE";
                    this._BillRealFormId = "CN_BILLRECEIVABLE";
                    this._FDETAILBILLENTRY = "FRECEIVEBILLENTRY";
                    this._REALAMOUNTFOR = "REALRECAMOUNTFOR";
                    this._ReturnBillEnumValue = 5;

                    this._BillRealRecFormId = "FBILLSKDRECENTRY";
                    this._BillRecFormId = "V_CN_BILLRECEIVABLE";
                    this._BILLENTRYRECERTY = "BILLSKDRECEIVABLEENTRY";
                    this._FBILLRECID = "FRECEIVEBLEBILLID";

                    this._BILLID_ID = "BILLID_ID";
                    break;
                // The refund forms cross over: AP_REFUNDBILL settles against receivable records
                // (V_CN_BILLRECEIVABLE), while AR_REFUNDBILL below settles against payable records
                // (V_CN_BILLPAYABLE). Both share FDETAILBILLENTRY "FREFUNDBILLENTRY" and
                // REALAMOUNTFOR "REALREFUNDAMOUNTFOR".
                case "AP_REFUNDBILL":       
                    this._FBILLENTRY = "FBILLREFUNDRECENTRY";
                    this._BILLENTRYPROPERTY = "BILLREFUNDRECENTRY";
                    this._BillFormId = "V_CN_BILLRECEIVABLE";
                    this._BillRealFormId = "CN_BILLRECEIVABLE";
                    this._FDETAILBILLENTRY = "FREFUNDBILLENTRY";
                    this._REALAMOUNTFOR = "REALREFUNDAMOUNTFOR";
                    this._ReturnBillEnumValue = 5;

                    // These refund entry keys are mixed-case ("FRefundBillRecEntry",
                    // "RefundBillRecEntry"), unlike the upper-case keys of the pay and receive
                    // cases, and are returned exactly as written.
                    this._BillRealRecFormId = "FRefundBillRecEntry";
                    this._BillRecFormId = "V_CN_BILLRECEIVABLE";
                    this._BILLENTRYRECERTY = "RefundBillRecEntry";
                    this._FBILLRECID = "FBILLRECID";
                    this._BILLID_ID = "BILLID_ID";
                    break;
                case "AR_REFUNDBILL":              
                    this._FBILLENTRY = "FREFUNDBILLPAYENTRY";
                    this._BILLENTRYPROPERTY = "REFUNDBILLPAYENTRY";
                    this._BillFormId = "V_CN_BILLPAYABLE";
                    this._BillRealFormId = "CN_BILLPAYABLE";
                    this._FDETAILBILLENTRY = "FREFUNDBILLENTRY";
                    this._REALAMOUNTFOR = "REALREFUNDAMOUNTFOR";
                    this._ReturnBillEnumValue = 5;

                    this._BillRealRecFormId = "FBillRefundPayEntry";
                    this._BillRecFormId = "V_CN_BILLRECEIVABLE";
                    this._BILLENTRYRECERTY = "BillRefundPayEntry";
                    this._FBILLRECID = "FBILLRECID";
                    this._BILLID_ID = "BILLID_ID";
                    break;

            }
        }
    }
    #endregion

    #region 源单关联字段数据
    /// <summary>
    /// Holds the key names for the source-bill entry of a form: the entry, the source number, the
    /// amount fields and the source-type property. Amount keys stay empty for CN_PAYAPPLY and for
    /// unmatched ids. FSRCSETTLETYPEID is fixed for all forms.
    /// </summary>
    public class BillSourceInfo
    {

        public string EntryKey { get { return _EntryKey; } }
        public string EntryPropertyKey { get { return _EntryPropertyKey; } }
        public string SourceNoPropertyKey { get { return _SourceNoPropertyKey; } }
        public string CurrentBizAmount { get { return _CurrentBizAmount; } }
        public string PlanBizAmount { get { return _PlanBizAmount; } }
        public string FSRCSETTLETYPEID { get { return _FSRCSETTLETYPEID; } }

        /// <summary>
        /// Has a private setter and no initializer. The constructor gives it a value before the
        /// switch, so it is never null after construction.
        /// </summary>
        public string SourceTypePro { private set; get; }
        public string CurrentEntryBizAmount { get { return _CurrentEntryBizAmount; } }

        private string _EntryKey = string.Empty;
        private string _EntryPropertyKey = string.Empty;
        private string _SourceNoPropertyKey = string.Empty;
        private string _CurrentBizAmount = string.Empty;
        private string _PlanBizAmount = string.Empty;
        private string _FSRCSETTLETYPEID = "FSRCSETTLETYPEID";
        private string _CurrentEntryBizAmount = string.Empty;

        public BillSourceInfo(string strFormId)
        {
            // This must run before the switch. Cases that do not override it (AP_PAYBILL and both
            // refund bills) and unmatched ids rely on it to get "SOURCETYPE". AR_RECEIVEBILL
            // overrides it with "SRCBILLTYPEID" and CN_PAYAPPLY with "FSOURCETYPE".
            this.SourceTypePro = "SOURCETYPE";
            switch (strFormId)
            {
                case "AP_PAYBILL":
                    this._EntryKey = "FPAYBILLSRCENTRY";
                    this._SourceNoPropertyKey = "SRCBILLNO";
                    this._EntryPropertyKey = "PAYBILLSRCENTRY";
                    this._CurrentBizAmount = "FREALPAYAMOUNT_S";
                    this._PlanBizAmount = "FPLANPAYAMOUNT";
                    // CurrentEntryBizAmount reuses the same amount key as
                    // BillMainDetailInfo.FBUSINESSAMOUNT for each form, for example
                    // "FPAYTOTALAMOUNTFOR" here and "FREFUNDAMOUNTFOR" for both refund bills.
                    this._CurrentEntryBizAmount = "FPAYTOTALAMOUNTFOR";
                    break;
                case "AR_RECEIVEBILL":
                    this._EntryKey = "FRECEIVEBILLSRCENTRY";
                    this._SourceNoPropertyKey = "SRCBILLNO";
                    this._EntryPropertyKey = "RECEIVEBILLSRCENTRY";
                    this._CurrentBizAmount = "FREALRECAMOUNT";
                    this._PlanBizAmount = "FPLANRECAMOUNT";
                    this.SourceTypePro = "SRCBILLTYPEID";
                    this._CurrentEntryBizAmount = "FRECTOTALAMOUNTFOR";
                    break;
                case "AP_REFUNDBILL":
                    // The entry key differs in case and suffix between the refund forms
                    // ("FRefundBillSrcEntity" here, "FREFUNDBILLSRCENTRY" for AR_REFUNDBILL),
                    // while their property key, source number key and amount keys are identical.
                    this._EntryKey = "FRefundBillSrcEntity";
                    this._SourceNoPropertyKey = "SRCBILLNO";
                    this._EntryPropertyKey = "REFUNDBILLSRCENTRY";
                    this._CurrentBizAmount = "FREALREFUNDAMOUNT_S";
                    this._PlanBizAmount = "FPLANREFUNDAMOUNT";
                    this._CurrentEntryBizAmount = "FREFUNDAMOUNTFOR";
                    break;
                case "AR_REFUNDBILL":
                    this._EntryKey = "FREFUNDBILLSRCENTRY";
                    this._SourceNoPropertyKey = "SRCBILLNO";
                    this._EntryPropertyKey = "REFUNDBILLSRCENTRY";
                    this._CurrentBizAmount = "FREALREFUNDAMOUNT_S";
                    this._PlanBizAmount = "FPLANREFUNDAMOUNT";
                    this._CurrentEntryBizAmount = "FREFUNDAMOUNTFOR";
                    break;
                // For CN_PAYAPPLY the entry key and the entry property key are the same string
                // "FPAYAPPLYENTRY". The source number key carries an F prefix ("FSRCBILLNO"), and
                // all three amount keys stay "".
                case "CN_PAYAPPLY":
                    this._EntryKey = "FPAYAPPLYENTRY";
                    this._SourceNoPropertyKey = "FSRCBILLNO";
                    this._EntryPropertyKey = "FPAYAPPLYENTRY";
                    this.SourceTypePro = "FSOURCETYPE";
                    break;
            }
        }
    }
    #endregion

    #region 工具栏信息
    /// <summary>
    /// Holds the three toolbar item keys. The constructor body is empty, so strFormId has no effect
    /// and the keys are the same for every form id.
    /// </summary>
    public class BillBarItemInfo
    {
        public string tbSplitQuery { get { return _tbSplitQuery; } }
        public string tbQueryBlend { get { return _tbQueryBlend; } }
        public string tbQueryBill { get { return _tbQueryBill; } }

        private string _tbSplitQuery = "tbSplitQuery";
        private string _tbQueryBlend = "tbQueryBlend";
        private string _tbQueryBill = "tbQueryBill";

        public BillBarItemInfo(string strFormId)
        {
        }
    }
    #endregion
}
