/*
 * Drives a bad-debt recovery screen. It builds a debit grid of bad-debt loss lines from a field
 * configuration, lets the user attach one or more receipt lines to each loss line, checks the
 * amounts and sends the selection to the match service as a special match. OnSetBusinessInfo and
 * OnSetLayoutInfo copy the form metadata, add one field and one appearance per configuration
 * entry, and then rebuild the grid; OnSetLayoutInfo reads Configs and _businessInfo, so
 * OnSetBusinessInfo must come first. BeforeBindData builds the first filter once, and GetBillData
 * loads DebitDate and writes it into the grid through SetEntityData. DataChanged splits a loss
 * line into one row per chosen receipt and records each receipt's limit in recbillAmountList and
 * the inserted rows in selList. The verify button runs CheckData and then Match, which locks
 * settlement orgs in NetworkControl and releases them through CommitNetworkControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using IxbeNo.FIN.Core;
using IxbeNo.Core;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Model.CommonFilter;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;

using IxbeNo.Core.MFG;
using IxbeNo.FIN.Core.Object.ARAP;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.BD;
using System.ComponentModel;

using Kingdee.BOS.Core.NetworkCtrl;
using IxbeNo.FIN.Core.Match.Object;
namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// 坏账收回处理
    /// </summary>
    [Description("坏账收回处理")]
    public class BadDebtStencilEdit : MatchPublicBillEdit
    {

        /// <summary>
        /// Column key that the check-box handler in DataChanged uses to find every row split from
        /// the same loss line; all rows that share its value are checked or unchecked together.
        /// </summary>
        protected string MatchSeq { get { return "FEntryidD"; } }
        /// <summary>
        /// Maps a configuration FieldType code to the factory that builds the runtime field.
        /// OnSetBusinessInfo fills it with case-insensitive keys, and a code with no entry throws
        /// KeyNotFoundException there.
        /// </summary>
        private Dictionary<string, Func<string, MatchFieldConfig, Field>> _dictField;

        /// <summary>
        /// Appearance counterpart of _dictField, filled in OnSetLayoutInfo with the same codes so
        /// each configured field gets a matching appearance type.
        /// </summary>
        private Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>> _dictFieldApp;

        /// <summary>
        /// Copy of the form's business metadata with the configured fields added. The appearance
        /// builders bind each appearance to a field by key from this copy, so it must be complete
        /// before OnSetLayoutInfo runs.
        /// </summary>
        private BusinessInfo _businessInfo;

        /// <summary>
        /// Copy of the form's layout with the configured appearances added; CreateGrid and
        /// CloneBaseFieldApp read column settings from it.
        /// </summary>
        private LayoutInfo _layoutInfo;
        public bool IsDifCurrency
        {
            get { return _isDifCurrency; }
            set { _isDifCurrency = value; }
        }
        #region 复杂数据类型

        private bool _isDifCurrency;

        /// <summary>
        /// 借方数据集合
        /// </summary>
        private Dictionary<long, MatchBillData> _debitData;

        /// <summary>
        /// Rebuilt by every GetRecoverData call. The key is the loss bill id from FSRCBILLIDD and
        /// each list holds the receipt lines recovered against that bill. Match hands it to the
        /// service as RecoverRecBillData.
        /// </summary>
        private Dictionary<long, List<BadDebtRecoverHand>> _recoverRecBillData;

        /// <summary>
        /// 贷方数据集合
        /// </summary>
        private Dictionary<long, MatchBillData> _creditData;

        /// <summary>
        /// 借方过滤条件
        /// </summary>
        private FilterParameter _debitFilterPara;

        /// <summary>
        /// 贷方过滤条件
        /// </summary>
        private FilterParameter _creditFilterPara;

        /// <summary>
        /// 核销账表日期
        /// </summary>
        public DateTime _DebitDataTime = DateTime.Now;

        /// <summary>
        /// 核销账表日期
        /// </summary>
        public DateTime _CreditDataTime = DateTime.Now;

        /// <summary>
        /// Starts as default(DateTime), the minimum value, and is read and written only through
        /// MaxDate.
        /// </summary>
        private DateTime _maxDate = default(DateTime);

        #endregion

        /// <summary>
        /// 勾选字段标识
        /// </summary>
        private string KEY_SELECTKEY = "FTHEISMATCHD";

        /// <summary>
        /// 需要检查的类型
        /// </summary>
        private Dictionary<int, string> temptable = new Dictionary<int, string>();
        /// <summary>
        /// Match operation for this form, fetched again on every BeforeBindData. NetworkControl
        /// uses it as the mutex operation when it locks a settlement org.
        /// </summary>
        private FormOperation formOperation;
        /// <summary>
        /// Lock results started by NetworkControl and released by CommitNetworkControl. It stays
        /// null until the first NetworkControl call, and CommitNetworkControl then returns without
        /// doing anything.
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults;

        /// <summary>
        /// 核销方式
        /// </summary>
        private long lMethodID;

        /// <summary>
        /// 检查结果
        /// </summary>
        private CheckResult CheckResult;

        /// <summary>
        /// 是否刷新
        /// </summary>
        private bool isRefresh;

        /// <summary>
        /// 校验提示信息
        /// </summary>
        private List<string> _mesRes = new List<string>();

        /// <summary>
        /// 收付款类单据
        /// </summary>
        private List<string> FormIds = new List<string>() { "AP_PAYBILL", "AP_REFUNDBILL", "AR_RECEIVEBILL", "AR_REFUNDBILL" };

        #region 构造函数
        /// <summary>
        /// Receipt limit per receipt entry id, keyed by the id that DataChanged also writes to
        /// FJOINBILLENTRYIDD. DataChanged fills it, GetBillData clears it, and CheckData rejects a
        /// row whose amount is above the stored limit. For example, with 1000 stored for entry 501,
        /// a row asking 1200 from entry 501 is refused.
        /// </summary>
        Dictionary<long, decimal> recbillAmountList = new Dictionary<long, decimal>();
        /// <summary>
        /// 构造函数
        /// </summary>
        public BadDebtStencilEdit()
        {
            // These amount columns get linked to the row currency in OnSetBusinessInfo and get
            // precisionIndex 1 in CreateGrid.
            AmountFields.Add("FALLAMOUNTFOR");
            AmountFields.Add("FNOTAXAMOUNT");
            AmountFields.Add("FMATCHNOTAXAMOUNT");
            AmountFields.Add("FHADMATCHAMOUNTFOR");
            AmountFields.Add("FSPECIALAMOUNTFOR");

            // Quantity columns, linked to the FBASICUNITID column of the same suffix so they take
            // its precision.
            QTYFields.Add("FVALUATIONQTY");
            QTYFields.Add("FSPECIALQTY");

            // Only the debit suffix is registered, so OnSetBusinessInfo links precision fields for
            // the "D" columns only.
            Suffixs.Add(DebitSuffix);

            // Maps each column key to the setter used for that column's values, amounts through
            // SetAmountValue and quantities through SetQtyValue.
            rowValueSetters.Add("FALLAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FVALUATIONQTY", SetQtyValue);
            rowValueSetters.Add("FNOTAXAMOUNT", SetAmountValue);
            rowValueSetters.Add("FMATCHNOTAXAMOUNT", SetAmountValue);
            rowValueSetters.Add("FHADMATCHAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FSPECIALQTY", SetQtyValue);
            rowValueSetters.Add("FSPECIALAMOUNTFOR", SetAmountValue);
        }

        #endregion
        #region 抽象方法
        /// <summary>
        /// 核销操作提示
        /// </summary>
        protected virtual string TitelInfo
        {
            get
            {
                return ResManager.LoadKDString("特殊业务核销主要处理异常业务的核销，例如：数量不同的单据间的核销；单据尾数的注销等。如果是正常的核销业务，请通过匹配条件核销进行。请确认是否要继续？", "003192000009376", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// 核销借方数据集合
        /// </summary>
        protected Dictionary<long, MatchBillData> DebitDate
        {
            get { return _debitData; }
            set { _debitData = value; }
        }

        /// <summary>
        /// 核销贷方数据集合
        /// </summary>
        protected Dictionary<long, MatchBillData> CrebitDate
        {
            get { return _creditData; }
            set { _creditData = value; }
        }

        /// <summary>
        /// 借方过滤条件
        /// </summary>
        protected FilterParameter DebitFilterPara
        {
            get { return _debitFilterPara; }
            set { _debitFilterPara = value; }
        }

        /// <summary>
        /// 贷方过滤条件
        /// </summary>
        protected FilterParameter CreditFilterPara
        {
            get { return _creditFilterPara; }
            set { _creditFilterPara = value; }
        }

        /// <summary>
        /// 过滤窗体标识
        /// </summary>
        protected virtual string FilterFromId
        {
            get
            {
                // Same form id that ShowFilterBill and GetBillData write out literally.
                return "AR_BADDEBTRECOVERFILTER";
            }
        }

        /// <summary>
        /// 匹配向导窗体标识
        /// </summary>
        protected virtual string MatchWizardFromId
        {
            // Form whose per-user parameters SetMatchScheme loads to preselect a scheme; Match
            // also sends this id as MatchFromId.
            get { return "AR_Matck"; }
        }
        /// <summary>
        /// 单据选择标识
        /// </summary>
        protected virtual string MatchBillSelect
        {
            get
            {
                // Passed to the service as SelectBillFromId whenever GetBillData loads rows.
                return "AP_MatchBillSelect";
            }
        }
        /// <summary>
        /// 特殊核销权限主体FormID
        /// </summary>
        protected virtual string PermissonFormID
        {
            get
            {
                // Permission object that BeforeBindData uses to list the settlement orgs the user
                // may work with.
                return "AP_PaySpecial";
            }
        }

        /// <summary>
        /// 最大日期
        /// </summary>
        public DateTime MaxDate
        {
            get { return _maxDate; }
            set { _maxDate = value; }
        }

        #endregion
        /// <summary>
        /// 匹配方案
        /// </summary>
        protected string MatchScheme = "FMatchScheme";
        /// <summary>
        /// 借方单据
        /// </summary>
        protected string DebitEntryKey = "FDebitEntry";
        /// <summary>
        /// 贷方单据
        /// </summary>
        protected string CreditEntryKey = "FCreditEntry";
        /// <summary>
        /// 借方类型 区分借贷方
        /// </summary>
        protected string DebitSuffix = "D";
        /// <summary>
        /// 账期控制信息---关账时间
        /// </summary>
        protected Dictionary<long, DateTime> CloseDateInfos = new Dictionary<long, DateTime>();

        /// <summary>
        /// Start dates per org. SetDateValueForOrgID copies them into SetCloseDateValueByOrgID
        /// unchanged, after the close dates have been added with one day on top.
        /// </summary>
        protected Dictionary<long, DateTime> StartDateInfos = new Dictionary<long, DateTime>();

        /// <summary>
        /// 根据组织找到账期控制信息
        /// </summary>
        private Dictionary<long, DateTime> _closeDateValueByOrgID = new Dictionary<long, DateTime>();

        /// <summary>
        /// Key of the header date field. Match sends its value as GenBillDate, SetGenBussinessDate
        /// raises it to the earliest allowed date, and SetGenBussinessWhenBeforeUpdate checks edits
        /// to it.
        /// </summary>
        protected string FGenDate = "FGenDate";
        /// <summary>
        /// 匹配方案
        /// </summary>
        public long SelectedSchemeId;

        /// <summary>
        /// Makes SetMatchScheme run once per form instance even though BeforeBindData can run
        /// again. SetMatchScheme sets it at its very start, so a failing load is not retried.
        /// </summary>
        public bool setMatchScheme;
        /// <summary>
        /// Empty unless a derived form sets it; InitOrgInfos passes it as the system parameter form
        /// id for both range lookups.
        /// </summary>
        protected string sSystemFormID = string.Empty;
        /// <summary>
        /// 匹配属性信息
        /// </summary>
        protected MatchFieldConfig[] Configs;
        /// <summary>
        /// 是否有权限的结算组织id（ 表体）
        /// </summary>
        protected List<long> lstOrgPermisinfosAll;
        /// <summary>
        /// 属性集合 
        /// </summary>
        protected DynamicObjectCollection permissionOrgSettleInfos;
        /// <summary>
        /// 结算组织权限  ——+表体带出来的结算组织
        /// </summary>
        protected List<long> lstSettlesOrgPermissionIDs;
        /// <summary>
        /// 特殊核销校验数据
        /// </summary>
        private Dictionary<long, object> orgMatchRangeFromDic;
        /// <summary>
        /// Companion of orgMatchRangeFromDic for the "MatchRangeTo" parameter, filled in the same
        /// InitOrgInfos call.
        /// </summary>
        private Dictionary<long, object> orgMatchRangeToDic;
        /// <summary>
        /// Reset to an empty map by InitOrgIdRangeInfoDic. GetOrgMatchRangeDic takes its org list
        /// from the keys, so an empty map gives an empty org list.
        /// </summary>
        private Dictionary<SpecialDimensions, SpecialMatchAmountRangeInfo> orgIdRangeInfo;

        /// <summary>
        /// 是否在匹配表体借贷币别--用于提示页面
        /// </summary>
        private bool firstEntry = true;
        StringBuilder sbMessage;

        /// <summary>
        /// 生单列表时间不能小于指定的时间
        /// </summary>
        protected DateTime MinGenBussinessDate { get; set; }

        /// <summary>
        /// Works out the form name for the license check. Each step of the metadata chain is tested
        /// for null, and if any step is missing the check receives an empty string instead.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            string formId = "";
            if (e.OpenParameter != null && e.OpenParameter.FormMetaData != null &&
                e.OpenParameter.FormMetaData.BusinessInfo != null &&
                e.OpenParameter.FormMetaData.BusinessInfo.GetForm() != null &&
                e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name != null)
            {
                formId = e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name.ToString();
            }
            LicenseVerifier.CheckViewOnlyOperation(e.Context, formId);
        }

        public override void BeforeBindData(EventArgs e)
        {
            // The initial filter is built only on the first bind; firstEntry is cleared before any
            // work, so a failure later in this block is not retried on the next bind.
            if (firstEntry)
            {
                firstEntry = false;
                string currentformId = View.Model.BusinessInfo.GetForm().Id;
                FilterParameter paramer;
                // When the bad-debt recovery form is opened by another form with isBeInvoked "1",
                // the filter comes from the caller's custom parameters: one settlement org, the
                // contact type, one contact unit used as both ends of the range, one currency used
                // as both ends of the range, and a start date.
                if (currentformId == "AR_BADDEBTRECOVER" && Convert.ToString(View.OpenParameter.GetCustomParameter("isBeInvoked")) == "1")
                {
                    paramer = new FilterParameter();
                    var filterform = MetaDataServiceHelper.Load(base.Context, "AR_BADDEBTRECOVERFILTER", true) as FormMetadata;
                    DynamicObject dynamicObject = new DynamicObject(filterform.BusinessInfo.GetDynamicObjectType());
                    //组织
                    dynamicObject["FSETTLEORGID"] = View.OpenParameter.GetCustomParameter("settleOrgID");
                    //往来类型
                    string contactUnitType = Convert.ToString(View.OpenParameter.GetCustomParameter("contactUnitType"));
                    dynamicObject["FCONTACTUNITTYPE"] = contactUnitType;
                    //往来单位
                    DynamicObject contactUnit = GetDynamicObject(contactUnitType);
                    contactUnit["Number"] = View.OpenParameter.GetCustomParameter("contactUnit");
                    dynamicObject["FCONTACTUNITFrom"] = contactUnit;
                    dynamicObject["FCONTACTUNITTo"] = contactUnit;
                    //币别
                    string currencyID = Convert.ToString(View.OpenParameter.GetCustomParameter("currencyID"));
                    DynamicObject currency = GetDynamicObject("BD_Currency");
                    currency["Id"] = currencyID;
                    currency["Number"] = View.OpenParameter.GetCustomParameter("currencyNumber");
                    dynamicObject["FCurrencyFrom_Id"] = currencyID;
                    dynamicObject["FCurrencyFrom"] = currency;
                    dynamicObject["FCurrencyTo_Id"] = currencyID;
                    dynamicObject["FCurrencyTo"] = currency;
                    //期间
                    DateTime dateFrom;
                    var periodValue = Convert.ToString(View.OpenParameter.GetCustomParameter("dateFrom"));
                    // An unparsable or missing dateFrom falls back to today's date at midnight.
                    dynamicObject["FDateFrom"] = DateTime.TryParse(periodValue, out dateFrom) ? dateFrom : DateTime.Now.Date;
                    paramer.CustomFilter = dynamicObject;
                }
                else
                {
                    // This form id is not handled in GetDefaultFilterParamer's switch, so a normal
                    // open of the bad-debt recovery form gets null here and no rows are loaded
                    // until the user filters.
                    paramer = GetDefaultFilterParamer(View.Model.BusinessInfo.GetForm().Id);
                }
                // DivFilter indexes CustomFilter straight away, so it must only be reached with a
                // filter that has content.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramer))
                {

                    DivFilter(View.Model.BusinessInfo.GetForm().Id, paramer);
                }
            }


            // isRefresh is set by the refresh button. Column visibility is applied again for each
            // side that has a filter, before AfterBarItemClick reloads the rows.
            if (isRefresh)
            {
                if (DebitFilterPara != null)
                {
                    HideColoumByFilter("1");
                }
                if (CreditFilterPara != null)
                {
                    HideColoumByFilter("-1");
                }
            }
            // Refreshed on every bind, together with the permission lists below, so Match and
            // GetManClosDate always read the current state.
            formOperation = MatchServiceHelper.GetMatchFormOperation(View.Context, View.Model.BusinessInfo.GetForm().Id);
            // Org ids the user holds for the permission object. GetOrganization narrows them, and
            // GetSettleOrgsPermissonValue keeps the ids that remain; GetManClosDate uses that list
            // when it picks close dates.
            lstOrgPermisinfosAll = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetPermissionOrgIdList(base.Context, PermissonFormID, "59c5e82ba0344251b3a27d24f7627ea5");

            permissionOrgSettleInfos = GetOrganization(View.Context, lstOrgPermisinfosAll);
            lstSettlesOrgPermissionIDs = GetSettleOrgsPermissonValue();
            // Preselects a match scheme once; later binds leave the user's choice alone.
            if (!setMatchScheme)
                SetMatchScheme();
        }

        /// <summary>
        /// Opens a multi-select lookup list in a new tab and writes the numbers of the chosen rows
        /// into FCONTACTUNITMUL.
        /// </summary>
        void BindSelRecBill()
        {
            string joinrecBillFormId = "AR_JOINRECEIVEBILLLIST";
            ListShowParameter paramer = new ListShowParameter();
            paramer.FormId = joinrecBillFormId;
            paramer.ParentPageId = View.PageId;
            paramer.MultiSelect = true;
            paramer.IsShowApproved = true;
            paramer.PageId = Guid.NewGuid().ToString();
            paramer.Width = 800;
            paramer.OpenStyle.ShowType = ShowType.MainNewTabPage;
            paramer.IsLookUp = true;
            View.ShowForm(paramer, (result) =>
            {
                object objData = result.ReturnData;
                // The callback does nothing on a cancelled lookup or an empty selection, because
                // "is" is false for null and the count check below blocks an empty set.
                if (objData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection selSet = objData as ListSelectedRowCollection;
                    List<string> joinRecBill = new List<string>();
                    if (selSet != null && selSet.Count > 0)
                    {
                        foreach (ListSelectedRow row in selSet)
                        {
                            joinRecBill.Add(row.Number);
                        }
                        // Numbers are joined with commas, for example "A1" and "A2" become
                        // "A1,A2", which replaces the earlier field value.
                        View.Model.SetValue("FCONTACTUNITMUL", string.Join(",", joinRecBill));
                        //更新UI
                        View.UpdateView("FCONTACTUNITMUL");
                    }
                }
            });
        }
        /// <summary>
        /// 需要隐藏的字段
        /// </summary>
        /// <returns></returns>
        public List<string> VisiableField()
        {
            // Config field names in this list are left out of both OnSetBusinessInfo and
            // OnSetLayoutInfo, so no field and no column exist for them.
            return new List<string> { "FPURPOSEID", "FIVMATCHAMOUNTFOR" };
        }
        /// <summary>
        /// Loads the current user's saved parameters for MatchWizardFromId and, among the scheme
        /// entries marked FSelectScheme, writes the smallest scheme id into FMatchScheme. For
        /// example, marked ids 12 and 7 give 7. With none marked the field is left as it is.
        /// </summary>
        private void SetMatchScheme()
        {
            setMatchScheme = true;
            FormMetadata meta = MetaDataServiceHelper.Load(base.Context, MatchWizardFromId, true) as FormMetadata;
            IUserParameterService upservice = ServiceFactory.GetService<IUserParameterService>(base.Context);
            DynamicObject Obj = upservice.Load(base.Context, meta.BusinessInfo, base.Context.UserId, MatchWizardFromId, "") as DynamicObject;
            if (Obj != null)
            {
                Ap_AutoMatchStencil c = (Ap_AutoMatchStencil)Obj;
                // The query is lazy; Count and Min each run it again over FMatchSchemeEntryList.
                var match = c.FMatchSchemeEntryList.Where(r => r.FSelectScheme == true).Select(r => r.FMatchSchemeID_Id);
                if (match.Count() > 0)
                    View.Model.SetValue(MatchScheme, match.Min());
            }
        }
        #region 匹配过滤条件
        /// <summary>
        /// 按单据设置默认过滤条件
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="InitFilter"></param>
        private void DivFilter(string formid, FilterParameter InitFilter)
        {
            //初始化带过来过滤条件 
            string inibillselect = InitFilter.CustomFilter["FBillSelect"].ToString();
            // The credit side's FBillSelect is written to this CreateCopy result rather than to
            // InitFilter, so InitFilter keeps the debit value; each is then stored as its side's
            // filter by RefreshBillDataFliter.
            FilterParameter reverseFilter = Kingdee.BOS.Util.ObjectUtils.CreateCopy(InitFilter) as FilterParameter;
            // For each special-match form the debit side gets the receivable or payable bill types
            // and the credit side the paired settlement types. The side whose types the user
            // picked keeps that pick, and the other side gets a fixed list. For example, on
            // AR_RecSpecial a pick of "AR_RECEIVEBILL" gives a debit side of
            // "AR_OtherRecAble,AR_receivable" and a credit side of "AR_RECEIVEBILL".
            switch (formid)
            {
                case "AR_RecSpecial":
                    // Contains is a substring test on the comma list, so any pick that includes
                    // one of these types counts as a debit-side pick.
                    if (inibillselect.Contains("AR_OtherRecAble") || inibillselect.Contains("AR_receivable"))
                    {
                        InitFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = "AR_RECEIVEBILL,AR_REFUNDBILL";
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    else
                    {
                        InitFilter.CustomFilter["FBillSelect"] = "AR_OtherRecAble,AR_receivable";
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    break;
                case "AP_BillingSpecial":
                    if (inibillselect.Contains("AP_Payable"))
                    {
                        InitFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = "IV_PURCHASEIC,IV_PURCHASEOC,IV_PUREXPINV,IV_PUREXVATIN";
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    else
                    {
                        InitFilter.CustomFilter["FBillSelect"] = "AP_Payable";
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    break;
                case "AP_PaySpecial":
                    if (inibillselect.Contains("AP_OtherPayable") || inibillselect.Contains("AP_Payable"))
                    {
                        InitFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = "AP_PAYBILL,AP_REFUNDBILL";
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    else
                    {
                        InitFilter.CustomFilter["FBillSelect"] = "AP_OtherPayable,AP_Payable";
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    break;
                case "AR_BillingSpecial":
                    if (inibillselect.Contains("AR_receivable"))
                    {
                        InitFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = "IV_SALEEXINV,IV_SALEEXVATIN,IV_SALESIC,IV_SALESOC";
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    else
                    {
                        InitFilter.CustomFilter["FBillSelect"] = "AR_receivable";
                        RefreshBillDataFliter("1", InitFilter);
                        reverseFilter.CustomFilter["FBillSelect"] = inibillselect;
                        RefreshBillDataFliter("-1", reverseFilter);
                    }
                    break;
                // The bad-debt recovery form loads only the debit grid, and always with loss bills
                // whatever the user picked; the credit filter is not touched. Form ids not listed
                // here load nothing.
                case "AR_BADDEBTRECOVER":
                    InitFilter.CustomFilter["FBillSelect"] = "AR_BADDebtLoss";
                    RefreshBillDataFliter("1", InitFilter);
                    break;
            }
        }
        /// <summary>
        /// 获取默认过滤条件
        /// </summary>
        /// <param name="formid"></param>
        /// <returns></returns>
        private FilterParameter GetDefaultFilterParamer(string formid)
        {
            // Picks the match filter form for the special-match form id and returns null for any
            // other id. A saved non-default scheme wins unless the caller passed FTransfer;
            // otherwise the transfer filter is returned, which is null when FTransfer is absent.
            // For example, with no saved scheme and no FTransfer the result is null and nothing
            // loads.
            FilterModel filterModel = new FilterModel(base.Context);
            FormMetadata meta = null;
            switch (formid)
            {
                case "AR_RecSpecial":
                    meta = MetaDataServiceHelper.Load(base.Context, "AR_RecMatchFilter", true) as FormMetadata;
                    break;
                case "AP_BillingSpecial":
                    meta = MetaDataServiceHelper.Load(base.Context, "AP_BillingMatchFilter", true) as FormMetadata;
                    break;
                case "AP_PaySpecial":
                    meta = MetaDataServiceHelper.Load(base.Context, "AP_PayMatchFilter", true) as FormMetadata;
                    break;
                case "AR_BillingSpecial":
                    meta = MetaDataServiceHelper.Load(base.Context, "AR_BillingMatchFilter", true) as FormMetadata;
                    break;
                default:
                    return null;
            }
            BusinessInfo info = meta.BusinessInfo;
            filterModel.SetContext(base.Context, info, null);
            filterModel.FormId = formid;
            filterModel.GetSchemeList();
            // The scheme list must be read before GetNextDirectEnterScheme can pick from it.
            FilterScheme Filter = filterModel.GetNextDirectEnterScheme();

            // Built before the scheme check so both the scheme branch and the fallback can return
            // it.
            FilterParameter Initfilter = SetTransferFilter(info);

            // A default scheme is ignored here, and the transfer filter is used instead.
            if (Filter != null && !Filter.IsDefault)
            {
                filterModel.Load(Filter.Id);
                //获取方案
                FilterParameter para = filterModel.GetFilterParameter() as FilterParameter;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.OpenParameter.GetCustomParameter("FTransfer")))
                {
                    return Initfilter;
                }
                return para;
            }
            return Initfilter;
        }
        /// <summary>
        /// 设置传参过滤条件
        /// </summary>
        private FilterParameter SetTransferFilter(BusinessInfo info)
        {
            // Returns null unless the caller passed FTransfer. Otherwise the filter carries the
            // caller's bill types, settlement org and bill number range exactly as passed.
            FilterParameter Initfilter = null;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.OpenParameter.GetCustomParameter("FTransfer")))
            {
                Initfilter = new FilterParameter();
                DynamicObject dynamicObject = new DynamicObject(info.GetDynamicObjectType());
                dynamicObject["FBillSelect"] = View.OpenParameter.GetCustomParameter("FBillSelect");
                dynamicObject["FSETTLEORGID"] = View.OpenParameter.GetCustomParameter("FSETTLEORGID");
                dynamicObject["FBillNoTo"] = View.OpenParameter.GetCustomParameter("FBillNoTo");
                dynamicObject["FBillNoFrom"] = View.OpenParameter.GetCustomParameter("FBillNoFrom");
                Initfilter.CustomFilter = dynamicObject;
            }
            return Initfilter;
        }
        #endregion

        /// <summary>
        /// 克隆基础属性字段
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="entryKey"></param>
        /// <param name="suffix"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        public Field CloneBaseField(string fieldKey, string entryKey, string suffix, MatchFieldConfig fieldConfig)
        {
            // Copies an existing field of the same key and renames it for the grid entry. Key and
            // property get the suffix, so FCURRENCYID becomes FCURRENCYIDD and does not clash with
            // the header field it was copied from. The name is rebuilt from the config's locale
            // list.
            Field field = _businessInfo.GetField(fieldKey).Clone() as Field;
            field.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            foreach (var info in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(info.LocalId, info.Name));
            }
            field.Name = name;
            field.FieldName = fieldConfig.FieldName;
            field.FireUpdateEvent = FireUpdateEvent(fieldConfig);
            // The suffixed key is what CreateGrid, SetEntityData and the row helpers look up
            // later.
            field.Key = fieldConfig.FieldName + suffix;
            field.PropertyName = fieldConfig.FieldName + suffix;
            return field;
        }
        /// <summary>
        /// 克隆基础属性字段的属性
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="entryKey"></param>
        /// <param name="suffix"></param>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        public FieldAppearance CloneBaseFieldApp(string fieldKey, string entryKey, string suffix, MatchFieldConfig fieldConfig)
        {
            // Appearance counterpart of CloneBaseField. Width is given the same value for every
            // locale in the config, and the appearance is bound to the suffixed field that
            // CloneBaseField added to _businessInfo.
            FieldAppearance fieldApp = _layoutInfo.GetFieldAppearance(fieldKey).Clone() as FieldAppearance;
            fieldApp.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            LocaleValue width = new LocaleValue();
            foreach (var info in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(info.LocalId, info.Name));
                width.Add(new KeyValuePair<int, string>(info.LocalId, fieldConfig.Width.ToString()));
            }
            fieldApp.Caption = name;
            fieldApp.Width = width;
            fieldApp.Locked = FieldLocked(fieldConfig);
            // -1 when IsShowSpecial is "1", otherwise 29; CreateGrid hides every column whose
            // appearance holds 29.
            fieldApp.Visible = fieldConfig.IsShowSpecial.Equals("1") ? -1 : 29;
            fieldApp.Key = fieldConfig.FieldName + suffix;
            // Resolves only if OnSetBusinessInfo already added the field under the same suffixed
            // key.
            fieldApp.Field = _businessInfo.GetField(fieldApp.Key);
            return fieldApp;
        }

        /// <summary>
        /// 设置元数据信息
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {

            // Loads the column configuration for this match type and turns each entry into a grid
            // field. Sorting by ShowSeq fixes the order in which fields, and so columns, are
            // added.
            MatchFieldConfig[] configs = MatchServiceHelper.GetMatchFieldConfigs(View.Context, string.Format("FMatchType = '{0}' ", MatchType));

            Configs = configs.OrderBy(r => r.ShowSeq).ToArray();

            //属性类型配置
            _dictField = new Dictionary<string, Func<string, MatchFieldConfig, Field>>(StringComparer.OrdinalIgnoreCase);
            // Codes "3" and "6" both build date fields, and "7" builds the multi-select receipt
            // picker.
            _dictField.Add("1", CreateIntField);
            _dictField.Add("2", CreateTextField);
            _dictField.Add("3", CreateDateField);
            _dictField.Add("4", CreateBooleanField);
            _dictField.Add("5", CreateDecimalField);
            _dictField.Add("6", CreateDateField);
            _dictField.Add("7", CreateMulBaseDataField);

            // The fields below are added to this CreateCopy result, which is then handed back
            // through e, rather than to View.OpenParameter.FormMetaData.
            _businessInfo = Kingdee.BOS.Util.ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData.BusinessInfo) as BusinessInfo;

            //基础列表
            _businessInfo.Add(CreateIntField(DebitEntryKey, "FEntryId"));
            // A hidden integer column FEntryIdD was added first; it holds each row's key in
            // DebitDate, which SetEntityData writes and ResultData and the row helpers use to find
            // the MatchBillData.
            foreach (MatchFieldConfig fieldConfig in Configs)
            {

                // Names in VisiableField are skipped, names in the base showBaseField list are
                // copied from existing fields, and everything else is built from its FieldType.
                if (!VisiableField().Contains(fieldConfig.FieldName))
                {
                    if (showBaseField.Contains(fieldConfig.FieldName))
                        _businessInfo.Add(CloneBaseField(fieldConfig.FieldName, DebitEntryKey, DebitSuffix, fieldConfig));
                    else
                    {
                        // The receipt picker is forced to type "7" whatever the configuration
                        // says. This changes the shared config object, and OnSetLayoutInfo applies
                        // the same override so field and appearance types match.
                        if (fieldConfig.FieldName.Equals("FJOINRECEIVBILLNO"))
                            fieldConfig.FieldType = "7";
                        // A FieldType missing from _dictField throws KeyNotFoundException, which
                        // stops the form from opening.
                        _businessInfo.Add(_dictField[fieldConfig.FieldType](DebitEntryKey, fieldConfig));
                    }
                }
            }
            // For each suffix, amount and price fields get the currency column as ControlFieldKey
            // and become its children, and quantity fields get the unit columns. CreateGrid then
            // uses that key as each column's precision source; for example FALLAMOUNTFORD takes
            // its precision from FCURRENCYIDD.
            foreach (string suffix in Suffixs)
            {
                // With no currency column for this suffix, amount and price fields stay unlinked;
                // the same holds for the unit columns below.
                Field currField = _businessInfo.GetField("FCURRENCYID" + suffix);
                if (currField != null)
                {
                    foreach (string key in AmountFields)
                    {
                        Field field = _businessInfo.GetField(key + suffix);
                        if (field != null)
                        {
                            field.ControlFieldKey = "FCURRENCYID" + suffix;

                            currField.ChildrenFields.Add(field);
                        }
                    }

                    foreach (string key in PriceFields)
                    {
                        Field field = _businessInfo.GetField(key + suffix);
                        if (field != null)
                        {
                            field.ControlFieldKey = "FCURRENCYID" + suffix;

                            currField.ChildrenFields.Add(field);
                        }
                    }
                }

                currField = _businessInfo.GetField("FBASICUNITID" + suffix);
                if (currField != null)
                {
                    foreach (string key in QTYFields)
                    {
                        Field field = _businessInfo.GetField(key + suffix);
                        if (field != null)
                        {
                            field.ControlFieldKey = "FBASICUNITID" + suffix;

                            currField.ChildrenFields.Add(field);
                        }
                    }
                }

                currField = _businessInfo.GetField("FPRICEUNITID" + suffix);
                if (currField != null)
                {
                    foreach (string key in QTYFieldsByUnit)
                    {
                        Field field = _businessInfo.GetField(key + suffix);
                        if (field != null)
                        {
                            field.ControlFieldKey = "FPRICEUNITID" + suffix;

                            currField.ChildrenFields.Add(field);
                        }
                    }
                }
            }

            // The same extended info serves as both the form info and the bill info.
            e.BusinessInfo = _businessInfo;
            e.BillBusinessInfo = _businessInfo;
        }

        /// <summary>
        /// 设置界面布局信息
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            _layoutInfo = Kingdee.BOS.Util.ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData.GetLayoutInfo()) as LayoutInfo;

            //属性类型配置
            _dictFieldApp = new Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>>(StringComparer.OrdinalIgnoreCase);
            _dictFieldApp.Add("1", CreateIntFieldApp);
            _dictFieldApp.Add("2", CreateTextFieldApp);
            _dictFieldApp.Add("3", CreateDateFieldApp);
            _dictFieldApp.Add("4", CreateBooleanFieldApp);
            _dictFieldApp.Add("5", CreateDecimalFieldApp);
            _dictFieldApp.Add("6", CreateDateFieldApp);
            _dictFieldApp.Add("7", CreateMulBaseDataFieldApp);

            //基础列表
            _layoutInfo.Add(CreateIntFieldApp(DebitEntryKey, "FEntryId"));
            // Mirrors the field loop in OnSetBusinessInfo, including the VisiableField skip and
            // the receipt-picker override, so every added field gets one appearance with the same
            // key. The FEntryIdD appearance added just before is locked and marked 29, so
            // CreateGrid hides it.
            foreach (MatchFieldConfig fieldConfig in Configs)
            {
                if (!VisiableField().Contains(fieldConfig.FieldName))
                {
                    if (showBaseField.Contains(fieldConfig.FieldName))
                        _layoutInfo.Add(CloneBaseFieldApp(fieldConfig.FieldName, DebitEntryKey, DebitSuffix, fieldConfig));
                    else
                    {
                        if (fieldConfig.FieldName.Equals("FJOINRECEIVBILLNO"))
                            fieldConfig.FieldType = "7";
                        _layoutInfo.Add(_dictFieldApp[fieldConfig.FieldType](DebitEntryKey, fieldConfig));
                    }
                }
            }
            // The grid is rebuilt only after the extended layout is handed back, since CreateGrid
            // reads column settings from _layoutInfo.
            e.LayoutInfo = _layoutInfo;
            e.BillLayoutInfo = _layoutInfo;
            CreateGrid(DebitEntryKey, DebitSuffix);
        }

        /// <summary>
        /// Builds the client grid definition for one entry. Columns whose appearance is marked 29
        /// are hidden, quantity and amount editors take precision from their control field with
        /// index 1, and price editors with index 2; the definition is then sent as a
        /// CreateDyanmicList call.
        /// </summary>
        public void CreateGrid(string entryKey, string suffix)
        {
            var qtyFields = new List<string>();
            var amountFields = new List<string>();
            var priceFields = new List<string>();
            foreach (var fieldKey in QTYFields)
            {
                // List.Contains compares ordinally, so these upper-case keys match only a
                // dataIndex written in the same upper-case form.
                qtyFields.Add((fieldKey + suffix).ToUpperInvariant());
            }

            foreach (var fieldKey in QTYFieldsByUnit)
            {
                qtyFields.Add((fieldKey + suffix).ToUpperInvariant());
            }

            foreach (var fieldKey in AmountFields)
            {
                amountFields.Add((fieldKey + suffix).ToUpperInvariant());
            }

            foreach (var fieldKey in PriceFields)
            {
                priceFields.Add((fieldKey + suffix).ToUpperInvariant());
            }

            string fieldKeyData = "";

            // FIndex serves as both primary and index key, and paging starts at row 0 with the
            // entity's configured page size.
            var jo = _layoutInfo.GetEntityAppearance(entryKey).CreateControl();
            jo.Put("primaryKey", "FIndex");
            jo.Put("indexKey", "FIndex");
            jo.Put("startRow", 0);
            jo.Put("pageSize", _layoutInfo.GetEntityAppearance(entryKey).PageRows);

            var jArray = (JSONArray)jo["columns"];
            foreach (JSONObject item in jArray)
            {
                if (item.TryGetValue("dataIndex", "", out fieldKeyData))
                {
                    FieldAppearance fieldApp = _layoutInfo.GetFieldAppearance(fieldKeyData);
                    if (fieldApp != null)
                    {
                        if (fieldApp.Visible == 29)
                        {
                            item.Put("visible", false);
                        }

                        var editor = (JSONObject)item["editor"];
                        // ControlFieldKey was set in OnSetBusinessInfo; a column with no linked
                        // currency or unit gets a null precision field.
                        if (qtyFields.Contains(fieldKeyData) || amountFields.Contains(fieldKeyData))
                        {
                            editor.Put("precisionField", fieldApp.Field.ControlFieldKey);
                            editor.Put("precisionIndex", 1);
                        }
                        else if (priceFields.Contains(fieldKeyData))
                        {
                            editor.Put("precisionField", fieldApp.Field.ControlFieldKey);
                            editor.Put("precisionIndex", 2);
                        }
                    }
                }
            }

            EntryGrid grid = View.GetControl<EntryGrid>(entryKey);
            IDynamicFormState state = View.GetService<IDynamicFormState>();
            // The same definition goes first to the form state service and then to the grid
            // control, which also receives an empty string argument.
            state.PreInvokeControlMethod(_layoutInfo.GetEntityAppearance(entryKey), "CreateDyanmicList", new object[] { jo });
            grid.InvokeControlMethod("CreateDyanmicList", new object[] { jo, String.Empty });
        }

        #region 核销

        /// <summary>
        /// 校验数据
        /// </summary>
        /// <returns></returns>
        private bool CheckData()
        {
            //收回收款单数据集合
            DynamicObjectCollection entrys = View.Model.DataObject[DebitEntryKey] as DynamicObjectCollection;


            //界面上筛选的强制匹配的收款单
            List<DynamicObject> recBills = entrys.Where(p => Convert.ToBoolean(p["FTheIsMatchD"])).ToList();

            // Every problem is collected in _mesRes rather than stopping at the first, so the user
            // sees all bad rows at once; the result is false whenever at least one message was
            // added.
            bool isFlag = true;
            string messBillNo = "";
            _mesRes.Clear();
            // With no checked row the method stops with a single message, before any per-row
            // checks.
            if (recBills == null || recBills.Count == 0)
            {
                messBillNo = string.Format(ResManager.LoadKDString("未选择任何数据", "0032904030033126", SubSystemType.FIN, new object[0]));
                _mesRes.Add(messBillNo);
                return false;
            }



            // Each checked row is tested in order: no receipt attached, an amount of zero or less,
            // or an amount above the receipt's stored limit. Only the first failing test adds a
            // message for that row. A row whose receipt has no stored limit passes the third test.
            foreach (DynamicObject row in recBills)
            {
                if (row["FJOINBILLFIDD"] == null || Convert.ToInt64(row["FJOINBILLFIDD"]) == 0)
                {
                    messBillNo = string.Format(ResManager.LoadKDString("选择的坏账损失单[{0}]没有选择收款单，请选择!\n", "0032904030033127", SubSystemType.FIN, new object[0]), row["FSRCBILLNOD"].ToString());
                    _mesRes.Add(messBillNo);
                }
                else if (Convert.ToDecimal(row["FTheMatchAmountD"]) <= 0)
                {
                    messBillNo = string.Format(ResManager.LoadKDString("选择的收款单[{0}]本次收回金额必须大于0!\n", "0032904030033128", SubSystemType.FIN, new object[0]), row["FJOINRECBILLD"].ToString());
                    _mesRes.Add(messBillNo);
                }
                else if (row["FJOINBILLENTRYIDD"] != null && recbillAmountList.ContainsKey(Convert.ToInt64(row["FJOINBILLENTRYIDD"])) && Convert.ToDecimal(row["FTheMatchAmountD"]) > recbillAmountList[Convert.ToInt64(row["FJOINBILLENTRYIDD"])])
                {
                    messBillNo = string.Format(ResManager.LoadKDString("选择的收款单[{0}]本次收回金额[{1}]不能大于收款单的可用金额[{2}]!\n", "0032904030033747", SubSystemType.FIN, new object[0]), row["FJOINRECBILLD"].ToString(), Convert.ToDecimal(row["FTheMatchAmountD"]), recbillAmountList[Convert.ToInt64(row["FJOINBILLENTRYIDD"])]);
                    _mesRes.Add(messBillNo);
                }
                else
                {
                    isFlag = true;
                }
            }

            //按坏账损失单体分组
            var hasDatas = recBills.GroupBy(p => p["FentryIdD"]).ToList();


            // Groups all checked rows of one loss line, since DataChanged copies FEntryidD into
            // every inserted row. Only the original row carries a non-zero FMATCHAMOUNTD, so the
            // lookups below take the bill number, loss amount and already recovered amount from
            // it; without such a row they yield null and 0.
            foreach (var item in hasDatas)
            {

                //坏账单单据编号
                var badDebtNo = recBills.Where(p => p["FentryIdD"].ToString().Equals(item.Key.ToString()) && Convert.ToDecimal(p["FMATCHAMOUNTD"]) != 0).Select(s => s["FSRCBILLNOD"].ToString()).FirstOrDefault();

                // All receipts recovered against one loss line must come from the same receiving
                // org; DataChanged fills FRecPayOrgIDD with the org name.
                var billOrgIds = item.GroupBy(p => p["FRecPayOrgIDD"]).ToList();
                if (billOrgIds.Count > 1)
                {
                    messBillNo = string.Format(ResManager.LoadKDString("坏账损失单[{0}]中所选择的收款单的收款组织不一致，请重新选择！\n", "0032904030031739", SubSystemType.FIN, new object[0]), badDebtNo);
                    _mesRes.Add(messBillNo);
                }

                //收款单本次收回金额之和
                var sumRecMatchValue = recBills.Where(p => p["FentryIdD"].ToString().Equals(item.Key.ToString())).Sum(s => Convert.ToDecimal(s["FTheMatchAmountD"]));

                //坏账损失单业务金额
                var badDebtAmount = recBills.Where(p => p["FentryIdD"].ToString().Equals(item.Key.ToString()) && Convert.ToDecimal(p["FMATCHAMOUNTD"]) != 0).Select(c => Convert.ToDecimal(c["FMATCHAMOUNTD"])).FirstOrDefault();

                //坏账损失单已匹配金额
                var badMatchValue = recBills.Where(p => p["FentryIdD"].ToString().Equals(item.Key.ToString()) && Convert.ToDecimal(p["FMATCHAMOUNTD"]) != 0).Select(c => Convert.ToDecimal(c["FWriteMatchAmountD"])).FirstOrDefault();

                // The sum over all rows of the line must fit the unrecovered balance. For example,
                // a loss of 1000 with 300 already recovered leaves 700, so rows asking 400 and 350
                // (750) are refused.
                if (sumRecMatchValue > (badDebtAmount - badMatchValue))
                {
                    messBillNo = string.Format(ResManager.LoadKDString("所选择的收款单的本次收回金额之和[{0}]不能大于坏账损失单[{1}]的剩余坏账金额[{2}]!\n", "0032904030033129", SubSystemType.FIN, new object[0]), sumRecMatchValue, badDebtNo, (badDebtAmount - badMatchValue));
                    _mesRes.Add(messBillNo);
                }

            }

            // The outcome depends only on whether messages were collected, not on the flag set
            // inside the row loop.
            if (_mesRes.Count > 0)
            {
                isFlag = false;
            }
            else
            {
                isFlag = true;
            }

            return isFlag;
        }

        /// <summary>
        /// 获取收回单据信息
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, List<SpecialMatchDateForUser>> GetRecoverData()
        {
            //收回收款单数据集合
            DynamicObjectCollection entrys = View.Model.DataObject[DebitEntryKey] as DynamicObjectCollection;

            //key= 坏账损失信息表体内码
            Dictionary<long, List<SpecialMatchDateForUser>> recoverBillData = new Dictionary<long, List<SpecialMatchDateForUser>>();

            //收回收款单集合
            _recoverRecBillData = new Dictionary<long, List<BadDebtRecoverHand>>();

            //界面上筛选的强制匹配的收款单
            foreach (DynamicObject row in entrys)
            {
                // Each checked row yields two records: a special-match entry for the receipt line
                // with match type "3", grouped by loss line id, and a BadDebtRecoverHand linking
                // the loss bill row to the receipt line, grouped by loss bill id in
                // _recoverRecBillData.
                if (Convert.ToBoolean(row["FTHEISMATCHD"]))
                {
                    SpecialMatchDateForUser specialUser = new SpecialMatchDateForUser();
                    specialUser.FBillId = Convert.ToInt64(row["FJOINBILLFIDD"]);
                    specialUser.FEntryID = Convert.ToInt64(row["FJOINBILLENTRYIDD"]);
                    specialUser.FFormId = "AR_RECEIVEBILL";
                    specialUser.FMatchType = "3";
                    specialUser.FTheMatchAmount = Convert.ToDecimal(row["FTheMatchAmountD"]);
                    if (recoverBillData.ContainsKey(Convert.ToInt64(row["FentryIdD"])))
                    {
                        recoverBillData[Convert.ToInt64(row["FentryIdD"])].Add(specialUser);
                    }
                    else
                    {
                        recoverBillData.Add(Convert.ToInt64(row["FentryIdD"]), new List<SpecialMatchDateForUser>() { specialUser });
                    }

                    // A fresh list is stored only the first time a loss bill id appears; later
                    // rows of the same bill append their record to the list already stored.
                    List<BadDebtRecoverHand> recBill = new List<BadDebtRecoverHand>();
                    BadDebtRecoverHand bill = new BadDebtRecoverHand();

                    bill.bdLossEntryid = Convert.ToInt64(row["FSRCROWIDD"]);
                    bill.recBillEntryid = Convert.ToInt64(row["FJOINBILLENTRYIDD"]);
                    bill.recBillAmout = Convert.ToDecimal(row["FTheMatchAmountD"]);
                    bill.remark = row["FABSTRACTD"] != null ? row["FABSTRACTD"].ToString() : "";
                    recBill.Add(bill);
                    if (_recoverRecBillData.ContainsKey(Convert.ToInt64(row["FSRCBILLIDD"])))
                    {
                        _recoverRecBillData[Convert.ToInt64(row["FSRCBILLIDD"])].Add(bill);
                    }
                    else
                    {
                        _recoverRecBillData.Add(Convert.ToInt64(row["FSRCBILLIDD"]), recBill);
                    }
                }
            }
            // Match flattens this result, and reads _recoverRecBillData right afterwards, so this
            // call must come before RecoverRecBillData is set.
            return recoverBillData;
        }



        /// <summary>
        /// 菜单点击
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey)
            {
                case "tbVerify":
                    // On the bad-debt recovery form an unset scheme defaults to 20008 before
                    // matching.
                    if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(View.BillBusinessInfo.GetForm().Id, "AR_BADDEBTRECOVER") && SelectedSchemeId == 0)
                        SelectedSchemeId = 20008;

                    // Messages are joined with no separator; the per-row ones carry their own line
                    // breaks.
                    if (!CheckData())
                    {
                        string messStr = String.Join("", _mesRes.ToArray());

                        //显示提示界面
                        View.ShowErrMessage(messStr, "", MessageBoxType.Notice);
                        return;
                    }
                    // Method id that Match sends as MatchMethodID for this verify action.
                    lMethodID = 82;
                    Match();
                    break;

                case "tbUpFilter":
                    ShowFilterBill("1");
                    break;

                // Only sets the flag here. AfterBarItemClick does the reload, and GetBillData
                // clears the flag once a filter was present.
                case "tbRefresh":
                    isRefresh = true;
                    break;
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbRefresh":
                    // Reloads with the last debit filter. With none, GetBillData still clears
                    // selList and recbillAmountList but leaves the grid rows as they were.
                    GetBillData("1", _debitFilterPara);
                    break;
            }
        }


        /// <summary>
        /// 处理匹配之后的行数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="enrtyData"></param>
        /// <param name="suffix"></param>
        protected virtual void ResultRowData(MatchBillData data, DynamicObject enrtyData, string suffix)
        {
        }

        /// <summary>
        /// Order matters: the range map is reset before GetOrgMatchRangeDic reads its keys. Because
        /// the reset leaves it empty, both lookups run with an empty org list.
        /// </summary>
        private void InitOrgInfos()
        {
            //初始化反核销参数数据信息
            InitOrgIdRangeInfoDic();
            //获取合并币核销的数据
            orgMatchRangeFromDic = this.GetOrgMatchRangeDic(sSystemFormID, "MatchRangeFrom");
            orgMatchRangeToDic = this.GetOrgMatchRangeDic(sSystemFormID, "MatchRangeTo");
        }


        /// <summary>
        /// Reads the named system parameter for every settlement org in orgIdRangeInfo's keys under
        /// the given form id; the empty dictionary made first is replaced by the service result.
        /// </summary>
        private Dictionary<long, object> GetOrgMatchRangeDic(string system, string sRange)
        {
            var orgLst = orgIdRangeInfo.Keys.Select(p => p.SettleOrgID).ToList();
            var orgMatchRangeDic = new Dictionary<long, object>();
            orgMatchRangeDic = SystemParameterServiceHelper.GetParamter(base.Context, orgLst, 0L, system, sRange);
            return orgMatchRangeDic;
        }


        private void InitOrgIdRangeInfoDic()
        {
            orgIdRangeInfo = new Dictionary<SpecialDimensions, SpecialMatchAmountRangeInfo>();
        }

        /// <summary>
        /// Reads the check box of one row, for the debit side with "D" or the credit side with any
        /// other suffix.
        /// </summary>
        private bool IsSelectedRow(int iRow, string sDOrC)
        {
            return Convert.ToBoolean(View.Model.GetValue("FTheIsMatch" + sDOrC, iRow));
        }

        /// <summary>
        /// This helper and the ones after it that read MatchBillData take the row's hidden FENTRYID
        /// value as the key into DebitDate for the debit suffix and into CrebitDate for any other
        /// suffix. They work only after GetBillData has filled that dictionary, and an id it lacks
        /// throws KeyNotFoundException.
        /// </summary>
        private long GetSettleOrgIdByRow(int iRow, string sDOrC)
        {
            long iEntryID = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return sDOrC == DebitSuffix ? this.DebitDate[iEntryID].SettOrgId : this.CrebitDate[iEntryID].SettOrgId;
        }

        private long GetCurrencyIdByRow(int iRow, string sDOrC)
        {
            DynamicObject dyCur = View.Model.GetValue("FCURRENCYID" + sDOrC, iRow) as DynamicObject;
            return Convert.ToInt64((dyCur["Id"]).ToString());
        }

        private long GetExchangeTypeByRow(int iRow, string sDOrC)
        {
            long iEntryID = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));

            return sDOrC == DebitSuffix ? Convert.ToInt64(this.DebitDate[iEntryID].FieldValues["FEXCHANGETYPE"]) : Convert.ToInt64(this.CrebitDate[iEntryID].FieldValues["FEXCHANGETYPE"]);
        }

        private decimal GetExchangeByRow(int iRow, string sDOrC)
        {
            long iEntryID = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));

            return sDOrC == DebitSuffix ? Convert.ToDecimal(this.DebitDate[iEntryID].FieldValues["FEXCHANGERATE"]) : Convert.ToDecimal(this.CrebitDate[iEntryID].FieldValues["FEXCHANGERATE"]);
        }

        private DateTime GetDateByRow(int iRow, string sDOrC)
        {
            long iEntryID = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return sDOrC == DebitSuffix ? Convert.ToDateTime(this.DebitDate[iEntryID].FieldValues["FDate"]) : Convert.ToDateTime(this.CrebitDate[iEntryID].FieldValues["FDate"]);
        }

        private long GetLocalCurByRow(int iRow, string sDOrC)
        {
            long iEntryID = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            return sDOrC == DebitSuffix ? Convert.ToInt64(this.DebitDate[iEntryID].FieldValues["FLOCALCURRID"]) : Convert.ToInt64(this.CrebitDate[iEntryID].FieldValues["FLOCALCURRID"]);
        }

        private string GetCurrencyNameByRow(int iRow, string sDOrC)
        {
            DynamicObject dyCur = View.Model.GetValue("FCURRENCYID" + sDOrC, iRow) as DynamicObject;
            return (dyCur["Name"]).ToString();
        }

        private string GetSettleOrgNameByRow(int iRow, string sDOrc)
        {
            return Convert.ToString(View.Model.GetValue("FSETTLEORGID" + sDOrc, iRow));
        }

        private decimal GetTheMatchAmountByRow(int iRow, string sDOrC)
        {
            return Convert.ToDecimal(View.Model.GetValue("FTheMatchAmount" + sDOrC, iRow));
        }

        private int GetAmountDirByRow(int iRow, string sDOrC)
        {
            long iEntryID = Convert.ToInt64(View.Model.GetValue("FENTRYID" + sDOrC, iRow));
            string amountDirection = sDOrC == DebitSuffix ? Convert.ToString(this.DebitDate[iEntryID].FieldValues["FIsAmtOpposite"]) : Convert.ToString(this.CrebitDate[iEntryID].FieldValues["FIsAmtOpposite"]);
            // "0" in FIsAmtOpposite gives direction 1 and any other value, including a missing one
            // read as "", gives -1.
            return (amountDirection == "0") ? 1 : -1;
        }

        /// <summary>
        /// Meant as a dialog callback: matching runs only when the returned data converts to true;
        /// null or false does nothing.
        /// </summary>
        protected void ShowFormResult(FormResult returnData)
        {

            if (returnData.ReturnData != null && Convert.ToBoolean(returnData.ReturnData) == true)
            {
                Match();
            }
        }

        /// <summary>
        /// 核销
        /// </summary>
        private void Match()
        {


            // Org locks are taken first, and the return paths below and the finally block hand
            // them back to CommitNetworkControl.
            Dictionary<long, bool> networkControl = NetworkControl();

            //回款中锁记录
            List<string> writeOffNetworkControl = WriteOffNetworkControl();

            // valResult collects the rows that ResultData refuses; it is shown on its own if
            // nothing is left to match, or merged into the service result otherwise.
            List<Dictionary<long, MatchBillData>> datas = new List<Dictionary<long, MatchBillData>>();
            IOperationResult valResult = new OperationResult();
            if (this.DebitDate != null)
            {
                // Copies the grid check boxes into DebitDate's TheIsMatch flags, unchecking rows
                // whose org is locked or whose bill is locked elsewhere.
                ResultData(DebitDate, DebitEntryKey, DebitSuffix, networkControl, writeOffNetworkControl, valResult);
                datas.Add(DebitDate);
            }

            long iDNum = 0;
            if (DebitDate != null)
            {
                // Counts only the entries still flagged after ResultData, so a selection made
                // entirely of locked rows ends here with the refusal messages.
                iDNum = DebitDate.Values.Where(r => r.TheIsMatch).ToList().Count;
            }


            if (iDNum == 0)
            {
                if (valResult.ValidationErrors.Count > 0)
                {
                    this.ShowMessage(valResult);
                }
                else
                {
                    string strPrompt = ResManager.LoadKDString("没有选择数据，请重新选择。", "003192000022408", SubSystemType.FIN);
                    View.ShowMessage(strPrompt, MessageBoxType.Notice);
                }
                CommitNetworkControl();
                return;
            }
            // At most 5000 debit entries may take part in one match.
            if (iDNum > 5000)
            {
                string strPrompt = ResManager.LoadKDString("所选参与核销的借方单据超过5000条，不能进行核销。", "003192000022409", SubSystemType.FIN);
                View.ShowMessage(strPrompt, MessageBoxType.Notice);
                CommitNetworkControl();
                return;
            }
            #region 核销
            //收款单信息
            List<SpecialMatchDateForUser> specialUsers = GetRecoverData().Values.SelectMany(r => r).Select(s => s).ToList();

            // GetRecoverData also fills _recoverRecBillData, which is set on matchPara below; an
            // empty result stops with a prompt.
            if (specialUsers.Count == 0)
            {
                string strPrompt = ResManager.LoadKDString("请选择需要生成坏账收回单的收款单", "0032904030033130", SubSystemType.FIN);
                View.ShowMessage(strPrompt, MessageBoxType.Notice);
                return;
            }

            // The service call is a special match flagged as bad-debt recovery, dated by the
            // header FGenDate, using lMethodID from the verify button and the selected scheme as a
            // one-item list.
            MatchParameters matchPara = new MatchParameters();
            matchPara.MatchType = MatchType;
            matchPara.SpecialMatch = true;
            matchPara.UserId = View.Context.UserId;
            matchPara.MatchFromId = MatchWizardFromId;
            matchPara.GenBillDate = Convert.ToDateTime(View.Model.GetValue(FGenDate));
            matchPara.MatchMethodID = lMethodID;
            matchPara.IsBadDebtRecover = true;

            matchPara.RecoverRecBillData = _recoverRecBillData;
            matchPara.SelectedSchemeId = new List<object>() { SelectedSchemeId };
            IOperationResult valresult;
            try
            {
                //特殊核销
                valresult = MatchServiceHelper.SpecialMatchForUser(View.Context, matchPara, specialUsers);
                // Local refusals are appended to the service result so one message shows both.
                valresult.ValidationErrors.AddRange(valResult.ValidationErrors);
                this.ShowMessage(valresult);
                // Rows are reloaded after the match so the grid shows the updated recovered
                // amounts.
                GetBillData("1", _debitFilterPara);
            }
            catch (Exception ex)
            {

                // Messages containing "ERR:" are shown as a notice; any other exception is thrown
                // again as a KDException built from its message.
                if (ex.Message.Contains("ERR:"))
                {
                    View.ShowErrMessage(ex.Message, "", MessageBoxType.Notice);
                }
                else
                {
                    throw new KDException("", ex.Message);
                }

            }
            finally
            {
                // Runs whether the call succeeded or threw: keeps the service's check result for
                // ShowCheckResult and releases the org locks.
                CheckResult = matchPara.CheckResult;
                CommitNetworkControl();
            }
            #endregion
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="datas"></param>
        /// <param name="matchids"></param>
        /// <param name="matchtype"></param>
        public void UpdateMatchDataAndView(Context ctx, List<Dictionary<long, MatchBillData>> datas, string matchids, string matchtype)
        {
            // matchtype "1" reads T_AP_PAYMATCHLOGENTRY and any other value reads
            // T_AR_RECMACTHLOGENTRY. Only datas[0] is applied, to DebitDate when it exists and
            // otherwise to CrebitDate.
            string entityName = (matchtype == "1") ? "T_AP_PAYMATCHLOGENTRY" : "T_AR_RECMACTHLOGENTRY";
            DynamicObjectCollection matchLogs = MatchServiceHelper.GetMatchData(ctx, matchids, entityName);

            if (datas != null && datas.Count > 0)
            {
                if (this.DebitDate != null && this.CrebitDate != null)
                {
                    this.DebitDate = UpdateViewData(datas[0], matchLogs, DebitEntryKey, DebitSuffix);
                    return;
                }
                if (this.DebitDate != null && this.CrebitDate == null)
                {
                    this.DebitDate = UpdateViewData(datas[0], matchLogs, DebitEntryKey, DebitSuffix);
                    return;
                }

                if (this.DebitDate == null && this.CrebitDate != null)
                {
                    this.CrebitDate = UpdateViewData(datas[0], matchLogs, CreditEntryKey, "C");
                }
            }
        }

        /// <summary>
        /// 跟新界面数据
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="matchData"></param>
        /// <param name="billdir"></param>
        /// <param name="dirkey"></param>
        /// <returns></returns>
        public Dictionary<long, MatchBillData> UpdateViewData(Dictionary<long, MatchBillData> sourceData, DynamicObjectCollection matchData, string billdir, string dirkey)
        {

            // The selected pairs are copied with ToList, so removing fully matched entries from
            // sourceData inside the loop does not break the enumeration.
            List<KeyValuePair<long, MatchBillData>> selected = sourceData.Where(r => r.Value.TheIsMatch).ToList();

            bool bolRefresh = false;
            foreach (KeyValuePair<long, MatchBillData> item in selected)
            {
                foreach (DynamicObject dyRow in matchData)
                {

                    // A log row belongs to an entry when bill number and bill id agree.
                    if (item.Value.BillNo.Equals(dyRow["FSRCBILLNO"]) && ((dyRow["FSRCBILLID"]).ToString().Equals(item.Value.BillId.ToString())))
                    {
                        // The row id must also agree except for AR_OtherRecAble, which matches at
                        // bill level; && binds before ||. An entry is removed when its written-off
                        // amount equals the planned amount and nothing is left; otherwise its
                        // amounts are updated.
                        if (item.Value.FromId != "AR_OtherRecAble" && item.Value.EntryId.ToString().Equals(((dyRow["FSRCROWID"]).ToString())) || item.Value.FromId == "AR_OtherRecAble")
                        {
                            //判定是否完全核销了,已匹配=计划匹配
                            if ((Convert.ToDecimal((dyRow["FWRITTENOFFAMOUNTFOR"]).ToString()) == Convert.ToDecimal((dyRow["FPLANAMOUNTFOR"]).ToString()) && Convert.ToDecimal((dyRow["FNOTWRITTENOFFAMOUNTFOR"]).ToString()) == 0))
                            {
                                //整单被核销完，记录当前移除的行
                                sourceData.Remove(item.Key);
                                bolRefresh = true;
                            }
                            else
                            {
                                //单据只被部分核销
                                //更新界面已匹配与未匹配金额
                                sourceData[item.Key].WriteMatchAmount = Convert.ToDecimal(((dyRow["FWRITTENOFFAMOUNTFOR"]).ToString()));
                                // Remaining amount is planned minus written off; for example
                                // planned 1000 and written 600 leave 400, and this time's amount
                                // is reset to 0.
                                sourceData[item.Key].NoWriteMatchAmount = Convert.ToDecimal(((dyRow["FPLANAMOUNTFOR"]).ToString())) - Convert.ToDecimal(((dyRow["FWRITTENOFFAMOUNTFOR"]).ToString()));
                                sourceData[item.Key].TheMatchAmount = 0;
                            }
                        }
                    }
                }
            }


            // After any removal the keys are renumbered 1 to n, so the hidden FEntryId values
            // written by SetEntityData stay consecutive.
            if (bolRefresh)
            {
                //构造新的字典集合
                Dictionary<long, MatchBillData> newDic = new Dictionary<long, MatchBillData>();
                int i = 1;
                foreach (KeyValuePair<long, MatchBillData> item in sourceData)
                {
                    //构建新的集合
                    newDic.Add(i, sourceData[item.Key]);
                    //Key自增
                    i++;
                }
                sourceData = newDic;
            }



            // The grid is rewritten from the updated data, and the new dictionary is returned so
            // the caller can store it.
            SetEntityData(billdir, dirkey, sourceData);
            return sourceData;

        }

        /// <summary>
        /// 核销之后处理
        /// </summary>
        /// <param name="MatchDatas"></param>
        /// <param name="para"></param>
        public virtual void AfterMatchProcess(List<MatchBillData> MatchDatas, MatchParameters para)
        {

        }

        /// <summary>
        /// 使用的的网络控制
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, bool> NetworkControl()
        {
            // Collects the settlement orgs of both filters without duplicates. In the map the
            // service returns, true means the org is already being matched. Every org reported
            // free gets a mutex lock; if the lock fails to start, the org is marked true, and
            // ResultData refuses its rows.
            var lstOrg = new List<long>();
            AddSettOrgs(lstOrg, DebitFilterPara);
            AddSettOrgs(lstOrg, CreditFilterPara);
            Dictionary<long, bool> networkControls = MatchServiceHelper.MatchNetworkControl(View.Context, lstOrg, MatchType);


            // The form's metadata is loaded only to name the form in the lock request.
            var form = MetaDataServiceHelper.Load(base.Context, View.BillBusinessInfo.GetForm().Id, true) as FormMetadata;
            var operations = new List<FormOperation>();
            operations.Add(formOperation);
            networkCtrlResults = new List<NetworkCtrlResult>();
            foreach (var settleOrgId in lstOrg)
            {
                // Each org gathered from the filters must appear in the service's map, or the
                // indexer throws KeyNotFoundException.
                if (!networkControls[settleOrgId])
                {
                    var result = NetControlServiceHelper.GetMutexOperationNetCtlResult(View.Context, form, formOperation, operations, settleOrgId.ToString());
                    networkCtrlResults.Add(result);

                    // For example, a free org whose lock starts stays false, and one whose lock
                    // fails becomes true.
                    networkControls[settleOrgId] = !result.StartSuccess;
                }
            }
            return networkControls;
        }

        /// <summary>
        /// 回款核销中的业务对象
        /// </summary>
        /// <returns></returns>
        private List<string> WriteOffNetworkControl()
        {
            var lstJsReceivable = new List<string>();

            // Fixed query for lock records of one object id and type; the helper returns their
            // numbers as one comma-separated string.
            string sqlRecordWriteOffNumber = "SELECT FID FROM T_BAS_NETWORKCTRLOBJECT where FMETAOBJECTID ='ARAP_MatchLockRecord_Temp' and FTYPE='100'";

            string recordNumber = NetControlServiceHelper.GetZXRecordBillNOFromNetControl(base.Context, sqlRecordWriteOffNumber, null);

            // Entries take the form billId_formId, which ResultData compares against each row; an
            // empty string gives a list with one empty entry.
            lstJsReceivable = recordNumber.Split(new char[] { ',' }).ToList();

            return lstJsReceivable;
        }


        /// <summary>
        /// 提交单据及解除锁定
        /// </summary>
        private void CommitNetworkControl()
        {
            // Null means NetworkControl has not run yet, so there are no locks to release.
            if (this.networkCtrlResults == null)
            {
                return;
            }

            // Releases every recorded result, including those whose start failed.
            NetControlServiceHelper.BatchCommitNetCtrl(this.Context, this.networkCtrlResults);
        }

        /// <summary>
        /// 往filter对象添加结算组织
        /// </summary>
        /// <param name="orgs"></param>
        /// <param name="filterPara"></param>
        private void AddSettOrgs(List<long> orgs, FilterParameter filterPara)
        {
            // A missing filter adds nothing.
            if (filterPara == null)
            {
                return;
            }
            // FSETTLEORGID holds a comma list of org ids; "100,101,100" adds 100 and 101 once
            // each. A blank entry makes Convert.ToInt64 throw FormatException.
            var strSettOrgs = ((DynamicObject)filterPara.CustomFilter)["FSETTLEORGID"].ToString();
            string[] sArray = strSettOrgs.Split(',');
            foreach (var item in sArray)
            {
                long orgId = Convert.ToInt64(item);
                if (!orgs.Any(p => p == orgId))
                {
                    orgs.Add(orgId);
                }
            }
        }

        /// <summary>
        /// 处理核销结果
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="enrtyKey"></param>
        /// <param name="suffix"></param>
        /// <param name="networkControl"></param>
        /// <param name="writeOffNetworkControl"></param>
        /// <param name="result"></param>
        private void ResultData(Dictionary<long, MatchBillData> datas, string enrtyKey, string suffix, Dictionary<long, bool> networkControl, List<string> writeOffNetworkControl, IOperationResult result)

        {
            // Walks the grid, not the dictionary, so each grid row's hidden key must exist in
            // datas or the lookup throws.
            DynamicObjectCollection entrys = View.Model.DataObject[enrtyKey] as DynamicObjectCollection;
            foreach (DynamicObject row in entrys)
            {
                long entryId = Convert.ToInt64(row["FEntryId" + suffix]);
                MatchBillData value = datas[entryId];
                // Checked rows are refused first for an org lock, then for a bill lock held
                // elsewhere; refused rows get an error entry keyed by their entry id and are
                // unflagged.
                if (networkControl[value.SettOrgId] && Convert.ToBoolean(row["FTheIsMatch" + suffix]))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo(
                        string.Empty, string.Empty, 0, 0,
                        entryId.ToString(), String.Format(ResManager.LoadKDString("单据【{0}】所在的结算组织正在核销中！", "003192000009377", SubSystemType.FIN), value.BillNo),
                        ResManager.LoadKDString("核销失败", "003192000009378", SubSystemType.FIN), ErrorLevel.Error));
                    value.TheIsMatch = false;
                }
                else if (writeOffNetworkControl.Contains(value.BillId + "_" + value.FromId) && Convert.ToBoolean(row["FTheIsMatch" + suffix]))
                {
                    // Matched on the key billId_formId, for example "1001_AR_BADDebtLoss".
                    result.ValidationErrors.Add(new ValidationErrorInfo(
                        string.Empty, string.Empty, 0, 0,
                        entryId.ToString(), String.Format(ResManager.LoadKDString("单据【{0}】正在转销中，不允许特殊核销！", "003192000024575", SubSystemType.FIN), value.BillNo),
                        ResManager.LoadKDString("核销失败", "003192000009378", SubSystemType.FIN), ErrorLevel.Error));
                    value.TheIsMatch = false;
                }
                else
                {
                    value.TheIsMatch = Convert.ToBoolean(row["FTheIsMatch" + suffix]);
                    // Accepted rows take the grid's check box. Match types "1" and "3" also carry
                    // the row's memo into FAbstract before the ResultRowData hook runs.
                    if (MatchType == "1" || MatchType == "3")
                    {
                        value.FieldValues["FAbstract"] = row["FAbstract" + suffix];
                    }
                    this.ResultRowData(value, row, suffix);
                }
            }
        }
        #endregion

        #region 过滤对象
        protected virtual void ShowFilterBill(string billDirection)
        {
            // Opens the filter form, passing the match type, the direction and this form's
            // extended metadata, and caches it under this page id.
            FilterShowParameter para = new FilterShowParameter();
            para.FormId = "AR_BADDEBTRECOVERFILTER";
            para.ParentPageId = View.PageId;
            para.CustomParams.Add("MtachType", MatchType);
            para.CustomParams.Add("BillDirection", billDirection);
            para.CustomComplexParams.Add("Business", _businessInfo);
            para.CustomComplexParams.Add("LayoutInfo", _layoutInfo);
            para.OpenStyle.CacheId = View.PageId;
            View.ShowForm(para, r =>
            {
                object returnData = r.ReturnData;
                if (returnData is FilterParameter)
                {
                    FilterParameter filterPara = returnData as FilterParameter;
                    // When the returned filter has FSynchFilterOtherBill set, both sides are
                    // rebuilt through DivFilter; otherwise only the requested side reloads. A
                    // filter type without that property always takes the single-side path.
                    if (filterPara.CustomFilter.DynamicObjectType.Properties.Contains("FSynchFilterOtherBill") == true &&
                      Convert.ToBoolean(filterPara.CustomFilter["FSynchFilterOtherBill"]))
                    {
                        DivFilter(View.Model.BusinessInfo.GetForm().Id, filterPara);
                    }
                    else
                    {
                        RefreshBillData(billDirection, filterPara);
                    }
                }
            });
        }


        /// <summary>
        /// 刷新单据
        /// </summary>
        /// <param name="billDirection"></param>
        /// <param name="filterPara"></param>
        protected virtual void RefreshBillData(string billDirection, FilterParameter filterPara)
        {
            // Differs from RefreshBillDataFliter only in calling SetGenBussinessDate before
            // loading, so the header date is raised to the orgs' earliest allowed date.
            if (billDirection.Equals("1"))
            {
                _debitFilterPara = filterPara;
            }
            else
            {
                _creditFilterPara = filterPara;
            }
            SetGenBussinessDate();
            GetBillData(billDirection, filterPara);
            HideColoumByFilter(billDirection);
        }

        /// <summary>
        /// 刷新单据
        /// </summary>
        /// <param name="billDirection"></param>
        /// <param name="filterPara"></param>
        protected virtual void RefreshBillDataFliter(string billDirection, FilterParameter filterPara)
        {
            // Used by DivFilter; unlike RefreshBillData it leaves the header date alone.
            if (billDirection.Equals("1"))
            {
                _debitFilterPara = filterPara;
            }
            else
            {
                _creditFilterPara = filterPara;
            }
            GetBillData(billDirection, filterPara);
            HideColoumByFilter(billDirection);
        }

        /// <summary>
        /// 按匹配条件隐藏过滤
        /// </summary>
        /// <param name="billDirection"></param>
        private void HideColoumByFilter(string billDirection)
        {
            // Acts only for the debit direction. When the scheme lists visible columns, every
            // debit field is hidden and then the listed ones are shown again; with no column
            // setting, visibility stays as it was. The check box column is always shown.
            if (billDirection.Equals("1"))
            {
                //过滤信息
                List<ColumnField> colList = GetFilterByColumnSetting(_debitFilterPara, DebitSuffix);
                List<Field> fdList = _businessInfo.GetEntryEntity(DebitEntryKey).Fields;
                if (!ListUtils.IsEmpty(colList))
                {
                    SetFiledVisible(colList, fdList);
                }
                View.GetControl("FTheIsMatchD").Visible = true;
            }
        }

        /// <summary>
        /// 按单据获取过滤信息
        /// </summary>
        /// <param name="filterPara"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        private List<ColumnField> GetFilterByColumnSetting(FilterParameter filterPara, string suffix)
        {
            // The scheme's column setting is a JSON array whose entries carry "F" for a field key
            // and optionally "V" for visibility, where 1 means visible and a missing "V" counts as
            // visible. For example, {"F":"FBILLNO","V":1} yields a visible FBILLNOD, while
            // {"F":"FDATE","V":0} and entries without "F" are dropped.
            List<ColumnField> columns = new List<ColumnField>();

            if (filterPara.SchemeEntity != null && filterPara.SchemeEntity.ColumnSetting != null)
            {

                #region 按列过滤信息

                JSONArray arr = new JSONArray(filterPara.SchemeEntity.ColumnSetting);

                for (int i = 0; i < arr.Count; i++)
                {
                    Dictionary<string, object> dic = (Dictionary<string, object>)arr[i];
                    ColumnField cField = new ColumnField();
                    //属性编码放从前端取出来
                    if (dic.ContainsKey("F"))
                    {
                        cField.Key = DictionaryUtils.GetString(dic, "F") + suffix;
                    }
                    if (dic.ContainsKey("V"))
                    {
                        // The cast unboxes an int and throws if "V" was stored as any other type.
                        cField.Visible = (int)dic["V"] == 1;
                    }
                    else
                    {
                        cField.Visible = true;
                    }

                    // ColIndex is the position in the full array, so dropped entries leave gaps.
                    cField.ColIndex = i;

                    if (cField.Visible && !Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(cField.Key))
                    {
                        columns.Add(cField);
                    }
                }

                #endregion
            }

            return columns;
        }

        /// <summary>
        /// 设置字段显示
        /// </summary>
        /// <param name="fieldList"></param>
        /// <param name="fdList"></param>
        private void SetFiledVisible(List<ColumnField> fieldList, List<Field> fdList)
        {
            // Hides every field of the entry first, so only the listed columns end up visible.
            foreach (Field fd in fdList)
            {
                View.GetControl(fd.Key).Visible = false;
            }
            foreach (ColumnField col in fieldList)
            {
                View.GetControl(col.Key).Visible = true;
            }
        }

        /// <summary>
        /// 获取核销单据
        /// </summary>
        /// <param name="billDirection">方向</param>
        /// <param name="filterPara">过滤参数对象</param>
        protected virtual void GetBillData(string billDirection, FilterParameter filterPara)
        {

            // Both caches are cleared even when no filter is given, so receipt limits and
            // split-row records from before a reload are gone.
            this.selList.Clear();
            this.recbillAmountList.Clear();
            string entryKey = "";
            string greySuffix = "";
            if (billDirection.Equals("1"))
            {
                entryKey = DebitEntryKey;
                greySuffix = DebitSuffix;
                // The load time is taken from the server clock, and only for the debit side.
                _DebitDataTime = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(base.Context);
            }
            // Without a filter nothing is loaded and isRefresh stays set.
            if (filterPara == null)
            {
                return;
            }
            MatchParameters matchPara = new MatchParameters();
            matchPara.MatchType = MatchType;
            matchPara.BillDirection = billDirection;
            matchPara.SelectBillFromId = MatchBillSelect;
            matchPara.SpecialMatch = true;
            matchPara.FilterFromId = "AR_BADDEBTRECOVERFILTER";
            matchPara.IsBadDebtRecover = true;
            // This local table is passed by ref for the service to fill and is dropped afterwards;
            // the field of the same name is not touched.
            Dictionary<int, string> temptable = new Dictionary<int, string>();
            IDictionary<long, MatchBillData> billDatas = MatchServiceHelper.GetBillData(View.Context, matchPara, filterPara, ref temptable, null);
            List<long> lstPayOrgID = new List<long>();

            if (billDirection.Equals("1"))
            {
                // Debit rows keep the service's keys, which SetEntityData writes to FEntryIdD.
                DebitDate = billDatas.ToDictionary(r => r.Key, r => r.Value);
                SetEntityData(entryKey, greySuffix, DebitDate);
            }
            else
            {
                foreach (var item in billDatas)
                {
                    // Credit entry ids are negated, for example 35 becomes -35.
                    item.Value.FieldValues["FEntryId"] = -Convert.ToInt64(item.Value.FieldValues["FEntryId"]);

                    // Collect and pay bill types whose paying org differs from the settlement org
                    // are gathered into lstPayOrgID.
                    long payorgid = Convert.ToInt64(item.Value.FieldValues["FPAYORGID"]);
                    if (payorgid > 0)
                    {
                        long settleorgid = Convert.ToInt64(item.Value.FieldValues["FSETTLEORGID"]);
                        var formId = (item.Value.FieldValues["FFromId"]).ToString();
                        //结算组织不等于付款组织且为收付款类单据
                        if (!payorgid.Equals(settleorgid) && FormIds.Any(p => StringUtils.EqualsIgnoreCase(p, formId)))
                        {
                            lstPayOrgID.Add(Convert.ToInt64(item.Key));
                        }

                    }

                }
                //重新编号
                Dictionary<long, MatchBillData> creditDatas = new Dictionary<long, MatchBillData>();
                // Credit rows are renumbered from 1 before they are written to the grid.
                int index = 1;
                foreach (var item in billDatas)
                {
                    creditDatas.Add(index, item.Value);
                    index++;
                }
                CrebitDate = creditDatas;
                SetEntityData(entryKey, greySuffix, CrebitDate);
            }
            isRefresh = false;
        }
        #endregion

        #region 数据集

        /// <summary>
        /// 根据数据集赋值
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="entitySuffix"></param>
        /// <param name="datas"></param>
        private void SetEntityData(string entityKey, string entitySuffix, Dictionary<long, MatchBillData> datas)
        {

            // Null data leaves the grid untouched. Otherwise all rows are deleted and the grid
            // returns to its first page; each entry becomes one row whose hidden key is the
            // dictionary key, followed by every configured column.
            if (datas == null)
            {
                return;
            }
            this.View.Model.DeleteEntryData(entityKey);
            View.GetEntryState(entityKey).CurrentPageIndex = 0;//切换数据集默认显示第一页
            int i = 0;
            // Bulk writes are bracketed by BeginIniti and EndIniti, and the grid is refreshed once
            // at the end.
            View.Model.BeginIniti();

            foreach (KeyValuePair<long, MatchBillData> data in datas)
            {
                SelectReverse(data.Value);
                this.View.Model.CreateNewEntryRow(entityKey);
                // Row index i follows the dictionary's enumeration order.
                this.View.Model.SetValue("FEntryId" + entitySuffix, data.Key, i);

                foreach (MatchFieldConfig field in Configs)
                {
                    string suffixField = field.FieldName + entitySuffix;
                    // The memo column is not filled from the data, so it keeps the new row's
                    // default.
                    if (!suffixField.Equals("FABSTRACT" + entitySuffix))
                    {
                        SetRowDate(suffixField, field.FieldName, field.ShowName, i, data.Value.FieldValues);
                    }
                }

                ++i;
            }

            // Summary fields are zeroed before the SetSumFieldValue hook may fill them.
            foreach (string sumKey in sumField)
            {
                this.View.Model.SetValue(sumKey, 0);
                this.View.UpdateView(sumKey);
            }

            SetSumFieldValue(entitySuffix, datas);

            View.Model.EndIniti();
            //刷新表格
            this.View.UpdateView(entityKey);
        }

        protected virtual void SetSumFieldValue(string entitySuffix, Dictionary<long, MatchBillData> datas)
        { }

        /// <summary>
        /// 选择方向
        /// </summary>
        /// <param name="data"></param>
        protected virtual void SelectReverse(MatchBillData data)
        {

        }


        /// <summary>
        /// 核销辅助数量自定义方向处理
        /// </summary>
        /// <param name="key"></param>
        protected void SetWriteQtyValue(string key, string fieldName, DynamicObject data, int row)
        {
            // When the data carries FSpecialQTY the cell shows written quantity plus special
            // quantity; for example 10 and 2.5 give 12.5. The scaled value is written first and
            // the raw sum second, so the raw sum is what remains. Without FSpecialQTY the source
            // value is copied as is.
            if (data.DynamicObjectType.Properties.ContainsKey("FSpecialQTY"))
            {
                decimal writeQty = Convert.ToDecimal(data[fieldName]);
                decimal specialQty = Convert.ToDecimal(data["FSpecialQTY"]);
                object sumValue = (writeQty + specialQty);
                object showValue = GetValueWithScale(sumValue, Convert.ToInt16(data["FBASICUNITIDDigits"]));
                this.View.Model.SetValue(key, showValue, row);
                this.View.Model.SetValue(key, sumValue, row);
            }
            else
            {
                this.View.Model.SetValue(key, data[fieldName], row);
            }
        }

        /// <summary>
        /// 核销金额自定义方向处理
        /// </summary>
        /// <param name="key"></param>
        protected void SetWriteAmountValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Amount version of SetWriteQtyValue: adds FSpecialAmountFor and scales by
            // FAmountDigits, with the raw sum written last.
            if (data.DynamicObjectType.Properties.ContainsKey("FSpecialAmountFor"))
            {
                decimal writeAmount = Convert.ToDecimal(data[fieldName]);
                decimal specialAmount = Convert.ToDecimal(data["FSpecialAmountFor"]);
                object sumValue = (writeAmount + specialAmount);
                object showValue = GetValueWithScale(sumValue, Convert.ToInt16(data["FAmountDigits"]));
                this.View.Model.SetValue(key, showValue, row);
                this.View.Model.SetValue(key, sumValue, row);
            }
            else
            {
                this.View.Model.SetValue(key, data[fieldName], row);
            }

        }

        #endregion

        /// <summary>
        /// 收款单选择过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Only the receipt picker column gets a list filter; other lookups keep their
            // defaults.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FJOINRECEIVBILLNOD":
                    e.ListFilterParameter.Filter = GetOrgFilterForF7Select(base.Context, e);
                    break;

                default:
                    break;
            }
        }

        public string GetOrgFilterForF7Select(Context ctx, BeforeF7SelectEventArgs e)
        {
            // Restricts the receipt list to the row's settlement org and currency, and to the
            // contact's master ids from CommonServiceHelper, or to the row's own contact value
            // when none are returned. Receipts already attached to other rows are excluded.
            string strFilter = "1=1";
            DynamicObject currObj = View.Model.GetValue("FCURRENCYIDD", e.Row) as DynamicObject;
            string currId = (currObj["Id"]).ToString();
            string setOrgId = (View.Model.GetValue("FBILLSETTLEORGIDD", e.Row)).ToString();
            string contactUnit = (View.Model.GetValue("FBILLCONTACTUNITD", e.Row)).ToString();
            List<string> contactMasterids = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetContractMasterIdByUserOrg(ctx, contactUnit);
            strFilter += string.Format(" AND FSETTLEORGID = '{0}'  AND FCURRENCYID={1} AND FJOINCONTACTUNIT in ({2}) ", setOrgId, currId, contactMasterids.Count > 0 ? string.Join(",", contactMasterids) : contactUnit);

            //存在坏账收回单体数据
            DynamicObjectCollection entrys = View.Model.DataObject[DebitEntryKey] as DynamicObjectCollection;

            // Gathers the receipt entry ids on all rows and then removes those held by this row's
            // picker. For example, ids 501, 502 and 503 on the grid with 502 and 503 in this
            // picker leave " AND FID not in (501) ".
            List<string> joinBillEntryids = entrys.Where(p => Convert.ToInt64(p["FJOINBILLENTRYIDD"]) != 0).Select(s => (s["FJOINBILLENTRYIDD"]).ToString()).ToList();
            if (joinBillEntryids.Count > 0)
            {
                DynamicObjectCollection dynRecbldetails = (base.Model.DataObject[DebitEntryKey] as DynamicObjectCollection)[e.Row]["FJOINRECEIVBILLNOD"] as DynamicObjectCollection;
                foreach (DynamicObject rbldetail in dynRecbldetails)
                {
                    DynamicObject currRecbl = rbldetail["FJOINRECEIVBILLNOD"] as DynamicObject;
                    joinBillEntryids.Remove((currRecbl["Id"]).ToString());
                }
                if (joinBillEntryids.Count > 0)
                {
                    strFilter += string.Format(" AND FID not in ({0}) ", string.Join(",", joinBillEntryids.ToArray()));
                }
            }
            return strFilter;
        }
        /// <summary>
        /// Gives five debit columns a fixed caption loaded from resources under locale 2052. The
        /// whole name is replaced, so names for other locales set by CreateField are dropped. The
        /// switch is case-sensitive, so a config name must produce, say, "FMatchAmountD" exactly.
        /// </summary>
        public void ChangeWordNewName(Field field)
        {
            LocaleValue name = new LocaleValue();
            switch (field.Key)
            {
                case "FMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("坏账金额", "0032904030033131", SubSystemType.FIN, new object[0])));
                    field.Name = name;
                    break;
                case "FWriteMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("累计已收回", "0032904030033132", SubSystemType.FIN, new object[0])));
                    field.Name = name;
                    break;
                case "FTheMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("本次收回金额", "0032904030033133", SubSystemType.FIN, new object[0])));
                    field.Name = name;
                    break;
                case "FNOTMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("剩余坏账", "0032904030033134", SubSystemType.FIN, new object[0])));
                    field.Name = name;
                    break;
                case "FSOURCETYPED":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("源单类型", "0032904030031652", SubSystemType.FIN, new object[0])));
                    field.Name = name;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Appearance counterpart of the overload above, called by the decimal and text appearance
        /// builders.
        /// </summary>
        public void ChangeWordNewName(FieldAppearance fieldAppearance)
        {
            LocaleValue name = new LocaleValue();
            switch (fieldAppearance.Key)
            {
                case "FMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("坏账金额", "0032904030033131", SubSystemType.FIN, new object[0])));
                    fieldAppearance.Caption = name;
                    break;
                case "FWriteMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("累计已收回", "0032904030033132", SubSystemType.FIN, new object[0])));
                    fieldAppearance.Caption = name;
                    break;
                case "FTheMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("本次收回金额", "0032904030033133", SubSystemType.FIN, new object[0])));
                    fieldAppearance.Caption = name;
                    break;
                case "FNOTMatchAmountD":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("剩余坏账", "0032904030033134", SubSystemType.FIN, new object[0])));
                    fieldAppearance.Caption = name;
                    break;
                case "FSOURCETYPED":
                    name.Add(new KeyValuePair<int, string>(2052, ResManager.LoadKDString("源单类型", "0032904030031652", SubSystemType.FIN, new object[0])));
                    fieldAppearance.Caption = name;
                    break;
                default:
                    break;

            }
        }
        /// <summary>
        /// 记录选择收款单行数据
        /// </summary>
        Dictionary<string, DynamicObjectCollection> selList = new Dictionary<string, DynamicObjectCollection>();
        /// <summary>
        /// Handles three kinds of edit: the receipt picker, the selection check box, and this
        /// time's amount; each ends by recomputing the totals through SetTotalAmount.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            IEntryState debitEs = View.GetEntryState(DebitEntryKey);
            // A picker change first removes the rows inserted for this loss line by an earlier
            // pick, then either splits the line into one row per receipt, clears it, or fills it
            // from the single receipt picked.
            if (e.Field.Key.ToUpperInvariant().Equals("FJOINRECEIVBILLNOD"))
            {
                var dEntrys = View.Model.DataObject[DebitEntryKey] as DynamicObjectCollection;
                //获取当前行的选择的收款单
                DynamicObjectCollection selRows = ObjectUtils.CreateCopy((dEntrys[e.Row]["FJOINRECEIVBILLNOD"])) as DynamicObjectCollection;

                // Collects the rows inserted below; it is stored in selList under the line's
                // FEntryIdD so the next change to the same picker can delete them.
                DynamicObjectCollection addReceRows = new DynamicObjectCollection(_businessInfo.GetEntity(DebitEntryKey).DynamicObjectType, null);

                View.Model.BeginIniti();


                // Inserted rows sit below e.Row, so removing them leaves e.Row on the same line.
                // Their stored receipt limits go too.
                if (selList.Count > 0 && selList.ContainsKey((dEntrys[e.Row]["FEntryIdD"]).ToString()))
                {
                    DynamicObjectCollection delRows = selList.Keys.Where(s => s.Equals((dEntrys[e.Row]["FEntryIdD"]).ToString())).Select(s => selList[s]).FirstOrDefault();
                    foreach (var item in delRows)
                    {
                        dEntrys.Remove(item);
                        recbillAmountList.Remove(Convert.ToInt64(item["FJOINBILLENTRYIDD"]));
                    }
                    selList.Remove((dEntrys[e.Row]["FEntryIdD"]).ToString());
                }

                // With several receipts picked, the first fills the current row and each further
                // one gets a new row directly below it. For example, picks A, B and C on row 4
                // leave A on row 4 and B and C on rows 5 and 6.
                if (selRows.Count > 1)
                {

                    // Snapshot of the original line, taken before any insert, that supplies the
                    // copied key fields.
                    var rowData = ObjectUtils.CreateCopy((dEntrys[e.Row])) as DynamicObject;
                    //插入当前行
                    int count = 0;
                    foreach (var item in selRows)
                    {
                        DynamicObject orgRow = item["FJOINRECEIVBILLNOD"] as DynamicObject;
                        if (count == 0)
                        {
                            // Written straight to the data object rather than through SetValue;
                            // the amount defaults to the receipt's FRETAMOUNTFOR scaled to the
                            // row's amount digits, and the same value becomes the receipt's limit.
                            dEntrys[e.Row]["FTheMatchAmountD"] = GetValueWithScale(orgRow["FRETAMOUNTFOR"], Convert.ToInt16(dEntrys[e.Row]["FAmountDigitsD"]));
                            if (!recbillAmountList.ContainsKey(Convert.ToInt64(orgRow["Id"])))
                            {
                                recbillAmountList.Add(Convert.ToInt64(orgRow["Id"]), Convert.ToDecimal(GetValueWithScale(orgRow["FRETAMOUNTFOR"], Convert.ToInt16(dEntrys[e.Row]["FAmountDigitsD"]))));
                            }
                            else
                            {
                                recbillAmountList[Convert.ToInt64(orgRow["Id"])] = Convert.ToDecimal(GetValueWithScale(orgRow["FRETAMOUNTFOR"], Convert.ToInt16(dEntrys[e.Row]["FAmountDigitsD"])));

                            }
                            View.Model.SetValue("FJOINRECBILLD", orgRow["FBILLNO"], e.Row);
                            View.Model.SetValue(KEY_SELECTKEY, true, e.Row);
                            View.Model.SetValue("FJOINBILLENTRYIDD", orgRow["Id"], e.Row);
                            View.Model.SetValue("FJOINBILLFIDD", orgRow["FJOINBILLID"], e.Row);
                            View.Model.SetValue("FRECPAYORGIDD", ((orgRow["FPAYORGID"] as DynamicObject)["Name"]).ToString(), e.Row);
                        }
                        else
                        {
                            // New rows carry the line's FEntryidD, FSRCBILLIDD, FSRCROWIDD and
                            // currency, so CheckData groups them with the line and GetRecoverData
                            // links them to the same loss bill row.
                            View.Model.InsertEntryRow(DebitEntryKey, e.Row + count);
                            this.LockEntryRow(e.Row + count, "FJOINRECEIVBILLNOD", false);
                            this.LockEntryRow(e.Row + count, "FTheIsMatchD", false);
                            View.Model.SetValue("FCURRENCYIDD", rowData["FCURRENCYIDD_Id"], e.Row + count);
                            View.Model.SetValue("FJOINRECBILLD", orgRow["FBILLNO"], e.Row + count);
                            View.Model.SetValue("FTheMatchAmountD", GetValueWithScale(orgRow["FRETAMOUNTFOR"], Convert.ToInt16(rowData["FAmountDigitsD"])), e.Row + count);
                            if (!recbillAmountList.ContainsKey(Convert.ToInt64(orgRow["Id"])))
                            {
                                recbillAmountList.Add(Convert.ToInt64(orgRow["Id"]), Convert.ToDecimal(GetValueWithScale(orgRow["FRETAMOUNTFOR"], Convert.ToInt16(rowData["FAmountDigitsD"]))));
                            }
                            else
                            {
                                recbillAmountList[Convert.ToInt64(orgRow["Id"])] = Convert.ToDecimal(GetValueWithScale(orgRow["FRETAMOUNTFOR"], Convert.ToInt16(rowData["FAmountDigitsD"])));
                            }
                            View.Model.SetValue("FEntryidD", rowData["FEntryidD"], e.Row + count);
                            View.Model.SetValue("FSRCBILLIDD", rowData["FSRCBILLIDD"], e.Row + count);
                            View.Model.SetValue("FSRCROWIDD", rowData["FSRCROWIDD"], e.Row + count);
                            View.Model.SetValue(KEY_SELECTKEY, true, e.Row + count);
                            View.Model.SetValue("FJOINBILLENTRYIDD", orgRow["Id"], e.Row + count);
                            View.Model.SetValue("FJOINBILLFIDD", orgRow["FJOINBILLID"], e.Row + count);
                            View.Model.SetValue("FRECPAYORGIDD", ((orgRow["FPAYORGID"] as DynamicObject)["Name"]).ToString(), e.Row + count);
                            var editor = this.View.GetFieldEditor<DecimalFieldEditor>("FMatchAmountD", e.Row + count);
                            // New rows carry no loss amount of their own; ZeroShow on their
                            // FMatchAmountD editor is set to 0.
                            editor.ControlAppearance.Field.ZeroShow = 0;
                            addReceRows.Add(dEntrys[e.Row + count]);
                            // Stored once per line; addReceRows is the same collection object, so
                            // rows added to it later are already included.
                            if (!selList.ContainsKey((dEntrys[e.Row]["FEntryIdD"]).ToString()))
                            {
                                selList.Add((dEntrys[e.Row]["FEntryIdD"]).ToString(), addReceRows);
                            }
                        }
                        count++;
                    }
                }
                else if (selRows.Count == 0)
                {
                    // Written straight to the data object, like the multi-receipt path.
                    dEntrys[e.Row]["FTheMatchAmountD"] = 0;
                    // Clearing the picker drops only this row's stored receipt limit and resets
                    // the row's link ids to 0.
                    recbillAmountList.Remove(Convert.ToInt64(dEntrys[e.Row]["FJOINBILLENTRYIDD"]));
                    View.Model.SetValue("FJOINRECBILLD", "", e.Row);
                    View.Model.SetValue(KEY_SELECTKEY, "false", e.Row);
                    View.Model.SetValue("FJOINBILLENTRYIDD", 0, e.Row);
                    View.Model.SetValue("FJOINBILLFIDD", 0, e.Row);
                    View.Model.SetValue("FSRCBILLIDD", 0, e.Row);
                    View.Model.SetValue("FSRCROWIDD", 0, e.Row);
                    View.Model.SetValue("FRECPAYORGIDD", "", e.Row);
                }

                else
                {
                    // With one receipt, amount and limit take FRETAMOUNTFOR as is, without
                    // GetValueWithScale; the indexer adds the limit or overwrites an old one.
                    var selRow = selRows[0]["FJOINRECEIVBILLNOD"] as DynamicObject;
                    dEntrys[e.Row]["FTheMatchAmountD"] = selRow["FRETAMOUNTFOR"];
                    recbillAmountList[Convert.ToInt64(selRow["Id"])] = System.Convert.ToDecimal(selRow["FRETAMOUNTFOR"]);
                    View.Model.SetValue("FJOINRECBILLD", selRow["FBILLNO"], e.Row);
                    View.Model.SetValue(KEY_SELECTKEY, true, e.Row);
                    View.Model.SetValue("FJOINBILLENTRYIDD", selRow["Id"], e.Row);
                    View.Model.SetValue("FJOINBILLFIDD", selRow["FJOINBILLID"], e.Row);
                    View.Model.SetValue("FRECPAYORGIDD", ((selRow["FPAYORGID"] as DynamicObject)["Name"]).ToString(), e.Row);
                }

                // The cache is cleared for every receipt that holds a limit, not just this row's
                // receipts.
                if (recbillAmountList.Count > 0)
                {
                    var bizKey = new List<object> { };
                    foreach (var item in recbillAmountList.Keys)
                    {
                        bizKey.Add(item);
                    }
                    //强制更新收款单缓存
                    IxbeNo.FIN.ServiceHelper.CommonServiceHelper.ClearCache(base.Context, "AR_JOINRECEIVEBILLLIST", bizKey);
                }
                // Totals are recomputed while the model is still in initialisation, then the whole
                // entry is redrawn; the return keeps the branches below from running.
                SetTotalAmount(false, "D");
                View.Model.EndIniti();
                View.UpdateView(DebitEntryKey);
                return;
            }

            // Reacts only when the changed row is the current row, or the last row of the current
            // page; for example page index 1 with 20 rows per page gives row 39. It then copies
            // the new value to every row of the same loss line, so split rows are always selected
            // together.
            if (e.Field.Key.Equals(KEY_SELECTKEY, StringComparison.OrdinalIgnoreCase))
            {
                #region 勾选处理

                if (this.View.Model.GetEntryCurrentRowIndex(DebitEntryKey) == e.Row || e.Row == (debitEs.CurrentPageIndex + 1) * debitEs.PageRows - 1)
                {
                    bool selected = Convert.ToBoolean(this.View.Model.GetValue(KEY_SELECTKEY, e.Row));
                    long currentEntryId = Convert.ToInt64(View.Model.GetValue(MatchSeq, e.Row));
                    Entity currentEntity = View.Model.BusinessInfo.GetEntity(DebitEntryKey);
                    DynamicObjectCollection rows = View.Model.GetEntityDataObject(currentEntity);
                    Field selectedField = View.Model.BusinessInfo.GetField(KEY_SELECTKEY);
                    Field idField = View.Model.BusinessInfo.GetField(MatchSeq);
                    if (rows.Count > 0)
                    {
                        List<int> needSynchroRows = new List<int>();
                        int i = 0;
                        foreach (var row in rows)
                        {
                            // Written through the property rather than SetValue, so the synced
                            // rows do not raise this handler again; each changed row is redrawn
                            // one by one.
                            if (idField.DynamicProperty.GetValue<long>(row) == currentEntryId &&
                                selectedField.DynamicProperty.GetValue<bool>(row) != selected)
                            {
                                selectedField.DynamicProperty.SetValue(row, selected);
                                needSynchroRows.Add(i);
                            }
                            i++;
                        }

                        if (needSynchroRows.Count > 0)
                        {
                            foreach (int r in needSynchroRows)
                            {
                                this.View.UpdateView(DebitEntryKey, r);
                            }
                        }
                        SetTotalAmount(false, "D");
                    }
                    return;
                }
                #endregion
            }

            // Any change to this time's amount recomputes the totals.
            if (e.Field.Key.ToUpperInvariant().Equals("FTHEMATCHAMOUNTD"))
            {
                SetTotalAmount(false, "D");
                return;
            }

            // Same key as KEY_SELECTKEY ignoring case, so this is reached only for check box
            // changes on rows that failed the row test above.
            if (e.Field.Key.ToUpperInvariant().Equals("FTHEISMATCHD"))
            {
                SetTotalAmount(false, "D");
            }
        }
        /// <summary>
        /// 设置核销金额
        /// </summary>
        /// <param name="bolClear"></param>
        /// <param name="suffix"></param>
        private void SetTotalAmount(bool bolClear, string suffix)
        {
            // Sums loss amount, recovered amount and this time's amount over the checked debit
            // rows. The precision is the largest amount-digit count among them and is applied to
            // all three header totals before they are written. For example, checked rows
            // 1000/300/400 and 500/0/100 give 1500, 300 and 500. With bolClear true, or no checked
            // rows, all three are 0 at precision 0.
            decimal dSumAmount = new decimal(0);
            decimal dSumMatchAmount = new decimal(0);
            decimal dSumCurAmount = new decimal(0);
            short precision = 0;


            if (!bolClear)
            {
                DynamicObjectCollection rows = this.View.Model.DataObject["FDebitEntry"] as DynamicObjectCollection;

                if (rows.Count > 0)
                {
                    foreach (var row in rows)
                    {
                        if (Convert.ToBoolean(row["FTheIsMatch" + suffix]))
                        {
                            decimal dAmount = new decimal(0);
                            decimal dMatchAmount = new decimal(0);
                            decimal dCurAmount = new decimal(0);

                            short amountDigit = Convert.ToInt16(row["FAmountDigits" + suffix]);
                            precision = precision < amountDigit ? amountDigit : precision;

                            dAmount = Convert.ToDecimal(row["FMatchAmount" + suffix]);
                            dMatchAmount = Convert.ToDecimal(row["FWriteMatchAmount" + suffix]);
                            dCurAmount = Convert.ToDecimal(row["FTheMatchAmount" + suffix]);

                            dSumAmount += dAmount;
                            dSumMatchAmount += dMatchAmount;
                            dSumCurAmount += dCurAmount;
                        }
                    }
                }

            }
            DecimalFieldAppearance decimalFieldAppearance = (View.GetFieldEditor<FieldEditor>("FSumAmount" + suffix, 0) as DecimalFieldEditor).ControlAppearance as DecimalFieldAppearance;
            View.StyleManager.SetScale(decimalFieldAppearance, precision);

            this.View.Model.SetValue("FSumAmount" + suffix, dSumAmount);

            DecimalFieldAppearance decimalFieldAppearance2 = (View.GetFieldEditor<FieldEditor>("FMatchSumAmount" + suffix, 0) as DecimalFieldEditor).ControlAppearance as DecimalFieldAppearance;
            View.StyleManager.SetScale(decimalFieldAppearance2, precision);
            this.View.Model.SetValue("FMatchSumAmount" + suffix, dSumMatchAmount);

            DecimalFieldAppearance decimalFieldAppearance3 = (View.GetFieldEditor<FieldEditor>("FCurMatchSumAmount" + suffix, 0) as DecimalFieldEditor).ControlAppearance as DecimalFieldAppearance;
            View.StyleManager.SetScale(decimalFieldAppearance3, precision);

            this.View.Model.SetValue("FCurMatchSumAmount" + suffix, dSumCurAmount);

            this.View.UpdateView("FSumAmount" + suffix);
            this.View.UpdateView("FMatchSumAmount" + suffix);
            this.View.UpdateView("FCurMatchSumAmount" + suffix);
        }

        #region  WidgetFiled Element
        private Field CreateIntField(string entryKey, MatchFieldConfig fieldConfig)
        {

            Field field;
            // A config with a ShowName gets a text field, otherwise an integer field.
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
                field = new IntegerField();
            else
                field = new TextField();

            CreateField(entryKey, fieldConfig, field);
            return field;
        }

        /// <summary>
        /// Builds a bare key column. Key and property get the debit suffix only for the debit
        /// entry; for any other entry Key is left unset.
        /// </summary>
        private IntegerField CreateIntField(string entryKey, string fieldName)
        {
            IntegerField field = new IntegerField();
            field.EntityKey = entryKey;
            if (entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldName + DebitSuffix;
                field.PropertyName = fieldName + DebitSuffix;
            }
            return field;
        }

        /// <summary>
        /// Decimal columns get precision 23 and scale 10, with ZeroShow set to 1, before
        /// ChangeWordNewName may rename them.
        /// </summary>
        private Field CreateDecimalField(string entryKey, MatchFieldConfig fieldConfig)
        {
            DecimalField field = new DecimalField();
            CreateField(entryKey, fieldConfig, field);
            field.FieldPrecision = 23;
            field.ZeroShow = 1;
            field.FieldScale = 10;

            ChangeWordNewName(field);
            return field;
        }

        private Field CreateTextField(string entryKey, MatchFieldConfig fieldConfig)
        {
            TextField field = new TextField();
            // Memo columns accept up to 255 characters.
            if (fieldConfig.FieldName.ToUpperInvariant() == "FABSTRACT")
            {
                field.Editlen = 255;
            }

            CreateField(entryKey, fieldConfig, field);

            ChangeWordNewName(field);
            return field;
        }

        private Field CreateDateField(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateField field = new DateField();
            CreateField(entryKey, fieldConfig, field);

            return field;
        }

        private Field CreateBooleanField(string entryKey, MatchFieldConfig fieldConfig)
        {
            CheckBoxField field = new CheckBoxField();
            CreateField(entryKey, fieldConfig, field);

            return field;
        }

        private Field CreateMulBaseDataField(string entryKey, MatchFieldConfig fieldConfig)
        {
            MulBaseDataField field = new MulBaseDataField();
            // The receipt picker starts as a copy of the form's FMULRECBILL field, keeping its
            // lookup settings; CreateField then overwrites entity, name and key. Without a
            // multi-select FMULRECBILL a plain MulBaseDataField is used.
            if (fieldConfig.FieldName.ToUpperInvariant() == "FJOINRECEIVBILLNO")
            {
                Field orgField = this._businessInfo.GetField("FMULRECBILL");
                if (orgField is MulBaseDataField)
                {
                    field = (MulBaseDataField)Kingdee.BOS.Util.ObjectUtils.CreateCopy(orgField);
                }

            }
            CreateField(entryKey, fieldConfig, field);
            return field;
        }

        /// <summary>
        /// Common setup for configured fields: entity, per-locale names, FieldName and the
        /// FireUpdateEvent hook. For the debit entry the key becomes FieldName plus "D"; for
        /// example FJOINRECEIVBILLNO becomes FJOINRECEIVBILLNOD, the key DataChanged and
        /// BeforeF7Select test for.
        /// </summary>
        private void CreateField(string entryKey, MatchFieldConfig fieldConfig, Field field)
        {
            field.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            foreach (var info in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(info.LocalId, info.Name));
            }

            field.Name = name;
            field.FieldName = fieldConfig.FieldName;
            field.FireUpdateEvent = FireUpdateEvent(fieldConfig);

            if (entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldConfig.FieldName + DebitSuffix;
                field.PropertyName = fieldConfig.FieldName + DebitSuffix;
            }
        }
        #endregion

        #region WidgetFiledAppearance Element
        private FieldAppearance CreateIntFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            FieldAppearance fieldAppearance;
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
                fieldAppearance = new IntegerFieldAppearance();
            else
                fieldAppearance = new TextFieldAppearance();

            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            return fieldAppearance;
        }

        /// <summary>
        /// Appearance of the hidden key column: locked and marked 29, which CreateGrid turns into a
        /// hidden column.
        /// </summary>
        private FieldAppearance CreateIntFieldApp(string entryKey, string fieldName)
        {
            FieldAppearance fieldAppearance = new IntegerFieldAppearance();
            fieldAppearance.EntityKey = entryKey;
            fieldAppearance.Locked = -1;
            fieldAppearance.Visible = 29;

            if (entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                fieldAppearance.Key = fieldName + DebitSuffix;
            }
            fieldAppearance.Field = _businessInfo.GetField(fieldAppearance.Key);
            return fieldAppearance;
        }

        private FieldAppearance CreateDecimalFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            DecimalFieldAppearance fieldAppearance = new DecimalFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            ChangeWordNewName(fieldAppearance);
            return fieldAppearance;
        }

        private FieldAppearance CreateTextFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            TextFieldAppearance fieldAppearance = new TextFieldAppearance();
            if (fieldConfig.FieldName.ToUpperInvariant() == "FJOINRECEIVBILLNO")
            {
                fieldAppearance.ShowEditButton = true;
            }
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            ChangeWordNewName(fieldAppearance);
            return fieldAppearance;
        }

        private FieldAppearance CreateDateFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateFieldAppearance fieldAppearance = new DateFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);

            return fieldAppearance;
        }

        private FieldAppearance CreateBooleanFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            CheckBoxFieldAppearance fieldAppearance = new CheckBoxFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);

            return fieldAppearance;
        }

        private FieldAppearance CreateMulBaseDataFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            MulBaseDataFieldAppearance fieldAppearance = new MulBaseDataFieldAppearance();
            // The picker appearance is copied from FMULRECBILL's appearance and its TextEditStyle
            // and F8EnableUICache are changed; CreateFieldApp then replaces caption, width and
            // key.
            if (fieldConfig.FieldName.ToUpperInvariant() == "FJOINRECEIVBILLNO")
            {
                FieldAppearance orgAppearance = this._layoutInfo.GetFieldAppearance("FMULRECBILL");
                if (orgAppearance is MulBaseDataFieldAppearance)
                {
                    fieldAppearance = (MulBaseDataFieldAppearance)Kingdee.BOS.Util.ObjectUtils.CreateCopy(orgAppearance);
                    fieldAppearance.TextEditStyle = 2;
                    fieldAppearance.F8EnableUICache = false;
                }

            }
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            return fieldAppearance;
        }

        /// <summary>
        /// Common appearance setup. Width is given the same value for every locale, and visibility
        /// is -1 when IsShowSpecial is "1" and 29 otherwise. Field binding looks up the suffixed
        /// key in _businessInfo, so the field must already exist there.
        /// </summary>
        private void CreateFieldApp(string entryKey, MatchFieldConfig fieldConfig, FieldAppearance field)
        {
            field.EntityKey = entryKey;
            LocaleValue name = new LocaleValue();
            LocaleValue width = new LocaleValue();
            foreach (var info in fieldConfig.LangInfos)
            {
                name.Add(new KeyValuePair<int, string>(info.LocalId, info.Name));
                width.Add(new KeyValuePair<int, string>(info.LocalId, fieldConfig.Width.ToString()));
            }
            field.Caption = name;
            field.Width = width;
            field.Locked = FieldLocked(fieldConfig);
            field.Visible = fieldConfig.IsShowSpecial.Equals("1") ? -1 : 29;

            if (entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldConfig.FieldName + DebitSuffix;
            }
            field.Field = _businessInfo.GetField(field.Key);
        }

        #endregion

        /// <summary>
        /// Lock value for every configured column; -1 unless a derived form overrides it.
        /// </summary>
        protected virtual int FieldLocked(MatchFieldConfig fieldConfig)
        {
            return -1;
        }

        /// <summary>
        /// FireUpdateEvent value for every configured field; 0 unless a derived form overrides it.
        /// </summary>
        protected virtual int FireUpdateEvent(MatchFieldConfig fieldConfig)
        {
            return 0;
        }

        #region 结算组织权限

        /// <summary>
        /// 获取权限结算组织属性集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstAllOrgIDS"></param>
        /// <returns></returns>
        protected DynamicObjectCollection GetOrganization(Kingdee.BOS.Context ctx, List<long> lstAllOrgIDS)
        {
            //影响实体列表
            var propertys = new List<EnumItem>();
            // Queries the organization form for the given ids that also have "107" in
            // FORGFUNCTIONS; LIKE with % on both sides makes it a substring test. For example ids
            // 100 and 101 give "FORGID in (100,101) AND FORGFUNCTIONS LIKE '%107%' ".
            List<SelectorItemInfo> selectItems = new List<SelectorItemInfo>();
            selectItems.Add(new SelectorItemInfo("FORGID"));
            selectItems.Add(new SelectorItemInfo("FNUMBER"));
            selectItems.Add(new SelectorItemInfo("FNAME"));

            string filterInSettleOrgs = this.GetSettleInFilter("FORGID", lstAllOrgIDS);
            filterInSettleOrgs = filterInSettleOrgs + string.Format(" AND FORGFUNCTIONS LIKE '%{0}%' ", 107L.ToString());

            QueryBuilderParemeter queryBuilerParemeter = new QueryBuilderParemeter()
            {
                FormId = "ORG_Organizations",
                SelectItems = selectItems,
                FilterClauseWihtKey = filterInSettleOrgs
            };
            DynamicObjectCollection col = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilerParemeter, null);

            return col;
        }

        /// <summary>
        /// sql语句的IN条件
        /// </summary>
        /// <param name="key">条件key</param>
        /// <param name="valList">条件值</param>
        /// <returns>返回att in (1,2,3) 格式</returns>
        protected string GetSettleInFilter(string key, List<long> valList)
        {
            // An empty or null list gives "key = -1 " instead of an empty IN list.
            if (valList == null || ListUtils.IsEmpty(valList))
            {
                return string.Format("{0} = -1 ", key);
            }
            // For example, FORGID with 1, 2 and 3 gives "FORGID in (1,2,3)".
            return string.Format("{0} in ({1})", key, string.Join<long>(",", valList));
        }

        /// <summary>
        /// 获取是否有权限的结算组织id
        /// </summary>
        /// <returns></returns>
        protected List<long> GetSettleOrgsPermissonValue()
        {
            // Depends on permissionOrgSettleInfos, which BeforeBindData sets; before that it
            // throws NullReferenceException.
            return permissionOrgSettleInfos.Select(p => Convert.ToInt64(p["FORGID"])).ToList();
        }

        #endregion

        #region 账期控制相关
        /// <summary>
        /// Builds the earliest allowed date per org: one day after the close date, or the start
        /// date. Close dates are added before start dates, so for an org in both maps the close
        /// entry is offered first.
        /// </summary>
        protected void SetDateValueForOrgID()
        {
            foreach (var item in CloseDateInfos)
            {
                SetCloseDateValueByOrgID.AddWithoutExists(item.Key, item.Value.AddDays(1));
            }

            foreach (var item in StartDateInfos)
            {
                SetCloseDateValueByOrgID.AddWithoutExists(item.Key, item.Value);
            }

        }

        /// <summary>
        /// 关账日期信息
        /// </summary>
        protected Dictionary<long, DateTime> SetCloseDateValueByOrgID
        {
            get { return _closeDateValueByOrgID; }
            set { _closeDateValueByOrgID = value; }
        }

        protected void SetGenBussinessDate()
        {
            // Nothing happens until SetDateValueForOrgID has filled the map.
            if (SetCloseDateValueByOrgID.Count == 0)
            {
                return;
            }

            // An empty date converts to DateTime.MinValue, so an unset header date is always
            // raised.
            DateTime? dateSet = Convert.ToDateTime(View.Model.GetValue(FGenDate));
            List<long> settOrgIds = new List<long>();
            DateTime creditManClosDate = new DateTime();
            DateTime debitManClosDate = new DateTime();

            if (this._debitFilterPara != null)
            {
                debitManClosDate = GetManClosDate(this._debitFilterPara);
            }

            if (this._creditFilterPara != null)
            {
                creditManClosDate = GetManClosDate(this._creditFilterPara);
            }

            // Takes the later of the two sides' dates, so every filtered org allows it. For
            // example, a debit side at the 1st and no credit filter give the 1st, and a header
            // date before it is moved up.
            DateTime minDate = creditManClosDate < debitManClosDate ? debitManClosDate : creditManClosDate;
            this.MinGenBussinessDate = minDate;
            if (dateSet < minDate)
            {
                View.Model.SetValue(FGenDate, minDate);
            }
        }

        private DateTime GetManClosDate(FilterParameter fFilterPara)
        {
            // Returns the latest allowed date among the filter's permitted orgs. With no
            // qualifying org it returns default(DateTime), which never raises the header date.
            var strSettOrgs = ((DynamicObject)fFilterPara.CustomFilter)["FSETTLEORGID"].ToString();
            string[] sArray = strSettOrgs.Split(',');
            DateTime manClosDate = new DateTime();
            foreach (var item in sArray)
            {
                long orgId = Convert.ToInt64(item);
                // An org without permission or without a date is skipped, and the remaining orgs
                // in the list are still considered.
                if (!lstSettlesOrgPermissionIDs.Any(p => p == orgId) || !SetCloseDateValueByOrgID.Keys.Any(p => p == orgId))
                {
                    continue;
                }
                var closDate = SetCloseDateValueByOrgID[orgId];
                if (closDate > manClosDate)
                {
                    manClosDate = closDate;
                }

            }
            return manClosDate;
        }

        #endregion

        #region 生单时间控制相关
        protected void SetGenBussinessWhenBeforeUpdate(BeforeUpdateValueEventArgs e)
        {
            // Reacts only to edits of the header date.
            if (!e.Key.Equals(FGenDate))
            {
                return;
            }
            DateTime paraDateTime;
            // An unparsable value stays at DateTime.MinValue and is then refused as too early.
            DateTime.TryParse(e.Value.ToString(), out paraDateTime);
            // Cancel does not end the method; the deselect step below still runs.
            if (paraDateTime < MinGenBussinessDate)
            {
                string tempStr = ResManager.LoadKDString("生成核销单的业务日期不能小于:", "003192000009379", SubSystemType.FIN);
                View.ShowMessage(tempStr + MinGenBussinessDate.ToShortDateString(), MessageBoxType.Notice);
                e.Cancel = true;
            }
            object oldDate = View.Model.GetValue(FGenDate, 0);
            if (oldDate == null)
            {
                return;
            }
            DateTime oldDatetime = Convert.ToDateTime(oldDate);

            // Moving the date later, or keeping it, changes no selection.
            if (oldDatetime <= paraDateTime)
                return;

            // When the date moves earlier, checked rows dated after it are unchecked.
            UnSelectData(DebitEntryKey, DebitSuffix, paraDateTime);
        }

        private void UnSelectData(string entryKeys, string entrysSuffix, DateTime newValue)
        {
            // For example, with a new date of day 10 a checked row dated day 12 is unchecked and
            // one dated day 8 stays checked.
            int count = 0;
            count = View.Model.GetEntryRowCount(entryKeys);

            DateTime businessDate = new DateTime();
            string dateKey = "FDate";
            dateKey += entrysSuffix;

            bool isSelect = false;
            for (int i = 0; i < count; i++)
            {
                isSelect = Convert.ToBoolean(View.Model.GetValue("FTheIsMatch" + entrysSuffix, i));
                if (isSelect)
                {
                    businessDate = Convert.ToDateTime(View.Model.GetValue(dateKey, i));
                    if (newValue < businessDate)
                    {
                        View.Model.SetValue("FTheIsMatch" + DebitSuffix, false, i);
                    }
                }
            }
        }

        #endregion

        #region 检查结果

        private void ShowCheckResult()
        {
            // CheckResult is set in Match's finally block; with no result or no details only a
            // notice is shown.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(CheckResult) || CheckResult.CheckResultDetail.Count <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有可显示的检查结果", "003192000024709", SubSystemType.FIN), MessageBoxType.Notice);
                return;
            }
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "CheckResultAnalysis";
            showParameter.ParentPageId = this.View.PageId;
            showParameter.CustomComplexParams.Add("CheckResult", CheckResult);
            this.View.ShowForm(showParameter);
        }


        #endregion

        private DynamicObject GetDynamicObject(string formID)
        {
            // Returns an empty object of the form's data type; BeforeBindData fills it as filter
            // values, and the cast throws InvalidCastException if the loaded metadata is not a
            // FormMetadata.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, formID, true);
            //获取动态对象类型
            DynamicObjectType objType = meta.BusinessInfo.GetDynamicObjectType();
            //动态创建对象（暂时不放数据）
            return new DynamicObject(objType);
        }
    }
}
