/*
 * Drives an accounting wizard in which the user picks an accounting system, one or more accounting
 * organisations and accounting policies, runs server-side checks or calculations, and then views
 * the results or registers a scheduled job instead. The constructor fills dispatch dictionaries
 * keyed by upper-case field or button keys, and the platform event overrides upper-case the
 * incoming key to find the handler, so links, F7 filters, value changes and number lookups all
 * route through them. GetCalParameters turns the selection into one parameter object per
 * end-initialised dimension. OnQueryProgressValue polls task progress for ParameterList and, once
 * every task reaches 100, jumps to a wizard step and copies the returned check results into the
 * check entry. SetProgressStart must clear stopQuery before any poll updates the bar, and
 * StockInParaObject and AutoGetPriceSetting carry values returned by child forms into later forms
 * and parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.OrmEntity;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.ServiceHelper;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.FIN.Business.PlugIn.OutStockAcctg
{
    /// <summary>
    /// 核算模版
    /// </summary>
    [Description("核算模版")]
    public partial class AcctgStencilEdit : AbstractWizardFormPlugIn
    {
        /// <summary>
        /// Keys of the three selection fields; they are upper-case because every dispatch lookup
        /// upper-cases the incoming key before searching the dictionaries built in the constructor.
        /// </summary>
        protected const string FACCTGSYSID = "FACCTGSYSID";
        protected const string FACCTGORGID = "FACCTGORGID";
        protected const string FACCTPOLICYID = "FACCTPOLICYID";

        /// <summary>
        /// Mixed-case key; it is never registered in the dispatch dictionaries, so an upper-cased
        /// event key would not match it there.
        /// </summary>
        protected const string FSCHEDULE = "FSchedule";

        /// <summary>
        /// Link keys for the report and log forms; each one is registered in ButtonClickAction and
        /// must stay upper-case to match the upper-cased button key.
        /// </summary>
        protected const string ACCTGSUMREPORT = "FACCTGSUMREPORT";
        protected const string ACCTGDETAILSREPORT = "FACCTGDETAILSREPORT";
        protected const string ABNORMALDATAADJ = "FABNORMALDATAADJ";
        /// <summary>
        /// Opens the bill-collection list through ReportParam, so it needs OutAcctgParameters like
        /// the other reports.
        /// </summary>
        protected const string FAcctgBillFilter = "FACCTGBILLFILTER";
        protected const string FInventoryDetialReport = "FINVENTORYDETIALREPORT";
        protected const string FInventorySumReport = "FINVENTORYSUMREPORT";
        /// <summary>
        /// Opens the error-log summary for the current parameters, or shows a no-error message when
        /// no parameters exist.
        /// </summary>
        protected const string FACCTGERRLOGFITER = "FACCTGERRLOGFITER";

        /// <summary>
        /// Entry that holds the check results; EntryButtonCellClick compares it without regard to
        /// case, so its mixed case is harmless there.
        /// </summary>
        protected const string FCHECKENTITY = "FCheckEntity";
        /// <summary>
        /// Column keys of the check entry that SetCheckResult and SetCheckResultEntry fill;
        /// FCHECKITEM is also read back when a row's detail button is clicked.
        /// </summary>
        private const string FCHECKITEM = "FCheckItem";
        private const string FCHECKRESULT = "FCheckResult";
        private const string FSHOWRESLUT = "FShowReslut";
        private const string FDESCRIPTION = "FDescription";
        /// <summary>
        /// Upper-case key that is registered as a button, although AfterBindData hides the matching
        /// control.
        /// </summary>
        private const string FAcctgPlugInConfig = "FACCTGPLUGINCONFIG";

        /// <summary>
        /// FAllOrgClosedLK is the link to the period open/close form; FCreateScheduled is declared
        /// but not routed through any dictionary here.
        /// </summary>
        private const string FCreateScheduled = "FCREATESCHEDULED";
        private const string FAllOrgClosedLK = "FALLORGCLOSEDLK";
        /// <summary>
        /// Option fields on the form; of these, FISCALSERVICE decides both whether saved user
        /// settings are reused and which CalServiceType is chosen.
        /// </summary>
        protected const string FOTHERACCTG = "FOtherAcctg";
        protected const string FWRITEONLYERR = "FWriteOnlyErr";
        protected const string FISCALSERVICE = "FIsCalService";
        protected const string FWRITECOSTCALTABLE = "FWriteCostCalTable";
        protected const string FWRITEERRLOG = "FWriteErrLog";
        protected const string FERRSTOP = "FErrStop";
        protected const string FWRITEEXPCALDETAIL = "FWriteExpCalDetail";
        protected const string FNOUPDATEACCTGBILLCOST = "FNoUpdateAcctgBillCost";
        protected const string FMATERIALSCALQTY = "FMaterialsCalQty";
        /// <summary>
        /// Multithreading switches stored on the form data, which the wizard copies in full when
        /// restoring saved user parameters.
        /// </summary>
        protected const string FENABLEDMULTITHREADING = "FEnabledMultithreading";
        protected const string FMULTITHREADINGQTY = "FMultithreadingQty";
        protected const string FPRIORITYCAL = "FPriorityCal";

        /// <summary>
        /// Matched in BeforeUpdateValue after the key is upper-cased, so a change to this box is
        /// cancelled unless the user holds the stock-in permission.
        /// </summary>
        protected const string FINSTOCKCALBOX = "FINSTOCKCALBOX";
        /// <summary>
        /// Filled by SetCurYearPeriod with the current year and period of the first selected
        /// organisation and policy.
        /// </summary>
        protected const string FCURYEAR = "FCurYear";
        protected const string FCURPERIOD = "FCurPeriod";
        /// <summary>
        /// Reset to "0" at the end of AfterCreateNewData, so the compute-task option always starts
        /// off, even when saved data was loaded.
        /// </summary>
        protected const string FUSECOMPUTETASK = "FUSECOMPUTETASK";

        /// <summary>
        /// Wizard step keys; TWOWIZAID is the target after a check-only run, FiveWIZAID is the last
        /// step where error summaries open, and ScheduledWIZAID is the schedule-entry page.
        /// </summary>
        protected const string ONEWIZAID = "FWizard0";
        protected const string TWOWIZAID = "FWizard1";
        protected const string THREEWIZAID = "FWizard2";
        protected const string FOURWIZAID = "FWizard3";
        protected const string FiveWIZAID = "FWizard4";
        protected const string ScheduledWIZAID = "FWizard5";

        /// <summary>
        /// Links that open stock-in related forms through OpenForm, each after a permission check
        /// on the selected organisations.
        /// </summary>
        private const string FINSTOCKCALLINK = "FINSTOCKCALLINK"; // 入库核算打开界面超链接
        private const string FINSTOKESTILINK = "FINSTOKESTILINK"; // 入库暂估超链接
        private const string FPRODUCTINLINK = "FPRODUCTINLINK"; // 标准品工序入库超链接
        private const string FSIMPLEPRODUCTINLINK = "FSIMPLEPRODUCTINLINK"; // 简洁品工序入库超链接
        private const string FPURCHASEEXPENSELINK  = "FPURCHASEEXPENSELINK"; // 采购费用分摊
        /// <summary>
        /// Registered in the constructor; it opens the outsourced stock-in form after a permission
        /// check.
        /// </summary>
        protected const string FOUTSRCCALLINK = "FOUTSRCCALLINK"; // 委外入库核算
        /// <summary>
        /// Opens the price-import settings form, whose return value replaces AutoGetPriceSetting.
        /// </summary>
        protected const string FPRICESETLINK = "FPRICESETLINK"; // 入库价格设置引入设置

        /// <summary>
        /// Routed to InOutSeqSet, but AfterBindData hides this control.
        /// </summary>
        protected const string FINOUTSET = "FINOUTSET";

        /// <summary>
        /// Wizard navigation buttons; FinishProgressValue re-enables Previous, Cancel and Next
        /// after a check-only run.
        /// </summary>
        protected const string BTN_CANCELKEY = "FCancel";
        protected const string BTN_PREVIOUSKEY = "FPrevious";
        protected const string BTN_NEXTKEY = "FNext";
        protected const string BTN_FINISHKEY = "FFinish";

        /// <summary>
        /// Routed to AutoInStockCalParaSetting, which opens the stock-in form in the default show
        /// style without a permission check.
        /// </summary>
        protected const string FINSTOCKCALPARASETTING = "FINSTOCKCALPARASETTING";

        /// <summary>
        /// 以下实体主要用做自动创建定时核算任务时使用
        /// </summary>
        protected const string FSchAcctSystemId = "FSchAcctSystemId";
        /// <summary>
        /// Keys of schedule-related fields that share the block described above; none of them is
        /// used by the code in this class.
        /// </summary>
        protected const string FSchAcctOrgId = "FSchAcctOrgId";
        protected const string FSchAcctPolicyId = "FSchAcctPolicyId";
        protected const string FBEGINTIME = "FBEGINTIME";
        protected const string FENDTIME = "FENDTIME";
        protected const string FRESULT = "FRESULT";
        protected const string FScheduleId = "FScheduleId";
        protected const string FSTATUS = "FSTATUS";
        protected const string FSUCCESS = "FSUCCESS";
        protected const string FID = "FID";

        /// <summary>
        /// 计算维度
        /// </summary>
        protected List<CalDimension> CalDimensionList { get; set; }

        /// <summary>
        /// 核算参数
        /// </summary>
        protected List<OutStockAcctgParameters> ParameterList { get; set; }

        /// <summary>
        /// 本次操作核算参数
        /// </summary>
        protected OutStockAcctgParameters OutAcctgParameters { get; set; }

        /// <summary>
        /// 检查结果信息
        /// </summary>
        public Dictionary<string, IEnumerable<AcctgCheckResult>> DicCheckResults { get; set; }

        /// <summary>
        /// Backing field for ButtonClickAction; it stays null until the property is first read.
        /// </summary>
        private Dictionary<string, Action> _buttonClickAction;

        /// <summary>
        /// 构造单据操作集合
        /// </summary>
        protected Dictionary<string, Action> ButtonClickAction
        {
            // Lazy getter: a read never yields null, and assigning null through the setter only
            // means the next read builds a new empty dictionary.
            get
            {
                if (_buttonClickAction == null)
                {
                    _buttonClickAction = new Dictionary<string, Action>();
                }
                return _buttonClickAction;
            }
            set { _buttonClickAction = value; }
        }

        /// <summary>
        /// Backing field for BeforeF7SelectAction, created on first access.
        /// </summary>
        private Dictionary<string, Action<BeforeF7SelectEventArgs>> _beforeF7SelectAction;

        /// <summary>
        /// F7操作集合
        /// </summary>
        protected Dictionary<string, Action<BeforeF7SelectEventArgs>> BeforeF7SelectAction
        {
            // Same lazy pattern, so the constructor can call Add on the property with no separate
            // initialisation step.
            get
            {
                if (_beforeF7SelectAction == null)
                {
                    _beforeF7SelectAction = new Dictionary<string, Action<BeforeF7SelectEventArgs>>();
                }
                return _beforeF7SelectAction;
            }
            set { _beforeF7SelectAction = value; }
        }

        /// <summary>
        /// Backing field for AfterF7SelectAction; only the organisation field has an entry.
        /// </summary>
        private Dictionary<string, Action<AfterF7SelectEventArgs>> _afterF7SelectAction;

        /// <summary>
        /// Handlers run after an F7 selection, keyed by upper-case field key; AfterF7Select calls
        /// the matching one after the base method.
        /// </summary>
        protected Dictionary<string, Action<AfterF7SelectEventArgs>> AfterF7SelectAction
        {
            get
            {
                if (_afterF7SelectAction == null)
                {
                    _afterF7SelectAction = new Dictionary<string, Action<AfterF7SelectEventArgs>>();
                }
                return _afterF7SelectAction;
            }
            set { _afterF7SelectAction = value; }
        }

        /// <summary>
        /// Backing field for DataChangedAction, created on first access.
        /// </summary>
        private Dictionary<string, Action<DataChangedEventArgs>> _dataChangedAction;

        /// <summary>
        /// Handlers for field value changes, keyed by upper-case field key; DataChanged looks the
        /// key up after base.DataChanged has run.
        /// </summary>
        protected Dictionary<string, Action<DataChangedEventArgs>> DataChangedAction
        {
            get
            {
                if (_dataChangedAction == null)
                {
                    _dataChangedAction = new Dictionary<string, Action<DataChangedEventArgs>>();
                }
                return _dataChangedAction;
            }
            set { _dataChangedAction = value; }
        }

        /// <summary>
        /// Backing field for BeforeSetItemValueAction, created on first access.
        /// </summary>
        private Dictionary<string, Func<string>> _beforeSetItemValueAction;

        /// <summary>
        /// Functions that build the filter used when a base-data value is typed by number;
        /// BeforeSetItemValueByNumber turns an empty result into a filter that matches nothing.
        /// </summary>
        protected Dictionary<string, Func<string>> BeforeSetItemValueAction
        {
            get
            {
                if (_beforeSetItemValueAction == null)
                {
                    _beforeSetItemValueAction = new Dictionary<string, Func<string>>();
                }
                return _beforeSetItemValueAction;
            }
            set { _beforeSetItemValueAction = value; }
        }

        /// <summary>自动获取价格时获取的条件</summary>
        protected List<string> AutoGetPriceSetting { get; private set; }

        /// <summary>是不是在定时核算</summary>
        protected bool IsScheduledAcctg { get; set; }

        /// <summary>当前的入库核算参数</summary>
        protected object StockInParaObject { get; set; }

        /// <summary>
        /// Fills the default price order and every dispatch dictionary; Dictionary.Add throws on a
        /// repeated key, so each key may be registered only once.
        /// </summary>
        public AcctgStencilEdit()
        {
            // Default price-fetch order "2","1","3","4","5","6"; AutoGetPrice rebuilds it from the
            // user's saved price-import settings, and the settings form can replace it through
            // OpenForm's callback.
            AutoGetPriceSetting = new List<string>();
            AutoGetPriceSetting.Add("2");
            AutoGetPriceSetting.Add("1");
            AutoGetPriceSetting.Add("3");
            AutoGetPriceSetting.Add("4");
            AutoGetPriceSetting.Add("5");
            AutoGetPriceSetting.Add("6");
            // 按钮处理
            ButtonClickAction.Add(FINOUTSET, InOutSeqSet);
            // Link and button handlers; ButtonClick finds them by the upper-cased control key and
            // runs them with no arguments.
            ButtonClickAction.Add(FOUTSRCCALLINK, OutSrcInStockCal); // 外购核算,默认[不保存核算参数]
            ButtonClickAction.Add(FPRICESETLINK, AutoInStockEstiSetting);
            ButtonClickAction.Add(FPURCHASEEXPENSELINK, PurchaseExpenseAllocation);
            ButtonClickAction.Add(FINSTOKESTILINK, InStockEstiMate);
            ButtonClickAction.Add(FSIMPLEPRODUCTINLINK, SpInStock);
            ButtonClickAction.Add(FPRODUCTINLINK, PRDInStock);
            ButtonClickAction.Add(FINSTOCKCALLINK, InStockAcctg);
            ButtonClickAction.Add(ACCTGSUMREPORT, AcctgSumReport); // 核算汇总表
            ButtonClickAction.Add(ACCTGDETAILSREPORT, AcctgDetailsReport); // 核算明细表
            ButtonClickAction.Add(FAcctgBillFilter, AcctgBillFilter); // 单据归集方式
            ButtonClickAction.Add(FInventorySumReport, InventorySumReport); // 收发存汇总表
            ButtonClickAction.Add(FInventoryDetialReport, InventoryDetialReport); // 收发存明细表
            ButtonClickAction.Add(ABNORMALDATAADJ, AbnormalDataAdj); // 异常核算处理
            ButtonClickAction.Add(FACCTGERRLOGFITER, AcctgErrLog); // 核算异常
            ButtonClickAction.Add(FAcctgPlugInConfig, AcctgPlugInConfig); // 核算插件设置列表
            ButtonClickAction.Add(FAllOrgClosedLK, AcctOpenClose); // 设置结算开关
            ButtonClickAction.Add(FINSTOCKCALPARASETTING, AutoInStockCalParaSetting);// 设置入库核算参数
            // F7值留过滤事件
            BeforeF7SelectAction.Add(FACCTGSYSID, AcctgSysF7Select);
            BeforeF7SelectAction.Add(FACCTGORGID, AcctgOrgF7Select);
            BeforeF7SelectAction.Add(FACCTPOLICYID, AcctgPolicyF7Select);
            // Only the organisation field gets an after-select check, which enforces the limit of
            // ten organisations.
            AfterF7SelectAction.Add(FACCTGORGID, AcctgOrgAfterF7Select);
            // 字段值联动
            DataChangedAction.Add(FACCTGSYSID, AcctgSysDataChanged); // 核算体系改变
            DataChangedAction.Add(FACCTGORGID, AcctgOrgDataChanged); // 核算组织改变
            DataChangedAction.Add(FACCTPOLICYID, AcctgPolicyDataChanged); // 会计政策改变
            // The key is written as an upper-case literal because DataChanged upper-cases the
            // field key before the lookup.
            DataChangedAction.Add("FEXECUTEINTERVALUNIT", ChangeCronVisible); // 执行间隔单位改变
            // 自定义F7过滤条件
            BeforeSetItemValueAction.Add(FACCTGSYSID, GetSysFiterString); // 核算体系
            BeforeSetItemValueAction.Add(FACCTGORGID, GetOrgFiterString); // 核算组织
            BeforeSetItemValueAction.Add(FACCTPOLICYID, GetPolicyFiterString); // 会计政策
            // Lists start empty so later code can iterate them before any wizard step has filled
            // them.
            CalDimensionList = new List<CalDimension>();
            ParameterList = new List<OutStockAcctgParameters>();
        }

        /// <summary>
        /// Opens the error detail form for one row of the check entry; the row's check item selects
        /// the matching results from every dimension.
        /// </summary>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // A negative row index means no entry row was clicked, so nothing is opened.
            if (e.Row < 0)
            {
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.EntryKey, FCHECKENTITY))
            {
                //明细查看
                DynamicFormShowParameter formParameter = new DynamicFormShowParameter();
                formParameter.FormId = "HS_AcctgErrorDetail";
                // The check header id comes from OutAcctgParameters, so this branch needs those
                // parameters to be set before a detail button is pressed.
                long acctgId = OutInStockIndexServiceHelper.GetOutStockAcctgCheckFid(
                    this.View.Context,
                    this.OutAcctgParameters.DimensionId,
                    this.OutAcctgParameters.YearPeriodInfo.Year,
                    this.OutAcctgParameters.YearPeriodInfo.Period);
                // The check item id is read from the clicked row, with 0 when the cell is empty.
                long checkItemId = this.View.Model.GetValue<long>(FCHECKITEM, e.Row, 0);
                List<AcctgCheckResult> results = new List<AcctgCheckResult>();
                // Takes at most one result per dimension: with two dimensions that both report
                // item 5, clicking the item-5 row sends two results to the detail form.
                foreach (KeyValuePair<string, IEnumerable<AcctgCheckResult>> item in this.DicCheckResults)
                {
                    var result = item.Value.FirstOrDefault(o => o.BillCheckItem == checkItemId);
                    if (result != null)
                    {
                        results.Add(result);
                    }
                }
                // The result objects go as a complex parameter, while the ids go as string custom
                // parameters.
                formParameter.CustomComplexParams.Add("ErrorInfo", results);
                formParameter.CustomParams.Add("AcctgId", acctgId.ToString());
                formParameter.CustomParams.Add("CheckItem", checkItemId.ToString());
                formParameter.ParentPageId = this.View.PageId;
                formParameter.OpenStyle.ShowType = ShowType.Modal;
                this.View.ShowForm(formParameter);
            }
        }

        /// <summary>
        /// Can veto a value change before it is written: the stock-in box needs permission, and the
        /// organisation field takes at most ten values.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key.ToUpperInvariant())
            {
                // A change to the stock-in calculation box is cancelled unless a selected
                // organisation holds the stock-in permission; IsPermissionAuthored shows the
                // message itself.
                case FINSTOCKCALBOX:
                    if (!this.IsPermissionAuthored("HS_CALSTOCKIN", "6e44119a58cb4a8e86f6c385e14a17ad"))
                    {
                        e.Cancel = true;
                        return;
                    }
                    break;
                case FACCTGORGID:
                    // A multi-select value arrives as a string array; eleven or more ids cancel
                    // the change, show a message and clear the field, while exactly ten are
                    // accepted.
                    String[] acctOrgList = e.Value as String[];
                    if (acctOrgList != null && acctOrgList.Length > 10)
                    {
                        e.Cancel = true;
                        this.View.ShowMessage(ResManager.LoadKDString("核算组织不能大于10个，请重新选择！", "003192000038086", SubSystemType.FIN));
                        this.View.Model.SetValue(FACCTGORGID, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hooks model rules and sets up the scheduled-accounting mode before any data is bound.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // SetAcctYearPeriod runs after the head data object is created, filling default
            // selections when no system is set yet.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChangedAfterDynamicObjectCreated,
                new Action<DynamicObject, object>(SetAcctYearPeriod));
            // Asks the Next button to show a progress bar while the step change it starts is
            // running.
            View.GetControl<Button>(BTN_NEXTKEY).SetCustomPropertyValue("ShowProgressBar", true);

            // Both handlers run on the bill-type change event: the first hides the service
            // options, the second locks the system and organisation fields.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.SetBillTypeChanged,
                new Action<DynamicObject, object>(CalServiceTypeVisible));

            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.SetBillTypeChanged,
                new Action<DynamicObject, object>(SetStdEditionLocked));

            // The ScheduledAcctg open parameter switches the wizard into scheduling mode; it
            // defaults to false.
            this.IsScheduledAcctg = this.View.OpenParameter.GetCustomParameter<bool>("ScheduledAcctg", false);
            if (this.IsScheduledAcctg)
            {
                // In scheduling mode the title wraps the current form title, and the Next button
                // text is reset to its normal wording.
                string formTitle = string.Format(ResManager.LoadKDString("创建[{0}]定时核算", "003192000020021", SubSystemType.FIN),
                    this.View.GetFormTitle());
                this.View.SetFormTitle(new LocaleValue(formTitle, this.Context.UserLocale.LCID));
                this.View.GetControl<Button>(BTN_NEXTKEY).Text = ResManager.LoadKDString("下一步", "003192000019804", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// Locks the system and organisation fields through FinUtil; both event arguments are
        /// ignored.
        /// </summary>
        private void SetStdEditionLocked(DynamicObject dyObject, object dy)
        {
            IxbeNo.FIN.Core.Util.FinUtil.FINStdLockField(View, new string[] { FACCTGSYSID,FACCTGORGID });         
        }

        /// <summary>
        /// After binding, hides two links, refreshes year, period and interval controls, and
        /// applies the standard-edition restrictions.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            View.StyleManager.SetVisible(FINOUTSET, null, false);
            // 隐藏定时核算参数设置
            View.StyleManager.SetVisible(FAcctgPlugInConfig, null, false);
            // SetCurYearPeriod quietly does nothing until a system, an organisation and a policy
            // are all present.
            SetCurYearPeriod();
            // ChangeCronVisible ignores its argument, so passing null just syncs the interval and
            // CRON visibility with the current unit.
            ChangeCronVisible(null);
            IxbeNo.FIN.Core.Util.FinUtil.FINStdLockField(View, new string[] { FACCTGSYSID, FACCTGORGID });            
            // In the standard edition FOrgAcct is forced to "0" and its control disabled, so the
            // user cannot change it.
            if(this.Context.IsStandardEdition())
            {
                this.View.Model.SetValue("FOrgAcct", "0");
                this.View.GetControl("FOrgAcct").Enabled = false;
            }
        }

        /// <summary>
        /// Runs the handler registered for the upper-cased button key; keys without a handler are
        /// ignored, and the base method is not called.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            Action func;
            if (ButtonClickAction.TryGetValue(e.Key.ToUpperInvariant(), out func))
            {
                func();
            }
        }

        /// <summary>
        /// Calls the base first, then any filter registered for the upper-cased field key, which
        /// may set the list filter or cancel the F7.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            Action<BeforeF7SelectEventArgs> func;
            if (BeforeF7SelectAction.TryGetValue(e.FieldKey.ToUpperInvariant(), out func))
            {
                func(e);
            }
        }

        /// <summary>
        /// Runs the after-select handler for the upper-cased field key, after the base method.
        /// </summary>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            base.AfterF7Select(e);
            Action<AfterF7SelectEventArgs> func;
            if (AfterF7SelectAction.TryGetValue(e.FieldKey.ToUpperInvariant(), out func))
            {
                func(e);
            }
        }

        /// <summary>
        /// The base runs first, then the handler for the upper-cased field key; only the three
        /// selection fields and the interval unit have handlers.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            Action<DataChangedEventArgs> action;
            if (DataChangedAction.TryGetValue(e.Field.Key.ToUpperInvariant(), out action))
            {
                action(e);
            }
        }

        /// <summary>
        /// Fills a new data object from workbench parameters or saved user settings, gives the task
        /// name a default and refreshes the period.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            DynamicObject dyUser = null;

            try
            {
                // When opened from the workbench, the three selections come from open parameters,
                // each defaulting to 0 when absent.
                bool isFromWorkbench = this.View.OpenParameter.GetCustomParameter<bool>("isFromWorkbench", false);
                if (isFromWorkbench)
                {
                    long acctSystemId = this.View.OpenParameter.GetCustomParameter<long>("acctSystemID", 0);
                    long accrOrgId = this.View.OpenParameter.GetCustomParameter<long>("finOrgID", 0);
                    long acctPolicyId = this.View.OpenParameter.GetCustomParameter<long>("acctPolicyId", 0);
                    this.View.Model.SetValue(FACCTGSYSID, acctSystemId);
                    this.View.Model.SetValue(FACCTGORGID, accrOrgId);
                    this.View.Model.SetValue(FACCTPOLICYID, acctPolicyId);
                }
                else
                {
                    // Saved user parameters are keyed by user and current organisation, for
                    // example user 100 in organisation 1 gives "100&1".
                    string orgID = string.Format("{0}&{1}", this.Context.UserId, this.Context.CurrentOrganizationInfo.ID);
                    dyUser = UserParamterServiceHelper.Load(this.Context, this.View.Model.BusinessInfo, this.Context.UserId, this.View.Model.BusinessInfo.GetForm().Id, orgID);
                    // Saved data replaces the model only when its calculation-service flag is set;
                    // otherwise the fresh defaults stay.
                    if (this.UseSavedData(dyUser))
                    {
                        this.View.Model.DataObject = ObjectUtils.CreateCopy(dyUser) as DynamicObject;
                    }
                }
                // Outside scheduling mode an empty task name is set to the literal "TASKNAME".
                if (!this.IsScheduledAcctg)
                {
                    if (string.IsNullOrEmpty(Convert.ToString(this.Model.DataObject["TASKNAME"])))
                    {

                        this.Model.DataObject["TASKNAME"] = "TASKNAME";

                    }
                }
                // 说是核算日期
                this.SetCurYearPeriod();
            }
            catch (Exception)
            {
                // no code;
            }

            // Runs after the try block, so the compute-task option is reset to "0" even when the
            // block above failed part-way.
            View.Model.SetValue(FUSECOMPUTETASK, "0");
        }

        /// <summary>
        /// Returns true only for a non-null saved object whose FISCALSERVICE value converts to
        /// true.
        /// </summary>
        private bool UseSavedData(DynamicObject dyUser)
        {
            bool isCanUse = false;
            if (dyUser != null && Convert.ToBoolean(dyUser[FISCALSERVICE]))
            {
                isCanUse = true;
            }
            return isCanUse;
        }

        /// <summary>
        /// Applies the registered filter when a base-data value is typed by number; an empty filter
        /// becomes " 1=2 ", which matches no row.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            Func<string> filterFunc;
            if (BeforeSetItemValueAction.TryGetValue(e.BaseDataFieldKey.ToUpperInvariant(), out filterFunc))
            {
                string filterValue = filterFunc();
                if (string.IsNullOrWhiteSpace(filterValue))
                {
                    e.Filter = " 1=2 ";
                    return;
                }
                e.Filter = filterValue;
            }
        }

        /// <summary>
        /// 检查定时核算的核算时间是否符合允许核算的时间段
        /// </summary>
        private bool CheckHSTimeForDs()
        {
            // Compares only the time of day, in seconds since midnight; the date part of
            // FExecuteTime is ignored.
            object val = View.Model.GetValue("FExecuteTime");
            DateTime exeTime = Convert.ToDateTime(val);
            // When the system parameter does not enable an allowed time window, any execution time
            // passes.
            object allowHsTime = CommonServiceHelper.GetSystemParaData(Context, 0, "ALLOWHSTIME", "HS_SystemParameter", 0); // 允许核算时间
            if (!Convert.ToBoolean(allowHsTime))
            {
                return true;
            }
            object hsBeginTime = CommonServiceHelper.GetSystemParaData(Context, 0, "HSBEGINTIME", "HS_SystemParameter", 0);
            object hsEndTime = CommonServiceHelper.GetSystemParaData(Context, 0, "HSENDTIME", "HS_SystemParameter", 0);
            DateTime endTime = Convert.ToDateTime(hsEndTime);
            DateTime begintime = Convert.ToDateTime(hsBeginTime);
            // Example: 08:30:15 gives 8*3600 + 30*60 + 15 = 30615 seconds.
            long begin = begintime.Hour * 3600 + begintime.Minute * 60 + begintime.Second;
            long end = endTime.Hour * 3600 + endTime.Minute * 60 + endTime.Second;
            long exeTimeNumber = exeTime.Hour * 3600 + exeTime.Minute * 60 + exeTime.Second;
            // Window that wraps midnight, such as 22:00 (79200) to 06:00 (21600): 12:00 (43200)
            // lies between end and begin and is rejected.
            if (begin > end && exeTimeNumber > end && exeTimeNumber < begin)
            {
                View.ShowErrMessage(ResManager.LoadKDString("当前核算时间，不在允许的核算时间段，如需核算请联系系统管理员修改设置", "003043000024577", SubSystemType.FIN), "", MessageBoxType.Error);
                return false;
            }
            // Same-day window, such as 08:00 (28800) to 18:00 (64800): 20:00 (72000) is above both
            // and is rejected; times equal to a bound pass, and equal begin and end accept every
            // time.
            if (begin < end)
            {
                if (exeTimeNumber > end && exeTimeNumber > begin || exeTimeNumber< end && exeTimeNumber < begin)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("当前核算时间，不在允许的核算时间段，如需核算请联系系统管理员修改设置", "003043000024577", SubSystemType.FIN), "", MessageBoxType.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// On the scheduling page, Next never moves on; it validates, creates the schedule and
        /// closes the wizard, while Previous only restores the Next caption.
        /// </summary>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            if (!e.Cancel && this.IsScheduledAcctg && e.OldWizardStep.Key == ScheduledWIZAID)
            {
                // 特殊处理定时任务页面的上一步下一步状态
                if (e.UpDownEnum == 1)
                {
                    // The step change is cancelled first, so a failed validation leaves the user
                    // on the scheduling page with its message shown.
                    e.Cancel = true;
                    if (!this.CheckScheduled())
                    {
                        return;
                    }
                    // Interval unit 1 skips the allowed time-window check; every other unit must
                    // pass CheckHSTimeForDs.
                    if (Convert.ToInt32(this.View.Model.GetValue("FExecuteIntervalUnit")) != 1)
                    {
                        if (!CheckHSTimeForDs())
                        {
                            return;
                        }
                    }
                    // The schedule records are saved before the confirmation dialog, so they exist
                    // whatever the user answers.
                    this.CreateScheduled();
                    this.View.ShowMessage(ResManager.LoadKDString("创建定时核算成功，当前界面将会关闭，立即打开定时核算列表查看状态？", "003192000020022", SubSystemType.FIN),
                        MessageBoxOptions.YesNo, (result) =>
                        {
                            // The schedule list opens only on Yes when the parent page's view is
                            // not found; the wizard closes either way.
                            if (result == MessageBoxResult.Yes
                                && this.View.GetView(this.View.ParentFormView.PageId) == null)
                            {
                                ListShowParameter listParam = new ListShowParameter();
                                listParam.FormId = "HS_ScheduleAcctg";
                                listParam.OpenStyle.ShowType = ShowType.Modal;
                                this.View.ShowForm(listParam);
                            }
                            this.View.Close();
                        });
                    return;
                }
                // Reached when leaving the scheduling page backwards; the caption changed on entry
                // goes back to its normal text.
                this.View.GetControl<Button>(BTN_NEXTKEY).Text = ResManager.LoadKDString("下一步", "003192000019804", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// Entering the scheduling page forwards relabels Next and fills schedule defaults;
        /// entering the last step opens error summaries.
        /// </summary>
        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);
            if (this.IsScheduledAcctg && e.WizardStep.Key == ScheduledWIZAID)
            {
                // UpDownEnum 1 is the forward direction, the same value WizardStepChanging treats
                // as Next.
                if (e.UpDownEnum == 1)
                {
                    this.View.GetControl<Button>(BTN_NEXTKEY).Text = ResManager.LoadKDString("创建定时核算", "003192000020023", SubSystemType.FIN);
                    this.SetScheduleDefault();
                }
            }
            if (e.WizardStep.Key == FiveWIZAID)
            {
                // 显示异常
                this.ShowErrLogSum();
            }
        }

        /// <summary>
        /// 显示异常日志统计逻辑
        /// </summary>
        protected virtual void ShowErrLogSum()
        {
            // 计算核对统计结果只显示前几个核算维度
            int count = 0;
            // 账簿主键
            List<long> bookIds = new List<long>();
            // Looks up one accounting book per parameter, for every dimension in ParameterList,
            // before the error logs are searched.
            foreach (OutStockAcctgParameters para in this.ParameterList)
            {
                var acctgId = OutInStockIndexServiceHelper.GetAcctgID(this.Context, para.AcctgSys.Id, para.AcctgOrg.Id, para.AcctPolicy.Id,
                    para.YearPeriodInfo.Year, para.YearPeriodInfo.Period);
                bookIds.Add(acctgId);
            }
            // Without parameters there are no books, so no error summary opens.
            if (bookIds.Count == 0)
            {
                return;
            }
            List<long> acctgErrFidList = OutInStockIndexServiceHelper.GetOutStockAcctgErrorFidList(
                this.View.Context, bookIds);
            foreach (long fid in acctgErrFidList)
            {
                // The check runs before each form opens, so with count starting at 0 at most
                // eleven summary forms are shown.
                if (count > 10)
                {
                    break;
                }
                // Each error header gets its own modal summary form with its id as a complex
                // parameter.
                DynamicFormShowParameter formParameter = new DynamicFormShowParameter();
                formParameter.FormId = "HS_AcctgErrorLogSum";
                formParameter.OpenStyle.ShowType = ShowType.Modal;
                formParameter.CustomComplexParams.Add("AcctgId", fid);
                this.View.ShowForm(formParameter);
                count++;
            }
        }

        /// <summary>
        /// 最后一步执行按钮控制，由于一个异常信息是单独的组件界面，即使父页面关闭，主界面活着子界面也活着，子界面是单独的线程
        /// 所以将最后一步按钮控制调用放出来
        /// </summary>
        protected virtual void LastStepButtonEnabled() { }

        /// <summary>
        /// Reads a multi-select base-data field: each row holds the referenced object under the
        /// same key, and its Id is collected; null rows are skipped and repeated ids are kept.
        /// </summary>
        protected List<long> GetRefEntityIdList(string fieldKey)
        {
            DynamicProperty property = this.View.BusinessInfo.GetField(fieldKey).DynamicProperty;
            DynamicObjectCollection dynamics = property.GetValue<DynamicObjectCollection>(View.Model.DataObject);
            List<long> refEntity = new List<long>();
            foreach (DynamicObject dyObject in dynamics)
            {
                if (dyObject != null)
                {
                    refEntity.Add(Convert.ToInt64((dyObject[fieldKey] as DynamicObject)["Id"]));
                }
            }
            return refEntity;
        }

        /// <summary>
        /// 根据表单标识来界面属性字段下的对象值
        /// 用于获取动态对象属性值
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="fieldKey">动态表单属性字段</param>
        /// <returns>动态表单指定属性字段下的值</returns>
        protected List<T> GetRefEntityIdList<T>(string entryKey, string fieldKey, string refName = "")
        {
            // Reads one column of an entry: with no refName the raw value is cast to T, otherwise
            // refName is read from the referenced object, and rows whose reference is null are
            // skipped; values go in through AddDistinct.
            DynamicProperty property = this.View.BusinessInfo.GetEntity(entryKey).DynamicProperty;
            DynamicObjectCollection dynamics = property.GetValue<DynamicObjectCollection>(View.Model.DataObject);
            List<T> refEntity = new List<T>();
            foreach (DynamicObject dyObject in dynamics)
            {
                if (dyObject != null)
                {
                    if (string.IsNullOrWhiteSpace(refName))
                    {
                        refEntity.AddDistinct((T)dyObject[fieldKey]);
                    }
                    else
                    {
                        DynamicObject obj = dyObject[fieldKey] as DynamicObject;
                        if (obj != null)
                        {
                            refEntity.AddDistinct((T)obj[refName]);
                        }
                    }

                }
            }
            return refEntity;
        }

        /// <summary>
        /// 根据基础资料字段获取启用业务系统列表
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <returns></returns>
        protected List<NumberNameId> GetEntryLists(string fieldKey)
        {
            // Builds NumberNameId items from a multi-select field, keeping the first item for each
            // Id, so a repeated organisation appears once.
            DynamicProperty property = this.View.BusinessInfo.GetField(fieldKey).DynamicProperty;
            DynamicObjectCollection dynamics = property.GetValue<DynamicObjectCollection>(View.Model.DataObject);
            List<NumberNameId> refEntity = new List<NumberNameId>();
            foreach (DynamicObject dyObject in dynamics)
            {
                if (dyObject != null)
                {
                    NumberNameId numberName = new NumberNameId(
                        (dyObject[fieldKey] as DynamicObject)
                    );
                    if (!refEntity.Any(p => p.Id == numberName.Id))
                    {
                        refEntity.Add(numberName);
                    }
                }
            }
            return refEntity;
        }

        /// <summary>
        /// 获取核算组织
        /// </summary>
        /// <returns></returns>
        protected List<long> GetAcctOrgList()
        {
            // Ids of the selected organisations, read through the field-based GetRefEntityIdList.
            return this.GetRefEntityIdList(FACCTGORGID);
        }

        /// <summary>
        /// 获取会计政策
        /// </summary>
        /// <returns></returns>
        protected List<long> GetAcctPolicyList()
        {
            // Ids of the selected policies, in field order; InterfaceCheck and SetCurYearPeriod
            // treat an empty list as "not chosen".
            return this.GetRefEntityIdList(FACCTPOLICYID);
        }

        /// <summary>
        /// 获取核算体系
        /// </summary>
        /// <returns>核算体系主键</returns>
        protected long GetAcctgSysId()
        {
            // Returns 0 when no system is chosen; GetAcctgSys has already shown the error message
            // in that case.
            NumberNameId acctgSys = this.GetAcctgSys();
            if (acctgSys != null)
            {
                return acctgSys.Id;
            }
            return 0;
        }

        /// <summary>
        /// 获取核算体系信息
        /// </summary>
        /// <returns>核算体系信息</returns>
        protected NumberNameId GetAcctgSys()
        {
            // An empty reference and a reference with Id 0 are treated alike: an error message is
            // shown and null is returned.
            DynamicObject dyObject = this.View.Model.GetValue(FACCTGSYSID) as
                DynamicObject;
            if (dyObject == null
                || Convert.ToInt64(dyObject["Id"]) == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("请选择核算体系！", "003192000009332",
                    SubSystemType.FIN), MessageBoxType.Error);
                return null;
            }
            return new NumberNameId(dyObject);
        }

        /// <summary>
        /// 界面检查
        /// </summary>
        /// <returns></returns>
        protected bool InterfaceCheck()
        {
            // Checks in order system, organisations, policies, then the overridable
            // BeforeWizaidCheck; the first failure stops, so only one message appears.
            if (this.GetAcctgSysId() == 0)
            {
                return false;
            }

            List<long> ls = this.GetAcctOrgList();
            if (ls.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("请选择核算组织！", "003192000009333",
                    SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }

            List<long> lsPolicys = this.GetAcctPolicyList();
            if (lsPolicys.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("请选择会计政策！", "003192000009334",
                    SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }
            return this.BeforeWizaidCheck();
        }


        /// <summary>
        /// 检查输入的定时核算参数是否准确
        /// </summary>
        /// <returns>如果出现无效数据，返回false 否则返回true</returns>
        protected bool CheckScheduled()
        {
            // Validates in order task name, execution time, begin and end dates, begin before end,
            // interval unit, then interval or CRON; the first failure shows its message and
            // returns false.
            if (string.IsNullOrWhiteSpace(Convert.ToString(this.View.Model.GetValue("FTASKNAME"))))
            {
                this.View.ShowMessage(ResManager.LoadKDString("任务名称必录！", "003192000020024", SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }
            if (this.View.Model.GetValue("FEXECUTETIME") == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("核算时间必录！", "003192000020025", SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }
            if (this.View.Model.GetValue("FBEGINDATE") == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("计划开始时间必录！", "003192000020026", SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }
            if (this.View.Model.GetValue("FENDDATE") == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("计划结束时间必录！", "003192000020027", SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }
            // Begin must be strictly earlier than end; equal dates are rejected.
            if (Convert.ToDateTime(this.View.Model.GetValue("FBEGINDATE")) >= Convert.ToDateTime(this.View.Model.GetValue("FENDDATE")))
            {
                this.View.ShowMessage(ResManager.LoadKDString("计划结束时间必须大于计划开始时间！", "003192000020028", SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }
            if (this.View.Model.GetValue("FExecuteIntervalUnit") == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("执行间隔单位必录！", "003192000020029", SubSystemType.FIN), MessageBoxType.Error);
                return false;
            }

            // Unit 6 means a CRON expression is used, which matches ChangeCronVisible showing the
            // CRON field only for that unit.
            var unit = Convert.ToInt32(this.Model.GetValue("FExecuteIntervalUnit"));
            if (unit != 6)
            {
                if (Convert.ToInt32(this.View.Model.GetValue("FExecuteInterval")) <= 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("执行间隔必录！", "003192000020030", SubSystemType.FIN), MessageBoxType.Error);
                    return false;
                }
                // For interval units the CRON field is set to a single space, and a positive
                // interval is required.
                this.Model.SetValue("FCRON", " ");
            }
            else
            {
                var cron = Convert.ToString(this.Model.GetValue("FCRON"));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cron))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("CRON表达式不能为空！", "002014000004182", SubSystemType.BASE), MessageBoxType.Error);
                    return false;
                }
                // CRON text must be non-blank and pass CronExpression.IsValidExpression; the
                // interval is then stored as 0.
                if (!CronExpression.IsValidExpression(cron))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("CRON表达式不正确！", "002014000004183", SubSystemType.BASE), MessageBoxType.Error);
                    return false;
                }
                this.Model.SetValue("FEXECUTEINTERVAL", 0);
            }
            return true;
        }

        /// <summary>
        /// 设置定时核算参数默认值
        /// </summary>
        protected void SetScheduleDefault()
        {
            // Defaults use the server clock: at 10:00 execution is set to 10:05, the plan runs
            // from now to the same time a year later, and the unit becomes 2.
            DateTime nowTime = TimeServiceHelper.GetSystemDateTime(this.Context);
            this.View.Model.SetValue("FEXECUTETIME", nowTime.AddMinutes(5));
            this.View.Model.SetValue("FBEGINDATE", nowTime);
            this.View.Model.SetValue("FENDDATE", nowTime.AddYears(1));
            this.View.Model.SetValue("FEXECUTEINTERVALUNIT", 2);
        }

        /// <summary>
        /// 进行账簿状态检查
        /// </summary>
        protected void AcctgCheck<T>(T para) where T : OutStockAcctgParameters
        {
            // Passes the parameters to ExecutionCheck, which calls the server check service.
            this.ExecutionCheck(para);
        }

        /// <summary>
        /// 检查系统是否结束初始化
        /// </summary>
        protected bool checkIsEndInit(string category = "HS")
        {
            // Side effect: refills CalDimensionList with the end-initialised
            // system/organisation/policy combinations that GetCalParameters later iterates.
            this.CalDimensionList = BaseFunction.GetFinOrgAcctPolicyIds(this.Context,
                this.GetAcctgSysId(), 
                this.GetAcctOrgList(), 
                this.GetAcctPolicyList(), category);
            // A null or empty result shows an error and returns false, leaving CalDimensionList
            // empty or null.
            if (this.CalDimensionList == null
                || this.CalDimensionList.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("所选的核算体系，核算组织，会计政策没有结束初始化！", "003192000010507",
                    SubSystemType.FIN), "", MessageBoxType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 拼报表打开参数
        /// </summary>
        /// <param name="reportFromKey">报表标识</param>
        /// <param name="isDetailReport">是否明细表</param>
        protected DynamicFormShowParameter ReportParam(string reportFromKey, bool isDetailReport = false)
        {
            // Returns null when no OutAcctgParameters exist yet; the report handlers pass the
            // result straight to ShowForm.
            if (this.OutAcctgParameters == null)
            {
                return null;
            }
            DynamicFormShowParameter param;
            if (isDetailReport)
            {
                // Detail reports use the move-report parameter type and form type; summary reports
                // use the system-report type; both hide the filter dialog.
                param = new MoveReportShowParameter();
                (param as MoveReportShowParameter).IsShowFilter = false;
                (param as MoveReportShowParameter).FormType = FormConst.FORMTYPE_MOVEREPORT;
            }
            else
            {
                param = new SysReportShowParameter();
                (param as SysReportShowParameter).IsShowFilter = false;
            }
            param.FormId = reportFromKey;
            param.OpenStyle.ShowType = ShowType.Modal;
            // Each selection is passed three ways, as id, number and name, all as strings, along
            // with the year and period.
            param.CustomParams.Add("FAcctgSysId", this.OutAcctgParameters.AcctgSys.Id.ToString());
            param.CustomParams.Add("FAcctgOrgId", this.OutAcctgParameters.AcctgOrg.Id.ToString());
            param.CustomParams.Add("FAcctPolicyId", this.OutAcctgParameters.AcctPolicy.Id.ToString());
            param.CustomParams.Add("FAcctgSysNumber", this.OutAcctgParameters.AcctgSys.Number);
            param.CustomParams.Add("FAcctgOrgNumber", this.OutAcctgParameters.AcctgOrg.Number);
            param.CustomParams.Add("FAcctPolicyNumber", this.OutAcctgParameters.AcctPolicy.Number);
            param.CustomParams.Add("FAcctgSysName", this.OutAcctgParameters.AcctgSys.Name);
            param.CustomParams.Add("FAcctgOrgName", this.OutAcctgParameters.AcctgOrg.Name);
            param.CustomParams.Add("FAcctPolicyName", this.OutAcctgParameters.AcctPolicy.Name);
            param.CustomParams.Add("FYear", this.OutAcctgParameters.YearPeriodInfo.Year.ToString());
            param.CustomParams.Add("FPeriod", this.OutAcctgParameters.YearPeriodInfo.Period.ToString());
            // The local currency id comes from the FCyForID value returned for the current policy.
            param.CustomParams.Add("LocalCurrId", CommonServiceHelper.GetRateTypeAndCurrByPolicy(this.View.Context, this.OutAcctgParameters.AcctPolicy.Id)["FCyForID"].ToString());
            // ISSHOWDETAIL carries the IsExpenseCal flag as a string, "True" or "False".
            param.CustomParams.Add("ISSHOWDETAIL", this.OutAcctgParameters.IsExpenseCal.ToString());
            // 只有在差异表以及成本分配结算过单据时才置为1
            if (reportFromKey == "CB_NONMATALLOCRESULTRTP" || reportFromKey == "CB_MATALLOCRESULTRPT")
            {
                // FISFROMLINK is added only for these two report keys.
                param.CustomParams.Add("FISFROMLINK", "1");
            }
            return param;
        }

        /// <summary>
        /// 下一步前的检查
        /// </summary>
        protected virtual bool BeforeWizaidCheck()
        {
            // Hook run as the last step of InterfaceCheck; the default lets the wizard continue.
            return true;
        }

        /// <summary>
        /// 回去核算异常信息
        /// </summary>
        protected virtual void GetAcctgErrInfo() { }

        /// <summary>
        /// 检查当前用户是否有操作权限
        /// </summary>
        protected bool IsPermissionAuthored(string strFormId, string strPerItem)
        {
            // Fails at once, without a message, when no organisation is selected.
            List<long> lsOrgIds = this.GetAcctOrgList();
            if (lsOrgIds.Count == 0)
            {
                return false;
            }
            Context ctx = this.Context;
            // Asks for the organisations in which the user holds the given permission item on the
            // given form, within the wizard's subsystem.
            BusinessObject getObj = new BusinessObject
            {
                SubSystemId = this.View.OpenParameter.SubSystemId,
                PermissionControl = 1,
                Id = strFormId,
            };
            List<long> lsPerOrgIds = PermissionServiceHelper.GetPermissionOrg(ctx, getObj, strPerItem);
            // Passes when any selected organisation is permitted: selected {1,2} and permitted
            // {2,3} pass, while {1} and {2,3} fail and show the form's name in the user's
            // language.
            if (!(lsOrgIds.Intersect(lsPerOrgIds).Count() > 0))
            {
                FormMetadata meta = MetaDataServiceHelper.GetFormMetaData(this.Context, strFormId);
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有{0}的权限！", "003043000000952", SubSystemType.FIN),
                    meta.BusinessInfo.GetForm().Name.GetString(Context.UserLocale.LCID)), MessageBoxType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取核算体系下的结束初始化会计政策
        /// </summary>
        /// <param name="acctSystemId">核算体系主键</param>
        /// <param name="acctOrgIds">核算体系主键</param>
        /// <returns></returns>
        private List<long> GetInitedAcctPolicyIdList(long acctSystemId, string acctOrgIds)
        {
            // Turns the rows for end-initialised policies into a list of FAcctPolicyID values.
            DynamicObjectCollection costControls = CommonServiceHelper.GetEndInitedPolicy(this.View.Context,
                acctSystemId, acctOrgIds, "HS");
            return costControls.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();
        }

        /// <summary>
        /// 账簿状态检查
        /// </summary>
        /// <param name="para"></param>
        private void ExecutionCheck(OutStockAcctgParameters para)
        {
            // Runs the server check for one set of parameters; AcctgCheck is its only caller here.
            AcctgStencilServiceHelper.OutAcctgCheck(this.View.Context, para);
        }

        /// <summary>
        /// 设置核算检查结果
        /// </summary>
        /// <param name="results">核算检查结果</param>
        private void SetCheckResult(List<AcctgCheckResult> results, OutStockAcctgParameters para)
        {
            // The entry is cleared first, so each call rebuilds it from the results passed in.
            this.View.Model.DeleteEntryData(FCHECKENTITY);
            DynamicObjectType type = this.View.Model.BusinessInfo.GetEntity(FCHECKENTITY).DynamicObjectType;
            // 核算检查结果不能加载，会死循环
            this.View.Model.BeginIniti();
            Entity entity = this.View.Model.BusinessInfo.GetEntity(FCHECKENTITY);
            DynamicObjectCollection checkEntrys = entity.DynamicProperty.GetValue<DynamicObjectCollection>(this.View.Model.DataObject);
            foreach (AcctgCheckResult result in results)
            {
                // Results for a check item that already has a row are merged into that row instead
                // of adding a second one.
                if (checkEntrys.Any(p => Convert.ToInt64(p["CheckItem_Id"]) == result.BillCheckItem))
                {
                    DynamicObject existsRow = checkEntrys.First(p => Convert.ToInt64(p["CheckItem_Id"]) == result.BillCheckItem);
                    // 不为空时才显示明细
                    if (result.CheckResult != OutAcctgCheckResult.None)
                    {
                        existsRow[FSHOWRESLUT] = ResManager.LoadKDString("明细", "003192000009337", SubSystemType.FIN);
                        existsRow[FCHECKRESULT] = Convert.ToInt32(result.CheckResult).ToString();
                    }
                    existsRow["CheckItem_Id"] = result.BillCheckItem.ToString();
                    // The description gains ",（核算组织[(ORG1)Name]会计政策[(P1)Name]）" for each further
                    // match, so one row can name several organisation/policy pairs.
                    existsRow[FDESCRIPTION] = existsRow[FDESCRIPTION] + "," +
                        string.Format(ResManager.LoadKDString("（核算组织[({0}){1}]会计政策[({2}){3}]）", "003043000000937", SubSystemType.FIN),
                            para.AcctgOrg.Number, para.AcctgOrg.Name,
                            para.AcctPolicy.Number, para.AcctPolicy.Name);
                    continue;
                }
                // Items not yet present get a new row through SetCheckResultEntry.
                this.SetCheckResultEntry(type, checkEntrys, result, para);
            }
            //因为核算检查结果有引用类型，所以要刷新应用类型的类型标识
            DBServiceHelper.LoadReferenceObject(this.Context, checkEntrys.ToArray(), entity.DynamicObjectType, false);
            this.View.Model.EndIniti();
            // Refreshes the entry on screen after the model edits.
            this.View.UpdateView(FCHECKENTITY);
        }

        /// <summary>
        /// 设置核算检查结果
        /// </summary>
        /// <param name="dyType">核算检查明细实体类型</param>
        /// <param name="checkEntrys">核算检查明细集合</param>
        /// <param name="result">核算检查结果</param>
        private void SetCheckResultEntry(DynamicObjectType dyType, DynamicObjectCollection checkEntrys,
            AcctgCheckResult result, OutStockAcctgParameters para)
        {
            // The row is added to the collection before its fields are set, and it holds
            // references to the new objects.
            DynamicObject dyNew = new DynamicObject(dyType);
            checkEntrys.Add(dyNew);
            // 核算检查结果非空时才展示明细
            if (result.CheckResult != OutAcctgCheckResult.None)
            {
                dyNew[FSHOWRESLUT] = ResManager.LoadKDString("明细", "003192000009337", SubSystemType.FIN);
            }
            dyNew["CheckItem_Id"] = result.BillCheckItem;
            // The result enum is stored as its integer text, for example a value of 2 becomes "2";
            // the detail link is set only for results other than None.
            dyNew[FCHECKRESULT] = Convert.ToInt32(result.CheckResult).ToString();
            dyNew[FDESCRIPTION] = string.Format(ResManager.LoadKDString("（核算组织[({0}){1}]会计政策[({2}){3}]）", "003043000000937", SubSystemType.FIN),
                    para.AcctgOrg.Number, para.AcctgOrg.Name,
                    para.AcctPolicy.Number, para.AcctPolicy.Name);
        }

        /// <summary>
        /// 进行获取价格信息
        /// </summary>
        private List<string> AutoGetPrice()
        {
            // Any failure loading the saved price-import settings is swallowed, which leaves
            // userParameter null so the current list is returned unchanged.
            DynamicObject userParameter = null;
            try
            {
                var metaData = MetaDataServiceHelper.GetFormMetaData(this.View.Context, "HS_AutoInStockEstiSetting");
                userParameter = UserParamterServiceHelper.Load(this.Context, metaData.BusinessInfo,
                    this.Context.UserId, "HS_AutoInStockEstiSetting", "");
            }
            catch { }
            if(userParameter != null)
            {
                var levelEntity = userParameter.GetValue<DynamicObjectCollection>("LevelEntity");
                // If any level row has a blank FImportLevel, the current list is kept as it is.
                if(levelEntity.Any(o => string.IsNullOrWhiteSpace(o.GetValue<string>("FImportLevel"))))
                {
                    return this.AutoGetPriceSetting;
                }
                // Otherwise the list is rebuilt from the chosen rows in row order: levels 1
                // (chosen), 3 (not chosen), 2 (chosen) give ["1","2"].
                this.AutoGetPriceSetting = new List<string>();
                foreach(var setting in levelEntity)
                {
                    if(setting.GetValue<bool>("FCHOSE", false))
                    {
                        this.AutoGetPriceSetting.Add(setting.GetValue<string>("FImportLevel", string.Empty));
                    }
                }
            }
            return this.AutoGetPriceSetting;
        }

        /// <summary>
        /// 计划服务选项不可见
        /// </summary>
        private void CalServiceTypeVisible(DynamicObject dyObject, object dy)
        {
            // The flag is fixed at false, so both the service option and the compute-task option
            // are hidden whenever this rule fires.
            bool mfgFlag =  false;
            this.View.StyleManager.SetVisible(FISCALSERVICE, FUSECOMPUTETASK, mfgFlag);            
        }

        /// <summary>
        /// 设置弹窗默认值
        /// </summary>
        protected virtual void SetDefaultValue()
        {
            // Values outside 20..100 become 20: 5 becomes 20, 150 becomes 20, 50 stays 50.
            int count = Convert.ToInt32(this.View.Model.DataObject["FNeedCycleCalCount"]);
            if (count < 20 || count > 100)
            {
                this.View.Model.DataObject["FNeedCycleCalCount"] = 20;
            }
        }

        /// <summary>
        /// Factory that subclasses can override to return a specialised parameter type; the default
        /// calls new T().
        /// </summary>
        protected virtual T GetOutAcctgParameter<T>() where T : OutStockAcctgParameters, new()
        {
            return new T();
        }

        /// <summary>
        /// 按核算维度构建核算参数：每个结束初始化的维度（CalDimensionList）一份，由 GetOutAcctgParameter 创建，
        /// 带维度、核算体系/组织/政策、当前年期、计算任务号、核算服务方式和取价顺序。
        /// </summary>
        protected List<T> GetCalParameters<T>() where T : OutStockAcctgParameters, new()
        {
            // Returns an empty list when no system is chosen or no dimension has finished
            // initialisation.
            List<T> parameters = new List<T>();
            NumberNameId acctgSys = this.GetAcctgSys();
            if (acctgSys == null || !this.checkIsEndInit())
            {
                return parameters;
            }
            List<NumberNameId> orgs = this.GetEntryLists(FACCTGORGID);
            List<NumberNameId> policies = this.GetEntryLists(FACCTPOLICYID);
            // The service type and price order are computed once and shared by every parameter, so
            // all of them hold the same price-setting list.
            CalServiceType calServiceType = this.GetCalServiceType();
            List<string> priceSetting = this.AutoGetPrice();
            foreach (CalDimension dimension in this.CalDimensionList)
            {
                T para = this.GetOutAcctgParameter<T>();
                para.AcctgSys = acctgSys;
                // When the selection has no entry for a dimension's organisation or policy, a
                // NumberNameId carrying only its Id is used.
                para.AcctgOrg = orgs.FirstOrDefault(o => o.Id == dimension.AcctOrgId) ?? new NumberNameId { Id = dimension.AcctOrgId };
                para.AcctPolicy = policies.FirstOrDefault(p => p.Id == dimension.AcctPolicyId) ?? new NumberNameId { Id = dimension.AcctPolicyId };
                para.DimensionId = dimension.DimensionId;
                // If no current period is returned, the year and period keep whatever the
                // parameter object started with.
                JSONObject period = CommonServiceHelper.GetSystemCurYearPeriod(this.Context, dimension.AcctSystemId, dimension.AcctOrgId, dimension.AcctPolicyId, "HS");
                if (period != null)
                {
                    para.YearPeriodInfo.Year = period.GetInt("CurYear");
                    para.YearPeriodInfo.Period = period.GetInt("CurPeriod");
                }
                // A new sequential GUID per dimension; progress results and DicCheckResults are
                // both keyed by this ComputeId.
                para.ComputeId = SequentialGuid.NewGuid().ToString();
                para.CalServiceType = calServiceType;
                para.AutoGetPriceSetting = priceSetting;
                para.NeedCycleCalCount = Convert.ToInt32(this.View.Model.DataObject["FNeedCycleCalCount"]);
                parameters.Add(para);
            }
            return parameters;
        }

        /// <summary>
        /// Service off gives NotUseService; service on with compute task off gives SandardInteface;
        /// both on gives AcctgServiceK3.
        /// </summary>
        private CalServiceType GetCalServiceType()
        {
            CalServiceType calType = CalServiceType.AcctgServiceK3;
            if (!Convert.ToBoolean(this.View.Model.GetValue(FISCALSERVICE)))
            {
                calType = CalServiceType.NotUseService;
            }
            else if (!Convert.ToBoolean(this.View.Model.GetValue(FUSECOMPUTETASK)))
            {
                calType = CalServiceType.SandardInteface;
            }
            return calType;
        }

        /// <summary>
        /// 校验计算进度
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Polls only while parameters exist; an empty progress answer leaves the bar as it is.
            if (ParameterList.IsEmpty())
            {
                return;
            }
            try
            {
                var dicValues = AcctgStencilServiceHelper.GetScheduleProgress(this.Context, ParameterList);
                if (dicValues.IsEmpty())
                {
                    return;
                }
                this.SetProgressValue(e, dicValues, FinishProgressValue);
            }
            catch (Exception ex)
            {
                // On any error the bar is set to 100 and the message is shown and logged, along
                // with the stack trace.
                e.Value = 100;
                View.ShowMessage(ex.Message);
                LoggerWithContext.Info(this.Context, "OnQueryProgressValue", ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 只需要检查，之后不返回
        /// </summary>
        protected virtual bool IsOnlyCheck()
        {
            // Decides where FinishProgressValue jumps: true goes back to the second step, false
            // goes to the last step.
            return true;
        }

        protected void SetProgressBarHide()
        {
            // Sets the bar's value to 0; its visibility is not changed here.
            ProgressBar pb = this.View.GetControl<ProgressBar>("FProgressBar");
            if (pb != null)
            {
                pb.SetValue(0);
            }
        }

        /// <summary>
        /// Static lock shared by all instances, taken around each result merge in
        /// FinishProgressValue.
        /// </summary>
        private static object _thisLock = new object();
        /// <summary>
        /// 按核算计算任务跳转界面，检查成功可返回，计算任务可进最后一步
        /// </summary>
        /// <param name="dicValues"></param>
        private void FinishProgressValue(Dictionary<string, TaskProgressItem> dicValues)
        {
            // 判断是进度否全都完成
            if (dicValues.Values.Sum(o => o.ProgressValue) == ParameterList.Count * 100)
            {
                // 检查后跳转一下步
                if (this.IsOnlyCheck())
                {
                    // Reached only when every task reports 100, for example three parameters
                    // summing to 300; check-only mode returns to the second step and re-enables
                    // the navigation buttons.
                    base.View.JumpToWizardStep(TWOWIZAID, true);
                    this.View.GetControl<Button>(BTN_PREVIOUSKEY).Enabled = true;
                    this.View.GetControl<Button>(BTN_CANCELKEY).Enabled = true;
                    this.View.GetControl<Button>(BTN_NEXTKEY).Enabled = true;
                    this.GetAcctgErrInfo();
                }
                else
                {
                    // Otherwise the wizard moves to the last step, where the overridable hooks set
                    // the buttons and error info before the bar is reset.
                    base.View.JumpToWizardStep(FiveWIZAID, true);
                    this.LastStepButtonEnabled();
                    this.GetAcctgErrInfo();
                    this.SetProgressBarHide();
                }

                // Results are merged per ComputeId; empty results and ids already in
                // DicCheckResults are skipped, so later polls after completion do not add rows
                // twice.
                foreach (OutStockAcctgParameters para in ParameterList)
                {
                    lock (_thisLock)
                    {
                        var results = dicValues[para.ComputeId].Result.FuncResult as List<AcctgCheckResult>;
                        if (results.IsEmpty() || this.DicCheckResults.ContainsKey(para.ComputeId))
                        {
                            continue;
                        }
                        this.DicCheckResults.Add(para.ComputeId, results);
                        this.SetCheckResult(results, para);
                    }
                }                
            }
        }

        /// <summary>
        /// 设置进度条开始
        /// </summary>
        protected void SetProgressStart()
        {
            // Resets and starts the bar and clears stopQuery, which SetProgressValue needs before
            // it will report progress.
            ProgressBar pb = this.View.GetControl<ProgressBar>("FProgressBar");
            if (pb != null)
            {
                pb.InvokeControlMethod("SetCurrentValue", 0);
                pb.SetFoldingStyle(true);
                pb.Start(3);
                this.stopQuery = false;
            }
        }

        /// <summary>
        /// Starts true, so polls before SetProgressStart are ignored; set again once total progress
        /// reaches 100 per task.
        /// </summary>
        bool stopQuery = true;

        private void SetProgressValue(QueryProgressValueEventArgs e, Dictionary<string, TaskProgressItem> dicValues,
            Action<Dictionary<string, TaskProgressItem>> action)
        {
            if (this.stopQuery)
            {
                return;
            }
            // Integer average of all tasks: 100 and 50 over two parameters give 75; the caption
            // comes from the first task's message.
            e.Value = dicValues.Values.Sum(o => o.ProgressValue) / ParameterList.Count;
            e.Caption = dicValues.First().Value.Message;
            // The completion action runs on every accepted poll and checks for full completion
            // itself.
            action(dicValues);
            // After the total reaches 100 per task, stopQuery stops further updates until
            // SetProgressStart runs again.
            if (dicValues.Values.Sum(o => o.ProgressValue) >= 100 * ParameterList.Count)
            {
                this.stopQuery = true;
            }
        }

        /// <summary>
        /// 入库核算
        /// </summary>
        private void InStockAcctg()
        {
            // Opens the stock-in calculation form modally once a selected organisation holds the
            // permission; OpenForm passes the cached StockInParaObject to it.
            if (!IsPermissionAuthored("HS_CALSTOCKIN", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            OpenForm("HS_CALSTOCKIN", "");
        }

        /// <summary>
        /// 入库暂估(制造业)
        /// </summary>
        private void PRDInStock()
        {
            if (!IsPermissionAuthored("HS_INSTOCKESTIMATE", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            // Opens the estimate form with default bill type "PRD_INSTOCK" and the isFromOutCal
            // flag set.
            OpenForm("HS_INSTOCKESTIMATE", "PRD_INSTOCK", true);
        }

        /// <summary>
        /// 入库暂估(简洁版)
        /// </summary>
        private void SpInStock()
        {
            if (!IsPermissionAuthored("HS_INSTOCKESTIMATE", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            // Same estimate form, preset to bill type "SP_InStock".
            OpenForm("HS_INSTOCKESTIMATE", "SP_InStock", true);
        }

        /// <summary>
        /// 入库暂估
        /// </summary>
        private void InStockEstiMate()
        {
            if (!IsPermissionAuthored("HS_INSTOCKESTIMATE", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            // Estimate form with no default bill type.
            OpenForm("HS_INSTOCKESTIMATE", "", true);
        }

        /// <summary>
        /// 采购费用分摊
        /// </summary>
        private void PurchaseExpenseAllocation()
        {
            if (!IsPermissionAuthored("HS_PurchaseExpenseAllocation", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            // Opens the purchase expense allocation form after the same permission check.
            OpenForm("HS_PurchaseExpenseAllocation", "");
        }
        /// <summary>
        /// 价格引入设置
        /// </summary>
        private void AutoInStockEstiSetting()
        {
            // No permission check; opened in the default show style, and its returned list
            // replaces AutoGetPriceSetting.
            OpenForm("HS_AutoInStockEstiSetting", "", false, ShowType.Default);
        }

        // 设置默认入库核算参数
        private void AutoInStockCalParaSetting()
        {
            // Opens the stock-in form in the default show style with isFromOutCal set and no
            // permission check; a returned value is cached in StockInParaObject.
            OpenForm("HS_CALSTOCKIN", "", true, ShowType.Default);
        }

        /// <summary>
        /// 委外入库核算
        /// </summary>
        private void OutSrcInStockCal()
        {
            if (!IsPermissionAuthored("HS_OutSrcInStockCal", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            // Opens the outsourced stock-in form modally after the permission check.
            OpenForm("HS_OutSrcInStockCal", "");
        }

        /// <summary>
        /// 系统开关，无需权限经营范围过滤，不验证期末，核算不支持账期操作
        /// </summary>
        private void AcctOpenClose()
        {
            // Uses a different permission item from the other links.
            if (!IsPermissionAuthored("HS_AccountOpenClose", "1046d14017fd45dbaff9b1fe4affe0c6"))
            {
                return;
            }
            OpenForm("HS_AccountOpenClose", "");
        }

        /// <summary>
        /// Without OutAcctgParameters there is no dimension to look up, so only a no-error message
        /// is shown.
        /// </summary>
        private void AcctgErrLog()
        {
            if (this.OutAcctgParameters == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有核算错误信息！", "003043000000913", SubSystemType.FIN));
                return;
            }
            // Finds the check header for the current dimension, year and period and opens its
            // error summary.
            long acctgId = OutInStockIndexServiceHelper
                .GetOutStockAcctgCheckFid(this.View.Context, 
                OutAcctgParameters.DimensionId,
                OutAcctgParameters.YearPeriodInfo.Year,
                OutAcctgParameters.YearPeriodInfo.Period);
            DynamicFormShowParameter formParameter = new DynamicFormShowParameter();
            formParameter.FormId = "HS_AcctgErrorLogSum";
            formParameter.OpenStyle.ShowType = ShowType.Modal;
            formParameter.CustomComplexParams.Add("AcctgId", acctgId);
            this.View.ShowForm(formParameter);
        }

        /// <summary>
        /// Each report link checks permission on its own report form, then opens it with
        /// ReportParam's values.
        /// </summary>
        private void AbnormalDataAdj()
        {
            if (!IsPermissionAuthored("HS_ExceptionSummaryReport", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            this.View.ShowForm(this.ReportParam("HS_ExceptionSummaryReport"));
        }

        private void AcctgSumReport()
        {
            if (!IsPermissionAuthored("HS_HSSummary", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            this.View.ShowForm(this.ReportParam("HS_HSSummary"));
        }

        private void AcctgDetailsReport()
        {
            if (!IsPermissionAuthored("HS_HSDetailReport", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            // Detail reports pass true so ReportParam builds a move-report parameter.
            DynamicFormShowParameter param = this.ReportParam("HS_HSDetailReport", true);
            this.View.ShowForm(param);
        }

        private void InventorySumReport()
        {
            if (!IsPermissionAuthored("HS_INOUTSTOCKSUMMARYRPT", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            this.View.ShowForm(this.ReportParam("HS_INOUTSTOCKSUMMARYRPT"));
        }

        private void InventoryDetialReport()
        {
            if (!IsPermissionAuthored("HS_INOUTSTOCKDETAILRPT", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            DynamicFormShowParameter param = this.ReportParam("HS_INOUTSTOCKDETAILRPT", true);
            this.View.ShowForm(param);
        }

        private void AcctgBillFilter()
        {
            if (!IsPermissionAuthored("HS_HSBillList", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                return;
            }
            this.View.ShowForm(this.ReportParam("HS_HSBillList"));
        }

        private void AcctgPlugInConfig()
        {
            // Opens the plug-in configuration bill modally in add-new status, with primary key
            // fixed at "1000".
            Kingdee.BOS.Core.Bill.BillShowParameter billShowParameter = new Kingdee.BOS.Core.Bill.BillShowParameter();
            billShowParameter.FormId = "HS_AcctPlugInConfig";
            billShowParameter.PKey = "1000";
            billShowParameter.Status = OperationStatus.ADDNEW;
            billShowParameter.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(billShowParameter);
        }

        private void InOutSeqSet()
        {
            // Opens the in/out sequence list modally; its control is hidden by AfterBindData.
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = "HS_OutInStockIndex";
            listShowParameter.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(listShowParameter);
        }

        /// <summary>
        /// Drops the cached stock-in parameters and refreshes the current year and period for the
        /// new policy.
        /// </summary>
        protected virtual void AcctgPolicyDataChanged(DataChangedEventArgs e)
        {
            this.SetCurYearPeriod();
            this.StockInParaObject = null;
        }

        /// <summary>
        /// A new system drops the cached stock-in parameters, so they are not passed to the
        /// stock-in form for another selection.
        /// </summary>
        protected virtual void AcctgSysDataChanged(DataChangedEventArgs e)
        {
            this.StockInParaObject = null;
        }

        /// <summary>
        /// A new organisation selection drops the cached stock-in parameters in the same way.
        /// </summary>
        protected virtual void AcctgOrgDataChanged(DataChangedEventArgs e)
        {
            this.StockInParaObject = null;
        }

        /// <summary>
        /// 根据选择的核算参数设置年期信息,如果界面必录契合的话，这样会比较方便
        /// </summary>
        private void SetCurYearPeriod()
        {
            // 核算体系
            long sysID = this.View.Model.GetBaseDataID(FACCTGSYSID);
            // Stops silently unless a system, at least one organisation and at least one policy
            // are selected.
            if(sysID == 0)
            {
                return;
            }
            List<long> lsOrgs = this.GetAcctOrgList();
            if(lsOrgs == null || lsOrgs.Count == 0)
            {
                return;
            }
            List<long> lsPolicys = this.GetAcctPolicyList();
            if(lsPolicys == null || lsPolicys.Count == 0)
            {
                return;
            }
            // FAllOrgClosed shows a localized yes or no depending on whether all selected
            // organisations are closed under the selected policies.
            bool allClosed = CommonServiceHelper.CheckOrgAllClosed(this.Context, sysID, lsOrgs, lsPolicys);
            if(allClosed)
            {
                this.View.Model.SetValue("FAllOrgClosed", ResManager.LoadKDString("是", "003192000009383",SubSystemType.FIN));
            }
            else
            {
                this.View.Model.SetValue("FAllOrgClosed", ResManager.LoadKDString("否", "003192000009384",SubSystemType.FIN));
            }
            // Year and period come from the first selected organisation and policy only.
            long orgId =  lsOrgs.FirstOrDefault();
            long policyId =  lsPolicys.FirstOrDefault();
            
            // Both fields are cleared first, so no old period remains when the service returns
            // nothing.
            this.View.Model.SetValue(FCURYEAR, null);
            this.View.Model.SetValue(FCURPERIOD, null);
            JSONObject periodInfo = CommonServiceHelper.GetSystemCurYearPeriod(this.Context,
                sysID, orgId, policyId, "HS");
            if (periodInfo != null)
            {
                var year = periodInfo.GetInt("CurYear");
                var period = periodInfo.GetInt("CurPeriod");
                this.View.Model.SetValue(FCURYEAR, year.ToString());
                this.View.Model.SetValue(FCURPERIOD, period.ToString());
                this.View.UpdateView("HS_OutStockAcctg");
            }
        }

        /// <summary>
        /// 打开界面
        /// </summary>
        /// <param name="strFormID">打开的界面ID</param>
        /// <param name="strDefBillTypeId">联查单据的类型</param>
        private void OpenForm(string strFormID, string strDefBillTypeId = "", bool bIsFromOutCal = false, ShowType type = ShowType.Modal)
        {
            // Only the first organisation and policy are passed, each as "0" when none is
            // selected; the system id is 0 when no system is chosen.
            List<long> ls = this.GetAcctOrgList();
            List<long> lsPolicys = this.GetAcctPolicyList();
            string finOrgID = ls.Count == 0 ? "0" : ls[0].ToString();
            string acctPolicy = lsPolicys.Count == 0 ? "0" : lsPolicys[0].ToString();
            DynamicObject acctSystem = this.View.Model.GetValue(FACCTGSYSID) as DynamicObject;
            long acctSysId = acctSystem == null ? 0 : Convert.ToInt64(acctSystem["Id"]);
            DynamicFormShowParameter form = new DynamicFormShowParameter();
            form.FormId = strFormID;
            form.ParentPageId = this.View.PageId;
            form.OpenStyle.ShowType = type;
            // The values are set on this wizard's own OpenParameter before the child form is
            // shown.
            this.View.OpenParameter.SetCustomParameter("acctSystemID", acctSysId);
            this.View.OpenParameter.SetCustomParameter("finOrgID", finOrgID);
            this.View.OpenParameter.SetCustomParameter("acctPolicyId", acctPolicy);
            this.View.OpenParameter.SetCustomParameter("defBillTypeId", strDefBillTypeId);
            this.View.OpenParameter.SetCustomParameter("isFromOutCal", bIsFromOutCal);

            if (strFormID == "HS_CALSTOCKIN")
            {
                // Only the stock-in calculation form receives the cached stock-in parameters from
                // an earlier visit.
                this.View.OpenParameter.SetCustomParameter("PreStockInParaObject", this.StockInParaObject);
            }
            // The callback keeps what the child returns: the price-setting form replaces
            // AutoGetPriceSetting when it returns data, and the stock-in form updates
            // StockInParaObject.
            this.View.ShowForm(form, (result) =>
            {
                switch (strFormID)
                {
                    case "HS_AutoInStockEstiSetting":
                        if (result.ReturnData == null)
                        {
                            break;
                        }
                        this.AutoGetPriceSetting = result.ReturnData as List<string>;
                        break;
                    case "HS_CALSTOCKIN":
                        if (result.ReturnData != null)
                        {
                            this.StockInParaObject = result.ReturnData;
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// 创建定时核算
        /// </summary>
        protected void CreateScheduled()
        {
            // Saves three records in order: the platform schedule, a schedule-info record holding
            // all parameters, and a schedule-accounting row; the parameter lookups need at least
            // one dimension.
            List<OutStockAcctgParameters> lsPara = this.GetCalParameters<OutStockAcctgParameters>();
            FormMetadata schMetadata = MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE", true) as FormMetadata;
            DynamicObject dyNew = new DynamicObject(schMetadata.BusinessInfo.GetDynamicObjectType());
            DynamicObject dyModel = this.Model.DataObject;
            DynamicObject dySchdule = new DynamicObject((dyNew["SCHEDULEINFO"] as DynamicObjectCollection).DynamicCollectionItemPropertyType);
            dyNew["NAME"] = dyModel["TASKNAME"];
            dyNew["DESCRIPTION"] = dyModel["TASKREMARKS"];
            dyNew["CREATETIME"] = TimeServiceHelper.GetSystemDateTime(this.Context);
            // The job runs the service class named by this type string.
            dyNew["SCHEDULECLASS"] = "IxbeNo.FIN.App.Core.OutAcctg.AcctgStencilService,IxbeNo.FIN.App.Core";
            dySchdule["EXECUTETIME"] = dyModel["EXECUTETIME"];
            dySchdule["EXECUTEINTERVALUNIT"] = dyModel["EXECUTEINTERVALUNIT"];
            dySchdule["EXECUTEINTERVAL"] = dyModel["EXECUTEINTERVAL"];
            dySchdule["BEGINTIME"] = dyModel["BEGINDATE"];
            dySchdule["ENDTIME"] = dyModel["ENDDATE"];
            dySchdule["FCRON"] = dyModel["CRON"];
            dySchdule["FAUTORECOVERYTIME"] = dyModel["AUTORECOVERYTIME"];
            dySchdule["FISAUTOEXECUTE"] = dyModel["ISAUTOEXECUTE"];
            // The schedule runs as an asynchronous job and starts in the active status, stored as
            // its numeric enum text.
            dySchdule["ISASYNCJOB"] = true;
            dySchdule["STATUS"] = ScheduleStatus.ACTIVE.ToString("D");
            (dyNew["SCHEDULEINFO"] as DynamicObjectCollection).Add(dySchdule);
            // dyNew["ID"] is read after this save to link the other two records to the schedule.
            BusinessDataServiceHelper.Save(this.Context, dyNew);
            // 定时核算
            FormMetadata scheduleInfo = MetaDataServiceHelper.Load(this.Context, "FIN_SCHEDULEINFO", true) as FormMetadata;
            DynamicObjectType schType = scheduleInfo.BusinessInfo.GetDynamicObjectType();
            ScheduleInfo scheduleCreate = new ScheduleInfo(new DynamicObject(schType));
            scheduleCreate.FBEGINTIME = Convert.ToDateTime(dyModel["BEGINDATE"]);
            scheduleCreate.FScheduleId = Convert.ToString(dyNew["ID"]);
            scheduleCreate.FUserId_Id = this.Context.UserId;
            // Only the first dimension's id is stored here, while Properties carries the full
            // parameter list.
            scheduleCreate.FDIMENSIONID = lsPara[0].DimensionId;
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("AcctgParameters", lsPara);
            scheduleCreate.Properties = properties;
            BusinessDataServiceHelper.Save(this.Context, scheduleCreate);
            FormMetadata scheduleAcctg = MetaDataServiceHelper.Load(this.Context, "HS_ScheduleAcctg", true) as FormMetadata;
            DynamicObject dyNewScheduleAcctg = new DynamicObject(scheduleAcctg.BusinessInfo.GetDynamicObjectType());
            // The list row shows the first parameter's system, organisation and policy.
            dyNewScheduleAcctg["ACCTGSYSTEMID_ID"] = lsPara[0].AcctgSys.Id;
            dyNewScheduleAcctg["ACCTGORGID_ID"] = lsPara[0].AcctgOrg.Id;
            dyNewScheduleAcctg["ACCTPOLICYID_ID"] = lsPara[0].AcctPolicy.Id;
            dyNewScheduleAcctg["SCHEDULEDID_ID"] = dyNew["ID"];
            // Type "2" marks cost-calculation parameters and "1" any other parameter type.
            dyNewScheduleAcctg["ACCTGTYPE"] = lsPara[0] is CostCalParameters ? "2" : "1";
            BusinessDataServiceHelper.Save(this.Context, scheduleAcctg.BusinessInfo, dyNewScheduleAcctg);
        }

        /// <summary>
        /// 执行间隔单位改变
        /// </summary>
        /// <param name="e"></param>
        private void ChangeCronVisible(DataChangedEventArgs e)
        {
            // Unit 6 shows the CRON field and hides the interval; every other unit does the
            // reverse, matching the checks in CheckScheduled.
            int v = Convert.ToInt32(this.Model.GetValue("FEXECUTEINTERVALUNIT"));
            if (v == 6)
            {
                this.View.GetControl("FEXECUTEINTERVAL").Visible = false;
                this.View.GetControl("FCRON").Visible = true;
            }
            else
            {
                this.View.GetControl("FEXECUTEINTERVAL").Visible = true;
                this.View.GetControl("FCRON").Visible = false;
            }
        }

        #region 基础资料过滤

        /// <summary>
        /// 核算体系取启用的
        /// </summary>
        private void AcctgSysF7Select(BeforeF7SelectEventArgs e)
        {
            // Lists only systems whose document status is 'C' and forbid status is 'A'.
            e.ListFilterParameter.Filter = GetSysFiterString();
        }

        /// <summary>
        /// Virtual so subclasses can change the system filter; number entry uses it as well.
        /// </summary>
        protected virtual string GetSysFiterString()
        {
            return "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ";
        }

        /// <summary>
        /// 核算组织可以多选，但也要过滤，且根据核算体系来过滤核算组织的范围
        /// </summary>
        private void AcctgOrgF7Select(BeforeF7SelectEventArgs e)
        {
            // No filter means no system is chosen yet, so the F7 is cancelled.
            string filterString = GetOrgFiterString();
            if (string.IsNullOrWhiteSpace(filterString))
            {
                e.Cancel = true;
            }
            e.ListFilterParameter.Filter = filterString;
        }

        protected virtual void AcctgOrgAfterF7Select(AfterF7SelectEventArgs e)
        {
            // Runs only for selections that were not cancelled; more than ten rows cancel the
            // selection and clear the field.
            if (!e.Cancel && !CheckSelectOrgCount(e.SelectRows.Count))
            {
                e.Cancel = true;
                this.View.ShowMessage(ResManager.LoadKDString("核算组织不能大于10个，请重新选择！", "003192000038086", SubSystemType.FIN));
                this.View.Model.SetValue(FACCTGORGID, null);
            }
        }

        protected virtual bool CheckSelectOrgCount(int count)
        {
            bool result = true;
            // Ten organisations are allowed; eleven or more fail.
            if(count > 10)
            {
                result = false;                
            }
            return result;
        }

        protected virtual string GetOrgFiterString()
        {
            // Returns empty when no system is chosen, which makes the F7 cancel and number entry
            // match nothing.
            long acctgSysId = this.GetAcctgSysId();
            if (acctgSysId == 0)
            {
                return "";
            }
            // 返回：取核算属性为财务核算的核算组织
            return BaseFunction.GetAcctOrgFilter(this.Context, this.View, acctgSysId,
                true, new List<string>() { "8c58ee3c2a7f4de8a1bd481ce37f10a3" });
        }

        /// <summary>
        /// 会计政策取已经初始化结束的政策
        /// 1、先校验指定的核算方法是属于哪个大类的核算方法
        /// 2、确定需要拿那一个结束初始化的选项的值
        /// 3、带出
        /// </summary>
        private void AcctgPolicyF7Select(BeforeF7SelectEventArgs e)
        {
            // An empty filter cancels the F7 at first.
            string filterString = GetPolicyFiterString();
            if (string.IsNullOrWhiteSpace(filterString))
            {
                e.Cancel = true;
            }
            // 在验证一下
            List<long> lsOrgIds = this.GetAcctOrgList();
            string strOrgIDs = string.Join(",", lsOrgIds);
            DynamicObject dyAcctgSystem = this.View.Model.GetValue(FACCTGSYSID) as DynamicObject;
            // When a system is selected, e.Cancel is then set from CheckHaveAcctPolicy for the
            // selected organisations, replacing the value set above.
            if(dyAcctgSystem != null)
            {
                e.Cancel = !BaseFunction.CheckHaveAcctPolicy(this.Context,
                    Convert.ToInt64(dyAcctgSystem["Id"]), strOrgIDs, this.View);
            }
            
            e.ListFilterParameter.Filter = filterString;
        }

        protected virtual string GetPolicyFiterString()
        {
            // Needs both a system and at least one organisation; a missing organisation shows an
            // error and returns an empty filter.
            long acctgSysId = this.GetAcctgSysId();
            if (acctgSysId == 0)
            {
                return "";
            }
            List<long> lsOrgIds = this.GetAcctOrgList();
            if (lsOrgIds.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择核算组织！", "003192000009333",
                    SubSystemType.FIN), MessageBoxType.Error);
                return "";
            }
            string strOrgIDs = string.Join(",", lsOrgIds);
            // Builds the policy filter from the system and a comma-joined organisation list, such
            // as "1,2".
            return BaseFunction.GetAcctPolicyFilterByAcctRange(this.Context, acctgSysId, strOrgIDs, true);
        }

        #endregion

        /// <summary>
        /// 初始化核算体系，核算组织，会计政策
        /// 1、核算体系-默认
        /// 2、核算组织-取核算体系下的第一个结束初始化的
        /// 3、会计政策-取核算组织下的第一个结束初始化的
        /// </summary>
        private void SetAcctYearPeriod(DynamicObject obj, object row)
        {
            // Fills defaults only while no system is set, so loaded or workbench values are not
            // overwritten.
            long sysID = this.View.Model.GetBaseDataID(FACCTGSYSID);
            if (sysID == 0)
            {
                this.SetDefaultAcctData();
                this.SetCurYearPeriod();
            }            
        }

        /// <summary>
        /// Sets the default system, then the organisation, then the policy; each guard that fails
        /// leaves the values already set in place.
        /// </summary>
        private void SetDefaultAcctData()
        {
            // 核算体系-默认
            long acctSysId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            this.View.Model.SetValue(FACCTGSYSID, acctSysId);
            // 核算组织－取核算体系下的第一个结束初始化的
            long orgId = 0;
            // A single-organisation context uses the current organisation; otherwise the main
            // organisation for the current one is looked up.
            if (!this.Context.IsMultiOrg)
            {
                orgId = this.Context.CurrentOrganizationInfo.ID;
            }
            else
            {
                orgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.View.Context,
                    this.Context.CurrentOrganizationInfo.ID);
            }
            if(orgId == 0)
            {
                return;
            }
            // The organisation is set only when the user holds the given permission item for it on
            // this form.
            if (!BaseFunction.IsAuthorizePermission(this.Context, this.View.OpenParameter.SubSystemId,
                this.View.BillBusinessInfo.GetForm().Id,
                "8c58ee3c2a7f4de8a1bd481ce37f10a3", orgId))
            {
                return;
            }
            // The organisation field is multi-select, so the id goes in as a one-element string
            // array.
            this.Model.SetValue(FACCTGORGID, new string[] { orgId.ToString() });
            // 会计政策
            long policyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, orgId, acctSysId);
            List<long> lsPolicys = this.GetInitedAcctPolicyIdList(acctSysId, orgId.ToString());
            if (lsPolicys == null || lsPolicys.Count == 0)
            {
                return;
            }
            if (!lsPolicys.Contains(policyId))
            {
                return;
            }
            this.Model.SetValue(FACCTPOLICYID, new string[] { policyId.ToString() });
        }

        /// <summary>
        /// 新增行
        /// </summary>
        /// <param name="strEntryKey">分录标识</param>
        protected void AddEntryRow(string strEntryKey)
        {
            // Adds a new row to the given entry through the model.
            this.View.Model.CreateNewEntryRow(strEntryKey);
        }
        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="strEntryKey">分录标识</param>
        protected void DeleteEntryRow(string strEntryKey)
        {
            // Deletes the entry's current row, whatever index the model reports as current.
            int index = this.View.Model.GetEntryCurrentRowIndex(strEntryKey);
            this.View.Model.DeleteEntryRow(strEntryKey, index);
        }

    }
}
