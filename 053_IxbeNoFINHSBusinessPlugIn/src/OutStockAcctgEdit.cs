/*
 * Drives a wizard for outbound-stock cost accounting. The user picks accounting organizations,
 * policies, ranges and materials, may run a legality check, and then starts the cost calculation
 * directly, on a queued background worker, or as a scheduled service. The constructor and
 * OnInitialize wire up lookup filters, value-change handlers and rules on the organization and
 * policy fields, which reset and lock the range and material selections. WizardStepChanging moves
 * between steps FWizard0 to FWizard5 and calls OutStockCostAcctg, which fills ParameterList and
 * then runs RunAcctgCheck or RunOutStockAcctgCal. The _runAcctging flag tells IsOnlyCheck whether
 * the current run was only a check. Scheduled services are sent, cancelled and listed through the
 * schedule entry, and the list is filtered by _scheduleIdHead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Business.PlugIn.OutStockAcctg;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// Wizard plug-in on AcctgStencilEdit, which supplies ParameterList, OutAcctgParameters,
    /// GetCalParameters, SetProgressStart, AcctgCheck and the F7 and set-item action tables used
    /// here.
    /// </summary>
    public class OutStockAcctgEdit : AcctgStencilEdit
    {
        /// <summary>
        /// Toolbar item keys; EntryBarItemClick compares the clicked key against the same text.
        /// </summary>
        private const string TBADDACCTGRANGEROW = "tbAddAcctgRangRow";

        private const string TBDELACCTGRANGEROW = "tbDelAcctgRangRow";

        private const string TBADDMATERIALROW = "tbAddMaterialRow";

        private const string TBDELMATERIALROW = "tbDelMaterialRow";

        private const string tbSendService = "tbSendService";

        private const string tbCancelService = "tbCancelService";

        private const string tbViewSummaryReport = "tbViewSummaryReport";

        private const string tbRefresh = "tbRefresh";

        private const string TBOUTPUT = "tbOutput";

        private const string TBCHECKREFRESH = "tbCheckRefresh";

        /// <summary>
        /// Entry, field and entity keys of the form's model; most calls below use the same text as
        /// literals.
        /// </summary>
        private const string FACCTGRANGE = "FAcctgRange";

        private const string FMATERIAL = "FMaterial";

        private const string FISACCTGALLRANGE = "FISACCTGALLRANGE";

        private const string FISACCTGALLMATERIAL = "FISACCTGALLMATERIAL";

        private const string FISLEGALITYCHECK = "FISLEGALITYCHECK";

        private const string FACCTGRANGEID = "FAcctgRangeId";

        private const string FMATERIALID = "FMaterialId";

        private const string FMATERIALRANGE = "FMaterialRange";

        private const string FMATERIALTYPEID = "FMaterialTypeId";

        private const string FBILLKEY = "FBillFromId";

        private const string FBILLID = "FBillId";

        /// <summary>
        /// Maps an upper-cased field key to a handler. DataChanged runs the handler after base
        /// processing; the table is filled in the constructor.
        /// </summary>
        private Dictionary<string, Action> _dataChanges;

        /// <summary>
        /// Set true when RunOutStockAcctgCal starts and false when a check is queued; IsOnlyCheck
        /// reads it.
        /// </summary>
        private bool _runAcctging;

        /// <summary>
        /// Prefix of schedule ids; empty until OnInitialize sets it, so sending, cancelling or
        /// loading schedules relies on initialization having run first.
        /// </summary>
        private string _scheduleIdHead = "";

        public OutStockAcctgEdit()
        {
            // Both lookups are keyed by upper-case field keys. The range field also registers the
            // same filter builder for values set directly, so typed values are limited the same
            // way as the lookup list.
            base.BeforeF7SelectAction.Add("FACCTGRANGEID", AcctgRangeF7Select);
            base.BeforeF7SelectAction.Add("FMATERIALID", MaterialF7Select);
            base.BeforeSetItemValueAction.Add("FACCTGRANGEID", GetAcctgRangeFiterString);
            _dataChanges = new Dictionary<string, Action>();
            // Any change of either "all" flag, on or off, clears the matching detail entry, so
            // stale rows never survive a switch.
            _dataChanges.Add("FISACCTGALLRANGE", DeleteEntryAcctgRange);
            _dataChanges.Add("FISACCTGALLMATERIAL", DeleteEntryMaterial);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The key is upper-cased because the dictionary keys are stored in upper case.
            if (_dataChanges.TryGetValue(e.Field.Key.ToUpperInvariant(), out var value))
            {
                value();
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // A null key returns at once, and keys not listed below do nothing. tbCheckRefresh and
            // tbRefresh both only reload the schedule list.
            string barItemKey;
            if ((barItemKey = e.BarItemKey) == null)
            {
                return;
            }
            if (!(barItemKey == "tbAddAcctgRangRow"))
            {
                if (!(barItemKey == "tbDelAcctgRangRow"))
                {
                    if (!(barItemKey == "tbAddMaterialRow"))
                    {
                        if (!(barItemKey == "tbDelMaterialRow"))
                        {
                            if (!(barItemKey == "tbCheckRefresh"))
                            {
                                if (!(barItemKey == "tbSendService"))
                                {
                                    if (!(barItemKey == "tbCancelService"))
                                    {
                                        if (!(barItemKey == "tbViewSummaryReport"))
                                        {
                                            if (barItemKey == "tbRefresh")
                                            {
                                                LoadSchedulInfo();
                                            }
                                        }
                                        else
                                        {
                                            // Opens the summary report form HS_HSSummary built by
                                            // the base ReportParam.
                                            base.View.ShowForm(base.ReportParam("HS_HSSummary", false));
                                        }
                                    }
                                    else
                                    {
                                        CancelService();
                                    }
                                }
                                else
                                {
                                    SendServie();
                                }
                            }
                            else
                            {
                                LoadSchedulInfo();
                            }
                        }
                        else
                        {
                            base.DeleteEntryRow("FMaterial");
                        }
                    }
                    else
                    {
                        base.AddEntryRow("FMaterial");
                    }
                }
                else
                {
                    base.DeleteEntryRow("FAcctgRange");
                }
            }
            else
            {
                base.AddEntryRow("FAcctgRange");
            }
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // Runs the license check with the form caption before base opening continues.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            _scheduleIdHead = "HS_OutStockAcctg";
            // When the organization or policy value changes, these rules call AcctOrgLock or
            // AcctPolicyLock, which reset range and material selections.
            base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, AcctOrgLock, "FACCTGORGID");
            base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, AcctPolicyLock, "FACCTPOLICYID");
        }

        private bool CheckHsTime()
        {
            // With ALLOWHSTIME off there is no time restriction and the check passes.
            object systemParaData = CommonServiceHelper.GetSystemParaData(base.Context, 0L, "ALLOWHSTIME", "HS_SystemParameter", 0L);
            if (!Convert.ToBoolean(systemParaData))
            {
                return true;
            }
            object beginTimePara = CommonServiceHelper.GetSystemParaData(base.Context, 0L, "HSBEGINTIME", "HS_SystemParameter", 0L);
            object endTimePara = CommonServiceHelper.GetSystemParaData(base.Context, 0L, "HSENDTIME", "HS_SystemParameter", 0L);
            DateTime systemTime = CommonServiceHelper.GetSystemTime(base.Context);
            DateTime endTime = Convert.ToDateTime(endTimePara);
            DateTime beginTime = Convert.ToDateTime(beginTimePara);
            // Times are compared as seconds since midnight, ignoring the date; for example,
            // 08:30:15 becomes 8*3600+30*60+15 = 30615.
            long beginSeconds = beginTime.Hour * 3600 + beginTime.Minute * 60 + beginTime.Second;
            long endSeconds = endTime.Hour * 3600 + endTime.Minute * 60 + endTime.Second;
            long nowSeconds = systemTime.Hour * 3600 + systemTime.Minute * 60 + systemTime.Second;
            // Begin later than end means the window wraps midnight. For example, with begin 22:00
            // (79200) and end 06:00 (21600), a time of 12:00 (43200) lies between them and is
            // rejected with an out-of-window message.
            if (beginSeconds > endSeconds && nowSeconds > endSeconds && nowSeconds < beginSeconds)
            {
                base.View.ShowErrMessage(ResManager.LoadKDString("当前核算时间，不在允许的核算时间段，如需核算请联系系统管理员修改设置", "003043000024577", SubSystemType.FIN));
                return false;
            }
            // Normal window: with begin 08:00 (28800) and end 18:00 (64800), both 20:00 (72000)
            // and 07:00 (25200) are rejected. Times exactly at begin or end pass, and equal begin
            // and end skip both branches, so any time passes.
            if (beginSeconds < endSeconds && ((nowSeconds > endSeconds && nowSeconds > beginSeconds) || (nowSeconds < endSeconds && nowSeconds < beginSeconds)))
            {
                base.View.ShowErrMessage(ResManager.LoadKDString("当前核算时间，不在允许的核算时间段，如需核算请联系系统管理员修改设置", "003043000024577", SubSystemType.FIN));
                return false;
            }
            return true;
        }

        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            bool data;
            base.WizardStepChanging(e);
            // Nothing is done on the first display, when there is no old step, or when an earlier
            // handler already cancelled.
            if (e.OldWizardStep == null || e.Cancel)
            {
                return;
            }
            // The legality-check flag decides whether leaving FWizard0 goes through the check or
            // jumps straight to FWizard2.
            data = Convert.ToBoolean(base.View.Model.GetValue("FISLEGALITYCHECK"));
            switch (e.OldWizardStep.Key)
            {
                default:
                    return;
                case "FWizard0":
                    {
                        if (e.UpDownEnum == UpDownEnum.Next)
                        {
                            // Failing either base check keeps the wizard on the first step.
                            if (!InterfaceCheck() || !checkIsEndInit("HS"))
                            {
                                e.Cancel = true;
                                return;
                            }
                            SetDefaultValue();
                            // Form values are saved as user parameters with validation off, keyed
                            // by user id and current organization id joined with '&'; for example,
                            // user 100 in organization 1 gives "100&1".
                            string userOrgKey = $"{base.Context.UserId}&{base.Context.CurrentOrganizationInfo.ID}";
                            OperateOption operateOption = OperateOption.Create();
                            OperateOptionUtils.SetValidateFlag(operateOption, validateFlag: false);
                            UserParamterServiceHelper.Save(base.Context, base.View.Model.BusinessInfo, base.View.Model.DataObject, base.View.Model.BusinessInfo.GetForm().Id, base.Context.UserId, operateOption, userOrgKey);
                            if (!data)
                            {
                                // Without a legality check, the wizard skips to the settings step,
                                // and Previous stays usable there.
                                e.JumpWizardStepKey = "FWizard2";
                                ((Button)base.View.GetControl<Control>("FPrevious")).Enabled = true;
                                return;
                            }
                            // Old check results are cleared before the check is queued. If queuing
                            // fails, the handler breaks without cancelling or setting a jump key;
                            // on success it shows progress and jumps to FWizard3.
                            base.View.Model.DeleteEntryData("FCheckEntity");
                            if (!OutStockCostAcctg(isCheck: true))
                            {
                                break;
                            }
                            ShowProgressBar();
                            e.JumpWizardStepKey = "FWizard3";
                        }
                        break;
                    }
                case "FWizard1":
                    // Returning from FWizard1 disables Previous, since FWizard0 is the first step.
                    if (e.UpDownEnum == UpDownEnum.Previous)
                    {
                        ((Button)base.View.GetControl<Control>("FPrevious")).Enabled = false;
                    }
                    break;
                case "FWizard2":
                    if (e.UpDownEnum != UpDownEnum.Previous)
                    {
                        // Scheduled accounting jumps to FWizard5 without the time-window check or
                        // a calculation run.
                        if (base.IsScheduledAcctg)
                        {
                            e.JumpWizardStepKey = "FWizard5";
                            break;
                        }
                        // The jump key is set first; a failed time check or start sets Cancel,
                        // which stops the move regardless of the key.
                        e.JumpWizardStepKey = "FWizard3";
                        if (!CheckHsTime())
                        {
                            e.Cancel = true;
                            break;
                        }
                        if (!OutStockCostAcctg())
                        {
                            e.Cancel = true;
                            break;
                        }
                        // The progress bar disables all four buttons while the run is in progress,
                        // and the error log is cleared for the new run.
                        ShowProgressBar();
                        base.View.GetControl("FErrLog").Text = "";
                    }
                    else
                    {
                        ((Button)base.View.GetControl<Control>("FCancel")).Enabled = true;
                        ((Button)base.View.GetControl<Control>("FFinish")).Enabled = false;
                        ((Button)base.View.GetControl<Control>("FNext")).Enabled = true;
                        ((Button)base.View.GetControl<Control>("FPrevious")).Enabled = true;
                        // Going back from FWizard2 re-enables the buttons. Without a legality
                        // check there is no check step to return to, so the wizard jumps to
                        // FWizard0 and Previous is disabled again.
                        if (!data)
                        {
                            ((Button)base.View.GetControl<Control>("FPrevious")).Enabled = false;
                            e.JumpWizardStepKey = "FWizard0";
                        }
                    }
                    break;
                case "FWizard4":
                    ((Button)base.View.GetControl<Control>("FCancel")).Enabled = true;
                    ((Button)base.View.GetControl<Control>("FFinish")).Enabled = false;
                    ((Button)base.View.GetControl<Control>("FNext")).Enabled = true;
                    ((Button)base.View.GetControl<Control>("FPrevious")).Enabled = true;
                    // Leaving FWizard4 in either direction resets the buttons and always lands on
                    // FWizard2.
                    e.JumpWizardStepKey = "FWizard2";
                    break;
            }
        }

        protected override void LastStepButtonEnabled()
        {
            // On the last step, Previous and Finish are enabled and Cancel is disabled.
            base.LastStepButtonEnabled();
            ((Button)base.View.GetControl<Control>("FPrevious")).Enabled = true;
            ((Button)base.View.GetControl<Control>("FCancel")).Enabled = false;
            ((Button)base.View.GetControl<Control>("FFinish")).Enabled = true;
        }

        private void ShowProgressBar()
        {
            ((Button)base.View.GetControl<Control>("FCancel")).Enabled = false;
            ((Button)base.View.GetControl<Control>("FFinish")).Enabled = false;
            ((Button)base.View.GetControl<Control>("FNext")).Enabled = false;
            ((Button)base.View.GetControl<Control>("FPrevious")).Enabled = false;
            // SetProgressStart comes from the base class and starts progress display once buttons
            // are locked.
            SetProgressStart();
        }

        protected override void GetAcctgErrInfo()
        {
            // The log message is written only when SeriousErr reports a serious error for the
            // current parameters; otherwise FErrLog is left as it was.
            if (AcctgStencilServiceHelper.SeriousErr(base.View.Context, base.OutAcctgParameters))
            {
                base.View.GetControl("FErrLog").Text = ResManager.LoadKDString("未能成功进行本次核算,详情查看错误日志,报表可查看上次核算结果!", "003043000000919", SubSystemType.FIN);
            }
        }

        protected override bool IsOnlyCheck()
        {
            // True only when the legality check is on and RunOutStockAcctgCal has not set the flag
            // since the last check was queued.
            return base.OutAcctgParameters.IsOutAcctgCheck && !_runAcctging;
        }

        private void MaterialF7Select(BeforeF7SelectEventArgs e)
        {
            long acctgSysId = GetAcctgSysId();
            // A zero accounting system id cancels the lookup without a message.
            if (acctgSysId == 0L)
            {
                e.Cancel = true;
                return;
            }
            List<long> acctOrgList = GetAcctOrgList();
            if (acctOrgList.Count == 0)
            {
                base.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FIN));
                e.Cancel = true;
            }
            else
            {
                // The organization list and lookup arguments go to BaseFunction.UseMutiOrg before
                // the use-organization filter below is added.
                BaseFunction.UseMutiOrg(base.Context, acctgSysId, acctOrgList, e, "FMATERIALID");
                List<long> list = new List<long>();
                foreach (long item in acctOrgList)
                {
                    // Use-organization ids from every accounting organization are merged and
                    // de-duplicated; for example, {10,11} and {11,12} give 10,11,12.
                    list.AddRange(CommonServiceHelper.GetOrgIdsdByAccountOrgId(base.Context, acctgSysId, item));
                }
                list = list.Distinct().ToList();
                string text = string.Empty;
                if (list.Count <= 0)
                {
                    // " 1=2" matches no rows, so an empty organization list yields an empty lookup
                    // instead of an unfiltered one.
                    text = " 1=2";
                }
                else
                {
                    text = $" FUSEORGID IN ({string.Join(",", list)}) AND {BaseFunction.GetMaterialPropertyFilter("", "FERPCLSID")} ";
                }
                // The new condition is ANDed onto any filter already on the lookup.
                e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, text, "AND");
            }
        }

        private void AcctgRangeF7Select(BeforeF7SelectEventArgs e)
        {
            string acctgRangeFiterString = GetAcctgRangeFiterString();
            // An empty filter cancels the lookup; it is still assigned afterwards.
            if (string.IsNullOrWhiteSpace(acctgRangeFiterString))
            {
                e.Cancel = true;
            }
            e.ListFilterParameter.Filter = acctgRangeFiterString;
        }

        private string GetAcctgRangeFiterString()
        {
            // Requires a system, at least one organization and at least one policy, each missing
            // one returning "" (the last two with a message). Only the first organization and
            // first policy are used, giving for example "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS =
            // 'A' AND" plus a newline and "FACCTGSYSTEMID=1 and FACCTGORGID=100 and
            // FACCTPOLICYID=5".
            long acctgSysId = GetAcctgSysId();
            if (acctgSysId == 0L)
            {
                return "";
            }
            List<long> acctOrgList = GetAcctOrgList();
            if (acctOrgList.Count == 0)
            {
                base.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FIN));
                return "";
            }
            List<long> acctPolicyList = GetAcctPolicyList();
            if (acctPolicyList.Count == 0)
            {
                base.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策！", "003043000000394", SubSystemType.FIN));
                return "";
            }
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND");
            stringBuilder.AppendFormat("FACCTGSYSTEMID={0} and FACCTGORGID={1} and FACCTPOLICYID={2}", acctgSysId, acctOrgList[0], acctPolicyList[0]);
            return stringBuilder.ToString();
        }

        protected override T GetOutAcctgParameter<T>()
        {
            // Builds the calculation parameters from the form. The boolean fields are cast
            // directly, so they must hold booleans.
            T obj = new T();
            obj.AcctgRangeIds = GetRefEntityIdList<long>("FAcctgRange", "FAcctgRangeId", "Id");
            obj.IsAcctgAllAcctgRange = (bool)base.View.Model.GetValue("FISACCTGALLRANGE");
            obj.IsAcctgAllMaterial = (bool)base.View.Model.GetValue("FISACCTGALLMATERIAL");
            obj.MaterialRange = base.View.Model.GetValue("FMATERIALRANGE").ToString();
            obj.IsOutAcctgCheck = Convert.ToBoolean(base.View.Model.GetValue("FISLEGALITYCHECK"));
            // Compute is added only when no legality check is requested; Cost is always added.
            if (!obj.IsOutAcctgCheck)
            {
                ParamUtil.AddCalType(obj, CalFlag.Compute);
            }
            ParamUtil.AddCalType(obj, CalFlag.Cost);
            // FMATERIALRANGE "1" takes material type ids from the entry; any other value takes
            // material ids.
            List<long> materialsIds = ((!(obj.MaterialRange == "1")) ? GetRefEntityIdList<long>("FMaterial", "FMaterialId", "Id") : GetRefEntityIdList<long>("FMaterial", "FMaterialTypeId", "Id"));
            obj.MaterialsIds = materialsIds;
            obj.SysName = "HS";
            return obj;
        }

        private void SendServie()
        {
            List<OutStockAcctgParameters> calParameters = GetCalParameters<OutStockAcctgParameters>();
            DateTime planTime = Convert.ToDateTime(base.View.Model.GetValue("FPlanTime"));
            // A result of 0 means the helper did not send, and the message warns against sending
            // again while a service is pending. Any other result reloads the schedule list.
            int num = OutStockAcctgServiceHelper.SendService(base.Context, calParameters, _scheduleIdHead, planTime);
            if (num == 0)
            {
                base.View.ShowMessage(ResManager.LoadKDString("定时核算服务已发出且还未执行或未执行完成，请不要重复发送！", "003043000000922", SubSystemType.FIN));
            }
            else
            {
                LoadSchedulInfo();
            }
        }

        private void CancelService()
        {
            // With no schedule rows nothing happens. Only ticked rows with a non-null schedule id
            // are cancelled.
            DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject["ScheduleInfo"] as DynamicObjectCollection;
            if (dynamicObjectCollection != null && dynamicObjectCollection.Count != 0)
            {
                List<string> list = (from r in dynamicObjectCollection
                                     where Convert.ToBoolean(r["FCHECK"]) && r["FScheduleId"] != null
                                     select ((object)r["FScheduleId"]).ToString()).ToList();
                if (list == null || list.Count == 0)
                {
                    base.View.ShowMessage(ResManager.LoadKDString("请选择已发送的服务再进行操作！", "003043000009187", SubSystemType.FIN));
                    return;
                }
                int num = OutStockAcctgServiceHelper.CancelService(base.Context, list);
                // A positive count reports success and reloads the list; otherwise a message says
                // nothing could be cancelled and the list is not reloaded.
                if (num > 0)
                {
                    base.View.ShowMessage(ResManager.LoadKDString("服务取消成功！", "003043000000925", SubSystemType.FIN));
                }
                else
                {
                    base.View.ShowMessage(ResManager.LoadKDString("还没有发送服务或服务在运行或已完成，不能取消！", "003043000000928", SubSystemType.FIN));
                    return;
                }
                LoadSchedulInfo();
            }
        }

        private void LoadSchedulInfo()
        {
            // Lists schedules whose id starts with the prefix, for example "FScheduleId like
            // 'HS_OutStockAcctg%'".
            string filter = $"FScheduleId like '{_scheduleIdHead}%'";
            string filedKeys = "FID,FUSERID,FBEGINTIME,FENDTIME,FSTATUS,FRESULT,FSUCCESS,FScheduleId,FACCTSYSTEMID,FFINORGID,FACCTPOLICYID";
            DynamicObjectCollection scheduleInfo = CommonServiceHelper.GetScheduleInfo(base.Context, filter, filedKeys);
            // The entry is emptied first. With no results, one blank row is shown, so the grid is
            // never left without rows.
            base.View.Model.DeleteEntryData("FScheduleInfo");
            if (scheduleInfo == null || scheduleInfo.Count == 0)
            {
                base.View.Model.CreateNewEntryRow("FScheduleInfo");
                base.View.UpdateView("FScheduleInfo");
                return;
            }
            int num = 0;
            foreach (DynamicObject item in scheduleInfo)
            {
                // Rows are appended to the emptied entry, so the counter equals the index of the
                // row just created.
                base.View.Model.CreateNewEntryRow("FScheduleInfo");
                base.View.Model.BeginIniti();
                base.View.Model.SetValue("FSchAcctSystemId", item["FACCTSYSTEMID"], num);
                base.View.Model.SetValue("FSchAcctOrgId", item["FFINORGID"], num);
                base.View.Model.SetValue("FSchAcctPolicyId", item["FACCTPOLICYID"], num);
                base.View.Model.SetValue("FBEGINTIME", item["FBEGINTIME"], num);
                base.View.Model.SetValue("FENDTIME", item["FENDTIME"], num);
                base.View.Model.SetValue("FScheduleId", item["FScheduleId"], num);
                base.View.Model.SetValue("FRESULT", item["FRESULT"], num);
                base.View.Model.SetValue("FSTATUS", item["FSTATUS"], num);
                base.View.Model.SetValue("FSUCCESS", item["FSUCCESS"], num);
                base.View.Model.SetValue("FID", item["FID"], num);
                base.View.Model.EndIniti();
                num++;
            }
            base.View.UpdateView("FScheduleInfo");
        }

        private void AcctPolicyLock(DynamicObject obj, object row)
        {
            // Adapters matching the rule callback signature; the arguments are ignored.
            AcctPolicyLock();
        }

        private void AcctOrgLock(DynamicObject obj, object row)
        {
            AcctOrgLock();
        }

        private void AcctOrgLock()
        {
            DynamicObjectCollection dynamicObjectCollection = base.View.Model.GetValue("FACCTGORGID") as DynamicObjectCollection;
            DynamicObjectCollection acctPolicyCollection = base.View.Model.GetValue("FACCTPOLICYID") as DynamicObjectCollection;
            // Selecting more than one organization (or keeping several policies) locks the selection
            // to every range and every material. Otherwise it is unlocked again but still reset to
            // "all".
            if (dynamicObjectCollection.Count > 1 || (acctPolicyCollection != null && acctPolicyCollection.Count > 1))
            {
                SetAllSelectFieldEnable(bEnable: false);
            }
            else
            {
                SetAllSelectFieldEnable(bEnable: true);
            }
        }

        private void AcctPolicyLock()
        {
            // Mirror of AcctOrgLock with the roles of the policy and organization fields swapped.
            DynamicObjectCollection dynamicObjectCollection = base.View.Model.GetValue("FACCTPOLICYID") as DynamicObjectCollection;
            DynamicObjectCollection acctOrgCollection = base.View.Model.GetValue("FACCTGORGID") as DynamicObjectCollection;
            if (dynamicObjectCollection.Count > 1 || (acctOrgCollection != null && acctOrgCollection.Count > 1))
            {
                SetAllSelectFieldEnable(bEnable: false);
            }
            else
            {
                SetAllSelectFieldEnable(bEnable: true);
            }
        }

        private void SetAllSelectFieldEnable(bool bEnable)
        {
            // Whatever bEnable is, both "all" flags are set true and both detail entries are
            // cleared; only the enabled state of the two flag controls differs.
            base.View.Model.SetValue("FISACCTGALLRANGE", true);
            base.View.Model.DeleteEntryData("FAcctgRange");
            base.View.GetControl("FISACCTGALLRANGE").Enabled = bEnable;
            base.View.Model.SetValue("FISACCTGALLMATERIAL", true);
            base.View.Model.DeleteEntryData("FMaterial");
            base.View.GetControl("FISACCTGALLMATERIAL").Enabled = bEnable;
        }

        private bool OutStockCostAcctg(bool isCheck = false)
        {
            bool result = true;
            try
            {
                // Each call rebuilds ParameterList from the form. For a real run, Compute is added
                // to every parameter.
                ParameterList = GetCalParameters<OutStockAcctgParameters>();
                if (!isCheck)
                {
                    ParameterList.ForEach(delegate (OutStockAcctgParameters o)
                    {
                        ParamUtil.AddCalType(o, CalFlag.Compute);
                    });
                }
                if (!isCheck)
                {
                    ((DynamicObjectCollection)Model.DataObject["FCheckEntity"]).Clear();
                    SetDefaultValue();
                    string key = $"{base.Context.UserId}&{base.Context.CurrentOrganizationInfo.ID}";
                    OperateOption operateOption = OperateOption.Create();
                    OperateOptionUtils.SetValidateFlag(operateOption, validateFlag: false);
                    UserParamterServiceHelper.Save(base.Context, base.View.Model.BusinessInfo, Model.DataObject, base.View.Model.BusinessInfo.GetForm().Id, base.Context.UserId, operateOption, key);
                }
                if (isCheck)
                {
                    // For a check, the flag is reset so IsOnlyCheck is true. Each parameter is
                    // marked as an accounting check and RunAcctgCheck is queued on MainWorker with
                    // an empty completion callback.
                    _runAcctging = false;
                    ParameterList.ForEach(delegate (OutStockAcctgParameters o)
                    {
                        o.CalServiceType = CalServiceType.AcctgCheck;
                    });
                    MainWorker.QuequeTask(base.View.Context, RunAcctgCheck, delegate
                    {
                    });
                }
                else if (ParameterList[0].CalServiceType == CalServiceType.Queue)
                {
                    MainWorker.QuequeTask(base.View.Context, RunOutStockAcctgCal, delegate
                    {
                    });
                }
                else
                {
                    RunOutStockAcctgCal();
                }
            }
            catch (CommunicationException)
            {
                result = false;
                base.View.ShowErrMessage(ResManager.LoadKDString("计算服务没有启动，请先启动计算服务，再进行出库核算！", "003043000000946", SubSystemType.FIN));
            }
            catch (KDException ex)
            {
                result = false;
                base.View.ShowErrMessage(ex.Message, ex.Message);
            }
            catch (Exception otherException)
            {
                // Exceptions other than the two handled above propagate to the caller.
                throw otherException;
            }
            return result;
        }

        protected override bool BeforeWizaidCheck()
        {
            bool result = true;
            // When not all ranges are chosen, at least one range row with a value is required.
            if (!(bool)base.View.Model.GetValue("FISACCTGALLRANGE"))
            {
                List<long> refEntityIdList = GetRefEntityIdList<long>("FAcctgRange", "FAcctgRangeId", "Id");
                if (refEntityIdList.Count == 0)
                {
                    base.View.ShowErrMessage(ResManager.LoadKDString("请选择核算范围！", "003043000000736", SubSystemType.FIN));
                    return false;
                }
            }
            if (!(bool)base.View.Model.GetValue("FISACCTGALLMATERIAL"))
            {
                List<long> materialIds = GetRefEntityIdList<long>("FMaterial", "FMaterialId", "Id");
                List<long> materialTypeIds = GetRefEntityIdList<long>("FMaterial", "FMaterialTypeId", "Id");
                string text = base.View.Model.GetValue("FMATERIALRANGE").ToString();
                // When not all materials are chosen, range "2" needs material ids and any other
                // value needs material type ids. For example, range "1" with only materials filled
                // is rejected.
                bool num = materialIds.Count == 0 && text == "2";
                bool flag = materialTypeIds.Count == 0 && text != "2";
                if (num || flag)
                {
                    base.View.ShowErrMessage(ResManager.LoadKDString("请选择核算物料范围！", "003043000000739", SubSystemType.FIN));
                    return false;
                }
            }
            return result;
        }

        private void DeleteEntryAcctgRange()
        {
            // Handlers registered in _dataChanges for the two "all" flags.
            base.View.Model.DeleteEntryData("FAcctgRange");
        }

        private void DeleteEntryMaterial()
        {
            base.View.Model.DeleteEntryData("FMaterial");
        }

        protected virtual void RunOutStockAcctgCal()
        {
            // The flag is set before the loop, so IsOnlyCheck is false during and after the run.
            _runAcctging = true;
            foreach (OutStockAcctgParameters parameter in ParameterList)
            {
                // Parameters are processed one at a time; a non-blank returned string becomes the
                // parameter's compute id through ParamUtil.ResetComputeId.
                string text = AcctgStencilServiceHelper.OutStockAcctg(base.View.Context, parameter);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
                {
                    ParamUtil.ResetComputeId(parameter, text);
                }
            }
        }

        private void RunAcctgCheck()
        {
            // Runs the base AcctgCheck for each parameter in order, on the worker thread it was
            // queued to.
            foreach (OutStockAcctgParameters parameter in ParameterList)
            {
                AcctgCheck(parameter);
            }
        }
    }
}
