/*
 * Drives a workflow task's single-approval page. It checks and submits the user's approval
 * decision, and can make the user pick the handlers of the next activities before submitting. The
 * constructor builds a NextHandleWfWrapper and reads system parameters, and most methods then read
 * that wrapper. SubmitValidate checks the handler choice, the task permission and the bill, and
 * saves the bill when the chosen result asks for it. SubmitAssignment then calls
 * DoSubmitAssignment, which fills the approval item, runs any add-sign requests and submits
 * through AssignmentServiceHelper. Handler picks made in a modal form are stored in the wrapper
 * per result key, and `_dicSetNextActHandler` records which results the user picked by hand.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Workflow.PlugIns
{
	/// <summary>
	/// Approval page logic for one task, built on AssignApprovalSingleBase. The next-handler
	/// methods rely on the wrapper that the constructor creates when the page is not in VIEW mode.
	/// </summary>
	[HotUpdate]
	public class AssignApprovalSingleWf : AssignApprovalSingleBase
	{
		/// <summary>
		/// Id of the modal form that ShowNextHandlerForm opens, whose result comes back to
		/// AfterOpenNextPersonForm.
		/// </summary>
		private const string FormId_WF_AssignNextHandler = "WF_AssignNextHandler";

		/// <summary>
		/// Set only by GetNextHandlerControl, and only outside VIEW mode. It holds the process and
		/// activity definitions and SpecifyNextDealWithList, which maps each assign result key to
		/// its next-handler candidates.
		/// </summary>
		private NextHandleWfWrapper m_nextHandlerWapper = null;

		/// <summary>
		/// True only when the activity allows naming the next handler and the NextHandlerControl
		/// system parameter is on. In that case SubmitValidate makes the user pick handlers in the
		/// form instead of accepting the auto-filled ones.
		/// </summary>
		private bool _nextHandlerControl;

		/// <summary>
		/// Can be true only when `_nextHandlerControl` is true. It makes DisplayNextActHandler
		/// treat the "Reject" result like a dissent and auto-fill its handlers.
		/// </summary>
		private bool _excludeReject;

		/// <summary>
		/// Set by InitNextHandler once the wrapper has loaded candidates for the current result.
		/// DisplayNextActHandler(true) clears it so the next display loads them again.
		/// </summary>
		private bool _isInitNextHandler;

		/// <summary>
		/// Keyed by assign result, then by activity id, holding the user ids first loaded for that
		/// activity. InitOriginalUserIds fills it once per result. ShowNextHandlerForm indexes it
		/// directly, so InitNextHandler must have succeeded for that result first.
		/// </summary>
		private Dictionary<string, Dictionary<int, List<string>>> dictOriginalUserIds = new Dictionary<string, Dictionary<int, List<string>>>();

		/// <summary>
		/// Records the results for which the user confirmed a pick in the form. Only the presence
		/// of a key is checked; the stored value is never read.
		/// </summary>
		private Dictionary<string, Boolean> _dicSetNextActHandler = new Dictionary<string, Boolean>();

		/// <summary>
		/// Serialized candidate list from the first time the reject form opened. It is kept so that
		/// later openings send the same AvailableModelSource.
		/// </summary>
		string availableModelSource = string.Empty;

		public AssignApprovalSingleWf(IDynamicFormView view, AssignApprovalParam param) : base(view, param)
		{
			// GetNextHandlerControl must run first, because it builds the wrapper and
			// GetExcludeReject reads `_nextHandlerControl`.
			_nextHandlerControl = GetNextHandlerControl();
			_excludeReject = GetExcludeReject();
		}

		/// <summary>
		/// Returns false to stop the submission whenever a form or an error message is shown. The
		/// checks run in order: forced handler pick, bill loaded, task permission, next-handler
		/// check, and finally the optional save.
		/// </summary>
		protected override bool SubmitValidate(SubmitParam submitParam)
		{
			string assignResult = GetAssignResult();

			// m_nextHandlerWapper is only built outside VIEW mode. A result with no entry in
			// SpecifyNextDealWithList counts as "no next handler".
			bool nextHandlerIsNull = String.IsNullOrWhiteSpace(assignResult) || !m_nextHandlerWapper.SpecifyNextDealWithList.TryGetValue(assignResult, out ActivityNextDealWith nextDealWith) || nextDealWith.NextActivitysList.Count == 0;
			string resultGroup = Convert.ToString(View.Model.GetValue(AssignApprovalSingleBase.CtrlKey_AssignResultGroup));

			// The handler form is forced only for a non-dissent result, with handler control on,
			// with no pick or auto-fill done yet, when candidates exist, and when the receiver is
			// not an add-sign receiver.
			if (!StringUtils.EqualsIgnoreCase(resultGroup, "Dissent") && !StringUtils.EqualsIgnoreCase(resultGroup, "DissentUnAudit") && _nextHandlerControl && !this.IsCustomNextActHandler && !nextHandlerIsNull && !assignParam.ReceiverIsAddsign)
			{
				this.ShowNextHandlerForm();
				return false;
			}
			var billView = GetBillView();
			// An unloaded bill view or an empty data object stops the submission with a notice
			// instead of failing later in the save.
			if (billView == null || billView.Model == null || billView.Model.DataObject == null)
			{
				var message = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.BOS) 
              + " : " + ResManager.LoadKDString("单据加载失败。", "002406030023019", SubSystemType.BOS);
				View.ShowErrMessage(ResManager.LoadKDString("单据加载失败。", "002406030023019", SubSystemType.BOS), message,MessageBoxType.Notice);
				return false;
			}

            // Reads the wrapper's activity definition to get the result type, then asks the server
            // whether this user may still process the task. A non-null result is a refusal that
            // carries its message.
            AssignResultApprovalType resultType = GetAssignResultType(m_nextHandlerWapper.ActivityDefine);
            OperateResult operateResult = AssignmentServiceHelper.IsAllowProecss(View.Context, View.Context.UserId, assignParam.AssignId, false, resultType);
			if (operateResult != null)
			{
				var message = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.BOS) 
              + " : " + operateResult.Message;
				View.ShowErrMessage(operateResult.Message, message, MessageBoxType.Notice);
				return false;
			}

			// When CheckNextHandler fails, the picker is opened again so the user can correct the
			// handlers before resubmitting.
			if (!CheckNextHandler())
			{
				this.ShowNextHandlerForm();
				return false;
			}

			IOperationResult oprResult = SaveBill(billView, submitParam);
			// If the save raises warnings the user confirms, the callback reruns Submit with the
			// returned option. It sets IgnoreSaveWarning only once, so SaveBill then saves with
			// warnings ignored on its own option, while this option keeps warnings on for the
			// submission.
			return WorkflowPlugInHelper.CheckOperationResult(View, oprResult, submitParam.Option, delegate(FormResult formresult, IInteractionResult opResult, OperateOption opOption)
			{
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
		/// Runs after validation. It reloads the approval item, and a null item means the process
		/// instance has stopped running. An empty result, or a null from DoSubmitAssignment (bill
		/// not loaded), ends the method silently.
		/// </summary>
		protected override void SubmitAssignment(SubmitParam submitParam, int postId)
		{
			assignParam.ApprovalItem = AssignmentServiceHelper.GetApprovalItemById(View.Context, assignParam.ApprovalItemId);
			if (assignParam.ApprovalItem == null)
			{
				View.ShowErrMessage(ResManager.LoadKDString("待办任务所在的流程实例不在运行中，不能进行处理！","002406030017296", SubSystemType.BOS), "", MessageBoxType.Notice);
				return;
			}
			string assignResult = GetAssignResult();
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignResult))
			{
				return;
			}
			IOperationResult operationResult = DoSubmitAssignment(submitParam, assignResult);
			if (operationResult == null)
			{
				return;
			}
			if (operationResult.IsSuccess)
			{
				// Success is flagged in the session. It is flagged on the case page too when that
				// page is the H5 process form.
				View.Session["SubmitSuccess"] = true;
				var workflowForm = AssignApprovalHelper.GetCasePageView(View);
						if (workflowForm != null && ((Form)workflowForm.BillBusinessInfo.GetForm()).Id
                     .Equals("WF_AssignApprovalProcessH5", StringComparison.OrdinalIgnoreCase))
				{
					workflowForm.Session["SubmitSuccess"] = true;
				}
				// A custom message form takes precedence over every other success handling.
				if (!string.IsNullOrWhiteSpace(operationResult.CustomMessageFormId))
				{
					ShowCustomerMessage(operationResult);
					return;
				}
				// If any single result failed, the results are listed and the submit, forward,
				// add-sign and pass-round buttons plus the handler field are disabled, so the task
				// cannot be sent again from this page.
				if (operationResult.OperateResult.Any((OperateResult r) => !r.SuccessStatus))
				{
					View.ShowOperateResult(operationResult.OperateResult, new Action<FormResult>((FormResult formResult) =>
                    {
                        IsCloseTab();
                    }), "BOS_BatchTips");
                    View.GetControl("FBtnWFSubmit").Enabled = false;
                    View.GetControl("FBtnWFForward").Enabled = false;
                    View.GetControl("FBtnWFAddsign").Enabled = false;
                    View.GetControl("FBtnWFPassRound").Enabled = false;

                    EnableNextActHandler(false);
					return;
				}
				// Several results are listed only when the FShowApprovalResult parameter is on;
				// otherwise the tab goes straight to IsCloseTab.
				if (operationResult.OperateResult.Count > 1)
				{
					bool paramter = ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(View.Context, 0L, 0L, "WF_SystemParameter", "FShowApprovalResult", 0L) ?? false, false);
					if (paramter)
					{
						 View.ShowOperateResult(operationResult.OperateResult, new Action<FormResult>((FormResult formResult) =>
                        {
                            IsCloseTab();
                        }), "BOS_BatchTips");
						return;
					}
				}
				IsCloseTab();
				return;
			}
			// The failure path: when the user answers the interaction, the whole method runs again
			// with the returned option.
			WorkflowPlugInHelper.CheckOperationResult(this.View, operationResult, submitParam.Option, delegate(FormResult formresult, IInteractionResult opResult, OperateOption opOption)
			{
				submitParam.Option = opOption;
				this.SubmitAssignment(submitParam, postId);
			});
		}

        /// <summary>
        /// False when there is no approval assignment.
        /// </summary>
        private bool IsRejectStartNode() 
        {
            return assignParam.ApprovalAssign != null && assignParam.ApprovalAssign.IsRejectStartNode;
        }

		/// <summary>
		/// Passes `getEmptyList` as true, so results with no users still yield entries for the
		/// check. The method always returns true.
		/// </summary>
		protected override bool BuildCheckNextHandlerArgs(out Process processDefine, out Activity activityDefine, out Dictionary<int, List<UserMember>> dicNext)
		{
			processDefine = m_nextHandlerWapper.ProcessDefine;
			activityDefine = m_nextHandlerWapper.ActivityDefine;
			string assignResult = GetAssignResult();
			dicNext = GetNextActHandler(assignResult, true);
			return true;
		}

		/// <summary>
		/// Picks the lookup by result type. For a reject to the start node whose "Reject" result
		/// the user has not yet picked by hand, the start-node list is used; any other reject uses
		/// the reject-policy list, and consent uses the consent list.
		/// </summary>
		private Dictionary<int, List<UserMember>> GetNextActHandler(string result, bool getEmptyList = false)
		{
			Dictionary<int, List<UserMember>> dictionary = new Dictionary<int, List<UserMember>>();
			if (GetAssignResultType(null) == AssignResultApprovalType.RejectApproval)
			{
				bool flag = false;
                if (this.IsRejectStartNode() && result == "Reject" && !this._dicSetNextActHandler.TryGetValue(result, out flag))
				{
					dictionary = this.m_nextHandlerWapper.GetRejectStartNodeNextActHandler(result);
				}
				else
				{
					dictionary = this.m_nextHandlerWapper.GetRejectPolicyNextActHandler(result);
				}
			}
			else
			{
				dictionary = this.m_nextHandlerWapper.GetConsentNextHandler(result, getEmptyList);
			}
			return dictionary;
		}

		/// <summary>
		/// Saves the bill only when the chosen result group matches an AssignResult whose bSave is
		/// 0. A missing ApprovalAction, result list or matching result returns a successful empty
		/// result with nothing saved.
		/// </summary>
		private IOperationResult SaveBill(IDynamicFormView billView, SubmitParam submitParam)
		{
			IOperationResult operationResult = new OperationResult();
			operationResult.IsSuccess = true;
			ActionEventCollection actionEvents = this.m_nextHandlerWapper.ActivityDefine.ActionEvents;
			if (ListUtils.IsEmpty<ActionEvent>(actionEvents))
			{
				return operationResult;
			}
			ApprovalAction approvalAction = actionEvents.FirstOrDefault((ActionEvent p) => p is ApprovalAction) as ApprovalAction;
			if (approvalAction == null)
			{
				return operationResult;
			}
			IEnumerable<AssignResult> constValue = approvalAction.Actions.GetConstValue<IEnumerable<AssignResult>>();
			if (constValue == null)
			{
				return operationResult;
			}
			string strValue = ObjectUtils.Object2String(base.View.Model.GetValue(AssignApprovalSingleBase.CtrlKey_AssignResultGroup));
			AssignResult assignResult2 = constValue.FirstOrDefault((AssignResult p) => p.Id == strValue);
			if (assignResult2 != null && assignResult2.bSave == 0)
			{
				if (submitParam.Option == null)
				{
					submitParam.Option = OperateOption.Create();
				}
				OperateOption operateOption = submitParam.Option;
				// On a retry after confirmed warnings, ignore-warning is set on the option
				// returned by Copy, not on submitParam.Option.
				if (operateOption.ContainsVariable("IgnoreSaveWarning") && operateOption.GetVariableValue<bool>("IgnoreSaveWarning"))
				{
					operateOption = submitParam.Option.Copy();
					OperateOptionUtils.SetIgnoreWarning(operateOption, true);
				}
				// The `_IsWFInvokeFlag_` variable is set on the option given to Save.
				operateOption.SetVariableValue("_IsWFInvokeFlag_", true);
				operationResult = ((IBillModel)billView.Model).Save(operateOption);
			}
			return operationResult;
		}

		/// <summary>
		/// Returns null when the bill is not loaded. Otherwise it fills the approval item with the
		/// post, result, disposition and opinion id, attaches the bill data, and puts the handler
		/// map into the option as WF_NextActHandler. Add-sign runs first, and the approval is
		/// submitted only when add-sign returned null or success.
		/// </summary>
		private IOperationResult DoSubmitAssignment(SubmitParam submitParam, string actionResult)
		{
			IOperationResult result;
			IOperationResult result2 = result = null;
			IDynamicFormView billView = GetBillView();
			if (billView == null || billView.Model == null || billView.Model.DataObject == null)
			{
				result = result2;
			}
			else
			{
				// Empty rows are cleared before the bill's data object is attached to the approval
				// item.
				billView.Model.ClearNoDataRow();
				FillApprovalItem(this.assignParam.ApprovalItem, this.PostId, actionResult, ObjectUtils.Object2String(base.View.Model.GetValue(AssignApprovalSingleBase.CtrlKey_Disposition)), ObjectUtils.Object2Int64(base.View.Model.DataObject["FOpinionId_Id"], 0L));
				this.assignParam.ApprovalItem.ObjData = billView.Model.DataObject;
				if (submitParam.Option == null)
				{
					submitParam.Option = OperateOption.Create();
				}
				Dictionary<int, List<UserMember>> nextActHandler = this.GetNextActHandler(actionResult.ToString(), false);
				submitParam.Option.SetVariableValue("WF_NextActHandler", nextActHandler);
				AssignmentContext assignmentContext = this.GetAssignmentContext(submitParam, actionResult, nextActHandler);
				result2 = this.DealAddAssign(submitParam, assignmentContext);
				if (result2 == null || result2.IsSuccess)
				{
					result2 = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(this.View.Context, assignmentContext, () => AssignmentServiceHelper.SubmitApprovalItem(this.View.Context, assignmentContext));
				}
				result = result2;
			}
			return result;
		}

		/// <summary>
		/// Builds the context for one approval item. NextActHandler is kept only if the user picked
		/// handlers for this result, or the item is a reject whose map has at least one non-empty
		/// user list and the assignment has no vote rules. For example, a consent never picked by
		/// hand gets null, while a reject with {2:[u1]} and no rules keeps the map. The option's
		/// WF_NextActHandler still holds the full map either way.
		/// </summary>
		private AssignmentContext GetAssignmentContext(SubmitParam submitParam, string actionResult, Dictionary<int, List<UserMember>> dicNext)
		{
			AssignmentContext assignmentContext = new AssignmentContext
			{
				ApprovalItems = new List<ApprovalItem>
				{
					assignParam.ApprovalItem
				},
				Info = assignParam.BillFormMetaData.BusinessInfo,
				Option = submitParam.Option
			};
			if (!this._dicSetNextActHandler.TryGetValue(actionResult, out bool _) && (this.assignParam.ApprovalItem == null || this.assignParam.ApprovalItem.ActionResultType != AssignResultApprovalType.RejectApproval || ListUtils.IsEmpty<KeyValuePair<int, List<UserMember>>>(dicNext) || (!dicNext.Any((KeyValuePair<int, List<UserMember>> r) => r.Value.Any<UserMember>()) || !ListUtils.IsEmpty<VoteRule>(base.assignParam.ApprovalAssign.Rule))))
			{
				dicNext = null;
			}
			assignmentContext.NextActHandler = dicNext;
			// RejectReturn is read from the page only when rejecting with return is allowed.
			if (GetAllowRejectReturn())
			{
				assignmentContext.RejectReturn = System.Convert.ToBoolean(View.Model.GetValue(AssignApprovalSingleBase.CtrlKey_RejectReturn));
			}
			assignmentContext.ActivityInstance = AssignmentServiceHelper.ConvertActivityModel(View.Context, assignParam.BillFormMetaData.BusinessInfo, assignParam.ApprovalAssign.ApprovalAssignId, assignParam.ApprovalItem);
			return assignmentContext;
		}

		/// <summary>
		/// Returns null when there are no add-sign requests, which the caller treats as success.
		/// Required-input validation runs first. The add-sign requests then run in dictionary
		/// order, and the first one that returns no results or any failed result stops the loop,
		/// with its results copied into a failed operation result.
		/// </summary>
		private IOperationResult DealAddAssign(SubmitParam submitParam, AssignmentContext assignCtx)
		{
			IOperationResult operationResult = null;
			Dictionary<string, AddsignContext> addsignContextDic = submitParam.AddsignContextDic;
			if (addsignContextDic == null)
			{
				return operationResult;
			}
			operationResult = AssignmentServiceHelper.SubmitValidateMustInput(View.Context, assignCtx);
			if (operationResult != null && !operationResult.IsSuccess)
			{
				return operationResult;
			}
			using (Dictionary<string, AddsignContext>.Enumerator enumerator = addsignContextDic.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, AddsignContext> current = enumerator.Current;
					AddsignContext value = current.Value;
					if (value != null)
					{
						OperateResultCollection operateResultCollection = AssignmentServiceHelper.AddsignAssignment(View.Context, value.AssignId, value.AddReceiverList, value.AddsignType, value.Disposition);
						if (operateResultCollection.Count <= 0 || operateResultCollection.Any((OperateResult i) => !i.SuccessStatus))
						{
							operationResult = new OperationResult
							{
								IsSuccess = false
							};
							foreach (OperateResult operateResultItem in operateResultCollection)
							{
								operationResult.OperateResult.Add(operateResultItem);
							}
							break;
						}
					}
				}
				return operationResult;
			}
		}

		/// <summary>
		/// Builds a SQL filter for the opinion list. Quotes in ids are doubled. Rows whose
		/// FObjectTypeId is a single space always match, and private opinions match only for their
		/// creator. For example, object "SAL", bill type "X" and user 100 give " FApprovalType =
		/// 'n' and  (FObjectTypeId = ' ' or ( FObjectTypeId = 'SAL' and (FBillType = 'X' or
		/// FBillType=' ' ))) and (FIsPrivate='0' or (FIsPrivate='1' and FCreatorId = 100))". Here n
		/// is the numeric result type, and that part is left out when the type is None.
		/// </summary>
		public override string GetOpinionFilter()
		{
			string text = string.Empty;
			AssignResultApprovalType assignResultType = this.GetAssignResultType(null);
			string billTypeFilter = string.Empty;
			if (assignResultType != AssignResultApprovalType.None)
			{
				text = string.Format(" FApprovalType = '{0}' and ", (int)assignResultType);
			}
			if (this.assignParam.ApprovalAssign != null && !string.IsNullOrWhiteSpace(this.assignParam.ApprovalAssign.ObjectTypeId))
			{
				string objectTypeId = this.assignParam.ApprovalAssign.ObjectTypeId.Replace("'", "''");
				string billTypeId = this.GetBillTypeId();
				if (!string.IsNullOrWhiteSpace(billTypeId))
				{
					billTypeFilter = string.Format(" FObjectTypeId = '{0}' and (FBillType = '{1}' or FBillType=' ' )", objectTypeId, billTypeId.Replace("'", "''"));
				}
				else
				{
					// With no bill type, only opinions whose FBillType is a single space match for
					// this object type.
					billTypeFilter = string.Format(" FObjectTypeId = '{0}' and  FBillType=' ' ", objectTypeId);
				}
			}
			if (string.IsNullOrWhiteSpace(billTypeFilter))
			{
				billTypeFilter = string.Format(" FObjectTypeId = ' ' ", new object[0]);
			}
			else
			{
				billTypeFilter = string.Format(" (FObjectTypeId = ' ' or ({0}))", billTypeFilter);
			}
			return string.Format("{0}{1} and (FIsPrivate='0' or (FIsPrivate='1' and FCreatorId = {2}))", new object[]
			{
				text,
				billTypeFilter,
				base.View.Context.UserId
			});
		}

		/// <summary>
		/// Returns an empty string when the bill page is missing or unloaded, when the form has no
		/// bill type field, or when the field's value is not a DynamicObject. Otherwise it returns
		/// that object's Id.
		/// </summary>
		private string GetBillTypeId()
		{
			string result = string.Empty;
			IDynamicFormView dynamicFormView = null;
			if (!string.IsNullOrWhiteSpace(this.assignParam.BillPageId))
			{
				dynamicFormView = base.View.GetView(this.assignParam.BillPageId);
			}
			if (dynamicFormView == null || dynamicFormView.Model == null || dynamicFormView.Model.DataObject == null)
			{
				return result;
			}
			BillTypeField billTypeField = this.assignParam.BillFormMetaData.BusinessInfo.GetBillTypeField();
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeField))
			{
				return result;
			}
			object value = dynamicFormView.Model.GetValue(billTypeField.Key);
			if (value != null && value is DynamicObject)
			{
				result = ObjectUtils.Object2String((value as DynamicObject)["Id"]);
			}
			return result;
		}

		protected override bool GetHasPostRelation()
		{
			return this.m_nextHandlerWapper.ProcessDefine.GetHasPostRelation();
		}

		/// <summary>
		/// In VIEW mode the handler field is disabled and nothing touches the wrapper, which is not
		/// built in that mode.
		/// </summary>
		public override void InitNextActHandlerControls()
		{
			if (assignParam.OperationStatus == OperationStatus.VIEW)
			{
				EnableNextActHandler(false);
				return;
			}
			SetActivityControl();
			InitPostId();
			DisplayNextActHandler();
		}

		/// <summary>
		/// When handler control is off, the result is a dissent, or the result is "Reject" with
		/// ExcludeReject on, handlers are filled automatically and marked custom, so SubmitValidate
		/// will not force the form. Otherwise the field is cleared and the user must pick handlers.
		/// </summary>
		public override void DisplayNextActHandler(bool isChanged = false)
		{
			if (isChanged)
			{
				_isInitNextHandler = false;
			}
			IsCustomNextActHandler = false;
			string assignResult = Convert.ToString(View.Model.GetValue(CtrlKey_AssignResultGroup));
			if (!_nextHandlerControl || StringUtils.EqualsIgnoreCase(assignResult, "Dissent") || StringUtils.EqualsIgnoreCase(assignResult, "DissentUnAudit") || (_excludeReject && StringUtils.EqualsIgnoreCase(assignResult, "Reject")))
			{
				string nextActHandlerValue = InitNextHandler();
				RefreshNextActHandler(nextActHandlerValue);
				IsCustomNextActHandler = true;
			}
			else
			{
				RefreshNextActHandler(string.Empty);
			}
			SetActivityControl();
		}

		/// <summary>
		/// Needs a selected post first. It loads candidates lazily, and silently returns when the
		/// current result has no candidate entry. It then serializes the original ids, the
		/// available and selected models and the context flags into the modal form's parameters.
		/// </summary>
		public override void ShowNextHandlerForm()
		{
			if (!SelectPostId())
			{
				return;
			}
			if (!IsCustomNextActHandler && !_isInitNextHandler)
			{
				InitNextHandler();
			}
			string assignResult = GetAssignResult();
			if (!m_nextHandlerWapper.SpecifyNextDealWithList.TryGetValue(assignResult, out ActivityNextDealWith thisNextDealWith))
			{
				return;
			}
			if (!thisNextDealWith.CanSpecifyNext(out string message))
			{
				View.ShowErrMessage(message, "", MessageBoxType.Notice);
				return;
			}
			string countersignActivityIds = string.Join(",", m_nextHandlerWapper.NextCountersignActivityIds);
			string originalUserIds = Kingdee.BOS.SerializatonUtil.SerializeToBase64(dictOriginalUserIds[assignResult]);
			string nextPersonModel = WorkflowSerializer.Default.Serialize(thisNextDealWith.AvailableNextPersonModels);
			string selectedNextPersonModel = string.Empty;
			// For a backward reject the current picks are preselected. When rejecting to the start
			// node with "Reject", the model whose ActivityId is 1 is moved to the front, and the
			// whole available list is sent as the selection.
			if (m_nextHandlerWapper.IsBackwardReject(assignResult))
			{
				selectedNextPersonModel = WorkflowSerializer.Default.Serialize(thisNextDealWith.NextPersonModelsList);
				if (IsRejectStartNode() && assignResult == "Reject")
				{
					NextPersonModel lastNextPersonModel = thisNextDealWith.AvailableNextPersonModels.ModelList.FirstOrDefault((NextPersonModel r) => r.ActivityId == 1);
					if (lastNextPersonModel != null)
					{
						thisNextDealWith.AvailableNextPersonModels.ModelList.Remove(lastNextPersonModel);
						thisNextDealWith.AvailableNextPersonModels.ModelList.Insert(0, lastNextPersonModel);
						selectedNextPersonModel = WorkflowSerializer.Default.Serialize(thisNextDealWith.AvailableNextPersonModels);
					}
				}
			}
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			AssignResultApprovalType actionResultType = GetAssignResultType(null);
			dynamicFormShowParameter.CustomParams.Add("WfIsConsent", (actionResultType != AssignResultApprovalType.RejectApproval).ToString());
			dynamicFormShowParameter.CustomParams.Add("WfProcessType", 300.ToString());
			dynamicFormShowParameter.CustomParams.Add("NextHandlerControl", _nextHandlerControl.ToString());
			dynamicFormShowParameter.CustomParams.Add("CountersignActivityIds", countersignActivityIds);
			dynamicFormShowParameter.CustomParams.Add("OriginalUserIds", originalUserIds);
			dynamicFormShowParameter.CustomParams.Add("NextPersonModel", nextPersonModel);
			dynamicFormShowParameter.CustomParams.Add("CanAddParticipant", assignParam.ApprovalAssign.CanAddParticipant.ToString());
			dynamicFormShowParameter.CustomParams.Add("SelectedNextPersonModel", selectedNextPersonModel);
			// The reject-only parameters also include the reject policy for this result. The
			// process definition is put in the session under ProcessSessionKey.
			if (GetAssignResultType(null) == AssignResultApprovalType.RejectApproval)
			{
				dynamicFormShowParameter.CustomParams.Add("WfCanReject", m_nextHandlerWapper.ActivityCanReject.ToString());
				dynamicFormShowParameter.CustomParams.Add("RejectPolicy", ((int)m_nextHandlerWapper.GetRejectPolicy(assignResult)).ToString());
				dynamicFormShowParameter.CustomParams.Add("IsRejectStartNode", IsRejectStartNode().ToString());//添加退回到开始节点标记
				dynamicFormShowParameter.CustomParams.Add("CurrentActivityId", m_nextHandlerWapper.ActivityID.ToString());
				if (string.IsNullOrWhiteSpace(availableModelSource))
				{
					availableModelSource = nextPersonModel;
				}
				dynamicFormShowParameter.CustomParams.Add("AvailableModelSource", availableModelSource);
				View.Session["ProcessSessionKey"] = m_nextHandlerWapper.ProcessDefine;
			}
			dynamicFormShowParameter.FormId = FormId_WF_AssignNextHandler;
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
			View.ShowForm(dynamicFormShowParameter, new Action<FormResult>(AfterOpenNextPersonForm));
		}

		/// <summary>
		/// Disables the field when the wrapper forbids naming a next handler. It auto-fills
		/// handlers only when control is off and they have not been loaded yet.
		/// </summary>
		public override void ReSetNextActHandler()
		{
			if (!m_nextHandlerWapper.CanSpecifyNextHandle)
			{
				EnableNextActHandler(false);
			}
			if (!_nextHandlerControl && !_isInitNextHandler)
			{
				string nextActHandlerValue = InitNextHandler();
				RefreshNextActHandler(nextActHandlerValue);
			}
		}

		/// <summary>
		/// Has the side effect of building the wrapper outside VIEW mode. It returns true only when
		/// the activity can name a next handler and the NextHandlerControl parameter is on.
		/// </summary>
		private bool GetNextHandlerControl()
		{
			if (assignParam.OperationStatus != OperationStatus.VIEW)
			{
				m_nextHandlerWapper = new NextHandleWfWrapper(assignParam.AssignId, View.Context, assignParam.ApprovalAssign);
				if (m_nextHandlerWapper.ActivityCanSpecifyNext)
				{
					return ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(View.Context, 0L, 0L, "WF_SystemParameter", "NextHandlerControl", 0L), false);
				}
			}
			return false;
		}

		private bool GetExcludeReject()
		{
			return assignParam.OperationStatus != OperationStatus.VIEW && _nextHandlerControl && ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(View.Context, 0L, 0L, "WF_SystemParameter", "ExcludeReject", 0L), false);
		}

		/// <summary>
		/// Returns an empty string when there is no wrapper or SetNextHandler reports failure. On
		/// success it caches the original user ids, formats the display text and sets
		/// `_isInitNextHandler`.
		/// </summary>
		private string InitNextHandler()
		{
			string result = "";
			if (m_nextHandlerWapper == null)
			{
				return result;
			}
			string assignResult = GetAssignResult();
			if (!m_nextHandlerWapper.SetNextHandler(PostId, assignResult, assignParam.ApprovalItem))
			{
				return result;
			}
			InitOriginalUserIds(assignResult);
			result = GetNextActHandlerValue(assignResult);
			_isInitNextHandler = true;
			return result;
		}

		/// <summary>
		/// When GetCanNextPerson returns null, the field is left as it is. For consent, the field
		/// is enabled only when the wrapper and the action both allow naming the next handler. For
		/// other results it is enabled if either naming or rejecting is allowed, and rejecting
		/// counts as allowed when the action or its CanReject is unset.
		/// </summary>
		private void SetActivityControl()
		{
			ApprovalAction approvalAction = m_nextHandlerWapper.ActivityDefine.ActionEvents.FirstOrDefault((ActionEvent i) => i is ApprovalAction) as ApprovalAction;
			bool? canNext = GetCanNextPerson(approvalAction);
			if (!canNext.HasValue)
			{
				return;
			}
			AssignResultApprovalType assignResultApprovalType = GetAssignResultType(m_nextHandlerWapper.ActivityDefine);
			if (assignResultApprovalType == AssignResultApprovalType.ConsentApproval)
			{
				if (!m_nextHandlerWapper.CanSpecifyNextHandle)
				{
					EnableNextActHandler(false);
					return;
				}
				EnableNextActHandler(canNext.Value);
				return;
			}
			bool canReject = approvalAction == null || approvalAction.CanReject == null || approvalAction.CanReject.GetConstValue<bool>();
			EnableNextActHandler(canNext.Value || canReject);
		}

		/// <summary>
		/// Returns null only when the activity has no ApprovalAction and is not a StartActivity. An
		/// action without CanSpecifyNext counts as true.
		/// </summary>
		private bool? GetCanNextPerson(ApprovalAction approvalAct)
		{
			bool value = true;
			if (approvalAct != null)
			{
				if (approvalAct.CanSpecifyNext != null)
				{
					value = approvalAct.CanSpecifyNext.GetConstValue<bool>();
				}
			}
			else
			{
				if (!(m_nextHandlerWapper.ActivityDefine is StartActivity))
				{
					return null;
				}
				value = AssignApprovalHelper.GetCanSpecifyNext(m_nextHandlerWapper.ActivityDefine);
			}
			return new bool?(value);
		}

		/// <summary>
		/// Runs once per result; later calls return at once. An ActivityId repeated in the model
		/// list would make Dictionary.Add throw.
		/// </summary>
		private void InitOriginalUserIds(string result)
		{
			if (dictOriginalUserIds.TryGetValue(result, out Dictionary<int, List<string>> _))
			{
				return;
			}
			foreach (KeyValuePair<string, ActivityNextDealWith> current in m_nextHandlerWapper.SpecifyNextDealWithList)
			{
				if (current.Key.Equals(result))
				{
					Dictionary<int, List<string>> dictionary = new Dictionary<int, List<string>>();
					foreach (NextPersonModel nextPersonItem in current.Value.NextPersonModelsList.ModelList)
					{
						List<string> list = new List<string>();
						foreach (UserMember userMember in nextPersonItem.UserList)
						{
							list.Add(userMember.Id);
						}
						dictionary.Add(nextPersonItem.ActivityId, list);
					}
					dictOriginalUserIds.Add(current.Key, dictionary);
					break;
				}
			}
		}

		/// <summary>
		/// An empty return, as when the form is cancelled, or an empty result changes nothing.
		/// Reject picks arrive as binary data and carry a reject policy; consent picks arrive as
		/// WorkflowSerializer text. The picks are then stored for the result, shown in the field
		/// and marked as set by the user.
		/// </summary>
		private void AfterOpenNextPersonForm(FormResult e)
		{
			string text = GetAssignResult();
			string returnData = ObjectUtils.Object2String(e.ReturnData);
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(returnData) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
			{
				return;
			}
			NextPersonModelList obj;
			if (GetAssignResultType(null) == AssignResultApprovalType.RejectApproval)
			{
				string[] array = returnData.Split(new char[]
				{
					','
				});
				// Each comma-separated token is parsed as base-16 and cast to a byte, so "1f,0a"
				// gives bytes 31 and 10. A token that is not hex makes Convert.ToInt32 throw.
				byte[] buffer = (from x in array
								 select Convert.ToInt32(x, 16)).Select((int x) => (byte)x).ToArray<byte>();
				obj = SerializationHelper.DeserializeObject<NextPersonModelList>(buffer);
				NextPersonModel nextPersonModel = obj.ModelList.FirstOrDefault<NextPersonModel>();
				if (nextPersonModel != null)
				{
					// Only the first returned model's RejectPolicy is applied to the result.
					m_nextHandlerWapper.SetRejectPolicy(text, nextPersonModel.RejectPolicy);
				}
			}
			else
			{
				obj = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(returnData);
			}
			m_nextHandlerWapper.SpecifyNextDealWithList[text].SetNextPersonModels(obj);
			string nextActHandlerValue = GetNextActHandlerValue(text);
			RefreshNextActHandler(nextActHandlerValue);
			_dicSetNextActHandler[text] = true;
			IsCustomNextActHandler = true;
		}

		/// <summary>
		/// Builds the field text as "[activity name]users;" for each entry, with the last ";"
		/// trimmed; two activities give "[A]x;[B]y". Users come from DistinctUserMember. Entries
		/// with no user text, or whose activity is not among the available next activities, are
		/// skipped.
		/// </summary>
		private string GetNextActHandlerValue(string result)
		{
			string text = "";
			Dictionary<int, List<UserMember>> dictionary;
			if (GetAssignResultType(null) == AssignResultApprovalType.RejectApproval)
			{
				// The start-node list is used only before `_isInitNextHandler` is set.
				if (!_isInitNextHandler && GetAssignResultType(null) == AssignResultApprovalType.RejectApproval && result == "Reject" && IsRejectStartNode()) 
				{
					dictionary = m_nextHandlerWapper.GetRejectStartNodeNextActHandler(result);
				}
				else 
				{
					dictionary = m_nextHandlerWapper.GetRejectPolicyNextActHandler(result);
				}
			}
			else
			{
				dictionary = m_nextHandlerWapper.GetConsentNextHandler(result, false);
			}
			
			List<Activity> availableNextActivities = m_nextHandlerWapper.SpecifyNextDealWithList[result].AvailableNextActivities;
			Dictionary<int, string> activityNames = new Dictionary<int, string>();
			foreach (Activity current in availableNextActivities)
			{
				// If an activity id repeats, the later display name wins.
				activityNames[current.ActivityId] = (string)current.DisplayName;
			}
			foreach (KeyValuePair<int, List<UserMember>> activityUsers in dictionary)
			{
				Dictionary<string, string> distinctUsers = new Dictionary<string, string>();
				string userNames = DistinctUserMember(distinctUsers, activityUsers.Value);
				if (!string.IsNullOrWhiteSpace(userNames) && activityNames.ContainsKey(activityUsers.Key))
				{
					text = string.Format("{0}[{1}]{2};", text, activityNames[activityUsers.Key], userNames);
				}
			}
			return text.TrimEnd(new char[]
			{
				';'
			});
		}
	}
}
