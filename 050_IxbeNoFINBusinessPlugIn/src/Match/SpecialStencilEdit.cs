/*
 * Runs the special-matching edit page for payable and receivable documents. It builds the debit
 * and credit grid columns at runtime from the match field configuration, loads candidate documents
 * for each side through filter schemes, and sends the rows the user ticks to the special-match
 * service. OnSetBusinessInfo must run before OnSetLayoutInfo, because the layout step reuses
 * Configs and looks up the fields the first step added with suffix D or C. BeforeBindData applies
 * a default or caller-supplied filter, and GetBillData turns it into the DebitDate and CrebitDate
 * dictionaries and the grid rows. Toolbar clicks lead to Match, which checks network-control
 * locks, builds MatchParameters, calls the service, refreshes the rows and commits the locks it
 * took before returning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Match.Object;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// 特殊核销编辑页
    /// </summary>
    [Description("特殊业务核销模版")]
    public class SpecialStencilEdit : MatchPublicBillEdit
    {
        #region 参数
        /// <summary>
        /// Set by InitMaxFDate. It is true when the rows ticked on the two sides together carry
        /// more than one currency id. SetDebitCreditAmount then converts each amount by the row's
        /// exchange rate before comparing it with the range limits.
        /// </summary>
        public bool IsDifCurrency { get; set; }

        /// <summary>
        /// 特殊核销的附加字段
        /// </summary>
        public DateTime _DebitDataTime = DateTime.Now;
        /// <summary>
        /// Load timestamps for the two sides. GetBillData resets them to server time on each load.
        /// When only one side has ticked rows, Match copies that side's time to the other, and then
        /// passes both in MatchParameters.
        /// </summary>
        public DateTime _CreditDataTime = DateTime.Now;
        /// <summary>
        /// Filled only through InitOrgIdRangeInfoDic. It keeps the default DateTime unless the
        /// ticked rows mix currencies, in which case it holds the latest document date among them.
        /// </summary>
        private DateTime _maxDate = new DateTime();
        /// <summary>
        /// Passed to both MatchServiceHelper.GetBillData and SpecialMatch. After each load it is
        /// replaced by the dictionary the service wrote through its ref argument.
        /// </summary>
        private Dictionary<int,string> temptable = new Dictionary<int, string>();//暂存临时表IDS

        /// <summary>
        /// GetBillData compares each credit row's FFromId against these, ignoring case.
        /// </summary>
        private List<string> FormIds = new List<string>() { "AP_PAYBILL", "AP_REFUNDBILL", "AR_RECEIVEBILL", "AR_REFUNDBILL" };
        #endregion
        #region 常量

        /// <summary>
        /// 下拉框
        /// </summary>
        protected string MatchScheme = "FMatchScheme";
        /// <summary>
        /// 等价的应收借单明细
        /// </summary>
        protected string DebitEntryKey = "FDebitEntry";

        /// <summary>
        /// 等价的应收贷单明细
        /// </summary>
        protected string CreditEntryKey = "FCreditEntry";

        /// <summary>
        /// 借方后缀
        /// </summary>
        protected string DebitSuffix = "D";

        /// <summary>
        /// 贷方后缀
        /// </summary>
        protected string CrebitSuffix = "C";

        /// <summary>
        /// 结算组织结账日期
        /// </summary>
        protected Dictionary<long, DateTime> CloseDateInfos = new Dictionary<long, DateTime>();
        /// <summary>
        /// Merged into SetCloseDateValueByOrgID by SetDateValueForOrgID. Start dates are added
        /// after the close dates, so an organisation with no closing keeps its start date as its
        /// earliest usable date.
        /// </summary>
        protected Dictionary<long, DateTime> StartDateInfos = new Dictionary<long, DateTime>();//组织没有结账的情况下，要以组织的启用日期为准
        /// <summary>
        /// 生成导出日期字段标识
        /// </summary>
        protected string FGenDate = "FGenDate";
        //过滤方案需要使用的ID
        protected string sSystemFormID = string.Empty;
        #endregion

        #region 字段

        /// <summary>
        /// Per settlement organisation, the earliest date a generated match document may carry. It
        /// is read by GetManClosDate and SetGenBussinessDate.
        /// </summary>
        private Dictionary<long, DateTime> _closeDateValueByOrgID = new Dictionary<long, DateTime>();

        /// <summary>
        /// Debit-side rows keyed by the entry id the service returns. The grid's hidden FEntryIdD
        /// column holds the same key, so row helpers such as GetSettleOrgIdByRow can look rows up.
        /// </summary>
        private Dictionary<long, MatchBillData> _debitData;
        /// <summary>
        /// Credit-side rows, re-keyed 1..n by GetBillData and UpdateViewData. The hidden FEntryIdC
        /// column stores these keys.
        /// </summary>
        private Dictionary<long, MatchBillData> _creditData;
        /// <summary>
        /// Filters last applied to each side. They stay null until a filter is chosen; GetBillData
        /// returns early and AddSettOrgs skips while they are null.
        /// </summary>
        private FilterParameter _debitFilterPara;
        private FilterParameter _creditFilterPara;
        /// <summary>
        /// Fetched in BeforeBindData and used by NetworkControl as the operation for which mutex
        /// locks are requested.
        /// </summary>
        private FormOperation formOperation;
        /// <summary>
        /// Filled by NetworkControl with the locks it opened, and later passed as a batch to
        /// BatchCommitNetCtrl.
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults;
        /// <summary>
        /// Chosen per toolbar button in BarItemClick (60, 30 or 81) and sent to the service as
        /// MatchMethodID.
        /// </summary>
        private long lMethodID;
        /// <summary>
        /// Copied from the match parameters in Match's finally block, so it reflects the most
        /// recent run. ShowCheckResult displays it.
        /// </summary>
        private IxbeNo.FIN.Core.Object.ARAP.CheckResult CheckResult;
        /// <summary>
        /// Read from the FMatchScheme dropdown at every toolbar click. It is 0 when nothing is
        /// selected; bad-debt handling overrides it with a fixed id.
        /// </summary>
        public long SelectedSchemeId;
        /// <summary>
        /// Match field configuration sorted by ShowSeq. It drives column creation on both sides and
        /// the order in which SetEntityData fills each row.
        /// </summary>
        protected MatchFieldConfig[] Configs;
        /// <summary>
        /// Permission organisations loaded in BeforeBindData, then narrowed by GetOrganization and
        /// reduced to ids in lstSettlesOrgPermissionIDs.
        /// </summary>
        protected List<long> lstOrgPermisinfosAll;
        protected DynamicObjectCollection permissionOrgSettleInfos;
        protected List<long> lstSettlesOrgPermissionIDs;
        /// <summary>
        /// Lower and upper match-amount limits per settlement organisation, loaded by InitOrgInfos.
        /// </summary>
        private Dictionary<long, object> orgMatchRangeFromDic;
        private Dictionary<long, object> orgMatchRangeToDic;
        /// <summary>
        /// One range-check record per settlement organisation, rebuilt from the ticked rows by
        /// InitOrgIdRangeInfoDic.
        /// </summary>
        private Dictionary<SpecialDimensions, SpecialMatchAmountRangeInfo> orgIdRangeInfo;
        /// <summary>
        /// Rebuilt by IsInMatchAmtScope. It holds one line for each organisation whose amounts fall
        /// outside its range.
        /// </summary>
        private StringBuilder sbMessage;

        /// <summary>
        /// 首次进入标志
        /// </summary>
        bool firstEntry = true;

        #endregion

        #region 属性

        /// <summary>
        /// 核销告知信息
        /// </summary>
        protected virtual string TitelInfo
        {
            get
            {
                // Shown in the FIN_SpecialInfo confirmation dialog that IsMatch opens. Derived
                // editors can override it with their own text.
                return ResManager.LoadKDString("特殊业务核销主要处理异常业务的核销，例如：数量不同的单据间的核销；单据尾数的注销等。如果是正常的核销业务，请通过匹配条件核销进行。请确认是否要继续？", "003192000009376", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// The two dictionaries below are the working sets that ResultData, Match and the row
        /// helpers read. GetBillData and UpdateViewData replace them.
        /// </summary>
        protected Dictionary<long, MatchBillData> DebitDate
        {
            get { return this._debitData; }
            set { _debitData = value; }
        }

        protected Dictionary<long, MatchBillData> CrebitDate
        {
            get { return _creditData; }
            set { _creditData = value; }
        }

        protected FilterParameter DebitFilterPara
        {
            set { _debitFilterPara = value; }
            get { return _debitFilterPara; }
        }

        protected FilterParameter CreditFilterPara
        {
            set { _creditFilterPara = value; }
            get { return _creditFilterPara; }
        }

        /// <summary>
        /// These form ids default to the payment variant. A derived editor overrides them to point
        /// filters, the match wizard and bill selection at its own document family.
        /// </summary>
        protected virtual string FilterFromId
        {
            get { return "AP_PayMatchFilter"; }
        }

        protected virtual string MatchWizardFromId
        {
            get { return "AP_PayMatck"; }
        }

        protected virtual string MatchBillSelect
        {
            get { return "AP_MatchBillSelect"; }
        }

        protected virtual string PermissonFormID
        {
            get
            {
                return "AP_PaySpecial";
            }
        }

        /// <summary>
        /// Latest document date among the ticked rows when their currencies differ, otherwise the
        /// default DateTime. It is set by InitOrgIdRangeInfoDic.
        /// </summary>
        public DateTime MaxDate
        {
            get { return _maxDate; }
            set { _maxDate = value; }
        }

        #endregion

        #region 初始化处理

        /// <summary>
        /// 构造
        /// </summary>
        public SpecialStencilEdit()
        {
            // Registers the amount and quantity fields in the base-class lists. OnSetBusinessInfo
            // links these to their currency and unit fields, and CreateGrid gives them precision
            // settings.
            this.AmountFields.Add("FALLAMOUNTFOR");
            this.AmountFields.Add("FNOTAXAMOUNT");
            this.AmountFields.Add("FMATCHNOTAXAMOUNT");
            this.AmountFields.Add("FHADMATCHAMOUNTFOR");
            this.AmountFields.Add("FSPECIALAMOUNTFOR");
            this.QTYFields.Add("FVALUATIONQTY");
            this.QTYFields.Add("FSPECIALQTY");

            // Suffixs order is debit D, then credit C. OnSetBusinessInfo walks them in this order
            // to attach child fields per side.
            this.Suffixs.Add(this.DebitSuffix);
            this.Suffixs.Add(this.CrebitSuffix);
            // Fields with a row setter are excluded from the base-data lookup path in
            // SetEntityData, so their values always go through the base-class setter.
            this.rowValueSetters.Add("FALLAMOUNTFOR", this.SetAmountValue);
            this.rowValueSetters.Add("FVALUATIONQTY", this.SetQtyValue);
            this.rowValueSetters.Add("FNOTAXAMOUNT", this.SetAmountValue);
            this.rowValueSetters.Add("FMATCHNOTAXAMOUNT", this.SetAmountValue);
            this.rowValueSetters.Add("FHADMATCHAMOUNTFOR", this.SetAmountValue);
            this.rowValueSetters.Add("FSPECIALQTY", this.SetQtyValue);
            this.rowValueSetters.Add("FSPECIALAMOUNTFOR", this.SetAmountValue);


        }


        #endregion

        #region 继承基类，重写方法
        /// <summary>
        /// 重写基类的打开方法 
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {

            // The view name passed to the license check falls back to an empty string whenever any
            // part of the metadata chain or the form name is missing.
            base.PreOpenForm(e);
            string view = "";
            if (e.OpenParameter != null
                && e.OpenParameter.FormMetaData != null
                 && e.OpenParameter.FormMetaData.BusinessInfo != null
                 && e.OpenParameter.FormMetaData.BusinessInfo.GetForm() != null
                 && e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name != null)
            {
               view = e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name.ToString();
            }
            LicenseVerifier.CheckViewOnlyOperation(e.Context, view);
        }
        /// <summary>
        /// 初始化默认过滤条件及权限组织
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
          
            // The default filter is applied only once per page. firstEntry blocks it on later
            // binds, while permissions and the operation are reloaded on every bind.
            string formid = this.View.Model.BusinessInfo.GetForm().Id;
            if (this.firstEntry)
            {
                this.firstEntry = false;
                FilterParameter filterPara;
                //从往来关联跳转过来的特殊核销，要带出默认条件。
                if ((formid == "AR_RecSpecial" || formid == "AR_BadDebtLossHandleList")
                && Convert.ToString(this.View.OpenParameter.GetCustomParameter("isBeInvoked")) == "1")
                {
                    // Reached only from the AR_RecSpecial or AR_BadDebtLossHandleList forms when
                    // the caller passed isBeInvoked = 1. It builds a fresh AR_RecMatchFilter
                    // object from the caller's custom parameters.
                    filterPara = new FilterParameter();
                    DynamicObject filter = new DynamicObject(
                        (MetaDataServiceHelper.Load(this.Context, "AR_RecMatchFilter", true) as FormMetadata).BusinessInfo.GetDynamicObjectType());
                    filter["FSETTLEORGID"] = this.View.OpenParameter.GetCustomParameter("settleOrgID");
                    // The debit selection is fixed to the two receivable types. DivFilter later
                    // gives the credit side its own types.
                    filter["FBillSelect"] = "AR_OtherRecAble,AR_receivable";
                    string contactUnitType = Convert.ToString(this.View.OpenParameter.GetCustomParameter("contactUnitType"));
                    filter["FCONTACTUNITTYPE"] = contactUnitType;
                    string currencyID = Convert.ToString(this.View.OpenParameter.GetCustomParameter("currencyID"));
                    // One currency object carrying only id and number is used as both the from and
                    // the to bound, which narrows the filter to that single currency.
                    DynamicObject currency = this.GetDynamicObject("BD_Currency");
                    currency["Id"] = currencyID;
                    currency["Number"] = this.View.OpenParameter.GetCustomParameter("currencyNumber");
                    filter["FCurrencyFrom_Id"] = currencyID;
                    filter["FCurrencyFrom"] = currency;
                    filter["FCurrencyTo_Id"] = currencyID;
                    filter["FCurrencyTo"] = currency;
                    string date = Convert.ToString(this.View.OpenParameter.GetCustomParameter("dateFrom"));
                    DateTime dateFrom;
                    // An empty or unparsable dateFrom parameter falls back to today's date.
                    filter["FDateFrom"] = DateTime.TryParse(date, out dateFrom) ? dateFrom : System.DateTime.Now.Date;
                    if (formid == "AR_RecSpecial")
                    {
                        // AR_RecSpecial uses the multi-contact field. The bad-debt list instead
                        // sets the from and to bounds to the same contact-unit object, loaded by
                        // the contactUnitType form id.
                        filter["FMULCONTACT"] = 1;
                        filter["FCONTACTUNITMUL"] = this.View.OpenParameter.GetCustomParameter("contactUnit");
                    }
                    else
                    {
                        DynamicObject contactUnit = this.GetDynamicObject(contactUnitType);
                        contactUnit["Number"] = this.View.OpenParameter.GetCustomParameter("contactUnit");
                        filter["FCONTACTUNITFrom"] = contactUnit;
                        filter["FCONTACTUNITTo"] = contactUnit;
                    }
                    filterPara.CustomFilter = filter;
                }
                else
                {
                    // All other entries use the form's filter scheme, or the transfer filter;
                    // GetDefaultFilterParamer returns null for unknown forms.
                    filterPara = this.GetDefaultFilterParamer(formid);
                }
                // A null filter skips loading, so both grids stay empty until the user chooses a
                // filter.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterPara))
                {
                    DivFilter(this.View.Model.BusinessInfo.GetForm().Id, filterPara);
                }
            }
            // isRefresh is set by the tbRefresh button. Column hiding is reapplied here for each
            // side that already has a filter; the reload itself happens in AfterBarItemClick.
            if (this.isRefresh)
            {
                if (this.DebitFilterPara != null)
                {
                    HideColoumByFilter("1");

                }
                if (this.CreditFilterPara != null)
                {
                    HideColoumByFilter("-1");
                }

            }
            this.formOperation = MatchServiceHelper.GetMatchFormOperation(this.View.Context, this.View.Model.BusinessInfo.GetForm().Id);

            // The permission item id passed below depends on the form: AR_RecSpecial and
            // AP_PaySpecial use the second value, every other form the first.
            string pkId = "59c5e82ba0344251b3a27d24f7627ea5";
            if (formid == "AR_RecSpecial" || formid== "AP_PaySpecial")
            {
                pkId = "6e44119a58cb4a8e86f6c385e14a17ad";
            }
            // The permission organisations are narrowed by GetOrganization to those whose
            // FORGFUNCTIONS contain 107, and their ids end up in lstSettlesOrgPermissionIDs for
            // the date checks.
            this.lstOrgPermisinfosAll = CommonServiceHelper.GetPermissionOrgIdList(base.Context, this.PermissonFormID,pkId);//权限组织
            this.permissionOrgSettleInfos = this.GetOrganization(this.View.Context, this.lstOrgPermisinfosAll);
            this.lstSettlesOrgPermissionIDs = this.GetSettleOrgsPermissonValue();
            // The FPURPOSEIDD column is hidden only on the bad-debt list form, and only when the
            // business info has that key.
            if (View.BusinessInfo.GetForm().Id == "AR_BadDebtLossHandleList" && View.BusinessInfo.ContainsKey("FPURPOSEIDD"))
            {
                View.GetControl("FPURPOSEIDD").Visible = false;
                
            }
            // The default scheme is picked once. SetMatchScheme sets the flag first, so later
            // binds keep the user's own choice.
            if (!this.setMatchScheme)
            {
                this.SetMatchScheme();
            }
        }

        public bool setMatchScheme = false;
        /// <summary>
        /// Loads the current user's saved settings for the match wizard form, casts them to
        /// Ap_AutoMatchStencil and selects the smallest id among the ticked schemes. For example,
        /// ticked schemes 12 and 7 give 7. With no saved settings or nothing ticked, the dropdown
        /// is left unchanged.
        /// </summary>
        private void SetMatchScheme()
        {
            this.setMatchScheme = true;
            FormMetadata frm = MetaDataServiceHelper.Load(this.Context, this.MatchWizardFromId, true) as FormMetadata;
            IUserParameterService upService = ServiceFactory.GetService<IUserParameterService>(this.Context);
            DynamicObject autoScheme = upService.Load(this.Context, frm.BusinessInfo, this.Context.UserId, this.MatchWizardFromId, "");
            if (autoScheme != null)
            {
                Ap_AutoMatchStencil autoMathcSchme = (Ap_AutoMatchStencil)autoScheme;
                IEnumerable<long> schemeIDS = autoMathcSchme.FMatchSchemeEntryList.Where(r => r.FSelectScheme).Select(r => r.FMatchSchemeID_Id);
                if (schemeIDS.Count() > 0)
                {
                    this.View.Model.SetValue(this.MatchScheme, schemeIDS.Min());
                }
            }
        }
        #endregion

        /// <summary>
        /// 按表单拆分借贷双方的默认过滤条件
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="InitFilter"></param>
        private void DivFilter(string formid, FilterParameter InitFilter)
        {
            // Splits one filter into a debit filter and a credit filter. OtherFilter is a separate
            // copy, so changing its FBillSelect does not touch InitFilter. The debit side always
            // loads before the credit side.
            string sFflterTypes = InitFilter.CustomFilter["FBillSelect"].ToString();
            FilterParameter OtherFilter = ObjectUtils.CreateCopy(InitFilter) as FilterParameter;
            switch (formid)
            {
                case "AR_RecSpecial"://包含两个纯应收 一个退款和收款单
                    {
                        // The check is a substring test on the comma list. If the user's selection
                        // holds a debit type, it stays on the debit side and the credit side gets
                        // the fixed counterpart list; otherwise the selection goes to the credit
                        // side and the debit side gets the fixed list.
                        if (sFflterTypes.Contains("AR_OtherRecAble") || sFflterTypes.Contains("AR_receivable"))
                        {
                            InitFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = "AR_RECEIVEBILL,AR_REFUNDBILL";
                            RefreshBillDataFliter("-1", OtherFilter);
                        }
                        else
                        {
                            InitFilter.CustomFilter["FBillSelect"] = "AR_OtherRecAble,AR_receivable";
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("-1", OtherFilter);
                        }
                        break;
                    }
                case "AP_BillingSpecial":
                    {
                        if (sFflterTypes.Contains("AP_Payable"))
                        {
                            InitFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = "IV_PURCHASEIC,IV_PURCHASEOC,IV_PUREXPINV,IV_PUREXVATIN";
                            RefreshBillDataFliter("-1", OtherFilter);
                        }
                        else
                        {
                            // For example, AP_BillingSpecial with a selection of IV_PURCHASEIC
                            // gives a debit filter of AP_Payable and a credit filter of
                            // IV_PURCHASEIC.
                            InitFilter.CustomFilter["FBillSelect"] = "AP_Payable";
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("-1", OtherFilter);
                        }
                        break;
                    }
                case "AP_PaySpecial":
                    {
                        if (sFflterTypes.Contains("AP_OtherPayable") || sFflterTypes.Contains("AP_Payable"))
                        {
                            InitFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = "AP_PAYBILL,AP_REFUNDBILL";
                            RefreshBillDataFliter("-1", OtherFilter);
                        }
                        else
                        {
                            InitFilter.CustomFilter["FBillSelect"] = "AP_OtherPayable,AP_Payable";
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("-1", OtherFilter);
                        }

                        break;
                    }

                case "AR_BillingSpecial":
                    {
                        if (sFflterTypes.Contains("AR_receivable"))
                        {
                            InitFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = "IV_SALEEXINV,IV_SALEEXVATIN,IV_SALESIC,IV_SALESOC";
                            RefreshBillDataFliter("-1", OtherFilter);
                        }
                        else
                        {
                            InitFilter.CustomFilter["FBillSelect"] = "AR_receivable";
                            RefreshBillDataFliter("1", InitFilter);
                            OtherFilter.CustomFilter["FBillSelect"] = sFflterTypes;
                            RefreshBillDataFliter("-1", OtherFilter);
                        }

                        break;
                    }
                case "AR_BadDebtLossHandleList":
                    {
                        // The bad-debt list loads only the debit side. The credit grid is left
                        // unloaded by this split.
                        InitFilter.CustomFilter["FBillSelect"] = "AR_OtherRecAble,AR_receivable";
                        RefreshBillDataFliter("1", InitFilter);
                        break;
                    }
                // Any other form id loads neither side.
                default:
                    break;
            }
        }
        /// <summary>
        /// Maps each special form to its filter form and returns null for any other id.
        /// </summary>
        private FilterParameter GetDefaultFilterParamer(string formid)
        {
            FilterModel filterModel = new FilterModel(this.Context);
            FormMetadata metadata = null;
            switch (formid)
            {
                case "AR_RecSpecial":
                    {
                        metadata = MetaDataServiceHelper.Load(this.Context, "AR_RecMatchFilter", true) as FormMetadata;
                        break;
                    }
                case "AP_BillingSpecial":
                    {
                        metadata = MetaDataServiceHelper.Load(this.Context, "AP_BillingMatchFilter", true) as FormMetadata;
                        break;
                    }
                case "AP_PaySpecial":
                    {
                        metadata = MetaDataServiceHelper.Load(this.Context, "AP_PayMatchFilter", true) as FormMetadata;
                        break;
                    }

                case "AR_BillingSpecial":
                    {
                        metadata = MetaDataServiceHelper.Load(this.Context, "AR_BillingMatchFilter", true) as FormMetadata;
                        break;
                    }
                case "AR_BadDebtLossHandleList":
                    {
                        metadata = MetaDataServiceHelper.Load(this.Context, "AR_BadDebtLossFilter", true) as FormMetadata;
                        break;
                    }

                default:
                    {
                        return null;
                    }
            }
            BusinessInfo info = metadata.BusinessInfo;
            filterModel.SetContext(this.Context, info, null);
            filterModel.FormId = formid;
            filterModel.GetSchemeList();
            // With no direct-entry scheme, or when that scheme is the default one, the transfer
            // filter is returned. It is null unless the caller passed FTransfer.
            FilterScheme scheme = filterModel.GetNextDirectEnterScheme();
            FilterParameter initFilter = SetTransferFilter(info);

            if (scheme == null || scheme.IsDefault)
            {
                return initFilter;
            }
            // A saved non-default scheme is loaded. A non-empty FTransfer parameter still wins
            // over it, so the settlement organisation and bill numbers from the calling page are
            // kept.
            filterModel.Load(scheme.Id);
            FilterParameter currFilter = filterModel.GetFilterParameter();
            //结算组织能够从往来关联特殊核销过滤方案中带过来。
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FTransfer")))
            {
                return initFilter;
            }
            return currFilter;
        }
        //往来关联进过来特殊核销过滤
        private FilterParameter SetTransferFilter(BusinessInfo info)
        {
            // Builds a filter from the FTransfer caller's parameters (bill types, settlement
            // organisation, bill-number range), or returns null when FTransfer is absent.
            FilterParameter initFilter = null;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FTransfer")))
            {
                initFilter = new FilterParameter();
                DynamicObject tempfilter = new DynamicObject(info.GetDynamicObjectType());
                tempfilter["FBillSelect"] = this.View.OpenParameter.GetCustomParameter("FBillSelect");
                tempfilter["FSETTLEORGID"] = this.View.OpenParameter.GetCustomParameter("FSETTLEORGID");
                tempfilter["FBillNoTo"] = this.View.OpenParameter.GetCustomParameter("FBillNoTo");
                tempfilter["FBillNoFrom"] = this.View.OpenParameter.GetCustomParameter("FBillNoFrom");
                initFilter.CustomFilter = tempfilter;
            }
            return initFilter;
        }

        /// <summary>
        /// 克隆值
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="entryKey"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public Field CloneBaseField(string fieldKey, string entryKey, string suffix, MatchFieldConfig fieldConfig)
        {
            // Clones a field already present in the form metadata and retargets it to the given
            // entry. It takes its captions from the config locales and its key from FieldName plus
            // suffix; for example, FCURRENCYID on the debit side becomes FCURRENCYIDD. The base
            // field must exist under fieldKey, or Clone is called on null.
            Field cloneField = this._businessInfo.GetField(fieldKey).Clone() as Field;
            cloneField.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            foreach (MatchFieldConfigLocale locale in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(locale.LocalId, locale.Name));
            }
            cloneField.Name = name;
            cloneField.FieldName = fieldConfig.FieldName;
            cloneField.FireUpdateEvent = this.FireUpdateEvent(fieldConfig);
            cloneField.Key = fieldConfig.FieldName + suffix;
            cloneField.PropertyName = fieldConfig.FieldName + suffix;
            return cloneField;
        }

        /// <summary>
        /// 克隆样式
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="entryKey"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public FieldAppearance CloneBaseFieldApp(string fieldKey, string entryKey, string suffix, MatchFieldConfig fieldConfig)
        {

            // The width from the config is repeated for every locale. Visible is -1 when
            // IsShowSpecial is "1" and 0x1D (29) otherwise, and CreateGrid hides columns whose
            // Visible is 29. The Field lookup requires OnSetBusinessInfo to have added the
            // suffixed field already.
            FieldAppearance cloneField = this._layoutInfo.GetFieldAppearance(fieldKey).Clone() as FieldAppearance;
            cloneField.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            LocaleValue width = new LocaleValue();
            foreach (MatchFieldConfigLocale locale in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(locale.LocalId, locale.Name));
                width.Add(new KeyValuePair<int, string>(locale.LocalId, fieldConfig.Width.ToString()));
            }
            cloneField.Caption = name;
            cloneField.Width = width;
            cloneField.Locked = this.FieldLocked(fieldConfig);
            cloneField.Visible = fieldConfig.IsShowSpecial.Equals("1") ? -1 : 0x1D;
            cloneField.Key = fieldConfig.FieldName + suffix;
            cloneField.Field = this._businessInfo.GetField(cloneField.Key);
            return cloneField;
        }

        /// <summary>
        /// Field names skipped by both OnSetBusinessInfo and OnSetLayoutInfo, so they never get a
        /// column on either side. A new list is built on every call.
        /// </summary>
        public List<string> VisiableField()
        {
            return new List<string>()
            {
                "FJOINBILLENTRYID",
                "FJOINBILLFID",
                "FJOINRECBILL",
                "FJOINRECEIVBILLNO"
            };
        }

        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Only configurations whose FMatchType equals this page's MatchType are used.
            var fields = MatchServiceHelper.GetMatchFieldConfigs(this.View.Context, string.Format("FMatchType = '{0}' ", this.MatchType));
            this.Configs = fields.OrderBy(r => r.ShowSeq).ToArray();
            // The keys are FieldType codes "1".."6". A config with any other FieldType makes the
            // dictionary indexer below throw KeyNotFoundException.
            this._dictField = new Dictionary<string, Func<string, MatchFieldConfig, Field>>(StringComparer.OrdinalIgnoreCase);
            this._dictField.Add("1", this.CreateIntField);
            this._dictField.Add("2", this.CreateTextField);
            this._dictField.Add("3", this.CreateDateField);
            this._dictField.Add("4", this.CreateBooleanField);
            this._dictField.Add("5", this.CreateDecimalField);
            this._dictField.Add("6", this.CreateDateTimeField);
            // Works on a copy of the opened form's business info, so added fields do not change
            // the shared metadata.
            this._businessInfo = ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData.BusinessInfo) as BusinessInfo;
            // Adds the hidden FEntryIdD and FEntryIdC fields. SetEntityData writes each row's
            // dictionary key into them.
            this._businessInfo.Add(this.CreateIntField(this.DebitEntryKey, "FEntryId"));
            this._businessInfo.Add(this.CreateIntField(this.CreditEntryKey, "FEntryId"));
            foreach (var currFieldConfig in this.Configs)
            {
                if (VisiableField().Contains(currFieldConfig.FieldName))
                    continue;
                // Fields listed in showBaseField are cloned from existing base-data fields; all
                // others are built by type through _dictField. Both branches add one field per
                // side.
                if (this.showBaseField.Contains(currFieldConfig.FieldName))
                {
                    this._businessInfo.Add(this.CloneBaseField(currFieldConfig.FieldName, this.DebitEntryKey, this.DebitSuffix, currFieldConfig));
                    this._businessInfo.Add(this.CloneBaseField(currFieldConfig.FieldName, this.CreditEntryKey, this.CrebitSuffix, currFieldConfig));
                    continue;
                }
                this._businessInfo.Add(this._dictField[currFieldConfig.FieldType].Invoke(this.DebitEntryKey, currFieldConfig));
                this._businessInfo.Add(this._dictField[currFieldConfig.FieldType].Invoke(this.CreditEntryKey, currFieldConfig));
            }
            Field currCurField;
            Field currField;
            // Links each amount and price field to FCURRENCYID plus suffix, each quantity field to
            // FBASICUNITID, and each QTYFieldsByUnit field to FPRICEUNITID. CreateGrid then uses
            // the resulting ControlFieldKey as the editor's precision field. Controlling fields
            // that are absent are skipped.
            foreach (string suffix in this.Suffixs)
            {
                currCurField = this._businessInfo.GetField("FCURRENCYID" + suffix);
                if (currCurField != null)
                {
                    foreach (string fAmountField in this.AmountFields)
                    {
                        currField = this._businessInfo.GetField(fAmountField + suffix);
                        if (currField != null)
                        {
                            currField.ControlFieldKey = "FCURRENCYID" + suffix;
                            currCurField.ChildrenFields.Add(currField);
                        }
                    }

                    foreach (string fPriceField in this.PriceFields)
                    {
                        currField = this._businessInfo.GetField(fPriceField + suffix);
                        if (currField != null)
                        {
                            currField.ControlFieldKey = "FCURRENCYID" + suffix;
                            currCurField.ChildrenFields.Add(currField);
                        }
                    }
                }

                currCurField = this._businessInfo.GetField("FBASICUNITID" + suffix);
                if (currCurField != null)
                {
                    foreach (string fQtyField in this.QTYFields)
                    {
                        currField = this._businessInfo.GetField(fQtyField + suffix);
                        if (currField != null)
                        {
                            currField.ControlFieldKey = "FBASICUNITID" + suffix;
                            currCurField.ChildrenFields.Add(currField);
                        }
                    }
                }

                currCurField = this._businessInfo.GetField("FPRICEUNITID" + suffix);
                if (currCurField != null)
                {
                    foreach (string fQtyField in this.QTYFieldsByUnit)
                    {
                        currField = this._businessInfo.GetField(fQtyField + suffix);
                        if (currField != null)
                        {
                            currField.ControlFieldKey = "FPRICEUNITID" + suffix;
                            currCurField.ChildrenFields.Add(currField);
                        }
                    }
                }
            }



            // The same extended business info is used for both the form and the bill, so later
            // GetField calls with suffixed keys resolve.
            e.BusinessInfo = this._businessInfo;
            e.BillBusinessInfo = this._businessInfo;
        }

        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Relies on Configs and _businessInfo from OnSetBusinessInfo. Appearances are added in
            // the same order and with the same skips, so each field gets a matching appearance.
            this._layoutInfo = ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData.GetLayoutInfo()) as LayoutInfo;
            this._dictFieldApp = new Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>>(StringComparer.OrdinalIgnoreCase);
            this._dictFieldApp.Add("1", this.CreateIntFieldApp);
            this._dictFieldApp.Add("2", this.CreateTextFieldApp);
            this._dictFieldApp.Add("3", this.CreateDateFieldApp);
            this._dictFieldApp.Add("4", this.CreateBooleanFieldApp);
            this._dictFieldApp.Add("5", this.CreateDecimalFieldApp);
            this._dictFieldApp.Add("6", this.CreateDateTimeFieldApp);

            this._layoutInfo.Add(this.CreateIntFieldApp(this.DebitEntryKey, "FEntryId"));
            this._layoutInfo.Add(this.CreateIntFieldApp(this.CreditEntryKey, "FEntryId"));
            foreach (var currFieldConfig in this.Configs)
            {
                if (VisiableField().Contains(currFieldConfig.FieldName))
                    continue;
                if (this.showBaseField.Contains(currFieldConfig.FieldName))
                {
                    this._layoutInfo.Add(this.CloneBaseFieldApp(currFieldConfig.FieldName, this.DebitEntryKey, this.DebitSuffix, currFieldConfig));
                    this._layoutInfo.Add(this.CloneBaseFieldApp(currFieldConfig.FieldName, this.CreditEntryKey, this.CrebitSuffix, currFieldConfig));
                    continue;
                }
                this._layoutInfo.Add(this._dictFieldApp[currFieldConfig.FieldType].Invoke(this.DebitEntryKey, currFieldConfig));
                this._layoutInfo.Add(this._dictFieldApp[currFieldConfig.FieldType].Invoke(this.CreditEntryKey, currFieldConfig));
            }
            e.LayoutInfo = this._layoutInfo;
            e.BillLayoutInfo = this._layoutInfo;

            // The grids are created only after e.LayoutInfo holds the new appearances, because
            // CreateGrid reads the entity appearances from _layoutInfo.
            this.CreateGrid(this.DebitEntryKey, this.DebitSuffix);
            this.CreateGrid(this.CreditEntryKey, this.CrebitSuffix);
        }

        public void CreateGrid(string entryKey, string suffix)
        {
            // The key lists are upper-cased, for example FALLAMOUNTFOR + D becomes FALLAMOUNTFORD.
            // A column is matched only if its dataIndex is upper case too, since List.Contains is
            // case-sensitive.
            string dataIndex = "";
            FieldAppearance fa;
            List<String> qtyFields = new List<String>();
            List<String> amtFields = new List<String>();
            List<String> priceFields = new List<String>();
            foreach (var qtyField in this.QTYFields)
            {
                qtyFields.Add((qtyField + suffix).ToUpperInvariant());
            }
            foreach (var qtyByUnitField in this.QTYFieldsByUnit)
            {
                qtyFields.Add((qtyByUnitField + suffix).ToUpperInvariant());
            }
            foreach (var amtField in this.AmountFields)
            {
                amtFields.Add((amtField + suffix).ToUpperInvariant());
            }
            foreach (var priceField in this.PriceFields)
            {
                priceFields.Add((priceField + suffix).ToUpperInvariant());
            }
            // FIndex serves as both the primary key and the index key of the dynamic list,
            // starting at row 0 with the entity's configured page size.
            var gridJson = ((this._layoutInfo.GetEntityAppearance(entryKey) as ControlAppearance).CreateControl() as JSONObject);
            gridJson.Put("primaryKey", "FIndex");
            gridJson.Put("indexKey", "FIndex");
            gridJson.Put("startRow", 0);
            gridJson.Put("pageSize", this._layoutInfo.GetEntityAppearance(entryKey).PageRows);
            var columns = gridJson["columns"] as JSONArray;
            foreach (JSONObject column in columns)
            {
                if (column.TryGetValue("dataIndex", "", out dataIndex))
                {
                    fa = this._layoutInfo.GetFieldAppearance(dataIndex);
                    if (fa != null)
                    {
                        // Visible 29 is the value CreateFieldApp and CloneBaseFieldApp assign when
                        // IsShowSpecial is not "1".
                        if (fa.Visible == 29)
                        {
                            column.Put("visible", false);
                        }
                        var editor = column["editor"] as JSONObject;
                        // Quantity and amount columns get precision index 1 and price columns
                        // index 2. Both read precision from the field's ControlFieldKey, set in
                        // OnSetBusinessInfo.
                        if (qtyFields.Contains(dataIndex) || amtFields.Contains(dataIndex))
                        {
                            editor.Put("precisionField", fa.Field.ControlFieldKey);
                            editor.Put("precisionIndex", 1);
                        }
                        else if (priceFields.Contains(dataIndex))
                        {
                            editor.Put("precisionField", fa.Field.ControlFieldKey);
                            editor.Put("precisionIndex", 2);
                        }
                    }
                }
            }
            var grid = this.View.GetControl<EntryGrid>(entryKey);
            var dfState = View.GetService<IDynamicFormState>();
            // The form state is told about the call first, then the control receives the same grid
            // JSON.
            dfState.PreInvokeControlMethod(this._layoutInfo.GetEntityAppearance(entryKey),
                "CreateDyanmicList", gridJson);
            grid.InvokeControlMethod("CreateDyanmicList", gridJson, "");
        }

        private Dictionary<string, Func<string, MatchFieldConfig, Field>> _dictField;
        private Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>> _dictFieldApp;
        private BusinessInfo _businessInfo;
        private LayoutInfo _layoutInfo;
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // The scheme id is refreshed at every click, so a Match started later from the
            // confirmation dialog uses the value read at this click.
            DynamicObject schScheme = this.View.Model.GetValue(this.MatchScheme) as DynamicObject;
            this.SelectedSchemeId = schScheme == null ? 0 : Convert.ToInt64(schScheme["Id"]);
            switch (e.BarItemKey)
            {
                case "tbVerify":                                                           // 匹配
                    // On ER_ManualMatch, tbVerify turns FBatchGeneRecord off and tbVerifyS turns
                    // it on. Match reads the flag into BatchGeneRecord.
                    if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch"))
                    {
                        this.View.Model.SetValue("FBatchGeneRecord", false);
                    }
                    // lMethodID becomes 60 unless MatchType is "5" on a form other than
                    // ER_ManualMatch; in that case the value from an earlier click stays.
                    if (MatchType != "5" || (MatchType == "5" && Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch")))
                    {
                        this.lMethodID = 60;
                    }
                    // Because && binds tighter than ||, the ER_MatchWizard branch counts only on
                    // the ER_ManualMatch form. For these wizards a match without a selected scheme
                    // is refused.
                    if (this.MatchWizardFromId == "AP_PayMatck"
                     || this.MatchWizardFromId == "AP_BillingMatck"
                     || this.MatchWizardFromId == "AR_Matck"
                     || this.MatchWizardFromId == "AR_BillingMatck"
                     || this.MatchWizardFromId == "ER_MatchWizard" && Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch")
                      )
                    {
                        if (this.SelectedSchemeId == 0)
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("请选择核销方案", "003192000022643", SubSystemType.FIN), MessageBoxType.Notice);
                            return;
                        }
                    }
                    this.Match();
                    break;
                case "tbVerifyS":                                                           // 融合匹配（特殊匹配）
                    if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch"))
                    {
                        this.View.Model.SetValue("FBatchGeneRecord", true);
                    }
                    // The checks run in this order: amount range, organisation consistency for
                    // merged records, scheme selection, then the confirmation dialog.
                    this.lMethodID = 30;
                    // On failure, sbMessage holds one line per organisation outside its range,
                    // built by IsInMatchAmtScope.
                    if (!this.IsInMatchAmtScop())
                    {
                        this.View.ShowWarnningMessage(this.sbMessage.ToString());
                        return;
                    }
                    if (this.MatchWizardFromId == "AP_PayMatck"
                      || this.MatchWizardFromId == "AR_Matck")
                    {
                        if (this.IsSameOrgAndBatchRecord())
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("选择的核销单据存在结算组织不一致的情况，不能合并产生同一核销记录！", "003192000038823", SubSystemType.FIN));
                            return;
                        }
                    }
                    if (this.MatchWizardFromId == "AP_PayMatck"
                     || this.MatchWizardFromId == "AP_BillingMatck"
                     || this.MatchWizardFromId == "AR_Matck"
                     || this.MatchWizardFromId == "AR_BillingMatck"
                     || this.MatchWizardFromId == "ER_MatchWizard" && Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch")
                     )
                    {
                        if (this.SelectedSchemeId == 0)
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("请选择核销方案", "003192000022643", SubSystemType.FIN), MessageBoxType.Notice);
                            return;
                        }
                    }
                    // IsMatch returns false when it opens the confirmation dialog. In that case
                    // Match runs later from ShowFormResult, only if the user confirms.
                    if (!this.IsMatch())
                    {
                        return;
                    }
                    this.Match();
                    break;
                case "tbBDHandle":
                    {
                        // Bad-debt handling builds orgIdRangeInfo directly, without range limits,
                        // so IsSameOrgAndBatchRecord has data to read. It then matches with the
                        // fixed scheme id 20008.
                        this.lMethodID = 81;
                        this.isBadDebt = true;//坏账收回 单据带出老的标品
                        // 判断选择的单据是否是同一个结算组织+业务类型+币别
                        InitOrgIdRangeInfoDic();

                        if (this.MatchWizardFromId == "AP_PayMatck"
                          || this.MatchWizardFromId == "AR_Matck")
                        {
                            if (this.IsSameOrgAndBatchRecord())
                            {
                                this.View.ShowErrMessage(ResManager.LoadKDString("选择的核销单据存在结算组织不一致的情况，不能合并产生同一核销记录！", "003192000038823", SubSystemType.FIN));
                                return;
                            }
                        }
                        SelectedSchemeId = 20008;
                        this.Match();
                        break;
                    }
                case "tbUpFilter":
                    this.ShowFilterBill("1");
                    break;
                case "tbRefresh":
                    // Only sets the flag here. AfterBarItemClick reloads both sides, and
                    // GetBillData clears the flag.
                    this.isRefresh = true;
                    break;
                case "tbDownFilter":
                    this.ShowFilterBill("-1");
                    break;
                case "tbViewCheckResult":
                    this.ShowCheckResult();
                    break;
                case "tbViewMatchLog":
                    ShowMatchLog(true);
                    break;
                case "tbViewMatchBill":
                    ShowMatchLog(false);
                    break;
            }
        }

        /// <summary>
        /// Empty hook for the two log buttons; derived editors supply the behaviour.
        /// </summary>
        protected virtual void ShowMatchLog(bool bLog)
        {

        }

        private bool isRefresh = false;

        /// <summary>
        /// 默认的报表功能去掉了，需要重写这里实现
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // Both sides reload with their stored filters. A side without a filter only gets its
            // timestamp reset by GetBillData.
            base.AfterBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbRefresh":
                    GetBillData("1", this._debitFilterPara);
                    GetBillData("-1", this._creditFilterPara);
                    break;

            }
        }

        /// <summary>
        /// Hook called by ResultData for each row that network control did not block, so derived
        /// editors can copy extra grid values into the bill data.
        /// </summary>
        protected virtual void ResultRowData(MatchBillData data, DynamicObject enrtyData, string suffix) { }

        /// <summary>
        /// 检查核销时的金额是否在设置范围内
        /// </summary>
        /// <returns></returns>
        private bool IsInMatchAmtScop()
        {
            // Without a system form id no ranges are loaded and every selection passes.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.sSystemFormID))
            {
                return true;
            }
            InitOrgInfos();
            return IsInMatchAmtScope();
        }


        /// <summary>
        /// 在进入核销之前根据结算组织数量和币别数量判断出哪些数据要合并，哪些数据不用合并创建记录
        /// </summary>
        /// <returns></returns>
        private bool IsSameOrgAndBatchRecord()
        {
            // Returns true, which blocks the match, only when merged record generation is on and
            // the ticked rows span more than one settlement organisation. orgIdRangeInfo holds one
            // key per organisation, so its key count equals the number of organisations.
            bool isBatchGeneRecord = BillExtension.GetValue<bool>(View.Model.DataObject, "FBatchGeneRecord", false);
            List<long> listOrg = orgIdRangeInfo.Keys.Select(p => p.SettleOrgID).ToList();

            if (isBatchGeneRecord && listOrg != null && listOrg.Count > 1)
                return true;
            return false;
        }

        #region 初始化组织各维度对应的核销金额范围信息

        /// <summary>
        /// 初始化所有维度的核销金额范围信息
        /// </summary>
        private void InitOrgInfos()
        {
            // 初始化结果集OrgIdRangeInfo
            this.InitOrgIdRangeInfoDic();
            // 初始化 核销金额上限和下限 字典
            this.orgMatchRangeFromDic = this.GetOrgMatchRangeDic(this.sSystemFormID, "MatchRangeFrom");
            // orgIdRangeInfo must already be rebuilt, because GetOrgMatchRangeDic reads its
            // organisation ids to query the limits.
            this.orgMatchRangeToDic = this.GetOrgMatchRangeDic(this.sSystemFormID, "MatchRangeTo");

            //未设置上下限时的默认范围
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch"))
            {
                // On ER_ManualMatch a limit stored as 0 means unset. A lower limit of 0 becomes
                // -10 and an upper limit of 0 becomes 10, giving a default range of -10..10.
                if (this.orgMatchRangeFromDic != null && this.orgMatchRangeFromDic.Count() > 0)
                {
                    // Keys are copied with ToList, because assigning to the dictionary while
                    // enumerating its live key collection would throw.
                    foreach (var key in this.orgMatchRangeFromDic.Keys.ToList())
                    {
                        if (Convert.ToDecimal(this.orgMatchRangeFromDic[key]) == 0)
                            this.orgMatchRangeFromDic[key] = -10;
                    }
                }

                if (this.orgMatchRangeToDic != null && this.orgMatchRangeToDic.Count() > 0)
                {
                    foreach (var key in this.orgMatchRangeToDic.Keys.ToList())
                    {
                        if (Convert.ToDecimal(this.orgMatchRangeToDic[key]) == 0)
                            this.orgMatchRangeToDic[key] = 10;
                    }
                }
            }
            // 设置每个SpecialMatchAmountRangeInfo实体的上下限
            this.SetMatchRangeToRangeInfoDic();
        }

        /// <summary>
        /// 判断取出的记录金额是否在设置的范围内
        /// </summary>
        /// <returns></returns>
        private bool IsInMatchAmtScope()
        {
            // Every organisation record computes its own verdict and message, using the ER variant
            // on ER_ManualMatch. The check passes only when no record refused, that is when
            // nothing was appended.
            this.sbMessage = new StringBuilder();
            bool isErFlag = Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch");
            foreach (SpecialDimensions dimEntity in this.orgIdRangeInfo.Keys)
            {
                if (isErFlag)
                {
                    this.orgIdRangeInfo[dimEntity].SetMessageForERUse();
                }
                else
                {
                    // 通过获取的源单借贷方差额、设置的界限范围判断是否要进行核销
                    this.orgIdRangeInfo[dimEntity].SetMessage();
                }

                if (!this.orgIdRangeInfo[dimEntity].BAllowMatch)
                {
                    this.sbMessage.AppendLine(this.orgIdRangeInfo[dimEntity].SMessage);
                }
            }
            return this.sbMessage.Length == 0;
        }

        /// <summary>
        /// 获取组织核销金额上下限字典
        /// </summary>
        /// <param name="system"></param>
        /// <param name="sRange"></param>
        /// <returns></returns>
        private Dictionary<long, object> GetOrgMatchRangeDic(string system, string sRange)
        {
            // The returned dictionary is keyed by settlement organisation id.
            // SetMatchRangeToRangeInfoDic indexes it for every organisation in orgIdRangeInfo, so
            // each one must be present.
            List<long> lStartOrgIds = this.orgIdRangeInfo.Keys.Select(p => p.SettleOrgID).ToList();
            //key 为结算组织id
            Dictionary<long, object> orgMatchRangeFromOrToDic = new Dictionary<long, object>();
            orgMatchRangeFromOrToDic = SystemParameterServiceHelper.GetParamter(base.Context, lStartOrgIds, 0, system, sRange);
            return orgMatchRangeFromOrToDic;
        }

        /// <summary>
        /// 初始化组织对象信息
        /// </summary>
        private void InitOrgIdRangeInfoDic()
        {
            // MaxDate is computed first, because it also sets IsDifCurrency, which
            // SetDebitCreditAmount reads while the debit rows and then the credit rows are added.
            this.MaxDate = InitMaxFDate();
            // 用于保存组织及对应的金额上下限信息，key为组织id
            this.orgIdRangeInfo = new Dictionary<SpecialDimensions, SpecialMatchAmountRangeInfo>();
            this.InitOrgIdRangeInfoDicBySuffix(this.DebitSuffix);
            this.InitOrgIdRangeInfoDicBySuffix(this.CrebitSuffix);
        }

        //多币情况下,用截止日期最大的日期来获取数据
        //有单据是多币的情况下才使用截止日期最大日期
        private DateTime InitMaxFDate()
        {
            // Compares the currency ids of all ticked rows, debit first and then credit. For
            // example, debit [1, 1] and credit [2] set IsDifCurrency at the credit row. Only in
            // that case is the latest FDateD/FDateC among the ticked rows returned; otherwise the
            // default DateTime is returned.
            DateTime dt = new DateTime();
            this.IsDifCurrency = false;
            DynamicObjectCollection dyDebitCol = this.View.Model.DataObject[this.DebitEntryKey] as DynamicObjectCollection;
            DynamicObjectCollection dyCreditCol = this.View.Model.DataObject[this.CreditEntryKey] as DynamicObjectCollection;
            var listD = (from r in dyDebitCol
                         where Convert.ToBoolean(r["FTheIsMatchD"])
                         select r["FCURRENCYIDD_Id"]).ToList();
            var listC = (from r in dyCreditCol
                         where Convert.ToBoolean(r["FTheIsMatchC"])
                         select r["FCURRENCYIDC_Id"]).ToList();
            long currentId = 0;
            #region 判断币别是否相同，币别不同采用截止日期最大值

            foreach (long item in listD)
            {
                if (currentId == 0)
                {
                    currentId = item;
                }
                else
                {
                    if (currentId != item)
                    {
                        this.IsDifCurrency = true;
                        break;
                    }
                }
            }
            if (!this.IsDifCurrency)
            {
                foreach (long item in listC)
                {
                    if (currentId == 0)
                    {
                        currentId = item;
                    }
                    else
                    {
                        if (currentId != item)
                        {
                            this.IsDifCurrency = true;
                            break;
                        }
                    }
                }
            }
            #endregion
            if (this.IsDifCurrency)
            {
                List<object> listDDate;
                List<object> listCDate;
                listDDate = (from r in dyDebitCol
                             where Convert.ToBoolean(r["FTheIsMatchD"])
                             select r["FDateD"]).ToList();

                listCDate = (from r in dyCreditCol
                             where Convert.ToBoolean(r["FTheIsMatchC"])
                             select r["FDateC"]).ToList();
                foreach (DateTime date in listDDate)
                {
                    if (date.CompareTo(dt) > 0)
                    {
                        dt = date;
                    }
                }
                foreach (DateTime date in listCDate)
                {
                    if (date.CompareTo(dt) > 0)
                    {
                        dt = date;
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 判断参与核销金额是否在设置的上下限范围内，并保存符合条件的结果
        /// </summary>
        private void InitOrgIdRangeInfoDicBySuffix(string Suffix)
        {
            // Walks the grid rows of one side and feeds each ticked row's signed match amount into
            // its organisation's record. For example, org 100 rows of 50 with direction 1 and 30
            // with direction -1 add 50 and then -30.
            string tableKey = string.Empty;
            // 记录表体行数
            int entryCount;
            // 遍历所有行，获取数据。
            tableKey = (Suffix == this.DebitSuffix) ? this.DebitEntryKey : this.CreditEntryKey;
            entryCount = this.View.Model.GetEntryRowCount(tableKey);
            long lOrgId = 0;
            string SettleOrgName = string.Empty;
            long CurrencyId = 0;
            string CurrencyName = string.Empty;
            decimal dTheMatchAmount = 0;
            DateTime date = new DateTime();
            long exchangeTypeId = 0;//汇率类型
            decimal sExchangeRate = 0;
            long localCurId = 0;

            for (int i = 0; i < entryCount; i++)
            {
                if (this.IsSelectedRow(i, Suffix))
                {
                    //计算核销金额时，借贷金额都用正数来进行判断
                    lOrgId = this.GetSettleOrgIdByRow(i, Suffix);
                    SettleOrgName = this.GetSettleOrgNameByRow(i, Suffix);
                    CurrencyId = this.GetCurrencyIdByRow(i, Suffix);
                    CurrencyName = this.GetCurrencyNameByRow(i, Suffix);
                    dTheMatchAmount = this.GetTheMatchAmountByRow(i, Suffix) * this.GetAmountDirByRow(i, Suffix);
                    exchangeTypeId = this.GetExchangeTypeByRow(i, Suffix);

                    sExchangeRate = this.GetExchangeByRow(i, Suffix);
                    localCurId = this.GetLocalCurByRow(i, Suffix);
                    date = this.GetDateByRow(i, Suffix);

                    // 如果结算组织不存在维度信息，则新建
                    if (!this.orgIdRangeInfo.Keys.Any(p => p.SettleOrgID == lOrgId))
                    {
                        SpecialDimensions SpecialDimensionsEntity = new SpecialDimensions(lOrgId);
                        this.orgIdRangeInfo.Add(SpecialDimensionsEntity, new SpecialMatchAmountRangeInfo(lOrgId, SettleOrgName, CurrencyId, CurrencyName));
                        SetDebitCreditAmount(Suffix, dTheMatchAmount, lOrgId, CurrencyId, exchangeTypeId, localCurId, sExchangeRate, date);
                        orgIdRangeInfo[SpecialDimensionsEntity].SMatchType = this.MatchType;
                    }
                    else
                    {
                        SetDebitCreditAmount(Suffix, dTheMatchAmount, lOrgId, CurrencyId, exchangeTypeId, localCurId, sExchangeRate, date);
                    }
                }
            }
        }
        /// <summary>
        /// When currencies are mixed, the amount is multiplied by the row's exchange rate and
        /// rounded to the AmountDigits of currenyId. For example, 100 at rate 6.5 with 2 digits
        /// gives 650.00. The suffix decides whether it counts as debit or credit.
        /// </summary>
        private void SetDebitCreditAmount(string suffix, decimal dTheMatchAmt, long lOrgId, long currenyId, long exchangetypeid, long localcurid, decimal srate, DateTime date)
        {
            SpecialDimensions SpecialDimensions = this.orgIdRangeInfo.Keys.Where(p => p.SettleOrgID == lOrgId).FirstOrDefault();
            if (IsDifCurrency)
            {

                dTheMatchAmt = srate * dTheMatchAmt;
                DynamicObject dyCurrency = FINCommonFunc.GetDynamicObject(Context, currenyId, "BD_Currency");
                dTheMatchAmt = Math.Round(dTheMatchAmt, Convert.ToInt32(dyCurrency["AmountDigits"]));
            }

            if (suffix == this.DebitSuffix)
            {
                this.orgIdRangeInfo[SpecialDimensions].SetDebitAmount(dTheMatchAmt);
            }
            else
            {
                this.orgIdRangeInfo[SpecialDimensions].SetCreditAmount(dTheMatchAmt);
            }

        }

        /// <summary>
        /// 设置核销金额范围,目前判断范围是绝对值大小，当需要判断差额范围时需要修改此方法
        /// </summary>
        private void SetMatchRangeToRangeInfoDic()
        {
            // Copies the lower and upper limit of each record's settlement organisation onto the
            // record, converted to decimal.
            foreach (SpecialDimensions SpecialDimensionsEntity in this.orgIdRangeInfo.Keys)
            {
                this.orgIdRangeInfo[SpecialDimensionsEntity].DAllowMatchAmtFrom = Convert.ToDecimal(this.orgMatchRangeFromDic[SpecialDimensionsEntity.SettleOrgID]);
                this.orgIdRangeInfo[SpecialDimensionsEntity].DAllowMatchAmtTo = Convert.ToDecimal(this.orgMatchRangeToDic[SpecialDimensionsEntity.SettleOrgID]);
            }
        }

        /// <summary>
        /// 根据行判断是否被选中
        /// </summary>
        /// <param name="iRow">行号</param>
        /// <param name="sDOrC"></param>
        /// <returns></returns>
        private bool IsSelectedRow(int iRow, string sDOrC)
        {
            // A row is ticked when FTheIsMatchD or FTheIsMatchC is true.
            return Convert.ToBoolean(View.Model.GetValue("FTheIsMatch" + sDOrC, iRow));
        }

        private long GetSettleOrgIdByRow(int iRow, string sDOrC)
        {
            // The hidden FENTRYID value is the key SetEntityData wrote, so it indexes DebitDate or
            // CrebitDate directly.
            long iEntryId = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return (sDOrC == DebitSuffix) ? DebitDate[iEntryId].SettOrgId : CrebitDate[iEntryId].SettOrgId;
        }

        private long GetCurrencyIdByRow(int iRow, string sDOrC)
        {
            DynamicObject currency = View.Model.GetValue("FCURRENCYID" + sDOrC, iRow) as DynamicObject;
            return Convert.ToInt64(currency["Id"].ToString());
        }

        private long GetExchangeTypeByRow(int iRow, string sDOrC)
        {
            long iEntryId = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return (sDOrC == DebitSuffix) ? Convert.ToInt64(DebitDate[iEntryId].FieldValues["FEXCHANGETYPE"]) : Convert.ToInt64(CrebitDate[iEntryId].FieldValues["FEXCHANGETYPE"]);
        }

        private decimal GetExchangeByRow(int iRow, string sDOrC)
        {
            long iEntryId = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return (sDOrC == DebitSuffix) ? Convert.ToDecimal(DebitDate[iEntryId].FieldValues["FEXCHANGERATE"]) : Convert.ToDecimal(CrebitDate[iEntryId].FieldValues["FEXCHANGERATE"]);
        }

        private DateTime GetDateByRow(int iRow, string sDOrC)
        {
            long iEntryId = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return (sDOrC == DebitSuffix) ? Convert.ToDateTime(DebitDate[iEntryId].FieldValues["FDate"]) : Convert.ToDateTime(CrebitDate[iEntryId].FieldValues["FDate"]);
        }

        private long GetLocalCurByRow(int iRow, string sDOrC)
        {
            long iEntryId = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return (sDOrC == DebitSuffix) ? Convert.ToInt64(DebitDate[iEntryId].FieldValues["FLOCALCURRID"]) : Convert.ToInt64(CrebitDate[iEntryId].FieldValues["FLOCALCURRID"]);
        }

        private string GetCurrencyNameByRow(int iRow, string sDOrC)
        {
            DynamicObject currency = View.Model.GetValue("FCURRENCYID" + sDOrC, iRow) as DynamicObject;
            return currency["Name"].ToString();
        }
        private string GetSettleOrgNameByRow(int iRow, string sDOrc)
        {
            return Convert.ToString(View.Model.GetValue("FSETTLEORGID" + sDOrc, iRow));
        }

        private decimal GetTheMatchAmountByRow(int iRow, string sDOrC)
        {
            return Convert.ToDecimal(View.Model.GetValue("FTheMatchAmount" + sDOrC, iRow));
        }

        /// <summary>
        /// 获取核销时，正方向需要通过单据自身的金额方向在获取一遍方向，如果获取的单据金额方向是正，则返回1，否则返回-1
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="sDOrC"></param>
        /// <returns></returns>
        private int GetAmountDirByRow(int iRow, string sDOrC)
        {
            // Returns 1 only when FIsAmtOpposite is "0". Any other value, including a missing one
            // (Convert.ToString gives an empty string), returns -1.
            long iEntryId = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            string IsAmtOpposite = (sDOrC == DebitSuffix) ? Convert.ToString(DebitDate[iEntryId].FieldValues["FIsAmtOpposite"]) : Convert.ToString(CrebitDate[iEntryId].FieldValues["FIsAmtOpposite"]);
            return IsAmtOpposite == "0" ? 1 : -1;
        }

        #endregion

        /// <summary>
        /// 判断是否先弹出提示信息，如果不需要，则返回true
        /// </summary>
        /// <returns></returns>
        private bool IsMatch()
        {
            // Loads the user's settings for the FIN_SpecialInfo form, keyed by this page's form
            // id. A load failure is swallowed and treated as no settings.
            FormMetadata Fmetadata = MetaDataServiceHelper.GetFormMetaData(this.View.Context, "FIN_SpecialInfo");
            DynamicObject dyObj = null;
            try
            {
                dyObj = UserParamterServiceHelper.Load(this.Context, Fmetadata.BusinessInfo, this.Context.UserId, "FIN_SpecialInfo", this.View.Model.BusinessInfo.GetForm().Id);
            }
            catch (Exception)
            { }
            // Unless the user has ticked FDownNoRemind, a modal dialog with TitelInfo opens and
            // false is returned, so BarItemClick stops and the callback decides.
            if (dyObj == null || !Convert.ToBoolean(((IxbeNo.FIN.Core.Match.SpecialInfo)dyObj).FDownNoRemind))
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "FIN_SpecialInfo";
                showParameter.OpenStyle.ShowType = ShowType.Modal;
                showParameter.CustomParams.Add("FromId", View.Model.BusinessInfo.GetForm().Id);
                showParameter.CustomParams.Add("TitelInfo", this.TitelInfo);
                this.View.ShowForm(showParameter, new Action<FormResult>(ShowFormResult));
                return false;
            }
            else
            {
                return true;
            }
        }

        protected void ShowFormResult(FormResult returnData)
        {
            // Match runs only when the dialog returns a value that converts to true.
            if (returnData.ReturnData != null && Convert.ToBoolean(returnData.ReturnData))
            {
                this.Match();
            }
        }

        /// <summary>
        /// Network checks run first. ResultData then copies each row's tick into the bill data and
        /// unticks blocked rows, so the counts below cover only rows that may be matched.
        /// </summary>
        private void Match()
        {
            // 获取网控
            Dictionary<long, bool> networkControl = this.NetworkControl();
            //获取单据转销
            List<string> writeOffNetworkControl = this.WriteOffNetworkControl();
            List<Dictionary<long, MatchBillData>> datas = new List<Dictionary<long, MatchBillData>>();
            //1、进行网控判断，并打印错误信息
            IOperationResult netWorkOpResult = new OperationResult();
            if (this.DebitDate != null)
            {
                ResultData(DebitDate, this.DebitEntryKey, this.DebitSuffix, networkControl, writeOffNetworkControl, netWorkOpResult);
                datas.Add(DebitDate);
            }
            if (this.CrebitDate != null)
            {
                ResultData(CrebitDate, this.CreditEntryKey, this.CrebitSuffix, networkControl, writeOffNetworkControl, netWorkOpResult);
                datas.Add(CrebitDate);
            }
            long DebitCount = 0;
            long CreditCount = 0;
            if (this.DebitDate != null)
            {
                // Counts are taken from TheIsMatch in the dictionaries, not from the grid, after
                // ResultData has synchronised them.
                DebitCount = DebitDate.Values.Where(r => r.TheIsMatch).ToList().Count;
            }
            if (this.CrebitDate != null)
            {
                CreditCount = CrebitDate.Values.Where(r => r.TheIsMatch).ToList().Count;
            }
            // With no ticked rows left, network errors are shown if any exist, otherwise a
            // "nothing selected" notice. The locks are still committed before returning.
            if (DebitCount == 0 && CreditCount == 0)
            {
                //如果网控有错误信息就打印否则提示
                if (netWorkOpResult.ValidationErrors.Count > 0)
                {
                    ShowMessage(netWorkOpResult);
                }
                else
                {
                    String sMessageInfo = ResManager.LoadKDString("没有选择数据，请重新选择。", "003192000022408", SubSystemType.FIN);
                    this.View.ShowMessage(sMessageInfo);
                }
                //提交网控
                CommitNetworkControl();
                return;
            }
            else
            {
                // When only one side has ticked rows, its load time is copied to the empty side,
                // so both DataTime parameters carry a real load time.
                if (DebitCount == 0)
                {
                    this._DebitDataTime = this._CreditDataTime;
                }
                else if (CreditCount == 0)
                {
                    this._CreditDataTime = this._DebitDataTime;
                }
            }
            //限制数据量
            String sMessageInf;
            // Each side is limited to 5000 ticked rows; for example, 5001 debit rows with 10
            // credit rows are refused.
            if (DebitCount > 5000 || CreditCount > 5000)
            {
                sMessageInf = ResManager.LoadKDString("所选参与核销的借方or贷方单据超过5000条，不能进行核销。", "003192000022409", SubSystemType.FIN);
                this.View.ShowMessage(sMessageInf);
                //提交网控
                CommitNetworkControl();
                return;
            }

            // 添加参数
            MatchParameters para = new MatchParameters();
            para.MatchType = this.MatchType;
            para.SpecialMatch = true;
            para.UserId = View.Context.UserId;
            para.MatchFromId = this.MatchWizardFromId;
            // FBatchGeneRecord defaults to false when the field is absent, and the generation date
            // comes from FGenDate.
            para.BatchGeneRecord = BillExtension.GetValue<bool>(View.Model.DataObject, "FBatchGeneRecord", false);
            para.GenBillDate = Convert.ToDateTime(View.Model.GetValue(this.FGenDate));
            para.MatchMethodID = this.lMethodID;
            para.IsBadDebt = this.isBadDebt;//过滤坏账的数据 
            para.DebitDataTime = this._DebitDataTime;
            para.CreditDataTime = this._CreditDataTime;
            if (this.MatchWizardFromId == "AP_PayMatck"
                        || this.MatchWizardFromId == "AP_BillingMatck"
                        || this.MatchWizardFromId == "AR_Matck"
                        || this.MatchWizardFromId == "AR_BillingMatck"
                        || this.MatchWizardFromId == "ER_MatchWizard" && Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch")
                        )
            {
                // The scheme list is sent only for the same wizard ids that required a scheme in
                // BarItemClick.
                para.SelectedSchemeId = new List<object>() { SelectedSchemeId };
            }
            // Only MatchType "2" and "4" read FchkIsNoAddBill.
            if (this.MatchType == "2" || this.MatchType == "4")
            {
                // 是否不创建核销记录
                para.IsNoAddBill = Convert.ToBoolean(this.View.Model.GetValue("FchkIsNoAddBill"));
            }
            if (datas.Count == 0)
            {
                return;
            }
            try
            {
                // The blocked-row errors gathered before the call are appended to the service
                // result, so one message shows both.
                IOperationResult result = MatchServiceHelper.SpecialMatch(this.View.Context, para, datas, temptable);
                result.ValidationErrors.AddRange(netWorkOpResult.ValidationErrors);
                this.ShowMessage(result);
                try
                {
                    //核销方式处理
                    bool blnF7Refresh = true;
                    // When the IsRealizedMatch profile value is "1", MatchType is "1" or "3", and
                    // the service returned a result, the rows are updated in place from the match
                    // log instead of reloading both grids.
                    DynamicObjectCollection profileResult =
                    MatchServiceHelper.GetSystemprofile(this.View.Context, "IsRealizedMatch");
                    if (profileResult.Count > 0
                        && (para.MatchType == "1" || para.MatchType == "3")
                        && profileResult[0]["FVALUE"].ToString().Equals("1"))
                    {
                        //如果需要实时变更前置一笔记录的核销金额
                        if (result.OperateResult != null && result.OperateResult.Count > 0)
                        {
                            this.UpdateMatchDataAndView
                                (this.View.Context, datas, result.OperateResult[0].Number, para.MatchType);
                            blnF7Refresh = false;
                        }
                    }
                    if (blnF7Refresh)
                    {
                        this.GetBillData("1", this._debitFilterPara);
                        this.GetBillData("-1", this._creditFilterPara);
                    }
                }
                catch (Exception)
                {
                    // Any failure in the in-place update or the reload falls back to a full reload
                    // of both sides.
                    this.GetBillData("1", this._debitFilterPara);
                    this.GetBillData("-1", this._creditFilterPara);
                }
                finally
                {
                    // datas holds the same dictionaries that UpdateViewData edits, so rows it
                    // removed as fully written off are no longer passed to the hook.
                    this.AfterMatchProcess(datas.SelectMany(r => r.Values).Where(a => a.TheIsMatch).Select(p => p).ToList(), para);
                }
            }
            catch (Exception ex)
            {
                // Exceptions whose message contains "ERR:" are shown to the user; all others are
                // rethrown as KDException with the same message.
                if (ex.Message.Contains("ERR:"))
                {
                    this.View.ShowErrMessage(ex.Message);
                }
                else
                {
                    throw new KDException("", ex.Message);
                }
            }
            finally
            {
                // Runs even when the service throws, so the check result and the lock commit
                // always follow a service call.
                CheckResult = para.CheckResult;
                //提交网控
                CommitNetworkControl();
            }
        }

        /// <summary>
        /// 解决特殊核销重复反审核问题（原因：核销方式属于实时变更前置一笔记录的核销金额，没有考虑种核销方式下记录更新后，update单据从查询界面上重新获取后更新数据）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="datas"></param>
        /// <param name="matchids"></param>
        /// <param name="matchtype"></param>
        public void UpdateMatchDataAndView(Context ctx, List<Dictionary<long, MatchBillData>> datas, string matchids, string matchtype)
        {
            // matchtype "1" reads T_AP_PAYMATCHLOGENTRY and any other value reads
            // T_AR_RECMACTHLOGENTRY, using the number of the first operate result.
            string entryname = matchtype == "1" ? "T_AP_PAYMATCHLOGENTRY" : "T_AR_RECMACTHLOGENTRY";
            DynamicObjectCollection matchdata = MatchServiceHelper.GetMatchData(ctx, matchids, entryname);
            if (datas != null && datas.Count > 0)
            {
                // Match adds the debit dictionary before the credit one. With both sides present
                // datas[0] is debit and datas[1] is credit; with one side present it is datas[0].
                if (this.DebitDate != null && this.CrebitDate != null)
                {
                    this.DebitDate = this.UpdateViewData(datas[0], matchdata, "FDebitEntry", "D");
                    this.CrebitDate = this.UpdateViewData(datas[1], matchdata, "FCreditEntry", "C");
                }
                else if (this.DebitDate != null && this.CrebitDate == null)
                {
                    this.DebitDate = this.UpdateViewData(datas[0], matchdata, "FDebitEntry", "D");
                }
                else if (this.DebitDate == null
                    && this.CrebitDate != null)
                {
                    this.CrebitDate = this.UpdateViewData(datas[0], matchdata, "FCreditEntry", "C");
                }
            }
        }

        /// <summary>
        /// 特殊核销更新单据的未核销金额
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="matchData"></param>
        /// <param name="billdir"></param>
        /// <param name="dirkey"></param>
        /// <returns></returns>
        public Dictionary<long, MatchBillData> UpdateViewData
            (Dictionary<long, MatchBillData> sourceData, DynamicObjectCollection matchData, string billdir, string dirkey)
        {
            // Ticked rows are matched to log entries by bill number and bill id. The row id must
            // also match, except for AR_OtherRecAble rows: the skip condition reduces to "not
            // AR_OtherRecAble and row id differs".
            List<KeyValuePair<long, MatchBillData>> selectedData = sourceData.Where(r => r.Value.TheIsMatch).ToList();
            bool completed = false;
            foreach (var eachdata in selectedData)
            {
                foreach (var matchdata in matchData)
                {
                    if (eachdata.Value.BillNo.Equals(matchdata["FSRCBILLNO"]))
                    {
                        if (matchdata["FSRCBILLID"].ToString().Equals
                            (eachdata.Value.BillId.ToString()))
                        {
                            if ((eachdata.Value.FromId == "AR_OtherRecAble"
                                || !eachdata.Value.EntryId.ToString().Equals(matchdata["FSRCROWID"].ToString()))
                                && (eachdata.Value.FromId != "AR_OtherRecAble")
                                )
                                continue;
                            // A row whose written-off amount equals its planned amount and has
                            // nothing left unwritten is removed. Any other row keeps its place
                            // with updated amounts; for example, plan 1000 and written 400 give an
                            // unwritten amount of 600 and a current match amount of 0.
                            if (Convert.ToDecimal(matchdata["FWRITTENOFFAMOUNTFOR"].ToString())
                                 == Convert.ToDecimal(matchdata["FPLANAMOUNTFOR"].ToString())
                                 && Convert.ToDecimal(matchdata["FNOTWRITTENOFFAMOUNTFOR"].ToString()) == 0)
                            {
                                sourceData.Remove(eachdata.Key);
                                completed = true;
                            }
                            else
                            {
                                sourceData[eachdata.Key].WriteMatchAmount = Convert.ToDecimal(matchdata["FWRITTENOFFAMOUNTFOR"].ToString());
                                sourceData[eachdata.Key].NoWriteMatchAmount = Convert.ToDecimal(matchdata["FPLANAMOUNTFOR"].ToString())
                                    - Convert.ToDecimal(matchdata["FWRITTENOFFAMOUNTFOR"].ToString());
                                sourceData[eachdata.Key].TheMatchAmount = 0;
                            }
                        }
                    }
                }
            }
            // After removals the remaining rows are re-keyed 1..n in enumeration order, and
            // SetEntityData rewrites the grid so the hidden entry ids match the new keys.
            if (completed)
            {
                Dictionary<long, MatchBillData> tempSourceData = new Dictionary<long, MatchBillData>();
                int i = 1;
                foreach (var items in sourceData.Values)
                {
                    tempSourceData.Add(i, items);
                    i++;
                }
                sourceData = tempSourceData;
            }
            this.SetEntityData(billdir, dirkey, sourceData);
            return sourceData;
        }

        /// <summary>
        /// 提供重写方法，以写入特殊核销完成之后的业务处理对象
        /// <param name="MatchDatas">参与特殊核销的数据集合</param>
        /// <param name="para">核销参数</param>
        /// </summary>
        public virtual void AfterMatchProcess(List<MatchBillData> MatchDatas, MatchParameters para)
        { }

        /// <summary>
        /// 进行网控判断
        /// </summary>
        private Dictionary<long, bool> NetworkControl()
        {
            // Collects the distinct settlement organisations from both side filters. The service
            // flags each one; for every organisation flagged false a mutex lock is requested, and
            // the flag becomes true when the lock could not be started. A true flag therefore
            // means blocked.
            List<long> orgs = new List<long>();
            // 借方是否有数据
            this.AddSettOrgs(orgs, this._debitFilterPara);
            // 贷方是否有数据
            this.AddSettOrgs(orgs, this._creditFilterPara);

            Dictionary<long, bool> networkControlResults = MatchServiceHelper.MatchNetworkControl(View.Context, orgs, MatchType);
            FormMetadata metadata = MetaDataServiceHelper.Load(Context, this.View.BillBusinessInfo.GetForm().Id, true) as FormMetadata;
            List<FormOperation> formOperations = new List<FormOperation>();
            formOperations.Add(formOperation);

            this.networkCtrlResults = new List<NetworkCtrlResult>();
            foreach (long iOrgId in orgs)
            {
                // ResultData later indexes this dictionary by each row's settlement organisation,
                // so every loaded row's organisation has to come from the filters' FSETTLEORGID
                // lists.
                if (!networkControlResults[iOrgId])
                {
                    NetworkCtrlResult ret = NetControlServiceHelper.GetMutexOperationNetCtlResult(View.Context, metadata, formOperation, formOperations, iOrgId.ToString());
                    this.networkCtrlResults.Add(ret);
                    networkControlResults[iOrgId] = !ret.StartSuccess;
                }
            }

            return networkControlResults;
        }


        /// <summary>
        /// 判断是否存在写完转销的单据!
        /// </summary>
        private List<String> WriteOffNetworkControl()
        {
            List<String> result = new List<String>();
            // Reads the network-control records of the write-off lock object and splits the
            // returned text on commas. ResultData compares the items with BillId + "_" + FromId;
            // for example, bill 1001 of AR_receivable must appear as "1001_AR_receivable".
            string sql = @"SELECT FID FROM T_BAS_NETWORKCTRLOBJECT where FMETAOBJECTID ='ARAP_MatchLockRecord_Temp' and FTYPE='100'";
            string billNos = NetControlServiceHelper.GetZXRecordBillNOFromNetControl(Context, sql, null);
            result = billNos.Split(',').ToList();
            return result;
        }

        /// <summary>
        /// 提交网控
        /// </summary>
        private void CommitNetworkControl()
        {
            // Nothing is committed when NetworkControl has not run on this page.
            if (this.networkCtrlResults == null)
            {
                return;
            }
            NetControlServiceHelper.BatchCommitNetCtrl(Context, this.networkCtrlResults);
        }

        private void AddSettOrgs(List<long> orgs, FilterParameter filterPara)
        {
            if (filterPara == null)
            {
                return;
            }

            // FSETTLEORGID holds a comma list of ids; for example, "1,2,2" adds 1 and 2 once each.
            string settleOrgStr = filterPara.CustomFilter["FSETTLEORGID"].ToString();
            string[] settleOrgStrs = settleOrgStr.Split(',');
            foreach (string strOrgId in settleOrgStrs)
            {
                long orgId = Convert.ToInt64(strOrgId);
                if (!orgs.Any(p => p == orgId))
                {
                    orgs.Add(orgId);
                }
            }
        }

        private void ResultData(Dictionary<long, MatchBillData> datas,
            string enrtyKey, string suffix,
            Dictionary<long, bool> networkControl,
            List<String> writeOffNetworkControl,
            IOperationResult result)
        {
            // Walks the grid rows rather than the dictionary, mapping each row to its bill data
            // through the hidden FEntryId column.
            DynamicObjectCollection entityData = this.View.Model.DataObject[enrtyKey] as DynamicObjectCollection;
            foreach (DynamicObject newEntry in entityData)
            {
                long id = Convert.ToInt64(newEntry["FEntryId" + suffix]);
                MatchBillData md = datas[id];
                // Only ticked rows raise an error. A row in a blocked organisation or in a
                // write-off lock is unticked in the data and reported as a fatal validation error
                // with the row's entry id.
                if (networkControl[md.SettOrgId] && Convert.ToBoolean(newEntry["FTheIsMatch" + suffix]))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo(
                        "",
                        "",
                        0,
                        0,
                        id.ToString(),
                          string.Format(ResManager.LoadKDString("单据【{0}】所在的结算组织正在核销中！", "003192000009377", SubSystemType.FIN), md.BillNo),
                         ResManager.LoadKDString("核销失败", "003192000009378", SubSystemType.FIN),
                        ErrorLevel.FatalError));
                    md.TheIsMatch = false;
                }
                else if (writeOffNetworkControl.Contains(md.BillId + "_" + md.FromId) && Convert.ToBoolean(newEntry["FTheIsMatch" + suffix]))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo(
                        "",
                        "",
                        0,
                        0,
                        id.ToString(),
                        string.Format(ResManager.LoadKDString("单据【{0}】正在转销中，不允许特殊核销！", "003192000024575", SubSystemType.FIN), md.BillNo),
                         ResManager.LoadKDString("核销失败", "003192000009378", SubSystemType.FIN),
                        ErrorLevel.FatalError));
                    md.TheIsMatch = false;
                }
                else
                {
                    // Unblocked rows take their tick state from the grid. For MatchType "1" to "4"
                    // the abstract is copied too, and an empty abstract becomes a single space.
                    md.TheIsMatch = Convert.ToBoolean(newEntry["FTheIsMatch" + suffix]);

                    if (MatchType == "1" || MatchType == "3" || MatchType == "2" || MatchType == "4")
                    {
                        md.FieldValues["FAbstract"] = newEntry["FAbstract" + suffix] == null ? " " : newEntry["FAbstract" + suffix];
                    }

                    this.ResultRowData(md, newEntry, suffix);
                }
            }
        }

        /// <summary>
        /// 弹出过滤方案
        /// </summary>
        /// <param name="billDirection"></param>
        protected virtual void ShowFilterBill(string billDirection)
        {
            // The bad-debt list always uses AR_BadDebtLossFilter; other forms use FilterFromId.
            FilterShowParameter showPara = new FilterShowParameter();
            if (this.View.Model.BusinessInfo.GetForm().Id == "AR_BadDebtLossHandleList")
            {
                showPara.FormId = "AR_BadDebtLossFilter";
            }
            else
            {
                showPara.FormId = this.FilterFromId;
            }
            // Each side gets its own cache id (_up or _down after the page id), so the two filter
            // dialogs keep separate state.
            if (StringUtils.EqualsIgnoreCase(billDirection, "1"))
            {
                showPara.OpenStyle.CacheId = string.Format("{0}{1}", this.View.PageId, "_up");
            }
            else
            {
                if (StringUtils.EqualsIgnoreCase(billDirection, "-1"))
                {
                    showPara.OpenStyle.CacheId = string.Format("{0}{1}", this.View.PageId, "_down");
                }
            }
            showPara.ParentPageId = this.View.PageId;
            //自定义参数传递
            showPara.CustomParams.Add("MtachType", this.MatchType);
            showPara.CustomParams.Add("BillDirection", billDirection);
            showPara.CustomComplexParams.Add("Business", this._businessInfo);
            showPara.CustomComplexParams.Add("LayoutInfo", this._layoutInfo);

            this.View.ShowForm(showPara, delegate(FormResult result)
            {
                Object returnData = result.ReturnData;
                if (returnData is FilterParameter)
                {
                    FilterParameter fp = returnData as FilterParameter;
                    // If the returned filter has FSynchFilterOtherBill set, both sides are
                    // re-split through DivFilter; otherwise only the side that opened the dialog
                    // is reloaded.
                    if (fp.CustomFilter.DynamicObjectType.Properties.Contains("FSynchFilterOtherBill")
                        && Convert.ToBoolean(fp.CustomFilter["FSynchFilterOtherBill"]))
                    {
                        this.DivFilter(this.View.Model.BusinessInfo.GetForm().Id, fp);
                    }
                    else
                    {
                        this.RefreshBillData(billDirection, fp);
                    }
                }
            });
        }

        /// <summary>
        /// Stores the filter for its side and recalculates the generation date before loading, so
        /// the date minimum reflects the organisations in the new filter.
        /// </summary>
        protected virtual void RefreshBillData(string billDirection, FilterParameter filterPara)
        {
            if (billDirection.Equals("1"))
            {
                this._debitFilterPara = filterPara;
            }
            else
            {
                this._creditFilterPara = filterPara;
            }
            SetGenBussinessDate();
            this.GetBillData(billDirection, filterPara);
            this.HideColoumByFilter(billDirection);
        }

        /// <summary>
        /// Same as RefreshBillData but without recalculating the generation date. DivFilter uses it
        /// during the initial load.
        /// </summary>
        protected virtual void RefreshBillDataFliter(string billDirection, FilterParameter filterPara)
        {
            if (billDirection.Equals("1"))
            {
                this._debitFilterPara = filterPara;
            }
            else
            {
                this._creditFilterPara = filterPara;
            }
            this.GetBillData(billDirection, filterPara);
            this.HideColoumByFilter(billDirection);
        }
        /// <summary>
        /// The debit side changes column visibility only when the scheme lists visible columns. The
        /// tick column is made visible again afterwards, because SetFiledVisible hides every field
        /// of the entry first.
        /// </summary>
        private void HideColoumByFilter(string billDirection)
        {
            List<ColumnField> fieldList;
            List<Field> fdlist;
            if (billDirection.Equals("1"))
            {
                fieldList = this.GetFilterByColumnSetting(this._debitFilterPara, this.DebitSuffix);
                fdlist = this._businessInfo.GetEntryEntity(this.DebitEntryKey).Fields;
                if (!ListUtils.IsEmpty(fieldList))
                {
                    this.SetFiledVisible(fieldList, fdlist);

                }
                this.View.GetControl("FTheIsMatchD").Visible = true;
            }
            else
            {
                fieldList = this.GetFilterByColumnSetting(this._creditFilterPara, this.CrebitSuffix);
                fdlist = this._businessInfo.GetEntryEntity(this.CreditEntryKey).Fields;
                switch (this.View.Model.BusinessInfo.GetForm().Id)
                {
                    case "AR_RecSpecial"://包含两个纯应收 一个退款和收款单
                    case "AR_BadDebtLossHandleList":
                        // On AR_RecSpecial and the bad-debt list, the credit columns are rewritten
                        // unless the page was invoked (isBeInvoked = 1) with an empty column list.
                        // Otherwise an empty list hides every credit column except the tick column
                        // restored below.
                        if (!(Convert.ToString(this.View.OpenParameter.GetCustomParameter("isBeInvoked")) == "1"
                           && ListUtils.IsEmpty(fieldList)))
                        {
                            this.SetFiledVisible(fieldList, fdlist);

                        }
                        break;
                    default:
                        if (!ListUtils.IsEmpty(fieldList))
                        {
                            this.SetFiledVisible(fieldList, fdlist);
                        }
                        break;
                }
                this.View.GetControl("FTheIsMatchC").Visible = true;
            }
        }

        /// <summary>
        /// 根据过滤方案配置的字段隐藏字段
        /// </summary>
        /// <param name="filterPara"></param>
        private List<ColumnField> GetFilterByColumnSetting(FilterParameter filterPara, string suffix)
        {
            // Parses the scheme's ColumnSetting JSON array. Each column gets key F plus the side
            // suffix and is visible when V is 1 or V is absent. Only visible columns with a key
            // are returned; for example, {"F":"FBILLNO","V":1} on the credit side gives FBILLNOC.
            List<ColumnField> result = new List<ColumnField>();
            if (filterPara.SchemeEntity != null && filterPara.SchemeEntity.ColumnSetting != null)
            {
                JSONArray cols = new JSONArray(filterPara.SchemeEntity.ColumnSetting);
                for (int i = 0; i < cols.Count; i++)
                {
                    Dictionary<string, object> col = (Dictionary<string, object>)cols[i];
                    ColumnField field = new ColumnField();

                    if (col.ContainsKey("F"))
                    {
                        field.Key = DictionaryUtils.GetString(col, "F") + suffix;
                    }

                    if (col.ContainsKey("V"))
                    {
                        field.Visible = ((int)col["V"] == 1);
                    }
                    else
                    {
                        field.Visible = true;
                    }

                    field.ColIndex = i;

                    if (field.Visible && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Key))
                    {
                        result.Add(field);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Hides every field of the entry, then shows only the listed columns, so a control is
        /// needed for each listed key.
        /// </summary>
        private void SetFiledVisible(List<ColumnField> fieldList, List<Field> fdList)
        {
            foreach (Field fd in fdList)
            {
                this.View.GetControl(fd.Key).Visible = false;
            }
            foreach (ColumnField cf in fieldList)
            {
                this.View.GetControl(cf.Key).Visible = true;
            }
        }

        /// <summary>
        /// Passed to the service as IsBadDebt when matching; tbBDHandle sets it. GetBillData
        /// computes its own flag from the form id instead.
        /// </summary>
        protected bool isBadDebt = false; // 判断查询的数据是否要带出老版本的数据

        /// <summary>
        /// 获取单据数据
        /// </summary>
        /// <param name="billDirection"></param>
        /// <param name="filterPara"></param>
        protected virtual void GetBillData(string billDirection, FilterParameter filterPara)
        {
            // The side's load time is reset before the null-filter check, so even a side without a
            // filter gets a fresh timestamp.
            string entryKey = "";
            string suffix = "";
            if (billDirection.Equals("1"))
            {
                entryKey = this.DebitEntryKey;
                suffix = this.DebitSuffix;
                this._DebitDataTime = TimeServiceHelper.GetSystemDateTime(Context);
            }
            else
            {
                entryKey = this.CreditEntryKey;
                suffix = this.CrebitSuffix;
                this._CreditDataTime = TimeServiceHelper.GetSystemDateTime(Context);
            }
            if (filterPara == null)
            {
                return;
            }
            List<BaseDataTempTable> baseDataTempTable = null;
            // Base-data permission temp tables for this form are handed to the service, which
            // applies them when selecting documents.
            baseDataTempTable = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.GetBaseDataTempTable(this.View.Context, this.View.BusinessInfo.GetForm().Id);

            MatchParameters para = new MatchParameters();
            para.MatchType = this.MatchType;
            para.BillDirection = billDirection;
            para.SelectBillFromId = this.MatchBillSelect;
            para.SpecialMatch = true;
            para.FilterFromId = this.FilterFromId;
            para.IsBadDebt = this.View.BusinessInfo.GetForm().Id == "AR_BadDebtLossHandleList" ? true : false;
            para.baseDataTempTable = baseDataTempTable;
            Dictionary<int, string> tempTableIds = new Dictionary<int, string>();
            // The service returns new temp-table ids through tempTableIds. They replace temptable
            // and are passed again on the next load and in SpecialMatch.
            var data = MatchServiceHelper.GetBillData(this.View.Context, para, filterPara, ref tempTableIds, temptable);
            temptable = tempTableIds;
            List<long> rvofurnEntryList = new List<long>();
            if (billDirection.Equals("1"))
            {
                this.DebitDate = data;
                this.SetEntityData(entryKey, suffix, data);
            }
            else
            {
                //贷方数据都显示为负数
                foreach (var item in data)
                {
                    // Credit rows store their FEntryId negated in the bill data.
                    item.Value.FieldValues["FEntryId"] = -Convert.ToInt64(item.Value.FieldValues["FEntryId"]);
                    long iPurcharorgId = Convert.ToInt64(item.Value.FieldValues["FPAYORGID"]);
                    if (iPurcharorgId > 0)
                    {
                        long iSettleOrgId = Convert.ToInt64(item.Value.FieldValues["FSETTLEORGID"]);
                        string formId = item.Value.FieldValues["FFromId"].ToString();
                        if (!iPurcharorgId.Equals(iSettleOrgId) && FormIds.Any(p => StringUtils.EqualsIgnoreCase(p, formId)))
                        {
                            rvofurnEntryList.Add(Convert.ToInt64(item.Key));//明细行标识
                        }
                    }
                }
                // Credit rows are re-keyed 1..n; for example, rows keyed 501, 502 and 507 become
                // 1, 2 and 3. The grid and GetSettleOrgIdByRow use these keys.
                Dictionary<long, MatchBillData> temp = new Dictionary<long, MatchBillData>();
                int i = 1;
                foreach (var item in data)
                {
                    temp.Add(i, item.Value);
                    i++;
                }
                this.CrebitDate = temp;
                this.SetEntityData(entryKey, suffix, temp);
            }
            // Clearing the flag here ends a refresh cycle started by tbRefresh.
            this.isRefresh = false;
        }

        /// <summary>
        /// 根据具体值设置实体值
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="entitySuffix"></param>
        /// <param name="datas"></param>
        private void SetEntityData(string entityKey, string entitySuffix, Dictionary<long, MatchBillData> datas)
        {
            // First preloads the base data for showBaseField columns whose config FieldType is
            // "1". It collects each distinct id that is not empty or "0" and loads the objects
            // from cache in one call per field, so rows do not trigger lookups one by one.
            if (datas == null)
            {
                return;
            }
            Dictionary<string, Dictionary<long, DynamicObject>> tmpBaseData = new Dictionary<string, Dictionary<long, DynamicObject>>();

            foreach (string baseDataFieldName in this.showBaseField)
            {
                string key = baseDataFieldName + entitySuffix;
                BaseDataField baseDataField = this.View.Model.BillBusinessInfo.GetField(key) as BaseDataField;
                if (baseDataField == null)
                    continue;
                MatchFieldConfig fieldConfig = this.Configs.FirstOrDefault(item => item.FieldName == baseDataFieldName && item.FieldType == "1");
                if (fieldConfig == null || tmpBaseData.ContainsKey(baseDataFieldName))
                    continue;
                tmpBaseData.Add(baseDataFieldName, new Dictionary<long, DynamicObject>());
                List<object> pks = new List<object>();
                foreach (MatchBillData billData in datas.Values)
                {
                    object value = billData.FieldValues[baseDataFieldName];
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) && Convert.ToString(value) != "0" && !pks.Contains(value))
                    {
                        pks.Add(value);
                    }
                }
                if (pks.Count > 0)
                {
                    DynamicObject[] datasTmp = BusinessDataServiceHelper.LoadFromCache(this.Context, pks.ToArray(), baseDataField.RefFormDynamicObjectType);
                    if (datasTmp != null && datasTmp.Count() > 0)
                    {
                        foreach (DynamicObject item in datasTmp)
                        {
                            tmpBaseData[baseDataFieldName].AddWithoutExists(Convert.ToInt64(item["Id"]), item);
                        }
                    }
                }
            }

            // The grid is cleared and paging reset before rows are created in one batch, one per
            // dictionary entry, in enumeration order.
            this.View.Model.DeleteEntryData(entityKey);
            this.View.GetEntryState(entityKey).CurrentPageIndex = 0;
            // 已经将显示到界面上的对象置空，不用担心重复发生的操作
            int data_Index = 0;
            View.Model.BeginIniti();//加开启初始化状态
            if (datas.Count > 0)
            {
                this.View.Model.BatchCreateNewEntryRow(entityKey, datas.Count);
            }
            foreach (var data in datas)
            {
                // SelectReverse runs before any value is written, and the row's dictionary key
                // goes into the hidden FEntryId column so helpers can find the data again.
                this.SelectReverse(data.Value);
                this.View.Model.SetValue("FEntryId" + entitySuffix, data.Key, data_Index);
                foreach (var fieldConfig in this.Configs)
                {
                    var key = fieldConfig.FieldName + entitySuffix;
                    // Preloaded base-data columns without a row setter get both the object and its
                    // _Id. When the id was not found in the preload, the column stays empty. All
                    // other columns go through SetRowDate.
                    if (!this.rowValueSetters.ContainsKey(fieldConfig.FieldName)
                        && this.showBaseField.Contains(fieldConfig.FieldName)
                        && tmpBaseData.ContainsKey(fieldConfig.FieldName))
                    {
                        if (tmpBaseData[fieldConfig.FieldName].ContainsKey(Convert.ToInt64(data.Value.FieldValues[fieldConfig.FieldName])))
                        {
                            this.View.Model.SetValue(key, tmpBaseData[fieldConfig.FieldName][Convert.ToInt64(data.Value.FieldValues[fieldConfig.FieldName])], data_Index);
                            this.View.Model.SetValue(key + "_Id", data.Value.FieldValues[fieldConfig.FieldName], data_Index);
                        }
                        continue;
                    }
                    this.SetRowDate(key, fieldConfig.FieldName, fieldConfig.ShowName, data_Index, data.Value.FieldValues);
                }
                data_Index++;
            }
            // Sum fields are zeroed and redrawn before SetSumFieldValue lets a derived editor fill
            // in new totals.
            foreach (var eachField in this.sumField)
            {
                this.View.Model.SetValue(eachField + entitySuffix, 0);
                this.View.UpdateView(eachField + entitySuffix);
            }
            this.SetSumFieldValue(entitySuffix, datas);
            View.Model.EndIniti();
            View.UpdateView(entityKey);
        }

        /// <summary>
        /// 配置累加单据体字段的合计值
        /// </summary>
        /// <param name="entitySuffix"></param>
        /// <param name="datas"></param>
        protected virtual void SetSumFieldValue(string entitySuffix, Dictionary<long, MatchBillData> datas) { }
        /// <summary>
        /// 需要汇总的数据的处理！
        /// </summary>
        /// <param name="data"></param>
        protected virtual void SelectReverse(MatchBillData data) { }
        /// <summary>
        /// 设置数量的核销剩余数量 = 合同数量+特殊核销数量
        /// </summary>
        /// <param name="key">字段Key</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="data">单行的数据</param>
        /// <param name="row">行</param>
        protected void SetWriteQtyValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Only when the row has FSpecialQTY is the shown quantity the field value plus the
            // special quantity, scaled with FBASICUNITIDDigits. For example, 10 and 2.5 give 12.5.
            // Without it the raw value is copied.
            if (data.DynamicObjectType.Properties.ContainsKey("FSpecialQTY"))
            {
                decimal data_Qty = Convert.ToDecimal(data[fieldName])
                    + Convert.ToDecimal(data["FSpecialQTY"]);
                object result = this.GetValueWithScale(data_Qty, Convert.ToInt16(data["FBASICUNITIDDigits"]));
                this.View.Model.SetValue(key, result, row);
                this.View.Model.SetValue(key + "", data_Qty, row);
            }
            else
            {
                this.View.Model.SetValue(key, data[fieldName], row);
            }
        }

        /// <summary>
        /// 设置金额的未核销金额
        /// </summary>
        /// <param name="key">字段Key</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="data">单行的数据</param>
        /// <param name="row">行</param>
        protected void SetWriteAmountValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Only when the row has FSpecialAmountFor is the shown amount the field value plus the
            // special amount, scaled with FAmountDigits. Without it the raw value is copied.
            if (data.DynamicObjectType.Properties.ContainsKey("FSpecialAmountFor"))
            {
                decimal data_AmountFor = Convert.ToDecimal(data[fieldName])
                    + Convert.ToDecimal(data["FSpecialAmountFor"]);
                object result = this.GetValueWithScale(data_AmountFor, Convert.ToInt16(data["FAmountDigits"]));
                this.View.Model.SetValue(key, result, row);
                this.View.Model.SetValue(key + "", data_AmountFor, row);
            }
            else
            {
                this.View.Model.SetValue(key, data[fieldName], row);
            }
        }

        #region 创建字段方法
        /// <summary>
        /// A config with a ShowName gets a text field instead of an integer field.
        /// CreateIntFieldApp makes the same choice, so field and appearance types match.
        /// </summary>
        private Field CreateIntField(string entryKey, MatchFieldConfig fieldConfig)
        {
            Field result;
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
            {
                result = new IntegerField();
            }
            else
            {
                result = new TextField();
            }
            this.CreateField(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// Builds the hidden entry-id field for a side, with no config; the suffix comes from
        /// comparing entryKey with DebitEntryKey.
        /// </summary>
        private IntegerField CreateIntField(string entryKey, string fieldName)
        {
            IntegerField result = new IntegerField();
            result.EntityKey = entryKey;
            if (entryKey.Equals(this.DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                result.Key = fieldName + this.DebitSuffix;
                result.PropertyName = fieldName + this.DebitSuffix;
            }
            else
            {
                result.Key = fieldName + this.CrebitSuffix;
                result.PropertyName = fieldName + this.CrebitSuffix;
            }
            return result;
        }

        private Field CreateDecimalField(string entryKey, MatchFieldConfig fieldConfig)
        {
            // Decimal columns use precision 23 and scale 10, with ZeroShow set to 1.
            DecimalField result = new DecimalField();
            this.CreateField(entryKey, fieldConfig, result);
            result.FieldPrecision = 23;
            result.ZeroShow = 1;
            result.FieldScale = 10;
            return result;
        }

        private Field CreateTextField(string entryKey, MatchFieldConfig fieldConfig)
        {
            TextField result = new TextField();
            // Only FABSTRACT, compared in upper case, gets an edit length of 255.
            if (fieldConfig.FieldName.ToUpperInvariant().Equals("FABSTRACT"))
            {
                result.Editlen = 255;
            }
            this.CreateField(entryKey, fieldConfig, result);
            return result;
        }

        private Field CreateDateField(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateField result = new DateField();
            this.CreateField(entryKey, fieldConfig, result);
            return result;

        }

        private Field CreateDateTimeField(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateTimeField result = new DateTimeField();
            this.CreateField(entryKey, fieldConfig, result);
            return result;
        }

        private Field CreateBooleanField(string entryKey, MatchFieldConfig fieldConfig)
        {
            CheckBoxField result = new CheckBoxField();
            this.CreateField(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// Any entry key other than DebitEntryKey, compared ignoring case, gets the credit suffix.
        /// </summary>
        private void CreateField(string entryKey, MatchFieldConfig fieldConfig, Field field)
        {
            field.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            foreach (MatchFieldConfigLocale locale in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(locale.LocalId, locale.Name));
            }
            field.Name = name;
            field.FieldName = fieldConfig.FieldName;
            field.FireUpdateEvent = this.FireUpdateEvent(fieldConfig);
            if (entryKey.Equals(this.DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldConfig.FieldName + this.DebitSuffix;
                field.PropertyName = fieldConfig.FieldName + this.DebitSuffix;
            }
            else
            {
                field.Key = fieldConfig.FieldName + this.CrebitSuffix;
                field.PropertyName = fieldConfig.FieldName + this.CrebitSuffix;
            }

        }

        /// <summary>
        /// 创建Int型的FieldAppearance
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        private FieldAppearance CreateIntFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            FieldAppearance result;
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
            {
                result = new IntegerFieldAppearance();
            }
            else
            {
                result = new TextFieldAppearance();
            }
            this.CreateFieldApp(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// 创建Int型的FieldAppearance
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private FieldAppearance CreateIntFieldApp(string entryKey, string fieldName)
        {
            // The entry-id column is locked with -1 and hidden with 0x1D, which CreateGrid treats
            // as invisible.
            FieldAppearance result = new IntegerFieldAppearance();
            result.EntityKey = entryKey;
            result.Locked = -1;
            result.Visible = 0x1D;
            if (entryKey.Equals(this.DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                result.Key = fieldName + this.DebitSuffix;
            }
            else
            {
                result.Key = fieldName + this.CrebitSuffix;
            }
            result.Field = this._businessInfo.GetField(result.Key);
            return result;
        }

        /// <summary>
        /// 创建Decimal型的FieldAppearance
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        private FieldAppearance CreateDecimalFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            DecimalFieldAppearance result = new DecimalFieldAppearance();
            this.CreateFieldApp(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// 创建文本型的FieldAppearance
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        private FieldAppearance CreateTextFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            TextFieldAppearance result = new TextFieldAppearance();
            this.CreateFieldApp(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// 创建Date型的FieldAppearance
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        private FieldAppearance CreateDateFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateFieldAppearance result = new DateFieldAppearance();
            this.CreateFieldApp(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// 创建DateTime型的FieldAppearance
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        private FieldAppearance CreateDateTimeFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateTimeFieldAppearance result = new DateTimeFieldAppearance();
            this.CreateFieldApp(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// 创建布尔型的的FieldAppearance
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        private FieldAppearance CreateBooleanFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            CheckBoxFieldAppearance result = new CheckBoxFieldAppearance();
            this.CreateFieldApp(entryKey, fieldConfig, result);
            return result;
        }

        /// <summary>
        /// 创建字段外观节点的共用方法
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="fieldConfig"></param>
        /// <param name="field"></param>
        private void CreateFieldApp(string entryKey, MatchFieldConfig fieldConfig, FieldAppearance field)
        {
            // Mirrors CreateField for the appearance. The final Field lookup needs the field
            // OnSetBusinessInfo added under the same suffixed key.
            field.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            LocaleValue width = new LocaleValue();
            foreach (MatchFieldConfigLocale locale in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(locale.LocalId, locale.Name));
                width.Add(new KeyValuePair<int, string>(locale.LocalId, fieldConfig.Width.ToString()));
            }
            field.Caption = name;
            field.Width = width;
            field.Locked = this.FieldLocked(fieldConfig);
            field.Visible = fieldConfig.IsShowSpecial.Equals("1") ? -1 : 0x1D; //如果不是1，则隐藏
            if (entryKey.Equals(this.DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldConfig.FieldName + this.DebitSuffix;
            }
            else
            {
                field.Key = fieldConfig.FieldName + this.CrebitSuffix;
            }
            //这里没法初始化Field属性直接就给Null
            //看来需要自己来获取Field
            field.Field = this._businessInfo.GetField(field.Key);
        }
        #endregion

        #region 虚拟方法
        /// <summary>
        /// By default every generated column gets Locked -1. Derived editors override this to make
        /// columns editable.
        /// </summary>
        protected virtual int FieldLocked(MatchFieldConfig fieldConfig)
        {
            return -1;
        }

        /// <summary>
        /// By default no generated field fires update events.
        /// </summary>
        protected virtual int FireUpdateEvent(MatchFieldConfig fieldConfig)
        {
            return 0;
        }
        #endregion

        protected DynamicObjectCollection GetOrganization(Context ctx, List<long> lstAllOrgIDS)
        {
            List<SelectorItemInfo> selItems = new List<SelectorItemInfo>();
            selItems.Add(new SelectorItemInfo("FORGID"));
            selItems.Add(new SelectorItemInfo("FNUMBER"));
            selItems.Add(new SelectorItemInfo("FNAME"));

            // An empty permission list becomes "FORGID = -1 " in GetSettleInFilter instead of an
            // empty IN list. The function clause then adds the LIKE test on 107.
            string filter = this.GetSettleInFilter("FORGID", lstAllOrgIDS);
            filter += string.Format(" AND FORGFUNCTIONS LIKE '%{0}%' ", 107L.ToString());
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "ORG_Organizations",
                SelectItems = selItems,
                FilterClauseWihtKey = filter
            };
            return QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam, null);
        }

        /// <summary>
        /// 组织范围过滤条件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="valList"></param>
        /// <returns></returns>
        protected string GetSettleInFilter(string key, List<long> valList)
        {
            // For example, ids [1, 2] give "FORGID in (1,2)".
            if (valList == null || ListUtils.IsEmpty(valList))
            {
                return string.Format("{0} = -1 ", key);
            }
            return string.Format("{0} in ({1})", key, string.Join<long>(",", valList));
        }

        /// <summary>
        /// 获得结算组织使用权限下的组织（结算）
        /// </summary>
        /// <returns></returns>
        protected List<long> GetSettleOrgsPermissonValue()
        {
            // Needs permissionOrgSettleInfos, loaded just before in BeforeBindData.
            return permissionOrgSettleInfos.Select(p => Convert.ToInt64(p["FORGID"])).ToList();
        }
        /// <summary>
        /// 讲每个结算组织的的关账日期和开账日期转化为在这个组织上能核销的起始日期
        /// </summary>
        protected void SetDateValueForOrgID()
        {
            // A closed organisation can be matched from the day after its close date, so D becomes
            // D + 1. An organisation with only a start date uses that date.
            foreach (var item in this.CloseDateInfos)
            {
                this.SetCloseDateValueByOrgID.AddWithoutExists(item.Key, item.Value.AddDays(1));
            }
            foreach (var item in this.StartDateInfos)
            {
                this.SetCloseDateValueByOrgID.AddWithoutExists(item.Key, item.Value);
            }
        }
        /// <summary>
        /// 讲每个结算组织的的关账日期和开账日期转化为在这个组织上能核销的起始日期
        /// </summary>
        protected Dictionary<long, DateTime> SetCloseDateValueByOrgID
        {
            get { return this._closeDateValueByOrgID; }
            set { this._closeDateValueByOrgID = value; }
        }
        /// <summary>
        /// 根据设置的过滤条件取出使用过得组织信息并比较在当前组织中的关账日期与生成单据的业务日期
        /// </summary>
        protected void SetGenBussinessDate()
        {
            // Does nothing until some organisation has a date. It takes the later of the debit and
            // credit filters' dates, stores it as the minimum, and raises FGenDate to it when the
            // current value is earlier.
            if (this.SetCloseDateValueByOrgID.Count == 0)
            {
                return;
            }
            //视图上设置的业务日期
            DateTime FData = Convert.ToDateTime(this.View.Model.GetValue(this.FGenDate));

            DateTime minTime = new DateTime();
            DateTime minTime1 = new DateTime();
            DateTime creditMinTime = new DateTime();


            //取出过滤条件中使用的结算组织
            if (this._debitFilterPara != null)
            {
                minTime1 = GetManClosDate(this._debitFilterPara);
            }
            if (this._creditFilterPara != null)
            {
                creditMinTime = GetManClosDate(this._creditFilterPara);
            }

            minTime = minTime1 < creditMinTime ? creditMinTime : minTime1;

            this.MinGenBussinessDate = minTime;

            if (FData < minTime)
            {
                this.View.Model.SetValue(this.FGenDate, minTime);
            }
        }

        /// <summary>
        /// 获取过滤条件中最大的结账日期
        /// </summary>
        /// <param name="fFilterPara"></param>
        /// <returns></returns>
        private DateTime GetManClosDate(FilterParameter fFilterPara)
        {
            // Despite the "min" names, this keeps the latest date among the filter's
            // organisations. It starts from the default DateTime, so it returns that value when no
            // listed organisation qualifies.
            string settleOrgStr = fFilterPara.CustomFilter["FSETTLEORGID"].ToString();
            string[] settleOrgStrs = settleOrgStr.Split(',');
            DateTime minTime = new DateTime();
            DateTime thisDate;
            foreach (string strOrgId in settleOrgStrs)
            {
                long orgId = Convert.ToInt64(strOrgId);
                // An organisation that lacks either permission or an open date is skipped.
                // Organisations listed after it are still considered.
                if (this.lstSettlesOrgPermissionIDs.Any(p => p == orgId)
                    && this.SetCloseDateValueByOrgID.Keys.Any(p => p == orgId))
                {

                    thisDate = this.SetCloseDateValueByOrgID[orgId];
                    if (thisDate > minTime)
                    {
                        minTime = thisDate;
                    }
                }
            }
            return minTime;
        }

        /// <summary>
        /// 生成单据的最小业务日期
        /// </summary>
        protected DateTime MinGenBussinessDate { get; set; }
        /// <summary>
        /// 在修改生成核销单据的业务日期之前进行日期的判断
        /// </summary>
        /// <param name="e"></param>
        protected void SetGenBussinessWhenBeforeUpdate(BeforeUpdateValueEventArgs e)
        {
            // Reacts only to FGenDate changes. An unparsable value leaves settleDate at the
            // default DateTime.
            if (!e.Key.Equals(this.FGenDate))
            {
                return;
            }
            DateTime settleDate;
            DateTime.TryParse(e.Value.ToString(), out settleDate);
            string FormId = this.View.Model.BusinessInfo.GetForm().Id;
            //取出关账日期
            if (this._debitFilterPara != null)
            {
                string settleOrgStr = this._debitFilterPara.CustomFilter["FSETTLEORGID"].ToString();
                string[] settleOrgStrs = settleOrgStr.Split(',');
                // On AR_RecSpecial and AP_PaySpecial, with exactly one debit settlement
                // organisation, the new date must be later than that organisation's close date;
                // otherwise the change is cancelled with the ledger-specific message.
                if (settleOrgStrs.Count() == 1)
                {
                    if (FormId == "AR_RecSpecial" || FormId == "AP_PaySpecial")
                    {
                        long orgId = Convert.ToInt64(settleOrgStrs[0]);
                        if (this.CloseDateInfos.Keys.Contains(orgId) && settleDate <= this.CloseDateInfos[orgId])
                        {
                            string message = ResManager.LoadKDString("应付系统已结帐，生成的应付核销单业务日期必须大于:", "003192000025982", SubSystemType.FIN);
                            if (FormId == "AR_RecSpecial")
                            {
                                message = ResManager.LoadKDString("应收系统已结帐，生成的应收核销单业务日期必须大于:", "003192000023370", SubSystemType.FIN);
                            }
                            this.View.ShowMessage(message + this.CloseDateInfos[orgId].ToShortDateString());
                            e.Cancel = true;
                        }
                    }
                }
            }
            // Other forms refuse any date earlier than MinGenBussinessDate, which
            // SetGenBussinessDate computed.
            if (settleDate < this.MinGenBussinessDate
                // 特殊核销下的生成单据的业务日期不用判断边界(主业务组织日期启用期间问题)
                && FormId != "AR_RecSpecial" && FormId != "AP_PaySpecial")
            {
                string message = ResManager.LoadKDString("生成核销单的业务日期不能小于:", "003192000009379", SubSystemType.FIN);
                this.View.ShowMessage(message + this.MinGenBussinessDate.ToShortDateString());
                e.Cancel = true;
            }
            object DbObj = this.View.Model.GetValue(this.FGenDate, 0);
            if (DbObj == null) return;
            DateTime DbGenBills = Convert.ToDateTime(DbObj);
            // Moving the date later, or keeping it, changes no selection. Moving it earlier
            // unticks rows on both sides that are dated after the new date.
            if (DbGenBills <= settleDate)
            {
                return;
            }
            // 判断既存借方和贷方数据

            this.UnSelectData(this.DebitEntryKey, this.DebitSuffix, settleDate);
            this.UnSelectData(this.CreditEntryKey, this.CrebitSuffix, settleDate);
        }

        /// <summary>
        /// 当生成单据的业务日期存在变化时需要判断实体上单据截止日期问题;
        /// 在详细信息上按照修改后的日期重新取选择数据!
        /// </summary>
        /// <param name="entryKeys"></param>
        /// <param name="entrysSuffix"></param>
        /// <param name="newValue"></param>
        private void UnSelectData(string entryKeys, string entrysSuffix, DateTime newValue)
        {
            // For example, with the new date one day before a ticked row's FDateD, that row is
            // unticked; rows dated on or before the new date stay ticked.
            int entryRows = 0;
            entryRows = this.View.Model.GetEntryRowCount(entryKeys);
            DateTime childDate = new DateTime();
            String key = "FDate";
            key = key + entrysSuffix;
            bool isInsert = false;
            for (int i = 0; i < entryRows; i++)
            {
                isInsert = Convert.ToBoolean(this.View.Model.GetValue("FTheIsMatch" + entrysSuffix
                    , i));
                if (isInsert)
                {
                    childDate = Convert.ToDateTime(this.View.Model.GetValue(key, i));
                    if ((newValue < childDate))
                    {
                        this.View.Model.SetValue("FTheIsMatch" + entrysSuffix, false, i);
                    }
                }
            }
        }

        /// <summary>
        /// 判断选中单据的日期是否小于输入的生成核销单据的业务日期
        /// </summary>
        /// <param name="e"></param>
        protected void IsAllowSelected(BeforeUpdateValueEventArgs e)
        {
            // Only ticking FTheIsMatchD or FTheIsMatchC is checked; unticking and other fields
            // pass. A row with no document date is allowed.
            String key = "FDate";
            bool flg = false;
            if (e.Key.Equals("FTheIsMatch" + this.DebitSuffix))
            {
                flg = true;
                key = key + this.DebitSuffix;
            }
            if (!flg && e.Key.Equals("FTheIsMatch" + this.CrebitSuffix))
            {
                flg = true;
                key = key + this.CrebitSuffix;
            }
            if (!flg)
            {
                return;
            }
            if (!((bool)e.Value))
            {
                return;
            }
            DateTime dd;
            object obj = this.View.Model.GetValue(key, e.Row);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
            {
                return;
            }
            dd = Convert.ToDateTime(obj);
            //判断生成单据的业务日期
            object objdate = this.View.Model.GetValue(this.FGenDate, 0);
            string sMessageInfo = "";
            // An empty FGenDate cancels the tick with a prompt to set the date.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(objdate))
            {
                sMessageInfo = ResManager.LoadKDString("请设置生成单据的业务日期", "003192000009380", SubSystemType.FIN);
                this.View.ShowMessage(sMessageInfo);
                e.Cancel = true;
            }
            DateTime genDate = Convert.ToDateTime(objdate);
            String FGenendat = genDate.ToShortDateString();
            // Only the date parts are compared. A row dated later than the generation date cannot
            // be ticked, and the message shows the generation date.
            if (genDate.Date < dd.Date)
            {
                sMessageInfo = ResManager.LoadKDString("选择单据的业务日期不能大于{0}", "003192000014955", SubSystemType.FIN);
                sMessageInfo = string.Format(sMessageInfo, FGenendat);
                this.View.ShowMessage(sMessageInfo);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 显示核销结果的检查表
        /// </summary>
        private void ShowCheckResult()
        {
            // The form opens only when the last match left check results with at least one detail.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.CheckResult) || this.CheckResult.CheckResultDetail.Count <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有可显示的检查结果", "003192000024709", SubSystemType.FIN));
                return;
            }
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            para.FormId = "CheckResultAnalysis";
            para.ParentPageId = this.View.PageId;
            para.CustomComplexParams.Add("CheckResult", CheckResult);
            this.View.ShowForm(para);
        }
        /// <summary>
        /// 获取动态对象
        /// </summary>
        /// <param name="formID"></param>
        /// <returns></returns>
        private DynamicObject GetDynamicObject(string formID)
        {
            // Returns an empty object of the form's entity type. BeforeBindData fills in id or
            // number for the currency and contact unit.
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(Context, formID, true);
            DynamicObjectType type = formMetadata.BusinessInfo.GetDynamicObjectType();
            return new DynamicObject(type);
        }
    }
}
