/*
 * Carries out mobile-side workflow work for the current user against the Kingdee BOS service
 * helpers: choosing posts, submitting single and batch approvals, forwarding, add-sign, aborting
 * and cancelling, paged task-list queries, workflow system parameters, navigation after approval,
 * opening detail forms, and building attachment and bill-header JSON with optional MK masking.
 * Every call runs under the Context given at construction, and the user id from it filters the
 * queries. Methods that show messages, open forms or log also need the IDynamicFormView from the
 * second constructor. State shared between calls includes _formId, read by GetLoopTimes,
 * interaction flags consumed when warnings are ignored, AddsignContextDict consumed at submit, and
 * the MK helper and counter. InitCvpMkScheme must run before ShowMkValue masks anything.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.Objects.Workflow;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts.Repositories;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Web.Import;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
	/// <summary>
	/// 供移动端调用的工作流相关的处理类
	/// </summary>
	public class MobileWFProvider
	{
		/// <summary>
		/// Key under which the list page keeps its paging state in its ConcurrentSession;
		/// ShowFormByOption reads it, and a non-null page state there makes the detail page hand
		/// control back to the list instead of opening the next task itself.
		/// </summary>
		internal const string ListPageStateSessionKey = "_KD_ListPageState";

		/// <summary>
		/// Session key for the list's extra filter text; ShowFormByOption converts it to a string
		/// and passes it to GetTodoList as searchFilter, so it has to start with a connective such
		/// as " and ".
		/// </summary>
		internal const string ListSearchFilterSessionKey = "_KD_ListSearchFilter";

		/// <summary>
		/// Session key for the list's order-by text, passed as sortFilter to GetTodoList when the
		/// next task is looked up after approval.
		/// </summary>
		internal const string ListSortFilterSessionKey = "_KD_ListSortFilter";

		/// <summary>
		/// Session key for an IList&lt;string&gt; of bill key values; when present, the next-task
		/// lookup is restricted to those bills through the table-valued join in GetTodoList.
		/// </summary>
		internal const string ListKeyValuesSessionKey = "_KD_ListKeyValues";

		/// <summary>
		/// Session key whose mere presence in a view's ConcurrentSession stops
		/// OnDetialPageBackClose from running its back action; the value stored is always true, but
		/// only the key's existence is tested.
		/// </summary>
		internal const string DetailIsClosedSessionKey = "_KD_DetailIsClosed";

		/// <summary>
		/// Session key that may hold a nested ConcurrentDictionary carrying the other list keys;
		/// ShowFormByOption prefers that nested dictionary over the parent session itself and
		/// copies it into the detail view's session before returning.
		/// </summary>
		internal const string ListFilterSessionKey = "_KD_ListFilterSession";

		/// <summary>
		/// Context for every service call; its UserId is the receiver, originator or consignor
		/// filter in all task and instance queries below.
		/// </summary>
		private Context _context;

		/// <summary>
		/// Form ids whose interactive prompts are answered in advance when warnings are ignored;
		/// stays null until ResetInteractionFlag or SetInteractionFlag creates it, and
		/// SetInteractionFlagContext treats null and empty alike.
		/// </summary>
		private Dictionary<string, bool> _dicInteractionFlag;

		// given a formid for batch approval
		private string _formId;

		// 移动端审批用户个性化配置模型
		private MobileWfUserSettingModel _wfUserSettingModel;

		/// <summary>
		/// Set only by the two-argument constructor; it stays null otherwise, so methods that show
		/// messages, open forms, log through _view.Context or look up child views need that
		/// constructor.
		/// </summary>
		private IDynamicFormView _view { get; set; }

		/// <summary>
		/// 获取移动端工作流配置模型
		/// </summary>
		public MobileWfUserSettingModel WfUserSettingModel
		{
			// Loaded once per provider instance and then cached, so changes to the user's settings
			// after the first read are not seen by this instance.
			get
			{
				if (_wfUserSettingModel != null)
				{
					return _wfUserSettingModel;
				}

				// A null result from the service is replaced by a default model, so callers such
				// as OnApprovalLayerBack always get a non-null settings object.
				_wfUserSettingModel = MobileServiceHelper.LoadWorkflowUserSettings(_context, _context.UserId) ??
				                      new MobileWfUserSettingModel();
				return _wfUserSettingModel;
			}
		}

		/// <summary>
		/// Stays null until InitCvpMkScheme runs; while null, ShowMkValue hands every value back
		/// unchanged and _cvpMkCount never grows.
		/// </summary>
		private Kingdee.BOS.Web.Utils.CvpMkHelper _cvpMkHelper;

		// 增加mk计数
		public long _cvpMkCount;

		// 加签暂存
		public readonly Dictionary<string, AddsignContext> AddsignContextDict = new Dictionary<string, AddsignContext>();

		// 移动是否展示MK
		public bool IsShowMkValue = true;

		// 移动是否展示MK提醒
		public bool IsShowMKTips = true;

		/// <summary>
		/// Builds a provider with no view; suitable for submitting and querying, but not for
		/// members that show messages, open forms or log through _view.
		/// </summary>
		public MobileWFProvider(Context context)
		{
			_context = context;
		}

		/// <summary>
		/// Chains to the context constructor and also keeps the view, which OpenApprovalDetail,
		/// GetBillView, CancelAssign's logging and BatchApproval's logging depend on.
		/// </summary>
		public MobileWFProvider(Context context, IDynamicFormView view) : this(context)
		{
			_view = view;
		}

		#region 岗位

		/// <summary>
		/// Gets the posts the current user may act under for this assignment, ordered with primary
		/// posts first by GetPostList, then swaps each entry's text for the post name plus
		/// department taken from the HR post form.
		/// </summary>
		public List<KeyValuePair<int, string>> GetPostInfoList(string assignId)
		{
			List<KeyValuePair<int, string>> postList = GetPostList(assignId);
			return GetPostInfoList(postList);
		}

		/// <summary>
		/// Runs one query on the HR post form restricted to the distinct ids in postList and
		/// rebuilds the list in the caller's order; ids the query does not return are dropped. Null
		/// or empty input is returned as it came. Example: input [(5,x),(3,y)] where only post 3
		/// exists, named Manager in Finance, gives [(3,"Manager-Finance")].
		/// </summary>
		public List<KeyValuePair<int, string>> GetPostInfoList(List<KeyValuePair<int, string>> postList)
		{
			if (postList == null || postList.Count == 0)
				return postList;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter { FormId = "HR_ORG_HRPOST" };
			queryParam.SelectItems.Add(new SelectorItemInfo("FPOSTID"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNAME"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FDept.FName"));
			// Distinct ids keep the table-valued parameter free of repeats even when the caller's
			// list holds the same post twice; the repeats are still restored in the output by the
			// loop further down.
			int[] postIds = postList.Select(p => p.Key).Distinct().ToArray();
			// Builds the join-table text over the @FPOSTID parameter; registered as alias B with
			// FID matched to FPOSTID, it limits the query to the requested ids without inlining
			// them into SQL.
			string tableName = StringUtils.GetSqlWithCardinality(postIds.Length, "@FPOSTID", 1, true);
			queryParam.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = tableName,
				TableNameAs = "B",
				FieldName = "FID",
				ScourceKey = "FPOSTID"
			});
			queryParam.SqlParams.Add(new SqlParam("@FPOSTID", KDDbType.udt_inttable, postIds));
			DynamicObjectCollection postData = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			// Each row becomes (postId, name + "-dept"); a missing or unparsable id becomes 0, and
			// the hyphen is added only when the department name is non-blank, so a post with no
			// department shows just its name. ToDictionary needs distinct post ids across the
			// rows, as it throws on a repeated key.
			Dictionary<int, KeyValuePair<int, string>> postDict = postData.Select(row =>
			{
				int postId = 0;
				string postName = string.Empty;
				string deptName = string.Empty;
				if (DynamicObjectUtils.Contains(row, "FPOSTID") && row["FPOSTID"] != null)
				{
					int.TryParse(row["FPOSTID"].ToString(), out postId);
				}

				if (DynamicObjectUtils.Contains(row, "FNAME"))
				{
					postName = row["FNAME"] == null ? postName : row["FNAME"].ToString();
				}

				if (DynamicObjectUtils.Contains(row, "FDept_FName"))
				{
					deptName = row["FDept_FName"] == null ? deptName : row["FDept_FName"].ToString();
					if (!string.IsNullOrWhiteSpace(deptName))
					{
						deptName = string.Format("-{0}", deptName);
					}
				}

				string displayName = string.Format("{0}{1}", postName, deptName);
				return new KeyValuePair<int, string>(postId, displayName);
			}).ToDictionary(p => p.Key, p => p);

			List<KeyValuePair<int, string>> result = new List<KeyValuePair<int, string>>();
			// Walking the caller's list rather than the query rows keeps the primary-post-first
			// order that GetPostList produced.
			foreach (KeyValuePair<int, string> post in postList)
			{
				KeyValuePair<int, string> postInfo;
				if (postDict.TryGetValue(post.Key, out postInfo))
				{
					result.Add(postInfo);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the posts valid for this assignment with the user's primary posts moved first;
		/// when none are valid, the user's primary posts are returned instead. OrderBy on a bool
		/// sorts false first and keeps ties in place, so valid [7,4,9] with primary [4] gives
		/// [4,7,9].
		/// </summary>
		public List<KeyValuePair<int, string>> GetPostList(string assignId)
		{
			List<KeyValuePair<int, string>> postList = PlugInHelper.ParticipantHelper.GetValidPosts(_context, assignId);
			List<KeyValuePair<int, string>> firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(_context, _context.UserId).ToList();
			if (postList.Count == 0)
			{
				return firstPosts;
			}

			// 主岗排在前面
			postList = postList.OrderBy(p => !firstPosts.Any(fp => fp.Key == p.Key)).ToList();
			return postList;
		}

		#endregion

		#region 审批处理

		/// <summary>
		/// Lists the next activities for the given action result as id/name pairs; only approval
		/// flows query the wrapper, so every other process type yields an empty list.
		/// </summary>
		internal List<IdNameData> GetNextHandleNode(string assignId, string result)
		{
			MobileNextHandleNodeWrapper wrapper = new MobileNextHandleNodeWrapper(_context, assignId, result);
			List<Activity> activities = new List<Activity>();
			ProcessType processType = AssignmentServiceHelper.GetProcessTypeByAssginId(_context, assignId);
			if (processType == ProcessType.Approvalflow)
			{
				activities = wrapper.GetApprovalFlowNextActivities();
			}

			List<IdNameData> nodes = new List<IdNameData>();
			foreach (Activity activity in activities)
			{
				nodes.Add(new IdNameData { Id = activity.ActivityId.ToString(), Name = (string)activity.DisplayName });
			}

			return nodes;
		}

		/// <summary>
		/// Submits one approval from mobile. It opens the approval item, loads the bill with the
		/// mobile config's type, checks permission for the chosen action type, fills the item, then
		/// builds an approval-flow or plain assignment context. Both branches validate required
		/// input, submit pending add-signs, stop on failure, and finally submit inside the
		/// consignor force-forward wrapper.
		/// </summary>
		public IOperationResult Approval(ApprovalArg arg)
		{
			// A missing option is replaced so the ignore-warning check and both contexts below
			// always have one to read.
			if (arg.Option == null)
			{
				arg.Option = OperateOption.Create();
			}

			// Opening the approval item is what yields its id, which GetApprovalItemById reads at
			// the next step; the item is fetched only after it has been opened.
			string approvalItemId = AssignmentServiceHelper.OpenApprovalItem(_context, _context.UserId, arg.AssignId, false);
			ApprovalAssign approvalAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(_context, arg.AssignId);
			// Kept in the shared field that GetLoopTimes reads for the batch size; a null object
			// type is stored as an empty string.
			_formId = approvalAssign.ObjectTypeId ?? string.Empty;
			int? postId = null;
			// -1 is the sentinel for "no post chosen" and leaves ReceiverPostId null; any other
			// value, 0 included, is passed through as the post.
			if (arg.PostId != -1)
			{
				postId = arg.PostId;
			}

			BillMobileDataConfig billConfig = MobileServiceHelper.TryGetBillMobileConfig(_context, approvalAssign.ObjectTypeId);
			DynamicObject billData = BusinessDataServiceHelper.LoadSingle(_context, approvalAssign.KeyValue, billConfig.Info.GetDynamicObjectType(), null);
			ApprovalItem approvalItem = AssignmentServiceHelper.GetApprovalItemById(_context, approvalItemId);
			approvalItem.ReceiverPostId = postId;
			approvalItem.ObjData = billData;
			approvalItem.Disposition = arg.Disposition;
			approvalItem.MobileEsignature = arg.MobileEsignature;
			AssignNextHandleWrapper nextHandleWrapper = new AssignNextHandleWrapper(arg.AssignId, _context, approvalAssign);
			// The result type is worked out from the requested action before the item is changed,
			// so the permission check below judges the action the user picked.
			AssignResultApprovalType resultType = AssignApprovalBaseEditSingle.GetAssignResultType(approvalItem, arg.ActionResult, nextHandleWrapper.ActivityDefine);
			OperateResult notAllowResult = AssignmentServiceHelper.IsAllowProecss(_context, _context.UserId, arg.AssignId, false, resultType);
			// A non-null result from the permission check means the action is refused; it is
			// wrapped in a failed OperationResult and nothing is submitted.
			if (notAllowResult != null)
			{
				IOperationResult failResult = new OperationResult();
				failResult.IsSuccess = false;
				failResult.OperateResult.Add(notAllowResult);
				return failResult;
			}

			approvalItem.ActionResult = arg.ActionResult;
			// When the item has no actions or none matches the requested id, ActionResultType
			// falls back to the enum default and AssignResult is null.
			AssignResult assignResult = approvalItem.Actions != null
				? approvalItem.Actions.FirstOrDefault(i => i.Id == arg.ActionResult)
				: null;
			approvalItem.ActionResultType = assignResult != null ? assignResult.ApprovalType : default(AssignResultApprovalType);
			approvalItem.AssignResult = assignResult;
			approvalItem.CompletedTime = TimeServiceHelper.GetSystemDateTime(_context);
			approvalItem.Status = ApprovalItemStatus.Completed;
			ProcessType processType = AssignmentServiceHelper.GetProcessTypeByAssginId(_context, arg.AssignId);
			IOperationResult result = null;
			ObjectActivityInstance activityInstance = null;
			// activityInstance stays null when the form metadata cannot be found in the cache;
			// both contexts then receive null as their activity instance.
			if (approvalAssign != null)
			{
				FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(_context, approvalAssign.ObjectTypeId);
				if (formMetadata != null)
				{
					activityInstance = AssignmentServiceHelper.ConvertActivityModel(_context, formMetadata.BusinessInfo, approvalAssign.ApprovalAssignId, approvalItem);
				}
			}

			if (processType == ProcessType.Approvalflow)
			{
				ApprovalAssignmentContext approvalCtx = new ApprovalAssignmentContext();
				approvalCtx.Option = arg.Option;
				// For approval flows the action id must parse as an ApprovalAssignResult member
				// name or value, because Enum.Parse throws on any other string.
				ApprovalAssignResult approvalResult = (ApprovalAssignResult)Enum.Parse(typeof(ApprovalAssignResult), approvalItem.ActionResult);
				approvalCtx.ApprovalItems = new List<ApprovalItem> { approvalItem };
				approvalCtx.Info = billConfig.Info;
				approvalCtx.ActivityInstance = activityInstance;
				approvalCtx.NextActHandler = arg.DicNext;
				// A positive Target names a destination activity. For Forward it is also added to
				// NextActHandler with a null user list, creating the dictionary if needed; Add
				// throws if DicNext already holds that key. Target itself is recorded for every
				// result type.
				if (arg.Target > 0)
				{
					if (approvalResult == ApprovalAssignResult.Forward)
					{
						if (approvalCtx.NextActHandler == null)
						{
							approvalCtx.NextActHandler = new Dictionary<int, List<UserMember>>();
						}

						approvalCtx.NextActHandler.Add(arg.Target, null);
					}

					approvalCtx.Target = arg.Target;
				}

				approvalCtx.RejectReturn = arg.RejectReturn;
				// When the caller asked to ignore warnings, the context option is flagged and the
				// stored interaction flags are pre-answered, so prompts met during submit do not
				// stop it.
				if (OperateOptionUtils.GetIgnoreWarning(arg.Option))
				{
					SetInteractionFlagContext(approvalCtx, true);
				}

				// Required-field validation runs first; a null result counts as a pass, and only
				// then are the add-signs staged in AddsignContextDict submitted, which may replace
				// result through the ref argument.
				result = AssignmentServiceHelper.SubmitValidateMustInput(_context, approvalCtx);
				if (result == null || result.IsSuccess)
				{
					AssignmentApproval.SubmitAddsignInAssignment(_context, AddsignContextDict, ref result);
				}

				if (result != null && !result.IsSuccess)
				{
					return result;
				}

				// The actual submit is passed as a delegate so the force-forward helper decides
				// how to run it when a consignor approves on someone's behalf.
				result = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(_context, approvalCtx,
					() => ApprovalAssignmentServiceHelper.SubmitApprovalItem(_context, approvalCtx));
			}
			else
			{
				// Non-approval-flow path: same steps as above but on a plain AssignmentContext,
				// with no Target handling and no Enum.Parse of the action id.
				AssignmentContext assignCtx = new AssignmentContext();
				assignCtx.Option = arg.Option;
				assignCtx.ApprovalItems = new List<ApprovalItem> { approvalItem };
				assignCtx.Info = billConfig.Info;
				assignCtx.NextActHandler = arg.DicNext;
				assignCtx.RejectReturn = arg.RejectReturn;
				assignCtx.ActivityInstance = activityInstance;
				if (OperateOptionUtils.GetIgnoreWarning(arg.Option))
				{
					SetInteractionFlagContext(assignCtx, true);
				}

				result = AssignmentServiceHelper.SubmitValidateMustInput(_context, assignCtx);
				if (result == null || result.IsSuccess)
				{
					AssignmentApproval.SubmitAddsignInAssignment(_context, AddsignContextDict, ref result);
				}

				if (result != null && !result.IsSuccess)
				{
					return result;
				}

				result = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(_context, assignCtx,
					() => AssignmentServiceHelper.SubmitApprovalItem(_context, assignCtx));
			}

			return result;
		}

		/// <summary>
		/// Tells whether the chosen action is set not to save. It takes the first ApprovalAction
		/// among the events, reads its Actions constant and finds the result with the given id;
		/// true only when that result's bSave is 0. Any null, empty or unmatched input gives false.
		/// </summary>
		public static bool IsSubmitSave(ActionEventCollection actionEventCollection, string actionResult)
		{
			if (actionResult == null || actionEventCollection == null || actionEventCollection.Count <= 0)
				return false;
			List<ActionEvent> approvalActions = actionEventCollection.Where(p => p is ApprovalAction).ToList();
			if (approvalActions.Count <= 0)
				return false;
			ApprovalAction approvalAction = approvalActions[0] as ApprovalAction;
			if (approvalAction == null)
				return false;
			IEnumerable<AssignResult> actions = WorkflowElementExtend.GetConstValue<IEnumerable<AssignResult>>(approvalAction.Actions);
			if (actions == null)
				return false;
			AssignResult assignResult = actions.FirstOrDefault(p => p.Id == actionResult);
			return assignResult != null && assignResult.bSave == 0;
		}

		/// <summary>
		/// Saves the bill through a headless ImportBillView before a workflow submit, when the bill
		/// type is configured for submit-save. Returns null when the view, context, form id or
		/// assign is missing, when that setting is off, or when metadata cannot be found; otherwise
		/// it returns the result of Model.Save.
		/// </summary>
		public static IOperationResult BillSubmitVerification(IDynamicFormView view, OperateOption option,
			ApprovalAssign approvalAssign, ElementControlCollection elementControl, string formId)
		{
			if (view == null || view.Context == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || approvalAssign == null)
				return null;
			bool isSubmitSave = XBillDetailService.IsSubmitSave(view.Context, formId);
			if (!isSubmitSave)
				return null;
			string layoutId = null;
			// Without a supplied element control, the activity's control for this assignment is
			// fetched so its layout can be tried.
			if (elementControl == null)
			{
				elementControl = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(view.Context, approvalAssign.AssignId);
			}

			if (elementControl != null)
			{
				List<EnumItem> layouts = BusinessDataServiceHelper.GetFormAllLayoutView(view.Context, new FluidFormArgs(approvalAssign.ObjectTypeId, 0));
				// The activity's layout is used only when it is among the form's known layouts;
				// otherwise the next step picks a layout from the bill type using the default
				// metadata.
				if (!ListUtils.IsEmpty(layouts) && layouts.Any(lv => lv.EnumId == elementControl.LayoutId))
				{
					layoutId = elementControl.LayoutId;
				}
			}

			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutId))
			{
				FormMetadata defaultMetadata = FormMetaDataCache.GetCachedFormMetaData(view.Context, approvalAssign.ObjectTypeId);
				layoutId = WorkflowPlugInHelper.GetLayoutByBillType(view.Context, defaultMetadata, approvalAssign.KeyValue);
			}

			FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(view.Context, approvalAssign.ObjectTypeId, layoutId);
			if (formMetadata == null)
				return null;
			Form form = formMetadata.BusinessInfo.GetForm();
			BillOpenParameter openParameter = new BillOpenParameter(approvalAssign.ObjectTypeId, layoutId);
			openParameter.Context = view.Context;
			openParameter.PkValue = approvalAssign.KeyValue;
			openParameter.PageId = Guid.NewGuid().ToString();
			openParameter.FormMetaData = formMetadata;
			openParameter.Status = OperationStatus.VIEW;
			openParameter.LayoutId = layoutId;
			// The form's own plug-ins are created and handed to the view, so their save logic runs
			// just as on an interactive form.
			List<AbstractDynamicFormPlugIn> plugIns = form.CreateFormPlugIns();
			openParameter.SetCustomParameter(FormConst.PlugIns, plugIns);
			// These custom parameters tell the bill's plug-ins that the open comes from a workflow
			// node and which template detail, version, activity and activity instance it belongs
			// to.
			openParameter.SetCustomParameter("workflowHandled", "1");
			long templateDetailId;
			string verId;
			int activityId;
			AssignmentServiceHelper.GetActCfgByAssignId(view.Context, approvalAssign.AssignId, out templateDetailId, out verId, out activityId);
			openParameter.SetCustomParameter("TemplateDetailId", Convert.ToString(templateDetailId));
			openParameter.SetCustomParameter("VerId", verId);
			openParameter.SetCustomParameter("ActivityId", Convert.ToString(activityId));
			// The approval item is opened so its activity instance can be converted and given to
			// the plug-ins under the _WfActivityInstance_ parameter.
			string approvalItemId = AssignmentServiceHelper.OpenApprovalItem(view.Context, view.Context.UserId, approvalAssign.AssignId, false);
			ApprovalItem approvalItem = AssignmentServiceHelper.GetApprovalItemById(view.Context, approvalItemId);
			ObjectActivityInstance activityInstance = AssignmentServiceHelper.ConvertActivityModel(view.Context, formMetadata.BusinessInfo, approvalAssign.ApprovalAssignId, approvalItem);
			openParameter.SetCustomParameter("_WfActivityInstance_", activityInstance);
			IResourceServiceProvider provider = formMetadata.BusinessInfo.GetForm().GetForgaldeRoProvider(true);
			ImportBillView billView = new ImportBillView();
			try
			{
				billView.Initialize(openParameter, provider);
				billView.LoadData();
				if (option == null)
				{
					option = OperateOption.Create();
				}

				// saveOption is the caller's own option unless IgnoreSaveWarning is set, in which
				// case a copy gets ignore-warning so the caller's option keeps its setting. When
				// no copy is made, the workflow flag set next lands on the caller's option object.
				OperateOption saveOption = option;
				if (saveOption.ContainsVariable("IgnoreSaveWarning") && saveOption.GetVariableValue<bool>("IgnoreSaveWarning"))
				{
					saveOption = option.Copy();
					OperateOptionUtils.SetIgnoreWarning(saveOption, true);
				}

				saveOption.SetVariableValue("_IsWFInvokeFlag_", true);
				return billView.Model.Save(saveOption);
			}
			finally
			{
				billView.Close();
			}
		}

		/// <summary>
		/// Finds an open child view by page id through the held view; returns null when this
		/// provider has no view or the id is blank.
		/// </summary>
		protected virtual IDynamicFormView GetBillView(string billPageId)
		{
			IDynamicFormView billView = null;
			if (_view != null && !string.IsNullOrWhiteSpace(billPageId))
			{
				billView = _view.GetView(billPageId);
			}

			return billView;
		}

		/// <summary>
		/// Forwards assignments to another user. Forwarding to oneself fails at once with a
		/// message. A receiver id of 0 returns the empty result without calling any service. If
		/// every id is refused, the first refusal's message is returned; otherwise refused ids are
		/// removed from the caller's list and the rest are forwarded, returning only the first
		/// result.
		/// </summary>
		internal OperateResult Forward(List<string> forwardAssignIds, long newReceiverId, string disposition)
		{
			OperateResult result = new OperateResult();
			if (newReceiverId == _context.UserId)
			{
				string msg = ResManager.LoadKDString("无需转发任务给自己!", "002406030017323", SubSystemType.BOS);
				result.SuccessStatus = false;
				result.Message = msg;
				return result;
			}

			if (newReceiverId != 0)
			{
				OperateResultCollection notAllowResults = AssignmentServiceHelper.IsAllowForward(_context, _context.UserId, forwardAssignIds);
				// Compared by count: all refused only when the refusal list is as long as the
				// request. Example: ids [a,b,c] with b refused removes b and forwards [a,c].
				if (notAllowResults.Count == forwardAssignIds.Count)
				{
					result.SuccessStatus = false;
					result.Message = notAllowResults[0].Message;
				}
				else
				{
					foreach (OperateResult notAllowResult in notAllowResults)
					{
						forwardAssignIds.Remove(notAllowResult.PKValue.ToString());
					}

					OperateResultCollection forwardResults = AssignmentServiceHelper.ForwardAssignment(_context, forwardAssignIds, _context.UserId, newReceiverId, disposition);
					result = forwardResults[0];
				}
			}

			return result;
		}

		/// <summary>
		/// Adds signers to one assignment and returns only the first operation result from the
		/// service.
		/// </summary>
		public OperateResult AddSign(AddsignContext addsignData)
		{
			OperateResultCollection results = AssignmentServiceHelper.AddsignAssignment(_context, addsignData.AssignId,
				addsignData.AddReceiverList, addsignData.AddsignType, addsignData.Disposition);
			OperateResult result = results[0];
			return result;
		}

		#endregion

		#region 终止、撤销

		/// <summary>
		/// Aborts a whole process instance and reports through JSON: Result 1 for success or -1 for
		/// failure, and Message. It asks the service which assignments of the instance can be
		/// cancelled; with none, the service's message is returned. An abortable instance is
		/// cancelled and, on success, a draft record is written; otherwise the message depends on
		/// whether activities already exist.
		/// </summary>
		internal JSONObject AbortProcess(string processInstanceId, string disposition)
		{
			JSONObject result = new JSONObject();
			GetCancelAssignsArgs cancelAssignsArgs = new GetCancelAssignsArgs();
			cancelAssignsArgs.GetByProcessInstance(processInstanceId);
			AssignmentServiceHelper.GetCancelAssigns(_context, cancelAssignsArgs);
			if (cancelAssignsArgs.ProcInstCanCancelAssigns.Count == 0)
			{
				result.Put("Result", -1);
				result.Put("Message", cancelAssignsArgs.Message);
				return result;
			}

			CancelAssignsProcessInstance procInst = cancelAssignsArgs.ProcInstCanCancelAssigns[0];
			// Result is set to 1 up front and overwritten with -1 by every failing branch below.
			result.Put("Result", 1);
			if (procInst.CanAbortInstance)
			{
				OperateOption option = OperateOption.Create();
				// Passes the literal "0" in place of an assignment id together with a fresh
				// option; the instance data comes from the fetched arguments.
				IOperationResult cancelResult = CancelAssign("0", disposition, cancelAssignsArgs, procInst, option);
				// An interactive result cannot be answered on mobile, so it is reported as a
				// failure with a message pointing the user to the PC client.
				if (cancelResult.InteractionContext != null && cancelResult.InteractionContext.IsInteractive)
				{
					string msg = ResManager.LoadKDString("存在移动端不支持的交互，请登录金蝶云星空PC端处理。", "002498000008613", SubSystemType.BOS);
					result.Put("Result", -1);
					result.Put("Message", msg);
					return result;
				}

				if (cancelResult.IsSuccess)
				{
					// After a successful abort a draft row is saved for the instance's template,
					// organisation and bill.
					CreateDraft(cancelAssignsArgs.ProcInstCanCancelAssigns[0]);
				}
				else
				{
					// Validation details are formatted onto the result before its messages are
					// joined with ";".
					WorkflowPlugInHelper.GetFormatValidationInfo(cancelResult);
					result.Put("Result", -1);
					result.Put("Message", string.Join(";", cancelResult.OperateResult.Select(o => o.Message).ToArray()));
				}
			}
			else if (procInst.ActivityInstances.Count > 0)
			{
				result.Put("Result", -1);
				result.Put("Message", ResManager.LoadKDString("流程实例已经执行，不允许撤销！", "002523030015880", SubSystemType.BOS));
			}
			else
			{
				result.Put("Result", -1);
				result.Put("Message", string.Join(";", new[] { procInst.Message }));
			}

			return result;
		}

		/// <summary>
		/// Saves one record of the workflow Draft form holding template, organisation, current
		/// user, system time and bill key; the property names are looked up by string in the draft
		/// type.
		/// </summary>
		private void CreateDraft(CancelAssignsProcessInstance currProcInst)
		{
			string templateKey = "Template_Id";
			string userKey = "UserId_Id";
			string orgKey = "OrgId_Id";
			string createdTimeKey = "CreatedTime";
			string pkValueKey = "PkValue";
			FormMetadata draftMetadata = (FormMetadata)MetaDataServiceHelper.Load(_context, Kingdee.BOS.Workflow.Model.WFBillConst.Draft, true);
			DateTime now = TimeServiceHelper.GetSystemDateTime(_context);
			BusinessInfo info = draftMetadata.BusinessInfo;
			DynamicObject draft = new DynamicObject(info.GetDynamicObjectType());
			info.GetDynamicObjectType().Properties[templateKey].SetValue(draft, currProcInst.TemplateId);
			info.GetDynamicObjectType().Properties[orgKey].SetValue(draft, currProcInst.OrgId);
			info.GetDynamicObjectType().Properties[userKey].SetValue(draft, _context.UserId);
			info.GetDynamicObjectType().Properties[createdTimeKey].SetValue(draft, now);
			info.GetDynamicObjectType().Properties[pkValueKey].SetValue(draft, currProcInst.KeyValue);
			BusinessDataServiceHelper.Save(_context, draft);
		}

		/// <summary>
		/// Cancels one assignment the user already handled and reports through JSON with Result 1
		/// or -1 and Message. It fails early when nothing can be cancelled, the assignment is not
		/// among the instance's activities, or that activity is not cancellable. An interactive
		/// outcome is turned into a failure, logged through _view, and reported with the PC-client
		/// message.
		/// </summary>
		internal JSONObject CancelAssign(string assignId, string disposition)
		{
			JSONObject result = new JSONObject();
			GetCancelAssignsArgs cancelAssignsArgs = new GetCancelAssignsArgs();
			cancelAssignsArgs.GetByAssign(assignId);
			AssignmentServiceHelper.GetCancelAssigns(_context, cancelAssignsArgs);
			if (cancelAssignsArgs.ProcInstCanCancelAssigns.Count == 0)
			{
				result.Put("Result", -1);
				result.Put("Message", cancelAssignsArgs.Message);
				return result;
			}

			CancelAssignsProcessInstance procInst = cancelAssignsArgs.ProcInstCanCancelAssigns[0];
			// Assignment ids are matched with Equals, so case must agree exactly.
			CancelAssignsActivityInstance actInst = procInst.ActivityInstances.FirstOrDefault(p => p.AssignId.Equals(assignId));
			if (actInst == null)
			{
				result.Put("Result", -1);
				result.Put("Message", ResManager.LoadKDString("请选择需要撤销的节点！", "002523030015883", SubSystemType.BOS));
				return result;
			}

			if (!actInst.CanCancel)
			{
				result.Put("Result", -1);
				result.Put("Message", actInst.Message);
				return result;
			}

			IOperationResult cancelResult = CancelAssign(assignId, disposition, cancelAssignsArgs, procInst, null);
			result.Put("Result", cancelResult.IsSuccess ? 1 : -1);
			string interactionMsg = ResManager.LoadKDString("存在移动端不支持的交互，请登录金蝶云星空PC端处理。", "002498000008613", SubSystemType.BOS);
			if (cancelResult.InteractionContext != null && cancelResult.InteractionContext.IsInteractive)
			{
				result["Result"] = -1;
				result["Message"] = interactionMsg;
				LoggerWithContext.Info(_view.Context, "BOS Mobile",
					string.Format("MobileWFProvider.CancelAssign InteractionFormId: {0}", cancelResult.InteractionContext.InteractionFormId ?? string.Empty));
				return result;
			}

			if (cancelResult.IsSuccess)
			{
				return result;
			}

			// When the failure carries no text, the PC-client message is used, so Message is never
			// blank on failure.
			WorkflowPlugInHelper.GetFormatValidationInfo(cancelResult);
			result["Result"] = -1;
			string message = string.Join(";", cancelResult.OperateResult.Select(o => o.Message).ToArray());
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(message))
			{
				message = interactionMsg;
			}

			result["Message"] = message;
			return result;
		}

		/// <summary>
		/// Runs the cancel-assign operation on the bill. Form id and key value come from the query
		/// arguments when set, else from the instance. The form's cancel-assign operation supplies
		/// the operation name and, if its parameter is a status convert item, the submit status
		/// key; without that operation both stay empty. A copy of the option carries the info array
		/// and the caller's callbacks.
		/// </summary>
		private IOperationResult CancelAssign(string assignId, string disposition, GetCancelAssignsArgs checkParamObj,
			CancelAssignsProcessInstance procInst, OperateOption operateOption = null)
		{
			string formId = checkParamObj.FormId ?? procInst.FormId;
			FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(_context, formId);
			FormOperation cancelOperation = formMetadata.BusinessInfo.GetForm().FormOperations
				.FirstOrDefault(p => p.OperationId == FormOperation.Operation_CancelAssign);
			string documentStatusFieldKey = formMetadata.BusinessInfo.GetForm().DocumentStatusFieldKey;
			string submitStatusFieldKey = string.Empty;
			string operation = string.Empty;
			if (cancelOperation != null)
			{
				StatusConvertItem convertItem = cancelOperation.Parmeter as StatusConvertItem;
				if (convertItem != null)
				{
					submitStatusFieldKey = convertItem.ConvertStatusKey;
				}

				operation = cancelOperation.Operation;
			}

			WfCancelAssignInfo cancelInfo = new WfCancelAssignInfo
			{
				DocumentStatusFieldKey = documentStatusFieldKey,
				SubmitStatusFieldKey = submitStatusFieldKey,
				CancelOperation = operation,
				Disposition = disposition,
				AssignId = assignId,
				ProcInstId = procInst.ProcessInstanceId,
				OrgId = procInst.OrgId,
				TemplateId = procInst.TemplateId,
				FormId = formId,
				KeyValue = checkParamObj.PKValue ?? procInst.KeyValue,
				BillNo = procInst.BillNo
			};
			if (operateOption == null)
			{
				operateOption = OperateOption.Create();
			}

			// The caller's option is copied so the WfCancelAssignInfoList variable is not left on
			// it; the callback and workflow callback are set on the copy explicitly.
			OperateOption option = operateOption.Copy();
			option.SetVariableValue("WfCancelAssignInfoList", new[] { cancelInfo });
			if (operateOption.CallBackFunc != null)
			{
				option.SetCallBackFunc(operateOption.GetFuncInParameter(), operateOption.CallBackFunc);
			}

			if (operateOption.WfCallBackFunc != null)
			{
				option.SetWfCallBackFunc(operateOption.GetWfFuncInParameter(), operateOption.WfCallBackFunc);
			}

			IOperationResult result = BusinessDataServiceHelper.CancelAssign(_context, formMetadata.BusinessInfo,
				new object[] { cancelInfo.KeyValue }, cancelInfo.CancelOperation, option);
			return result;
		}

		/// <summary>
		/// Marks an approval item as cancelled: clears its post and bill data, stamps completion
		/// time and status, and sets the result to Cancel, adding a Cancel action with a localised
		/// name when the item lacks one, matched case-insensitively.
		/// </summary>
		private void SetApprovalItemProp(ApprovalItem approvalItem)
		{
			approvalItem.ReceiverPostId = null;
			ApprovalAssignResult approvalResult = ApprovalAssignResult.Cancel;
			AssignResult cancelAction = approvalItem.Actions.FirstOrDefault(action =>
				StringUtils.EqualsIgnoreCase(action.Id, approvalResult.ToString()));
			if (cancelAction == null)
			{
				cancelAction = new AssignResult
				{
					Id = approvalResult.ToString(),
					Name = new LocaleValue(ResManager.LoadKDString("撤销", "002523030015895", SubSystemType.BOS), _context.UserLocale.LCID)
				};
				approvalItem.Actions.Add(cancelAction);
			}

			approvalItem.ActionResult = approvalResult.ToString();
			approvalItem.Status = ApprovalItemStatus.Completed;
			approvalItem.CompletedTime = TimeServiceHelper.GetSystemDateTime(_context);
			approvalItem.ObjData = null;
		}

		#endregion

		#region 批量审批

		/// <summary>
		/// Approves many assignments at once. The first non-blank assignment id decides the process
		/// type and supplies the action list for all items. Bills are loaded and matched to
		/// assignment ids unless the caller passes them; each item gets its post, result, remark,
		/// signature and bill, then goes to the batch or single submit path depending on the mobile
		/// workflow version.
		/// </summary>
		internal List<IOperationResult> BatchApproval(ApprovalArg arg, Dictionary<string, DynamicObject> dicDynaObj = null)
		{
			if (arg.Option == null)
			{
				arg.Option = OperateOption.Create();
			}

			string firstAssignId = arg.AssignIds.FirstOrDefault(id => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(id));
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(firstAssignId))
			{
				// A blank first id is only logged, through _view, and processing continues with
				// it.
				LoggerWithContext.Info(_view.Context, "wfmob-BatchApproval", "arg.assign ids is empty.");
			}

			_formId = arg.FormId;
			ProcessType processType = AssignmentServiceHelper.GetProcessTypeByAssginId(_context, firstAssignId);
			// Reject is refused for approval flows in batch mode, returning a single failed result
			// without touching any item.
			if (processType == ProcessType.Approvalflow &&
			    StringUtils.EqualsIgnoreCase(arg.ActionResult, ApprovalAssignResult.Reject.ToString()))
			{
				OperateResult rejectResult = new OperateResult
				{
					Message = ResManager.LoadKDString("批量处理不支持驳回操作！", "002523030015853", SubSystemType.BOS),
					SuccessStatus = false
				};
				OperationResult operationResult = new OperationResult { IsSuccess = false };
				operationResult.OperateResult.Add(rejectResult);
				return new List<IOperationResult> { operationResult };
			}

			List<Tuple<string, string>> billPkValues = AssignmentServiceHelper.GetBillPKValueByAssignIds(_context, arg.AssignIds);
			List<string> pkValues = new List<string>();
			Dictionary<string, string> assignPkDict = new Dictionary<string, string>();
			foreach (Tuple<string, string> billPkValue in billPkValues)
			{
				pkValues.Add(billPkValue.Item1);
				// assignPkDict maps assignment id to bill key; a repeated assignment id makes Add
				// throw.
				assignPkDict.Add(billPkValue.Item2, billPkValue.Item1);
			}

			FormMetadata formMetadata = MetaDataServiceHelper.GetFormMetaData(_context, arg.FormId);
			if (ListUtils.IsEmpty(dicDynaObj))
			{
				dicDynaObj = new Dictionary<string, DynamicObject>();
				DynamicObject[] billDatas = BusinessDataServiceHelper.Load(_context, pkValues.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
				DynamicProperty pkField = formMetadata.BusinessInfo.GetDynamicObjectType().PrimaryKey;
				foreach (DynamicObject billData in billDatas)
				{
					// One bill may back several assignments, so every assignment whose key
					// matches, compared case-insensitively, is mapped to the same loaded object.
					IEnumerable<string> assignIds = assignPkDict
						.Where(p => StringUtils.EqualsIgnoreCase(p.Value, billData[pkField].ToString()))
						.Select(p => p.Key);
					foreach (string assignId in assignIds)
					{
						dicDynaObj.Add(assignId, billData);
					}
				}
			}

			ApprovalAssign approvalAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(_context, firstAssignId);
			List<ApprovalItem> approvalItems = AssignmentServiceHelper.GetApprovalItemByAssignIds(_context, _context.UserId, arg.AssignIds);
			IAssignmentRepository assignmentRepository = RepositoryFactory.GetService<IAssignmentRepository>(_context);
			foreach (ApprovalItem approvalItem in approvalItems)
			{
				// A positive post stored for the receiver wins; otherwise the argument's post is
				// used, and -1 there means none.
				long receiverPostId = assignmentRepository.GetReceiverPostId(_context, approvalItem.ReceiverId, approvalItem.AssignId);
				if (receiverPostId > 0)
				{
					approvalItem.ReceiverPostId = receiverPostId;
				}
				else
				{
					approvalItem.ReceiverPostId = arg.PostId != -1 ? arg.PostId : (int?)null;
				}

				approvalItem.ActionResult = arg.ActionResult;
				approvalItem.Disposition = arg.Disposition;
				approvalItem.MobileEsignature = arg.MobileEsignature;
				approvalItem.Status = ApprovalItemStatus.Completed;
				approvalItem.CompletedTime = TimeServiceHelper.GetSystemDateTime(_context);
				// Every approval item's assignment must have a loaded bill, since the indexer
				// throws when the key is absent.
				approvalItem.ObjData = dicDynaObj[approvalItem.AssignId];
				// The action type is taken from the first assignment's actions and applied to
				// every item, so all assignments are expected to offer the same action ids.
				AssignResult assignResult = approvalAssign == null || approvalAssign.ApprovalAction == null
					? null
					: approvalAssign.ApprovalAction.FirstOrDefault(r => r.Id == arg.ActionResult);
				if (assignResult != null)
				{
					approvalItem.ActionResultType = assignResult.ApprovalType;
				}
			}

			bool isNewVersion = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(_context);
			if (!isNewVersion)
			{
				return CallSubmit(formMetadata.BusinessInfo, approvalItems, processType);
			}

			return CallSubmitBatch(formMetadata.BusinessInfo, approvalItems, processType, arg.Option);
		}

		/// <summary>
		/// Submits in chunks sized by GetLoopTimes, sharing the caller's option across all chunks
		/// and collecting every chunk's results in order. Example: 45 items with a batch size of 20
		/// run 3 loops of 20, 20 and 5 items.
		/// </summary>
		private List<IOperationResult> CallSubmitBatch(BusinessInfo info, List<ApprovalItem> approvalItems,
			ProcessType procType = ProcessType.Workflow, OperateOption option = null)
		{
			if (option == null)
			{
				option = OperateOption.Create();
			}

			List<IOperationResult> results = new List<IOperationResult>();
			int batchSize;
			int loopTimes = GetLoopTimes(approvalItems.Count, out batchSize);
			for (int i = 0; i < loopTimes; i++)
			{
				List<ApprovalItem> batchItems = approvalItems.Skip(i * batchSize).Take(batchSize).ToList();
				// An empty chunk ends the loop early, which covers a loop count that overshoots
				// the items.
				if (ListUtils.IsEmpty(batchItems))
				{
					break;
				}

				List<IOperationResult> batchResults;
				if (procType == ProcessType.Approvalflow)
				{
					ApprovalAssignmentContext assignContext = new ApprovalAssignmentContext
					{
						ApprovalItems = batchItems,
						Info = info,
						Option = option
					};
					if (OperateOptionUtils.GetIgnoreWarning(option))
					{
						OperateOptionUtils.SetIgnoreWarning(assignContext.Option, true);
					}

					batchResults = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(_context, assignContext,
						() => ApprovalAssignmentServiceHelper.SubmitApprovalItems(_context, assignContext));
				}
				else
				{
					AssignmentContext assignContext = new AssignmentContext
					{
						ApprovalItems = batchItems,
						Info = info,
						Option = option
					};
					if (OperateOptionUtils.GetIgnoreWarning(option))
					{
						OperateOptionUtils.SetIgnoreWarning(assignContext.Option, true);
					}

					batchResults = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(_context, assignContext,
						() => AssignmentServiceHelper.SubmitApprovalItems(_context, assignContext));
				}

				results.AddRange(batchResults);
			}

			return results;
		}

		/// <summary>
		/// Submits all items in one call with a freshly created option, so the caller's option,
		/// including ignore-warning and interaction flags, is not used on this path.
		/// </summary>
		private List<IOperationResult> CallSubmit(BusinessInfo info, List<ApprovalItem> receiverItems,
			ProcessType procType = ProcessType.Workflow)
		{
			List<IOperationResult> results;
			if (procType == ProcessType.Approvalflow)
			{
				ApprovalAssignmentContext assignContext = new ApprovalAssignmentContext
				{
					ApprovalItems = receiverItems,
					Info = info,
					Option = OperateOption.Create()
				};
				results = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(_context, assignContext,
					() => ApprovalAssignmentServiceHelper.SubmitApprovalItems(_context, assignContext));
			}
			else
			{
				AssignmentContext assignContext = new AssignmentContext
				{
					ApprovalItems = receiverItems,
					Info = info,
					Option = OperateOption.Create()
				};
				results = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(_context, assignContext,
					() => AssignmentServiceHelper.SubmitApprovalItems(_context, assignContext));
			}

			return results;
		}

		/// <summary>
		/// Returns how many chunks are needed and, via iBat, the chunk size: the form's global
		/// batch parameter for _formId, or 20 when none is stored. Loops are the ceiling of items
		/// over size: 41 items at 20 give 41/20 = 2 plus 1 for the remainder, so 3. Any count up to
		/// the size, 0 included, gives 1; the size is a divisor once items exceed it, so it must be
		/// positive.
		/// </summary>
		private int GetLoopTimes(int itemsCount, out int iBat)
		{
			int loopTimes = 1;
			DynamicObject[] globalParams = SystemParameterServiceHelper.LoadBillGlobalParameter(_context, new[] { _formId });
			if (ListUtils.IsEmpty(globalParams) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(globalParams[0]))
			{
				iBat = 20;
			}
			else
			{
				BillGlobalParameter billGlobalParameter = new BillGlobalParameter(globalParams[0]);
				iBat = billGlobalParameter.BatControlTimes;
			}

			if (itemsCount > iBat)
			{
				loopTimes = itemsCount / iBat;
				if (itemsCount % iBat > 0)
				{
					loopTimes++;
				}
			}

			return loopTimes;
		}

		/// <summary>
		/// Starts a fresh, empty set of pre-answered interaction flags.
		/// </summary>
		public void ResetInteractionFlag()
		{
			_dicInteractionFlag = new Dictionary<string, bool>();
		}

		/// <summary>
		/// Records that prompts from this form should be answered automatically; creates the
		/// dictionary first, so even a null form id leaves an empty dictionary, and a repeated id
		/// simply stays true.
		/// </summary>
		public void SetInteractionFlag(string formId)
		{
			if (_dicInteractionFlag == null)
			{
				_dicInteractionFlag = new Dictionary<string, bool>();
			}

			if (formId == null)
				return;
			_dicInteractionFlag[formId] = true;
		}

		/// <summary>
		/// Sets ignore-warning on the context's option, creating one if needed. When ignoring and
		/// flags exist, each flagged form id gets a RespondDataContext with
		/// InteractionFormResult(true, true) attached to the option, so those prompts count as
		/// answered. It also accepts ApprovalAssignmentContext, as Approval shows.
		/// </summary>
		private void SetInteractionFlagContext(AssignmentContext assignCtx, bool ignoreFlag)
		{
			if (assignCtx.Option == null)
			{
				assignCtx.Option = OperateOption.Create();
			}

			OperateOptionUtils.SetIgnoreWarning(assignCtx.Option, ignoreFlag);
			if (ignoreFlag && _dicInteractionFlag != null && _dicInteractionFlag.Count > 0)
			{
				Dictionary<string, RespondDataContext> respondDict = new Dictionary<string, RespondDataContext>();
				foreach (KeyValuePair<string, bool> flag in _dicInteractionFlag)
				{
					RespondDataContext respondContext = new RespondDataContext();
					respondContext.FormResult = new InteractionFormResult(true, true);
					respondDict.Add(flag.Key, respondContext);
				}

				OperateOptionExt.SetInteractionFlag(assignCtx.Option, respondDict);
			}
		}

		/// <summary>
		/// The result depends only on the process; currActivity is not read.
		/// </summary>
		public static bool HasPostRelation(Activity currActivity, Process process)
		{
			return process.GetHasPostRelation();
		}

		#endregion

		#region 任务列表

		/// <summary>
		/// Overload that resets the count and forces isTotal, so the count query runs whichever
		/// page is requested.
		/// </summary>
		public DynamicObjectCollection GetTodoList(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, out int totalCount, int top = 0)
		{
			totalCount = 0;
			return GetTodoList(searchFilter, sortFilter, keyValues, pageState, ref totalCount, top, true);
		}

		/// <summary>
		/// Reads the user's pending tasks from WF_AssignmentBill. With keyValues the rows are
		/// limited through a table-valued join on the bill key; without them, to bill types enabled
		/// for mobile, returning null when none are. An empty keyValues list returns null before
		/// querying. Paging, a capped count, sorting and a top limit are applied before the single
		/// fetch.
		/// </summary>
		public DynamicObjectCollection GetTodoList(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, ref int totalCount, int top = 0, bool isTotal = false)
		{
			DynamicObjectCollection todoList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_AssignmentBill";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FID"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FKEYVALUE"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FDiscussCount"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FReadStatus"));
			// The user id is a number formatted straight into the filter; searchFilter, when
			// given, is appended raw, so it must begin with " and".
			string filter = string.Format(" FReceiverId = {0}", _context.UserId);
			if (keyValues != null)
			{
				string tableName = StringUtils.GetSqlWithCardinality(keyValues.Count, "@FKEYVALUES", 2, true);
				queryParam.ExtJoinTables.Add(new ExtJoinTableDescription
				{
					TableName = tableName,
					TableNameAs = "B",
					FieldName = "FID",
					ScourceKey = "FKEYVALUE"
				});
				queryParam.SqlParams.Add(new SqlParam("@FKEYVALUES", KDDbType.udt_varchartable, keyValues.ToArray()));
			}
			else
			{
				string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
				if (StringUtils.IsEmpty(billTypes))
				{
					return null;
				}

				filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			}

			if (keyValues != null && keyValues.Count <= 0)
			{
				return todoList;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				// The count runs only for the first page or when isTotal is set, leaving
				// totalCount untouched for later pages.
				if (pageState.CurrentPageIndex == 0 || isTotal)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					// The inner TOP 100 caps the count, so any list longer than 100 rows reports
					// 100.
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ( SELECT TOP 100 1 FTOPNUMBER FROM({0}) TEMP_TodoTop) TEMP_TodoListCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				// StartRow is page index times page size: page 2 with 10 rows starts at row 20.
				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}

			// top tightens the limit only when smaller than the page size or when no page size was
			// set. Example: top 3 with 10 rows per page gives 3; top 3 with no paging gives 3; top
			// 20 with 10 rows keeps 10.
			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			todoList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return todoList;
		}

		/// <summary>
		/// Same query pattern as GetTodoList against WF_MyConsign, filtered on the current user as
		/// consignor, with an optional status bound as a parameter; the count is also capped at 100
		/// and also runs when isTotal is set.
		/// </summary>
		public DynamicObjectCollection GetConsignList(string searchFilter, string status, string sortFilter,
			IList<string> keyValues, IEntryState pageState, ref int totalCount, int top = 0, bool isTotal = false)
		{
			DynamicObjectCollection consignList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_MyConsign";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FStatus"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FID"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FKEYVALUE"));
			string filter = string.Format(" FENTRUSTCONSIGNOR = {0}", _context.UserId);
			if (!string.IsNullOrWhiteSpace(status))
			{
				filter += " and FStatus=@FSTATUS";
				queryParam.SqlParams.Add(new SqlParam("@FSTATUS", KDDbType.AnsiString, status));
			}

			if (keyValues != null)
			{
				string tableName = StringUtils.GetSqlWithCardinality(keyValues.Count, "@FKEYVALUES", 2, true);
				queryParam.ExtJoinTables.Add(new ExtJoinTableDescription
				{
					TableName = tableName,
					TableNameAs = "B",
					FieldName = "FID",
					ScourceKey = "FKEYVALUE"
				});
				queryParam.SqlParams.Add(new SqlParam("@FKEYVALUES", KDDbType.udt_varchartable, keyValues.ToArray()));
			}
			else
			{
				string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
				if (StringUtils.IsEmpty(billTypes))
				{
					return null;
				}

				filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			}

			if (keyValues != null && keyValues.Count <= 0)
			{
				return consignList;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				if (pageState.CurrentPageIndex == 0 || isTotal)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ( SELECT TOP 100 1 FTOPNUMBER FROM({0}) TEMP_ConsignTop) TEMP_ConsignListCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}

			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			consignList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return consignList;
		}

		/// <summary>
		/// Same pattern against WF_AssignmentBillEnd for tasks the user has finished. The count
		/// here is not capped and runs only on the first page, and rows default to newest
		/// completion first when no sort is given.
		/// </summary>
		public DynamicObjectCollection GetDoneList(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, ref int totalCount, int top = 0)
		{
			DynamicObjectCollection doneList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_AssignmentBillEnd";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FProcInstStatus"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCurrentActivityName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCurrentReceiverNames"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FKEYVALUE"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FDiscussCount"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
			string filter = string.Format(" FReceiverId = {0}", _context.UserId);
			if (keyValues != null)
			{
				string tableName = StringUtils.GetSqlWithCardinality(keyValues.Count, "@FKEYVALUES", 2, true);
				queryParam.ExtJoinTables.Add(new ExtJoinTableDescription
				{
					TableName = tableName,
					TableNameAs = "B",
					FieldName = "FID",
					ScourceKey = "FKEYVALUE"
				});
				queryParam.SqlParams.Add(new SqlParam("@FKEYVALUES", KDDbType.udt_varchartable, keyValues.ToArray()));
			}
			else
			{
				string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
				if (StringUtils.IsEmpty(billTypes))
				{
					return null;
				}

				filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			}

			if (keyValues != null && keyValues.Count <= 0)
			{
				return doneList;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				if (pageState.CurrentPageIndex == 0)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ({0}) TEMP_DoneListCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}
			else
			{
				queryParam.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
			}

			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			doneList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return doneList;
		}

		/// <summary>
		/// History variant reading WF_AssignmentBillEndHis; keyValues is accepted but not read, so
		/// rows are always limited to mobile bill types.
		/// </summary>
		public DynamicObjectCollection GetDoneListHis(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, ref int totalCount, int top = 0)
		{
			DynamicObjectCollection doneList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_AssignmentBillEndHis";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FProcInstStatus"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCurrentActivityName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCurrentReceiverNames"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FDiscussCount"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
			string filter = string.Format(" FReceiverId = {0}", _context.UserId);
			string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
			if (StringUtils.IsEmpty(billTypes))
			{
				return null;
			}

			filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				if (pageState.CurrentPageIndex == 0)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ({0}) TEMP_DoneListHisCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}
			else
			{
				queryParam.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
			}

			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			doneList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return doneList;
		}

		/// <summary>
		/// Lists tasks the user forwarded, from WF_MyForward, with the forward receiver's name;
		/// keyValues is not read, the count runs uncapped on the first page only, and the default
		/// order is by completion time descending.
		/// </summary>
		public DynamicObjectCollection GetForwardList(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, ref int totalCount, int top = 0)
		{
			DynamicObjectCollection forwardList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_MyForward";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FProcInstStatus"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FActivityName"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FForwardReceiverId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
			string filter = string.Format(" FReceiverId = {0}", _context.UserId);
			string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
			if (StringUtils.IsEmpty(billTypes))
			{
				return null;
			}

			filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				if (pageState.CurrentPageIndex == 0)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ({0}) TEMP_ForwardListCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}
			else
			{
				queryParam.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
			}

			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			forwardList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return forwardList;
		}

		/// <summary>
		/// History counterpart of GetForwardList reading WF_MyForwardHis with the same filter,
		/// paging and ordering rules.
		/// </summary>
		public DynamicObjectCollection GetForwardListHis(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, ref int totalCount, int top = 0)
		{
			DynamicObjectCollection forwardList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_MyForwardHis";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FProcInstStatus"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FActivityName"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FForwardReceiverId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
			string filter = string.Format(" FReceiverId = {0}", _context.UserId);
			string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
			if (StringUtils.IsEmpty(billTypes))
			{
				return null;
			}

			filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				if (pageState.CurrentPageIndex == 0)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ({0}) TEMP_ForwardListCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}
			else
			{
				queryParam.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
			}

			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			forwardList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return forwardList;
		}

		/// <summary>
		/// Lists the user's add-sign tasks from WF_MyAddsign with the added receiver's name;
		/// keyValues is not read, and the same bill-type filter, paging and default ordering apply.
		/// </summary>
		public DynamicObjectCollection GetAddSignList(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, ref int totalCount, int top = 0)
		{
			DynamicObjectCollection addSignList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_MyAddsign";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FProcInstStatus"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FActivityName"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FAddSignReceiverId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
			string filter = string.Format(" FReceiverId = {0}", _context.UserId);
			string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
			if (StringUtils.IsEmpty(billTypes))
			{
				return null;
			}

			filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				if (pageState.CurrentPageIndex == 0)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ({0}) TEMP_AddSignListCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}
			else
			{
				queryParam.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
			}

			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			addSignList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return addSignList;
		}

		/// <summary>
		/// History counterpart of GetAddSignList reading WF_MyAddsignHis with identical rules.
		/// </summary>
		public DynamicObjectCollection GetAddSignListHis(string searchFilter, string sortFilter, IList<string> keyValues,
			IEntryState pageState, ref int totalCount, int top = 0)
		{
			DynamicObjectCollection addSignList = null;
			QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
			queryParam.FormId = "WF_MyAddsignHis";
			queryParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FTitle"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FContent"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FProcInstStatus"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FActivityName"));
			queryParam.SelectItems.Add(new SelectorRefItemInfo("FAddSignReceiverId.FName"));
			queryParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
			string filter = string.Format(" FReceiverId = {0}", _context.UserId);
			string billTypes = MobileServiceHelper.GetMobileBillTypeList(_context);
			if (StringUtils.IsEmpty(billTypes))
			{
				return null;
			}

			filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypes);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter))
			{
				filter += searchFilter;
			}

			queryParam.FilterClauseWihtKey = filter;
			if (pageState != null)
			{
				if (pageState.CurrentPageIndex == 0)
				{
					QueryObject queryObject = QueryServiceHelper.GetQueryObject(_context, queryParam);
					string countSql = string.Format("SELECT COUNT(1) FTotal FROM ({0}) TEMP_AddSignListCount",
						QueryUtilExtend.ToSqlQueryString(queryObject));
					string optimizedSql = DbQueryUtils.OptimizeSelectSQL(_context, countSql, queryParam.IsParallelQeury);
					using (IDataReader reader = DBServiceHelper.ExecuteReader(_context, optimizedSql, queryParam.SqlParams))
					{
						if (reader.Read())
						{
							int.TryParse(Convert.ToString(reader["FTotal"]), out totalCount);
						}

						reader.Close();
					}
				}

				queryParam.Limit = pageState.PageRows;
				queryParam.StartRow = pageState.CurrentPageIndex * pageState.PageRows;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter))
			{
				queryParam.OrderByClauseWihtKey = sortFilter;
			}
			else
			{
				queryParam.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
			}

			if (top > 0 && (top < queryParam.Limit || queryParam.Limit == 0))
			{
				queryParam.Limit = top;
			}

			addSignList = QueryServiceHelper.GetDynamicObjectCollection(_context, queryParam, null);
			return addSignList;
		}

		#endregion

		#region 系统参数

		/// <summary>
		/// Reads the workflow system parameter and returns (show title, line count). The title flag
		/// is true only when FShowMobWfTitle is present and true; the line count is -1 unless
		/// FUseMobWfLineCount is on, in which case FMobWfLineCount is returned.
		/// </summary>
		public Tuple<bool, int> GetMessageShowParameter()
		{
			bool showTitle = false;
			int lineCount = -1;
			DynamicObject sysParam = SystemParameterServiceHelper.Load(_context, 0, 0, "WF_SystemParameter", 0, true);
			if (sysParam != null && DynamicObjectUtils.Contains(sysParam, "FShowMobWfTitle") &&
			    sysParam["FShowMobWfTitle"] != null && Convert.ToBoolean(sysParam["FShowMobWfTitle"]))
			{
				showTitle = true;
			}

			if (sysParam != null && DynamicObjectUtils.Contains(sysParam, "FUseMobWfLineCount") &&
			    sysParam["FUseMobWfLineCount"] != null && Convert.ToBoolean(sysParam["FUseMobWfLineCount"]))
			{
				lineCount = Convert.ToInt32(sysParam["FMobWfLineCount"]);
			}

			return new Tuple<bool, int>(showTitle, lineCount);
		}

		/// <summary>
		/// Returns FMobWfShowType when FUseMobWfShowType is on, else -1 as the "not configured"
		/// value.
		/// </summary>
		public int GetDoneListShowType()
		{
			int showType = -1;
			DynamicObject sysParam = SystemParameterServiceHelper.Load(_context, 0, 0, "WF_SystemParameter", 0, true);
			if (sysParam != null && DynamicObjectUtils.Contains(sysParam, "FUseMobWfShowType") &&
			    sysParam["FUseMobWfShowType"] != null && Convert.ToBoolean(sysParam["FUseMobWfShowType"]))
			{
				showType = Convert.ToInt32(sysParam["FMobWfShowType"]);
			}

			return showType;
		}

		/// <summary>
		/// Returns a sort direction ending in a space so it can follow a field name in an order-by
		/// clause; "Desc " unless FUseMobWfSort is on, when FMobWfSortType plus a space is used.
		/// </summary>
		public string GetTodoListSort()
		{
			string sort = "Desc ";
			DynamicObject sysParam = SystemParameterServiceHelper.Load(_context, 0, 0, "WF_SystemParameter", 0, true);
			if (sysParam != null && DynamicObjectUtils.Contains(sysParam, "FUseMobWfSort") &&
			    sysParam["FUseMobWfSort"] != null && Convert.ToBoolean(sysParam["FUseMobWfSort"]))
			{
				sort = string.Concat(sysParam["FMobWfSortType"], " ");
			}

			return sort;
		}

		/// <summary>
		/// True only when the FShowMobWfBak flag exists and is true in the workflow system
		/// parameter.
		/// </summary>
		public bool IsShowBak()
		{
			bool showBak = false;
			DynamicObject sysParam = SystemParameterServiceHelper.Load(_context, 0, 0, "WF_SystemParameter", 0, true);
			if (sysParam != null && DynamicObjectUtils.Contains(sysParam, "FShowMobWfBak") &&
			    sysParam["FShowMobWfBak"] != null && Convert.ToBoolean(sysParam["FShowMobWfBak"]))
			{
				showBak = true;
			}

			return showBak;
		}

		#endregion

		#region 审批后跳转

		/// <summary>
		/// Opens the to-do list form, new or old by mobile workflow version, asynchronously, and
		/// closes the current view once that form returns.
		/// </summary>
		public void ShowTodoListForm(IDynamicFormView view)
		{
			if (view == null)
				return;
			Kingdee.BOS.Mobile.MobileShowParameter showParameter = new Kingdee.BOS.Mobile.MobileShowParameter();
			bool isNewVersion = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(view.Context);
			showParameter.FormId = isNewVersion ? "MOB_WFTodoListEdit" : "MOB_WFListEdit";
			showParameter.SyncCallBackAction = false;
			view.ShowForm(showParameter, formResult => view.Close());
		}

		/// <summary>
		/// Opens the detail form that BillDetailUtils picks for the assignment, passing the
		/// assignment id and list form id, and closes the current view when the detail returns.
		/// </summary>
		public void ShowDetailForm(IDynamicFormView view, string assignId, string listFormId)
		{
			Kingdee.BOS.Mobile.MobileShowParameter showParameter = new Kingdee.BOS.Mobile.MobileShowParameter();
			showParameter.SyncCallBackAction = false;
			string pkId;
			showParameter.FormId = BillDetailUtils.GetNewBillDetailFormId(_context, assignId, out pkId);
			showParameter.CustomParams.Add("AssignId", assignId);
			showParameter.PKey = pkId;
			showParameter.CustomParams.Add("ListFormId", listFormId);
			view.ShowForm(showParameter, formResult => view.Close());
		}

		public bool ShowFormByOption(IDynamicFormView view, MobileApprovalJumpType jumpType, string keyValue,
			string listFormId, ref bool isRefresh, Action onBeforeShow = null)
		{
			if (view == null)
				return false;
			switch (jumpType)
			{
				case MobileApprovalJumpType.Detail:
					isRefresh = true;
					return false;
				case MobileApprovalJumpType.ToDoList:
					// Operator precedence reads this as "no parent, or parent with open parameters
					// that is not the to-do list"; a parent with null open parameters therefore
					// just closes this view.
					if (view.ParentFormView == null || view.ParentFormView.OpenParameter != null &&
					    !StringUtils.EqualsIgnoreCase("MOB_WFTodoListEdit", view.ParentFormView.OpenParameter.FormId))
					{
						if (onBeforeShow != null)
						{
							onBeforeShow();
						}

						ShowTodoListForm(view);
					}
					else
					{
						view.Close();
					}

					break;
				case MobileApprovalJumpType.Next:
				{
					IEntryState pageState = null;
					string searchFilter = string.Empty;
					string sortFilter = string.Empty;
					IList<string> keyValues = null;
					isRefresh = true;
					if (view.ParentFormView != null && view.ParentFormView.ConcurrentSession != null &&
					    view.ParentFormView.ConcurrentSession.Count > 0)
					{
						// The parent session is read directly unless it holds a nested dictionary
						// under the filter key, in which case that dictionary supplies the paging,
						// filter, sort and key values.
						ConcurrentDictionary<string, object> listSession = view.ParentFormView.ConcurrentSession;
						object filterSession;
						if (view.ParentFormView.ConcurrentSession.TryGetValue(ListFilterSessionKey, out filterSession))
						{
							listSession = filterSession as ConcurrentDictionary<string, object> ?? listSession;
						}

						object pageStateValue;
						listSession.TryGetValue(ListPageStateSessionKey, out pageStateValue);
						pageState = pageStateValue as IEntryState;
						// When the parent list pages its own data, the detail copies the list
						// session, returns Next to the parent and closes, so the list picks the
						// next task.
						if (pageState != null)
						{
							view.ConcurrentSession[ListFilterSessionKey] = listSession;
							view.ReturnToParentWindow(MobileApprovalJumpType.Next);
							view.Close();
							return true;
						}

						object searchFilterValue;
						listSession.TryGetValue(ListSearchFilterSessionKey, out searchFilterValue);
						searchFilter = Convert.ToString(searchFilterValue);
						object sortFilterValue;
						listSession.TryGetValue(ListSortFilterSessionKey, out sortFilterValue);
						sortFilter = Convert.ToString(sortFilterValue);
						object keyValuesValue;
						listSession.TryGetValue(ListKeyValuesSessionKey, out keyValuesValue);
						keyValues = keyValuesValue as IList<string>;
					}

					int totalCount;
					// Fetches at most 3 pending tasks with the saved filters, enough to skip the
					// bill just handled. GetTodoList returns null when no bill types apply or the
					// key list is empty.
					DynamicObjectCollection todoList = GetTodoList(searchFilter, sortFilter, keyValues, pageState, out totalCount, 3);
					if (todoList == null)
					{
						ShowNoTasksToDoMsg(view);
						return false;
					}

					// The first task whose bill key differs from the current one is chosen: for
					// rows [current, X, Y] that is X.
					DynamicObject nextTodo = todoList.FirstOrDefault(item => Convert.ToString(item["FKEYVALUE"]) != keyValue);
					if (nextTodo == null)
					{
						ShowNoTasksToDoMsg(view);
						return false;
					}

					object nextAssignId;
					nextTodo.TryGetValue("FASSIGNID", out nextAssignId);
					if (ObjectUtils.IsNullOrEmpty(nextAssignId))
					{
						ShowNoTasksToDoMsg(view);
						return false;
					}

					if (onBeforeShow != null)
					{
						onBeforeShow();
					}

					ShowDetailForm(view, Convert.ToString(nextAssignId), listFormId);
					break;
				}
				default:
					return false;
			}

			return true;
		}

		private void ShowNoTasksToDoMsg(IDynamicFormView view)
		{
			if (view == null)
				return;
			view.ShowMessage(ResManager.LoadKDString("未找到符合条件的待办任务", "002406030035337", SubSystemType.BOS));
		}

		/// <summary>
		/// Builds the "done" overlay JSON. UserSelect lists four menus, default, to-do list, stay
		/// on detail and next task, and removes the autoback action so the user must choose. Every
		/// other jump type shows only its own menu with autoback, and unknown values fall back to
		/// the default menu.
		/// </summary>
		public JSONObject GetApprovalLayerJson(MobileApprovalJumpType jumpType)
		{
			JSONObject layer = new JSONObject();
			List<JSONObject> menus = new List<JSONObject>();
			layer.Put("imgurl", "wf_submitsuccess.png");
			layer.Put("title", ResManager.LoadKDString("处理完成", "0025667000008890", SubSystemType.BOS));
			layer.Put("menus", menus);
			layer.Put("action", "autoback");
			JSONObject defaultMenu = CreateMenuJson("default", ResManager.LoadKDString("默认返回方式", "002406030035381", SubSystemType.BOS));
			JSONObject todoListMenu = CreateMenuJson(MobileApprovalJumpType.ToDoList.ToString(), ResManager.LoadKDString("返回待办列表", "002406030035338", SubSystemType.BOS));
			JSONObject nextTodoMenu = CreateMenuJson(MobileApprovalJumpType.Next.ToString(), ResManager.LoadKDString("下一条待办", "002406030035382", SubSystemType.BOS));
			JSONObject stayDetailMenu = CreateMenuJson(MobileApprovalJumpType.Detail.ToString(), ResManager.LoadKDString("停留单据详情", "002406030035383", SubSystemType.BOS));
			switch (jumpType)
			{
				case MobileApprovalJumpType.UserSelect:
					menus.Add(defaultMenu);
					menus.Add(todoListMenu);
					menus.Add(stayDetailMenu);
					menus.Add(nextTodoMenu);
					layer.Remove("action");
					break;
				case MobileApprovalJumpType.ToDoList:
					menus.Add(todoListMenu);
					break;
				case MobileApprovalJumpType.Default:
					menus.Add(defaultMenu);
					break;
				case MobileApprovalJumpType.Detail:
					menus.Add(stayDetailMenu);
					break;
				case MobileApprovalJumpType.Next:
					menus.Add(nextTodoMenu);
					break;
				default:
					menus.Add(defaultMenu);
					break;
			}

			return layer;
		}

		private JSONObject CreateMenuJson(string key, string desc)
		{
			JSONObject menu = new JSONObject();
			menu["key"] = key;
			menu["desc"] = desc;
			return menu;
		}

		/// <summary>
		/// Acts only when the overlay returns the string "back", then closes using the jump type
		/// saved in the user's settings.
		/// </summary>
		public void OnApprovalLayerBack(IDynamicFormView view, object val)
		{
			if (view == null || !"back".Equals(val))
				return;
			CloseViewByJumpType(view, WfUserSettingModel.JumpType);
		}

		/// <summary>
		/// Passes the jump type to the parent before closing, so the parent receives it as this
		/// view's return value.
		/// </summary>
		private void CloseViewByJumpType(IDynamicFormView view, MobileApprovalJumpType jumpType)
		{
			if (view == null)
				return;
			view.ReturnToParentWindow(jumpType);
			view.Close();
		}

		/// <summary>
		/// An unparsable value leaves jumpType at the enum's default value, since TryParse sets it
		/// on failure, and the view is closed with that.
		/// </summary>
		public void OnApprovalOptionBack(IDynamicFormView view, object val)
		{
			if (view == null)
				return;
			MobileApprovalJumpType jumpType;
			Enum.TryParse(Convert.ToString(val), out jumpType);
			CloseViewByJumpType(view, jumpType);
		}

		/// <summary>
		/// Runs backAction on a later return to this page. It acts only for BACK activations with a
		/// counter and action present, a session available and no closed marker in this view's
		/// session. Counter 0 becomes 1 on the first back; the next back sees 1, clears the
		/// counter, runs the action and marks the parent's session as closed.
		/// </summary>
		public void OnDetialPageBackClose(IDynamicFormView view, MobilePageActiveEventArgs.ActiveMode pageActiveMode,
			ref int? backCloseTime, Action backAction)
		{
			object isClosed;
			if (pageActiveMode != MobilePageActiveEventArgs.ActiveMode.BACK || !backCloseTime.HasValue || backAction == null ||
			    view == null || view.ConcurrentSession == null ||
			    view.ConcurrentSession.TryGetValue(DetailIsClosedSessionKey, out isClosed))
			{
				return;
			}

			if (backCloseTime > 0)
			{
				backCloseTime = null;
				backAction();
				if (view.ParentFormView != null)
				{
					view.ParentFormView.ConcurrentSession[DetailIsClosedSessionKey] = true;
				}
			}
			else
			{
				backCloseTime++;
			}
		}

		#endregion

		#region 审批流,根据审批流消息ID审批

		/// <summary>
		/// 根据MessageId打开待办单据详情,处理了在 MOB_WFTodoListEdit.js 代办中生成entryaction按钮无法打开情况(messageId和FAssignId丢失)
		/// </summary>
		/// <param name="messageId">审批流消息表FMESSAGEID</param>
		/// <param name="parameter"></param>
		/// <param name="action"></param>
		public void OpenApprovalDetailByMessageId(string messageId, Kingdee.BOS.Mobile.MobileShowParameter parameter = null,
			Action<FormResult> action = null)
		{
			// Opens the right detail for a message. A message linked to an assignment marks it
			// pass-round and opens by assignment. Otherwise the message row supplies instance,
			// form and bill key and counts as pass-round when it has a link id; with no form or
			// key a message is shown. It then opens by instance when one exists, else by bill.
			bool isPassRoundMsg = false;
			string assignId = AssignmentServiceHelper.GetAssignIdByMessageId(_context, messageId);
			if (parameter == null)
				parameter = new Kingdee.BOS.Mobile.MobileShowParameter();
			parameter.CustomParams["messageId"] = messageId;
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId))
			{
				isPassRoundMsg = true;
				// isPassRoundMsg was just set true, so this branch always writes "1".
				parameter.CustomParams["isPassRoundMsg"] = isPassRoundMsg ? "1" : "0";
				parameter.CustomParams["messageId"] = messageId;
				OpenApprovalDetailByAssignId(assignId, parameter, action);
				return;
			}

			string instId = "";
			string formId = "";
			string keyValue = "";
			DynamicObject message = GetMessageById(messageId);
			if (message != null)
			{
				instId = Convert.ToString(message["FPROCINSTID"]);
				formId = Convert.ToString(message["FOBJECTTYPEID"]);
				keyValue = Convert.ToString(message["FKEYVALUE"]);
				isPassRoundMsg = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(message["FLINKID"]);
			}

			if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(keyValue))
			{
				_view.ShowMessage(ResManager.LoadKDString("未关联单据，或者关联的单据已经被删除!", "002406030017566", SubSystemType.BOS));
				return;
			}

			if (isPassRoundMsg)
			{
				parameter.CustomParams["isPassRoundMsg"] = isPassRoundMsg ? "1" : "0";
				parameter.CustomParams["messageId"] = messageId;
			}

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(instId))
			{
				OpenApprovalDetailByInstid(instId, parameter, action);
				return;
			}

			OpenApprovalDetailByBill(formId, keyValue, parameter, action);
		}

		/// <summary>
		/// 根据流程实例ID打开待办单据详情,处理了在 MOB_WFTodoListEdit.js 代办中生成entryaction按钮无法打开情况(messageId和FAssignId丢失)
		/// 如果状态是已审批，会打开MOB_WFCompletedDetail,如果状态是审批中，将打开MOB_WFRunningDetail
		/// </summary>
		/// <param name="instId"></param>
		/// <param name="parameter"></param>
		/// <param name="action"></param>
		public void OpenApprovalDetailByInstid(string instId, Kingdee.BOS.Mobile.MobileShowParameter parameter = null,
			Action<FormResult> action = null)
		{
			// Opens a detail starting from a process instance. A pending task of the current user
			// in that instance wins and opens by assignment with status "0"; otherwise the
			// instance's status and whether the user started it decide the list form, and the
			// instance id stays the id. Unknown instances open with an empty status.
			string id = instId;
			string status = "";
			string createUser = "";
			bool isAssignIdOpen = false;
			bool isMyProcInst = false;
			DynamicObject myTodoData = GetTodoAssignByInstid(instId);
			if (myTodoData != null)
			{
				id = Convert.ToString(myTodoData["FASSIGNID"]);
				status = "0";
				isAssignIdOpen = true;
			}
			else
			{
				DynamicObject procInstData = GetProcInstByInstId(instId);
				if (procInstData != null)
				{
					status = procInstData["FSTATUS"].ToString();
					createUser = procInstData["FORIGINATORID"].ToString();
					isMyProcInst = createUser == _context.UserId.ToString();
				}
			}

			OpenApprovalDetail(id, status, isAssignIdOpen, isMyProcInst, parameter, action);
		}

		/// <summary>
		/// 根据单据打开待办单据详情,处理了在 MOB_WFTodoListEdit.js 代办中生成entryaction按钮无法打开情况(messageId和FAssignId丢失)
		/// 打开详情之前，会验证当前登录人是否有待办任务,如果有会打开 MOB_WFTodoDetail ，按流程实例状态，会打开 MOB_WFCompletedDetail 或者 MOB_WFRunningDetail
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="pkId"></param>
		/// <param name="parameter"></param>
		/// <param name="action"></param>
		public void OpenApprovalDetailByBill(string formId, string pkId, Kingdee.BOS.Mobile.MobileShowParameter parameter = null,
			Action<FormResult> action = null)
		{
			// Opens a detail starting from a bill. Blank form or key shows a message. The user's
			// newest task on the bill opens by assignment; otherwise the newest process instance
			// of the bill is used. When neither exists the id stays empty and OpenApprovalDetail
			// shows its "deleted" message.
			string id = "";
			string status = "";
			string createUser = "";
			bool isAssignIdOpen = false;
			bool isMyProcInst = false;
			if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(pkId))
			{
				_view.ShowMessage(ResManager.LoadKDString("未关联单据，或者关联的单据已经被删除!", "002406030017566", SubSystemType.BOS));
				return;
			}

			DynamicObject myTodoData = GetTodoAssignByBill(formId, pkId);
			if (myTodoData != null)
			{
				id = myTodoData["FASSIGNID"].ToString();
				status = "0";
				isAssignIdOpen = true;
			}
			else
			{
				DynamicObject procInstData = GetProcInstByBill(formId, pkId);
				if (procInstData != null)
				{
					id = procInstData["FPROCINSTID"].ToString();
					status = procInstData["FSTATUS"].ToString();
					createUser = procInstData["FORIGINATORID"].ToString();
					isMyProcInst = createUser == _view.Context.UserId.ToString();
				}
			}

			OpenApprovalDetail(id, status, isAssignIdOpen, isMyProcInst, parameter, action);
		}

		/// <summary>
		/// 根据assignId打开待办单据详情
		/// </summary>
		/// <param name="assignId"></param>
		/// <param name="parameter"></param>
		/// <param name="action"></param>
		public void OpenApprovalDetailByAssignId(string assignId, Kingdee.BOS.Mobile.MobileShowParameter parameter = null,
			Action<FormResult> action = null)
		{
			// Opens by assignment with its status from the service; the originator flag is always
			// false here.
			string status = MobileServiceHelper.GetAssignStatus(_context, _context.UserId, assignId);
			OpenApprovalDetail(assignId, status, true, false, parameter, action);
		}

		#endregion

        /// <summary>
        /// Builds the form id, primary key and custom-parameter string for a distributed open, in
        /// "key@value;" pairs. For id A1 with no prior string the result is
        /// "fromDistribute@true;AssignId@A1;"; a prior "x@1;" becomes
        /// "x@1;fromDistribute@true;AssignId@A1;". A PassRoundMessageId entry appends a messageId
        /// pair and switches to the pass-round detail form; pkId falls back to the given id.
        /// </summary>
        public JSONObject GetDistributionParameter(string assignIDOrInstid, string custparamStr)
        {
            JSONObject result = new JSONObject();
            bool isPassRoundMsg = false;
            custparamStr = ObjectUtils.IsNullOrEmptyOrWhiteSpace(custparamStr) ? "" : custparamStr;
            Dictionary<string, string> custParamKv = MobWorkflowBillDetailProvider.GetCustParamDict(custparamStr);
            string passRoundMsgCustParam = string.Empty;
            string passRoundMessageId;
            if (custParamKv.Count > 0 && custParamKv.ContainsKey("PassRoundMessageId") && custParamKv.TryGetValue("PassRoundMessageId", out passRoundMessageId))
            {
                passRoundMsgCustParam = String.Format("messageId{0}{1};", '@', passRoundMessageId);
                isPassRoundMsg = true;
            }
            string billDetailFormId = BillDetailUtils.GetBillDetailFormId(_context, assignIDOrInstid, out string pkId);
            string custParam = String.Format("fromDistribute{0}true;AssignId{0}{1};{2}", '@', assignIDOrInstid, passRoundMsgCustParam);
            // Existing parameters have their trailing semicolons trimmed and exactly one re-added
            // before the new pairs, so no empty pair appears between them.
            result["custparam"] = string.IsNullOrWhiteSpace(custparamStr) ? custParam : custparamStr.TrimEnd(';') + ";" + custParam;
            if (isPassRoundMsg)
            {
                billDetailFormId = "MOB_WFPassRoundDetail";
            }
            result["pkId"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkId) ? assignIDOrInstid : pkId;
            result["formId"] = billDetailFormId;
            return result;
        }

		/// <summary>
		/// 打开待办单据详情
		/// </summary>
		/// <param name="id"></param>
		/// <param name="status"></param>
		/// <param name="isAssignIdOpen"></param>
		/// <param name="isMyProcInst">当前人是流程实例发起人</param>
		/// <param name="parameter"></param>
		/// <param name="action"></param>
		public void OpenApprovalDetail(string id,
			string status,
			bool isAssignIdOpen,
			bool isMyProcInst,
			Kingdee.BOS.Mobile.MobileShowParameter parameter = null,
			Action<FormResult> action = null)
		{
			// Opens the detail view through _view in view-only status. An assignment id uses the
			// detail form for that assignment, or the pass-round form when isPassRoundMsg is "1";
			// an instance id uses the instance's detail form. Both routes set the primary key, the
			// parent page and the list form that GetListFormId picks.
			string detailPkId = "";
			if (parameter == null)
				parameter = new Kingdee.BOS.Mobile.MobileShowParameter();
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(id))
			{
				_view.ShowMessage(ResManager.LoadKDString("流程已删除，请忽略", "00215573030031887", SubSystemType.BOS));
				return;
			}

			string detailFormId;
			//assignid打开 ：打开的时候显示明细
			if (isAssignIdOpen)
			{
				parameter.CustomParams["AssignId"] = id;
				detailFormId = BillDetailUtils.GetNewBillDetailFormId(_context, id, out detailPkId);
				if (parameter.CustomParams.ContainsKey("isPassRoundMsg") && parameter.CustomParams["isPassRoundMsg"] == "1")
				{
					parameter.FormId = "MOB_WFPassRoundDetail";
				}
				else
				{
					parameter.FormId = detailFormId;
				}
			}
			else//instid打开，打开的时候不显示明细
			{
				parameter.CustomParams["InstId"] = id;
				parameter.FormId = BillDetailUtils.GetNewBillDetailFormIdByInstId(this._context, id, out detailPkId);

			}
			string listFormId = GetListFormId(isAssignIdOpen, isMyProcInst, status);

			parameter.ParentPageId = this._view.PageId;

			parameter.PKey = detailPkId;
			parameter.SyncCallBackAction = false;
			parameter.Status = OperationStatus.VIEW;

			parameter.CustomParams["ListFormId"] = listFormId;
			_view.ShowForm(parameter, action);
		}

		/// <summary>
		/// 返回实际打开详情参数
		/// </summary>
		/// <param name="assignIDOrInstid"></param>
		/// <param name="isAssignIdOpen"></param>
		/// <returns></returns>
		public JSONObject GetApprovalDetailRealParameters(string assignIDOrInstid, bool isAssignIdOpen)
		{
			// Returns the values OpenApprovalDetail would use, as JSON, without opening anything.
			// An assignment id passes through with an empty status. An instance id prefers the
			// user's pending task, reading status from the assignment row, then the instance
			// itself; when neither exists pkId and status stay empty and the running list is
			// chosen.
			string pkId = "";
			string status = "";
			bool isMyProcInst = false;
			JSONObject result = new JSONObject();
			if (isAssignIdOpen)
			{
				pkId = assignIDOrInstid;
				status = "";
			}
			else
			{
				//判断是否有待办任务，优先显示为待办任务
				DynamicObject myTodoData = GetTodoAssignByInstid(assignIDOrInstid);
				if (myTodoData != null)
				{
					pkId = Convert.ToString(myTodoData["FASSIGNID"]);
					status = myTodoData["FSTATUS"].ToString();
					isAssignIdOpen = true;
				}
				else
				{
					//无待办任务，判断是否有流程实例
					DynamicObject procInstListData = GetProcInstByInstId(assignIDOrInstid);
					if (procInstListData != null)
					{
						pkId = assignIDOrInstid;
						status = procInstListData["FSTATUS"].ToString();
						string createuser = procInstListData["FORIGINATORID"].ToString();
						isMyProcInst = createuser == _context.UserId.ToString();
					}
				}
			}
			string listFormId = GetListFormId(isAssignIdOpen, isMyProcInst, status);
			result.Put("ListFormId", listFormId);
			result.Put("pkId", pkId);
			result.Put("status", status);
			result.Put("isMyProcInst", isMyProcInst);
			result.Put("isAssignIdOpen", isAssignIdOpen);
			return result;
		}

		#region 审批流，根据格式信息返回不同的打开详情

		/// <summary>
		/// 通过消息ID获取消息，messageId为 空或者null 查询单个对象会报错的 FMESSAGEID = null
		/// </summary>
		/// <param name="messageId"></param>
		/// <returns></returns>
		private DynamicObject GetMessageById(string messageId)
		{
			// The left join keeps messages with no pass-round row, whose FLINKID is then null;
			// only the first matching row is returned, or null when none.
			string sqlText =
				$@"SELECT FPROCINSTID,FOBJECTTYPEID,FKEYVALUE,FLINKID FROM T_WF_MESSAGE LEFT JOIN T_WF_PASSROUNDMSG ON T_WF_MESSAGE.FMESSAGEID=T_WF_PASSROUNDMSG.FMESSAGEID WHERE T_WF_MESSAGE.FMESSAGEID=@FMESSAGEID";
			DynamicObjectCollection dataList = DBServiceHelper.ExecuteDynamicObject(_context, sqlText, null, null,
				CommandType.Text, new SqlParam("@FMESSAGEID", KDDbType.AnsiString, messageId));
			if (ListUtils.IsEmpty(dataList))
			{
				return null;
			}
			else
			{
				return dataList[0];
			}
		}

		/// <summary>
		/// 通过单据信息或者去该单据的工作流实例，可能多个
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="pkValue"></param>
		/// <returns></returns>
		private DynamicObject GetProcInstByBill(string formId, string pkValue)
		{
			// A bill can have several process instances; ordering by creation time descending
			// makes the newest one the row returned.
			string sqlText = $@"SELECT PIBI.FPROCINSTID,PROCINST.FSTATUS,FORIGINATORID FROM V_WF_PIBIMAPALL PIBI
                    INNER JOIN V_WF_PROCINSTMG PROCINST ON PIBI.FPROCINSTID = PROCINST.FPROCINSTID
                    WHERE FOBJECTTYPEID = @FOBJECTTYPEID AND FKEYVALUE = @FKEYVALUE
                    ORDER BY PROCINST.FCREATETIME DESC";

			DynamicObjectCollection dataList = DBServiceHelper.ExecuteDynamicObject(_context, sqlText, null, null,
				CommandType.Text,
				new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, formId),
				new SqlParam("@FKEYVALUE", KDDbType.AnsiString, pkValue));
			if (ListUtils.IsEmpty(dataList))
			{
				return null;
			}
			else
			{
				return dataList[0];
			}
		}

		/// <summary>
		/// 通过instId 获取实例相关信息
		/// </summary>
		/// <param name="instId"></param>
		/// <returns></returns>
		private DynamicObject GetProcInstByInstId(string instId)
		{
			// Returns the instance's status and originator, or null when the instance is not
			// found.
			string sqlText = $@"SELECT  FSTATUS,FORIGINATORID FROM V_WF_PROCINSTMG WHERE FPROCINSTID=@FPROCINSTID";
			DynamicObjectCollection dataList = DBServiceHelper.ExecuteDynamicObject(_context, sqlText, null, null,
				CommandType.Text,
				new SqlParam("@FPROCINSTID", KDDbType.AnsiString, instId));
			if (ListUtils.IsEmpty(dataList))
			{
				return null;
			}
			else
			{
				return dataList[0];
			}
		}

		/// <summary>
		/// 按单据获取代办任务
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="pkValue"></param>
		/// <returns></returns>
		private DynamicObject GetTodoAssignByBill(string formId, string pkValue)
		{
			// Returns the current user's newest assignment on the bill, with the user id bound as
			// a string parameter, or null.
			string sqlText =
				$@"SELECT FASSIGNID FROM V_WF_ASSIGN WHERE FOBJECTTYPEID=@FOBJECTTYPEID AND FKEYVALUE=@FKEYVALUE AND FRECEIVERID=@FRECEIVERID ORDER BY FCREATETIME DESC";
			DynamicObjectCollection dataList = DBServiceHelper.ExecuteDynamicObject(_context, sqlText, null, null,
				CommandType.Text,
				new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, formId),
				new SqlParam("@FKEYVALUE", KDDbType.AnsiString, pkValue),
				new SqlParam("@FRECEIVERID", KDDbType.AnsiString, _context.UserId)
			);
			if (ListUtils.IsEmpty(dataList))
			{
				return null;
			}
			else
			{
				return dataList[0];
			}
		}

		/// <summary>
		/// 按流程实例获取代办任务
		/// </summary>
		/// <param name="instId"></param>
		/// <returns></returns>
		private DynamicObject GetTodoAssignByInstid(string instId)
		{
			// Finds the current user's newest open task in the instance: assignment, activity
			// instance and instance at the status codes shown, and either no approval item for
			// this receiver yet or one still at status '0'. The left join on the receiver lets
			// tasks not yet opened count as pending.
			string sqlText =
				$@"SELECT T_WF_ASSIGN.FASSIGNID,T_WF_RECEIVER.FRECEIVERID,T_WF_ASSIGN.FSTATUS FROM T_WF_ASSIGN 
                           INNER JOIN T_WF_RECEIVER ON T_WF_ASSIGN.FASSIGNID = T_WF_RECEIVER.FASSIGNID 
                           INNER JOIN T_WF_PROCINST  ON T_WF_ASSIGN.FPROCINSTID = T_WF_PROCINST.FPROCINSTID 
                           INNER JOIN T_WF_ACTINST ON T_WF_ASSIGN.FACTINSTID = T_WF_ACTINST.FACTINSTID 
                           INNER JOIN T_WF_APPROVALASSIGN ON T_WF_ASSIGN.FASSIGNID = T_WF_APPROVALASSIGN.FASSIGNID 
                           INNER JOIN T_WF_TEMPLATE ON T_WF_TEMPLATE.FTMPID = T_WF_PROCINST.FTMPID 
                           LEFT OUTER JOIN T_WF_APPROVALITEM ON (T_WF_APPROVALASSIGN.FAPPROVALASSIGNID = T_WF_APPROVALITEM.FAPPROVALASSIGNID 
                           AND T_WF_RECEIVER.FRECEIVERID = T_WF_APPROVALITEM.FRECEIVERID)  
                           WHERE (((T_WF_ASSIGN.FSTATUS = '0' AND T_WF_ACTINST.FSTATUS = '2') AND T_WF_PROCINST.FSTATUS = '2') 
                           AND ((T_WF_APPROVALITEM.FAPPROVALITEMID IS NULL) OR T_WF_APPROVALITEM.FSTATUS = '0')) 
                           AND  T_WF_PROCINST.FPROCINSTID=@FPROCINSTID AND T_WF_RECEIVER.FRECEIVERID=@FRECEIVERID ORDER BY T_WF_ASSIGN.FCREATETIME DESC";
			DynamicObjectCollection dataList = DBServiceHelper.ExecuteDynamicObject(_context, sqlText, null, null,
				CommandType.Text,
				new SqlParam("@FPROCINSTID", KDDbType.AnsiString, instId),
				new SqlParam("@FRECEIVERID", KDDbType.AnsiString, _context.UserId)
			);
			if (ListUtils.IsEmpty(dataList))
			{
				return null;
			}
			else
			{
				return dataList[0];
			}
		}

		/// <summary>
		/// 按任务所在流程实例获取代办任务
		/// </summary>
		/// <param name="assignId"></param>
		/// <returns></returns>
		private DynamicObject GetTodoAssignByAssignId(string assignId)
		{
			// Same pending-task conditions as GetTodoAssignByInstid, but the instance is found
			// through any assignment: the EXISTS matches rows in the same instance as the given
			// assignment.
			string sqlText =
				$@"SELECT T_WF_ASSIGN.FASSIGNID,T_WF_RECEIVER.FRECEIVERID,T_WF_ASSIGN.FSTATUS  FROM T_WF_ASSIGN 
                           INNER JOIN T_WF_RECEIVER ON T_WF_ASSIGN.FASSIGNID = T_WF_RECEIVER.FASSIGNID 
                           INNER JOIN T_WF_PROCINST  ON T_WF_ASSIGN.FPROCINSTID = T_WF_PROCINST.FPROCINSTID 
                           INNER JOIN T_WF_ACTINST ON T_WF_ASSIGN.FACTINSTID = T_WF_ACTINST.FACTINSTID 
                           INNER JOIN T_WF_APPROVALASSIGN ON T_WF_ASSIGN.FASSIGNID = T_WF_APPROVALASSIGN.FASSIGNID 
                           INNER JOIN T_WF_TEMPLATE ON T_WF_TEMPLATE.FTMPID = T_WF_PROCINST.FTMPID 
                           LEFT OUTER JOIN T_WF_APPROVALITEM ON (T_WF_APPROVALASSIGN.FAPPROVALASSIGNID = T_WF_APPROVALITEM.FAPPROVALASSIGNID 
                           AND T_WF_RECEIVER.FRECEIVERID = T_WF_APPROVALITEM.FRECEIVERID)  
                           WHERE (((T_WF_ASSIGN.FSTATUS = '0' AND T_WF_ACTINST.FSTATUS = '2') AND T_WF_PROCINST.FSTATUS = '2') 
                           AND ((T_WF_APPROVALITEM.FAPPROVALITEMID IS NULL) OR T_WF_APPROVALITEM.FSTATUS = '0')) 
                           AND EXISTS(SELECT 1 FROM T_WF_ASSIGN WHERE FASSIGNID=@FASSIGNID AND  FPROCINSTID = T_WF_PROCINST.FPROCINSTID )
                           AND T_WF_RECEIVER.FRECEIVERID=@FRECEIVERID ORDER BY T_WF_ASSIGN.FCREATETIME DESC";
			DynamicObjectCollection dataList = DBServiceHelper.ExecuteDynamicObject(_context, sqlText, null, null,
				CommandType.Text,
				new SqlParam("@FASSIGNID", KDDbType.AnsiString, assignId),
				new SqlParam("@FRECEIVERID", KDDbType.AnsiString, _context.UserId)
			);
			if (ListUtils.IsEmpty(dataList))
			{
				return null;
			}
			else
			{
				return dataList[0];
			}
		}

		/// <summary>
		/// 当前人是否有我的已阅记录
		/// </summary>
		/// <param name="assignId"></param>
		/// <returns></returns>
		private bool IsExistMyDoneAssign(string assignId)
		{
			// True when the history view holds at least one row for this assignment and the
			// current user as receiver.
			string sqlText =
				$@"SELECT COUNT(1)  FROM V_WF_ASSIGNHIS WHERE FASSIGNID=@FASSIGNID AND FRECEIVERID=@FRECEIVERID";
			int count = DBServiceHelper.ExecuteScalar<int>(_context, sqlText, 0,
				new SqlParam("@FASSIGNID", KDDbType.AnsiString, assignId),
				new SqlParam("@FRECEIVERID", KDDbType.AnsiString, _context.UserId)
			);
			return count > 0;
		}

		/// <summary>
		/// Picks the list form the detail returns to. Opened by assignment: status "1" gives
		/// MOB_WFDoneList and anything else MOB_WFTodoList. Opened by instance: "1" or "4" gives
		/// MOB_WFCompletedList and anything else MOB_WFRunningList. isMyProcInst does not change
		/// the choice.
		/// </summary>
		private string GetListFormId(bool isAssignIdOpen, bool isMyProcInst, string status)
		{
			string listFormId = "";
			if (isAssignIdOpen)
			{
				if (status == "1")
				{
					listFormId = "MOB_WFDoneList";
				}
				else
				{
					listFormId = "MOB_WFTodoList";
				}
			}
			else
			{
				if (status == "1" || status == "4")
				{
					listFormId = "MOB_WFCompletedList";
				}
				else
				{
					listFormId = "MOB_WFRunningList";
				}
			}

			return listFormId;
		}

		#endregion

		#region 审批流，撤销

		/// <summary>
		/// Only a Running instance can be cancelled, compared case-insensitively with the enum
		/// name. For pkValueType "AssignId" or "InstId" with a non-blank id the cancel service
		/// decides; any other type, or a blank id, returns true.
		/// </summary>
		internal bool CanCancelAssign(string procInstStatus, string assignId, string instId, string pkValueType)
		{
			if (!StringUtils.EqualsIgnoreCase(procInstStatus, Engine.ProcessStateType.Running.ToString()))
				return false;
			if (pkValueType == "AssignId" && !String.IsNullOrWhiteSpace(assignId))
				return CanCancelAssignByAssign(assignId);
			if (pkValueType == "InstId" && !String.IsNullOrWhiteSpace(instId))
				return CanCancelAssignByProcInst(instId);
			return true;
		}

		private bool CanCancelAssignByProcInst(string instId)
		{
			GetCancelAssignsArgs cancelAssignsArgs;
			return CanCancelAssignByProcInst(instId, out cancelAssignsArgs);
		}

		/// <summary>
		/// True when the cancel service lists at least one cancellable assignment for the instance;
		/// the filled arguments are returned through the out parameter.
		/// </summary>
		private bool CanCancelAssignByProcInst(string instId, out GetCancelAssignsArgs cancelAssignsArgs)
		{
			cancelAssignsArgs = new GetCancelAssignsArgs();
			cancelAssignsArgs.GetByProcessInstance(instId);
			AssignmentServiceHelper.GetCancelAssigns(_context, cancelAssignsArgs);
			return cancelAssignsArgs.ProcInstCanCancelAssigns.Count > 0;
		}

		private bool CanCancelAssignByAssign(string assignId)
		{
			GetCancelAssignsArgs cancelAssignsArgs;
			return CanCancelAssignByAssign(assignId, out cancelAssignsArgs);
		}

		/// <summary>
		/// Same check keyed by assignment id rather than instance id.
		/// </summary>
		private bool CanCancelAssignByAssign(string assignId, out GetCancelAssignsArgs cancelAssignsArgs)
		{
			cancelAssignsArgs = new GetCancelAssignsArgs();
			cancelAssignsArgs.GetByAssign(assignId);
			AssignmentServiceHelper.GetCancelAssigns(_context, cancelAssignsArgs);
			return cancelAssignsArgs.ProcInstCanCancelAssigns.Count > 0;
		}

		#endregion

		#region 审批详情,附件操作

		/// <summary>
		/// Reads the per-entry attachment map under "EntryDataDict"; a missing value or one of
		/// another type yields a new empty map, never null.
		/// </summary>
		internal ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> GetEntryAttachmentDict(
			JSONObject attachmentJson)
		{
			attachmentJson.TryGetValue("EntryDataDict", null, out object entryDataDict);
			var entryAttDict = entryDataDict as ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> ?? new ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>>();
			return entryAttDict;
		}

		internal void CreateAttachmentItemToList(JSONArray data, List<JSONObject> imgList, List<JSONObject> fileList,
			Dictionary<string, JSONObject> attachmentDict)
		{
			CreateAttachmentItemToList(data, imgList, fileList, attachmentDict, out string _);
		}

		/// <summary>
		/// Splits attachment JSON into images and other files. "a.b.PDF" gives extension ".PDF" and
		/// type "PDF"; ".env" has its dot at 0, so the extension is empty and it is never an image;
		/// "README" gives both empty. Images with an id get a handler URL carrying the database id
		/// and add "id," to imgIds, for example "11,22,"; images without an id are dropped. Other
		/// files go to fileList and attachmentDict keyed by id.
		/// </summary>
		internal void CreateAttachmentItemToList(JSONArray data, List<JSONObject> imgList, List<JSONObject> fileList,
			Dictionary<string, JSONObject> attachmentDict, out string imgIds)
		{
			imgIds = string.Empty;
			if (data == null || data.Count == 0)
				return;
			foreach (var item in data)
			{
				var line = (JSONObject)item;
				if (line == null)
					continue;
				var fileName = line.ContainsKey("AttName") ? line["AttName"].ToString() : string.Empty;
				var attId = line.ContainsKey("AttID") ? line["AttID"].ToString() : string.Empty;
				var size = line.ContainsKey("AttSize") ? line["AttSize"].ToString() : string.Empty;
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
					continue;

				var lastDotIndex = fileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
				var extDotName = lastDotIndex < 1 ? string.Empty : fileName.Substring(lastDotIndex);
				var startIndex = lastDotIndex + 1;
				var fileType = (startIndex > 0 && startIndex < fileName.Length)
					? fileName.Substring(startIndex).ToUpper()
					: string.Empty;

				var jTmp = new JSONObject();
				jTmp["attID"] = attId;
				if (AttachmentWrapper.IsImage(extDotName))
				{
					if (!string.IsNullOrWhiteSpace(attId))
					{
						//修改为 dbid 参数，添加到json对象中，前台调用 XMobileAttachmentHandler.ashx 的时候就无需带dbid了
						var dbId = this._context?.DBId ?? string.Empty;
						imgIds += attId + ",";
						var jTmpImg = new JSONObject();
						jTmpImg["attid"] = attId;
						jTmpImg["height"] = 100;
						jTmpImg["width"] = 100;
						jTmpImg["name"] = fileName;
						jTmpImg["extdoc"] = fileType;
						jTmpImg["url"] = $"../xmobile/XMobileAttachmentHandler.ashx?method=goImageURL&attid={attId}&dbid={dbId}";
						imgList.Add(jTmpImg);
					}
				}
				else
				{
					jTmp["name"] = fileName;
					jTmp["type"] = fileType;
					jTmp["size"] = size;

					if (fileList != null)
					{
						fileList.Add(jTmp);
					}

					if (attachmentDict != null)
					{
						attachmentDict[attId] = jTmp;
					}
				}
			}
		}

		/// <summary>
		/// Returns the attachment JSON for a bill by assignment or instance, or null when the file
		/// list is not permitted or the key is blank. Merged display fetches one flat list; split
		/// display fetches per-entry lists and replaces entryAttachmentDict through the ref
		/// argument.
		/// </summary>
		internal JSONObject GetAttachment(Context context, string pkValue, bool isInstId, JSONObject billDetail,
			ref ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> entryAttachmentDict)
		{
			JSONObject attachmentJson;
			var isFileMergeDisplay = MobWorkflowBillDetailProvider.GetFileListPermissionPassed(billDetail);
			// 无权限
			if (!isFileMergeDisplay || string.IsNullOrWhiteSpace(pkValue))
			{
				return null;
			}

			var fileSplitter = IsFileMergeDisplay(billDetail);
			if (isInstId)
			{
				if (fileSplitter)
				{
					attachmentJson = MobileServiceHelper.GetAttachmentListByInstId(context, pkValue);
				}
				else
				{
					attachmentJson = MobileServiceHelper.GetEntryAttachmentListByInstId(context, pkValue);
					entryAttachmentDict = GetEntryAttachmentDict(attachmentJson);
				}
			}
			else
			{
				if (fileSplitter)
				{
					attachmentJson = MobileServiceHelper.GetAttachmentList(context, pkValue);
				}
				else
				{
					attachmentJson = MobileServiceHelper.GetEntryAttachmentList(context, pkValue);
					entryAttachmentDict = GetEntryAttachmentDict(attachmentJson);
				}
			}

			return attachmentJson;
		}

		/// <summary>
		/// Reads IsFileMergeDisplay from the bill detail, defaulting to true when the detail is
		/// null or the key is absent.
		/// </summary>
		private bool IsFileMergeDisplay(JSONObject billDetail)
		{
			var isFileMergeDisplay = true;
			if (billDetail != null)
			{
				billDetail.TryGetValue("IsFileMergeDisplay", true, out isFileMergeDisplay);
			}

			return isFileMergeDisplay;
		}

		/// <summary>
		/// Same as GetAttachment but keyed by form id and bill key; returns null when the context,
		/// form id or key is missing or the file list is not permitted.
		/// </summary>
		internal JSONObject GetAttachmentByKeyValue(Context context, JSONObject billDetail, string billFormId,
			string keyValue, ref ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> entryAttachmentDict)
		{
			if (context == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billFormId) ||
			    ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyValue))
			{
				return null;
			}

			var isFileMergeDisplay = MobWorkflowBillDetailProvider.GetFileListPermissionPassed(billDetail);
			// 无权限
			if (!isFileMergeDisplay)
			{
				return null;
			}

			bool fileSplitter = IsFileMergeDisplay(billDetail);
			if (fileSplitter)
			{
				return MobileServiceHelper.GetAttachmentListByFormId(context, billFormId, keyValue);
			}
			else
			{
				var attachment = MobileServiceHelper.GetEntryAttachmentListByFormId(context, billFormId, keyValue);
				entryAttachmentDict = GetEntryAttachmentDict(attachment);
				return attachment;
			}
		}

		/// <summary>
		/// Puts on the receiver JSON the attachments this receiver uploaded on the assignment: only
		/// the first id in the comma-separated list is used, and rows must match both assignment
		/// and creator, case-insensitively. Empty receivers leave the JSON unchanged.
		/// </summary>
		internal void GetReceiverAttachment(Context context, string assignId, string receivers,
			DynamicObjectCollection attachments, JSONObject receiver, Dictionary<string, JSONObject> attachmentDict)
		{
			if (StringUtils.IsEmpty(receivers))
				return;
			var userId = receivers.Split(',').FirstOrDefault();
			DynamicObject[] myAttList = attachments == null
				? new DynamicObject[0]
				: attachments.Where(m =>
					StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m["FAssignId"]), assignId) &&
					StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m["FCreatorId"]), userId)).ToArray();
			List<JSONObject> imgList = new List<JSONObject>();
			List<string> imgIdList = new List<string>();
			List<JSONObject> fileList = new List<JSONObject>();
			GetFlowAttachment(context, myAttList, imgList, imgIdList, fileList, attachmentDict);
			receiver["imgList"] = imgList;
			receiver["imgIdList"] = imgIdList;
			receiver["fileList"] = fileList;
		}

		/// <summary>
		/// Uses only the first action detail's assignment and, unlike GetReceiverAttachment, takes
		/// every attachment on it regardless of creator.
		/// </summary>
		internal void GetFlowItemAttachment(Context context, Kingdee.BOS.Workflow.Models.Chart.ChartActivityInfo info,
			DynamicObjectCollection attachments, JSONObject flowItem, Dictionary<string, JSONObject> attachmentDict)
		{
			if (info.ActionDetails.Count <= 0) return;
			var activity = info.ActionDetails.FirstOrDefault();
			if (activity == null) return;
			var flowAssignId = activity.AssignId;
			DynamicObject[] myAttList = attachments == null
				? new DynamicObject[0]
				: attachments.Where(m =>
					StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m["FAssignId"]), flowAssignId)).ToArray();
			List<JSONObject> imgList = new List<JSONObject>();
			List<string> imgIdList = new List<string>();
			List<JSONObject> fileList = new List<JSONObject>();
			GetFlowAttachment(context, myAttList, imgList, imgIdList, fileList, attachmentDict);
			flowItem["imgList"] = imgList;
			flowItem["imgIdList"] = imgIdList;
			flowItem["fileList"] = fileList;
		}

		/// <summary>
		/// Same name parsing and image rule as CreateAttachmentItemToList, but image ids go into a
		/// list and the URL carries isFlowFile=true. fileList and attachmentDict are written
		/// without null checks, so callers must pass both.
		/// </summary>
		internal void GetFlowAttachment(Context context, DynamicObject[] attachList, List<JSONObject> imgList,
			List<string> imgIdList, List<JSONObject> fileList, Dictionary<string, JSONObject> attachmentDict)
		{
			if (ListUtils.IsEmpty(attachList))
				return;
			foreach (var dyo in attachList)
			{
				var attID = ObjectUtils.Object2String(dyo["FID"]);
				var fileName = ObjectUtils.Object2String(dyo["FATTACHMENTNAME"]);
				var size = ObjectUtils.Object2String(dyo["FATTACHMENTSIZE"]);
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
					continue;
				var lastDotIndex = fileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
				var extDotName = lastDotIndex < 1 ? string.Empty : fileName.Substring(lastDotIndex);
				var startIndex = lastDotIndex + 1;
				var fileType = (startIndex > 0 && startIndex < fileName.Length) ? fileName.Substring(startIndex).ToUpper() : string.Empty;

				var jTmp = new JSONObject();
				jTmp["attID"] = attID;
				if (AttachmentWrapper.IsImage(extDotName))
				{
					if (!StringUtils.IsEmpty(attID))
					{
						//修改为 dbid 参数，添加到json对象中，前台调用 XMobileAttachmentHandler.ashx 的时候就无需带dbid了
						var dbId = context?.DBId ?? string.Empty;
						imgIdList.Add(attID);
						var jTmpImg = new JSONObject();
						jTmpImg["attid"] = attID;
						jTmpImg["height"] = 100;
						jTmpImg["width"] = 100;
						jTmpImg["name"] = fileName;
						jTmpImg["extdoc"] = fileType;
						jTmpImg["url"] = $"../xmobile/XMobileAttachmentHandler.ashx?method=goImageURL&isFlowFile=true&attid={attID}&dbid={dbId}";
						imgList.Add(jTmpImg);
					}
				}
				else
				{
					jTmp["name"] = fileName;
					jTmp["type"] = fileType;
					jTmp["size"] = size;
					fileList.Add(jTmp);
					attachmentDict[attID] = jTmp;
				}
			}
		}

		/// <summary>
		/// Opens an attachment picked on the page. The id must be in attachmentDict, which holds
		/// only non-image files, and must have a type; a file without an extension shows a message
		/// instead. The file-server or database download gets the first try, and the generic
		/// AttachmentWrapper download runs only when that does not handle it.
		/// </summary>
		internal void ExecAttachmentClick(Kingdee.BOS.Mobile.IMobileView view, string attId, bool isFlowFile,
			Dictionary<string, JSONObject> attachmentDict, Dictionary<string, JSONObject> fileDict)
		{
			if (string.IsNullOrWhiteSpace(attId))
				return;
			if (!attachmentDict.TryGetValue(attId, out JSONObject item))
				return;
			string type;
			if (!item.TryGetValue("type", string.Empty, out type) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(type))
			{
				var msg = ResManager.LoadKDString("无法打开没有后缀名的文件", "002406030032973", SubSystemType.BOS);
				view.ShowMessage(msg);
				return;
			}

			if (MobWorkflowBillDetailProvider.IsFileServerOrDbFileDownload(view, item, type, fileDict))
				return;
			var attWrapper = new AttachmentWrapper(view);
			attWrapper.GetAttachment(attId, isFlowFile);
		}

		/// <summary>
		/// Fills the bill header lists from Data.DocHeader.TBillHead, masking values through
		/// ShowMkValue. Fields flagged FHeadKeyField go to the main list and the rest to the other
		/// list, with any passed-in lists cleared first. If none are flagged, the first
		/// maxBillHeadRow fields move to the main list and detailsDisplay becomes true; 7 fields
		/// with a maximum of 5 leave 5 shown and 2 folded.
		/// </summary>
		internal void InitBillHeaderData(JSONObject billDetail, ref JSONArray billHeaderList,
			ref JSONArray billHeaderOtherList, Dictionary<string, JSONObject> attachmentDict,
			Dictionary<string, JSONObject> fileDict, int maxBillHeadRow, out bool detailsDisplay)
		{
			detailsDisplay = false;
			// Returns with detailsDisplay false and both lists untouched when any level of the
			// header path is absent.
			if (!billDetail.TryGetValue("Data", null, out JSONObject data) ||
			    !data.TryGetValue("DocHeader", null, out JSONObject docHeader) ||
			    !docHeader.TryGetValue("TBillHead", null, out JSONArray tBillHead))
				return;
			if (billHeaderList == null)
				billHeaderList = new JSONArray();
			if (billHeaderOtherList == null)
				billHeaderOtherList = new JSONArray();
			billHeaderList.Clear();
			billHeaderOtherList.Clear();
			foreach (var t in tBillHead)
			{
				var jTmp = new JSONObject();
				if (!(t is JSONObject headItem))
					continue;
				var lstImgList = new List<JSONObject>();
				var lstFileList = new List<JSONObject>();
				bool isHighlight = false;
				bool isMainListSow = false;
				headItem.TryGetValue("Id", string.Empty, out object id);
				headItem.TryGetValue("Key", string.Empty, out string key);
				headItem.TryGetValue("Caption", string.Empty, out object caption);
				headItem.TryGetValue("Value", string.Empty, out object value);
				headItem.TryGetValue("Config", null, out DynamicObject config);
				headItem.TryGetValue("FileType", null, out object fileType);
				headItem.TryGetValue("DbFileList", null, out List<JSONObject> lstDbFileList);
				headItem.TryGetValue("ImgFileIds", null, out List<string> lstImgFileId);
				headItem.TryGetValue("FileFileIds", null, out List<string> lstFileFileId);
				jTmp["id"] = id;
				jTmp["key"] = key;
				jTmp["title"] = caption;
				jTmp["value"] = ShowMkValue(value, key);
				// File fields are resolved from both the file server and the database into image
				// and file lists, which are attached only when non-empty.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileType))
				{
					jTmp["fileType"] = fileType;
					MobWorkflowBillDetailProvider.GetFilesInFileServer(_context, headItem, lstImgList, lstFileList,
						attachmentDict);
					MobWorkflowBillDetailProvider.GetFilesInDataBase(_context, headItem, lstImgList, lstFileList,
						attachmentDict, fileDict);
					if (lstImgList.Count > 0)
					{
						jTmp["imgList"] = lstImgList;
					}

					if (lstFileList.Count > 0)
					{
						jTmp["fileList"] = lstFileList;
					}
				}

				if (headItem.TryGetValue("RichText", string.Empty, out object richText))
				{
					jTmp["richText"] = richText;
				}

				if (headItem.TryGetValue("LargeText", string.Empty, out object largeText))
				{
					jTmp["largeText"] = largeText;
				}

				if (config != null)
				{
					isHighlight = Convert.ToBoolean(config["FHighlight"]);
					isMainListSow = Convert.ToBoolean(config["FHeadKeyField"]);
				}

				jTmp["isHighlight"] = isHighlight;
				if (isMainListSow)
				{
					billHeaderList.Add(jTmp);
				}
				else
				{
					billHeaderOtherList.Add(jTmp);
				}
			}

			if (billHeaderList.Count == 0 && billHeaderOtherList.Count > 0)
			{
				detailsDisplay = true;
				var tmpList = new JSONArray();
				for (int i = 0; i < billHeaderOtherList.Count; i++)
				{
					var tObj = billHeaderOtherList[i];
					if (i < maxBillHeadRow)
					{
						billHeaderList.Add(tObj);
					}
					else
					{
						tmpList.Add(tObj);
					}
				}

				billHeaderOtherList = tmpList;
			}

			// When the header did not force folding, the bill detail's own DetailsDisplay setting
			// applies, default false.
			if (!detailsDisplay)
			{
				billDetail.TryGetValue("DetailsDisplay", false, out detailsDisplay);
			}
		}

		/// <summary>
		/// Converts entry rows into the mobile body JSON: a title, row count and key, then per row
		/// the cells with caption and masked text. The masked value is also written back to the
		/// source cell under "_MkValue". Cells with an entry id additionally get their field files
		/// and that row's attachments from entryAttachmentDict, looked up by entryKey.
		/// </summary>
		internal JSONObject GetPageBillBodyJson(JSONArray dataList, string billBodyName, string key, string entryKey,
			Dictionary<string, JSONObject> attachmentDict, Dictionary<string, JSONObject> fileDict,
			ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> entryAttachmentDict)
		{
			var result = new JSONObject();
			int count = dataList.Count;
			result["title"] = billBodyName;
			result["count"] = count;
			result["key"] = key;
			result["entryKey"] = key;
			var lstData = new JSONArray();
			result["data"] = lstData;
			ConcurrentDictionary<string, JSONArray> dicEntryAttachment = null;
			if (entryAttachmentDict != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryKey))
			{
				entryAttachmentDict.TryGetValue(entryKey, out dicEntryAttachment);
			}

			foreach (JSONArray row in dataList)
			{
				if (row == null)
					continue;
				var lstRow = new JSONArray();
				lstData.Add(lstRow);
				foreach (var cell in row)
				{
					var jsonObjectCell = cell as JSONObject;
					if (jsonObjectCell == null)
						continue;
					var jEntryCell = new JSONObject();
					jsonObjectCell.TryGetValue("Name", string.Empty, out string fieldName);
					jsonObjectCell.TryGetValue("Caption", string.Empty, out string fieldCaption);
					jsonObjectCell.TryGetValue("Value", string.Empty, out string fieldValue);
					jsonObjectCell.TryGetValue("Key", string.Empty, out string fieldKey);

					// 反写表头展示的值
					jEntryCell["title"] = fieldCaption;
					object originalData = ShowMkValue(fieldValue, fieldKey);
					jEntryCell["text"] = originalData;
					jsonObjectCell["_MkValue"] = originalData;
					jsonObjectCell.TryGetValue("EntryId", string.Empty, out string entryId);
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryId))
					{
						jEntryCell["entryId"] = entryId;

						jsonObjectCell.TryGetValue("FileList", null, out List<JSONObject> fileList);

						List<JSONObject> lstFile = GetEntryLineFileList(attachmentDict, fileDict, fileList);
						jEntryCell["files"] = lstFile;
						GetEntityRowAttachment(attachmentDict, dicEntryAttachment, entryId, jEntryCell);
					}

					lstRow.Add(jEntryCell);
				}
			}

			return result;
		}

		/// <summary>
		/// Adds a row's attachments only when the entry map holds the row id; otherwise the row
		/// JSON is left without imgList and fileList.
		/// </summary>
		private void GetEntityRowAttachment(Dictionary<string, JSONObject> attachmentDict,
			ConcurrentDictionary<string, JSONArray> entityAttachment, string id, JSONObject lineData)
		{
			if (entityAttachment == null || entityAttachment.Count <= 0 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(id)
			                              || !entityAttachment.TryGetValue(id, out var attachmentData) // 没有附件
			)
			{
				return;
			}

			SetEntityRowAttachment(lineData, attachmentData, attachmentDict);
		}

		/// <summary>
		/// Writes imgList and fileList on the row from its attachment array and registers non-image
		/// files in attachmentDict; an empty array adds nothing.
		/// </summary>
		internal void SetEntityRowAttachment(JSONObject lineData, JSONArray attachmentData,
			Dictionary<string, JSONObject> attachmentDict)
		{
			if (attachmentData == null || attachmentData.Count <= 0)
				return;
			var imgList = new List<JSONObject>();
			var fileList = new List<JSONObject>();
			CreateAttachmentItemToList(attachmentData, imgList, fileList, attachmentDict);
			lineData["imgList"] = imgList;
			lineData["fileList"] = fileList;
		}

		/// <summary>
		/// Builds one JSON entry per file field on the row, with key, title and the images and
		/// files found on the file server and in the database; an empty list comes back for null
		/// input.
		/// </summary>
		internal List<JSONObject> GetEntryLineFileList(Dictionary<string, JSONObject> attachmentDict,
			Dictionary<string, JSONObject> fileDict, List<JSONObject> fieldFileList)
		{
			List<JSONObject> lstFile = new List<JSONObject>();
			if (fieldFileList != null)
			{
				for (int i = 0; i < fieldFileList.Count; i++)
				{
					List<JSONObject> lstImgList = new List<JSONObject>();
					List<JSONObject> lstFileList = new List<JSONObject>();
					JSONObject jFile = new JSONObject();
					JSONObject attItem = fieldFileList[i];

					attItem.TryGetValue("Key", string.Empty, out string attKey);
					jFile["key"] = attKey;
					attItem.TryGetValue("Name", string.Empty, out string attName);
					jFile["title"] = attName;

					attItem.TryGetValue("DbFileList", null, out List<JSONObject> lstDbFileList);
					attItem.TryGetValue("ImgFileIds", null, out List<string> lstImgFileId);
					attItem.TryGetValue("FileFileIds", null, out List<string> lstFileFileId);
					MobWorkflowBillDetailProvider.GetFilesInFileServer(_context, attItem, lstImgList, lstFileList,
						attachmentDict);
					MobWorkflowBillDetailProvider.GetFilesInDataBase(_context, attItem, lstImgList, lstFileList,
						attachmentDict, fileDict);
					if (lstImgList.Count > 0)
					{
						jFile["imgList"] = lstImgList;
					}

					if (lstFileList.Count > 0)
					{
						jFile["fileList"] = lstFileList;
					}

					lstFile.Add(jFile);
				}
			}

			return lstFile;
		}

		/// <summary>
		/// 设置反馈菜单的未读角标
		/// </summary>
		/// <param name="view">IMobileView</param>
		/// <param name="ctlKey">反馈所在组件key值，默认布局中的组件key值</param>
		/// <param name="procInstId">流程实例id</param>
		/// <param name="tabMenuList">tab菜单</param>
		/// <param name="item"></param>
		public void SetFeedbackMenu(Kingdee.BOS.Mobile.IMobileView view, List<Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu.BaseTabMenu> tabMenuList,
			Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu.BaseTabMenu item, string procInstId, string ctlKey = "FTabMenuField")
		{
			// Old clients cannot show badges, so the icon is cleared and the whole tab menu is
			// serialised back into the control's value.
			if (view == null || tabMenuList == null || item == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(procInstId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctlKey))
				return;
			bool isNewClient = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewClient();
			if (!isNewClient)
			{
				item.Icon = string.Empty;
				string value = Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu.BaseMenuManager.ParseToString(tabMenuList);
				view.GetControl(ctlKey).SetCustomPropertyValue("value", value);
				return;
			}
			// 获取用户未读数量
			long count = ProcManageServiceHelper.GetDiscussUnReadCount(view.Context, procInstId);
			JSONArray tabMenus = new JSONArray();
			JSONObject jsonObject = new JSONObject();
			jsonObject.Put("key", "FFeedback");
			//是否展示未读角标 bool
			jsonObject.Put("badge", count > 0);
			//badge标记消息内容，若为空不展示 String
			if (count > 0)
			{
				jsonObject.Put("badgeContent", count > 99 ? "99+" : count.ToString());
			}
			else//有反馈时展示 ： 反馈(1)
			{
				count = ProcManageServiceHelper.GetDiscussCount(view.Context, procInstId);
				if (count > 0)
				{
					string name = string.Format("{0}({1})", new LocaleValue(ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.BOS)), count > 99 ? "99+" : count.ToString());
					jsonObject.Put("name", name);
				}
			}
			tabMenus.Add(jsonObject);
			view.GetControl(ctlKey).SetCustomPropertyValue("buttonMenusProp", tabMenus);
		}

		#endregion

		#region 移动端审批详情展示MK值,以及MK值用量计数逻辑
		// 判定移动端单据字段是否 需要展示 ：添加 type 移动端类型参数
		public object ShowMkValue(object inputData, string fieldKey, CvpMkShowType showType = CvpMkShowType.MOB)
		{
			// Returns the value to show for a field, masked when required. The input comes back
			// unchanged when there is no helper, the input is empty, the field is marked to show
			// masked data while IsShowMkValue is off (&& binds first), or the field needs no mask.
			// Otherwise the helper's value is returned, and the counter grows when it differs and
			// either side is non-blank.
			if (_cvpMkHelper == null)
				return inputData;

			if (ObjectUtils.IsNullOrEmpty(inputData) || !IsShowMkValue && _cvpMkHelper.IsShowMskData(fieldKey, showType) || !_cvpMkHelper.IsNeedMk(fieldKey, showType))
				return inputData;

			// 获取字段MK值
			object MkValue = _cvpMkHelper.GetMkValue(inputData, fieldKey, showType);
			if (!inputData.Equals(MkValue))
			{
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(inputData) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(MkValue))
				{
					_cvpMkCount++;
				}
			}
			return MkValue;
		}

		/// <summary>
		/// Creates a fresh MK helper for the form, replacing any earlier one; _cvpMkCount is not
		/// reset, so counts carry over across forms.
		/// </summary>
		public void InitCvpMkScheme(Kingdee.BOS.Context context, string formId)
		{
			_cvpMkHelper = new Kingdee.BOS.Web.Utils.CvpMkHelper(context, formId);
		}

		/// <summary>
		/// The tip shows only when tips are enabled and at least one value has been masked by
		/// ShowMkValue on this provider.
		/// </summary>
		public bool GetMKTipsVisible()
		{
			return this.IsShowMKTips && this._cvpMkCount > 0;
		}
		#endregion
	}
}
