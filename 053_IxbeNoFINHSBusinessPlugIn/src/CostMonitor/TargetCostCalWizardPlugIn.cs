/*
 * Drives a wizard form that gathers settings for a target-cost calculation, starts it on the
 * server and polls its progress until done. Step transitions go through two dictionaries keyed by
 * step key plus direction. The changing handlers validate the page being left, copy its values
 * into a shared TargetCostCalParameters object and choose the next page. The changed handlers
 * prepare the page just reached. FWizard0 collects accounting system, organization, policy and
 * material range, FWizard1 the standard cost version, FWizard2 the history periods and grouping
 * dimensions, and FWizard3 runs the calculation, while field rules keep dependent controls in step
 * and user parameters carry settings between sessions.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity.CostMonitor;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Validation;
using System.Collections.Concurrent;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core.Util;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.CostMonitor
{
	[Description("目标成本计算客户端插件")]
	public class TargetCostCalWizardPlugIn : AbstractWizardFormPlugIn
	{
		#region 全局变量组

        /// <summary>
        /// Maps "stepKey_direction" to the handler run once the wizard has reached a step. It is
        /// filled once in OnInitialize and read by WizardStepChanged, and a key with no entry
        /// simply means no action.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>> _stepChangedEvent = new ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>>();

        /// <summary>
        /// Same keying for handlers run before a step is left, built from the old step's key. A
        /// handler can cancel the move or redirect it by setting JumpWizardStepKey.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>> _stepChangingEvent = new ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>>();

        // 计算ID
        private String ComputeId = String.Empty;

        // 计算参数
        Core.Parameters.TargetCostCalParameters _calParameters = new Core.Parameters.TargetCostCalParameters();
		#endregion

		#region 属性

		/// <summary>
		/// Shared parameter object. BuildCalParameters(1) replaces it wholesale and steps 2 and 3
		/// then add to it, so leaving the first page again drops any standard version, period or
		/// dimension data gathered earlier until those pages are left again.
		/// </summary>
		Core.Parameters.TargetCostCalParameters CalParameters
		{
			get { return _calParameters; }
			set { _calParameters = value; }
		}

        /// <summary>
        /// 核算体系ID
        /// </summary>
        public long AcctgSystemId
        {
            get
            {
                // Read live from the header on each access rather than from CalParameters, so
                // UpdatePeriod and SetAcctYearPeriod see the current selection even before any
                // step has been left.
                return base.View.Model.GetBaseDataID("FAcctgSystemId"); ;
            }
        }

        /// <summary>
        /// 核算组织ID
        /// </summary>
        public long AcctgOrgId
        {
            get
            {
                return base.View.Model.GetBaseDataID("FAcctgOrgId"); ;
            }
        }

        /// <summary>
        /// 核算会计政策ID
        /// </summary>
        public long AcctgPolicyId
        {
            get
            {
                return base.View.Model.GetBaseDataID("FAcctgPolicyId"); ;
            }
        }
		#endregion

		#region 事件

		#region 初始化类(OnInitialize)
		public override void PreOpenForm(PreOpenFormEventArgs e)
		{
			// Runs the view-only license check with the form's caption before the base open logic
			// proceeds.
			LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);

			base.PreOpenForm(e);
		}

		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);

			// Both handler tables are filled before any step event can fire. WizardStepChanged and
			// WizardStepChanging only look handlers up and do nothing for unregistered keys.
			InitalWizardChangedStepEvent();
			InitalWizardChangingStepEvent();

            // AfterEntryChanged rules: changing either year rebuilds the matching period list
            // through UpdatePeriod.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterEntryChanged, BindStartPeriod, new string[] { "FStartYear" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterEntryChanged, BindEndPeriod, new string[] { "FEndYear" });
            // BeforeEntryChanged rules keep dependent controls consistent with the create flag,
            // the accounting-dimension flag, the all-materials flag and the range type. Each
            // handler reads its flag from the header row passed in.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BeforeEntryChanged, BindCreateType, new string[] { "FCreateTargetCost" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BeforeEntryChanged, BindCreateDimension, new string[] { "FByAcctgDime" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BeforeEntryChanged, BindCreateRange, new string[] { "FCreateByAll" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BeforeEntryChanged, BindRangeEntity, new string[] { "FCreateTargetRange" });

            // Defaults for system, organization and policy are filled on inner view
            // initialization, but only while no accounting system is set; see SetAcctYearPeriod.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.OnInnerViewInitialized, SetAcctYearPeriod);
            // After new data is created, the system, organization and FTargetByStd fields are
            // handed to the lock helper.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterCreateNewData, SetStdEditionLocked);
		}

        private void SetStdEditionLocked(DynamicObject dyObject, object dy)
        {
            string[] lockFields = { "FAcctgSystemId", // 核算体系
                                  "FAcctgOrgId", // 核算组织
                                  "FTargetByStd"};
            base.View.FINStdLockField(lockFields);

            // FTargetByStd goes to both helpers, the lock helper above and the visibility helper
            // here.
            string[] visibleFields = { "FTargetByStd"};
            base.View.FINStdVisibleField(visibleFields);
        }
        #endregion

        #region 基础资料
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // A filter from the shared accounting-filter helper takes precedence. Only when it is
            // empty does the form fall back to its own field-specific filter.
            string acctgFilter = CommonBusinessUtils.GetAcctgFilter(this.View, e.BaseDataFieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter))
            {
                e.Filter = acctgFilter;
            }
            else
            {
                if (e.BaseDataFieldKey.Equals("FMATERIALID", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // For the material field the isolation organization list is cleared, so a
                    // lookup by number is not narrowed by organization isolation. The
                    // accounting-based material filter below restricts the set instead.
                    e.QueryBuilderParemeter.IsolationOrgList.Clear();
                }

                // For FMATERIALID without a system or organization this is " 1=2 ", a SQL
                // condition no row satisfies, so the typed number matches nothing. Other fields
                // get an empty string.
                e.Filter = this.GetSetBaseDataFilter(e.BaseDataFieldKey.ToUpperInvariant(), e.Row);
            }
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string acctgFilter = CommonBusinessUtils.GetAcctgFilter(this.View, e.FieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter))
            {
                // "1=2" is the sentinel for "no valid choice": the selection list is not opened at
                // all, rather than shown empty.
                if (acctgFilter.Trim().Equals("1=2"))
                {
                    e.Cancel = true;
                    return;
                }

                e.ListFilterParameter.Filter = acctgFilter;
                return;
            }
            else
            {
                if (e.FieldKey.Equals("FMATERIALID", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    ListShowParameter listFilterParameter = e.DynamicFormShowParameter as ListShowParameter;
                    // Turns off organization isolation for the material list, mirroring the
                    // cleared isolation list in BeforeSetItemValueByNumber.
                    listFilterParameter.IsIsolationOrg = false;
                }

                string filter = this.GetSetBaseDataFilter(e.FieldKey.ToUpperInvariant(), e.Row);
                // Trim is needed because GetSetBaseDataFilter returns the sentinel with
                // surrounding spaces.
                if (filter.Trim().Equals("1=2"))
                {
                    e.Cancel = true;
                    return;
                }

                e.ListFilterParameter.Filter = filter;
            }
        }
        #endregion
        
        #region 向导-页面事件类
        //7期-制单人用户设置，新增载入核算体系
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Reloads the parameters that DoCal last saved for this user and form, so new data
            // starts from the previous run's system, organization and policy.
            DynamicObject paraObj = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(this.Context, View.Model.BusinessInfo, this.Context.UserId, View.Model.BusinessInfo.GetForm().Id, "");
            if (paraObj != null)
            {
                // Convert.ToInt64 turns a null stored value into 0, so missing keys set empty ids
                // rather than failing the conversion.
                long acctgSystemId = Convert.ToInt64(paraObj["AcctgSystemId_Id"]);
                long acctgOrgId = Convert.ToInt64(paraObj["AcctgOrgId_Id"]);
                long acctgPolicyId = Convert.ToInt64(paraObj["AcctgPolicyId_Id"]);
                this.View.Model.SetValue("FAcctgSystemId", acctgSystemId);
                this.View.Model.SetValue("FAcctgOrgId", acctgOrgId);
                this.View.Model.SetValue("FAcctgPolicyId", acctgPolicyId);
            }
        }
        /// <summary>
        /// 功能模块切换事件
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);
            // Without a current step there is nothing to dispatch.
            if (e.WizardStep == null)
            {
                return;
            }

            Action<WizardStepChangedEventArgs> stepChangedEvent = null;
            // Key is the reached step plus the direction value. For example, "FWizard3_1" selects
            // Action_StepProgress when the direction formats as 1.
            string key = string.Format("{0}_{1}", e.WizardStep.Key, e.UpDownEnum);
            if (_stepChangedEvent.TryGetValue(key, out stepChangedEvent) && stepChangedEvent != null)
            {
                stepChangedEvent(e);
            }
        }

        /// <summary>
        /// 功能模块切换事件(切换前)
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            if (e.OldWizardStep == null)
            {
                return;
            }

            Action<WizardStepChangingEventArgs> stepChangingEvent = null;
            // Built from the step being left, so "FWizard0_1" routes leaving the first page to
            // Jumping_CreateTarget.
            string key = string.Format("{0}_{1}", e.OldWizardStep.Key, e.UpDownEnum);
            if (_stepChangingEvent.TryGetValue(key, out stepChangingEvent) && stepChangingEvent != null)
            {
                stepChangingEvent(e);
            }
        }

        #endregion

        #region 单据体按钮事件
        /// <summary>
        /// 单据体按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Only the range entry's toolbar buttons are handled here; any other bar item is
            // ignored.
            switch (e.BarItemKey)
            {
                case "tbNewRow":
                    this.Model.CreateNewEntryRow("FCreateRangeEntity");
                    break;
                case "tbDeleteRow":
                    // Deletes whichever row the model reports as current in the range entry.
                    int row = this.Model.GetEntryCurrentRowIndex("FCreateRangeEntity");
                    this.Model.DeleteEntryRow("FCreateRangeEntity", row);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 初始化向导页面事件
        /// <summary>
        /// 初始化向导页面点击下一步时触发的事件
        /// </summary>
        private void InitalWizardChangedStepEvent()
        {
            // Arrival handlers: FWizard1 maps to a no-op, FWizard2 gets default periods and
            // FWizard3 starts the calculation. The update delegate returns the existing value, so
            // a repeated call keeps the first handler registered for a key.
            this._stepChangedEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard1", "1"), this.Action_StepStd, (key, instance) => instance);
            this._stepChangedEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard2", "1"), this.Action_StepHistoryCost, (key, instance) => instance);
            this._stepChangedEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard3", "1"), this.Action_StepProgress, (key, instance) => instance);
        }

        /// <summary>
        /// 初始化向导页面点击上/下一步时触发的事件
        /// </summary>
        private void InitalWizardChangingStepEvent()
        {
            // Departure handlers under suffix 1 for pages 0, 1 and 2, plus one under suffix 2 for
            // page 2 that jumps to FWizard0.
            this._stepChangingEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard0", "1"), this.Jumping_CreateTarget, (key, instance) => instance);
            this._stepChangingEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard1", "1"), Jumping_StdCostSet, (key, instance) => instance);
            this._stepChangingEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard2", "1"), this.Jumping_HistoryCostSet, (key, instance) => instance);
            this._stepChangingEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard2", "2"), this.Jumping_HistoryCostSetUp, (key, instance) => instance);
        }

        private void Jumping_CreateTarget(WizardStepChangingEventArgs e)
        {
            // Validation runs before parameters are built, so a rejected page leaves the previous
            // CalParameters untouched.
            if (!StepCreateTargetValidator())
            {
                e.Cancel = true;
                return;
            }
            BuildCalParameters(1);
            // If target cost is not being created, or the type is "1", the wizard jumps to
            // FWizard2; otherwise it goes to FWizard1. BindCreateType forces type "1" when
            // creation is off, so both conditions lead to the same page.
            if (!(CalParameters.IsCreateTargetCost) || CalParameters.CreateTargetType.Equals("1"))
            {
                e.JumpWizardStepKey = "FWizard2";
            }
            else
            {
                e.JumpWizardStepKey = "FWizard1";
            }
        } 
        
        /// <summary>
        /// 切换步骤时，需要校验待切换到的页面
        /// </summary>
        /// <param name="e"></param>
        private void Jumping_HistoryCostSet(WizardStepChangingEventArgs e)
        {
            // The period order is checked first. On success, the period and dimension settings are
            // added to the object built when the first page was left.
            if (!StepHistoryCostValidator())
            {
                e.Cancel = true;
                return;
            }

            BuildCalParameters(3);
            e.JumpWizardStepKey = "FWizard3";
        }
        private void Jumping_HistoryCostSetUp(WizardStepChangingEventArgs e)
        {
            // Under suffix 2, leaving FWizard2 goes straight to FWizard0 and bypasses FWizard1,
            // whichever page led here.
            e.JumpWizardStepKey = "FWizard0";
        }
        private void Jumping_StdCostSet(WizardStepChangingEventArgs e)
        {
            // A standard cost version is required before the calculation page. Its Id becomes
            // StdCostVersionId through step 2.
            if (!StepStdCostSetValidator())
            {
                e.Cancel = true;
                return;
            }
            BuildCalParameters(2);
            e.JumpWizardStepKey = "FWizard3";
        }
        private void Jumping_TargetCheckResult(WizardStepChangingEventArgs e)
        {

            if (!StepTargetCheckResultValidator())
            {
                e.Cancel = true;
                return;
            }
            BuildCalParameters(2);
            if (CalParameters.CreateTargetType.Equals("1"))
            {
                e.JumpWizardStepKey = "FWizard3";
            }
            else if (CalParameters.CreateTargetType.Equals("2"))
            {
                e.JumpWizardStepKey = "FWizard2";
            }
        }
        #endregion

        #region 向导页面切换
        private void Action_StepHistoryCost(WizardStepChangedEventArgs e)
        {
            // The dimension is built from the ids captured when the first page was left. The
            // shared helper then fills the start and the end year/period fields, passing the same
            // -1 argument for both.
            CalDimension dim = new CalDimension();

            dim.AcctSystemId = CalParameters.AcctgSystemId;
            dim.AcctOrgId = CalParameters.AcctgOrgId;
            dim.AcctPolicyId = CalParameters.AcctgPolicyId;
            CommonBusinessUtils.SetYearNPeriod(this.Context, this.View, dim, "FStartYear", "FStartPeriod", -1);

            CommonBusinessUtils.SetYearNPeriod(this.Context, this.View, dim, "FEndYear", "FEndPeriod", -1);
        }

        /// <summary>
        /// 加载目标成本复核结果页签
        /// </summary>
        /// <param name="e"></param>
        private void Action_TargetCheckResult(WizardStepChangedEventArgs e)
        {
            EntryEntity auditResEntity = this.View.BusinessInfo.GetEntryEntity("FAuditResultEntity");
            EntryEntity createResEntity = this.View.BusinessInfo.GetEntryEntity("FCreateResultEntry");

            Tuple<DynamicObjectType, DynamicObjectType> tuple = new Tuple<DynamicObjectType, DynamicObjectType>(
                auditResEntity.DynamicObjectType,
                createResEntity.DynamicObjectType);
            var result = CostMonitorServiceHelper.GetTargetCostResultEntry(this.Context, this.CalParameters, tuple);

            var auditResRows = this.Model.GetEntityDataObject(auditResEntity);
            var createResRows = this.Model.GetEntityDataObject(createResEntity);

            this.View.Model.BeginIniti();
            auditResRows.Clear();
            foreach (var row in result.Item1)
            {
                auditResRows.Add(row);
            }
            createResRows.Clear();
            foreach (var row in result.Item2)
            {
                createResRows.Add(row);
            }
            this.View.Model.EndIniti();

            // 加刷分录
            this.View.UpdateView("FAuditResultEntity");
            this.View.UpdateView("FCreateResultEntry");
        }

        private void Action_StepStd(WizardStepChangedEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// 进度条页面
        /// </summary>
        /// <param name="e"></param>
        private void Action_StepProgress(WizardStepChangedEventArgs e)
        {
            // Previous and Finish are disabled under the ProgressLoad key while the calculation
            // runs. OnQueryProgressValue later re-enables Finish only, so Previous stays disabled.
            this.View.StyleManager.SetEnabled("FPrevious", "ProgressLoad", false);
            this.View.StyleManager.SetEnabled("FFinish", "ProgressLoad", false);

            // 执行计算
            DoCal();
        }

        /// <summary>
        /// Starts the server calculation and stores the returned id in ComputeId, which
        /// OnQueryProgressValue uses for polling. The id is assigned before the progress bar starts
        /// so polling has it. The form data is then saved as this user's parameters, which
        /// AfterCreateNewData reads back.
        /// </summary>
        private void DoCal()
        {
            // 创建计算ID
            this.ComputeId = CostMonitorServiceHelper.TargetCostCal(this.Context, CalParameters);

            // 开始计算，启动进度条
            this.StartProgressBar();
            //7期-保存用户参数-目标成本计算
            Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Save(this.Context, View.BusinessInfo, View.Model.DataObject, View.Model.BusinessInfo.GetForm().Id, this.Context.UserId, "");
        }

        #region 进度条
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);

            try
            {
                // Polls the task by ComputeId. Once the value reaches 100 or more, Finish becomes
                // available.
                TaskProgressItem taskProgress = CostMonitorServiceHelper.GetTaskProgressValue(this.Context, this.ComputeId);

                e.Value = taskProgress.ProgressValue;
                e.Caption = taskProgress.Message;

                if (taskProgress.ProgressValue >= 100)
                {
                    this.View.StyleManager.SetEnabled("FFinish", "ProgressLoad", true);
                }
            }
            catch (Exception ex)
            {
                // On any exception the bar is forced to 100, and the message is shown and logged.
                // Finish is also re-enabled, so the user can close the wizard.
                e.Value = 100;
                this.View.ShowMessage(ex.Message, MessageBoxType.Notice);
                Kingdee.BOS.Log.LoggerWithContext.Info(this.Context, "OnQueryProgressValue", ex.Message + ex.StackTrace);
                this.View.StyleManager.SetEnabled("FFinish", "ProgressLoad", true);
            }
        }
        /// <summary>
        /// 启动进度条并加入任务
        /// </summary>
        private void StartProgressBar()
        {
            // The bar is reset to 0 before it starts, so no earlier value is shown.
            this.View.GetControl("FProgressBar").InvokeControlMethod("SetCurrentValue", new object[] { 0 });
            this.View.GetControl<ProgressBar>("FProgressBar").Start(3);
            this.View.GetControl<ProgressBar>("FProgressBar").SetFoldingStyle(true);
        }
        #endregion
        #endregion

        #region 创建参数
        /// <summary>
        /// Copies one page's inputs into CalParameters: 1 recreates the object from the first page,
        /// 2 adds the standard version, and 3 adds history periods and grouping dimensions. Cases 2
        /// and 3 change the current object, so they depend on case 1 having run first.
        /// </summary>
        private void BuildCalParameters(int step)
        {
            switch (step)
            {
                // 创建目标成本
                case 1:
                    {
                        // A new object means flags and id lists from an earlier pass through the
                        // wizard do not survive.
                        _calParameters = new Core.Parameters.TargetCostCalParameters();
                       
                        {
                            /* 创建向导 */
                            DynamicObject acctgSystemId = this.View.Model.GetValue("FAcctgSystemId") as DynamicObject;
                            // Each base-data field holds a DynamicObject or null. A null value
                            // leaves the id at the new object's default.
                            if (acctgSystemId != null)
                            {
                                this.CalParameters.AcctgSystemId = Convert.ToInt64(acctgSystemId["Id"]);
                            }

                            DynamicObject acctgOrg = this.View.Model.GetValue("FAcctgOrgId") as DynamicObject;
                            if (acctgOrg != null)
                            {
                                this.CalParameters.AcctgOrgId = Convert.ToInt64(acctgOrg["Id"]);
                            }

                            DynamicObject policyObject = this.View.Model.GetValue("FAcctgPolicyId") as DynamicObject;
                            if (policyObject != null)
                            {
                                this.CalParameters.AcctgPolicyId = Convert.ToInt64(policyObject["Id"]);
                            }
                            // Convert.ToDecimal, Convert.ToBoolean and Convert.ToString map a null
                            // field value to 0, false and an empty string.
                            CalParameters.TargetRate = Convert.ToDecimal(this.View.Model.GetValue("FTargetRate"));
                            CalParameters.CreateTargetType = Convert.ToString(this.View.Model.GetValue("FCreateTargetType"));

                            CalParameters.IsOverTargetCost = Convert.ToBoolean(this.View.Model.GetValue("FIsOverTarget"));


                            CalParameters.CreateAllRange = Convert.ToBoolean(this.View.Model.GetValue("FCreateByAll"));
                            CalParameters.IsCreateTargetCost= Convert.ToBoolean(this.View.Model.GetValue("FCreateTargetCost"));
                              CalParameters.AutomaticAuditCostRange= Convert.ToBoolean(this.View.Model.GetValue("FAutomaticAuditCostRange"));
                            // Id lists are filled only when not all materials are chosen. Range
                            // type "1" takes category ids and any other value takes material ids.
                            // Rows are de-duplicated but not filtered by value, so ids 5, 0, 5
                            // give the list 5, 0.
                            if (!CalParameters.CreateAllRange)
                            {
                                var entity = this.View.BusinessInfo.GetEntity("FCreateRangeEntity");
                                var dyObjs = this.View.Model.GetEntityDataObject(entity);

                                string rangeType = Convert.ToString(this.View.Model.GetValue("FCreateTargetRange"));
                                if (rangeType.Equals("1"))
                                {
                                    CalParameters.CategoryIds = dyObjs.Select(o => Convert.ToInt64(o["MaterialCategory_Id"])).Distinct().ToList();
                                }
                                else
                                {
                                    CalParameters.MaterialIds = dyObjs.Select(o => Convert.ToInt64(o["MaterialId_Id"])).Distinct().ToList();
                                }
                            }
                        }
                    }
                    break;
                case 2:
                    {
                        object objStdEdtion = this.View.Model.GetValue("FStdCostVersion");
                        if (objStdEdtion != null)
                        {
                            // The stored value is the version's Id. StepStdCostSetValidator has
                            // already stopped a null value before this step runs.
                            DynamicObject stdEditionObject = objStdEdtion as DynamicObject;
                            this.CalParameters.StdCostVersionId = Convert.ToInt64(stdEditionObject["Id"]);
                        }
                    }
                    break;
                case 3:
                    {
                        CalParameters.ByAcctgDime = Convert.ToBoolean(this.View.Model.GetValue("FByAcctgDime"));
                        CalParameters.ForceLoadHistory = Convert.ToBoolean(this.View.Model.GetValue("FForceLoadHistory"));
                        CalParameters.CostDimension = Convert.ToString(this.View.Model.GetValue("FCreateDimensions"));

                        // Codes arrive as a comma-separated string, so "A,C" yields A and C and
                        // adds D_Material and D_Category. When ByAcctgDime is set,
                        // BindCreateDimension has cleared the string, so the array is empty and no
                        // group dimension is added.
                        var dimension = CalParameters.CostDimension.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                        // Contains here works on the split array, so it matches whole codes, not
                        // substrings of the original string.
                        if (dimension.Contains("A"))
                        {
                            CalParameters.AddGroupDime(StockDimeFlag.D_Material);
                        }

                        if (dimension.Contains("B"))
                        {
                            CalParameters.AddGroupDime(StockDimeFlag.D_NONEOS);
                        }
                        if (dimension.Contains("C"))
                        {
                            CalParameters.AddGroupDime(StockDimeFlag.D_Category);
                        }

                        if (dimension.Contains("D"))
                        {
                            CalParameters.AddGroupDime(StockDimeFlag.D_BomVersion);
                        }

                        if (dimension.Contains("E"))
                        {
                            CalParameters.AddGroupDime(StockDimeFlag.D_Batch);
                        }
                        if (dimension.Contains("F"))
                        {
                            CalParameters.AddGroupDime(StockDimeFlag.D_POEntry);
                        }
                        // Period bounds are stored as chosen; StepHistoryCostValidator has already
                        // checked their order.
                        CalParameters.StartYear = Convert.ToInt32(this.View.Model.GetValue("FStartYear"));
                        CalParameters.StartPeriod = Convert.ToInt32(this.View.Model.GetValue("FStartPeriod"));

                        CalParameters.EndYear = Convert.ToInt32(this.View.Model.GetValue("FEndYear"));
                        CalParameters.EndPeriod = Convert.ToInt32(this.View.Model.GetValue("FEndPeriod"));
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 界面逻辑校验
        /// <summary>
        /// 创建目标成本页的校验逻辑
        /// </summary>
        /// <returns></returns>
        private bool StepCreateTargetValidator()
        {
            // Starts at 1, so choosing all materials passes without inspecting the entry.
            int count = 1;
            //不按所有物料
            if (!Convert.ToBoolean(this.View.Model.GetValue("FCreateByAll")))
            {
                var entity = this.View.BusinessInfo.GetEntity("FCreateRangeEntity");
                var dyObjs = this.View.Model.GetEntityDataObject(entity);

                var rangeType = Convert.ToString(this.View.Model.GetValue("FCreateTargetRange"));
                if (rangeType.Equals("1"))
                {
                    // Counts distinct positive ids, so blank rows do not count. Ids 0, 7, 7 give 1
                    // and pass, while rows that are all 0 give 0 and fail with the message below.
                    count = dyObjs.Select(o => Convert.ToInt64(o["MaterialCategory_Id"])).Where(o => o > 0).Distinct().Count();
                }
                else
                {
                    count = dyObjs.Select(o => Convert.ToInt64(o["MaterialId_Id"])).Where(o => o > 0).Distinct().Count();
                }
            }

            if (count > 0)
            {
                return true;
            }

            this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要计算的物料范围！", "003043000033767", SubSystemType.FIN));
            return false;
        }

        /// <summary>
        /// 历史成本页的校验逻辑
        /// </summary>
        /// <returns></returns>
        private bool StepHistoryCostValidator()
        {
            int startYear = Convert.ToInt32(this.View.Model.GetValue("FStartYear"));
            int startPeriod = Convert.ToInt32(this.View.Model.GetValue("FStartPeriod"));

            int endYear = Convert.ToInt32(this.View.Model.GetValue("FEndYear"));
            int endPeriod = Convert.ToInt32(this.View.Model.GetValue("FEndPeriod"));

            // Periods are compared as year*12+period. A start at year Y period 11 gives 12Y+11 and
            // an end at year Y+1 period 2 gives 12Y+14, so it passes; equal values also pass.
            if (startYear * 12 + startPeriod > endYear * 12 + endPeriod)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("开始期间不能早于历史期间！", "003043000033768", SubSystemType.FIN));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 目标成本计算复核页的校验逻辑
        /// </summary>
        /// <returns></returns>
        private bool StepTargetCheckResultValidator()
        {
            return true;
        }

        /// <summary>
        /// 标准成本设置页的校验逻辑
        /// </summary>
        /// <returns></returns>
        private bool StepStdCostSetValidator()
        {
            // Only a null version is rejected; any set value passes.
            object obj = this.View.Model.GetValue("FStdCostVersion");
            if (obj == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("标准成本版本不能为空！", "003043000033769", SubSystemType.FIN));
                return false;
            }
            return true;
        }
        #endregion

        #region 智能绑定
        //期间改变
        private void BindStartPeriod(DynamicObject dyObjRow, Object dy)
        {

            // Takes the new start year from the header row and rebuilds the start period list for
            // it.
            int yearValue = Convert.ToInt32(dyObjRow["StartYear"]);
            this.UpdatePeriod(yearValue, "FStartPeriod");
        }
        //期间改变
        private void BindEndPeriod(DynamicObject dyObjRow, Object dy)
        {
            int yearValue = Convert.ToInt32(dyObjRow["EndYear"]);
            this.UpdatePeriod(yearValue, "FEndPeriod");
        }
        //目标成本类型绑定
        private void BindCreateType(DynamicObject dyObjRow, Object dy)
        {
            // When the create flag is off, the type field is locked and set to "1". This matches
            // Jumping_CreateTarget, which then skips the standard-cost page.
            bool createByAll = Convert.ToBoolean(dyObjRow["CreateTargetCost"]);

            if (createByAll)
            {
                this.View.StyleManager.SetEnabled("FCreateTargetType", "IsCreateTarget_Lock", true);
            }
            else
            {
                this.View.StyleManager.SetEnabled("FCreateTargetType", "IsCreateTarget_Lock", false);
                this.View.Model.SetValue("FCreateTargetType", "1");
            }
        }
        //目标成本维度绑定
        private void BindCreateDimension(DynamicObject dyObjRow, Object dy)
        {
            // Grouping by accounting dimension clears and locks the custom dimension list. Turning
            // it off unlocks the list without restoring the old values.
            bool byAcctgDime = Convert.ToBoolean(dyObjRow["ByAcctgDime"]);

            if (byAcctgDime)
            {
                this.View.Model.SetValue("FCreateDimensions", string.Empty);
            }
            this.View.StyleManager.SetEnabled("FCreateDimensions", "ByAcctgDime", !byAcctgDime);
        }
        //目标成本范围绑定
        private void BindCreateRange(DynamicObject dyObjRow, Object dy)
        {
            bool createByAll = Convert.ToBoolean(dyObjRow["CreateByAll"]);

            // 物料范围类型不用
            this.View.StyleManager.SetEnabled("FCreateTargetRange", "CreateByAll", !createByAll);

            // Choosing all materials disables the range type and the range entry and deletes the
            // entry's rows, so no leftover rows remain if the flag is later cleared.
            if (createByAll)
            {
                this.View.Model.DeleteEntryData("FCreateRangeEntity");
            }

            // 按范围
            this.View.StyleManager.SetEnabled("FCreateRangeEntity", "CreateByAll", !createByAll);
        }
        //目标成本分录绑定
        private void BindRangeEntity(DynamicObject dyObjRow, Object dy)
        {
            // 先删除
            this.View.Model.DeleteEntryData("FCreateRangeEntity");
            // Rows are cleared first because ids chosen under one range type do not fit the other.
            // Type "1" shows only the category column, type "2" only the material columns, and any
            // other value changes no visibility.
            string type = Convert.ToString(dyObjRow["CreateTargetRange"]);
            if (type.Equals("1"))
            {
                this.View.StyleManager.SetVisible("FMaterialId", "CreateTargetRange", false);
                this.View.StyleManager.SetVisible("FMaterialName", "CreateTargetRange", false);
                this.View.StyleManager.SetVisible("FMaterialCategory", "CreateTargetRange", true);
            }
            else if (type.Equals("2"))
            {
                this.View.StyleManager.SetVisible("FMaterialId", "CreateTargetRange", true);
                this.View.StyleManager.SetVisible("FMaterialName", "CreateTargetRange", true);
                this.View.StyleManager.SetVisible("FMaterialCategory", "CreateTargetRange", false);
            }
        }
        private void GetRangeEntityRows()
        {
            if (CalParameters.CreateAllRange)
            {
                return;
            }

            var rangeType = this.View.Model.GetValue("FCreateTargetRange");

            var entity = this.View.BusinessInfo.GetEntity("FCreateRangeEntity");
            var dyObjs = this.View.Model.GetEntityDataObject(entity);

            if (Convert.ToString(rangeType).Equals("1"))
            {
                CalParameters.CategoryIds = dyObjs.Select(o => Convert.ToInt64(o["MaterialCategory_Id"])).Where(p => p > 0).ToList();
            }
            if (Convert.ToString(rangeType).Equals("2"))
            {
                CalParameters.MaterialIds = dyObjs.Select(o => Convert.ToInt64(o["MaterialId_Id"])).Where(p => p > 0).ToList();
            }
        }
        #endregion

        #region 工具函数
        private void UpdatePeriod(int yearValue, string periodField)
        {
            // Year 0 means no year is chosen, so the period list is left unchanged.
            if (yearValue == 0)
            {
                return;
            }
            int currentYear = 0;
            int currentPeriod = 0;
            // The current year and period come from the live system, organization and policy, not
            // from CalParameters.
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctgSystemId, this.AcctgOrgId, this.AcctgPolicyId, out currentYear, out currentPeriod);
            List<string> periodKeys = CommonServiceHelper.GetAccountPeriod(this.Context, this.AcctgSystemId, this.AcctgOrgId, this.AcctgPolicyId, yearValue, true, "HS");
            CommonBusinessUtils.BindComboxByKey(this.Context, this.View, periodKeys, periodField);
            // The period keys for the chosen year become the combo items. The current period is
            // preselected when the chosen year is the current one, otherwise the first key, which
            // is null when the list is empty.
            if (currentYear == yearValue)
            {
                this.Model.SetValue(periodField, currentPeriod);
            }
            else
            {
                this.Model.SetValue(periodField, periodKeys.FirstOrDefault());
            }
        }

        /// <summary>
        /// 获取指定字段的过滤条件
        /// </summary>
        /// <param name="fieldKey">显示状态的字段key</param>
        /// <param name="row">分录行</param>
        /// <returns></returns>
        private string GetSetBaseDataFilter(string fieldKey, int row)
        {
            // Only FMATERIALID gets a filter; every other key returns an empty string, which
            // callers assign as it is.
            string filter = string.Empty;

            switch (fieldKey.ToUpperInvariant())
            {
                case "FMATERIALID":
                    {
                        //物料
                        object acctgSystemId = this.View.Model.GetValue("FAcctgSystemId");
                        // System and organization must both be set before materials can be listed.
                        // Otherwise the user is told which one is missing, and the match-nothing
                        // sentinel is returned.
                        if (acctgSystemId == null)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先录入核算体系！", "003043000033763", SubSystemType.FIN));
                            return " 1=2 ";
                        }

                        object acctgID = this.View.Model.GetValue("FAcctgOrgId");
                        if (acctgID == null)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先录入核算组织！", "003043000033764", SubSystemType.FIN));
                            return " 1=2 ";
                        }

                        long acctgSystemIdValue = Convert.ToInt64(((DynamicObject)acctgSystemId)["Id"]);
                        long acctgIdValue = Convert.ToInt64(((DynamicObject)acctgID)["Id"]);

                        // With both ids present, the material filter comes from the shared helper
                        // for that system and organization.
                        filter = CommonBusinessUtils.GetMaterialFilter(this.Context, acctgSystemIdValue, acctgIdValue);
                        break;
                    }
                default:
                    break;
            }

            return filter;
        }
        #region 加载核算体系、核算组织、会计政策
        private void SetAcctYearPeriod(DynamicObject obj, Object row)
        {
            // Defaults are applied only while the system field is empty, so a system already
            // present, for example one restored from user parameters, is kept.
            if (this.AcctgSystemId == 0)
            {
                this.SetDefaultAcctData();
            }
        }

        /// <summary>
        /// 赋值默认的核算体系、核算组织、会计政策
        /// </summary>
        private void SetDefaultAcctData()
        {
            // The default system is set even when no organization can be found below.
            long acctSystemId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            this.View.Model.SetValue("FAcctgSystemId", acctSystemId);

            long acctOrgId = 0;
            // A single-org context uses the current organization; a multi-org context maps it to
            // its main organization.
            if (!this.Context.IsMultiOrg)
            {
                acctOrgId = this.Context.CurrentOrganizationInfo.ID;
            }
            else
            {
                acctOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.View.Context, this.Context.CurrentOrganizationInfo.ID);
            }

            // Without an organization, neither the organization nor the policy is set.
            if (acctOrgId == 0)
            {
                return;
            }

            // The organization is set only if this permission check passes for it and the current
            // user.
            if (!BaseFunction.IsAuthorizePermission(this.Context, this.View.OpenParameter.SubSystemId, this.View.BillBusinessInfo.GetForm().Id,
                "6e44119a58cb4a8e86f6c385e14a17ad", acctOrgId))
            {
                return;
            }

            this.View.Model.SetValue("FAcctgOrgId", acctOrgId);

            // The default policy is set only if it is among the policies returned by
            // GetEndInitedPolicy for this system and organization. An empty list or no match
            // leaves the policy blank.
            long policyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgId, acctSystemId);

            List<long> policyIdList = GetInitedAcctPolicyIdList(acctSystemId, acctOrgId.ToString());
            if (policyIdList == null || policyIdList.Count == 0)
            {
                return;
            }

            if (!policyIdList.Contains(policyId))
            {
                return;
            }
            this.View.Model.SetValue("FAcctgPolicyId", policyId);
        }

        private List<long> GetInitedAcctPolicyIdList(long acctSystemId, string acctOrgIds)
        {

            // Takes the FAcctPolicyID column of each returned row. The organization id is passed
            // as a string.
            DynamicObjectCollection policyObjs = CommonServiceHelper.GetEndInitedPolicy(this.View.Context, acctSystemId, acctOrgIds, "HS");
            List<long> policyIdList = policyObjs.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();

            return policyIdList;
        }
        #endregion
        #endregion

        #endregion
    }
}
