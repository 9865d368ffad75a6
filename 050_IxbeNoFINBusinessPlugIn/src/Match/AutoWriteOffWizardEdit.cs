/*
 * Runs a four-step wizard that moves the open amounts of receivable or payable bills from an out
 * contact unit to an in contact unit, optionally with a new business department and person, and
 * hands the result to MatchServiceHelper.WriteOffMatch. OnSetBusinessInfo and OnSetLayoutInfo
 * first add one grid column per MatchFieldConfig to the WriteOffDataEntry grid, each keyed by its
 * field name plus the suffix D. Leaving the first step validates the settings rows (or the
 * uploaded batch tables), loads matching bills into DebitDate, locks them in
 * T_BAS_NETWORKCTRLOBJECT and fills the grid. Leaving the second step checks dates and exchange
 * rates, copies grid edits back into DebitDate and runs the match, after which progress polling
 * moves to the last step and fetches the return info. The shared lists zcOrgList, outCusterIdList,
 * _lastList, DebitDate and _ExchangeRate are filled by earlier steps and read by later ones, so
 * each step relies on the ones before it having run.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.GroupElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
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
using IxbeNo.FIN.Core.Object.ARAP;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.ServiceHelper.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// Wizard plug-in whose MatchType comes from the opening subsystem and whose bill form comes
    /// from MatchType plus the header value FBillList. The virtual members (MatchWizardFromId,
    /// MatchBillSelect, FieldLocked, FireUpdateEvent, SelectReverse, ResultRowData and the two date
    /// lookups) are the points a subclass can override to change which bills are read, which
    /// columns are editable and how grid values are copied back.
    /// </summary>
    [System.ComponentModel.Description("转销向导")]
    public class AutoWriteOffWizardEdit : Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm.AbstractWizardFormPlugIn
    {
        #region Const

        private const string FMATCHTYPE = "FMatchType";
        private const string MatchSchedule = "FMatchSchedule";
        /// <summary>
        /// Step keys in wizard order; WizardStepChanging switches on the step being left, and
        /// OnQueryProgressValue jumps to FWizard3 once progress reaches 100.
        /// </summary>
        private const string ONEWIZAID = "FWizard0";
        private const string TWOWIZAID = "FWizard1";
        private const string THREEWIZAID = "FWizard2";
        private const string TFourWIZAID = "FWizard3";
        private const string FFINISH = "FFINISH";
        private const string FWriteOffSetEntry = "FWriteOffSetEntry";
        /// <summary>
        /// Buttons that WizardStepChanging disables while the match runs; only BTN_FINISHKEY is
        /// enabled again, by OnQueryProgressValue when the progress step completes.
        /// </summary>
        private const string BTN_CANCELKEY = "FCancel";
        private const string BTN_PREVIOUSKEY = "FPrevious";
        private const string BTN_NEXTKEY = "FNext";
        private const string BTN_FINISHKEY = "FFinish";
        /// <summary>
        /// Button keys handled in ButtonClick: one shows the summary held in _results, the other
        /// opens the match record list for _recordIds.
        /// </summary>
        private const string FViewMatchBill = "FVIEWMATCHBILL";
        private const string FMatchRecord = "FMATCHRECORD";

        /// <summary>
        /// Set when Match succeeds and cleared by the first GetReturnInfo call, so the return info
        /// is fetched once per run even though progress polling can reach GetReturnInfo more than
        /// once.
        /// </summary>
        private bool _isAllorQuty;
        /// <summary>
        /// Factories keyed by MatchFieldConfig.FieldType, "1" to "7", that build a grid field and
        /// its appearance; both dictionaries must cover every FieldType a config can carry,
        /// otherwise the indexer throws KeyNotFoundException while the form is being built.
        /// </summary>
        private Dictionary<string, Func<string, MatchFieldConfig, Field>> _dictField;
        private Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>> _dictFieldApp;
        /// <summary>
        /// Copies of the opened form's metadata extended with the dynamic columns; CreateFieldApp
        /// resolves each appearance's Field from _businessInfo, so OnSetBusinessInfo has to run
        /// before OnSetLayoutInfo.
        /// </summary>
        private BusinessInfo _businessInfo;
        private LayoutInfo _layoutInfo;
        /// <summary>
        /// Bills loaded by GetData, keyed by entry id; the same id is written into each grid row's
        /// FEntryIdD and is how grid edits, date checks, exchange rates and ResultData find the
        /// bill behind a row.
        /// </summary>
        private Dictionary<long, IxbeNo.FIN.Core.Match.Object.MatchBillData> _debitDate;
        private FilterParameter debitFilterPara;
        private FormOperation formOperation;
        protected MatchFieldConfig[] Configs;
        protected decimal FALLAMOUNTFORTOTAL;
        /// <summary>
        /// Totals summed over every loaded bill in SetEntityDate; SetTotalAmount shows
        /// FNOTMatchAmountTOTAL in the header when no grid row is ticked.
        /// </summary>
        protected decimal FTheMatchAmountTOTAL;
        protected decimal FNOTMatchAmountTOTAL;
        /// <summary>
        /// Wrapper over the model's data object, created lazily by NetworkControl or Match; it
        /// holds the settings rows and the per-org FMatchSchedule rows the progress step updates.
        /// </summary>
        private AR_WriteOffStencil _AR_WriteOffStencil;
        private Dictionary<AR_WriteOffStencil.Organization, string> _tasks;
        /// <summary>
        /// A new empty list is created for each successful Match and handed to
        /// MatchServiceHelper.GetReturnInfo; the FMATCHRECORD button later filters the record list
        /// on it.
        /// </summary>
        private List<long> _recordIds;
        /// <summary>
        /// _results is what the FVIEWMATCHBILL button shows; _resultsDo keeps the raw WriteOffMatch
        /// result, which GetReturnInfo puts in place of _results when the service returned no
        /// operate results.
        /// </summary>
        private IOperationResult _results;
        private IOperationResult _resultsDo;
        /// <summary>
        /// Parameters of the last match run, passed to MatchServiceHelper.GetReturnInfo.
        /// </summary>
        private List<MatchParameters> _matchParas;
        /// <summary>
        /// Grows by 100 on every OnQueryProgressValue call and is divided by the number of settle
        /// orgs to give the displayed score.
        /// </summary>
        private int progress;
        /// <summary>
        /// Rebuilt by CheckDateAndSelect; holds one entry per ticked row that passed every check,
        /// keyed by the same entry id as DebitDate.
        /// </summary>
        private Dictionary<long, ExchangeRateOutIn> _ExchangeRate;
        /// <summary>
        /// Field-specific writers used by SetRowDate, keyed case-insensitively by config FieldName;
        /// a field name not in this table is copied straight from the bill data.
        /// </summary>
        protected Dictionary<string, Action<string, string, DynamicObject, int>> SetFieldValue;
        /// <summary>
        /// Header currency id; refreshed when FCURRENCYID changes and re-read in
        /// CheckSettleOrgAndCustmer, then used in the bill filter, the batch currency check and the
        /// rate lookup.
        /// </summary>
        private long currencyId;
        /// <summary>
        /// Set once the first step has loaded and locked bills, so BeforeClosed knows it must
        /// release the network control records.
        /// </summary>
        private bool isDelHXRecordOfNetControl;
        /// <summary>
        /// True once any settings row has been handled as a batch import; it switches grid filling,
        /// the source of the in-customer and the per-bill amount check in TheMatchDataChanged to
        /// batch behaviour.
        /// </summary>
        private bool isWriteOffBatch;
        /// <summary>
        /// Custom open parameter; when positive the wizard opens on the second step and the first
        /// step's checks and data load are skipped.
        /// </summary>
        private long FMatchFieldId;
        /// <summary>
        /// Earliest allowed new business date per org, built in SetStartDateAndCloseDateInfo from
        /// the close dates (moved one day on) with start dates as fallback.
        /// </summary>
        private Dictionary<long, DateTime> _closeDateValueByOrgID;
        private Dictionary<long, DateTime> _closeDateInfos;
        private Dictionary<long, DateTime> _startDateInfos;
        private List<long> _permitSettlesOrgIds;
        private List<NetworkCtrlResult> networkCtrlResults;
        /// <summary>
        /// BillId_FromId keys this form itself inserted into T_BAS_NETWORKCTRLOBJECT;
        /// DeleteRecordFromNetControl deletes exactly these ids and then clears the list.
        /// </summary>
        private List<string> _netControlIds = new List<string>();

        protected Dictionary<long, IxbeNo.FIN.Core.Match.Object.MatchBillData> DebitDate
        {
            get { return _debitDate; }
            set { _debitDate = value; }
        }

        protected virtual string MatchWizardFromId
        {
            // Compared with "AR_Write_Off" in CheckSettleOrgAndCustmer; only when it matches are
            // in-customers that differ from the out-customer collected for the sales info query.
            get { return "AR_Write_Off"; } 
        }

        #endregion
        #region Property
        /// <summary>
        /// 查询的单据类型
        /// </summary>
        protected virtual string MatchBillSelect
        {
            get
            {
                // Picks the source bill form from MatchType and FBillList: "2" gives the pay or
                // receive bill, "4" the other payable or receivable, and any other value the
                // payable or receivable itself. Batch validation compares each imported FBILLTYPE
                // with this id upper-cased, so the file must carry the id in that form.
                string matchType = MatchType;
                switch (matchType)
                {
                    case "1"://应付
                        if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "2")
                        {
                            return "AP_PAYBILL";
                        }
                        else if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "4")
                        {
                            return "AP_OtherPayable";
                        }
                        else
                        {
                            return "AP_Payable";
                        }                        
                    case "3"://应收
                        if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "2")
                        {
                            return "AR_RECEIVEBILL";
                        }
                        else if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "4")
                        {
                            return "AR_OtherRecAble";
                        }
                        else
                        {
                            return "AR_receivable";
                        }
                }
                // Reached only when MatchType is neither "1" nor "3", which the MatchType getter
                // below never returns.
                return "AR_receivable";
            }
        }

        /// <summary>
        /// 核销类型
        /// </summary>
        protected string MatchType
        {
            get
            {
                // Maps the opening subsystem id to the match type: "5" gives "3", while "6" and
                // any other id give "1". MatchBillSelect, GetOrgFilterByStartDate, the base-data
                // field copies and the operator group lookup all branch on this value.
                string modelName = this.View.OpenParameter.SubSystemId.ToString();
                switch (modelName)
                {
                    case "5":
                        return "3";
                    case "6":
                        return "1";
                    default:
                        break;
                }
                return "1";
            }
        }

        protected int DepartmentType
        {
            get
            {
                // Loads the department metadata on every access and returns its StrategyType;
                // callers restrict department lookups to a use organization only when this is not
                // 1.
                FormMetadata bdDeptMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_Department");

                return bdDeptMeta.BusinessInfo.GetForm().StrategyType;
            }
        }
        #endregion
        #region Attribute

        /// <summary>
        /// Appended to every dynamic column key, so config field FTheMatchAmount becomes grid key
        /// FTheMatchAmountD; the literal keys in DataChanged, BeforeUpdateValue, CheckDateAndSelect
        /// and ResultData assume this value.
        /// </summary>
        protected string DebitSuffix = "D";
        List<string> FormIds = new List<string>() { "AR_receivable" };
 
        /// <summary>
        /// 核销数据分录标识
        /// </summary>
        protected string FWriteOffDataEntry = "FWriteOffDataEntry";

        /// <summary>
        /// 标识核销的数据，用于核销匹配用
        /// </summary>
        protected string ShowSeqName = ResManager.LoadKDString("序号", "003192000009367", Kingdee.BOS.Resource.SubSystemType.FIN);

        /// <summary>
        /// 标识核销的数据的占位符名称，用于核销匹配用
        /// </summary>
        protected string ShowSeqWidth = "30";

        /// <summary>
        /// Distinct settle orgs of the settings rows, rebuilt in CheckSettleOrgAndCustmer; it feeds
        /// the bill filter, the start and close date lookups and the progress divisor.
        /// </summary>
        private List<long> zcOrgList = new List<long>();

        /// <summary>
        /// Distinct settle orgs of the loaded bills, collected by SetSettleOrgInfo and only ever
        /// added to.
        /// </summary>
        private List<long> settleOrgList = new List<long>();

        /// <summary>
        /// Orgs of the ticked grid rows, rebuilt at the start of Match through ResultData; used for
        /// network control and for the schedule rows.
        /// </summary>
        private List<long> settleOrgListSchdule = new List<long>();

        /// <summary>
        /// Out contact unit ids, taken from the settings rows or from validated batch lines;
        /// GetData joins them into the IN list of the bill filter.
        /// </summary>
        private List<long> outCusterIdList = new List<long>();

        /// <summary>
        /// KSQL date literals used by GetData; an empty string means no bound on that side.
        /// </summary>
        private string FBeginDate = "";

        /// <summary>
        /// Holds the chosen end date plus one day, so the filter FDATE &lt; FEndDate still includes
        /// bills dated on the end day itself.
        /// </summary>
        private string FEndDate = "";

        public List<string> showBaseField = new List<string>();

        /// <summary>
        /// Customer rows with FCUSTID, FSALDEPTID, FSALGROUPID and FSELLER, keyed by customer id;
        /// used to fill the business fields of rows whose in-customer differs from the
        /// out-customer.
        /// </summary>
        Dictionary<long, DynamicObject> cus_saleInfo_Dic = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// Cache of default currency and exchange-type info per settle org, filled on demand by
        /// GetRowExchangeRate so each org is queried once.
        /// </summary>
        private Dictionary<long, JSONObject> org_JsonObj = new Dictionary<long, JSONObject>();

        /// <summary>
        /// Uploaded batch tables keyed by the Seq of the settings row they belong to; ModifyDicKey
        /// keeps the keys aligned with Seq after a row is deleted.
        /// </summary>
        private Dictionary<string, DataTable> _dicBatch = new Dictionary<string, DataTable>();

        /// <summary>
        /// 按结算组织分组所需要的datatable
        /// </summary>
        Dictionary<string, DataTable> listTable = new Dictionary<string, DataTable>();

        /// <summary>
        /// 结算组织+转出往来单位编码重复的集合
        /// </summary>
        private List<WriteOffBatch> _lastList = new List<WriteOffBatch>();

        /// <summary>
        /// 记录批量核销时 无法生成核销单的错误信息
        /// </summary>
        private IOperationResult BatchResults = new OperationResult();
        #endregion

        public AutoWriteOffWizardEdit()
        {
            // Writers keyed by config FieldName, compared ignoring case; all six amount names
            // share SetAmountValue, which applies the row's amount digits, and FEndDate goes
            // through SetEndDateValue.
            this.SetFieldValue = new Dictionary<string, Action<string, string, DynamicObject, int>>(StringComparer.OrdinalIgnoreCase);
            this.SetFieldValue.Add("FCONTACTUNITTYPE", this.SetContatunitTypeValue);
            this.SetFieldValue.Add("FOTHERCONTACTUNIT", this.SetOtherContatunitValue);
            this.SetFieldValue.Add("FEndDate", this.SetEndDateValue);
            this.SetFieldValue.Add("FTheMatchAmount", this.SetAmountValue);
            this.SetFieldValue.Add("FMatchAmount", this.SetAmountValue);
            this.SetFieldValue.Add("FMaxMatchAmount", this.SetAmountValue);
            this.SetFieldValue.Add("FNOTMatchAmount", this.SetAmountValue);
            this.SetFieldValue.Add("FWriteMatchAmount", this.SetAmountValue);
            this.SetFieldValue.Add("FALLAMOUNTFOR", this.SetAmountValue);
            // Base-data fields whose objects SetEntityDate preloads for the seller and sales
            // department stored in cus_saleInfo_Dic.
            this.showBaseField.Add("FSALEERID");
            this.showBaseField.Add("FSALEDEPTID");

        }
        /// <summary>
        ///  打开单据之前，进行检查
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // Stays empty when any link of the metadata chain is missing; the license check is
            // still called with that empty id.
            string licenseID = "";
            if (e.OpenParameter != null &&
                e.OpenParameter.FormMetaData != null &&
                e.OpenParameter.FormMetaData.BusinessInfo != null &&
                e.OpenParameter.FormMetaData.BusinessInfo.GetForm() != null &&
                e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name != null)
            {
                licenseID = e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name.ToString();
            }
            LicenseVerifier.CheckViewOnlyOperation(e.Context, licenseID);
            // A non-blank FMatchFieldId parameter is parsed with Convert.ToInt64, so a non-numeric
            // value throws FormatException before the form opens.
            object fMatchFieldId = e.OpenParameter.GetCustomParameter("FMatchFieldId");
            if (null != fMatchFieldId && !string.IsNullOrWhiteSpace(fMatchFieldId.ToString()))
            {
                FMatchFieldId = Convert.ToInt64(fMatchFieldId);
            }
        }
        /// <summary>
        /// 表单数据包已准备完毕
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // In a single-organization context the settle org column is disabled; it is pre-filled
            // with the current org only when ProductEdition equals 1.
            if (!this.Context.IsMultiOrg)
            {
                Field fieldObject = this.Model.BusinessInfo.GetField("FSettleOrgId");
                if (Context.ProductEdition == 1)
                {
                    Model.SetValue("FSettleOrgId", Context.CurrentOrganizationInfo.ID);
                }
                this.View.StyleManager.SetEnabled(fieldObject, "FSettleOrgId", false);
            }

            // A positive FMatchFieldId moves straight to the second step, and WizardStepChanging
            // then lets the first step pass without running its checks.
            if (FMatchFieldId > 0)
            {
                this.View.JumpToWizardStep(TWOWIZAID, true);
            }
        }
        /// <summary>
        ///  触发表单的事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            // Default header currency is the currency of the current org's default accounting
            // policy; the currencyId field itself is only updated on an FCURRENCYID change or in
            // CheckSettleOrgAndCustmer.
            long defaultAcctPolicyId = CommonServiceHelper.GetDefaultAcctPolicyIdBySubOrgId(this.Context, this.Context.CurrentOrganizationInfo.ID);
            long fCurrencyId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, defaultAcctPolicyId);
            this.View.Model.SetValue("FCurrencyId", fCurrencyId);
        }
        ///  <summary>
        ///  新增分录行前触发
        ///  </summary>
        ///  <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // New settings rows get the current org when the context is single-organization.
            if (!Context.IsMultiOrg)
            {
                if (e.Entity.EntryName == "WriteOffSetEntry")
                {
                    ((IDynamicFormView)View).Model.SetValue("FSettleOrgId", Context.CurrentOrganizationInfo.ID, e.Row);
                }
            }
            // Copies the batch flag onto the new row: if any row already has FBATCHIMPORT set, the
            // new row gets it too, keeping every settings row in the same mode.
            DynamicObjectCollection entityRows = this.Model.DataObject["WriteOffSetEntry"] as DynamicObjectCollection;
            if (entityRows.Count > 0)
            {
                if (e.Row < entityRows.Count)
                {
                    bool batch = false;
                    foreach (var item in entityRows)
                    {
                        if (Convert.ToBoolean(item["FBATCHIMPORT"]) == true)
                        {
                            batch = true; break;
                        }
                    }

                    entityRows[e.Row]["FBATCHIMPORT"] = batch;
                    View.UpdateView();
                }

            }

        }
        /// <summary>
        /// 注册逻辑表，模板融合始终在此注册
        ///  </summary>
        ///  <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Configs are read for the current MatchType and ordered by ShowSeqWriteOff; that
            // order sets the column order and is reused by OnSetLayoutInfo and by SetEntityDate
            // when filling rows.
            var fields = MatchServiceHelper.GetMatchFieldConfigs(this.View.Context, string.Format("FMatchType = '{0}'", MatchType));
            Configs = fields.OrderBy(r => r.ShowSeqWriteOff).ToArray();
            _dictField = new Dictionary<string, Func<string, MatchFieldConfig, Field>>(StringComparer.OrdinalIgnoreCase);
            // 整数字段 /数字
            _dictField.Add("1", this.CreateIntField);
            // 文本字段
            _dictField.Add("2", this.CreateTextField);
            // 日期字段
            _dictField.Add("3", this.CreateDateField);
            // 布尔值
            _dictField.Add("4", this.CreateBooleanField);
            // 金额
            _dictField.Add("5", this.CreateDecimalField);
            // 日期时间
            _dictField.Add("6", this.CreateDateField);
            // 基础资料
            _dictField.Add("7", this.CreateBaseDataField);

            // Works on a copy of the opened form's business info; the added fields exist only in
            // this form instance's metadata.
            _businessInfo = (BusinessInfo)ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData.BusinessInfo);

            // 主键字段
            _businessInfo.Add(CreateIntField(FWriteOffDataEntry, "FEntryId"));

            foreach (var item in Configs)
            {
                // Business department and person are forced to base-data type; this changes the
                // Config objects themselves, so OnSetLayoutInfo later builds base-data appearances
                // for them as well.
                if (item.FieldName.Equals("FBUSINESSDEPTID") || item.FieldName.Equals("FBUSINESSERID"))
                {
                    item.FieldType = "7";
                }
                // The factory picked by FieldType creates the field; a FieldType outside "1" to
                // "7" throws at this point.
                _businessInfo.Add(_dictField[item.FieldType](FWriteOffDataEntry, item));

            }
            // 此动态表格中用该方式进行分组求和
            Entity e1 = _businessInfo.GetEntity(FWriteOffDataEntry);
            GroupSumColumn col = new GroupSumColumn() { FieldKey = "FTheMatchAmount" + this.DebitSuffix, SumType = 1 };
            e1.GroupColumnInfo.AddGroupColumn(new GroupColumn() { FieldKey = "FTheMatchAmount" + this.DebitSuffix, }); //需要求和的字段
            e1.GroupColumnInfo.AddGroupSumColumn(col);
            // 设置当前表单的业务对象
            e.BusinessInfo = _businessInfo;
            e.BillBusinessInfo = _businessInfo;
        }

        /// <summary>
        /// 设置控制布局
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // 克隆布局
            LayoutInfo layoutInfoClone = (LayoutInfo)ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData.GetLayoutInfo());
            // Keeps the cloned layout so CreateBaseDataFieldApp can copy the sales or purchase
            // appearances of the source form.
            _layoutInfo = layoutInfoClone;
            _dictFieldApp = new Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>>(StringComparer.OrdinalIgnoreCase);
            // 整数字段 /数字
            _dictFieldApp.Add("1", this.CreateIntFieldApp);
            // 文本字段
            _dictFieldApp.Add("2", this.CreateTextFieldApp);
            // 日期字段
            _dictFieldApp.Add("3", this.CreateDateFieldApp);
            // 布尔值
            _dictFieldApp.Add("4", this.CreateBooleanFieldApp);
            // 金额
            _dictFieldApp.Add("5", this.CreateDecimalFieldApp);
            // 日期时间
            _dictFieldApp.Add("6", this.CreateDateFieldApp);
            // 基础资料
            _dictFieldApp.Add("7", this.CreateBaseDataFieldApp);

            EntryGrid FEntryGridWriteOff;
            LocaleValue captionValue = new LocaleValue();
            LocaleValue widthValue = new LocaleValue();
            // LCID 2052 is the fallback when the context has no log locale; the sequence caption
            // and width are registered under this one locale only.
            int locale = 2052;
            if (this.Context.LogLocale != null)
            {
                locale = this.Context.LogLocale.LCID;
            }
            captionValue.Add(new KeyValuePair<int, string>(locale, ShowSeqName));
            widthValue.Add(new KeyValuePair<int, string>(locale, ShowSeqWidth));
            // 主键字段
            FieldAppearance mainFieldApp = CreateIntFieldApp(FWriteOffDataEntry, "FEntryId");
            mainFieldApp.Visible = -1;
            mainFieldApp.Caption = captionValue;
            mainFieldApp.Width = widthValue;
            mainFieldApp.ColIndex = 15;

            layoutInfoClone.Add(mainFieldApp);
            // Same Configs order as in OnSetBusinessInfo, so each appearance finds its already
            // added field by the suffixed key.
            foreach (var item in Configs)
            {
                layoutInfoClone.Add(_dictFieldApp[item.FieldType](FWriteOffDataEntry, item));
            }
            e.LayoutInfo = layoutInfoClone;
            e.BillLayoutInfo = layoutInfoClone;

            // 创建分录列表
            FEntryGridWriteOff = this.View.GetControl<EntryGrid>(FWriteOffDataEntry);
            FEntryGridWriteOff.CreateDyanmicList(layoutInfoClone.GetEntityAppearance(FWriteOffDataEntry));
        }

        /// <summary>
        /// 创建整数类型的字段
        /// </summary>
        private Field CreateIntField(string entryKey, MatchFieldConfig fieldConfig)
        {
            Field field;
            // A config with a ShowName becomes a text column; SetRowDate then reads
            // FieldName_ShowName from the bill data instead of FieldName, so the column shows that
            // related text.
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
            {
                field = new IntegerField();
            }
            else
            {
                field = new TextField();
            }
            CreateField(entryKey, fieldConfig, field);
            return field;
        }
        /// <summary>
        /// 创建整数类型的字段
        /// </summary>
        private IntegerField CreateIntField(string entryKey, string fieldName)
        {
            // Used for the key column only; Key and PropertyName get the D suffix only inside the
            // write-off data entry, otherwise they stay unset.
            IntegerField field = new IntegerField();
            field.EntityKey = entryKey;
            if (entryKey.Equals(FWriteOffDataEntry, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldName + DebitSuffix;
                field.PropertyName = fieldName + DebitSuffix;
            }
            return field;
        }
        /// <summary>
        /// 创建金额类型的字段
        /// </summary>
        private Field CreateDecimalField(string entryKey, MatchFieldConfig fieldConfig)
        {
            // Precision 23 and scale 10 leave room for any amount digits; the scale actually
            // displayed is set per cell by SetUniversalFieldScale when rows are filled, and
            // ZeroShow 1 is set as well.
            AmountField field = new AmountField();
            CreateField(entryKey, fieldConfig, field);
            // 控制金额精度
            field.FieldPrecision = 23;
            field.FieldScale = 10;
            field.ZeroShow = 1;
            return field;
        }
        /// <summary>
        /// 创建文本类型的字段
        /// </summary>
        private Field CreateTextField(string entryKey, MatchFieldConfig fieldConfig)
        {
            // Edit length comes from the config's Lenght value; a non-numeric value makes
            // Convert.ToInt32 throw.
            TextField field = new TextField();
            field.Editlen = Convert.ToInt32(fieldConfig.Lenght);
            CreateField(entryKey, fieldConfig, field);
            return field;
        }
        /// <summary>
        /// 创建日期类型的字段
        /// </summary>
        private Field CreateDateField(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateField field = new DateField();
            CreateField(entryKey, fieldConfig, field);
            return field;
        }
        /// <summary>
        /// 创建布尔类型的字段
        /// </summary>
        private Field CreateBooleanField(string entryKey, MatchFieldConfig fieldConfig)
        {
            CheckBoxField field = new CheckBoxField();
            CreateField(entryKey, fieldConfig, field);
            return field;
        }
        /// <summary>
        /// 创建基础资料类型的字段
        /// </summary>
        private Field CreateBaseDataField(string entryKey, MatchFieldConfig fieldConfig)
        {
            // For match type "3" the department copies the source form's FSALEDEPTID and the
            // business person copies FSALEERID; for "1" the purchase counterparts are copied. The
            // copy brings over the lookup form and settings of that field.
            BaseDataField field = new BaseDataField();
            Field originaldataField = new Field();
            if (MatchType == "3")
            {
                originaldataField = _businessInfo.GetField("FSALEDEPTID");
                if (fieldConfig.FieldName.Equals("FBUSINESSERID"))
                {
                    originaldataField = _businessInfo.GetField("FSALEERID");
                }
            }
            if (MatchType == "1")
            {
                originaldataField = _businessInfo.GetField("FPURCHASEDEPTID");
                if (fieldConfig.FieldName.Equals("FBUSINESSERID"))
                {
                    originaldataField = _businessInfo.GetField("FPURCHASERID");
                }
            }

            // If the source form has no such field, or it is not a base-data field, a bare
            // BaseDataField is used instead.
            if (originaldataField is BaseDataField)
            {
                field = (BaseDataField)ObjectUtils.CreateCopy(originaldataField);

            }
            CreateField(entryKey, fieldConfig, field);

            return field;
        }
        /// <summary>
        /// 设置字段的通用属性
        /// </summary>
        private void CreateField(string entryKey, MatchFieldConfig fieldConfig, Field field)
        {
            // Caption per locale is ShowWriteOffName when set, otherwise Name; a config without
            // LangInfos leaves the field with an empty caption.
            field.EntityKey = entryKey;

            // 标题信息
            LocaleValue nameValue = new LocaleValue();
            string name = " ";

            foreach (MatchFieldConfigLocale langInfo in fieldConfig.LangInfos)
            {
                name = ObjectUtils.IsNullOrEmptyOrWhiteSpace(langInfo.ShowWriteOffName) ? langInfo.Name : langInfo.ShowWriteOffName;
                nameValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, name));
            }

            field.Name = nameValue;
            field.FieldName = fieldConfig.FieldName;
            field.FireUpdateEvent = this.FireUpdateEvent(fieldConfig);
            // Key and PropertyName get the D suffix only for the write-off data entry;
            // DataChanged, BeforeUpdateValue, SetTotalAmount and ResultData all read these
            // suffixed names.
            if (entryKey.Equals(FWriteOffDataEntry, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldConfig.FieldName + DebitSuffix;
                field.PropertyName = fieldConfig.FieldName + DebitSuffix;
            }
        }

        #region  外观设置
        /// <summary>
        /// 创建整数类型的字段的外观属性
        /// </summary>
        private FieldAppearance CreateIntFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            // Mirrors CreateIntField: a ShowName gives a text appearance, matching the text field
            // created for the same config.
            FieldAppearance fieldApp;
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
            {
                fieldApp = new IntegerFieldAppearance();
            }
            else
            {
                fieldApp = new TextFieldAppearance();
            }
            CreateFieldApp(entryKey, fieldConfig, fieldApp);
            return fieldApp;
        }
        /// <summary>
        /// 创建整数类型的字段的外观属性
        /// </summary>
        private FieldAppearance CreateIntFieldApp(string entryKey, string fieldName)
        {
            // Key column appearance starts locked with Visible 29; OnSetLayoutInfo changes the
            // visibility afterwards.
            FieldAppearance fieldApp = new IntegerFieldAppearance();
            fieldApp.EntityKey = entryKey;
            fieldApp.Locked = -1;
            fieldApp.Visible = 29;
            if (entryKey.Equals(FWriteOffDataEntry, StringComparison.OrdinalIgnoreCase))
            {
                fieldApp.Key = fieldName + DebitSuffix;
            }
            // Links the appearance to the key field; CreateIntField must already have added
            // FEntryIdD to _businessInfo.
            fieldApp.Field = _businessInfo.GetField(fieldApp.Key);
            return fieldApp;
        }
        /// <summary>
        /// 创建金额类型的字段的外观属性
        /// </summary>
        private FieldAppearance CreateDecimalFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            AmountFieldAppearance fieldApp = new AmountFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldApp);
            return fieldApp;
        }
        /// <summary>
        /// 创建文本类型的字段的外观属性
        /// </summary>
        private FieldAppearance CreateTextFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {

            TextFieldAppearance fieldApp = new TextFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldApp);
            return fieldApp;
        }
        /// <summary>
        /// 创建日期类型的字段的外观属性
        /// </summary>  
        private FieldAppearance CreateDateFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateFieldAppearance fieldApp = new DateFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldApp);
            return fieldApp;
        }
        /// <summary>
        /// 创建布尔类型的字段的外观属性
        /// </summary>
        private FieldAppearance CreateBooleanFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            CheckBoxFieldAppearance fieldApp = new CheckBoxFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldApp);
            return fieldApp;
        }
        /// <summary>
        /// 创建基础资料类型的字段的外观属性
        /// </summary>
        private FieldAppearance CreateBaseDataFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            BaseDataFieldAppearance fieldApp = new BaseDataFieldAppearance();
            FieldAppearance originalFieldApp = new FieldAppearance();

            // Mirrors CreateBaseDataField: the sales or purchase department or person appearance
            // is copied from the cloned layout so the lookup looks the same as on the source form.
            if (MatchType == "3")
            {
                originalFieldApp = _layoutInfo.GetFieldAppearance("FSALEDEPTID");
                if (fieldConfig.FieldName.Equals("FBUSINESSERID"))
                {
                    originalFieldApp = _layoutInfo.GetFieldAppearance("FSALEERID");
                }
            }
            if (MatchType == "1")
            {
                originalFieldApp = _layoutInfo.GetFieldAppearance("FPURCHASEDEPTID");
                if (fieldConfig.FieldName.Equals("FBUSINESSERID"))
                {
                    originalFieldApp = _layoutInfo.GetFieldAppearance("FPURCHASERID");
                }
            }

            // Falls back to a plain base-data appearance when the source layout has no matching
            // base-data appearance.
            if (originalFieldApp is BaseDataFieldAppearance)
            {
                fieldApp = (BaseDataFieldAppearance)ObjectUtils.CreateCopy(originalFieldApp);
            }
            CreateFieldApp(entryKey, fieldConfig, fieldApp);

            return fieldApp;
        }
        /// <summary>
        /// 设置字段外观的通用属性
        /// </summary>
        private void CreateFieldApp(string entryKey, MatchFieldConfig fieldConfig, FieldAppearance fieldApp)
        {
            // Width is the config Width under every locale that has a caption, so a locale missing
            // from LangInfos gets neither caption nor width.
            fieldApp.EntityKey = entryKey;

            // 标题信息
            LocaleValue captionValue = new LocaleValue();
            LocaleValue widthValue = new LocaleValue();
            string name = " ";

            foreach (MatchFieldConfigLocale langInfo in fieldConfig.LangInfos)
            {
                name = ObjectUtils.IsNullOrEmptyOrWhiteSpace(langInfo.ShowWriteOffName) ? langInfo.Name : langInfo.ShowWriteOffName;
                captionValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, name));
                widthValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, fieldConfig.Width.ToString()));
            }

            fieldApp.Caption = captionValue;
            fieldApp.Width = widthValue;
            // Lock state comes from FieldLocked; visibility is -1 when FISSHOWWRITEOFF is "1" and
            // otherwise 29, the same value the hidden key column starts with.
            fieldApp.Locked = this.FieldLocked(fieldConfig);
            fieldApp.Visible = fieldConfig.FISSHOWWRITEOFF.Equals("1") ? -1 : 29;
            if (entryKey.Equals(FWriteOffDataEntry, StringComparison.OrdinalIgnoreCase))
            {
                fieldApp.Key = fieldConfig.FieldName + DebitSuffix;
            }

            // Links the appearance to its field by the suffixed key; OnSetBusinessInfo must
            // already have added that field.
            fieldApp.Field = _businessInfo.GetField(fieldApp.Key);
        }
        #endregion
        /// <summary>
        /// 能否控制
        /// </summary>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        protected virtual int FieldLocked(MatchFieldConfig fieldConfig)
        {
            // Only these seven fields are editable (0) and every other column is locked (-1);
            // FireUpdateEvent names the same seven, so an added editable column belongs in both
            // lists.
            if (fieldConfig.FieldName.Equals("FTheIsMatch", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FTheMatchAmount", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FNewDate", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FNewEndDate", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FRemark", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FBUSINESSDEPTID", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FBUSINESSERID", StringComparison.OrdinalIgnoreCase)
                )
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 是否触发更新事件
        /// </summary>
        /// <param name="fieldConfig"></param>
        /// <returns></returns>
        protected virtual int FireUpdateEvent(MatchFieldConfig fieldConfig)
        {
            // Returns 1 for the same seven fields FieldLocked leaves editable and 0 for the rest.
            if (fieldConfig.FieldName.Equals("FTheIsMatch", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FTheMatchAmount", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FNewDate", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FNewEndDate", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FRemark", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FBUSINESSDEPTID", StringComparison.OrdinalIgnoreCase) ||
                fieldConfig.FieldName.Equals("FBUSINESSERID", StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key)
            {
                // Shows the summary of the last run through ShowMessage, which lists operate
                // results and validation errors together.
                case FViewMatchBill:
                    // 概要页面
                    ShowMessage(_results);
                    return;

                case FMatchRecord:
                    // Opens the match record list for the ids of the last run, registered under an
                    // empty key in CallBillInfo and flagged as a write-off.
                    var pars = new MatchCalParameters
                    {
                        MatchType = this.MatchType,
                        WriteOff = true
                    };
                    pars.CallBillInfo.Add("", _recordIds);
                    BaseFunction.ShowMAtchRecordList(this.View, pars);
                    break;
            }
        }
        /// <summary>
        /// 往来类型参数设置
        /// </summary>
        /// <param name="contactTypeCode"></param>
        /// <returns></returns>
        private string GetContactunittypeName(string contactTypeCode)
        {
            // Returns the localized name of a contact unit form id, which is how the import file
            // writes FOUTCUSTOMERTYPE; an unknown id gives an empty string, and the type
            // comparison in CheckSettleOrgAndCustmer then removes every imported row of that
            // settings row.
            string contactTypeName = "";
            switch (contactTypeCode)
            {
                case "BD_Supplier":
                    contactTypeName = ResManager.LoadKDString("供应商", "003192000017770", Kingdee.BOS.Resource.SubSystemType.FIN);
                    break;
                case "BD_Customer":
                    contactTypeName = ResManager.LoadKDString("客户", "003192000017771", Kingdee.BOS.Resource.SubSystemType.FIN);
                    break;
                case "BD_Empinfo":
                    contactTypeName = ResManager.LoadKDString("员工", "003192000039895", Kingdee.BOS.Resource.SubSystemType.FIN);
                    break;
                case "BD_Department":
                    contactTypeName = ResManager.LoadKDString("部门", "003192000039896", Kingdee.BOS.Resource.SubSystemType.FIN);
                    break;
                case "FIN_OTHERS":
                    contactTypeName = ResManager.LoadKDString("其他往来单位", "003192000039897", Kingdee.BOS.Resource.SubSystemType.FIN);
                    break;
                default: break;
            }
            return contactTypeName;
        }
        #region 控制行事件

        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {

            // No old step means the wizard is only opening, so there is nothing to validate.
            if (e.OldWizardStep == null)
            {
                return;
            }
            switch (e.OldWizardStep.Key)
            {
                case ONEWIZAID:

                    // Opened with FMatchFieldId: the first step was skipped, so its checks and
                    // data load are skipped as well.
                    if (FMatchFieldId > 0)
                    {
                        return;
                    }

                    // Validation fills zcOrgList, outCusterIdList and, for batch rows, _lastList
                    // and BatchResults; GetData depends on all of them.
                    IOperationResult checkResult = this.CheckSettleOrgAndCustmer();
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(checkResult) && checkResult.ValidationErrors.Count > 0)
                    {
                        this.ShowMessage(checkResult);
                        e.Cancel = true;
                        return;
                    }
                    // From here on bills get locked, so closing the form must release them.
                    isDelHXRecordOfNetControl = true;
                    SetTotalAmount(true);
                    // Order matters: GetData fills DebitDate, SetSettleOrgInfo reads it for the
                    // close-date lookup, and SetEndDateVisible adjusts the columns of the filled
                    // grid.
                    GetData();
                    SetSettleOrgInfo();
                    this.SetEndDateVisible();
                    // Batch line errors are shown but do not cancel the step; the lines that
                    // passed are already loaded into the grid.
                    if (_dicBatch.Count > 0 && this.BatchResults.ValidationErrors.Count > 0)
                    {
                        this.ShowMessage(this.BatchResults);
                        return;
                    }
                    else
                    {
                        break;
                    }
                case TWOWIZAID:
                    // Any UpDownEnum other than 1 drops the FMatchFieldId shortcut and releases
                    // the locks taken when the first step was left.
                    if (e.UpDownEnum != 1)
                    {
                        FMatchFieldId = 0;
                        this.DeleteRecordFromNetControl();
                        break;
                    }
                    else
                    {
                        // Besides the date checks this rebuilds _ExchangeRate, which ResultData
                        // reads for every ticked row during Match.
                        IOperationResult dateCheckResult = this.CheckDateAndSelect();
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dateCheckResult) && dateCheckResult.ValidationErrors.Count > 0)
                        {
                            this.ShowMessage(dateCheckResult);
                            e.Cancel = true;
                            return;
                        }
                        // Locks taken while loading are released before the match itself runs.
                        this.DeleteRecordFromNetControl();
                        // On success every navigation button is disabled and the progress bar
                        // starts, driving OnQueryProgressValue; Finish is enabled again when
                        // progress reaches 100.
                        if (this.Match() == true)
                        {
                            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Button>(BTN_CANCELKEY).Enabled = false;
                            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Button>(BTN_FINISHKEY).Enabled = false;
                            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Button>(BTN_NEXTKEY).Enabled = false;
                            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Button>(BTN_PREVIOUSKEY).Enabled = false;
                            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar").Start(2);

                            _isAllorQuty = true;
                            _recordIds = new List<long>();
                        }
                        else
                        {
                            // A false result from Match (an org busy under network control, or a
                            // communication failure) keeps the wizard on the second step.
                            e.Cancel = true;
                        }
                    }
                    break;
                case TFourWIZAID:
                    // UpDownEnum 2 from the last step jumps back to the first step rather than to
                    // the progress step.
                    if (e.UpDownEnum == 2)
                    {
                        e.JumpWizardStepKey = ONEWIZAID;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 设置进度条。写法固定，否则进度条不会动。另外，此事件会一直执行，所以需要判断条件，直到为100时需要停止进度条，见TFourWIZAID。
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            e.Caption = ResManager.LoadKDString("正在进行转销", "003192000017761", Kingdee.BOS.Resource.SubSystemType.FIN);
            // Score is progress divided by the number of settle orgs: with two orgs the first poll
            // gives 100/2 = 50 and the second 200/2 = 100; with no orgs the score is 100 at once.
            progress = progress + 100; //即进度条以一定间隔自动增加值，需要定义一变量，代码上来
            //更新需要增加的控件
            this.View.UpdateView(MatchSchedule);
            int Score = 0;
            if (zcOrgList.Count > 0)
            {
                Score = progress / zcOrgList.Count;
            }
            else
            {
                Score = 100;
            }
            // Every scheduled org gets the same score in its FMatchSchedule row; SetScheduleValue
            // must have created a row for each org in settleOrgListSchdule.
            foreach (var org in settleOrgListSchdule)
            {
                _AR_WriteOffStencil.FMatchScheduleList.Where(r => r.FSettOrgId_Id == org).FirstOrDefault().FSchedule = Score;

            }
            e.Value = Score;
            // At 100 or more the wizard moves to the last step, enables Finish and fetches the
            // return info; the _isAllorQuty flag keeps later polls from fetching it again.
            if (Score >= 100)
            {
                this.View.JumpToWizardStep(TFourWIZAID, true);
                this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Button>(BTN_FINISHKEY).Enabled = true;
                this.GetReturnInfo();
            }
        }
        /// <summary>
        /// 值修改事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);


            // Keys are upper-cased before the switch, so the grid key FTheIsMatchD arrives as
            // FTHEISMATCHD.
            string fieldKey = e.Field.Key.ToUpperInvariant();
            switch (fieldKey)
            {
                // 是否核销匹配字段更新事件
                case "FTHEISMATCHD":
                    SetTotalAmount(false);
                    break;
                // 修改业务员时加载符合的部门
                case "FBUSINESSERIDD":
                    // Choosing a business person copies the person's department and the first
                    // operator group of the buyer or salesman entries, picked by MatchType; with
                    // no entries the group is set to 0.
                    DynamicObject businesserObject = this.View.Model.GetValue("FBUSINESSERIDD", e.Row) as DynamicObject;
                    if (null != businesserObject)
                    {
                        this.View.Model.SetValue("FBUSINESSDEPTIDD", businesserObject["DeptId_Id"], e.Row);
                        string oporationGroup = "BD_BuyerEntry";
                        if (MatchType == "3")
                        {
                            oporationGroup = "BD_SALESMANENTRY";
                        }
                        DynamicObjectCollection entrys = businesserObject[oporationGroup] as DynamicObjectCollection;
                        if (entrys != null && entrys.Count() > 0)
                        {
                            this.View.Model.SetValue("FBUSINESSGROUPIDD", entrys[0]["OPERATORGROUPID_Id"], e.Row);
                        }
                        else
                        {
                            this.View.Model.SetValue("FBUSINESSGROUPIDD", 0, e.Row);
                        }
                    }
                    break;
                case "FBUSINESSDEPTIDD":
                    // Changing the department sets the business org to the department's use org
                    // unless DepartmentType is 1, and always clears the person and group so a
                    // person chosen for the old department does not remain.
                    DynamicObject dept = this.View.Model.GetValue("FBUSINESSDEPTIDD", e.Row) as DynamicObject;
                    if (null != dept && DepartmentType != 1)
                    {
                        this.View.Model.SetValue("FBUSINESSORGIDD", dept["UseOrgId_Id"], e.Row);
                    }
                    this.View.Model.SetValue("FBUSINESSERIDD", null, e.Row);
                    this.View.Model.SetValue("FBUSINESSGROUPIDD", 0, e.Row);
                    break;
                case "FSETTLEORGID":
                    // The out and in customer editors are enabled according to Convert.ToBoolean
                    // of the new settle org value, and a true value clears both customers of that
                    // row.
                    this.View.GetFieldEditor("FOutCustomerId", e.Row).Enabled = Convert.ToBoolean(e.NewValue);
                    this.View.GetFieldEditor("FInCustomerId", e.Row).Enabled = Convert.ToBoolean(e.NewValue);
                    if (Convert.ToBoolean(e.NewValue))
                    {
                        this.View.Model.SetValue("FInCustomerId", "", e.Row);
                        this.View.Model.SetValue("FOutCustomerId", "", e.Row);
                    }
                    this.View.UpdateView("FInCustomerId");
                    this.View.UpdateView("FOutCustomerId");
                    break;
                case "FCURRENCYID":
                    // GetFieldValue also stores the read id in currencyId.
                    currencyId = this.GetFieldValue("FCurrencyId_Id");
                    break;
                case "FBEGINDATE":
                    // Begin date kept as a KSQL literal for GetData; an empty date gives an empty
                    // string, meaning no lower bound.
                    this.FBeginDate = ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(this.Model.DataObject["FBeginDate"])) ? "" : DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(this.Model.DataObject["FBeginDate"]));
                    break;
                case "FENDDATE":
                    // End date plus one day: an end date D becomes the bound FDATE < D+1, so bills
                    // dated during D are still selected.
                    this.FEndDate = ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(this.Model.DataObject["FEndDate"])) ? "" : DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(this.Model.DataObject["FEndDate"]).AddDays(1));
                    break;
                case "FTheMatchAmountD":
                    SetTotalAmount(false);
                    break;
                case "FBILLLIST":
                    // FBillList "2" renames the settle org column to the receive/pay organization
                    // caption; every other value restores the settlement organization caption.
                    if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "2")
                    {                        
                        this.View.GetControl("FSettleOrgId").Text = ResManager.LoadKDString("收付组织", "003192000023912", Kingdee.BOS.Resource.SubSystemType.FIN);
                    }
                    else
                    {                        
                        this.View.GetControl("FSettleOrgId").Text = ResManager.LoadKDString("结算组织", "003192000023911", Kingdee.BOS.Resource.SubSystemType.FIN);
                    }
                    break;
                case "FBATCHIMPORT":
                    // The toggled row's value is applied to every settings row; turning batch off
                    // clears all uploaded tables and file names, turning it on clears the out and
                    // in customers of every row.
                    DynamicObjectCollection entityRows = this.Model.DataObject["WriteOffSetEntry"] as DynamicObjectCollection;
                    bool batch = false;
                    if (Convert.ToBoolean(entityRows[e.Row]["FBATCHIMPORT"])==true)
                    {
                        batch = true;
                    }
                    else
                    {
                        this._dicBatch.Clear();
                    }

                    int r = 0;
                    foreach (DynamicObject item in entityRows)
                    {
                        this.View.Model.SetValue("FBATCHIMPORT",batch, r);
                        if (batch==false)
                        {
                            this.View.Model.SetValue("FFILEINFO",null, r);

                        }
                        else
                        {
                            this.View.Model.SetValue("OutCustomerId_Id",null,r); 
                            this.View.Model.SetValue("InCustomerId_Id",null,r);
                        }
                        r++;
                    }

                    break;
                default: break;
            }

            // Header totals and the date range are re-checked after every change, whatever field
            // changed.
            SetTotalAmount(false);

            string error = " ";
            if (!this.Check(out error))
            {
                this.View.ShowMessage(error);
            }

        }
        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="error">返回错误信息</param>
        /// <returns></returns>
        private bool Check(out string error)
        {
            bool result = true;
            error = string.Empty;

            // Compares only when both bounds are set; equal begin and end dates pass.
            if (!FBeginDate.Equals("") &&
                !FEndDate.Equals("") &&
                (DateTime.Compare(Convert.ToDateTime(this.Model.DataObject["FBeginDate"]), Convert.ToDateTime(this.Model.DataObject["FEndDate"])) > 0))
            {
                error = ResManager.LoadKDString("开始日期不能大于结束日期", "003249000003739", Kingdee.BOS.Resource.SubSystemType.FIN);
                return false;
            }
            return result;
        }
        /// <summary>
        /// 设置合计值
        /// </summary>
        /// <param name="bolClear"></param>
        private void SetTotalAmount(bool bolClear)
        {
            decimal m = 0;
            decimal n = 0;
            bool all = true;
            // Sums only ticked rows: two ticked rows of 30 and 20 give FTotalMatchAmount 50 and
            // FNOTMatchAmount their unmatched sum; with nothing ticked FNOTMatchAmount shows
            // FNOTMatchAmountTOTAL and the total is 0. A true argument leaves both header values
            // as they are.
            if (!bolClear)
            {
                string sDebitSuffix = "D";
                string entityDataKey = "WriteOffDataEntry";
                DynamicObjectCollection entityRows = this.View.Model.DataObject[entityDataKey] as DynamicObjectCollection;
                foreach (DynamicObject row in entityRows)
                {
                    if (Convert.ToBoolean(row["FTheIsMatch" + sDebitSuffix]))
                    {
                        all = false;
                        m = m + Convert.ToDecimal(row["FTheMatchAmountD"]);
                        n = n + Convert.ToDecimal(row["FNOTMatchAmountD"]);
                    }
                }
                View.Model.SetValue("FNOTMatchAmount", all ? FNOTMatchAmountTOTAL : n);
                View.Model.SetValue("FTotalMatchAmount", all ? 0 : m);
            }
        }
        /// <summary>
        /// 更新值之前触发的事件（如数据合法性校验）
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Each helper returns true to reject the value, which becomes e.Cancel.
            switch (e.Key)
            {
                case "FTheMatchAmountD":
                    e.Cancel = this.TheMatchDataChanged(e, this.DebitSuffix);
                    break;
                case "FNewDateD":
                    e.Cancel = this.checkIsPassGenDate(e, this.DebitSuffix, true, "FNewDateD", "FNewDate");
                    break;
                case "FNewEndDateD":
                    e.Cancel = this.checkIsPassGenDate(e, this.DebitSuffix, false, "FNewEndDateD", "FNewEndDate");
                    break;

            }
        }
        /// <summary>
        /// 分录按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);

            switch (e.BarItemKey)
            {
                case "tbExport":
                    {
                        // Sends the server path of the import template to the client as a
                        // ShowWebURL action.
                        string fileName = "Import_AutoWriteOff_Template.xlsx";
                        string fileUrl = Kingdee.BOS.Util.PathUtils.GetServerPath(KeyConst.IMPORTTEMPLATE_PATH, fileName);
                        this.View.AddAction("ShowWebURL", fileUrl);
                        this.View.SendDynamicFormAction(this.View);

                        break;
                    }
                case "tbDeleteLind":
                    {
                        // Deleting a settings row drops the uploaded table stored under that row's
                        // Seq, then renumbers the remaining keys.
                        DynamicObjectCollection entityRows = this.Model.DataObject["WriteOffSetEntry"] as DynamicObjectCollection;
                        if (entityRows.Count > 0)
                        {
                            int currRow = this.View.Model.GetEntryCurrentRowIndex("FWriteOffSetEntry");
                            if (currRow >= 0)
                            {
                                if (entityRows.Count > currRow)
                                {
                                    this._dicBatch.Remove(entityRows[currRow]["Seq"].ToString());
                                }
                            }
                            if (_dicBatch.Count > 0)
                            {
                                _dicBatch = ModifyDicKey();
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// 批量核销项被删除时 ：修改 _dicBatch  集合中 row  的值
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DataTable> ModifyDicKey()
        {
            Dictionary<string, DataTable> dic = new Dictionary<string, DataTable>();
            // Example: keys 1, 3 and 4 with deletedSeq 2 become 1, 2 and 3; with no current row
            // deletedSeq is 0 and the keys stay unchanged.
            int deletedSeq = this.View.Model.GetEntryCurrentRowIndex("FWriteOffSetEntry") + 1;
            // Keys after the deleted row move down by one so they line up again with row Seq
            // after a row is deleted.
            foreach (KeyValuePair<string, DataTable> item in _dicBatch)
            {
                int seq = Convert.ToInt32(item.Key);
                dic.Add((deletedSeq > 0 && seq > deletedSeq ? seq - 1 : seq).ToString(), item.Value);
            }
            return dic;
        }
        #endregion 控件事件

        #region 控件过滤
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);

            switch (e.FieldKey.ToUpperInvariant())
            {
                // 业务组织和业务员不存在使用组织概念
                case "FBUSINESSDEPTIDD":
                case "FBUSINESSERIDD":
                    e.IsIsolationOrg = false;
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Settle org lookup is limited to orgs the user may use that have a start date and the
            // org function required by FBillList.
            if (e.FieldKey.Equals("FSettleOrgId"))
            {
                e.ListFilterParameter.Filter = GetOrgFilterForF7Select(this.Context, e);
            }
            // Business org of the current row, 0 when not set; the department lookup is narrowed
            // to it only when it is set and DepartmentType is not 1.
            int buseOrgId = Convert.ToInt32(View.Model.GetValue("FBUSINESSORGIDD", e.Row));
            if (e.FieldKey.Equals("FBUSINESSDEPTIDD") && buseOrgId > 0 && DepartmentType != 1)
            {
                e.ListFilterParameter.Filter = " FUSEORGID=" + buseOrgId;
            }
            if (e.FieldKey.Equals("FBUSINESSERIDD"))
            {
                // Person lookup is narrowed to the chosen department, or else to people in
                // departments used by the row's business org.
                DynamicObject dept = View.Model.GetValue("FBUSINESSDEPTIDD", e.Row) as DynamicObject;
                if (null != dept && !ObjectUtils.IsNullOrEmpty(dept["Id"]))
                {
                    e.ListFilterParameter.Filter = " FDEPTID=" + dept["Id"];
                }
                else if (buseOrgId > 0 && DepartmentType != 1)
                {
                    e.ListFilterParameter.Filter = string.Format(" EXISTS(SELECT 1 FROM {1} dept  WHERE  dept.FUSEORGID={0} AND FDEPTID = dept.FDEPTID)", buseOrgId, "T_BD_DEPARTMENT");
                }

            }
            else if (e.FieldKey.ToUpperInvariant().Equals("FFILEINFO"))
            {
                // The file column opens the upload form modally; each returned table is stored
                // under the row's Seq, replacing an earlier upload for that row, and the column
                // shows the returned key, so with several keys the last one is shown.
                var formParameter = new DynamicFormShowParameter();
                formParameter.OpenStyle.ShowType = ShowType.Modal;
                formParameter.FormId = "UploadFileWin";
                formParameter.HiddenCloseButton = true;

                this.View.ShowForm(formParameter, delegate (FormResult result)
                {
                    if (result.ReturnData != null)
                    {
                        Dictionary<string, DataTable> fileInfo = result.ReturnData as Dictionary<string, DataTable>;
                        foreach (string key in fileInfo.Keys)
                        {
                            var seq = ((DynamicObjectCollection)Model.DataObject["WriteOffSetEntry"])[e.Row]["Seq"].ToString();
                            this.View.Model.SetValue(e.FieldKey, key, e.Row);
                            if (this._dicBatch.ContainsKey(seq))
                            {
                                this._dicBatch[seq] = fileInfo[key];
                            }
                            else
                            {
                                this._dicBatch.Add(seq, fileInfo[key]);
                            }
                        }
                    }
                });
            }
        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (e.BaseDataFieldKey.Equals("FSettleOrgId"))
            {
                // Numbers typed into the settle org cell are filtered by the same org rules as the
                // lookup list.
                e.Filter = GetOrgFilterForSetItemByNumber(this.Context, e);
            }
        }
        #endregion
        #region  外部数据处理事件
        /// <summary>
        /// 校验本次匹配金额数
        /// </summary>
        /// <param name="e">值修改事件</param>
        private bool TheMatchDataChanged(BeforeUpdateValueEventArgs e, string suffix)
        {
            // Unmatched amount is FMatchAmount minus FWriteMatchAmount, and the sign of
            // FMatchAmount picks the allowed range. Example: 100 and 40 give 60, so 50 is accepted
            // and 70 rejected; -100 and -40 give -60, so -50 is accepted and -70 rejected.
            decimal amount = Convert.ToDecimal(this.View.Model.GetValue("FMatchAmount" + suffix, e.Row));
            decimal writeOffAmount = Convert.ToDecimal(this.View.Model.GetValue("FWriteMatchAmount" + suffix, e.Row));
            decimal notMatchAmount = (amount - writeOffAmount);
            decimal newValue = Convert.ToDecimal(e.Value);
            // Zero is rejected before any range check, whatever the sign of the bill amount.
            if (newValue == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("本次转销金额等于0！", "003192000017762", Kingdee.BOS.Resource.SubSystemType.FIN));
                return true;
            }
            // The row is ticked here, before the range checks below run.
            this.View.Model.SetValue("FTheIsMatch" + suffix, true, e.Row);
            if (amount > 0)
            {
                if (newValue > notMatchAmount || newValue <= 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("本次转销金额不能大于未核销金额并且不能小于等于0！", "003192000017763", Kingdee.BOS.Resource.SubSystemType.FIN));
                    return true;
                }
            }
            if (amount < 0)
            {
                if (newValue < notMatchAmount || newValue >= 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("本次转销金额不能小于未核销金额并且不能大于等于0！", "003192000017764", Kingdee.BOS.Resource.SubSystemType.FIN));
                    return true;
                }
            }
            // In batch mode one bill can appear on several rows, so the new value plus the amounts
            // on other rows with the same FSRCBILLNO must stay within the unmatched amount.
            // Example: unmatched 60, another row holds 40, a new value of 30 sums to 70 and is
            // rejected.
            if (isWriteOffBatch)
            {
                DynamicObjectCollection dataEntry = this.Model.DataObject["WriteOffDataEntry"] as DynamicObjectCollection;
                var FBILLNOSelect = dataEntry.Where(r => Convert.ToString(r["FSRCBILLNO" + suffix]).Equals(Convert.ToString(dataEntry[e.Row]["FSRCBILLNO" + suffix])));
                foreach (var row in FBILLNOSelect)
                {
                    if (!Convert.ToString(dataEntry[e.Row]["FEntryId" + suffix]).Equals(Convert.ToString(row["FEntryId" + suffix])))
                    {
                        newValue += Convert.ToDecimal(row["FTheMatchAmount" + suffix]);//同一条记录所有行转销金额累加
                    }
                }
                if (newValue > 0 && newValue > notMatchAmount)
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("单据编号为{0}的本次转销金额之和应小于等于该单据的未核销金额！", "003192000040078", Kingdee.BOS.Resource.SubSystemType.FIN), Convert.ToString(dataEntry[e.Row]["FSRCBILLNO" + suffix])));
                    return true;
                }
            }

            // FMaxMatchAmount becomes the already written-off amount plus the new value, e.g. 40 +
            // 50 = 90; in batch mode the new value here already includes the other rows' amounts.
            View.Model.SetValue("FMaxMatchAmount" + suffix, newValue + writeOffAmount, e.Row);
            return false;
        }
        #endregion
        #region 检验开始日期

        /// <summary>
        /// 各个组织的最晚关账日期
        /// </summary>
        protected Dictionary<long, DateTime> CloseDateValueByOrgID
        {
            get { return _closeDateValueByOrgID; }
            set { _closeDateValueByOrgID = value; }
        }

        /// <summary>
        /// 查询每一行数据所属的结算组织并保存
        /// </summary>
        private void SetSettleOrgInfo()
        {

            // Collects each distinct settle org of the loaded bills before looking up their start
            // and close dates.
            foreach (var row in DebitDate.Values)
            {

                long rowSettleOrgId = row.SettOrgId;
                if (!settleOrgList.Contains(rowSettleOrgId))
                {
                    settleOrgList.Add(rowSettleOrgId);
                }
            }
            SetStartDateAndCloseDateInfo();
        }
        protected virtual void SetStartDateAndCloseDateInfo()
        {
            // For FBillList "2" close dates are looked up for the bills' orgs, otherwise for the
            // settings orgs; start dates are always looked up for zcOrgList.
            if (Convert.ToString(this.View.Model.DataObject["FBillList"]).ToString() == "2")
            {
                this._closeDateInfos = GetOrgLastestCloseAccountDate(settleOrgList, this.MatchType);
            }
            else
            {
                this._closeDateInfos = GetOrgLastestCloseAccountDate(zcOrgList, this.MatchType);
            }
            this._startDateInfos = GetOrgStartDate(zcOrgList, this.MatchType);
            this._closeDateValueByOrgID = new Dictionary<long, DateTime>();
            // Per org the earliest allowed date is the day after its latest close date; an org
            // with no close date falls back to its start date, and an org with neither has no
            // entry.
            foreach (var item in _closeDateInfos)
            {
                this._closeDateValueByOrgID.Add(item.Key, item.Value.AddDays(1));
            }
            foreach (var item in _startDateInfos)
            {
                this._closeDateValueByOrgID.AddWithoutExists(item.Key, item.Value);
            }
        }
        /// <summary>
        /// 检查生成日期是否满足未生成借或贷给条件
        /// </summary>
        /// <param name="bolCheck">是否检查</param>
        /// <param name="key">会计分录标识</param>
        /// <param name="fieldName">会计分录标识</param>
        /// <returns></returns>
        private bool checkIsPassGenDate(BeforeUpdateValueEventArgs e, string suffix, bool bolCheck, string key, string fieldName)
        {
            bool result = false;

            // Empty values are rejected for both date columns; only the business date (bolCheck
            // true) is compared with the org's allowed date.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
            {
                this.View.ShowMessage(ResManager.LoadKDString("日期不能为空！", "003192000017765", Kingdee.BOS.Resource.SubSystemType.FIN));
                return true;
            }

            if (bolCheck)
            {
                // The row's FEntryIdD is the DebitDate key used to find the bill's org.
                long entryId = Convert.ToInt64(this.View.Model.GetValue("FEntryIdD", e.Row));

                DateTime GenDateTime = Convert.ToDateTime(e.Value);
                result = CheckGenDateFalse(entryId, GenDateTime);

                if (result)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前修改的日期不能小于对应组织的启用日期或者是结账日期！", "003192000017766", Kingdee.BOS.Resource.SubSystemType.FIN));
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 检查生成日期是否小于对应组织的启用日期或结账日期
        /// </summary>
        /// <returns></returns>
        private bool CheckGenDateFalse(long entryID, DateTime dateTime)
        {
            bool result = false;

            // The org is the bill's settle org, or its FPAYORGID for FBillList "2"; the date fails
            // when the org has no entry in CloseDateValueByOrgID or lies before it. Example: an
            // org closed through day D accepts D+1 or later.
            long orgId = DebitDate[entryID].SettOrgId;
            if (((object)this.View.Model.DataObject["FBillList"]).ToString() == "2")
            {
                orgId = Convert.ToInt64(DebitDate[entryID].FieldValues["FPAYORGID"]);            
            }



            if (!(CloseDateValueByOrgID.Keys.Contains(orgId) && dateTime >= CloseDateValueByOrgID[orgId]))
            {
                result = true;
            }

            return result;
        }

        private bool ReSetDateField(int row, string key, string fieldName)
        {
            // Walks DebitDate in enumeration order to the row-th entry, rewrites the date through
            // SetEndDateValue and refreshes the column; it always returns true.
            int i = 0;
            bool result = false;
            foreach (var time in DebitDate)
            {
                if (i == row)
                {
                    this.SetEndDateValue(key, fieldName, time.Value.FieldValues, row);
                    break;
                }
                i += 1;
            }
            this.View.UpdateView(fieldName);
            result = true;
            return result;
        }
        /// <summary>
        /// 获取指定核算组织最近关账日期的接口
        /// </summary>
        /// <param name="settleOrgs"></param>
        /// <param name="matchType"></param>
        /// <returns></returns>
        protected virtual Dictionary<long, DateTime> GetOrgLastestCloseAccountDate(List<long> settleOrgs, string matchType)
        {
            // Base version returns an empty dictionary; as a virtual method it can be overridden
            // to supply the latest close date per org.
            Dictionary<long, DateTime> dicLastestDat = new Dictionary<long, DateTime>();

            return dicLastestDat;
        }
        /// <summary>
        /// 获取某个组织的启用日期的接口
        /// </summary>
        /// <param name="settleOrgs"></param>
        /// <param name="matchType"></param>
        /// <returns></returns>
        protected virtual Dictionary<long, DateTime> GetOrgStartDate(List<long> settleOrgs, string matchType)
        {
            // Base version returns an empty dictionary; overriding it supplies the start date used
            // when an org has no close date.
            return new Dictionary<long, DateTime>();
        }
        #endregion

        #region 过滤器相关 
        /// <summary>
        /// 结算组织F7列表过滤组织有权限和按单据所需的启用日期过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public string GetOrgFilterForF7Select(Context ctx, BeforeF7SelectEventArgs e)
        {
            // An empty start-date filter becomes " 1=2 ", which no row satisfies, so the list
            // shows no org rather than every org.
            string filter = GetOrgFilterByStartDate(ctx);
            if (string.IsNullOrWhiteSpace(filter))
            {
                filter = " 1=2 ";
            }

            // A filter already set on the lookup is kept and AND-ed with the org list.
            if (!string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
            {
                filter = e.ListFilterParameter.Filter + " AND " + filter;
            }
            // 若是收付组织则过滤出收付组织
            if (Convert.ToString(this.View.Model.DataObject["FBillList"]).ToString() == "2")
            {
                // The {110:D} and {107:D} holes format as the plain numbers 110 and 107 inside the
                // FORGFUNCTIONS LIKE pattern.
                filter += $" AND FORGFUNCTIONS LIKE '%{110:D}%' ";
            }
            else
            {
                filter+=$" AND FORGFUNCTIONS LIKE '%{107:D}%' ";
            }
            return filter;
        }
        /// <summary>
        /// 静态取数据过滤组织是开启了开账日期的
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public string GetOrgFilterForSetItemByNumber(Context ctx, BeforeSetItemValueByNumberArgs e)
        {
            // Same rules as GetOrgFilterForF7Select, applied when a number is typed into the
            // settle org cell.
            string filter = GetOrgFilterByStartDate(ctx);
            if (string.IsNullOrWhiteSpace(filter))
            {
                filter = " 1=2 ";
            }
            if (!string.IsNullOrWhiteSpace(e.Filter))
            {
                filter = e.Filter + " AND " + filter;
            }
            if (Convert.ToString(this.View.Model.DataObject["FBillList"]).ToString() == "2")
            {
                filter += $" AND FORGFUNCTIONS LIKE '%{110:D}%' ";
            }
            else
            {
                filter += $" AND FORGFUNCTIONS LIKE '%{107:D}%' ";
            }
            return filter;
        }
        public string GetOrgFilterByStartDate(Context ctx)
        {
            string filter = string.Empty;

            string FormNumber = string.Empty;
            string FormDateName = string.Empty;

            // FBillList "2" checks the CN start date; otherwise AP or AR is chosen by MatchType,
            // and since MatchType is only "1" or "3" one of them is always set.
            if (Convert.ToString(this.View.Model.DataObject["FBillList"]).ToString() == "2")
            {
                FormNumber = "CN";
                FormDateName = "CNStartDate";
            }
            else
            {
                switch (this.MatchType)
                {
                    case "1":
                        FormNumber = "AP";
                        FormDateName = "APStartDate";
                        break;
                    case "3":
                        FormNumber = "AR";
                        FormDateName = "ARStartDate";
                        break;
                }
            }

            // 取组织权限
            List<long> permitOrgIds = CommonServiceHelper.GetPermissionOrgIdList(ctx, this.View.Model.BusinessInfo.GetForm().Id, "5451afaa6cb274");

            // 取已设置启用日期的组织
            List<long> permitSettlesOrgIds = CommonServiceHelper.GetOrgsWithStartDate(ctx, FormNumber, FormDateName, 0);
            // Allowed orgs are those the user has permission for that also have a start date; an
            // empty intersection returns an empty string, which both callers turn into " 1=2 ".
            var curOrgIds = permitSettlesOrgIds.Intersect(permitOrgIds).ToList();
            if (curOrgIds == null || curOrgIds.Count <= 0)
            {
                return filter;
            }
            // Example: orgs 100 and 101 give "ForgId in (100,101)".
            filter = string.Format("ForgId in ({0})", string.Join(",", curOrgIds));
            return filter;
        }
        #endregion

        #region 检验之后显示与消息

        /// <summary>
        /// 核销回写
        /// </summary>
        /// <param name="operationResult"></param>
        private void ShowMessage(IOperationResult operationResult)
        {
            OperateResultCollection operateResults = new OperateResultCollection();
            // Operate rows are named success or failure by the result's overall IsSuccess, not row
            // by row; on failure each row also gets SuccessStatus false.
            foreach (OperateResult operate in operationResult.OperateResult)
            {
                if (operationResult.IsSuccess)
                {
                    operate.Name = ResManager.LoadKDString("转销成功", "003192000017767", Kingdee.BOS.Resource.SubSystemType.FIN);
                }
                else
                {
                    operate.Name = ResManager.LoadKDString("转销失败", "003192000017768", Kingdee.BOS.Resource.SubSystemType.FIN);
                    operate.SuccessStatus = false;
                }
                operateResults.Add(operate);
            }
            // Each validation error becomes a separate failed row carrying the error's title and
            // message.
            foreach (ValidationErrorInfo error in operationResult.ValidationErrors)
            {
                OperateResult operateRow = new OperateResult
                {
                    Message = error.Message,
                    Name = error.Title,
                    MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                    SuccessStatus = false
                };
                operateResults.Add(operateRow);
            }

            // A result with no rows at all shows one warning that there is nothing to transfer.
            if (operateResults.Count <= 0)
            {
                OperateResult operateRow = new OperateResult
                {
                    Message = ResManager.LoadKDString("没有可转销的数据", "003192000017769", Kingdee.BOS.Resource.SubSystemType.FIN),
                    Name = ResManager.LoadKDString("提示", "003192000014662", Kingdee.BOS.Resource.SubSystemType.FIN),
                    MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Warning,
                    SuccessStatus = true
                };
                operateResults.Add(operateRow);
            }

            View.ShowOperateResult(operateResults, "BOS_BatchTips");
        }
        #endregion
        #region 补全数据用到的语句

        private long GetFieldValue(string strFieldName)
        {
            // Side effect: the value read here also replaces currencyId.
            currencyId = Convert.ToInt64(this.Model.DataObject[strFieldName]);
            return currencyId;
        }
        #endregion
        #region 批量核销
        /// <summary>
        /// 初始化批量核销条件
        /// </summary>
        private Dictionary<string, DataTable> initBatchWriteOffPara()
        {
            // Resets everything the batch validation fills, so errors and lines from an earlier
            // pass over the first step do not carry over.
            _lastList.Clear();
            listTable.Clear();
            BatchResults.ValidationErrors.Clear();
            isWriteOffBatch = false;
            foreach (var item in _dicBatch.Keys)
            {
                // Works on copies of the uploaded tables: rows removed during validation leave
                // _dicBatch intact, so going back and leaving the first step again starts from the
                // full upload.
                listTable.Add(item, _dicBatch[item].Copy());
            }
            return this.listTable;
        }
        /// <summary>
        /// 检验
        /// </summary>
        /// <returns></returns>
        private IOperationResult CheckSettleOrgAndCustmer()
        {
            // The id lists are rebuilt from scratch on every call.
            outCusterIdList = new List<long>();
            zcOrgList = new List<long>();
            List<long> asst_IdList = new List<long>();
            string error = " ";
            string name = ResManager.LoadKDString("往来单位", "003192000024836", Kingdee.BOS.Resource.SubSystemType.FIN);
            IOperationResult result = new OperationResult();

            //如果有批量引入时，结算组织、转出往来单位编码、转入往来单位编码唯一 编码重复的需要报错提示

            DynamicObjectCollection entityRows = this.Model.DataObject["WriteOffSetEntry"] as DynamicObjectCollection;//收款类的核销设置

            // Rows without a settle org; if every row lacks one, the whole setup is rejected
            // below.
            List<DynamicObject> batchRows = entityRows.Where(x => System.Convert.ToInt64(x["SettleOrgId_Id"]) <= 0).ToList();

            // Currency is checked first; a missing currency returns at once with that single
            // error.
            currencyId = System.Convert.ToInt64(((IDynamicFormView)this.View).Model.DataObject["FCurrencyId_Id"]);
            if (currencyId <= 0)
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1111",
                    ResManager.LoadKDString("币别不能为空", "003192000017772", Kingdee.BOS.Resource.SubSystemType.FIN), "", ErrorLevel.FatalError));
                return result;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityRows) || entityRows.Count <= 0
                || (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(batchRows) && entityRows.Count == batchRows.Count))
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1111",
                    ResManager.LoadKDString("请选择结算组织进行转销设置", "003192000017773", Kingdee.BOS.Resource.SubSystemType.FIN), "", ErrorLevel.FatalError));
                return result;
            }
            if (!Check(out error))
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1111", error, "", ErrorLevel.FatalError));
                return result;
            }

            // Keys already used: settle org and out unit type for batch rows, settle org and out
            // unit id for normal rows.
            List<string> result_orgItems = new List<string>();

            #region _dicBatch值预处理
            this.listTable = this.initBatchWriteOffPara();
            foreach (DynamicObject r in entityRows)
            {
                // Missing ids convert to 0 here, which the checks below treat as not set.
                long row_settleOrgId = Convert.ToInt64(r["SettleOrgId_Id"]);
                long row_outContactUnit = Convert.ToInt64(r["OutCustomerId_Id"]);
                string row_outContactUnitType = ((object)r["CONTACTUNITTYPE"]).ToString();
                long row_inCustomerId = Convert.ToInt64(r["InCustomerId_Id"]);
                bool isBatch = Convert.ToBoolean(r["FBATCHIMPORT"]);
                string fileInfo = r["FFILEINFO"] == null ? "" : ((object)r["FFILEINFO"]).ToString();
                int rowIndexked = Convert.ToInt32(r["Seq"]);
                // A missing settle org is recorded as an error but processing of the row
                // continues.
                if (row_settleOrgId <= 0)
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                            string.Format(ResManager.LoadKDString("第{0}行结算组织不能为空", "003192000017775", Kingdee.BOS.Resource.SubSystemType.FIN),
                                rowIndexked), "", ErrorLevel.FatalError));
                }
                if (!zcOrgList.Contains(row_settleOrgId))
                {
                    zcOrgList.Add(row_settleOrgId);
                }
                if (isBatch)
                {
                    // A batch row needs an uploaded table: a batch row without a file name, or
                    // with no tables loaded, ends validation with an error.
                    if (this.listTable.Count > 0 && fileInfo.Length > 0)
                    {

                        // Two batch rows with the same org and contact unit type stop validation
                        // at once.
                        if (result_orgItems.Contains(string.Format("{0}&{1}", row_settleOrgId, row_outContactUnitType)))
                        {

                            result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                                string.Format(ResManager.LoadKDString("结算组织+转出往来单位类型不能同时出现重复，请重新设置！", "003192000017774", Kingdee.BOS.Resource.SubSystemType.FIN), name), "", ErrorLevel.FatalError));
                            return result;
                        }
                        else
                        {
                            result_orgItems.Add(string.Format("{0}&{1}", row_settleOrgId, row_outContactUnitType));
                        }
                        //处理表格数据空值的情况
                        DataRow[] FBILLTYPEdr = this.listTable[rowIndexked.ToString()].Select(string.Format("FBILLTYPE is null", row_outContactUnitType));
                        foreach (DataRow dr in FBILLTYPEdr)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的单据类型(FBILLTYPE)不能为空", "003192000021441", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }

                        DataRow[] FBILLNOArray = this.listTable[rowIndexked.ToString()].Select(string.Format("FBILLNO is null", row_outContactUnitType));
                        foreach (DataRow dr in FBILLNOArray)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号(FBILLNO)不能为空", "003192000021442", Kingdee.BOS.Resource.SubSystemType.FIN)), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }

                        DataRow[] FOUTCUSTOMERTYPEArray = this.listTable[rowIndexked.ToString()].Select(string.Format("FOUTCUSTOMERTYPE is null", row_outContactUnitType));
                        foreach (DataRow dr in FOUTCUSTOMERTYPEArray)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的转出往来单位类型(FOUTCUSTOMERTYPE)不能为空", "003192000021443", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }

                        DataRow[] FOUTCUSTOMERArray = this.listTable[rowIndexked.ToString()].Select(string.Format("FOUTCUSTOMER is null", row_outContactUnitType));
                        foreach (DataRow dr in FOUTCUSTOMERArray)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的转出往来单位编码(FOUTCUSTOMER)不能为空", "003192000021444", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }

                        DataRow[] FINCUSTOMERTYPEArray = this.listTable[rowIndexked.ToString()].Select(string.Format("FINCUSTOMERTYPE is null", row_outContactUnitType));
                        foreach (DataRow dr in FINCUSTOMERTYPEArray)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的转入往来单位类型(FINCUSTOMERTYPE)不能为空", "003192000021445", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }


                        DataRow[] FINCUSTOMERArray = this.listTable[rowIndexked.ToString()].Select(string.Format("FINCUSTOMER is null", row_outContactUnitType));
                        foreach (DataRow dr in FINCUSTOMERArray)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的转入往来单位编码(FINCUSTOMER)不能为空", "003192000021446", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }

                        DataRow[] FAMOUNTArray = this.listTable[rowIndexked.ToString()].Select(string.Format("FAMOUNT is null", row_outContactUnitType));
                        foreach (DataRow dr in FAMOUNTArray)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的转销金额(FAMOUNT)不能为空", "003192000021447", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }
                        // Lines whose bill type differs from the upper-cased MatchBillSelect are
                        // dropped, e.g. any line other than AR_RECEIVABLE when MatchBillSelect is
                        // AR_receivable.
                        DataRow[] FBILLTYPEType = this.listTable[rowIndexked.ToString()].Select(string.Format("FBILLTYPE <>'{0}'", MatchBillSelect.ToUpperInvariant()));
                        foreach (DataRow dr in FBILLTYPEType)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的单据类型(FBILLTYPE)与转销设置的单据类型不匹配", "003192000039898", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }

                        // The file's out unit type must equal the localized name of this row's
                        // CONTACTUNITTYPE, and below the out and in types must be equal.
                        DataRow[] FOUTCUSTOMERTYPEType = this.listTable[rowIndexked.ToString()].Select(string.Format("FOUTCUSTOMERTYPE <>'{0}'", GetContactunittypeName(((object)r["CONTACTUNITTYPE"]).ToString())));
                        foreach (DataRow dr in FOUTCUSTOMERTYPEType)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的转出往来单位类型与当前行设置的往来单位类型不匹配", "003192000039899", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }


                        DataRow[] FOUTCFINCUSTOMERSearch = this.listTable[rowIndexked.ToString()].Select(string.Format("FOUTCUSTOMERTYPE <> FINCUSTOMERTYPE", row_outContactUnitType));
                        foreach (DataRow dr in FOUTCFINCUSTOMERSearch)
                        {
                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                string.Format(ResManager.LoadKDString("单据编号为{0}的转出往来单位类型与转入往来单位类型不同", "003192000039900", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString()), "", ErrorLevel.FatalError));
                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                        }

                        //处理数据表格时 ,在引入的文件中不容许出现同一个单据出现两个转入往来单位后会导致数据获取错误。故进行处理提示

                        var count = from o in listTable[rowIndexked.ToString()].Rows.Cast<DataRow>()
                                    group o by new
                                    {
                                        FBILLNO = o.Field<string>("FBILLNO"),
                                        FINCUSTOMER = o.Field<string>("FINCUSTOMER"),
                                    } into gdr
                                    select new
                                    {
                                        Key = gdr.Key,
                                        Count = gdr.Count()
                                    };

                        // Groups are counted after the removals above; quotes in the values are
                        // doubled so the DataTable filter expression stays well formed, and every
                        // line of a repeated bill and in-unit pair is removed.
                        foreach (var item in count.Where(A => A.Count > 1))
                        {
                            DataRow[] codeSelect = this.listTable[rowIndexked.ToString()].Select(string.Format("FBILLNO ='{0}' and FINCUSTOMER='{1}'", (item.Key.FBILLNO ?? "").Replace("'", "''"), (item.Key.FINCUSTOMER ?? "").Replace("'", "''")));
                            foreach (DataRow dr in codeSelect)
                            {
                                this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0",
                                    string.Format(ResManager.LoadKDString("导入的文件中单据编号为{0}的存在相同的转入往来单位{1}", "003192000039901", Kingdee.BOS.Resource.SubSystemType.FIN), dr.ItemArray[1].ToString(), dr.ItemArray[5].ToString()), "", ErrorLevel.FatalError));
                                this.listTable[rowIndexked.ToString()].Rows.Remove(dr);
                            }

                        }

                        // The contact unit form's strategy type is passed to the service that
                        // resolves the file's codes into ids and bill data.
                        FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, ((object)r["CONTACTUNITTYPE"]).ToString());
                        int type = meta.BusinessInfo.GetForm().StrategyType;

                        // Each returned line carries the resolved bill id (FID, "0" when not
                        // found), its currency and orgs, and the resolved in and out numbers;
                        // every check below removes the first matching file row and records an
                        // error.
                        var list_batch = this.CreateBatchTempTable(this.listTable[rowIndexked.ToString()], MatchBillSelect, ((object)r["CONTACTUNITTYPE"]).ToString(), type);
                        foreach (var ls in list_batch)
                        {
                            DataRow[] dr = this.listTable[rowIndexked.ToString()].Select(string.Format("FBILLNO = '{0}' and FOUTCUSTOMER = '{1}' and FINCUSTOMER = '{2}'", ((object)ls["FBILLNO"]).ToString().Replace("'", "''"), ((object)ls["FOUTCUSTOMER"]).ToString().Replace("'", "''"), ((object)ls["FINCUSTOMER"]).ToString().Replace("'", "''")));
                            if (dr.Count() > 0)
                            {
                                if (((object)ls["FID"]).ToString().Equals("0"))
                                {
                                    this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的单据填写有误，请检查是否填写了正确的单据编号", "003192000039980", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                     , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                    this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                }
                                else if (!((object)ls["FCURRENCYID"]).ToString().Equals(((object)this.View.Model.DataObject["FCurrencyId_Id"]).ToString()))
                                {
                                    this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的币别与转销设置的币别不匹配", "003192000039902", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                        , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                    this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                }
                                else
                                {
                                    // Pay and receive bills are checked against FPAYORGID, all
                                    // other bills against FSETTLEORGID.
                                    if (MatchBillSelect.Equals("AP_PAYBILL") || MatchBillSelect.Equals("AR_RECEIVEBILL"))
                                    {
                                        if (!((object)ls["FPAYORGID"]).ToString().Equals(((object)r["SettleOrgId_Id"]).ToString()))
                                        {
                                            this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的收付组织与当前行设置的收付组织不匹配", "003192000039903", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                         , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                            this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                            continue;
                                        }
                                    }
                                    if (!MatchBillSelect.Equals("AP_PAYBILL") && !MatchBillSelect.Equals("AR_RECEIVEBILL") && !((object)ls["FSETTLEORGID"]).ToString().Equals(((object)r["SettleOrgId_Id"]).ToString()))
                                    {
                                        this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的收付组织与当前行设置的结算组织不匹配", "003192000039903", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                     , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                        this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                    }
                                    else if (ObjectUtils.IsNullOrEmpty(ls["finnumber"]))
                                    {
                                        this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的转入往来单位不存在", "003192000039981", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                         , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                        this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                    }
                                    else if (ObjectUtils.IsNullOrEmpty(ls["foutnumber"]))
                                    {
                                        this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的转出往来单位不存在", "003192000039982", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                         , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                        this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                    }
                                    else if (!((object)ls["FINCUSTOMER"]).ToString().ToUpperInvariant().Equals(((object)ls["finnumber"]).ToString().ToUpperInvariant()))
                                    {
                                        this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的转入往来单位填写不正确", "003192000039983", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                         , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                        this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                    }
                                    else if (!((object)ls["FOUTCUSTOMER"]).ToString().ToUpperInvariant().Equals(((object)ls["foutnumber"]).ToString().ToUpperInvariant()))
                                    {
                                        this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位编码为{1},转入往来单位编码为{2}的转出往来单位填写不正确", "003192000039904", Kingdee.BOS.Resource.SubSystemType.FIN), ((object)ls["FBILLNO"]).ToString()
                                         , ((object)ls["FOUTCUSTOMER"]).ToString(), ((object)ls["FINCUSTOMER"]).ToString()), "", ErrorLevel.FatalError));
                                        this.listTable[rowIndexked.ToString()].Rows.Remove(dr[0]);
                                    }
                                    else
                                    {
                                        // A line that passes every check adds its out unit to
                                        // outCusterIdList and becomes a WriteOffBatch in
                                        // _lastList, which GetData and HandleData use to split
                                        // bill amounts.
                                        if (!outCusterIdList.Contains(Convert.ToInt64(((object)ls["OUTCUSTERID"]).ToString())))
                                        {
                                            outCusterIdList.Add(Convert.ToInt64(((object)ls["OUTCUSTERID"]).ToString()));
                                        }
                                        _lastList.Add(new WriteOffBatch(((object)ls["fid"]).ToString(), ((object)ls["fbillno"]).ToString(), ((object)ls["finid"]).ToString(), ((object)ls["finname"]).ToString(), Convert.ToDecimal(((object)ls["famount"])),
                                            ((object)ls["OUTCUSTERID"]).ToString(), Convert.ToString(((object)ls["FREMARK"]))));
                                        //收款时如果 客户不一样 且不是同一个客户，需要添加到一个集合
                                        if (!((object)ls["finid"]).ToString().Equals(((object)ls["OUTCUSTERID"]).ToString())
                                            && MatchWizardFromId.Equals("AR_Write_Off") && row_outContactUnitType.Equals("BD_Customer") && !asst_IdList.Contains(Convert.ToInt64(((object)ls["finid"]).ToString())))
                                        {
                                            // In the receivable wizard, customer in-units that
                                            // differ from the out unit are collected once each for
                                            // the sales info query.
                                            asst_IdList.Add(Convert.ToInt64(((object)ls["finid"]).ToString()));
                                        }
                                    }
                                }
                            }
                        }

                        // Marks the whole run as batch, even when other settings rows are normal.
                        isWriteOffBatch = true;

                        continue;
                    }
                    else
                    {
                        result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                                    ResManager.LoadKDString("请先选择批量转销引入文件", "003192000039905", Kingdee.BOS.Resource.SubSystemType.FIN), "", ErrorLevel.FatalError));
                        return result;
                    }
                }
                else
                {
                    // A normal row drops any stale uploaded table kept for its Seq.
                    this.listTable.Remove(rowIndexked.ToString());
                    #region  非批量核销数据预处理
                    // Duplicate org and out unit pairs are errors but do not stop validation; all
                    // row errors are returned together.
                    if (result_orgItems.Contains(string.Format("{0}&{1}", row_settleOrgId, row_outContactUnit)))
                    {

                        result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                            string.Format(ResManager.LoadKDString("结算组织+转出{0}出现重复，请重新设置！", "003192000017774", Kingdee.BOS.Resource.SubSystemType.FIN), name), "", ErrorLevel.FatalError));
                    }
                    // The out unit is added even when it is 0.
                    if (!outCusterIdList.Contains(row_outContactUnit))
                    {
                        outCusterIdList.Add(row_outContactUnit);
                    }
                    if (row_outContactUnit <= 0)
                    {
                        result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                                string.Format(ResManager.LoadKDString("第{0}行转出{1}不能为空", "003192000017776", Kingdee.BOS.Resource.SubSystemType.FIN),
                                    rowIndexked, name), "", ErrorLevel.FatalError));
                    }
                    else
                    {
                        result_orgItems.Add(string.Format("{0}&{1}", row_settleOrgId, row_outContactUnit));
                    }

                    if (row_inCustomerId <= 0)
                    {
                        result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                                string.Format(ResManager.LoadKDString("第{0}行转入{1}不能为空", "003192000017777", Kingdee.BOS.Resource.SubSystemType.FIN),
                                    rowIndexked, name), "", ErrorLevel.FatalError));
                    }
                    // Same rule as for batch lines: in the receivable wizard a customer in-unit
                    // that differs from the out unit is queued for the sales info query.
                    if (row_inCustomerId > 0 && !row_inCustomerId.Equals(row_outContactUnit) && MatchWizardFromId.Equals("AR_Write_Off") && row_outContactUnitType.Equals("BD_Customer") && !asst_IdList.Contains(row_inCustomerId))
                    {
                        asst_IdList.Add(row_inCustomerId);
                    }
                    #endregion
                }
            }
            #endregion

            // One query loads seller, sales department and sales group for all collected
            // in-customers; a customer already cached from an earlier pass keeps its first entry.
            if (asst_IdList.Count > 0)
            {
                var selectdataparam = new QueryBuilderParemeter()
                {
                    FormId = "BD_Customer",
                    SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FCUSTID", "FSALDEPTID", "FSALGROUPID", "FSELLER"),
                    FilterClauseWihtKey = string.Format(" FCUSTID in({0}) ", string.Join(",", asst_IdList))
                };


                var cusList = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(base.Context).GetDynamicObjectCollection(base.Context, selectdataparam);

                foreach (var customer in cusList)
                {
                    var curCusotmerId = Convert.ToInt64(((object)customer["FCUSTID"]).ToString());

                    if (!cus_saleInfo_Dic.Keys.Contains(curCusotmerId))
                        cus_saleInfo_Dic.Add(curCusotmerId, customer);
                }

            }
            // An empty list gets 0 so the IN (...) lists built in GetData are never empty.
            if (outCusterIdList.Count <= 0)
            {
                outCusterIdList.Add(0);
            }
            return result;
        }

        private DynamicObjectCollection CreateBatchTempTable(DataTable databatch, string tablekey, string utype, int type)
        {
            // Delegates to CommonServiceHelper.GetWriteOffBatchTableName with the cleaned table,
            // bill form id, contact unit form id and strategy type.
            return CommonServiceHelper.GetWriteOffBatchTableName(base.Context, databatch, tablekey, utype, type);
        }

        /// <summary>
        /// 转销数据设置完成后，检查数据的合法性。如合法，则计算匹配金额。
        /// </summary>
        /// <returns></returns>
        private IOperationResult CheckDateAndSelect()
        {
            // Rates are rebuilt on every attempt to leave the second step, so date or selection
            // changes since the last attempt are picked up.
            _ExchangeRate = null;
            _ExchangeRate = new Dictionary<long, ExchangeRateOutIn>();
            IOperationResult result = new OperationResult();
            DynamicObjectCollection entityRows = this.Model.DataObject["WriteOffDataEntry"] as DynamicObjectCollection;
            // Only ticked rows are checked; having none ticked is an error.
            List<DynamicObject> row = entityRows.Where(x => Convert.ToBoolean(x["FTheIsMatchD"]) == true).ToList();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(row) || row.Count == 0)
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1111",
                    ResManager.LoadKDString("请选择需要转销的单据", "003192000017779", Kingdee.BOS.Resource.SubSystemType.FIN), "", ErrorLevel.FatalError));
                return result;
            }
            foreach (DynamicObject data in row)
            {
                string FNewDateD = Convert.ToString(data["FNewDateD"]);
                string FNewEndDateD = Convert.ToString(data["FNewEndDateD"]);
                bool mDateCheck = true;
                bool mDateCheckEnd = true;
                // Messages number rows by FEntryIdD, the DebitDate key, not by grid position.
                int rowIndexked = Convert.ToInt32(data["FEntryIdD"]);
                // An empty business date skips both later checks; an empty due date or a date
                // before the org's allowed date skips only the rate lookup.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(FNewDateD))
                {
                    mDateCheck = false;
                    mDateCheckEnd = false;
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                   string.Format(ResManager.LoadKDString("第{0}行转入业务日期为空，请重新设置！", "003192000017780", Kingdee.BOS.Resource.SubSystemType.FIN), rowIndexked.ToString()), "", ErrorLevel.FatalError));
                }
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(FNewEndDateD))
                {
                    mDateCheckEnd = false;
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                    string.Format(ResManager.LoadKDString("第{0}行转入到期日为空，请重新设置！", "003192000017781", Kingdee.BOS.Resource.SubSystemType.FIN), rowIndexked.ToString()), "", ErrorLevel.FatalError));
                }
                if (mDateCheck)
                {
                    if (CheckGenDateFalse(rowIndexked, Convert.ToDateTime(data["FNewDateD"])))
                    {
                        mDateCheckEnd = false;
                        result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                        string.Format(ResManager.LoadKDString("第{0}行转入业务日期不能小于对应组织的启用日期或者是结账日期！", "003192000017782", Kingdee.BOS.Resource.SubSystemType.FIN), rowIndexked.ToString()), "", ErrorLevel.FatalError));
                    }
                }
                // Only rows that passed every check get an entry in _ExchangeRate; since any error
                // cancels the step, Match later finds a rate for every ticked row.
                if (mDateCheckEnd)
                {
                    this.GetRowExchangeRate(result, data);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取行汇率
        /// </summary>
        /// <param name="results"></param>
        /// <param name="obj"></param>
        private void GetRowExchangeRate(IOperationResult results, DynamicObject obj)
        {
            bool isPass = true;
            DateTime FNewDateD = Convert.ToDateTime(obj["FNewDateD"]);
            DateTime FNewEndDateD = Convert.ToDateTime(obj["FNewEndDateD"]);
            DateTime FDateD = Convert.ToDateTime(obj["FDateD"]);
            long rowIndexked = Convert.ToInt32(obj["FEntryIdD"]);
            long entrySettleOrgId = DebitDate[rowIndexked].SettOrgId;
            long entryOutContactUnit = Convert.ToInt64(DebitDate[rowIndexked].FieldValues["FCONTACTUNIT"]);
            long entryInContactUnit = Convert.ToInt64(DebitDate[rowIndexked].FieldValues["FINCONTACTUNIT"]);
            long rowInOperatorId = Convert.ToInt64(obj["FBUSINESSERIDD_Id"]);
            long entryInOperatorId = Convert.ToInt64(DebitDate[rowIndexked].FieldValues["FBUSINESSERID"]);

            long rowInDeptId = Convert.ToInt64(obj["FBUSINESSDEPTIDD_Id"]);
            long entryDeptId = Convert.ToInt64(DebitDate[rowIndexked].FieldValues["FBUSINESSDEPTID"]);

            decimal exchageRateOut = 0;
            decimal exchageRateIn = 0;

            // Default currency info is fetched once per settle org and cached in org_JsonObj.
            if (!org_JsonObj.Keys.Contains(entrySettleOrgId))
            {
                org_JsonObj.Add(entrySettleOrgId, CommonServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(base.Context, entrySettleOrgId, 0));
            }
            JSONObject defCurRate = org_JsonObj[entrySettleOrgId];
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(defCurRate))
            {
                isPass = false;
                results.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                string.Format(ResManager.LoadKDString("取不到结算组织[{0}]默认会计政策下默认的本位币，请确认是否设置！", "003192000018162", Kingdee.BOS.Resource.SubSystemType.FIN), DebitDate[rowIndexked].FieldValues["FSETTLEORGID_FName"]), "", ErrorLevel.FatalError));
            }
            // A transfer must change something: the same out and in unit with unchanged department
            // and person is rejected.
            if (entryOutContactUnit == entryInContactUnit && entryDeptId == rowInDeptId && entryInOperatorId == rowInOperatorId)
            {
                isPass = false;
                if (MatchType == "3")
                {
                    results.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                    string.Format(ResManager.LoadKDString("第{0}行销售部门或销售员无变化，不允许转销！", "003192030034945", Kingdee.BOS.Resource.SubSystemType.FIN), rowIndexked.ToString()), "", ErrorLevel.FatalError));
                }
                else
                {
                    results.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                    string.Format(ResManager.LoadKDString("第{0}行采购部门或采购员无变化，不允许转销！", "003192000024426", Kingdee.BOS.Resource.SubSystemType.FIN), rowIndexked.ToString()), "", ErrorLevel.FatalError));
                }
            }

            if (isPass)
            {
                // Org's default currency; compared with the header currency to choose the rate.
                long oldCurId = Convert.ToInt64(defCurRate["FCyForID"]);
                // 外币的汇率类型属性
                long oldExType = Convert.ToInt64(DebitDate[rowIndexked].FieldValues["FEXCHANGETYPE"]);
                // 如果币别相同
                if ((currencyId == oldCurId))
                {
                    // 本位币核算的汇率
                    exchageRateOut = 1m;
                    // 业务交易币核算的汇率
                    exchageRateIn = 1m;
                    // Same currency: both rates are 1.
                    isPass = true;
                }
                else
                {
                    //如果币别不同，取结算组织关联财务组织的当前日期的汇率
                    exchageRateIn = CommonServiceHelper.GetExchangeBusRate(base.Context, currencyId, oldCurId, oldExType, FNewDateD);
                    // Different currencies: the rate is looked up for the new business date, but a
                    // non-zero FEXCHANGERATE on the source bill takes precedence over it.
                    if (DebitDate[rowIndexked].FieldValues.DynamicObjectType.Properties.Contains("FEXCHANGERATE") && Convert.ToDecimal(DebitDate[rowIndexked].FieldValues["FEXCHANGERATE"]) != 0)
                    {
                        exchageRateIn = Convert.ToDecimal(DebitDate[rowIndexked].FieldValues["FEXCHANGERATE"]);
                    }
                }
                // 本位币核算的汇率与业务交易币核算的汇率保持一致
                exchageRateOut = exchageRateIn;


                // 取不到汇率，无法进行转换处理，直接返回
                if (exchageRateIn == 0)
                {
                    // A zero rate means no rate was found for the date, and the row is rejected.
                    isPass = false;
                    results.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, rowIndexked.ToString(),
                    string.Format(ResManager.LoadKDString("第{0}行对应转入业务日期没有设置汇率！", "003192000018163", Kingdee.BOS.Resource.SubSystemType.FIN), rowIndexked.ToString()), "", ErrorLevel.FatalError));
                }
            }
            if (isPass)
            {
                ExchangeRateOutIn exchangeRateOutIn = new ExchangeRateOutIn();
                exchangeRateOutIn.exchageRateOut = exchageRateOut;
                exchangeRateOutIn.exchageRateIn = exchageRateIn;
                // Keyed by FEntryIdD; ResultData reads it back for each ticked row.
                _ExchangeRate.Add(rowIndexked, exchangeRateOutIn);
            }
            return;
        }

        private void GetReturnInfo()
        {
            this.View.GetControl("FReportLabel").Text = string.Empty;
            try
            {
                // _isAllorQuty makes the service call run once per match; later polls only clear
                // the label.
                if (_isAllorQuty)
                {
                    _isAllorQuty = false;
                    MatchServiceHelper.GetReturnInfo(this.View.Context, _matchParas, _results, _recordIds);
                    // When the service produced no operate results but the match had validation
                    // errors, the match result is shown instead.
                    if (_results.OperateResult.Count == 0 && _resultsDo.ValidationErrors.Count > 0)
                    {
                        _results = _resultsDo;
                    }
                }
            }
            catch (Exception err)
            {
                // Exceptions are turned into a validation error on _results rather than thrown.
                _results.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "10",
                    err.Message, "", ErrorLevel.FatalError));
            }
        }
        /// <summary>
        /// 联网检测函数
        /// </summary>
        private bool NetworkControl()
        {
            bool bresult = false;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_AR_WriteOffStencil))
            {
                _AR_WriteOffStencil = new AR_WriteOffStencil(this.View.Model, this.View.Model.DataObject);
            }
            // Checked orgs are those of the ticked rows, so ResultData must have filled
            // settleOrgListSchdule first.
            var settleOrgNetworkCtrl = settleOrgListSchdule.ToList();

            // Both checks run for every org; each org reported busy adds a failed row named after
            // the org in the settings grid.
            Dictionary<long, bool> NetworkCtrlResults = MatchServiceHelper.SpecialNetworkControl(this.View.Context, settleOrgNetworkCtrl, new string[] { _AR_WriteOffStencil.FMatchType });
            OperateResultCollection operateResults = new OperateResultCollection();
            OperateResult operateRow;
            foreach (var networkOrg in NetworkCtrlResults)
            {
                if (networkOrg.Value)
                {
                    LocaleValue name = _AR_WriteOffStencil.WriteOffSetEntryList.Where(r => r.SettleOrgId_Id == networkOrg.Key).Select(r => r.SettleOrgId.Name).FirstOrDefault();
                    operateRow = new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("结算组织【{0}】正在特殊业务核销中！", "003192000011387", Kingdee.BOS.Resource.SubSystemType.FIN), name),
                        Name = ResManager.LoadKDString("转销失败", "003192000017768", Kingdee.BOS.Resource.SubSystemType.FIN),
                        MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                        SuccessStatus = false
                    };
                    operateResults.Add(operateRow);
                }
            }
            NetworkCtrlResults = MatchServiceHelper.MatchNetworkControl(this.View.Context, settleOrgNetworkCtrl, _AR_WriteOffStencil.FMatchType);
            foreach (var networkOrg in NetworkCtrlResults)
            {
                if (networkOrg.Value)
                {
                    LocaleValue name = _AR_WriteOffStencil.WriteOffSetEntryList.Where(r => r.SettleOrgId_Id == networkOrg.Key).Select(r => r.SettleOrgId.Name).FirstOrDefault();
                    operateRow = new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("结算组织【{0}】正在匹配业务核销中！", "003192000024572", Kingdee.BOS.Resource.SubSystemType.FIN), name),
                        Name = ResManager.LoadKDString("转销失败", "003192000017768", Kingdee.BOS.Resource.SubSystemType.FIN),
                        MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                        SuccessStatus = false
                    };
                    operateResults.Add(operateRow);
                }
            }
            // Returns true when any org is busy, which makes Match return false and keeps the
            // wizard on the second step.
            if (operateResults.Count > 0)
            {
                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
                bresult = true;
            }
            return bresult;
        }
        /// <summary>
        /// 取数
        /// </summary>
        private void GetData()
        {
            // Bill query: one direction, today's server date, the settings orgs and out units, the
            // header currency, and the batch lines when there are any.
            MatchParameters matchPara = new MatchParameters()
            {
                MatchType = MatchType,
                BillDirection = "1",
                SelectBillFromId = MatchBillSelect,
                GenBillDate = Convert.ToDateTime(CommonServiceHelper.GetSystemTime(Context).ToShortDateString()),
                SpecialMatch = false,
                WriteOff = true,
                outCustomerId = outCusterIdList,
                settleOrgId = zcOrgList,
                CurrencyId = currencyId,
                MatchRecordType = 1,
                writenoffBatchList = _lastList,
                WriteOffBatch = isWriteOffBatch,
            };

            // FBillList "2" filters pay or receive bills by purpose, pay org, contact unit and
            // settle currency; "4" by settle org, contact unit and currency; any other value by
            // business type ("3" selects the FY type) with customer or supplier chosen by
            // MatchType.
            if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "2")
            {
                if (MatchType == "3")
                {
                    matchPara.FilterString = " AND FPURPOSEID = 20011";//预收款
                }
                else
                {
                    matchPara.FilterString = " AND (FPURPOSEID = 20018 " +//预付款
                        " OR EXISTS(SELECT 1 FROM T_CN_RECPAYPURPOSE SE WHERE SE.FID=FPURPOSEID AND SE.FPAYMENTADVANCE='1' and SE.FFINMANEGEMENT='1' ))";
                }
                matchPara.FilterString += string.Format(" AND FPAYORGID in ({0}) and FCONTACTUNIT in ({1}) AND FSETTLECUR = {2}", string.Join(",", zcOrgList), string.Join(",", outCusterIdList), currencyId);
            }
            else if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "4")
            {
                matchPara.FilterString = string.Format("  AND FSETTLEORGID in ({0}) AND FCONTACTUNIT in ({1})  AND FCURRENCYID = {2}", string.Join(",", zcOrgList), string.Join(",", outCusterIdList), currencyId);
            }
            else
            {
                if (MatchType == "3")
                {
                    if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "3")
                    {
                        matchPara.FilterString = " AND (FBUSINESSTYPE = 'FY' AND FSETACCOUNTTYPE <> '2') ";
                    }
                    else
                    {
                        matchPara.FilterString = " AND (FBUSINESSTYPE = 'BZ' or FBUSINESSTYPE is null or FBUSINESSTYPE = ' ') ";
                    }
                    matchPara.FilterString += string.Format("  AND FSETTLEORGID in ({0}) AND FCUSTOMERID in ({1})  AND FCURRENCYID = {2}", string.Join(",", zcOrgList), string.Join(",", outCusterIdList), currencyId);
                }
                else
                {
                    if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "3")
                    {
                        matchPara.FilterString = " AND (FBUSINESSTYPE = 'FY' AND FSETACCOUNTTYPE <> '2') ";
                    }
                    else
                    {
                        matchPara.FilterString = " AND (FBUSINESSTYPE = 'CG' or FBUSINESSTYPE is null or FBUSINESSTYPE = ' ') ";
                    }
                    matchPara.FilterString += string.Format(" AND FSETTLEORGID in ({0}) AND FSUPPLIERID in ({1})  AND FCURRENCYID = {2}", string.Join(",", zcOrgList), string.Join(",", outCusterIdList), currencyId);

                }
            }

            // Optional date bounds from DataChanged; the upper bound is exclusive and already
            // moved one day on.
            if (FBeginDate != "")
            {
                matchPara.FilterString += string.Format(" AND FDATE>={0}", FBeginDate);
            }
            if (FEndDate != "")
            {
                matchPara.FilterString += string.Format(" AND FDATE<{0}", FEndDate);
            }

            string FDateEntry, sDateSuffix;
            FDateEntry = FWriteOffDataEntry;
            sDateSuffix = DebitSuffix;

            FilterParameter filter = new FilterParameter();

            Dictionary<int, string> selectOrgsDic = null;
            // selectOrgsDic and the filter parameter are passed empty.
            var datas = MatchServiceHelper.GetBillData(this.View.Context, matchPara, filter, ref selectOrgsDic,null);


            // With batch lines the bills are split per line by HandleData and rekeyed 1, 2, 3 and
            // so on; DebitDate then holds the split result.
            if (_lastList.Count > 0 && datas.Count > 0)
            {
                DebitDate = HandleData(datas);
                datas = DebitDate;
            }
            else
            {
                DebitDate = datas;
            }

            // Every loaded bill not already locked is inserted into the network control table, and
            // the inserted ids are remembered for release.
            if (datas != null)
            {
                MatchServiceHelper.OperatedDataToNetControl(this.View.Context, null, this.InsertDataTo_BAS_NETWORKCTRLOBJECT(datas), 1);
            }
            SetEntityDate(FDateEntry, sDateSuffix, datas);
        }

        /// <summary>
        /// 批量处理数据
        /// </summary>
        /// <param name="datas"></param>
        private Dictionary<long, MatchBillData> HandleData(Dictionary<long, MatchBillData> datas)
        {
            Dictionary<long, MatchBillData> result = new Dictionary<long, MatchBillData>();
            List<string> getdatas = new List<string>();

            if (ObjectUtils.IsNullOrEmpty(datas))
            {
                return null;
            }

            //批量核销数据 用到的集合
            List<WriteOffBatch> erroList = new List<WriteOffBatch>();
            int en = 1;

            // Bills are handled once per bill number and contact unit pair; all entries with that
            // bill number are filled from the batch lines for the same bill and out unit, in
            // order.
            foreach (var key in datas.Keys)
            {
                decimal batchFamount = 0;
                decimal batchFSettleAmount = 0;
                Dictionary<long, bool> fidin = new Dictionary<long, bool>();

                if (!getdatas.Contains(string.Format("{0}&{1}", datas[key].BillNo.ToString(), ((object)datas[key].FieldValues["FCONTACTUNIT"]).ToString())))
                {
                    List<MatchBillData> list = datas.Values.Where(p => p.BillNo.Equals(datas[key].BillNo)).ToList();
                    if (!ObjectUtils.IsNullOrEmpty(list) && list.Count > 0)
                    {
                        IEnumerable<WriteOffBatch> writeOffBatch = _lastList.Where(r => r.fbillno.Equals(datas[key].BillNo) &&
                                                                                        r.foutcustomerId.Equals(((object)datas[key].FieldValues["FCONTACTUNIT"]).ToString()));
                        if (writeOffBatch.Count() > 0)
                        {
                            fidin.Clear();
                            foreach (WriteOffBatch writebatch in writeOffBatch)
                            {
                                bool selectzero = true;
                                batchFamount = writebatch.famount;
                                foreach (MatchBillData u in list)
                                {
                                    if (!fidin.ContainsKey(u.EntryId))
                                    {
                                        fidin.Add(u.EntryId, true);
                                        batchFSettleAmount = 0;
                                    }
                                    if (fidin[u.EntryId])
                                    {
                                        // The loop body always ends with break, so each pass
                                        // writes exactly one output row for the current entry;
                                        // negative lines compare absolute values.
                                        while (writebatch.famount < 0 ? Math.Abs(batchFamount) > 0 : batchFamount > 0)
                                        {
                                            // Output rows copy the bill data at datas[key] and
                                            // overwrite entry-level fields from u; FENTRYID
                                            // becomes the running number en and FSRCROWID keeps
                                            // the source entry id.
                                            result.Add(en, ObjectUtils.CreateCopy(datas[key]) as MatchBillData);
                                            result[en].FieldValues["FENTRYID"] = en;
                                            result[en].FieldValues["FSRCROWID"] = u.EntryId;
                                            result[en].FieldValues["FMATERIALID"] = u.FieldValues["FMATERIALID"];
                                            result[en].FieldValues["FTHEMATCHAMOUNT"] = u.FieldValues["FTHEMATCHAMOUNT"];
                                            result[en].FieldValues["FMATCHAMOUNT"] = u.FieldValues["FMATCHAMOUNT"];
                                            result[en].FieldValues["FNOTMATCHAMOUNT"] = u.FieldValues["FNOTMATCHAMOUNT"];
                                            result[en].FieldValues["FMAXMATCHAMOUNT"] = u.FieldValues["FMAXMATCHAMOUNT"];
                                            result[en].FieldValues["FALLAMOUNTFOR"] = u.FieldValues["FALLAMOUNTFOR"];
                                            result[en].FieldValues["FMATCHRECORDAMOUNT"] = u.FieldValues["FMATCHRECORDAMOUNT"];
                                            result[en].FieldValues["FINCONTACTUNIT"] = writebatch.fincustomerId;
                                            result[en].FieldValues["FINCONTACTUNIT_FNAME"] = writebatch.fincustomerName;
                                            // 核销的批注
                                            result[en].FieldValues["FREMARK"] = writebatch.fremark;
                                            // 转入客户不同时带出其销售部门、销售员和销售组
                                            if (writebatch.foutcustomerId != writebatch.fincustomerId && ((object)u.FieldValues["FCONTACTUNITTYPE"]).Equals("BD_Customer") && !string.IsNullOrWhiteSpace(writebatch.fincustomerId) && cus_saleInfo_Dic.Keys.Contains(Convert.ToInt64(writebatch.fincustomerId)))
                                            {
                                                // A differing customer in-unit takes its seller,
                                                // sales department and sales group from the cached
                                                // customer row.
                                                result[en].FieldValues["FBUSINESSERID"] = cus_saleInfo_Dic[Convert.ToInt64(writebatch.fincustomerId)]["FSELLER"];
                                                result[en].FieldValues["FBUSINESSDEPTID"] = cus_saleInfo_Dic[Convert.ToInt64(writebatch.fincustomerId)]["FSALDEPTID"];
                                                result[en].FieldValues["FBUSINESSGROUPID"] = cus_saleInfo_Dic[Convert.ToInt64(writebatch.fincustomerId)]["FSALGROUPID"];
                                            }
                                            //如果是负债 第一步：因为同个载入批量文件中 有一个明细和这个明细的几行记录 用单号+客户分组判断 第二步：取出这个集合中所有的基本货币之和  第三步： 然后循环判断 这些行所核销的总数 和 同一单号同一客户总数  之间的差额
                                            if (writebatch.famount < 0 ? Math.Abs(batchFamount) >= Math.Abs(Convert.ToDecimal(u.FieldValues["FTHEMATCHAMOUNT"])) - Math.Abs(batchFSettleAmount) : batchFamount >= Convert.ToDecimal(u.FieldValues["FTHEMATCHAMOUNT"]) - batchFSettleAmount)
                                            {
                                                // The line covers the rest of this entry: take all
                                                // of it, close the entry, and carry the remainder to
                                                // the next entry.
                                                fidin[u.EntryId] = false;
                                                result[en].FieldValues["FTHEMATCHAMOUNT"] = Convert.ToDecimal(u.FieldValues["FTHEMATCHAMOUNT"]) - batchFSettleAmount;
                                                batchFamount = batchFamount - (Convert.ToDecimal(u.FieldValues["FTHEMATCHAMOUNT"]) - batchFSettleAmount);
                                                selectzero = batchFamount != 0;
                                                batchFSettleAmount = batchFSettleAmount + Convert.ToDecimal(result[en].FieldValues["FTHEMATCHAMOUNT"]);
                                                en++;
                                                break;
                                            }
                                            else
                                            {
                                                // The line ends inside this entry: take what is left
                                                // of the line and stop.
                                                result[en].FieldValues["FTHEMATCHAMOUNT"] = batchFamount;
                                                batchFamount = 0;
                                                selectzero = false;
                                                batchFSettleAmount = batchFSettleAmount + Convert.ToDecimal(result[en].FieldValues["FTHEMATCHAMOUNT"]);
                                                en++;
                                                break;

                                            }

                                        }
                                        // Once the line is used up, the remaining entries are left
                                        // for the next line.
                                        if (writebatch.famount < 0 ? batchFamount >= 0 : batchFamount <= 0)
                                        {
                                            break;
                                        }
                                    }
                                }

                                //集合中的值都转销了之后 发现还有剩余 => 生成的转销记录超过了基本货币可转销的最大金额 记录该行并报错
                                if (selectzero)
                                {
                                    // A line with an amount left after every entry is exhausted is
                                    // reported and later removed from _lastList; output rows
                                    // already written for it remain in the result.
                                    erroList.Add(writebatch);
                                    this.BatchResults.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "0", string.Format(ResManager.LoadKDString("单据编号为{0},转出往来单位为{1},转入往来单位为{2}的单据设置的转销金额已超过该单据可转销的最大金额", "003192000021448", Kingdee.BOS.Resource.SubSystemType.FIN), writebatch.fbillno, writebatch.foutcustomerId, writebatch.fincustomerId), "", ErrorLevel.FatalError));

                                }

                            }

                        }

                    }
                    // Marks the pair as done so other entry keys of the same bill are skipped.
                    getdatas.Add(string.Format("{0}&{1}", datas[key].BillNo.ToString(), ((object)datas[key].FieldValues["FCONTACTUNIT"]).ToString()));
                }

            }

            // 合并的数据超过其本身的金额 会删除对应的数据
            if (erroList.Count > 0)
            {
                // Lines that could not be placed in full are removed, and Match passes on only the
                // remaining list.
                foreach (var ws in erroList)
                {
                    this._lastList.Remove(ws);
                }
            }
            return result;
        }



        /// <summary>
        /// 创建联网控制临时表结构
        /// </summary>
        private System.Data.DataTable CreateTable_BAS_NETWORKCTRLOBJECT()
        {
            // Column layout of the network control table; every value is stored as a string.
            return new System.Data.DataTable("T_BAS_NETWORKCTRLOBJECT")
            {
                Columns =
            {
            {"FID",typeof(String)},
            {"FNUMBER",typeof(String)},
            {"FMETAOBJECTID",typeof(String)},
            {"FOPERATIONID",typeof(String)},
            {"FTYPE",typeof(String)},
            {"FSTART",typeof(String)},
            {"FISDEFAULT",typeof(String)}
            }
            };
        }

        /// <summary>
        /// 查询后的数据插入到 T_BAS_NETWORKCTRLOBJECT
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private System.Data.DataTable InsertDataTo_BAS_NETWORKCTRLOBJECT(Dictionary<long, MatchBillData> datas)
        {
            //创建数据表结果
            System.Data.DataTable dt = CreateTable_BAS_NETWORKCTRLOBJECT();
            List<string> billsValueInNetControl = new List<string>();
            System.Data.DataRow dr = null;
            // Ids already in the network control table are fetched once; each bill is added at
            // most once, keyed BillId_FromId, e.g. bill 1001 of AR_receivable gives
            // 1001_AR_receivable.
            string existedBillNo = this.GetALLNetControlBillNo();
            foreach (var s in datas.Values)
            {
                if (!billsValueInNetControl.Contains(s.BillId + "_" + s.FromId)
                    && !existedBillNo.Contains(s.BillId + "_" + s.FromId))
                {
                    billsValueInNetControl.Add(s.BillId + "_" + s.FromId);
                    dr = dt.NewRow();
                    dr["FID"] = s.BillId + "_" + s.FromId;
                    // These fixed values mark the row as a match lock record of type 100, which
                    // GetALLNetControlBillNo and DeleteRecordFromNetControl filter on.
                    dr["FNUMBER"] = "Match";
                    dr["FMETAOBJECTID"] = "ARAP_MatchLockRecord_Temp";
                    dr["FOPERATIONID"] = "Match";
                    dr["FTYPE"] = "100";
                    dr["FSTART"] = "1";
                    dr["FISDEFAULT"] = "0";
                    dt.Rows.Add(dr.ItemArray);
                }
            }
            // Remembers exactly the ids inserted by this form so only they are deleted later.
            _netControlIds.AddRange(billsValueInNetControl);
            return dt;
        }
        /// <summary>
        /// 获取临时表中存在的单据单号
        /// </summary>
        /// <returns></returns>
        private string GetALLNetControlBillNo()
        {
            // Reads all lock ids of this kind as one string returned by the service; the caller
            // tests membership with string Contains.
            string strSQL = "SELECT FID " +
                            " FROM  T_BAS_NETWORKCTRLOBJECT " +
                            " where  FMETAOBJECTID ='ARAP_MatchLockRecord_Temp' and FTYPE='100'";
            return NetControlServiceHelper.GetZXRecordBillNOFromNetControl(base.Context, strSQL, null);
        }

        /// <summary>
        /// 当核销后列表未关闭，但是核销后的记录都已删除，
        /// 则需要删除对应临时表里面的记录
        /// </summary>
        private void DeleteRecordFromNetControl()
        {
            // Removes only the locks this form added.
            if (_netControlIds.Count <= 0)
            {
                return;
            }
            // Ids are quoted and joined, e.g. 1001_AR_receivable and 1002_AR_receivable give
            // ('1001_AR_receivable','1002_AR_receivable').
            string strSQL = string.Format("DELETE T_BAS_NETWORKCTRLOBJECT where FMETAOBJECTID='ARAP_MatchLockRecord_Temp' and FTYPE='100' and FID in ('{0}')", string.Join("','", _netControlIds));
            MatchServiceHelper.OperatedDataToNetControl(this.View.Context, strSQL, null, 0);
            _netControlIds.Clear();
        }

        /// <summary>
        /// 右下关闭时删除临时表中记录
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Only releases locks once the first step has loaded bills.
            if (isDelHXRecordOfNetControl)
            {
                this.DeleteRecordFromNetControl();
            }
        }

        /// <summary>
        /// 应收会计分录绑定数据
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="entitySuffix"></param>
        /// <param name="datas"></param>
        private void SetEntityDate(string entityKey, string entitySuffix, Dictionary<long, MatchBillData> datas)
        {
            if (datas == null)
            {
                return;
            }
            // Clears the grid first; rows are re-created from datas between BeginIniti and
            // EndIniti.
            this.View.Model.DeleteEntryData(entityKey);
            int row = 0;
            this.View.Model.BeginIniti();
            DynamicObjectCollection entityRows = this.Model.DataObject["WriteOffSetEntry"] as DynamicObjectCollection;
            FTheMatchAmountTOTAL = 0;
            FNOTMatchAmountTOTAL = 0;
            Dictionary<string, Dictionary<long, DynamicObject>> cacheData = new Dictionary<string, Dictionary<long, DynamicObject>>();
            // Preloads the base-data objects of the sellers and sales departments in
            // cus_saleInfo_Dic so rows can show them without a lookup per row; cacheData is keyed
            // by the grid field name, FBUSINESSERID or FBUSINESSDEPTID.
            foreach (var showbase in this.showBaseField)
            {
                BaseDataField basefield = this.View.Model.BillBusinessInfo.GetField(showbase) as BaseDataField;
                if (basefield != null)
                {
                    string modelname = showbase;
                    string suffSaleinfo = showbase;
                    if (showbase.Equals("FSALEDEPTID"))
                    {
                        modelname = "FBUSINESSDEPTID";
                        suffSaleinfo = "FSALDEPTID";
                    }
                    if (showbase.Equals("FSALEERID"))
                    {
                        modelname = "FBUSINESSERID";
                        suffSaleinfo = "FSELLER";
                    }
                    List<object> strings = new List<object>();
                    foreach (var Saleinfo in this.cus_saleInfo_Dic.Keys)
                    {
                        if (!strings.Contains(cus_saleInfo_Dic[Saleinfo][suffSaleinfo]))
                        {
                            strings.Add(cus_saleInfo_Dic[Saleinfo][suffSaleinfo]);
                        }
                    }

                    if (strings.Count > 0)
                    {
                        var dyObjs = BusinessDataServiceHelper.LoadFromCache(Context, strings.ToArray(), basefield.RefFormDynamicObjectType);
                        if (dyObjs != null && dyObjs.Count() > 0)
                        {
                            cacheData.Add(modelname, new Dictionary<long, DynamicObject>());
                            foreach (var obj in dyObjs)
                            {
                                cacheData[modelname].AddWithoutExists(Convert.ToInt64(obj["Id"]), obj);
                            }
                        }

                    }

                }
            }
            foreach (var d in datas)
            {
                long settleorgId = d.Value.SettOrgId;
                // Bills are matched with settings rows by pay org for FBillList "2" and by settle
                // org otherwise.
                if (((object)this.View.Model.DataObject["FBillList"]).ToString() == "2")
                {
                    settleorgId = Convert.ToInt64(d.Value.FieldValues["FPAYORGID"]);
                }
                long outcontactUnit = d.Value.Contacts;//转出往来单位
                //核销时,如果选择了批量核销则按照数据填写的分空逐行添加数据
                if (isWriteOffBatch)
                {
                    // Batch mode: every bill, already split by HandleData, gets its own grid row.
                    SelectReverse(d.Value);
                    this.View.Model.CreateNewEntryRow(entityKey);
                    this.View.Model.SetValue("FEntryId" + entitySuffix, d.Key, row);
                    foreach (var field in this.Configs)
                    {
                        string complieKey = field.FieldName + entitySuffix;
                        //客户相同 员工则需要获取转出往来单位的员工!部门属性 设置转入往来单位的信息 收付组织则设置到流水表下面的收付组织
                        if (d.Value.FieldValues["FCONTACTUNIT"] != d.Value.FieldValues["FINCONTACTUNIT"] && ((object)d.Value.FieldValues["FCONTACTUNITTYPE"]).Equals("BD_Customer"))
                        {
                            // Business department and person are set from the preloaded object
                            // when cached; otherwise they go through SetRowDate like any other
                            // field.
                            if (field.FieldName.Equals("FBUSINESSDEPTID") || field.FieldName.Equals("FBUSINESSERID"))
                            {
                                if (cacheData.Keys.Contains(field.FieldName) && cacheData[field.FieldName].Keys.Contains(Convert.ToInt64(d.Value.FieldValues[field.FieldName])))
                                {
                                    this.View.Model.SetValue(complieKey + "_Id", d.Value.FieldValues[field.FieldName], row);
                                    this.View.Model.SetValue(complieKey, cacheData[field.FieldName][Convert.ToInt64(d.Value.FieldValues[field.FieldName])], row);
                                    continue;
                                }

                            }
                        }
                        this.SetRowDate(complieKey, field.FieldName, field.ShowName, row, d.Value.FieldValues);
                    }
                    row++;
                }
                else
                {
                    //和当前选择的客户 往来类型 收付组织相同的数据，则对象不创建新行赋值数据，否则创建行后设置值
                    DynamicObject rows = entityRows.Where(x => Convert.ToInt64(x["SettleOrgId_Id"]).Equals(settleorgId) &&
                           Convert.ToInt64(x["OutCustomerId_Id"]).Equals(outcontactUnit)).FirstOrDefault();
                    // Normal mode: a bill gets a row only when a settings row has the same org and
                    // out unit; its in unit and name come from that settings row, the name in the
                    // user's locale.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rows))
                    {
                        //设置转入往来单位
                        bool isFromCustomer = false;

                        long incontactUnit = Convert.ToInt64(rows["InCustomerId_Id"]);//转入往来单位

                        long outcontactUnitrow = Convert.ToInt64(rows["OutCustomerId_Id"]);

                        string rowsontacttype = ((object)rows["CONTACTUNITTYPE"]).ToString();

                        DynamicObject inContactUnitObject = rows["InCustomerId"] as DynamicObject;
                        string inCustomerName = (inContactUnitObject["Name"] as LocaleValue)[this.Context.UserLocale.LCID];

                        d.Value.FieldValues["FINCONTACTUNIT"] = incontactUnit;
                        d.Value.FieldValues["FINCONTACTUNIT_FNAME"] = inCustomerName;

                        //新增 客户不同时 和 选择行不同时 设置为客户对应的部门和员工和组织
                        if (outcontactUnitrow != incontactUnit && rowsontacttype.Equals("BD_Customer") && cus_saleInfo_Dic.Keys.Contains(incontactUnit))
                        {
                            // A different customer in-unit with cached sales info replaces the
                            // bill's business person, department and group with the customer's.
                            isFromCustomer = true;
                            d.Value.FieldValues["FBUSINESSERID"] = cus_saleInfo_Dic[incontactUnit]["FSELLER"];
                            d.Value.FieldValues["FBUSINESSDEPTID"] = cus_saleInfo_Dic[incontactUnit]["FSALDEPTID"];
                            d.Value.FieldValues["FBUSINESSGROUPID"] = cus_saleInfo_Dic[incontactUnit]["FSALGROUPID"];
                        }

                        SelectReverse(d.Value);
                        this.View.Model.CreateNewEntryRow(entityKey);
                        this.View.Model.SetValue("FEntryId" + entitySuffix, d.Key, row);
                        foreach (var field in this.Configs)
                        {
                            string complieKey = field.FieldName + entitySuffix;
                            if (field.FieldName.Equals("FBUSINESSDEPTID") || field.FieldName.Equals("FBUSINESSERID"))
                            {
                                if (cacheData.Keys.Contains(field.FieldName))
                                {
                                    if (isFromCustomer && cacheData[field.FieldName].Keys.Contains(Convert.ToInt64(d.Value.FieldValues[field.FieldName])))
                                    {

                                        this.View.Model.SetValue(complieKey + "_Id", d.Value.FieldValues[field.FieldName], row);
                                        this.View.Model.SetValue(complieKey, cacheData[field.FieldName][Convert.ToInt64(d.Value.FieldValues[field.FieldName])], row);
                                        continue;
                                    }
                                }
                            }
                            this.SetRowDate(complieKey, field.FieldName, field.ShowName, row, d.Value.FieldValues);

                        }
                        row++;
                    }
                    else
                    {
                        // Bills without a matching settings row get no grid row but still count in
                        // the totals below.
                        SelectReverse(d.Value);
                    }
                }
                // Totals cover every loaded bill, not only those shown in the grid.
                FTheMatchAmountTOTAL = FTheMatchAmountTOTAL + Convert.ToDecimal(d.Value.FieldValues["FTheMatchAmount"]);
                FNOTMatchAmountTOTAL = FNOTMatchAmountTOTAL + Convert.ToDecimal(d.Value.FieldValues["FNOTMatchAmount"]);

            }
            this.View.Model.SetValue("FNOTMatchAmount", FNOTMatchAmountTOTAL);
            this.View.UpdateView("FNOTMatchAmount");
            this.View.Model.EndIniti();
            this.View.UpdateView(entityKey);
        }

        /// <summary>
        /// 是否选择当前行
        /// </summary>
        /// <param name="data">核销数据包</param>
        protected virtual void SelectReverse(MatchBillData data)
        {
            // Every loaded bill starts unticked; the user ticks rows in the grid.
            data.FieldValues["FTheIsMatch"] = "0";
        }
        /// <summary>
        /// 设置往来类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        private void SetContatunitTypeValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Writes the display name of the contact unit type rather than its id.
            this.View.Model.SetValue(key, data[fieldName + "_FName"], row);
        }

        /// <summary>
        /// 设置往来类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        private void SetContatunitTypeValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            entryData[key] = data[fieldName + "_FName"];
        }
        /// <summary>
        /// 设置往来单位
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        private void SetOtherContatunitValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Shows the field's own value, or the contact unit name when it is blank.
            string value = ((object)data[fieldName]).ToString();
            if (string.IsNullOrWhiteSpace(value))
            {
                this.View.Model.SetValue(key, data["FCONTACTUNIT_FName"], row);
            }
            else
            {
                this.View.Model.SetValue(key, value, row);
            }
        }

        protected void SetUniversalFieldScale(string key, int row, short sacle)
        {
            // Applies the scale to the editor of one cell; the editor's appearance must be a
            // DecimalFieldAppearance or the cast throws InvalidCastException.
            DecimalFieldAppearance decimalControl = (DecimalFieldAppearance)View.GetFieldEditor<FieldEditor>(key, row).ControlAppearance;
            View.StyleManager.SetScale(decimalControl, sacle);
        }
        /// <summary>
        /// 设置金额字段格式和值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        protected void SetAmountValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Digits come from the bill's FAmountDigits, or FSettleAmountDigits for FBillList "2";
            // the same digits become the cell's display scale.
            short amountDigits = Convert.ToInt16(data["FAmountDigits"]);
            if (((object)this.View.Model.DataObject["FBillList"]).ToString() == "2")
            {
                amountDigits = Convert.ToInt16(data["FSettleAmountDigits"]);
            }
            var value = this.GetValueWithScale(data[fieldName], amountDigits);
            this.View.Model.SetValue(key, value, row);
            this.View.Model.SetValue(key, data[fieldName], row);
            SetUniversalFieldScale(key, row, amountDigits);
        }
        /// <summary>
        /// 设置金额字段格式和值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="entryData"></param>
        protected void SetAmountValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            decimal amountVal = Convert.ToDecimal(this.GetValueWithScale(data[fieldName], Convert.ToInt16(data["FAmountDigits"])));
            entryData[key] = amountVal;
            entryData[key] = data[fieldName];
        }
        /// <summary>
        /// 往来单位设置
        /// </summary>
        private void SetOtherContatunitValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            string value = ((object)data[fieldName]).ToString();
            if (string.IsNullOrWhiteSpace(value))
            {
                entryData[key] = data["FCONTACTUNIT_FName"];
            }
            else
            {
                entryData[key] = value;
            }
        }
        /// <summary>
        /// 业务到期日判断
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        private void SetEndDateValue(string key, string fieldName, DynamicObject data, int row)
        {
            // A date in year 1900 is not written, leaving the cell empty.
            if (Convert.ToDateTime(data[fieldName]).Year != 1900)
            {
                this.View.Model.SetValue(key, data[fieldName], row);
            }
        }

        /// <summary>
        /// 业务到期日判断
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <param name="entryData"></param>
        private void SetEndDateValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            // Same year-1900 rule as the row variant, writing into an entry object instead of a
            // grid row.
            if (Convert.ToDateTime(data[fieldName]).Year != 1900)
            {
                entryData[key] = data[fieldName];
            }
        }

        /// <summary>
        /// 设置行数据
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="fieldName"></param>
        /// <param name="showName"></param>
        /// <param name="row"></param>
        /// <param name="data"></param>
        protected void SetRowDate(string fieldKey, string fieldName, string showName, int row, DynamicObject data)
        {
            Action<string, string, DynamicObject, int> action = null;
            // A writer registered in SetFieldValue takes over; otherwise the value is copied from
            // the bill data.
            if (this.SetFieldValue.TryGetValue(fieldName, out action))
            {
                SetFieldValue[fieldName](fieldKey, fieldName, data, row);
            }
            else
            {
                // Apart from the business fields, a ShowName redirects the read to
                // FieldName_ShowName, e.g. config X with ShowName Y reads X_Y.
                if (!fieldName.Equals("FBUSINESSDEPTID") && !fieldName.Equals("FBUSINESSERID") && !fieldName.Equals("FBUSINESSORGID") && !fieldName.Equals("FBUSINESSGROUPID"))
                {
                    fieldName = string.IsNullOrWhiteSpace(showName) ? fieldName : fieldName + "_" + showName;
                }
                if (fieldName.Equals("FNOTMatchAmount", StringComparison.OrdinalIgnoreCase) ||
                    fieldName.Equals("FTheMatchAmount", StringComparison.OrdinalIgnoreCase) ||
                    fieldName.Equals("FALLAMOUNTFOR", StringComparison.OrdinalIgnoreCase))
                {
                    var value = this.GetValueWithScale(data[fieldName], Convert.ToInt16(data["FAmountDigits"]));
                    this.View.Model.SetValue(fieldKey, value, row);
                }
                this.View.Model.SetValue(fieldKey, data[fieldName], row);
            }
        }
        /// <summary>
        /// 格式化即将赋值的值
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="sacle"></param>
        /// <returns></returns>
        protected object GetValueWithScale(object oldValue, short sacle)
        {
            // Empty input gives the string "0"; otherwise FINCommonFunc formats the value to the
            // given scale, and either way the result is a string.
            string newValue = "0";
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldValue))
            {
                return newValue;
            }
            newValue = FINCommonFunc.GetAmountValueWithScale(oldValue, sacle);
            return newValue;
        }
        #endregion
        #region 权限检查
        protected bool CheckPerssionViewByID(string periMissionFormID)
        {
            string strformId = periMissionFormID;
            // Checks a fixed permission item on the given form id under the opening subsystem and
            // returns whether it passed.
            string strpermItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            BusinessObject busObj = new BusinessObject();
            busObj.Id = strformId;
            busObj.SubSystemId = this.View.OpenParameter.SubSystemId;
            busObj.PermissionControl = 1;
            var authIdResult = PermissionServiceHelper.FuncPermissionAuth(base.Context, busObj, strpermItemId);
            return authIdResult.Passed;
        }

        #endregion
        #region 其他
        /// <summary>
        /// 添加结算组织
        /// </summary>
        /// <param name="orgs">组织Id</param>
        /// <param name="filterPara">过滤参数</param>
        private void AddSettOrgs(List<long> orgs, FilterParameter filterPara)
        {
            // Reads the comma-separated FSETTLEORGID custom filter and adds ids not yet present; a
            // null parameter leaves the list unchanged.
            if (filterPara == null)
            {
                return;
            }
            var setOrgs = filterPara.CustomFilter["FSETTLEORGID"].ToString();
            var arrOrgs = setOrgs.Split(',');
            foreach (var s in arrOrgs)
            {
                var orgId = Convert.ToInt64(s);
                if (!orgs.Any(p => p == orgId))
                {
                    orgs.Add(orgId);
                }
            }
        }

        private bool GetResultPara()
        {
            // Builds one parameter set per settings org and returns true.
            this._matchParas = new List<MatchParameters>();
            bool bresult = false;
            MatchParameters mp;
            foreach (long org in zcOrgList)
            {
                mp = new MatchParameters();
                mp.SettOrgId = org;
                mp.MatchType = MatchType;
                mp.BillDirection = "1";
                mp.SelectBillFromId = MatchBillSelect;
                mp.GenBillDate = Convert.ToDateTime(CommonServiceHelper.GetSystemTime(Context).ToShortDateString());
                mp.SpecialMatch = false;
                mp.WriteOff = true;
                mp.outCustomerId = outCusterIdList;
                mp.CurrencyId = currencyId;
                mp.UserId = this.View.Context.UserId;
                mp.MatchFromId = this.View.Model.BusinessInfo.GetForm().Id;
                this._matchParas.Add(mp);

            }
            bresult = true;
            return bresult;

        }
        /// <summary>
        /// 转销处理
        /// </summary>
        private bool Match()
        {
            try
            {
                // Reset per run; ResultData fills settleOrgListSchdule from the ticked rows.
                settleOrgListSchdule = new List<long>();
                this._results = new OperationResult();
                this._resultsDo = new OperationResult();
                List<Dictionary<long, MatchBillData>> datas = new List<Dictionary<long, MatchBillData>>();
                IOperationResult resultsCheck = new OperationResult();
                if (DebitDate != null)
                {
                    // Copies grid edits back into DebitDate; this must happen before
                    // NetworkControl, which checks the orgs collected here.
                    this.ResultData(DebitDate, this.FWriteOffDataEntry, this.DebitSuffix, resultsCheck);
                    datas.Add(DebitDate);
                }
                //如果数据为空，直接返回
                if (datas.Count == 0)
                {
                    // No bills loaded: returns true, so the wizard still goes on to the progress
                    // step with nothing matched.
                    return true;
                }
                // Any org already busy under network control aborts the run before the match
                // service is called.
                if (NetworkControl())
                {
                    return false;
                }
                //设置核销方案
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_AR_WriteOffStencil))
                {
                    _AR_WriteOffStencil = new AR_WriteOffStencil(this.View.Model, this.View.Model.DataObject);

                }
                // Schedule rows from an earlier run are removed before SetScheduleValue adds fresh
                // ones.
                this._AR_WriteOffStencil.FMatchScheduleList.Clear();
                if (this._AR_WriteOffStencil.FMatchScheduleList.Count > 0)
                {
                    this._AR_WriteOffStencil.FMatchScheduleList.RemoveAt(0);
                }
                this._matchParas = new List<MatchParameters>();
                // One parameter set covers all settle orgs; MatchMethodID 40 is sent as is.
                MatchParameters mp = new MatchParameters();
                mp.settleOrgId = zcOrgList;
                mp.MatchType = MatchType;
                mp.BillDirection = "1";
                mp.SelectBillFromId = MatchBillSelect;
                mp.GenBillDate = Convert.ToDateTime(CommonServiceHelper.GetSystemTime(Context).ToShortDateString());
                mp.SpecialMatch = false;
                mp.WriteOff = true;
                mp.outCustomerId = outCusterIdList;
                mp.CurrencyId = currencyId;
                mp.UserId = this.View.Context.UserId;
                mp.MatchFromId = this.View.Model.BusinessInfo.GetForm().Id;
                mp.MatchMethodID = 40;
                //获取批量转销的标识
                mp.BatchGeneRecord = ((DynamicObject)this.View.Model.DataObject).GetValue<bool>("FBatchGeneRecord", false);
                mp.SelectedBillType = Convert.ToString(this.View.Model.DataObject["FBillList"]);
                mp.transferMode = Convert.ToString(this.View.Model.DataObject["TransferMode"]);
                mp.isWriteOffExpense = (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "3");
                mp.WriteOffBatch = isWriteOffBatch;
                mp.writenoffBatchList = _lastList;

                //将校验的数据合并到一个result里面去
                var _results = MatchServiceHelper.WriteOffMatch(this.View.Context, mp, datas);
                _results.ValidationErrors.AddRange(resultsCheck.ValidationErrors);
                this._resultsDo = _results;

                //写入进度条数据
                SetScheduleValue();
                this._matchParas.Add(mp);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A service communication failure shows an error and keeps the wizard on the
                // second step.
                this.View.ShowErrMessage(ResManager.LoadKDString("转销失败", "003192000017768", Kingdee.BOS.Resource.SubSystemType.FIN));
                return false;
            }
            catch (Exception err)
            {
                throw err;
            }
            return true;
        }
        /// <summary>
        /// 设置方案值
        /// </summary>
        private void SetScheduleValue()
        {
            // One schedule row per org of the ticked rows, started at 50.
            foreach (var org in settleOrgListSchdule)
            {
                var entryType = this.View.Model.BusinessInfo.GetEntity(MatchSchedule).DynamicObjectType;
                AR_WriteOffStencil.FMatchSchedule fMatchSchdule = null;
                fMatchSchdule = new AR_WriteOffStencil.FMatchSchedule(this.View.Model, new DynamicObject(entryType));
                this._AR_WriteOffStencil.FMatchScheduleList.Add(fMatchSchdule);
                fMatchSchdule.FSettOrgId_Id = org;
                fMatchSchdule.FSchedule = 50;//初始化 避免数据更新而进度条没更新

            }
            this.View.UpdateView(MatchSchedule);
        }

        /// <summary>
        /// 设置转销金额
        /// </summary>
        private void ResultData(Dictionary<long, MatchBillData> datas, string enrtyKey, string suffix, IOperationResult result)
        {
            // Always reads WriteOffDataEntry, whatever enrtyKey was passed.
            enrtyKey = "WriteOffDataEntry";
            DynamicObjectCollection entityRows = this.Model.DataObject[enrtyKey] as DynamicObjectCollection;
            foreach (DynamicObject mr in entityRows)
            {
                long entryId = Convert.ToInt64(mr["FEntryId" + suffix]);
                // Each grid row is matched to its bill by FEntryIdD; rows and bills come from the
                // same load.
                var data = datas[entryId];
                data.TheIsMatch = Convert.ToBoolean(mr["FTheIsMatch" + suffix]);
                // In batch mode the in-customer came with the batch line; otherwise it is looked
                // up in the settings grid.
                data.FInCustomerId = isWriteOffBatch ? Convert.ToInt64(data.FieldValues["FINCONTACTUNIT"]) : GetSetEntryValue(mr, suffix, "FInCustomerId");
                data.FNewDate = Convert.ToDateTime(mr["FNewDate" + suffix]);
                data.FNewEndDate = Convert.ToDateTime(mr["FNewEndDate" + suffix]);
                data.FRemark = Convert.ToString(mr["FRemark" + suffix]);
                data.FieldValues["FBUSINESSDEPTID"] = mr["FBUSINESSDEPTIDD_Id"];
                data.FieldValues["FBUSINESSERID"] = mr["FBUSINESSERIDD_Id"];
                data.FieldValues["FBUSINESSORGID"] = mr["FBUSINESSORGIDD"];
                data.FieldValues["FBUSINESSGROUPID"] = mr["FBUSINESSGROUPIDD"];
                // Ticked rows register their org for scheduling and get the rates stored by
                // CheckDateAndSelect.
                if (data.TheIsMatch)
                {
                    if (!settleOrgListSchdule.Contains(data.SettOrgId))
                    {
                        settleOrgListSchdule.Add(data.SettOrgId);
                    }
                    data.ExchangeRateOut = _ExchangeRate[entryId].exchageRateOut;
                    data.ExchangeRateIn = _ExchangeRate[entryId].exchageRateIn;
                }
                // Amounts are copied last through the virtual ResultRowData.
                ResultRowData(data, mr, suffix);
            }
        }
        /// <summary>
        /// 获取分录值
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="suffix"></param>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        private long GetSetEntryValue(DynamicObject billData, string suffix, string FieldName)
        {
            string enrtyKey = "WriteOffSetEntry";

            long sourceEntryId = 0;

            DynamicObjectCollection entityRows = this.Model.DataObject[enrtyKey] as DynamicObjectCollection;

            // The grid row's org and out unit columns hold names; the settings row is found by
            // comparing names, and its in-customer id is returned, or 0 when no row matches.
            string strSettleOrg = Convert.ToString(billData["FSETTLEORGID" + suffix]);
            string strContactUnit = Convert.ToString(billData["FCONTACTUNIT" + suffix]);

            sourceEntryId = Convert.ToInt64(entityRows.Where(r => Convert.ToString(((DynamicObject)r["SettleOrgId"])["Name"])
                == strSettleOrg && Convert.ToString(((DynamicObject)r["OutCustomerId"])["Name"]) == strContactUnit)
                .Select(r => r["InCustomerId_ID"]).FirstOrDefault());

            return sourceEntryId;
        }

        /// <summary>
        /// 设置数据赋值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="enrtyData"></param>
        /// <param name="suffix"></param>
        protected virtual void ResultRowData(MatchBillData data, DynamicObject enrtyData, string suffix)
        {
            // Only the current and maximum transfer amounts are copied back into the bill data.
            data.FieldValues["FTheMatchAmount"] = enrtyData["FTheMatchAmount" + suffix];
            data.FieldValues["FMaxMatchAmount"] = enrtyData["FMaxMatchAmount" + suffix];
        }

        /// <summary>
        /// 设置到期日显示状态
        /// </summary>
        private void SetEndDateVisible()
        {
            var endDateControl = this.View.LayoutInfo.GetControlAppearance("FEndDateD");
            var newEndDateControl = this.View.LayoutInfo.GetControlAppearance("FNewEndDateD");
            // Due-date columns are hidden for FBillList "2" and shown otherwise; controls missing
            // from the layout are skipped.
            if (Convert.ToString(this.View.Model.DataObject["FBillList"]) == "2")
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(endDateControl))
                {
                    this.View.StyleManager.SetVisible(endDateControl, null, false);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(newEndDateControl))
                {
                    this.View.StyleManager.SetVisible(newEndDateControl, null, false);
                }
            }
            else
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(endDateControl))
                {
                    this.View.StyleManager.SetVisible(endDateControl, null, true);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(newEndDateControl))
                {
                    this.View.StyleManager.SetVisible(newEndDateControl, null, true);
                }
            }
        }

        #endregion

        /// <summary>
        /// Pair of rates per grid row; GetRowExchangeRate always stores the same value in both.
        /// </summary>
        private class ExchangeRateOutIn
        {
            public decimal exchageRateOut { get; set; }
            public decimal exchageRateIn { get; set; }
        }

    }
}
