/*
 * Drives a multi-step inventory cost calculation wizard. OnInitialize fills three lookup tables:
 * step-changed handlers, step-changing handlers and button handlers. WizardStepChanged,
 * WizardStepChanging and ButtonClick only look up and run the matching entry. Entering the
 * data-preparation step reloads the business-data preview grid, and the "get data" button sends
 * the selected rows to a cost service behind a loading form. Entering the calculation step builds
 * the accounting parameters from the header fields and starts the calculation. When the
 * calculation returns an id, the progress bar polls OnQueryProgressValue using the stored
 * ComputeId and the same service type chosen from the header flags.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Business.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity.HS;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg
{
    /// <summary>
    /// Wizard plug-in whose behaviour is table-driven: the overridden framework events hold no step
    /// or button logic of their own and only run handlers registered during OnInitialize.
    /// </summary>
    [Description("存货计算向导界面插件")]
    public class StockCalEdit : AbstractWizardFormPlugIn
    {
        /// <summary>
        /// Id returned by the cost calculation service. StartProgressQuery sets it, and
        /// OnQueryProgressValue needs it; while it is blank, progress polling does nothing.
        /// </summary>
        public string ComputeId { get; set; }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        protected Dictionary<string, Action> ButtonClickAction = new Dictionary<string, Action>();

        /// <summary>
        /// Keyed by "&lt;step key&gt;_&lt;direction&gt;", built with the same format string in
        /// WizardStepChanged and InitalWizardChangedStepEvent, so the two must stay in step for a
        /// handler to fire.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>> _stepChangedEvent = new ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>>();
        /// <summary>
        /// Same key scheme as the step-changed table, but looked up with the step being left
        /// (OldWizardStep), so a handler here can cancel leaving that step.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>> _stepChangingEvent = new ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>>();
        /// <summary>
        /// Ordered price-source codes passed to the calculation. Set to defaults in
        /// InitalViewParam, then replaced by the user's saved settings in AutoGetPrice or by the
        /// settings dialog's return value in OpenForm.
        /// </summary>
        public List<string> AutoGetPriceSetting { get; private set; }
        /// <summary>
        /// 初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Order matters: the lookup tables must exist before any wizard or button event
            // arrives, and the plug-in rule comes last.
            base.OnInitialize(e);
            InitalViewParam();
            InitalWizardChangedStepEvent();
            InitalWizardChangingStepEvent();
            // Uses Dictionary.Add, which throws on a repeated key, so this must run only once per
            // plug-in instance.
            InitalButtonClickAction();
            // Re-reads the current year and period whenever the accounting policy field on the
            // header changes or gets an item added. The rule is not tied to the system or
            // organization fields.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged | RaiseEventType.ItemAdded, new Action<DynamicObject, object>(this.BindYearPeriod), "FAcctgPolicyId");
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {

            Action action;
            // Keys are registered in upper case, so any button key casing matches; buttons with no
            // entry are ignored.
            if (ButtonClickAction.TryGetValue(e.Key.ToUpperInvariant(), out action))
            {
                action.Invoke();
            }

        }

        /// <summary>
        /// 向导的进度改变后处理方法
        /// 作为向导实现类重载基类方法时，请先调用基类方法处理WizardForm的内部逻辑
        /// </summary>
        /// <param name="e">响应事件事件参数，记录需要的信息，由向导实现类设置参数后传出</param>
        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            // Base processing runs first so the wizard's internal state is current before the
            // custom handler runs.
            base.WizardStepChanged(e);
            if (e.WizardStep == null)
                return;
            Action<WizardStepChangedEventArgs> action = null;
            // For example, entering FWizard3 with a direction that formats as "1" gives
            // "FWizard3_1", which selects Action_StepProgress.
            var keyStr = string.Format("{0}_{1}", e.WizardStep.Key, e.UpDownEnum);
            if (_stepChangedEvent.TryGetValue(keyStr, out action) && action != null)
            {
                action(e);
            }
        }
        /// <summary>
        /// 向导的步骤正在改变的处理方法
        /// 作为向导实现类重载基类方法时，请先调用基类方法处理WizardForm的内部逻辑
        /// </summary>
        /// <param name="e">响应事件的参数，记录需要的信息，由向导实现类设置参数后传出</param>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            // No old step means there is nothing to validate, for example when the wizard first
            // opens.
            if (e.OldWizardStep == null)
                return;
            Action<WizardStepChangingEventArgs> action = null;
            var keyStr = string.Format("{0}_{1}", e.OldWizardStep.Key, e.UpDownEnum);
            if (_stepChangingEvent.TryGetValue(keyStr, out action) && action != null)
            {
                action(e);
            }
        }


        /// <summary>
        /// 自动触发-带进度条的接口调用
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Polling can start before a compute id exists, or run on a form that never started a
            // calculation; both cases return without touching the bar.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ComputeId))
            {
                return;
            }
            try
            {
                // The service type must match the one used to start the calculation.
                // GetCalServiceType derives it from the same header flags as Action_StepProgress.
                TaskProgressItem pItem = CostCalServiceHelper.GetScheduleProgress(this.Context, GetCalServiceType(), ComputeId);
                // A null progress item leaves the bar's caption and value unchanged for this poll.
                if (pItem == null)
                {
                    return;
                }
                e.Caption = pItem.Message;
                //最大值是100
                e.Value = pItem.ProgressValue;
            }
            catch (Exception ex)
            {
                // Setting 100 ends the bar so polling does not keep hitting a failing service. The
                // error is shown to the user and logged with its stack trace.
                e.Value = 100;//报错后直接把进度条置成100
                View.ShowMessage(ex.Message, MessageBoxType.Notice);
                LoggerWithContext.Info(this.Context, "OnQueryProgressValue", ex.Message + ex.StackTrace);
            }
        }
        #region 业务处理方法

        /// <summary>
        /// 初始化向导步骤改变的事件
        /// </summary>
        private void InitalWizardChangedStepEvent()
        {
            //数据准备
            _stepChangedEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard1", "1"), this.Action_DataPrepare, (key, instance) => instance);
            //成本计算
            _stepChangedEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard3", "1"), this.Action_StepProgress, (key, instance) => instance);
        }

        /// <summary>
        /// 初始化向导步骤改变前的事件
        /// </summary>
        private void InitalWizardChangingStepEvent()
        {
            // Called from OnInitialize, so the check of the first step runs before the data is loaded.
            _stepChangingEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard0", "1"), this.Jumping_LoadView, (key, instance) => instance);
        }


        /// <summary>
        /// 初始化按钮的点击事件
        /// </summary>
        private void InitalButtonClickAction()
        {
            //入库暂估规则设置 
            ButtonClickAction.Add("FPRICESETLINK", Button_AutoInStockEstiSetting);
            //获取业务
            ButtonClickAction.Add("FGETDATABUTTON", Button_GetBusinessDataAction);
        }
        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitalViewParam()
        {
            // Default price sources, used until saved user settings or the settings dialog replace
            // them. The codes are kept in this order.
            AutoGetPriceSetting = new List<string>();
            AutoGetPriceSetting.Add("2");//上期期末
            AutoGetPriceSetting.Add("1");//本期期初
            AutoGetPriceSetting.Add("3");//选材单-计划价
            AutoGetPriceSetting.Add("4");//集团月加权平均价
            AutoGetPriceSetting.Add("5");//物料表标准成本
            AutoGetPriceSetting.Add("6");//组织间结算价
        }
        #region 各步骤改变要处理的事物
        /// <summary>
        /// 成本计算步骤Action
        /// </summary>
        /// <param name="e"></param>
        private void Action_StepProgress(WizardStepChangedEventArgs e)
        {
            //触发核算
            CalOption calOption = new CalOption();
            // Module key for the cost calculation itself; the data-preparation button uses
            // "FIN_SJZB" instead.
            calOption.CalModuleKey = "FIN_CKHS";
            // Choosing the service type: FIsCalService off gives Synchronous; FIsCalService on
            // gives United, or Background if FUSECOMPUTETASK is also on. GetCalServiceType must
            // give the same answer.
            calOption.CalServiceType = CalServiceType.SynchronousComputation;
            object isCalService = View.Model.GetValue("FIsCalService");
            if (Convert.ToBoolean(isCalService))
            {
                calOption.CalServiceType = CalServiceType.UnitedComputation;
                object useComputeTask = View.Model.GetValue("FUSECOMPUTETASK");
                if (Convert.ToBoolean(useComputeTask))
                {
                    calOption.CalServiceType = CalServiceType.BackgroundComputation;
                }
            }
            // The parameters are built from the header fields at the moment the step is entered,
            // so later edits do not affect a running calculation.
            OutStockAcctgParameters outStockAcctgParameter = BuildAcctgParameters();
            // BuildCalPropertyKey returns an empty string for every module key, so the property
            // key is always empty here.
            calOption.CalPropertyKey = BuildCalPropertyKey(calOption.CalModuleKey);
            calOption.OperateOption.SetVariableValue("AcctgParameter", outStockAcctgParameter);
            //核算
            string computeId = CostCalServiceHelper.CostCalExecute(this.Context, calOption);
            // Only a non-blank id starts polling. Otherwise the bar is never started and ComputeId
            // keeps any earlier value.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                StartProgressQuery(computeId);
            }
        }

        /// <summary>
        /// 数据准备步骤Action
        /// </summary>
        /// <param name="e"></param>
        private void Action_DataPrepare(WizardStepChangedEventArgs e)
        {
            //重新加载数据预览列表
            ReloadBusinessDataPreEntity();
        }

        /// <summary>
        /// 跳转前，加载界面的动作
        /// </summary>
        /// <param name="e"></param>
        private void Jumping_LoadView(WizardStepChangingEventArgs e)
        {
            DynamicObject acctSys = View.Model.GetValue("FAcctgSystemId") as DynamicObject;
            // An empty reference or one with Id 0 counts as "not selected". Cancelling keeps the
            // wizard on the first step, so later steps can read FAcctgSystemId, though those
            // readers still index it directly.
            if (acctSys == null || Convert.ToInt64(acctSys["Id"]) == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("请选择核算体系！", "003192000009332", SubSystemType.FIN));
                e.Cancel = true;
            }
        }
        #endregion

        #region 获取数据和处理界面加载
        /// <summary>
        /// 入库暂估规则设置
        /// </summary>
        private void Button_AutoInStockEstiSetting()
        {
            // Passes ShowType.Default explicitly instead of OpenForm's modal default. The dialog's
            // return value still replaces AutoGetPriceSetting through OpenForm's callback.
            OpenForm("HS_AutoInStockEstiSetting", "", false, ShowType.Default);
        }

        /// <summary>
        /// 获取业务数据
        /// </summary>
        private void Button_GetBusinessDataAction()
        {
            //获取参数
            CostDataPrepareParameter parameter = BuildGetDataParameter();
            // Covers both an empty grid (null parameter) and a grid where no selected row had a
            // parseable year-month. In either case no task is created.
            if (parameter == null || ListUtils.IsEmpty(parameter.DataPacketList))
            {
                return;
            }
            // The task is created before the option so its TaskId can be put into the operate
            // option under "__TASKID__".
            TaskProxyItem item = new TaskProxyItem();
            CalOption calOption = new CalOption();
            //构造操作选项,并传递自定义的变量值
            calOption.OperateOption.SetVariableValue("CalParameter", parameter);
            //任务ID，用于连贯过程
            calOption.OperateOption.SetVariableValue("__TASKID__", item.TaskId);
            calOption.CalModuleKey = "FIN_SJZB";
            calOption.CalPropertyKey = BuildCalPropertyKey(calOption.CalModuleKey);
            // The parameter array is positional: the context must come first and the option
            // second, to match the target method's signature.
            List<object> paramsList = new List<object>();
            //第一个参数是上下文信息
            paramsList.Add(this.Context);
            //第二个参数是调用参数
            paramsList.Add(calOption);

            item.Title = ResManager.LoadKDString("正在获取业务数据...", "003043000037571", SubSystemType.FIN);
            item.Parameters = paramsList.ToArray();
            // The service class and method are given by name and run through the loading form, not
            // called directly from this plug-in.
            item.ClassName = "IxbeNo.FIN.App.CostCalModel.CostCalService,IxbeNo.FIN.App.CostCalModel";
            item.MethodName = "SynacCalExecute";

            // The callback runs after the task finishes and reloads the preview rows, so the grid
            // shows the packet statuses the task produced.
            FormUtils.ShowLoadingForm(View, item, null, true, (result) =>
            {
                //数据准备完成回调
                // 重新加载数据预览列表
                ReloadBusinessDataPreEntity();
            });
        }

        /// <summary>
        /// 根据核算参数得到会计期间
        /// </summary>
        /// <param name="dyObject"></param>
        private void BindYearPeriod(DynamicObject dyObject, object dy)
        {
            // The three header references are read at the time of the event, so the period follows
            // whatever system and organization are selected when the policy changes.
            DynamicObject acctSys = View.Model.GetValue("FAcctgSystemId") as DynamicObject;
            NumberNameId accSysInfo = new NumberNameId(acctSys);
            DynamicObject org = View.Model.GetValue("FAcctgOrgId") as DynamicObject;
            NumberNameId orgInfo = new NumberNameId(org);
            DynamicObject policy = View.Model.GetValue("FAcctgPolicyId") as DynamicObject;
            NumberNameId policyInfo = new NumberNameId(policy);
            // "HS" is the subsystem key also used for YearPeriodParameters.SystemKey in
            // BuildAcctgParameters.
            JSONObject curYearPeriod = CommonServiceHelper.GetSystemCurYearPeriod(this.Context, accSysInfo.Id, orgInfo.Id, policyInfo.Id, "HS");
            // With no current period returned, FYear and FPeriod keep their previous values.
            if (curYearPeriod != null)
            {
                int curYear = curYearPeriod.GetInt("CurYear");
                int curPeriod = curYearPeriod.GetInt("CurPeriod");
                // Both values are written as strings, then each field's view is refreshed.
                View.Model.SetValue("FYear", curYear.ToString());
                View.Model.SetValue("FPeriod", curPeriod.ToString());
                View.UpdateView("FYear");
                View.UpdateView("FPeriod");
            }
        }
        /// <summary>
        /// 组装获取数据参数
        /// </summary>
        /// <returns></returns>
        private CostDataPrepareParameter BuildGetDataParameter()
        {
            // A new parameter is built on every call; nothing is cached between button clicks.
            CostDataPrepareParameter parameter = new CostDataPrepareParameter();
            Entity dataPreEntity = View.BusinessInfo.GetEntity("FDataPreEntity");
            DynamicObjectCollection dataPreEntityRows = View.Model.GetEntityDataObject(dataPreEntity);
            // Returns null rather than an empty parameter when the grid has no rows. The caller
            // treats both the same way.
            if (ListUtils.IsEmpty(dataPreEntityRows))
            {
                return null;
            }
            // Matches text such as "2023年5月": group 1 is the four-digit year and group 2 the one-
            // or two-digit month.
            Regex rg = new Regex("(\\d{4})年(\\d{1,2})月");
            parameter.DataPacketList = new List<KeyValuePair<long, int>>();
            foreach (DynamicObject row in dataPreEntityRows)
            {
                // Only rows ticked in the grid are sent, and unticked rows are skipped without
                // notice.
                if (Convert.ToBoolean(row["IsSelected"]))
                {
                    long bizOrgId = Convert.ToInt64(row["BusinessOrgId_Id"]);
                    string yearMonth = Convert.ToString(row["YearMonth"]);
                    Match match = rg.Match(yearMonth);
                    // A successful match of this pattern always has groups 0 to 2. Rows whose text
                    // does not match are skipped silently.
                    if (match.Success && match.Groups.Count >= 3)
                    {
                        // Encodes the period as year*12+month. For example, 2023年5月 gives
                        // 2023*12+5 = 24281.
                        int period = Convert.ToInt32(match.Groups[1].Value) * 12 + Convert.ToInt32(match.Groups[2].Value);
                        // Packets are keyed by business organization id. The same organization can
                        // appear more than once with different periods.
                        parameter.DataPacketList.Add(new KeyValuePair<long, int>(bizOrgId, period));
                    }
                }
            }
            return parameter;
        }
        #endregion

        /// <summary>
        /// 组装核算参数
        /// </summary>
        /// <returns></returns>
        private OutStockAcctgParameters BuildAcctgParameters()
        {
            DynamicObject acctSys = View.Model.GetValue("FAcctgSystemId") as DynamicObject;
            NumberNameId accSysInfo = new NumberNameId(acctSys);
            DynamicObject org = View.Model.GetValue("FAcctgOrgId") as DynamicObject;
            NumberNameId orgInfo = new NumberNameId(org);
            DynamicObject policy = View.Model.GetValue("FAcctgPolicyId") as DynamicObject;
            NumberNameId policyInfo = new NumberNameId(policy);

            OutStockAcctgParameters outStockAcctgParameter = new OutStockAcctgParameters();
            outStockAcctgParameter.AcctgSys = accSysInfo;
            outStockAcctgParameter.AcctgOrg = orgInfo;
            outStockAcctgParameter.AcctPolicy = policyInfo;
            // Reads the default flag straight from the accounting system object. This relies on
            // Jumping_LoadView having ensured a system is chosen.
            outStockAcctgParameter.DefaultSys = (bool)acctSys["ISDefault"];

            YearPeriodParameters yearPeriod = new YearPeriodParameters();
            yearPeriod.AcctgSysId = accSysInfo.Id;
            yearPeriod.AcctgOrgId = orgInfo.Id;
            yearPeriod.AcctPolicyId = policyInfo.Id;
            // Selects the year-period data for this subsystem. WhichWay and WhichQuty are passed
            // to GetYearPeriodInfo as given.
            yearPeriod.SystemKey = "HS";
            yearPeriod.WhichWay = 1;
            yearPeriod.WhichQuty = 3;

            outStockAcctgParameter.YearPeriodInfo = CommonServiceHelper.GetYearPeriodInfo(View.Context, yearPeriod);
            // Each header checkbox or number is converted with Convert. An empty value becomes
            // false or 0 rather than throwing.
            outStockAcctgParameter.MaterialsCalQty = Convert.ToInt32(View.Model.GetValue("FMaterialsCalQty"));
            outStockAcctgParameter.NoUpdateAcctgBillCost = Convert.ToBoolean(View.Model.GetValue("FNoUpdateAcctgBillCost"));
            outStockAcctgParameter.WriteCostCalTable = Convert.ToBoolean(View.Model.GetValue("FWriteCostCalTable"));
            outStockAcctgParameter.VoucherIsUpdateBalance = Convert.ToBoolean(View.Model.GetValue("FUPDATETOBALANCE"));
            outStockAcctgParameter.IsOrgAcct = Convert.ToBoolean(View.Model.GetValue("FOrgAcct"));
            outStockAcctgParameter.IsAcctgInStock = Convert.ToBoolean(View.Model.GetValue("FInstockCalBox"));
            outStockAcctgParameter.IsZeroCostAutoGetPrice = Convert.ToBoolean(View.Model.GetValue("FZeroCostAutoGetPrice"));
            // Calls AutoGetPrice, which can replace the AutoGetPriceSetting property as a side
            // effect.
            outStockAcctgParameter.AutoGetPriceSetting = AutoGetPrice();
            // Always false here, whatever the header shows.
            outStockAcctgParameter.WriteOnlyErr = false;
            //自动平账容差金额
            outStockAcctgParameter.IsAutoAdjustBalance = Convert.ToBoolean(View.Model.GetValue("FChkAdjustEndAmount"));
            outStockAcctgParameter.AutoAdjustBalAmoutRange = Convert.ToDecimal(View.Model.GetValue("FAdjRange"));

            // Calculation types build up: each ticked checkbox adds its flags. FIsOutAcctg and
            // FIsCostCal both add OutStockAcctg and IsBuildingVouchers, and FIsCostCal adds the
            // sales flags on top.
            if (Convert.ToBoolean(View.Model.GetValue("FIsOutAcctg")))
            {
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.OutStockAcctg);
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.IsBuildingVouchers);
            }
            if (Convert.ToBoolean(View.Model.GetValue("FIsExpenseAllocate")))
            {
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.IsExpenseAllocate);
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.IsExpenseVoucher);
            }
            if (Convert.ToBoolean(View.Model.GetValue("FIsCostCal")))
            {
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.OutStockAcctg);
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.IsBuildingVouchers);
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.IsSalAmountRecord);
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.IsSalCostCalc);
                ParamUtil.AddCalType(outStockAcctgParameter, CalFlag.IsSalCostVoucher);
            }
            return outStockAcctgParameter;
        }

        /// <summary>
        /// Replaces the preview grid with the packet-status rows for the current system,
        /// organization and policy. The step-changed handler and the get-data callback both call
        /// it.
        /// </summary>
        private void ReloadBusinessDataPreEntity()
        {
            Entity dataPreEntity = View.BusinessInfo.GetEntity("FDataPreEntity");
            DynamicObject acctSys = View.Model.GetValue("FAcctgSystemId") as DynamicObject;
            DynamicObject org = View.Model.GetValue("FAcctgOrgId") as DynamicObject;
            DynamicObject policy = View.Model.GetValue("FAcctgPolicyId") as DynamicObject;
            // Indexes the three references directly, so all three must be selected before the data
            // step is entered.
            DynamicObjectCollection dataPreRows = CostDataPrepareServiceHelper.GetDataPackageStatuRows(this.Context, Convert.ToInt64(acctSys["Id"]),
                Convert.ToInt64(org["Id"]), Convert.ToInt64(policy["Id"]), dataPreEntity.DynamicObjectType);
            // An empty result returns early, so the grid keeps its existing rows instead of being
            // cleared.
            if (ListUtils.IsEmpty(dataPreRows))
            {
                return;
            }
            DynamicObjectCollection dataPreEntityRows = View.Model.GetEntityDataObject(dataPreEntity);
            // The clear and the adds happen between BeginIniti and EndIniti as one model
            // initialization, not as separate row edits. The rows from the service are added as
            // they are.
            View.Model.BeginIniti();
            dataPreEntityRows.Clear();
            foreach (DynamicObject row in dataPreRows)
            {
                dataPreEntityRows.Add(row);

            }
            View.Model.EndIniti();
            // The grid must be refreshed explicitly; changing the entity collection alone does not
            // redraw it.
            View.UpdateView("FDataPreEntity");
        }
        /// <summary>
        /// 获取计算类型
        /// </summary>
        /// <returns></returns>
        private CalServiceType GetCalServiceType()
        {
            // Mirrors the selection in Action_StepProgress. Background is used only when both
            // FIsCalService and FUSECOMPUTETASK are on.
            CalServiceType type = CalServiceType.BackgroundComputation;
            if (!Convert.ToBoolean(View.Model.GetValue("FIsCalService")))
            {
                type = CalServiceType.SynchronousComputation;
            }
            else if (!Convert.ToBoolean(View.Model.GetValue("FUSECOMPUTETASK")))
            {
                type = CalServiceType.UnitedComputation;
            }
            return type;
        }
        /// <summary>
        /// 缺省的价格类型
        /// </summary>
        /// <returns></returns>
        private List<string> AutoGetPrice()
        {
            DynamicObject returnObj = null;
            try
            {
                // Loads the current user's saved settings for the estimate-rule form. Any
                // exception is swallowed, and the current list is used instead.
                var formMetadata = MetaDataServiceHelper.GetFormMetaData(View.Context, "HS_AutoInStockEstiSetting");
                returnObj = UserParamterServiceHelper.Load(base.Context, formMetadata.BusinessInfo, this.Context.UserId, "HS_AutoInStockEstiSetting");
            }
            catch
            {
            }
            if (returnObj != null)
            {
                var importLevelRows = BillExtension.GetValue<DynamicObjectCollection>(returnObj, "LevelEntity");
                // If any saved row has a blank import level, the saved settings are ignored and
                // the current list is returned unchanged.
                if (importLevelRows.Any(o => string.IsNullOrWhiteSpace(BillExtension.GetValue<string>(o, "FImportLevel"))))
                {
                    return AutoGetPriceSetting;
                }
                // Rebuilds the list from the chosen rows in saved row order. If no row is chosen,
                // the result is an empty list, and later calls return it too.
                AutoGetPriceSetting = new List<string>();
                foreach (var o in importLevelRows)
                {
                    if (BillExtension.GetValue<bool>(o, "FCHOSE", false))
                    {
                        AutoGetPriceSetting.Add(BillExtension.GetValue<string>(o, "FImportLevel", string.Empty));
                    }
                }
            }
            return AutoGetPriceSetting;
        }
        /// <summary>
        /// Opens a child form of this wizard. The modal default can be overridden by the caller.
        /// </summary>
        private void OpenForm(string strFormID, string strDefBillTypeId = "", bool bIsFromOutCal = false, ShowType type = ShowType.Modal)
        {
            DynamicObject acctSys = View.Model.GetValue("FAcctgSystemId") as DynamicObject;
            NumberNameId accSysInfo = new NumberNameId(acctSys);
            DynamicObject acctOrg = View.Model.GetValue("FAcctgOrgId") as DynamicObject;
            NumberNameId orgInfo = new NumberNameId(acctOrg);
            DynamicObject acctPolicy = View.Model.GetValue("FAcctgPolicyId") as DynamicObject;
            NumberNameId policyInfo = new NumberNameId(acctPolicy);

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = strFormID;
            showParameter.ParentPageId = this.View.PageId;
            showParameter.OpenStyle.ShowType = type;

            // The context values are stored as custom parameters on this wizard's own
            // OpenParameter, not on showParameter.
            this.View.OpenParameter.SetCustomParameter("acctSystemID", accSysInfo.Id);
            this.View.OpenParameter.SetCustomParameter("finOrgID", orgInfo.Id);
            this.View.OpenParameter.SetCustomParameter("acctPolicyId", policyInfo.Id);
            this.View.OpenParameter.SetCustomParameter("defBillTypeId", strDefBillTypeId);
            this.View.OpenParameter.SetCustomParameter("isFromOutCal", bIsFromOutCal);
            this.View.ShowForm(showParameter, (result) =>
            {
                // Only the estimate-rule settings form feeds back: a non-null return value
                // replaces AutoGetPriceSetting for the next calculation.
                if (strFormID == "HS_AutoInStockEstiSetting" && result.ReturnData != null)
                {
                    AutoGetPriceSetting = result.ReturnData as List<string>;
                }
            });
        }
        /// <summary>
        /// 启动进度条
        /// </summary>
        private void StartProgressQuery(string computeId)
        {
            // If the form has no such progress bar, ComputeId stays unchanged and no polling
            // starts.
            ProgressBar progressBar = View.GetControl<ProgressBar>("FCalProgressBar");
            if (progressBar != null)
            {
                this.ComputeId = computeId;
                // The bar is reset to 0 before starting so an earlier run's value is not shown.
                // Start begins the polling that calls OnQueryProgressValue.
                progressBar.InvokeControlMethod("SetCurrentValue", 0);
                progressBar.SetFoldingStyle(true);//折叠
                progressBar.Start(1);
            }
        }
        /// <summary>
        /// 构造计算参数Key
        /// </summary>
        /// <param name="calModuleKey"></param>
        private string BuildCalPropertyKey(string calModuleKey)
        {
            // Returns an empty string for every module key, including both "FIN_CKHS" and
            // "FIN_SJZB".
            return "";
        }
        #endregion
    }
}
