/*
 * Event handlers for a wizard form that configures and runs an MRP computation, covering the case
 * where it is opened directly from a document and may start computing at once. Button, menu and
 * wizard-step events are not handled inline: each override looks up a handler in a keyed table and
 * calls it only if one is registered. The registration helpers at the end fill the step tables, so
 * they must run before the steps change. While a computation runs, the progress callback polls the
 * task's progress and moves the form to its finished state. Closing the form cancels the
 * computation's cancellation token.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Enu_DirectDemandSourceType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
    {
        #region 从表单打开，例如：销售订单/计划订单直接计算的情况下
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Shows the direct-calculation layout: FPanel2 and the FBtnDireCalc button are
            // visible, while FPanel5 and the FFinish button are hidden.
            this.View.GetControl<Panel>("FPanel2").Visible = true;
            this.View.GetControl<Panel>("FPanel5").Visible = false;
            this.View.GetControl<Button>("FFinish").Visible = false;
            this.View.GetControl<Button>("FBtnDireCalc").Visible = true;
            // The priority button stays enabled only when the organization's IsEnablePriority
            // profile is true. A missing profile value defaults to false, so the button is
            // disabled.
            if (!MFGServiceHelper.GetSystemProfile<bool>(this.Context, this.Context.CurrentOrganizationInfo.ID, "MFG_PLNParam", "IsEnablePriority", false))
            {
                this.View.GetControl<Button>("FBtnCalcPriority").Enabled = false;
            }

            #region 直接计算（无启动界面，直接计算）
            // In simulation mode the calculation button is clicked from code right after binding.
            // This goes through ButtonClick and its handler table, so no start page is shown to
            // the user.
            if (IsSimCal)
            {
                ((IDynamicFormViewService)this.View).ButtonClick("FBtnDireCalc", "");
            }
            #endregion

        }

        /// <summary>
        /// 获取易计划方案的过滤条件
        /// </summary>
        /// <returns></returns>
        private bool GetPlanSchemaFilter(string fieldKey, out string strFilter)
        {
            // The cancel flag is never set in this method, so the method always returns false.
            // strFilter stays null unless the key is FSchemaId and showOption is set.
            bool cancel = false;
            strFilter = null;

            switch (fieldKey)
            {
                case "FSchemaId": // 计算方案
                    if (showOption != null)
                    {
                        // 需求计算方案
                        List<Enu_DirectDemandSourceType> demandTypes = new List<Enu_DirectDemandSourceType>();
                        demandTypes.Add(Enu_DirectDemandSourceType.SALEORDER);

                        // Only schemes whose scope includes sales-order demand are kept. For
                        // example, returned ids 101 and 102 give the filter " fid in (101,102) ".
                        var filterSchema = PlanSchemaServiceHelper.GetSchemaIdsInScope(this.Context, demandTypes);
                        string strSchemaScope = String.Join(",", filterSchema);

                        strFilter = String.Format(" fid in ({0}) ", strSchemaScope);
                    }
                    break;
            }

            return cancel;
        }
        #endregion

        #region 基础事件
        /// <summary>
        /// F7选单过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            bool cancel = false;
            string strFilter = string.Empty;
            // Each case computes an extra filter, and the filter is joined to the existing list
            // filter after the switch. The helpers can also set cancel through ref, which then
            // blocks the lookup.
            switch (e.FieldKey)
            {
                case "FSchemaId":  // 计算方案
                    {
                        // When the form is opened from a sales order or a forecast, the scheme
                        // filter is replaced outright rather than joined. strFilter stays empty
                        // here, so the join below adds nothing to it.
                        if (showOption != null && (showOption.SceneKey == "SAL_SaleOrder" || showOption.SceneKey == "PLN_FORECAST"))
                        {
                            e.ListFilterParameter.Filter = " FISROPPLAN='0'";
                        }
                        break;
                    }
                case "FBomId": // 用料清单
                    strFilter = GetBomIdFilter(e.Row, ref cancel);
                    break;
                case "FSchSelFormId": // 排程选项单据类型
                    // The schedule-option form type and scheme lookups allow only one row to be
                    // picked.
                    e.DynamicFormShowParameter.MultiSelect = false;
                    strFilter = GetSchSelFormIdFilter(e.Row, ref cancel);
                    break;
                case "FSchSelSchemeId": // 排程方案
                    e.DynamicFormShowParameter.MultiSelect = false;
                    strFilter = GetSchSelSchemeIdFilter(e.Row, ref cancel);
                    break;
            }
            e.Cancel = cancel;
            e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, strFilter);
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            bool cancel = false;
            string strFilter = string.Empty;
            // The same helpers as in BeforeF7Select are used, so typing a number is checked
            // against the same filters as picking from the list. FSchemaId has no case here, so
            // typed scheme numbers are not limited the way the F7 list is.
            switch (e.BaseDataFieldKey)
            {
                case "FBomId": // 用料清单
                    strFilter = GetBomIdFilter(e.Row, ref cancel);
                    break;
                case "FSchSelFormId": // 排程选项单据类型
                    strFilter = GetSchSelFormIdFilter(e.Row, ref cancel);
                    break;
                case "FSchSelSchemeId": // 排程方案
                    strFilter = GetSchSelSchemeIdFilter(e.Row, ref cancel);
                    break;
            }
            e.Cancel = cancel;
            e.Filter = StringUtils.JoinFilterString(e.Filter, strFilter);
        }
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FBomId":  // 用料清单
                    // For the BOM lookup, organization isolation is switched off in the permission
                    // check.
                    e.IsIsolationOrg = false;
                    break;
            }
        }

       

        #endregion

        #region 窗口按钮
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Button keys with no entry, or with a null handler, are ignored after the base call.
            if (_buttonClickEventHandlers.TryGetValue(e.Key, out var handler) && handler != null)
            {
                handler(e);
            }
        }
        #endregion

        #region 菜单事件
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Both the entry toolbar and the main toolbar use the same handler table. A key
            // registered once therefore responds to either bar, and its handler gets no event
            // arguments.
            base.EntryBarItemClick(e);
            if (_barItemClickEventHandlers.TryGetValue(e.BarItemKey, out var handler) && handler != null)
            {
                handler();
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (_barItemClickEventHandlers.TryGetValue(e.BarItemKey, out var handler) && handler != null)
            {
                handler();
            }
        }
        #endregion

        #region 向导表单事件
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            // The first step change has no previous step, so no handler is looked up for it.
            if (e.OldWizardStep == null)
            {
                return;
            }
            // Handlers are keyed by the step being left plus the direction. The key must match the
            // format built in AddStepChangingEventHandler, or the handler is silently skipped.
            string stepKey = string.Format("{0}_{1}", e.OldWizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangingEventHandler.TryGetValue(stepKey, out var handler) && handler != null)
            {
                handler(e);
            }
        }

        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);
            // Unlike WizardStepChanging, this key uses the step being entered, so a
            // changed-handler is registered under its destination container.
            string stepKey = string.Format("{0}_{1}", e.WizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangedEventHandler.TryGetValue(stepKey, out var handler) && handler != null)
            {
                handler(e);
            }
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Cancelling the token signals a running computation to stop when the form closes. If
            // no computation was started, the source is null and nothing happens.
            if (this.MrpCancellationTokenSource != null)
            {
                this.MrpCancellationTokenSource.Cancel();
            }
        }
        #endregion

        #region 自定义 + 读表格事件
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
        }
        #endregion

        #region 进度条事件
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            #region 出错
            // On a thread error, the status is set and the bar is forced to 100 on every poll. The
            // error message is shown only once, because it is cleared right after the message box
            // is raised.
            if (this._catchThreadException)
            {
                this.Model.SetValue("FComputeStatus", ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_ComputeStatus.KdComputed).ToString());
                e.Caption = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG); //计算出现错误,请查看日志...
                e.Value = 100;

                if (!string.IsNullOrWhiteSpace(this._errThrowMessage))
                {
                    this.View.ShowMessage(this._errThrowMessage, MessageBoxOptions.YesNo, (r) =>
                    {
                        if (r == MessageBoxResult.Yes)
                        {
                            // Answering Yes opens the detailed computation log for this bill
                            // number.
                            ShowLogErrorMsg();
                        }
                    });
                    this._errThrowMessage = string.Empty;
                }

                return;
            }
            #endregion

            IOperationResult operationResult = MrpComputeServiceHelper.GetMrpProgressRate(this.Context, this.CST_MRPTASKID);

            MrpProgressContext progressContext = operationResult.FuncResult as MrpProgressContext;
            // A stored compute result means the computation has returned. If the task query gives
            // no progress object, the result's own progress object is used instead, and progress
            // is forced to 100.
            if (this._computeResult != null)
            {
                if (progressContext == null)
                {
                    progressContext = this._computeResult.FuncResult as MrpProgressContext;
                }

                if (progressContext != null)
                {
                    progressContext.ProgressValue = 100;
                }
            }

            // Progress only moves forward: the reported value is floored and applied only if it is
            // not below the current one. For example, with the bar at 40, a report of 37.8 floors
            // to 37 and is ignored, caption included. A report of 55.9 moves the bar to 55.
            if (progressContext != null && Convert.ToInt32(Math.Floor(progressContext.ProgressValue)) >= e.Value)
            {
                e.Value = Convert.ToInt32(Math.Floor(progressContext.ProgressValue));
                e.Caption = progressContext.ProgressMessage;
            }

            // Reaching 100 by either path enables FFinish and FQueryMrpLog, sets the computed
            // status and refreshes those three controls.
            if (e.Value >= 100)
            {
                e.Caption = ResManager.LoadKDString("MRP计算完成，可以点击按钮进行结果查询！", "015098000002953", SubSystemType.MFG); //计算完成，可以点击按钮进行结果查询！
                this.Model.SetValue("FComputeStatus", ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_ComputeStatus.KdComputed).ToString());

                this.View.GetControl<Button>("FFinish").Enabled = true;
                this.View.GetControl<Button>("FQueryMrpLog").Enabled = true;
                this.View.UpdateView("FComputeStatus");
                this.View.UpdateView("FFinish");
                this.View.UpdateView("FQueryMrpLog");
            }

            // A blank caption is replaced with five spaces, so the caption is never empty.
            if (string.IsNullOrWhiteSpace(e.Caption))
            {
                e.Caption = "     ";
            }
        }

        private void ShowLogErrorMsg()
        {
            var qbpDebug = new QueryBuilderParemeter
            {
                FormId = "PLN_MRPLOG",
                SelectItems = SelectorItemInfo.CreateItems("FId", "FNumber"),
                FilterClauseWihtKey = " FNumber  = @FNumber ",
            };
            // The log is matched on the form's bill number, and a null number is sent as an empty
            // string.
            var filterParams = new List<SqlParam> { new SqlParam("@FNumber", KDDbType.String, this.View.Model.GetValue<string>("FBillNo") ?? string.Empty) };
            var showdebugMessage = new BillShowParameter();
            showdebugMessage.CustomParams.Add("ShowErrorDetail", "true");
            showdebugMessage.FormId = "PLN_MRPLOG";
            showdebugMessage.Status = OperationStatus.EDIT;
            DynamicObjectCollection list = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qbpDebug, filterParams);
            // Only the first matching log is opened, in edit mode with error detail requested. If
            // no log matches, nothing is shown.
            if (!ListUtils.IsEmpty(list))
            {
                //打开计算详细日志
                showdebugMessage.PKey = list[0].GetDynamicObjectItemValue("FId", "0");
                this.View.ShowForm(showdebugMessage);
            }
        }

        protected void ShowMrpMtrlDSSumRpt(string rptFormId)
        {
            // The report is never auto-opened after a failed computation or in simulation mode.
            if (this._catchThreadException || IsSimCal)
            {
                return;
            }

            var formrpt = MetaDataServiceHelper.Load(this.View.Context, rptFormId, true) as FormMetadata;
            // The report's own parameter object is used when its form defines one, and
            // BOS_BillUserParameter is used otherwise.
            string poName = "BOS_BillUserParameter";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(formrpt.BusinessInfo.GetForm().ParameterObjectId))
            {
                poName = formrpt.BusinessInfo.GetForm().ParameterObjectId;
            }
            var poForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, poName, true);
            //打开报表时，需要获取用户参数配置
            DynamicObject userParam = UserParamterServiceHelper.Load(this.Context, poForm.BusinessInfo, this.Context.UserId, rptFormId, "UserParameter");
            // The report opens only when the current user has saved parameters for it and has
            // ticked AutoOpenWhenMrpFinished.
            if (ObjectUtils.IsNullOrEmpty(userParam))
            {
                return; //如果未配置,则无需自动弹出
            }
            //改为独立一个参数，来确定是否勾选，避免复用页面参数导致误解
            bool autoOpen = userParam.GetDynamicObjectItemValue("AutoOpenWhenMrpFinished", false);
            if (!autoOpen)
            {
                return; //如果未勾选,则无需自动弹出
            }
            string _computeId = CST_MRPTASKID;
            string _computeNo = this.View.Model.DataObject.GetDynamicValue<string>("BillNo", null);

            var _showReport = new SysReportShowParameter();
            _showReport.FormId = rptFormId;//这里直接传的结果查询报表Id
            _showReport.PageId = Guid.NewGuid().ToString();
            // The parent page id is set only when this wizard has a parent view.
            if (!ObjectUtils.IsNullOrEmpty(this.View.ParentFormView))
            {
                _showReport.ParentPageId = this.View.ParentFormView.PageId;
            }
            _showReport.OpenStyle.ShowType = ShowType.NewTabPage;//使用新标签页打开
            _showReport.IsShowFilter = false;
            // The report receives the task id and bill number as custom parameters, so it can show
            // this computation's results without its filter panel.
            _showReport.CustomParams.Add("ParentFormId", "PLN_MRPCALCWIZARD");//此参数可作为后续处理IoC关键字   
            _showReport.CustomParams.Add("ComputeId", _computeId);//自定义参数，传了计算ID
            _showReport.CustomParams.Add("ComputerNo", _computeNo);//自定义参数，传了计算编码
            _showReport.CustomComplexParams.Add("IsHideMenus", true);
            this.View.ShowForm(_showReport);
            
        }
        #endregion

        #region 注册事件

        private void AddFieldDataChangedHandler()
        {
            // 方案变更：填充方案的业务内容
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChange, this.DataChanged_FSchemaId, new string[] { "FSchemaId" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BeforeDataChange_UI, this.DataChanged_FComputeStyle, new string[] { "FComputeStyle", "FDirectCompute", "FScheduleCompute" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BeforeDataChange_UI, DataChanged_FIsMrpOrFIsMps, new string[] { "FIsMpsPlan", "FIsMrpPlan" });

        }

        private void AddStepChangingEventHandler()
        {
            AddStepChangingEventHandler("FPanelStep1", this.StepChanging_FPanelStep1, 1);
        }
        private void AddStepChangingEventHandler(string stepKey, Action<WizardStepChangingEventArgs> func, int stepDirection = 1)
        {
            // If the key already exists, the update callback returns the stored handler. A second
            // registration for the same step and direction therefore keeps the first handler.
            _ = _stepChangingEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection), func, (key, instance) => instance);
        }

        private void AddStepChangedEventHandler()
        {
            // Both handlers are keyed by their destination step, because WizardStepChanged looks
            // handlers up by the step entered. One fires on entering FPanelStep2 with direction 1,
            // the other on entering FPanelStep1 with direction 2.
            AddStepChangedEventHandler("FPanelStep2", this.StepChanged_FPanelStep2_Down, 1);
            AddStepChangedEventHandler("FPanelStep1", this.StepChanged_FPanelStep1_Up, 2);
        }
        private void AddStepChangedEventHandler(string stepKey, Action<WizardStepChangedEventArgs> func, int stepDirection = 1)
        {
            _ = _stepChangedEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection), func, (key, instance) => instance);
        }
        #endregion
    }
}
