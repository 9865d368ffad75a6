/*
 * Handles one approval-workflow to-do task: it checks and submits the user's chosen result, such
 * as consent or reject, and manages who handles the process next. The constructor builds a
 * NextHandleApWrapper, which holds the process definition, the activity definition and the
 * candidate handler lists, and reads the system switches. DisplayNextActHandler and
 * InitNextHandler fill default handlers and the summary text. ShowNextHandlerForm opens a modal
 * picker whose callbacks write the user's choice back into the wrapper. SubmitValidate checks the
 * task and saves the bill. SubmitAssignment then builds an ApprovalAssignmentContext from the
 * wrapper and the view, runs any add-sign requests and submits the approval item.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("审批流待办任务处理界面H5")]
    [HotUpdate]
    public class AssignApprovalSingleAp : AssignApprovalSingleBase
    {
        /// <summary>
        /// Form id of the modal next-handler picker that ShowNextHandlerForm opens.
        /// </summary>
        private const string FormId_WF_AssignNextHandler = "WF_AssignNextHandler";

        /// <summary>
        /// Assigned only by GetNextHandlerControl, and only when the task is not opened in VIEW
        /// status, so it stays null in view mode. Most methods below dereference it without a
        /// check.
        /// </summary>
        private NextHandleApWrapper m_nextHandlerWapper;
        /// <summary>
        /// True only when the current activity allows specifying the next handler and the system
        /// parameter NextHandlerControl is on. When true, handlers are not filled automatically and
        /// the user must pick them in the dialog.
        /// </summary>
        private bool _nextHandlerControl;
        /// <summary>
        /// Marks the next handlers as settled. DisplayNextActHandler resets it to false. It is set
        /// to true by the automatic fill, by an Exception result, or by either dialog callback.
        /// SubmitValidate forces the dialog while it is false.
        /// </summary>
        private bool _isSetNextHandler;
        /// <summary>
        /// When true together with _nextHandlerControl, a Reject result is filled automatically
        /// instead of requiring the dialog.
        /// </summary>
        private bool _excludeReject;
        private bool _isInitNextHandler;
        /// <summary>
        /// Cache of handler user ids for each result, keyed by activity id and built once per
        /// result by InitOriginalUserIds. ShowNextHandlerForm reads the entry for Consent or Reject
        /// directly, so that entry must exist before the dialog opens.
        /// </summary>
        private Dictionary<EnumStatus.ApprovalAssignResult, Dictionary<int, List<string>>> dictOriginalUserIds = new Dictionary<EnumStatus.ApprovalAssignResult, Dictionary<int, List<string>>>();
        /// <summary>
        /// Keyed by result name and set by SetNextActHandler after a dialog choice.
        /// GetApprovalAssignmentContext treats a present key as proof that the user chose the
        /// handlers explicitly.
        /// </summary>
        private Dictionary<string, bool> _dicSetNextActHandler = new Dictionary<string, bool>();

        
        /// <summary>
        /// The order matters: GetNextHandlerControl creates the wrapper and sets the control flag,
        /// and GetExcludeReject reads that flag.
        /// </summary>
        public AssignApprovalSingleAp(IDynamicFormView view, AssignApprovalParam param) : base(view, param)
        {
            _nextHandlerControl = GetNextHandlerControl();
            _excludeReject = GetExcludeReject();
        }


        #region Override

        /// <summary>
        /// Returning false stops the submission. Each refusal either shows an error or opens the
        /// next-handler picker instead.
        /// </summary>
        protected override bool SubmitValidate(SubmitParam submitParam)
        {
            // Forces the picker before any server call when all of these hold: control is on,
            // handlers are not settled, the wrapper has specify-next candidates, the activity is
            // not a StartActivity, and the receiver is not an add-sign receiver.
            if (_nextHandlerControl && !_isSetNextHandler && m_nextHandlerWapper.SpecifyNextList.ModelList.Count > 0 && !(m_nextHandlerWapper.ActivityDefine is StartActivity) && !assignParam.ReceiverIsAddsign)
            {
                ShowNextHandlerForm();
                return false;
            }
            // The bill view and its data object must be loaded, because SaveBill and
            // DoSubmitAssignment both work on them.
            var view = this.GetBillView();
            if (view == null || view.Model == null || view.Model.DataObject == null)
            {
                string title = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.WF);
                string msg = ResManager.LoadKDString("单据加载失败。", "002406030023019", SubSystemType.WF);
                title = $@"{title} : {msg}";
                View.ShowErrMessage(msg, title);
                return false;
            }
            var approvalType = this.GetAssignResultType(m_nextHandlerWapper.ActivityDefine);

            // A non-null result means the server refuses processing for this user, assignment and
            // approval type. Its Message becomes both the error text and the title suffix.
            var operationResult = AssignmentServiceHelper.IsAllowProecss(View.Context, View.Context.UserId, this.assignParam.AssignId,false, approvalType);
            if (operationResult != null)
            {
                string title = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.WF);
                title = $@"{title} : {operationResult.Message}";
                View.ShowErrMessage(operationResult.Message, title);
                return false;
            }
            // If the next-handler check fails, the user is sent to the picker instead of
            // submitting.
            if (!CheckNextHandler())
            {
                ShowNextHandlerForm();
                return false;
            }
            // Saves the bill before the assignment is submitted. CheckOperationResult takes the
            // save result, and its callback is how the user continues past warnings.
            IOperationResult result = SaveBill(view, submitParam);
            return WorkflowPlugInHelper.CheckOperationResult(this.View, result, submitParam.Option, (formresult, opResult, opOption) =>
            {
                // Runs only on the first retry, because later retries already carry the variable.
                // The variable makes the next SaveBill save with warnings ignored, and Submit
                // repeats the whole validation.
                if (opOption != null && !opOption.ContainsVariable("IgnoreSaveWarning"))
                {
                    opOption.SetVariableValue("IgnoreSaveWarning", true);
                    OperateOptionUtils.SetIgnoreWarning(opOption, false);
                }
                submitParam.Option = opOption;
                this.Submit(submitParam);
            });
        }

        /// <summary>
        /// Reloads the approval item from the server before submitting. A null item means the
        /// process instance is no longer running, and the task is rejected with a message.
        /// </summary>
        protected override void SubmitAssignment(SubmitParam submitParam, int postId)
        {
            assignParam.ApprovalItem = AssignmentServiceHelper.GetApprovalItemById(this.View.Context, this.assignParam.ApprovalItemId);
            if (assignParam.ApprovalItem == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("待办任务所在的流程实例不在运行中，不能进行处理！", "002523030015859", SubSystemType.WF));
                return;
            }
            // An empty result string ends the submission without a message.
            string actionResult = GetAssignResult();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(actionResult))
            {
                return;
            }
            var result = DoSubmitAssignment(submitParam, actionResult);
            // A null result means DoSubmitAssignment stopped early: either the bill view was not
            // loaded or building the context failed and the reason was already shown.
            if (result == null)
            {
                return;
            }
            if (result.IsSuccess)
            {
                // Marks success in this view's session, and also in the case page when that page
                // is the WF_AssignApprovalProcessH5 form.
                this.View.Session["SubmitSuccess"] = true;
                IDynamicFormView casePageView = AssignApprovalHelper.GetCasePageView(View);
                if (casePageView != null && casePageView.BillBusinessInfo.GetForm().Id.Equals("WF_AssignApprovalProcessH5", StringComparison.OrdinalIgnoreCase))
                {
                    casePageView.Session["SubmitSuccess"] = true;
                }
                // Outcomes are checked in priority order: a custom message form first, then any
                // failed entry, then several entries, and finally a plain close.
                if (!string.IsNullOrWhiteSpace(result.CustomMessageFormId))
                {
                    ShowCustomerMessage(result);
                    return;
                }
                else if (result.OperateResult.Any(r => r.SuccessStatus == false))
                {
                    // Some entries failed after an overall success. The batch result is shown, and
                    // the action buttons and the next-handler control are disabled so the same
                    // task is not processed again.
                    View.ShowOperateResult(result.OperateResult, formResult =>
                    {
                        this.IsCloseTab();
                    }, "BOS_BatchTips");
                    View.GetControl("FBtnWFSubmit").Enabled = false;
                    View.GetControl("FBtnWFForward").Enabled = false;
                    View.GetControl("FBtnWFAddsign").Enabled = false;
                    View.GetControl("FBtnWFPassRound").Enabled = false;
                    this.EnableNextActHandler(false);
                }
                else if (result.OperateResult.Count > 1)
                {
                    // With several result entries, the summary is shown only when the
                    // FShowApprovalResult system parameter is true. A missing value counts as
                    // false, and the tab is closed directly.
                    if (ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(this.View.Context, 0L, 0L, "WF_SystemParameter", "FShowApprovalResult") ?? false))
                    {
                        View.ShowOperateResult(result.OperateResult, formResult => this.IsCloseTab(), "BOS_BatchTips");
                    }
                    else
                    {
                        this.IsCloseTab();
                    }
                }
                else
                {
                    this.IsCloseTab();
                }
            }
            else
            {
                // On failure, CheckOperationResult may call back with an updated option, which
                // re-runs SubmitAssignment and reloads the approval item.
                WorkflowPlugInHelper.CheckOperationResult(View, result, submitParam.Option, (formresult, opResult, opOption) =>
                {
                    submitParam.Option = opOption;
                    this.SubmitAssignment(submitParam, postId);
                });
            }
        }

        /// <summary>
        /// Returns false, meaning nothing to check, for any result other than Consent. For Consent
        /// it requests the consent handlers with empty lists kept, so activities where nobody was
        /// picked still appear as keys.
        /// </summary>
        protected override bool BuildCheckNextHandlerArgs(out Kingdee.BOS.Workflow.Elements.Process processDefine, out Kingdee.BOS.Workflow.Elements.Activity activityDefine, out Dictionary<int, List<UserMember>> dicNext)
        {
            processDefine = m_nextHandlerWapper.ProcessDefine;
            activityDefine = m_nextHandlerWapper.ActivityDefine;
            dicNext = new Dictionary<int, List<UserMember>>();
            object result = View.Model.GetValue(CtrlKey_AssignResultGroup);
            EnumStatus.ApprovalAssignResult ar = (EnumStatus.ApprovalAssignResult)Enum.Parse(typeof(EnumStatus.ApprovalAssignResult), result.ToString());
            if (ar != EnumStatus.ApprovalAssignResult.Consent)
            {
                return false;
            }
            dicNext = GetNextActHandler(ar, true);

            return true;
        }

        /// <summary>
        /// Only Consent and Reject yield entries. Any other result returns an empty dictionary
        /// rather than null.
        /// </summary>
        private Dictionary<int, List<UserMember>> GetNextActHandler(EnumStatus.ApprovalAssignResult result, bool getEmptyList = false)
        {
            Dictionary<int, List<UserMember>> dicNext = new Dictionary<int, List<UserMember>>();
            switch (result)
            {
                case EnumStatus.ApprovalAssignResult.Consent:
                    dicNext = m_nextHandlerWapper.GetConsentNextHandler(getEmptyList);
                    break;
                case EnumStatus.ApprovalAssignResult.Reject:
                    dicNext = m_nextHandlerWapper.GetRejectPolicyNextHandler();
                    break;
            }
            return dicNext;
        }
        
        /// <summary>
        /// Starts from a successful empty result, which is returned unchanged whenever no save
        /// applies. A manual operation activity saves only when ActivityCanSave is set. Otherwise
        /// the activity's ApprovalAction must list an AssignResult whose Id equals the selected
        /// result. For example, with "Consent" selected and a matching entry whose bSave is 0, the
        /// bill is saved.
        /// </summary>
        private IOperationResult SaveBill(IDynamicFormView billView, SubmitParam submitParam)
        {
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            if (submitParam.Option == null)
            {
                submitParam.Option = OperateOption.Create();
            }
            OperateOption option = submitParam.Option;
            // When a retry has set IgnoreSaveWarning, ignore-warning is applied to the option
            // returned by Copy(), and the save uses that option.
            if (option.ContainsVariable("IgnoreSaveWarning") && option.GetVariableValue<bool>("IgnoreSaveWarning"))
            {
                option = submitParam.Option.Copy();
                OperateOptionUtils.SetIgnoreWarning(option, true);
            }
            Activity activity = m_nextHandlerWapper.ActivityDefine;
            if (activity is ManualOperationActivity)
            {
                if (m_nextHandlerWapper.ActivityCanSave && billView.Model is IBillModel)
                {
                    // This variable is set on the option handed to Save in both save branches.
                    option.SetVariableValue("_IsWFInvokeFlag_", true);
                    result = ((IBillModel)billView.Model).Save(option);
                }
                return result;
            }
            var actionEvents = m_nextHandlerWapper.ActivityDefine.ActionEvents;
            if (ListUtils.IsEmpty(actionEvents))
            {
                return result;
            }
            ApprovalAction approvalAction = actionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
            if (approvalAction == null)
            {
                return result;
            }
            var approvalResults = approvalAction.Actions.GetConstValue<IEnumerable<AssignResult>>();
            if (approvalResults == null)
            {
                return result;
            }
            string strValue = ObjectUtils.Object2String(this.View.Model.GetValue(CtrlKey_AssignResultGroup));
            AssignResult approvalResult = approvalResults.FirstOrDefault(p => p.Id == strValue);
            if (approvalResult != null && approvalResult.bSave == 0)
            {
                if (billView.Model is IBillModel)
                {
                    option.SetVariableValue("_IsWFInvokeFlag_", true);
                    result = ((IBillModel)billView.Model).Save(option);
                }
            }
            return result;
        }

        /// <summary>
        /// Pipeline steps: clear empty rows, fill the approval item with the result, disposition
        /// and opinion id, attach the bill data, resolve the next handlers, build the context, run
        /// add-sign requests, then submit. It returns null or a failed result at the first stop.
        /// </summary>
        private IOperationResult DoSubmitAssignment(SubmitParam submitParam, string actionResult)
        {
            IOperationResult result = null;
            var view = GetBillView();
            if (view == null || view.Model == null || view.Model.DataObject == null)
            {
                return result;
            }
            view.Model.ClearNoDataRow();
            FillApprovalItem(
                this.assignParam.ApprovalItem, 
                this.PostId, 
                actionResult, 
                ObjectUtils.Object2String(View.Model.GetValue(CtrlKey_Disposition)),
                ObjectUtils.Object2Int64(View.Model.DataObject["FOpinionId_Id"], 0));;
            this.assignParam.ApprovalItem.ObjData = view.Model.DataObject;
            // actionResult must be an ApprovalAssignResult name. Enum.Parse throws on any other
            // text.
            var ar = (EnumStatus.ApprovalAssignResult)Enum.Parse(typeof(EnumStatus.ApprovalAssignResult), actionResult.ToString());
            // Empty handler lists are dropped here, unlike in BuildCheckNextHandlerArgs. The
            // dictionary is stored in the option under WF_NextActHandler before
            // GetApprovalAssignmentContext may discard its own copy of the reference.
            var dicnext = GetNextActHandler(ar, false);
            if (submitParam.Option == null)
            {
                submitParam.Option = OperateOption.Create();
            }
            submitParam.Option.SetVariableValue("WF_NextActHandler", dicnext);

            var res = GetApprovalAssignmentContext(submitParam, ar, dicnext);
            if (!res.Item1)
            {
                return result;
            }
            // DealAddAssign returns null when there are no add-sign contexts, so only an explicit
            // failure stops the submission here.
            result = DealAddAssign(submitParam, res.Item2);
            if (result != null && !result.IsSuccess)
            {
                return result;
            }
            // The submission itself goes through ForceForwardAssignmentWhenConsignorApproval,
            // which receives SubmitApprovalItem as a delegate.
            result = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(View.Context, res.Item2, () => ApprovalAssignmentServiceHelper.SubmitApprovalItem(View.Context, res.Item2));
            return result;
        }

        /// <summary>
        /// Returns false with a context only when a reject is refused. Otherwise it returns true
        /// and a context ready for SubmitApprovalItem.
        /// </summary>
        private Tuple<bool, ApprovalAssignmentContext> GetApprovalAssignmentContext(SubmitParam submitParam, EnumStatus.ApprovalAssignResult approvalResult, Dictionary<int, List<UserMember>> dicNext)
        {
            // If the user never confirmed handlers for this result in the picker, the computed
            // handlers are discarded. They are kept only when all of these hold: the item is of
            // type ApprovalIntermediate, at least one activity has handlers, and the assignment
            // has no Rule entries.
            if (!_dicSetNextActHandler.TryGetValue(approvalResult.ToString(), out bool isSetNextHandler))
            {
                if (this.assignParam.ApprovalItem == null || this.assignParam.ApprovalItem.ActionResultType != EnumStatus.AssignResultApprovalType.ApprovalIntermediate || ListUtils.IsEmpty(dicNext)
                        || !dicNext.Any(r => r.Value.Any()) || !ListUtils.IsEmpty(assignParam.ApprovalAssign.Rule))
                {
                    dicNext = null;
                }
            }
            ApprovalAssignmentContext approvalAssingmentContext = new ApprovalAssignmentContext()
            {
                ApprovalItems = new List<ApprovalItem>() { this.assignParam.ApprovalItem },
                Info = assignParam.BillFormMetaData.BusinessInfo,
                Option = submitParam.Option
            };
            // RejectReturn is copied from the form only when the base class allows a reject to
            // return. Otherwise it is left at its default.
            if (GetAllowRejectReturn())
            {
                approvalAssingmentContext.RejectReturn = Convert.ToBoolean(this.View.Model.GetValue(CtrlKey_RejectReturn));
            }
            approvalAssingmentContext.ActivityInstance = AssignmentServiceHelper.ConvertActivityModel(View.Context, assignParam.BillFormMetaData.BusinessInfo, this.assignParam.ApprovalAssign.ApprovalAssignId, this.assignParam.ApprovalItem);
            // For Consent, a Rule plus a reject activity model targets that activity. A chosen
            // jump activity is assigned afterwards, so it wins when both are present.
            if (approvalResult == EnumStatus.ApprovalAssignResult.Consent)
            {
                approvalAssingmentContext.NextActHandler = dicNext;
                if (assignParam.ApprovalAssign != null && assignParam.ApprovalAssign.Rule != null && assignParam.ApprovalAssign.Rule.Any() && m_nextHandlerWapper != null && m_nextHandlerWapper.RejectActivityModel != null)
                {
                    approvalAssingmentContext.Target = m_nextHandlerWapper.RejectActivityModel.ActivityId;
                }
                if (m_nextHandlerWapper != null && m_nextHandlerWapper.JumpActivityModel != null)
                {
                    approvalAssingmentContext.Target = m_nextHandlerWapper.JumpActivityModel.ActivityId;
                }

            }
            else if (approvalResult == EnumStatus.ApprovalAssignResult.Reject)
            {
                // Reject requires the wrapper's permission. On refusal the error is shown and the
                // false flag stops DoSubmitAssignment.
                if (!m_nextHandlerWapper.CanReject(out string errInfo))
                {
                    View.ShowErrMessage(errInfo);
                    return  new Tuple<bool, ApprovalAssignmentContext>(false, approvalAssingmentContext);
                }
                approvalAssingmentContext.Target = m_nextHandlerWapper.RejectActivityModel.ActivityId;
                approvalAssingmentContext.NextActHandler = dicNext;
            }
            return new Tuple<bool, ApprovalAssignmentContext>(true, approvalAssingmentContext);
        }

        /// <summary>
        /// Returns null when the submit carries no add-sign contexts. Otherwise required input is
        /// validated first, and a failed validation result is returned.
        /// </summary>
        private IOperationResult DealAddAssign(SubmitParam submitParam, ApprovalAssignmentContext assignContext)
        {
            IOperationResult result = null;
            var dicAssignContext = submitParam.AddsignContextDic;
            if (dicAssignContext == null)
            {
                return result;
            }
            result = AssignmentServiceHelper.SubmitValidateMustInput(
                View.Context, assignContext);
            if (result != null)
            {
                if (!result.IsSuccess)
                {
                    return result;
                }
            }
            // Each context is submitted in turn. Processing stops at the first one that returns no
            // entries or any failed entry, and a failed result holding those entries is returned.
            // For example, if the second of three contexts returns an empty list, the result has
            // IsSuccess false with no entries, and the third is never sent.
            foreach (var item in dicAssignContext)
            {
                var addsignContext = item.Value;
                if (addsignContext != null)
                {
                    var operateResults = AssignmentServiceHelper.AddsignAssignment(
                        this.View.Context, addsignContext.AssignId, addsignContext.AddReceiverList, addsignContext.AddsignType, addsignContext.Disposition);
                    if (operateResults.Count > 0 && !operateResults.Any(i => !i.SuccessStatus))
                    {
                        continue;
                    }
                    result = new OperationResult() { IsSuccess = false };
                    foreach (OperateResult operateRet in operateResults)
                    {
                        result.OperateResult.Add(operateRet);
                    }

                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a filter on FApprovalType from the approval type's integer value. For example, a
        /// type with value 2 gives " FApprovalType = '2' ". The enum's default value gives an empty
        /// string.
        /// </summary>
        public override string GetOpinionFilter()
        {
            var processType = GetAssignResultType(null);
            if (processType != default(EnumStatus.AssignResultApprovalType))
            {
                return $@" FApprovalType = '{(int)processType}' ";
            }
            return string.Empty;
        }
        
        protected override bool GetHasPostRelation()
        {
            // Reads from the wrapper, which exists only outside VIEW status.
            return this.m_nextHandlerWapper.ProcessDefine.GetHasPostRelation();
        }
        public override void InitNextActHandlerControls()
        {
            // In VIEW status the wrapper was never built, so the control is only disabled.
            if (this.assignParam.OperationStatus != OperationStatus.VIEW)
            {
                this.SetActivityControl();
                this.InitPostId();
                this.DisplayNextActHandler();
            }
            else
            {
                this.EnableNextActHandler(false);
            }
        }
        /// <summary>
        /// isChanged only clears _isInitNextHandler. The settled flag is always recomputed below.
        /// </summary>
        public override void DisplayNextActHandler(bool isChanged = false)
        {
            if (isChanged)
            {
                _isInitNextHandler = false;
            }
            _isSetNextHandler = false;
            var actionResult = Convert.ToString(View.Model.GetValue(CtrlKey_AssignResultGroup));
            // Automatic mode covers control off, or reject excluded while Reject is selected.
            // Defaults are computed, shown and treated as settled.
            if (!_nextHandlerControl || (_excludeReject && StringUtils.EqualsIgnoreCase(actionResult, "Reject")))
            {
                string userText = this.InitNextHandler();
                RefreshNextActHandler(userText);
                _isSetNextHandler = true;
            }
            else
            {
                // In manual mode the text is cleared and the user must pick handlers. An Exception
                // result needs no handlers, so it counts as settled.
                var approvalResult = this.GetApprovalAssignResult();
                if (approvalResult == EnumStatus.ApprovalAssignResult.Exception)
                {
                    _isSetNextHandler = true;
                }
                RefreshNextActHandler(string.Empty);
            }
            this.SetActivityControl();
        }

        /// <summary>
        /// Stops when SelectPostId returns false. It loads default handlers first if none are
        /// settled, because the serialized lists and the original-user cache below come from
        /// InitNextHandler.
        /// </summary>
        public override void ShowNextHandlerForm()
        {
            if (!SelectPostId())
            {
                return;
            }
            if (!_isSetNextHandler)
            {
                InitNextHandler();
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            string nextPersonModel = null;
            string errInfo;
            string assignResult = this.GetAssignResult();
            string countersignActivityIds = string.Empty;
            string originalUserIds = null;
            var result = (EnumStatus.ApprovalAssignResult)Enum.Parse(typeof(EnumStatus.ApprovalAssignResult), assignResult);
            // Each result is checked against the wrapper's permission before the dialog opens. The
            // error text comes from that same check.
            if (result == EnumStatus.ApprovalAssignResult.Consent && !m_nextHandlerWapper.CanSpecifyNext(out errInfo))
            {
                View.ShowErrMessage(errInfo);
                return;
            }
            if(result == EnumStatus.ApprovalAssignResult.Reject && !m_nextHandlerWapper.CanReject(out errInfo))
            {
                View.ShowErrMessage(errInfo);
                return;
            }
            Action<FormResult> actionCallBack = null;
            // For Consent, a non-empty jump list replaces the specify-next list as the model. The
            // current jump choice, if any, is passed as JumpAct so the dialog can preselect it.
            // AfterOpenNextPersonForm uses the same rule to read the answer.
            if (result == EnumStatus.ApprovalAssignResult.Consent)
            {
                actionCallBack = new Action<FormResult>(AfterOpenNextPersonForm);
                countersignActivityIds = string.Join(",", m_nextHandlerWapper.NextCountersignActivityIds);
                originalUserIds = SerializatonUtil.SerializeToBase64(dictOriginalUserIds[EnumStatus.ApprovalAssignResult.Consent]);
                bool canJump = !(m_nextHandlerWapper.JumpActivityModelList.ModelList.Count == 0);
                param.CustomParams.Add("CanJump", canJump.ToString());
                if (canJump)
                {
                    nextPersonModel = WorkflowSerializer.Default.Serialize(m_nextHandlerWapper.JumpActivityModelList);
                    if (m_nextHandlerWapper.JumpActivityModel != null)
                    {
                        string jumpActivityModel = WorkflowSerializer.Default.Serialize(m_nextHandlerWapper.JumpActivityModel);
                        param.CustomParams.Add("JumpAct", jumpActivityModel);
                    }
                }
                else
                {
                    nextPersonModel = WorkflowSerializer.Default.Serialize(m_nextHandlerWapper.SpecifyNextList);
                }
            }
            else if (result == EnumStatus.ApprovalAssignResult.Reject)
            {
                // For Reject, the dialog gets the reject candidates, the reject permission, the
                // policy as an integer and the current reject activity model. AfterOpenRejectForm
                // reads the returned activity.
                actionCallBack = new Action<FormResult>(AfterOpenRejectForm);
                countersignActivityIds = string.Join(",", m_nextHandlerWapper.RejectCountersignActivityIds);
                originalUserIds = SerializatonUtil.SerializeToBase64(dictOriginalUserIds[EnumStatus.ApprovalAssignResult.Reject]);
                nextPersonModel = WorkflowSerializer.Default.Serialize(m_nextHandlerWapper.RejectPersonModelList);
                param.CustomParams.Add("WfCanReject", m_nextHandlerWapper.ActivityCanReject.ToString());
                param.CustomParams.Add("RejectPolicy", ((int)this.m_nextHandlerWapper.RejectActivityModel.RejectPolicy).ToString());
                param.CustomParams.Add("BackAct", WorkflowSerializer.Default.Serialize(this.m_nextHandlerWapper.RejectActivityModel));
            }
            else if (result == EnumStatus.ApprovalAssignResult.Exception)
            {
                return;
            }
            // True for every result except Reject.
            param.CustomParams.Add("WfIsConsent", (result != EnumStatus.ApprovalAssignResult.Reject).ToString());
            param.CustomParams.Add("WfProcessType", 310.ToString());
            param.CustomParams.Add("NextHandlerControl", _nextHandlerControl.ToString());
            param.CustomParams.Add("CountersignActivityIds", countersignActivityIds);
            param.CustomParams.Add("OriginalUserIds", originalUserIds);
            param.CustomParams.Add("NextPersonModel", nextPersonModel);
            param.CustomParams.Add("CanAddParticipant", assignParam.ApprovalAssign.CanAddParticipant.ToString());
            param.FormId = FormId_WF_AssignNextHandler;
            param.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(param, actionCallBack);
        }

        /// <summary>
        /// A false CanSpecifyNextHandle disables the control. Without next-handler control,
        /// defaults are recomputed and shown again.
        /// </summary>
        public override void ReSetNextActHandler()
        {
            if (!m_nextHandlerWapper.CanSpecifyNextHandle)
            {
                this.EnableNextActHandler(false);
            }
            if (!_nextHandlerControl)
            {
                string userText = InitNextHandler();
                RefreshNextActHandler(userText);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Builds the wrapper as a side effect, so it must run before anything reads
        /// m_nextHandlerWapper. An ApprovalStartActivity asks AssignApprovalHelper for the
        /// specify-next flag. Other activities use ActivityCanSpecifyNext. The system parameter
        /// decides only when one of these is true.
        /// </summary>
        private bool GetNextHandlerControl()
        {
            if (assignParam.OperationStatus != OperationStatus.VIEW)
            {
                m_nextHandlerWapper = new NextHandleApWrapper(assignParam.AssignId, View.Context, assignParam.ApprovalAssign);
                bool canSpecifyNext = m_nextHandlerWapper.ActivityDefine is ApprovalStartActivity ? AssignApprovalHelper.GetCanSpecifyNext(m_nextHandlerWapper.ActivityDefine) : false;
                if (m_nextHandlerWapper.ActivityCanSpecifyNext || canSpecifyNext)
                {
                    return ObjectUtils.Object2Bool(
                        SystemParameterServiceHelper.GetParamter(View.Context, 0, 0, "WF_SystemParameter", "NextHandlerControl"));
                }
            }
            return false;
        }

        /// <summary>
        /// Always false in VIEW status or when next-handler control is off. Otherwise the
        /// ExcludeReject system parameter decides.
        /// </summary>
        private bool GetExcludeReject()
        {
            return assignParam.OperationStatus != OperationStatus.VIEW && _nextHandlerControl 
                && ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(View.Context, 0, 0, "WF_SystemParameter", "ExcludeReject"));
        }

        /// <summary>
        /// Returns the summary text for the control, or an empty string when no item action matches
        /// the current result or there is no wrapper. GetApprovalAssignResult may first rewrite the
        /// selected result to a valid action.
        /// </summary>
        private string InitNextHandler()
        {
            string userText = "";
            var approvalResult = GetApprovalAssignResult();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            var action = assignParam.ApprovalItem.Actions.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Id, approvalResult.ToString()));
            if (action == null || m_nextHandlerWapper == null)
            {
                return userText;
            }
            // The wrapper receives the assignment's variable name mapped to the action id,
            // together with the post id. It fills its candidate lists from these values.
            parameters.Add(assignParam.ApprovalAssign.VariableName, action.Id);
            m_nextHandlerWapper.SetNextHandler(approvalResult, parameters, this.PostId);
            this.InitOriginalUserIds(approvalResult);
            var currentApproveResult = this.GetApprovalAssignResult();
            if (currentApproveResult == EnumStatus.ApprovalAssignResult.Reject)
            {
                Dictionary<string, string> dictNext = new Dictionary<string, string>();
                ApprovalActivity rejectActivity = m_nextHandlerWapper.ActivityDefine as ApprovalActivity;
                // When the activity is not an ApprovalActivity, or it rejects to the start node,
                // the first reject candidate whose ActivityId is 1 becomes the reject target.
                if (rejectActivity == null || rejectActivity.IsRejectStartNode)
                {
                    foreach (var nextPerson in m_nextHandlerWapper.RejectPersonModelList.ModelList)
                    {
                        if (nextPerson.ActivityId == 1)
                        {
                            m_nextHandlerWapper.RejectActivityModel = nextPerson;
                            break;
                        }
                    }
                }

                string selectUserText = string.Empty;
                selectUserText = DistinctUserMember(dictNext, m_nextHandlerWapper.RejectActivityModel.ActHandlerList);
                // With the Dynamic policy, the users picked in SelectUserList are appended after
                // the activity handlers, separated by a comma.
                if (m_nextHandlerWapper.RejectActivityModel != null && m_nextHandlerWapper.RejectActivityModel.RejectPolicy == RejectPolicy.Dynamic)
                {
                    selectUserText = $"{selectUserText},{DistinctUserMember(dictNext, m_nextHandlerWapper.RejectActivityModel.SelectUserList)}";
                }
                // The text takes the form "[activity name]users", with the name in the user's
                // locale. It stays empty when no users resolve.
                if (!string.IsNullOrWhiteSpace(selectUserText))
                {
                    string actName = m_nextHandlerWapper.RejectActivityModel.ActivityName[View.Context.UserLocale.LCID];
                    userText = $@"[{actName}]{selectUserText}";
                }
            }
            else
            {
                userText = GetConsentNextActHandlerValue();
            }

            return userText;
        }

        /// <summary>
        /// Only ApprovalActivity and ApprovalStartActivity change the control. For any other
        /// activity the current enabled state is left as it is.
        /// </summary>
        private void SetActivityControl()
        {
            //禁用指定下一办理人
            ApprovalActivity approvalActivity = m_nextHandlerWapper.ActivityDefine as ApprovalActivity;
            bool canSpecifyNext = false;
            if (approvalActivity != null)
            {
                canSpecifyNext = approvalActivity.CanSpecifyNext;
            }
            else if (m_nextHandlerWapper.ActivityDefine is ApprovalStartActivity)
            {
                canSpecifyNext = AssignApprovalHelper.GetCanSpecifyNext(m_nextHandlerWapper.ActivityDefine);
            }
            else
            {
                return;
            }

            // For Consent, the activity setting enables the control, but a false
            // CanSpecifyNextHandle on the wrapper always disables it. For any other result, either
            // specify-next or reject permission enables it.
            var currentApproveResult = (EnumStatus.ApprovalAssignResult)Enum.Parse(typeof(EnumStatus.ApprovalAssignResult), View.Model.GetValue(CtrlKey_AssignResultGroup).ToString());
            if (currentApproveResult == EnumStatus.ApprovalAssignResult.Consent)
            {
                this.EnableNextActHandler(canSpecifyNext);
                if (!this.m_nextHandlerWapper.CanSpecifyNextHandle)
                {
                    this.EnableNextActHandler(false);                  
                }
            }
            else
            {
                bool canReject = (approvalActivity != null && approvalActivity.CanReject);
                EnableNextActHandler(canSpecifyNext || canReject);
            }          
        }

        /// <summary>
        /// 原始办理人
        /// </summary>
        private void InitOriginalUserIds(EnumStatus.ApprovalAssignResult result)
        {
            // Built once per result and never refreshed. Consent merges the specify-next list and
            // the jump list, adding jump activities only when their id is not already present. A
            // repeated activity id within the specify-next or reject list makes Dictionary.Add
            // throw.
            Dictionary<int, List<string>> d = null;
            if (!dictOriginalUserIds.TryGetValue(result, out d))
            {
                d = new Dictionary<int, List<string>>();
                if (result == EnumStatus.ApprovalAssignResult.Consent)
                {
                    foreach (var v in m_nextHandlerWapper.SpecifyNextList.ModelList)
                    {
                        var userIds = new List<string>();
                        foreach (var u in v.UserList) { userIds.Add(u.Id); }
                        d.Add(v.ActivityId, userIds);
                    }

                    foreach (var v in m_nextHandlerWapper.JumpActivityModelList.ModelList)
                    {
                        if (!d.Keys.Contains(v.ActivityId))
                        {
                            var userIds = new List<string>();
                            foreach (var u in v.UserList) { userIds.Add(u.Id); }
                            d.Add(v.ActivityId, userIds);
                        }
                    }
                }
                else if (result == EnumStatus.ApprovalAssignResult.Reject)
                {
                    foreach (var v in m_nextHandlerWapper.RejectPersonModelList.ModelList)
                    {
                        var userIds = new List<string>();
                        foreach (var u in v.UserList) { userIds.Add(u.Id); }
                        d.Add(v.ActivityId, userIds);
                    }
                }
                dictOriginalUserIds.Add(result, d);
            }
        }

        /// <summary>
        /// Null ReturnData means the dialog was closed without a choice, and nothing changes.
        /// Otherwise the answer is read in the same shape ShowNextHandlerForm sent it: one jump
        /// activity when jump candidates exist, else the whole specify-next list.
        /// </summary>
        private void AfterOpenNextPersonForm(FormResult e)
        {
            if (e.ReturnData != null)
            {
                var strNextActivity = e.ReturnData.ToString();
                bool canJump = true;
                if (m_nextHandlerWapper.JumpActivityModelList.ModelList.Count == 0)
                {
                    canJump = false;
                }
                if (canJump)
                {
                    m_nextHandlerWapper.JumpActivityModel = WorkflowSerializer.Default.Deserialize<NextPersonModel>(strNextActivity);
                }
                else
                {
                    m_nextHandlerWapper.SpecifyNextList = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(strNextActivity);
                }
                this.SetNextActHandler();
                _isSetNextHandler = true;
            }
        }

        /// <summary>
        /// The dialog returns the reject activity as comma-separated hex bytes. For example,
        /// "1F,0A" becomes the bytes 0x1F and 0x0A, which are then deserialized as a
        /// NextPersonModel. Text that is not hex makes Convert.ToInt32 throw.
        /// </summary>
        private void AfterOpenRejectForm(FormResult e)
        {
            if (e.ReturnData != null)
            {
                var strBackActivity = e.ReturnData.ToString();
                string[] hexString = strBackActivity.Split(',');
                var result = hexString.Select(x => (byte)Convert.ToInt32(x, 16)).ToArray();
                m_nextHandlerWapper.RejectActivityModel =
                    SerializationHelper.DeserializeObject<NextPersonModel>(result);
                this.SetNextActHandler();
                _isSetNextHandler = true;
            }
        }

        /// <summary>
        /// Parses the selected result. If the approval item offers actions and none matches, it
        /// falls back to the assignment's DefaultResult when offered, else to the first action, and
        /// writes that back to the form. For example, "Reject" selected with only a Consent action
        /// offered gives Consent.
        /// </summary>
        private EnumStatus.ApprovalAssignResult GetApprovalAssignResult()
        {
            var assignResult = Convert.ToString(View.Model.GetValue(CtrlKey_AssignResultGroup));
            EnumStatus.ApprovalAssignResult approvalResult = (EnumStatus.ApprovalAssignResult)Enum.Parse(typeof(EnumStatus.ApprovalAssignResult), assignResult);
            if (assignParam.ApprovalItem != null && assignParam.ApprovalItem.Actions.Count > 0 && assignParam.ApprovalAssign != null)
            {
                var action =
                    assignParam.ApprovalItem.Actions.FirstOrDefault(
                        i => StringUtils.EqualsIgnoreCase(i.Id, approvalResult.ToString()));
                if (action == null)
                {
                    var defaultAction =
                        assignParam.ApprovalItem.Actions.FirstOrDefault(
                            i => StringUtils.EqualsIgnoreCase(i.Id, assignParam.ApprovalAssign.DefaultResult));
                    string newResult;
                    if (defaultAction != null)
                    {
                        newResult = assignParam.ApprovalAssign.DefaultResult;
                    }
                    else
                    {
                        newResult = assignParam.ApprovalItem.Actions[0].Id;
                    }
                    approvalResult = (EnumStatus.ApprovalAssignResult)Enum.Parse(typeof(EnumStatus.ApprovalAssignResult), newResult);
                    View.Model.SetValue(CtrlKey_AssignResultGroup, newResult);
                }
            }
            return approvalResult;
        }

        /// <summary>
        /// Refreshes the summary after a dialog choice and records the result name, so the
        /// submission keeps the chosen handlers.
        /// </summary>
        private void SetNextActHandler()
        {
            string userText = "";
            var approverState = GetApprovalAssignResult();
            if (approverState == EnumStatus.ApprovalAssignResult.Reject)
            {
                userText = GetRejectNextActHandler();
            }
            else
            {
                userText = GetConsentNextActHandlerValue();
            }
            RefreshNextActHandler(userText);
            _dicSetNextActHandler[approverState.ToString()] = true;
        }

        /// <summary>
        /// Uses the list for the current result, not only Consent. For example, two activities give
        /// "[A]users;[B]users" with the last semicolon trimmed. Activities whose users resolve to
        /// blank text are skipped.
        /// </summary>
        private string GetConsentNextActHandlerValue()
        {
            string userText = "";
            List<NextPersonModel> nextPersons = GetNextPersonModel();//获取集合里的所有人员
            Dictionary<string, string> parameters;
            foreach (var np in nextPersons)
            {
                parameters = new Dictionary<string, string>();
                string selectUserText = DistinctUserMember(parameters, np.SelectUserList);
                if (!string.IsNullOrWhiteSpace(selectUserText))
                {
                    userText = $@"{userText}[{np.ActivityName}]{selectUserText};";
                }
            }
            return userText.TrimEnd(';');
        }
        private string GetRejectNextActHandler()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The OneTime policy shows the activity's own handlers. Every other policy shows the
            // selected users.
            string selectUserText = m_nextHandlerWapper.RejectActivityModel.RejectPolicy == RejectPolicy.OneTime ?
                DistinctUserMember(parameters, m_nextHandlerWapper.RejectActivityModel.ActHandlerList) :
                DistinctUserMember(parameters, m_nextHandlerWapper.RejectActivityModel.SelectUserList);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(selectUserText))
            {
                return $@"[{m_nextHandlerWapper.RejectActivityModel.ActivityName[View.Context.UserLocale.LCID]}]{selectUserText}";
            }
            return string.Empty;
        }

        /// <summary>
        /// For Consent, a chosen jump activity is returned alone. Otherwise the wrapper's
        /// specify-next list is returned as the same List instance, so callers that modify it
        /// change the wrapper. Exception and Dissent give an empty list.
        /// </summary>
        private List<NextPersonModel> GetNextPersonModel()
        {
            var approverState = GetApprovalAssignResult();

            List<NextPersonModel> nextPersons = new List<NextPersonModel>();
            switch (approverState)
            {
                case EnumStatus.ApprovalAssignResult.Consent:
                    if (m_nextHandlerWapper.JumpActivityModel != null)
                    {
                        nextPersons.Add(m_nextHandlerWapper.JumpActivityModel);
                    }
                    else
                    {
                        nextPersons = m_nextHandlerWapper.SpecifyNextList.ModelList;
                    }
                    break;
                case EnumStatus.ApprovalAssignResult.Reject:
                    nextPersons = m_nextHandlerWapper.RejectPersonModelList.ModelList;
                    break;
                case EnumStatus.ApprovalAssignResult.Exception:
                    break;
                case EnumStatus.ApprovalAssignResult.Dissent:
                    break;
            }
            return nextPersons;
        }
        #endregion
    }
}
