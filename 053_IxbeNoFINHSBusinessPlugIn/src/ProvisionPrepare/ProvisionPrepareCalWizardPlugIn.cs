/*
 * Runs a two-step wizard that collects the accounting system, organization, policy, material
 * range, provision dimension codes and stock age scheme, then starts a server-side calculation and
 * polls its progress. Step handlers sit in two dictionaries keyed as "stepKey_direction" and are
 * dispatched from WizardStepChanged and WizardStepChanging. When the first step is left and
 * validation passes, BuildCalParameters copies the model into _calParameters. Entering the next
 * step runs DoCal, which passes those parameters to the service and keeps the returned ComputeId
 * for OnQueryProgressValue. Rules registered in OnInitialize toggle the range, over-target and
 * scheme fields as values change, and the Loaded rule fills default accounting data when no system
 * is set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.SCM;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;

namespace IxbeNo.FIN.HS.Business.PlugIn.ProvisionPrepare
{
    /// <summary>
    /// Form plug-in for the wizard; all state lives in the fields below and the view model, and
    /// every handler works on the current View.
    /// </summary>
    [Description("存货跌价准备计算客户端插件")]
    public class ProvisionPrepareCalWizardPlugIn : AbstractWizardFormPlugIn
    {
        /// <summary>
        /// Handlers run after a step change, keyed by the new step key and the direction value;
        /// filled once in OnInitialize and read only in WizardStepChanged.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>> _stepChangedEvent =
                    new ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>>();
        /// <summary>
        /// Handlers run before a step change, keyed by the step being left and the direction; a
        /// handler stops the change by setting e.Cancel.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>> _stepChangingEvent =
            new ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>>();
        /// <summary>
        /// Task id returned by the calculation service in DoCal; OnQueryProgressValue polls with it
        /// and destroys the task when progress reaches 100. It stays empty until a calculation
        /// starts.
        /// </summary>
        private string ComputeId = string.Empty;
        /// <summary>
        /// Rebuilt in BuildCalParameters each time the first step passes validation; DoCal sends it
        /// to the service and ButtonClick reads AcctgId and AcctgOrgId from it to filter the result
        /// list.
        /// </summary>
        private ProvisionPrepareParam _calParameters = new ProvisionPrepareParam();
        /// <summary>
        /// Reads the header field on every access, so callers get the model value at call time; the
        /// code below treats 0 as not set.
        /// </summary>
        public long AcctgSystemId
        {
            get
            {
                return View.Model.GetBaseDataID("FAcctgSystemId");
            }
        }
        public long AcctgOrgId
        {
            get
            {
                return View.Model.GetBaseDataID("FAcctgOrgId");
            }
        }
        public long AcctgPolicyId
        {
            get
            {
                return View.Model.GetBaseDataID("FAcctgPolicyId");
            }
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license check comes before the base open logic and uses the caption from the
            // open parameters.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
            return;
        }
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            ///初始化步骤变化时的事件绑定
            InitalWizardChangedStepEvent();

            InitalWizardChangingStepEvent();

            // DataChanged rules on FCreateByAll and FIsOverTarget toggle the range and over-type
            // fields; the Creator and ValueChanged rules on FCreateTargetRange set material column
            // visibility, and only ValueChanged also clears the rows; the Loaded rule fills
            // default accounting data.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, BindCreateRange, new string[] { "FCreateByAll" });
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, BindOverRange, new string[] { "FIsOverTarget" });

            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.Creator, InitBindRangeEntity, new string[] { "FCreateTargetRange" });
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, BindRangeEntity, new string[] { "FCreateTargetRange" });
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.Loaded, SetAcctYearPeriod, new string[0]);
        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // An accounting filter takes priority: when GetAcctgFilter returns one, it is applied
            // as it is and the material filter is not built.
            var acctgFilter_Formula = CommonBusinessUtils.GetAcctgFilter(View, e.BaseDataFieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter_Formula))
            {
                e.Filter = acctgFilter_Formula;
                return;
            }
            if (e.BaseDataFieldKey.Equals("FMATERIALID", StringComparison.InvariantCultureIgnoreCase))
            {
                // Clearing the isolation organizations for material matches BeforeF7Select turning
                // IsIsolationOrg off; GetMaterialFilter then limits the materials by accounting
                // system and organization.
                e.QueryBuilderParemeter.IsolationOrgList.Clear();
            }

            // Unlike BeforeF7Select, a " 1=2 " result is assigned as the filter here, so the
            // number lookup matches no row instead of being cancelled; for fields other than
            // material the filter is an empty string.
            e.Filter = GetSetBaseDataFilter(e.BaseDataFieldKey.ToUpperInvariant(), e.Row);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Sets the stock age scheme visibility once bound data, including restored user
            // parameters, is in the model.
            StockAgeShow();
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            var acctgFilter_Formula = CommonBusinessUtils.GetAcctgFilter(View, e.FieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter_Formula))
            {
                // "1=2" is a condition no row meets, so the lookup dialog is cancelled rather than
                // opened on an empty list.
                if (acctgFilter_Formula.Trim().Equals("1=2"))
                {
                    e.Cancel = true;
                    return;
                }
                e.ListFilterParameter.Filter = acctgFilter_Formula;
                return;
            }
            if (e.FieldKey.Equals("FMATERIALID", StringComparison.InvariantCultureIgnoreCase))
            {
                ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
                // Material lookups ignore organization isolation, matching the isolation list
                // cleared in BeforeSetItemValueByNumber.
                listShowParameter.IsIsolationOrg = false;
            }
            var filter = GetSetBaseDataFilter(e.FieldKey.ToUpperInvariant(), e.Row);
            // GetSetBaseDataFilter returns " 1=2 " with spaces after showing its own message, so
            // the value is trimmed before the compare.
            if (filter.Trim().Equals("1=2"))
            {
                e.Cancel = true;
                return;
            }
            ///过滤存货
            e.ListFilterParameter.Filter = filter;
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Loads the parameters this user last saved for this form; DoCal saves the data object
            // each time a calculation starts, so a new wizard reopens with the previous inputs.
            var userParam = UserParamterServiceHelper.Load(this.Context, this.View.Model.BusinessInfo, this.Context.UserId, this.View.Model.BusinessInfo.GetForm().Id);
            if (userParam != null)
            {
                // A copy replaces the whole data object, and year and period are then computed
                // again from the restored system, organization and policy.
                this.View.Model.DataObject = ObjectUtils.CreateCopy(userParam) as DynamicObject;
                SetYearPeriod();
            }
        }

        /// <summary>
        /// 步骤切换完成后
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);
            // With no step there is nothing to dispatch.
            if (e.WizardStep == null)
            {
                return;
            }
            Action<WizardStepChangedEventArgs> action = null;
            // The key uses the step just entered, so reaching FWizard1 with direction value "1"
            // matches "FWizard1_1" and runs Action_StepProgress; keys with no entry do nothing.
            string key = string.Format("{0}_{1}", e.WizardStep.Key, e.UpDownEnum);
            if (_stepChangedEvent.TryGetValue(key, out action))
            {
                if (action != null)
                {
                    action(e);
                }
            }
        }
        /// <summary>
        /// 步骤切换之前
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            if (e.OldWizardStep == null)
            {
                return;
            }
            Action<WizardStepChangingEventArgs> action = null;
            // The key uses the step being left, so "FWizard0_1" validates before FWizard0 is left;
            // other directions have no entry and pass without checks.
            string key = string.Format("{0}_{1}", e.OldWizardStep.Key, e.UpDownEnum);
            if (_stepChangingEvent.TryGetValue(key, out action))
            {
                if (action != null)
                {
                    action(e);
                }
            }
        }
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            int rowIndex = 0;
            // Only the new-row and delete-row buttons of FCreateRangeEntity are handled; deleting
            // removes the current row of that entry.
            switch (e.BarItemKey)
            {
                case "tbNewRow":
                    {
                        this.View.Model.CreateNewEntryRow("FCreateRangeEntity");
                        break;
                    }
                case "tbDeleteRow":
                    {
                        rowIndex = this.View.Model.GetEntryCurrentRowIndex("FCreateRangeEntity");
                        this.View.Model.DeleteEntryRow("FCreateRangeEntity", rowIndex);
                        break;
                    }
                default:
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Keys are compared in upper case, so the field keys match whatever case the metadata
            // uses.
            var keyName = e.Field.Key.ToUpperInvariant();
            if (keyName == "FACCTGPOLICYID")
            {
                // A policy change recomputes year and period; system and organization changes do
                // not reach this branch.
                SetYearPeriod();
            }
            ///库龄计算方案
            if (keyName == "FPROVISIONDIME")
            {
                StockAgeShow();
            }
        }

        /// <summary>
        /// 结果报表查询查看
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Only the result link button is handled; all other buttons return at once.
            if (e.Key.ToUpperInvariant() != "FPROVISIONPREPARELINK")
            {
                return;
            }
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = "HS_ProvisionPrepare";
            listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // The organization and the FCURRACCTGID filter are applied only when AcctgId is
            // non-zero; otherwise the list opens with no filter.
            if (_calParameters.AcctgId != 0)
            {
                listShowParameter.UseOrgId = _calParameters.AcctgOrgId;
                listShowParameter.ListFilterParameter.Filter = string.Format("FCURRACCTGID = {0}", _calParameters.AcctgId);
            }
            View.ShowForm(listShowParameter);
        }

        private void SetYearPeriod()
        {
            // The dimension is built from the properties, so it uses the header ids as they are at
            // call time.
            CalDimension dimension = new CalDimension();
            dimension.AcctSystemId = AcctgSystemId;
            dimension.AcctOrgId = AcctgOrgId;
            dimension.AcctPolicyId = AcctgPolicyId;
            CommonBusinessUtils.SetYearNPeriod(this.Context, View, dimension, "FYear", "FPeriod", -1);
        }
        private void InitalWizardChangedStepEvent()
        {
            //点击下一步时的事件绑定
            _stepChangedEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard1", "1"), Action_StepProgress, (string key, Action<WizardStepChangedEventArgs> instance) => instance);
        }

        private void InitalWizardChangingStepEvent()
        {
            //点击下一步时的事件绑定
            _stepChangingEvent.AddOrUpdate(string.Format("{0}_{1}", "FWizard0", "1"), Jumping_CreateTarget, (string key, Action<WizardStepChangingEventArgs> instance) => instance);
        }

        #region 步骤切换事件

        private void Jumping_CreateTarget(WizardStepChangingEventArgs e)
        {
            // The range is checked first and the scheme and rule checks run only if it passes;
            // BuildCalParameters runs only after both pass, so DoCal on the next step always reads
            // parameters from a validated state.
            var targetValid = StepCreateTargetValidator();
            if (!targetValid)
            {
                e.Cancel = true;
                return;
            }
            var stockAgeSchemeValid = StepStockAgeSchemeInfoValidator();
            if (!stockAgeSchemeValid)
            {
                e.Cancel = true;
                return;
            }
            BuildCalParameters();
        }
        private void Action_StepProgress(WizardStepChangedEventArgs e)
        {
            // Previous and Finish are disabled while the task runs; OnQueryProgressValue enables
            // both on completion, but only Finish on an exception.
            View.StyleManager.SetEnabled("FPrevious", "ProgressLoad", false);
            View.StyleManager.SetEnabled("FFinish", "ProgressLoad", false);
            DoCal();
        }
        /// <summary>
        /// 存货跌价准备计算
        /// </summary>
        private void DoCal()
        {
            // ComputeId must be set before StartProgressBar, because the progress polls that
            // follow read it.
            ComputeId = IxbeNo.FIN.HS.ServiceHelper.ProvisionPrepareCalServiceHelper.ProvisionPrepareCal(this.Context, this._calParameters);

            StartProgressBar();
            // Saves the current model as this user's parameters, which AfterCreateNewData restores
            // on the next open.
            UserParamterServiceHelper.Save(this.Context, View.BusinessInfo, this.View.Model.DataObject, this.View.Model.BusinessInfo.GetForm().Id, this.Context.UserId);
        }
        /// <summary>
        /// 存货跌价准备计算进度
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            try
            {
                // Runs on each progress bar poll and returns the service's percentage and message
                // for the task.
                TaskProgressItem progressItem = IxbeNo.FIN.HS.ServiceHelper.ProvisionPrepareCalServiceHelper.GetTaskProgressValue(this.Context, this.ComputeId);

                e.Value = progressItem.ProgressValue;
                e.Caption = progressItem.Message;

                // At 100 or more the bar is hidden, the result link and message are shown, Finish
                // and Previous are enabled, and the server task is destroyed after its final
                // message is read.
                if (progressItem.ProgressValue >= 100)
                {
                    View.StyleManager.SetEnabled("FFinish", "ProgressLoad", true);
                    View.StyleManager.SetVisible("FProgressBar", "ProgressLoad", false);
                    View.StyleManager.SetVisible("FProvisionPrepareLink", "ProgressLoad", true);
                    View.StyleManager.SetVisible("FResultMsg", "ProgressLoad", true);
                    View.Model.SetValue("FResultMsg", progressItem.Message);

                    View.StyleManager.SetEnabled("FPrevious", "ProgressLoad", true);
                    IxbeNo.FIN.HS.ServiceHelper.ProvisionPrepareCalServiceHelper.DestroyTaskItem(this.Context, this.ComputeId);
                }
            }
            catch (Exception ex)
            {
                // Setting 100 ends the progress display; the error is shown and logged, and only
                // Finish is enabled again.
                e.Value = 100;
                View.ShowMessage(ex.Message, MessageBoxType.Notice);
                Kingdee.BOS.Log.LoggerWithContext.Info(Context, "OnQueryProgressValue", ex.Message + ex.StackTrace);
                View.StyleManager.SetEnabled("FFinish", "ProgressLoad", true);
            }
        }
        /// <summary>
        /// 显示进度条
        /// </summary>
        private void StartProgressBar()
        {
            View.StyleManager.SetVisible("FProgressBar", "ProgressLoad", true);
            View.StyleManager.SetVisible("FProvisionPrepareLink", "ProgressLoad", false);
            View.StyleManager.SetVisible("FResultMsg", "ProgressLoad", false);
            // Resets the bar to 0 before starting, so a second run does not begin at the previous
            // value.
            View.GetControl("FProgressBar").InvokeControlMethod("SetCurrentValue", new object[] { 0 });
            View.GetControl<ProgressBar>("FProgressBar").Start(3);
            View.GetControl<ProgressBar>("FProgressBar").SetFoldingStyle(true);
        }
        private void BuildCalParameters()
        {
            // A fresh instance each time keeps category or material ids from an earlier run out of
            // this one.
            _calParameters = new ProvisionPrepareParam();
            var acctsystemObj = this.Model.GetValue("FAcctgSystemId") as DynamicObject;
            if (acctsystemObj != null)
            {
                // Each id is set only when its reference is filled; otherwise it keeps the default
                // of the new instance.
                _calParameters.AcctgSystemId = Convert.ToInt64(acctsystemObj["Id"]);
            }
            var orgObj = this.Model.GetValue("FAcctgOrgId") as DynamicObject;
            if (orgObj != null)
            {
                _calParameters.AcctgOrgId = Convert.ToInt64(orgObj["Id"]);
            }
            var policyObj = this.Model.GetValue("FAcctgPolicyId") as DynamicObject;
            if (policyObj != null)
            {
                _calParameters.AcctgPolicyId = Convert.ToInt64(policyObj["Id"]);
            }

            _calParameters.IsOverTargetCost = Convert.ToBoolean(this.Model.GetValue("FIsOverTarget"));
            _calParameters.OverType = Convert.ToString(this.Model.GetValue("FOverType"));
            _calParameters.CreateAllRange = Convert.ToBoolean(this.Model.GetValue("FCreateByAll"));
            // FPROVISIONDIME holds comma-separated integer codes, e.g. "1,3" becomes [1, 3].
            _calParameters.ProvisionDimes = this.Model.GetValue("FPROVISIONDIME").ToString().Split(',').Select(m => Convert.ToInt32(m)).ToList();
            //库龄计算方案
            if (_calParameters.ProvisionDimes.Contains(1) || _calParameters.ProvisionDimes.Contains(4) || _calParameters.ProvisionDimes.Contains(5))
            {
                // The scheme id is read only for codes 1, 4 or 5; StepStockAgeSchemeInfoValidator
                // has already rejected an empty scheme in that case.
                _calParameters.StockAgeSchemeId = Convert.ToInt64((this.Model.GetValue("FStockAgeSchemeId") as DynamicObject)["Id"]);
            }
            // With full range, neither CategoryIds nor MaterialIds is filled.
            if (!_calParameters.CreateAllRange)
            {
                Entity entryEntity = View.BusinessInfo.GetEntity("FCreateRangeEntity");
                DynamicObjectCollection dycRows = View.Model.GetEntityDataObject(entryEntity);
                var createTargetRange = Convert.ToString(View.Model.GetValue("FCreateTargetRange"));
                switch (createTargetRange)
                {
                    //按物料分类
                    case "1":
                        // "1" collects category ids and any other value, including "2", collects
                        // material ids. Distinct drops repeats, so rows 5, 5, 7 give [5, 7];
                        // unlike the validator, a 0 from an empty row is kept.
                        _calParameters.CategoryIds = dycRows.Select(o => Convert.ToInt64(o["MaterialCategory_Id"])).Distinct().ToList();
                        break;
                    //按物料
                    default:
                        _calParameters.MaterialIds = dycRows.Select(o => Convert.ToInt64(o["MaterialId_Id"])).Distinct().ToList();
                        break;
                }
            }
        }
        private bool StepCreateTargetValidator()
        {
            // Starting at 1 lets full-range mode pass without reading any rows.
            int outNum = 1;
            var createAll = Convert.ToBoolean(View.Model.GetValue("FCreateByAll"));
            ///不是按全范围创建时，校验物料范围
            if (!createAll)
            {
                Entity entryEntity = View.BusinessInfo.GetEntity("FCreateRangeEntity");
                DynamicObjectCollection dycRows = View.Model.GetEntityDataObject(entryEntity);
                var createTargetRange = Convert.ToString(View.Model.GetValue("FCreateTargetRange"));
                switch (createTargetRange)
                {
                    //按物料分类
                    case "1":
                        // Counts distinct positive ids only, e.g. rows 0, 12, 12 give 1 and pass,
                        // while rows that are all empty give 0 and fail.
                        outNum = dycRows.Select(o => Convert.ToInt64(o["MaterialCategory_Id"])).Distinct().Where(o => o > 0).Count();
                        break;
                    //按物料
                    default:
                        outNum = dycRows.Select(o => Convert.ToInt64(o["MaterialId_Id"])).Distinct().Where(o => o > 0).Count();
                        break;
                }
            }
            if (outNum > 0)
            {
                return true;
            }
            else
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要计算的物料范围！", "003043000033767", SubSystemType.FINA, new object[0]));
                return false;
            }
        }
        /// <summary>
        /// 校验库龄计算方案
        /// </summary>
        /// <returns></returns>
        private bool StepStockAgeSchemeInfoValidator()
        {
            //库龄计算方案
            List<int> provisionDimes = this.Model.GetValue("FPROVISIONDIME").ToString().Split(',').Select(m => Convert.ToInt32(m)).ToList();
            // The code treats 0 as no scheme selected.
            var stockAgeSchemeId = this.Model.GetBaseDataID("FStockAgeSchemeId");
            // An empty scheme with codes 1, 4 or 5 selected shows a message and stops the step.
            if (provisionDimes.Contains(1) || provisionDimes.Contains(4) || provisionDimes.Contains(5))
            {
                if (stockAgeSchemeId == 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("库龄计算方案为必填项！", "0034861000022197", SubSystemType.FINA, new object[0]));
                    return false;
                }
            }
            else
            {
                // Without codes 1, 4 or 5, the service is sent 0 rather than a scheme left
                // selected earlier.
                stockAgeSchemeId = 0;
            }
            // Non-blank text from the service is the error to show and stops the step; blank means
            // the scheme check passed.
            string outString = IxbeNo.FIN.HS.ServiceHelper.ProvisionPrepareCalServiceHelper.CheckStockAgeSchemeInfo(this.Context, this.AcctgSystemId, this.AcctgOrgId, this.AcctgPolicyId, stockAgeSchemeId);
            if (!string.IsNullOrWhiteSpace(outString))
            {
                View.ShowErrMessage(outString);
                return false;
            }
            // Then the service is asked whether a provision rule exists for this system,
            // organization, policy and the chosen codes; false stops the step.
            if (!IxbeNo.FIN.HS.ServiceHelper.ProvisionPrepareCalServiceHelper.CheckHavingProvisionRule(this.Context, this.AcctgSystemId, this.AcctgOrgId, this.AcctgPolicyId, provisionDimes))
            {
                View.ShowErrMessage(ResManager.LoadKDString("当前核算体系+核算组织+会计政策下没有可用的存货跌价准备计提规则！", "0034861000021965", SubSystemType.FINA, new object[0]));
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 按全范围创建
        /// </summary>
        /// <param name="dyObjRow"></param>
        /// <param name="dy"></param>
        private void BindCreateRange(DynamicObject dyObjRow, object dy)
        {
            // Runs when FCreateByAll changes; the range type and entry are enabled and shown only
            // when full range is off.
            var createByAll = Convert.ToBoolean(dyObjRow["CreateByAll"]);
            View.StyleManager.SetEnabled("FCreateTargetRange", "CreateByAll", !createByAll);
            View.StyleManager.SetVisible("FCreateTargetRange", "CreateByAll", !createByAll);
            if (createByAll)
            {
                // Turning full range on discards any entered rows, so turning it off again starts
                // with an empty entry.
                this.View.Model.DeleteEntryData("FCreateRangeEntity");
            }
            View.StyleManager.SetEnabled("FCreateRangeEntity", "CreateByAll", !createByAll);
            // The second panel of the split container is hidden while full range is on.
            View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(createByAll);
        }
        private void BindOverRange(DynamicObject dyObjRow, object dy)
        {
            var isOverTarget = Convert.ToBoolean(dyObjRow["IsOverTarget"]);
            // FOverType is shown and enabled only while over-target is checked; BuildCalParameters
            // reads FOverType either way.
            View.StyleManager.SetEnabled("FOverType", "IsOverTarget", isOverTarget);
            View.StyleManager.SetVisible("FOverType", "IsOverTarget", isOverTarget);
        }
        private void BindRangeEntity(DynamicObject dyObjRow, object dy)
        {
            // Rows are cleared on every range type change, so category rows are never read as
            // material ids or the reverse.
            this.View.Model.DeleteEntryData("FCreateRangeEntity"); //物料范围类型改变时，清空之前录入的范围信息
            var createTargetRange = Convert.ToString(dyObjRow["CreateTargetRange"]);
            // Values other than "1" or "2" clear the rows but leave the column visibility as it
            // was.
            if (createTargetRange.Equals("1"))//物料分类
            {
                View.StyleManager.SetVisible("FMaterialId", "CreateTargetRange", false);
                View.StyleManager.SetVisible("FMaterialName", "CreateTargetRange", false);
                View.StyleManager.SetVisible("FMaterialCategory", "CreateTargetRange", true);
            }
            else if (createTargetRange.Equals("2"))//物料
            {
                View.StyleManager.SetVisible("FMaterialId", "CreateTargetRange", true);
                View.StyleManager.SetVisible("FMaterialName", "CreateTargetRange", true);
                View.StyleManager.SetVisible("FMaterialCategory", "CreateTargetRange", false);
            }
           
        }
        /// <summary>
        /// 库龄计算方案
        /// </summary>
        private void StockAgeShow()
        {
            // A substring search on the code string shows the scheme when it contains "1", "4" or
            // "5"; a null or empty value hides it.
            var provisionDime = Convert.ToString(this.Model.GetValue("FPROVISIONDIME"));
            if (!ObjectUtils.IsNullOrEmpty(provisionDime))
            {
                if (provisionDime.Contains("1") || provisionDime.Contains("4") || provisionDime.Contains("5"))
                {
                    View.StyleManager.SetVisible("FStockAgeSchemeId", "CreateTargetRange", true);
                    return;
                }
            }
            View.StyleManager.SetVisible("FStockAgeSchemeId", "CreateTargetRange", false);
        }
        private void InitBindRangeEntity(DynamicObject dyObjRow, object dy)
        {
            // Same visibility as BindRangeEntity but without clearing rows, because it runs for
            // the Creator event.
            var createTargetRange = Convert.ToString(dyObjRow["CreateTargetRange"]);
            if (createTargetRange.Equals("1"))//物料分类
            {
                View.StyleManager.SetVisible("FMaterialId", "CreateTargetRange", false);
                View.StyleManager.SetVisible("FMaterialName", "CreateTargetRange", false);
                View.StyleManager.SetVisible("FMaterialCategory", "CreateTargetRange", true);
            }
            else if (createTargetRange.Equals("2"))//物料
            {
                View.StyleManager.SetVisible("FMaterialId", "CreateTargetRange", true);
                View.StyleManager.SetVisible("FMaterialName", "CreateTargetRange", true);
                View.StyleManager.SetVisible("FMaterialCategory", "CreateTargetRange", false);
            }
        }

        /// <summary>
        /// Only FMATERIALID gets a filter; other keys return an empty string, which callers assign
        /// as the filter.
        /// </summary>
        private string GetSetBaseDataFilter(String fieldKey, int row)
        {
            String formula = string.Empty;
            switch (fieldKey.ToUpperInvariant())
            {
                case "FMATERIALID":
                    {
                        /// 核算体系
                        var acctObj = View.Model.GetValue("FAcctgSystemId");
                        // A missing system or organization shows a message and returns " 1=2 ", so
                        // the F7 lookup is cancelled and the number lookup finds nothing.
                        if (acctObj == null)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请先录入核算体系！", "003043000033763", SubSystemType.FINA, new object[0]));
                            return " 1=2 ";
                        }
                        /// 核算组织
                        var acctOrgd = View.Model.GetValue("FAcctgOrgId");
                        if (acctOrgd == null)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请先录入核算组织！", "003043000033764", SubSystemType.FINA, new object[0]));
                            return " 1=2 ";
                        }
                        // Both references were checked for null above, so their Id values can be
                        // read directly.
                        long acctId = Convert.ToInt64((acctObj as DynamicObject)["Id"]);
                        long acctOrgId = Convert.ToInt64((acctOrgd as DynamicObject)["Id"]);
                        formula = CommonBusinessUtils.GetMaterialFilter(Context, acctId, acctOrgId);
                        break;
                    }
                default:
                    { break; }
            }
            return formula;
        }
        /// <summary>
        /// 设置核算维度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="row"></param>
        private void SetAcctYearPeriod(DynamicObject obj, object row)
        {
            // Defaults are filled only when no system is set, e.g. when no saved user parameters
            // were restored in AfterCreateNewData.
            if (AcctgSystemId == 0)
            {
                SetDefaultAcctData();
            }
        }
        /// <summary>
        /// 设置默认的核算体系、核算组织和会计政策
        /// </summary>
        private void SetDefaultAcctData()
        {
            // 默认核算体系
            long acctgId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            // The system is set even if later steps return early, which can leave the organization
            // and policy empty.
            this.View.Model.SetValue("FAcctgSystemId", acctgId);
            long acctgOrgId = 0;
            // Single-organization contexts use the current organization; multi-organization
            // contexts map it to its main organization through the service.
            if (!this.Context.IsMultiOrg)
            {
                acctgOrgId = this.Context.CurrentOrganizationInfo.ID;
            }
            else
            {
                acctgOrgId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetMainOrgIDBySubOrgID(this.View.Context, this.Context.CurrentOrganizationInfo.ID);
            }
            // A 0 organization stops here, leaving only the system filled.
            if (acctgOrgId == 0)
            {
                return;
            }
            // Without this permission for the form and organization, the organization and policy
            // stay empty.
            if (!BaseFunction.IsAuthorizePermission(this.Context, this.View.OpenParameter.SubSystemId, this.View.BillBusinessInfo.GetForm().Id, "6e44119a58cb4a8e86f6c385e14a17ad", acctgOrgId))
            {
                return;
            }
            this.View.Model.SetValue("FAcctgOrgId", acctgOrgId);
            // 默认会计政策
            long acctgPolicyId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctgOrgId, acctgId);
            // The default policy is set only when it appears in the list of end-closed or
            // initialized policies for this system and organization.
            List<long> policyList = GetInitedAcctPolicyIdList(acctgId, acctgOrgId.ToString());
            if (policyList == null || policyList.Count == 0)
            {
                return;
            }
            if (!policyList.Contains(acctgPolicyId))
            {
                return;
            }
            this.View.Model.SetValue("FAcctgPolicyId", acctgPolicyId);
            // Year and period are computed only once the system, organization and policy have all
            // been defaulted.
            this.SetYearPeriod();
        }
        /// <summary>
        /// 获取 已期末结账的会计政策
        /// </summary>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgIds"></param>
        /// <returns></returns>
        private List<long> GetInitedAcctPolicyIdList(long acctSystemId, string acctOrgIds)
        {
            //已期末结账的会计政策，已初始化启用的会计政策
            DynamicObjectCollection dyColl = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetEndInitedPolicy(this.View.Context, acctSystemId, acctOrgIds, "HS");
            // Each returned row gives one policy id; repeated ids are kept, and Contains in the
            // caller is unaffected by them.
            return dyColl.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();
        }


    }
}
