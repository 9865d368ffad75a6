/*
 * Edit-form plug-in for receivable or payable bills, keeping a large set of field-key constants
 * plus a few per-form values that the plug-in's other parts share. OnInitialize must run first: it
 * stores the opened form id, sets the payable flag from it and builds the BillVariableFields
 * helper from that same id. Toolbar clicks are passed on to ShowMatchRecord together with a
 * subsystem key taken from the view. Before any operation, BaseFunction.ControlUnAuditWhenMatch
 * decides whether it is cancelled. After new data is created, work continues only when the form
 * was opened in add-new status.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.Business.PlugIn
{
    public partial class ArAPableBillEdit : Kingdee.BOS.Core.Bill.PlugIn.AbstractBillPlugIn
    {
        /// <summary>
        /// True only when OnInitialize finds the form id equal to "AP_Payable"; stays false for
        /// every other bill form.
        /// </summary>
        private bool IsApPayable = false;
        /// <summary>
        /// Holds the same key text as the protected FPAYCONDITON constant further down.
        /// </summary>
        private const string FPayConditon = "FPayConditon";
        /// <summary>
        /// String keys by which the bill's fields are addressed in the form model; each value is
        /// the key text itself.
        /// </summary>
        protected const string FORDERDISCOUNTAMOUNTFOR = "FOrderDiscountAmountFor";
        protected const string FSEQ = "FSeq";
        protected const int PayRateDecimal = 5;//应付比率保留小数位数
        protected const string FBILLNO = "FBillNo";
        protected const string FRELATEHADPAYAMOUNT = "FRelateHadPayAmount";
        protected const string FDOCUMENTDATE = "FDOCUMENTDATE";
        protected const string FDATE = "FDATE";
        protected const string FWRITTENOFFAMOUNTFOR = "FWRITTENOFFAMOUNTFOR";
        protected const string FSETTLEORGID = "FSETTLEORGID";
        protected const string FNOTWRITTENOFFAMOUNTFOR = "FNOTWRITTENOFFAMOUNTFOR";
        protected const string FWRITTENOFFAMOUNT = "FWRITTENOFFAMOUNT";
        protected const string FNOTWRITTENOFFAMOUNT = "FNOTWRITTENOFFAMOUNT";
        protected const string FDOCUMENTSTATUS = "FDOCUMENTSTATUS";
        protected const string FCURRENCYID = "FCURRENCYID";
        protected const string FMAINTOENTRYRULE = "FMainToEntryRule";
        protected const string FBILLTYPEID = "FBillTypeID";

        // 单据头字段
        protected const string FWRITTENOFFSTATUS = "FWRITTENOFFSTATUS";

        protected const string FOPENSTATUS = "FOPENSTATUS";
        protected const string FALLAMOUNTFOR = "FALLAMOUNTFOR";
        protected const string FENDDATE_H = "FENDDATE_H";
        protected const string FBUSINESSTYPE = "FBusinessType";
        private const string FCUSTOMERID = "FCUSTOMERID";
        private const string FSUPPLIERID = "FSUPPLIERID";
        protected const string FACCOUNTSYSTEM = "FACCOUNTSYSTEM";
        protected const string FISINIT = "FISINIT";

        // 单据体字段
        protected const string FMATERIALID = "FMATERIALID";

        protected const string FPRICE = "FPrice";
        protected const string FTAXPRICE = "FTaxPrice";
        protected const string FPRICECOEFFICIENT = "FPriceCoefficient";
        protected const string FPRICEQTY = "FPriceQty";
        protected const string FDISCOUNTAMOUNTFOR = "FDISCOUNTAMOUNTFOR";
        protected const string FENTRYDISCOUNTRATE = "FEntryDiscountRate";
        protected const string FNOTAXAMOUNTFOR_D = "FNoTaxAmountFor_D";
        protected const string FENTRYTAXRATE = "FEntryTaxRate";
        protected const string FTAXAMOUNTFOR_D = "FTAXAMOUNTFOR_D";
        protected const string FALLAMOUNTFOR_D = "FALLAMOUNTFOR_D";
        protected const string FCOMMENT = "FComment";
        protected const string FWRITTENOFFAMOUNTFOR_D = "FWRITTENOFFAMOUNTFOR_D";
        protected const string FWRITTENOFFAMOUNT_E = "FWRITTENOFFAMOUNT_E";
        protected const string FWRITTENOFFSTATUS_D = "FWRITTENOFFSTATUS_D";
        protected const string FBUYIVQTY = "FBUYIVQTY";
        protected const string FIVALLAMOUNTFOR = "FIVALLAMOUNTFOR";
        protected const string FRELATEHADPAYAMOUNT_E = "FRELATEHADPAYAMOUNT_E";
        protected const string FDISCOUNTAMOUNT = "FDISCOUNTAMOUNT";
        protected const string FTAXAMOUNT_D = "FTAXAMOUNT_D";
        protected const string FALLAMOUNT_D = "FALLAMOUNT_D";
        protected const string FNOTAXAMOUNT_D = "FNOTAXAMOUNT_D";
        protected const string FOPENSTATUS_D = "FOPENSTATUS_D";
        protected const string FOPENAMOUNTFOR_D = "FOPENAMOUNTFOR_D";
        protected const string FOPENAMOUNT_D = "FOPENAMOUNT_D";
        protected const string FNOTOPENAMOUNTFOR_D = "FNOTOPENAMOUNTFOR_D";
        protected const string FNOTOPENAMOUNT_D = "FNOTOPENAMOUNT_D";
        protected const string FNOTOPENQTY_D = "FNOTOPENQTY_D";
        protected const string FORDERNUMBER = "FORDERNUMBER";
        protected const string FPAYCONDITON_DE = "FPAYCONDITON_DE";
        protected const string FWRITTENOFFQTY = "FWRITTENOFFQTY";
        protected const string FPRICEUNITID = "FPRICEUNITID";
        protected const string FBASICUNITID = "FBASICUNITID";
        protected const string FBASICUNITQTY = "FBASICUNITQTY";
        protected const string FPRICEWITHTAX = "FPriceWithTax";
        protected const string FBASEJOINQTY = "FBaseJoinQty";
        protected const string FSOURCETYPE = "FSOURCETYPE";
        protected const string FSOURCEBILLNO = "FSourceBillNo";
        protected const string FBUYIVINIQTY = "FBUYIVINIQTY";
        protected const string FIVINIALLAMOUNTFOR = "FIVINIALLAMOUNTFOR";
        protected const string FNORECEIVEAMOUNT = "FNORECEIVEAMOUNT";
        protected const string FNOINVOICEAMOUNT = "FNOINVOICEAMOUNT";
        protected const string FNOINVOICEQTY = "FNOINVOICEQTY";
        protected const string FENDDATE = "FENDDATE";
        protected const string FPAYAMOUNTFOR = "FPAYAMOUNTFOR";
        protected const string FPAYAMOUNT = "FPAYAMOUNT";

        /// <summary>
        /// Keys ending in _P form their own group, separate from the entry keys above and the _S
        /// keys below.
        /// </summary>
        protected const string FWRITTENOFFSTATUS_P = "FWRITTENOFFSTATUS_P";
        protected const string FWRITTENOFFAMOUNTFOR_P = "FWRITTENOFFAMOUNTFOR_P";
        protected const string FNOTWRITTENOFFAMOUNTFOR_P = "FNOTWRITTENOFFAMOUNTFOR_P";
        protected const string FRELATEHADPAYAMOUNT_P = "FRELATEHADPAYAMOUNT_P";
        protected const string FWRITTENOFFAMOUNT_P = "FWRITTENOFFAMOUNT_P";
        protected const string FNOTWRITTENOFFAMOUNT_P = "FNOTWRITTENOFFAMOUNT_P";
        protected const string FPAYRATE = "FPAYRATE";
        protected const string FNOTVERIFICATEAMOUNT = "FNOTVERIFICATEAMOUNT";

        /// <summary>
        /// Keys ending in _S; the same base names also appear without the suffix and with _P, so
        /// the suffix picks the group.
        /// </summary>
        protected const string FENDDATE_S = "FENDDATE_S";
        protected const string FPAYAMOUNTFOR_S = "FPAYAMOUNTFOR_S";
        protected const string FPAYAMOUNT_S = "FPAYAMOUNT_S";
        protected const string FWRITTENOFFAMOUNTFOR_S = "FWRITTENOFFAMOUNTFOR_S";
        protected const string FNOTWRITTENOFFAMOUNTFOR_S = "FNOTWRITTENOFFAMOUNTFOR_S";
        protected const string FWRITTENOFFAMOUNT_S = "FWRITTENOFFAMOUNT_S";
        protected const string FNOTWRITTENOFFAMOUNT_S = "FNOTWRITTENOFFAMOUNT_S";
        protected const string FWRITTENOFFQTY_S = "FWRITTENOFFQTY_S";
        protected const string FRELATEHADPAYAMOUNT_S = "FRELATEHADPAYAMOUNT_S";
        protected const string FWRITTENOFFSTATUS_S = "FWRITTENOFFSTATUS_S";
        protected const string FPAYRATE_S = "FPAYRATE_S";

        protected const string FPAYCONDITON = "FPayConditon";
        protected const string FSETTLETYPEID = "FSettleTypeID";
        protected const string FMAINBOOKSTDCURRID = "FMAINBOOKSTDCURRID";
        protected const string FTAXAMOUNTFOR = "FTaxAmountFor";
        protected const string FDISCOUNTRATE = "FDiscountRate";
        protected const string FDISCOUNTFOR = "FDiscountFor";
        protected const string FDISCOUNT = "FDiscount";
        protected const string FNOTAXAMOUNTFOR = "FNoTaxAmountFor";
        protected const string FTAXAMOUNT = "FTaxAmount";
        protected const string FNOTAXAMOUNT = "FNoTaxAmount";
        protected const string FPREALLAMOUNTFOR = "FPreALLAMOUNTFOR";
        protected const string FALLAMOUNT = "FALLAMOUNT";
        protected const string FEXCHANGETYPE = "FEXCHANGETYPE";
        protected const string FTOTALPAYAMOUNTFOR = "FTOTALPAYAMOUNTFOR";
        protected const string FEXCHANGERATE = "FExchangeRate";
        /// <summary>
        /// Three keys whose values name entities rather than single fields.
        /// </summary>
        protected const string FENTITYDETAIL = "FEntityDetail";
        protected const string FSUBENTITY = "FSubEntity";
        protected const string FENTITYPLAN = "FEntityPlan";
        protected const string ENDDATE_S = "ENDDATE_S";
        protected const string SEQ = "Seq";
        /// <summary>
        /// Private state flags, declared here and not set by any method in this file.
        /// </summary>
        private bool doNotCalculateAmount;
        private bool ischangedbyratechange;
        private bool isBatchfill;
        private bool isBlockPast;
        private bool isHeadDiscountAmountFor;
        /// <summary>
        /// Protected, so it is visible to derived plug-ins as well as this class.
        /// </summary>
        protected long oldcondition;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base initialization runs before any of this plug-in's own setup.
            base.OnInitialize(e);
            this.IsNeed = GetCustomerPara(base.View);//应付单编辑插件参数初始化
            // 获取当前单据标识
            SFORMID = e.Paramter.FormId;
            // Case-insensitive compare, so "ap_payable" also sets the flag. Any other form id,
            // such as a receivable bill, leaves it false.
            IsApPayable = StringUtils.EqualsIgnoreCase(SFORMID, "AP_Payable");
            // Must come after SFORMID is assigned, because the helper is built for that form id.
            VariableField = new BillVariableFields(this.Context, SFORMID, "", false);
        }

        /// <summary>
        /// Settable from outside the class; this file neither reads nor writes it.
        /// </summary>
        public decimal TotalPayAmountAtMainPlan { get; set; }
        #region private field
        /// <summary>
        /// Private wrapper around the sFormID backing field; OnInitialize writes it from the open
        /// parameters.
        /// </summary>
        private string SFORMID
        {
            get { return this.sFormID; }
            set { this.sFormID = value; }
        }

        /// <summary>
        /// Each of these private properties only reads and writes its backing field, with no checks
        /// or conversions.
        /// </summary>
        private string ORDERIDNAME_P
        {
            get { return this.orderIdName_P; }
            set { this.orderIdName_P = value; }
        }

        private string FMATERIALID_P
        {
            get { return this.fMaterialId_P; }
            set { this.fMaterialId_P = value; }
        }

        private string FORDERENTRYID
        {
            get { return this.fOrderEntryId; }
            set { this.fOrderEntryId = value; }
        }

        private string FORDERSEQ
        {
            get { return this.fOrderSeq; }
            set { this.fOrderSeq = value; }
        }

        private string FORDERENTRYID_P
        {
            get { return this.fOrderEntryId_P; }
            set { this.fOrderEntryId_P = value; }
        }

        private string SRCFORMID
        {
            get { return this.srcFormId; }
            set { this.srcFormId = value; }
        }

        private string SRCENTRYKEY
        {
            get { return this.srcEntryKey; }
            set { this.srcEntryKey = value; }
        }
        #endregion
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // The subsystem key comes from the current view, so the same handler serves any bill
            // form this plug-in is attached to.
            var subSystemKey = ShowMatchRecord.GetSubSystemKey(base.View);
            // The bar item key is upper-cased with the invariant culture, so its original casing
            // does not affect which action is matched.
            ShowMatchRecord.ShowMatchRecordForEdit(e.BarItemKey.ToUpperInvariant(), base.View, subSystemKey);
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Plain assignment, not a logical OR: the helper's result replaces any cancel flag
            // left by the base call. When it returns true, the operation stops before it runs.
            e.Cancel = BaseFunction.ControlUnAuditWhenMatch(this.Context, base.View, e);
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Copy, view and edit openings all return here, so the following step runs only for a
            // brand-new bill.
            if (((DynamicFormOpenParameter)base.View.OpenParameter).Status != OperationStatus.ADDNEW)
            {
                return;
            }
            // Reads the ID of the organization the current session is working in.
            long num = base.Context.CurrentOrganizationInfo.ID;
        }
    }
}
