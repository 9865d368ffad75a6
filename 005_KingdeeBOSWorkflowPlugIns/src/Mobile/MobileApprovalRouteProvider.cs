/*
 * Builds the approval-route view of a workflow for a mobile bill page and sends it to client-side
 * script. A LoadRoute entry point fetches the chart path by bill key, assignment id or process
 * instance id, and that lookup also stores the instance status in _procInstAssign. LoadRoutePath
 * then turns the path into one JSON object per node through GetRouteJsonData. Along the way it
 * gathers receiver ids, attachments and e-signature data, and LoadRoutePathInPage packs everything
 * into FlowInfoJson for the page. AllApprovalReceiverIds, ApprovalReceiverDict and AttachmentDict
 * fill up during a build and are not cleared here. Later client requests read AttachmentDict and
 * UserXtPersonDict to open files and show person details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Workflow.PlugIns;
using Kingdee.BOS.Workflow.Runtime;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper.VelvaLia;
namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
	public class MobileApprovalRouteProvider
	{
		/// <summary>
		/// Set only by the constructor. The GetRouterPath methods return null when it is null,
		/// while most other members read View.Context without checking it.
		/// </summary>
		private IMobileView _view = null;

		
		public IMobileView View => this._view;

		public JSONObject Language { set; get; }

		/// <summary>
		/// Filled at the end of GetRouteJsonData and sent as userPhotos by LoadRoutePathInPage, so
		/// it is still null if the route JSON was never built.
		/// </summary>
		private JSONObject _approvalReceiverPhotos = null;

		/// <summary>
		/// Replaced by each LoadRoute entry point and can become null when the route lookup finds
		/// nothing.
		/// </summary>
		public IList<ChartActivityInfo> ApprovalRoutePath = new List<ChartActivityInfo>();

		public IList<JSONObject> ApprovalRouteList = new List<JSONObject>();

		/// <summary>
		/// The same object is reused across loads. GetRouteJsonData writes eSignature and
		/// LoadRoutePathInPage writes the remaining keys, so a second load overwrites those keys
		/// and keeps any it does not rewrite.
		/// </summary>
		public JSONObject FlowInfoJson = new JSONObject();

		/// <summary>
		/// 审批步骤里的接收人
		/// </summary>
		internal IDictionary<int, DynamicObject> UserXtPersonDict = new Dictionary<int, DynamicObject>();

		/// <summary>
		/// Receives the id of each receiver added to any node, duplicates included.
		/// GetAllApprovalReceiverIds removes the duplicates when reading.
		/// </summary>
		internal readonly IList<int> AllApprovalReceiverIds = new List<int>();

		/// <summary>
		/// Keyed by a node's position in the list GetRouteJsonData returns. The value holds the raw
		/// Receivers strings of that node's main action, or of its unfinished actions.
		/// </summary>
		internal readonly IDictionary<int, List<string>> ApprovalReceiverDict = new Dictionary<int, List<string>>();

		/// <summary>
		/// Attachment JSON keyed by file id, filled by the provider attachment calls while the
		/// route is built. ExecAttachmentClick ignores any file id missing from it.
		/// </summary>
		public readonly Dictionary<string, JSONObject> AttachmentDict = new Dictionary<string, JSONObject>();

		/// <summary>
		/// Status row of the process instance, set by GetRouterPathByAssignId or
		/// GetRouterPathByInstId. GetRouteJsonData returns an empty list while it is null, and it
		/// supplies the instance id, state and number.
		/// </summary>
		protected ProcInstAssign _procInstAssign = null;

		private MobileWfUserSettingModel _wfUserSettingModel = null;

		/// <summary>
		/// Loaded on first read for the current user and cached for the provider's lifetime. A null
		/// result is replaced by a default model, so ApprovalRouteSort can always be read.
		/// </summary>
		protected MobileWfUserSettingModel WfUserSettingModel {
			get {
				if (_wfUserSettingModel != null) {
					return _wfUserSettingModel;
				}
				_wfUserSettingModel = MobileServiceHelper.LoadWorkflowUserSettings(View.Context, View.Context.UserId)
					?? new MobileWfUserSettingModel();
				return _wfUserSettingModel;
			}
		}

		private MobileWFProvider _wfProvider = null;

		/// <summary>
		/// Created on first use with the view's context and reused after that.
		/// </summary>
		protected MobileWFProvider WfProvider {
			get {
				return _wfProvider ?? (_wfProvider = new MobileWFProvider(View.Context, View));
			}
		}

		/// <summary>
		/// Language is built at construction from resource strings only, so LoadLanguageInPage can
		/// send it at any time.
		/// </summary>
		public MobileApprovalRouteProvider(IMobileView view)
		{
			this._view = view;
			this.Language = GetLanguage();
		}

		/// <summary>
		/// The status is queried with the version id only when that id is non-empty; otherwise
		/// _procInstAssign keeps whatever it held before. The path itself is always fetched by
		/// assignment id with mode 1.
		/// </summary>
		internal List<ChartActivityInfo> GetRouterPathByAssignId(string assignId)
		{
			if (View == null ||
				ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId)) {
				return null;
			}

			string procInstId, procVersionId;
			AssignmentServiceHelper.GetProcInstIdAndVersionId(View.Context, assignId, out procInstId,
				out procVersionId);
			if (!StringUtils.IsEmpty(procVersionId)) {
				this._procInstAssign = ProcManageServiceHelper.GetProcInstStatus(View.Context, new[] { procVersionId })?.FirstOrDefault();
			}

			return MobileServiceHelper.GetRouterPath(View.Context, assignId, 1);
		}

		/// <summary>
		/// Uses the instance id both for the status query and for the path lookup, which passes
		/// mode 2.
		/// </summary>
		internal List<ChartActivityInfo> GetRouterPathByInstId(string instId)
		{
			if (View == null ||
				ObjectUtils.IsNullOrEmptyOrWhiteSpace(instId)) {
				return null;
			}

			if (!StringUtils.IsEmpty(instId)) {
				var status = ProcManageServiceHelper.GetProcInstStatus(View.Context, new[] { instId });
				this._procInstAssign = status.FirstOrDefault();
			}

			return MobileServiceHelper.GetRouterPath(View.Context, instId, 2);
		}

		/// <summary>
		/// Finds the bill's current process instance. When the id comes back empty the result is
		/// null, and otherwise it delegates so that the instance status is loaded as well.
		/// </summary>
		internal List<ChartActivityInfo> GetRouterPathByKeyValue(string formId, string keyValue)
		{
			if (View == null || keyValue == null) {
				return null;
			}
			string[] msg;
			var procInstId = WorkflowChartServiceHelper.GetCurrentProcInstIdByBill(View.Context, formId, keyValue, out msg);
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(procInstId)) {
				return null;
			}

			return GetRouterPathByInstId(procInstId);
		}

		/// <summary>
		/// Any exception from the lookup is logged and swallowed, leaving an empty JSONObject.
		/// UserXtPersonDict is handed to the lookup together with the ids.
		/// </summary>
		internal JSONObject GetReceiverPhotos(List<int> userIds)
		{
			var receiverPhotos = new JSONObject();
			try {
				receiverPhotos = VelvaLiaAccessServiceHelper.GetPersonImgsByUserIds(View.Context, userIds,
					UserXtPersonDict);
			}
			catch (Exception ex) {
				LoggerWithContext.Error(View.Context, "BOS Mobile", ex.Message, ex);
			}

			return receiverPhotos;
		}

		/// <summary>
		/// Same as the overload below with e-signature turned off.
		/// </summary>
		internal int AddApprovalRouteNodeInfo(List<JSONObject> receivers, int receiverCount,
			ChartActionInfo actionInfo)
		{
			return AddApprovalRouteNodeInfo(receivers, receiverCount, actionInfo, false);
		}

		/// <summary>
		/// Appends one receiver and returns receiverCount plus one, so callers keep a running
		/// count. isEsignature can be true only when the action has a result id. This overload adds
		/// neither consignNames nor attachments.
		/// </summary>
		internal int AddApprovalRouteNodeInfo(List<JSONObject> receivers, int receiverCount,
			ChartActionInfo actionInfo,
			bool useEsignature)
		{
			AddToAllApprovalReceiver(actionInfo.Receivers);
			var receiver = new JSONObject {
				{ "name", actionInfo.ReceiverName },
				{ "id", actionInfo.Receivers },
				{ "actionResultId", actionInfo.ActionResultId },
				{ "actionResult", actionInfo.ActionResult },
				{ "disPosition", actionInfo.DisPosition },
				{ "completeTime", GetCompleteTimeStr(actionInfo.CompleteTime) },
				{ "isEsignature", actionInfo.ActionResultId == null ? false : useEsignature },
				{ "mobileEsignature", actionInfo.MobileEsignature != null? Convert.ToBase64String(actionInfo.MobileEsignature) : string.Empty}
			};
			receivers.Add(receiver);
			receiverCount++;
			return receiverCount;
		}

		/// <summary>
		/// Like the overload above, but adds the consigner text (empty when there are no
		/// consigners). It also lets the provider attach this receiver's uploaded files to the JSON
		/// and to AttachmentDict before the receiver is appended.
		/// </summary>
		internal int AddApprovalRouteNodeInfo(List<JSONObject> receivers, int receiverCount,
			ChartActionInfo actionInfo,
			bool useEsignature,
			DynamicObjectCollection attachments)
		{
			AddToAllApprovalReceiver(actionInfo.Receivers);
			var receiver = new JSONObject {
				{ "name", actionInfo.ReceiverName },
				{ "id", actionInfo.Receivers },
				{ "actionResultId", actionInfo.ActionResultId },
				{ "actionResult", actionInfo.ActionResult },
				{ "disPosition", actionInfo.DisPosition },
				{ "consignNames",
					!StringUtils.IsEmpty(actionInfo.ConsignNames)
						? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.MOB), actionInfo.ConsignNames)
						: string.Empty},
				{ "completeTime", GetCompleteTimeStr(actionInfo.CompleteTime) },
				{ "isEsignature", actionInfo.ActionResultId == null ? false : useEsignature },
				{ "mobileEsignature", actionInfo.MobileEsignature != null? Convert.ToBase64String(actionInfo.MobileEsignature) : string.Empty}
			};
			//审批人上传附件
			WfProvider.GetReceiverAttachment(View.Context, actionInfo.AssignId, actionInfo.Receivers, attachments,
				receiver, AttachmentDict);
			receivers.Add(receiver);
			receiverCount++;
			return receiverCount;
		}

		/// <summary>
		/// Compares against the user's local current time. A time in the current year gives "MM/dd
		/// HH:mm", any other year gives "yyyy/MM/dd HH:mm", and null gives an empty string.
		/// </summary>
		internal string GetCompleteTimeStr(DateTime? dateTime)
		{
			if (dateTime == null) {
				return string.Empty;
			}

			var now = TimeServiceHelper.GetUserDateTime(View.Context);
			if (now.Year != dateTime.Value.Year) {
				return dateTime.Value.ToString("yyyy/MM/dd HH:mm");
			}

			return dateTime.Value.ToString("MM/dd HH:mm");
		}

		/// <summary>
		/// Splits a comma list of user ids. For "12,abc,0,7", the parse of "abc" fails and leaves
		/// 0, so only 12 and 7 are added. Repeated ids are appended again.
		/// </summary>
		internal void AddToAllApprovalReceiver(string receiverList)
		{
			if (string.IsNullOrWhiteSpace(receiverList)) {
				return;
			}

			var idList = receiverList.Split(',');
			int id;
			foreach (var item in idList) {
				int.TryParse(item, out id);
				if (id > 0) {
					this.AllApprovalReceiverIds.Add(id);
				}
			}
		}

		/// <summary>
		/// Returns completed actions for any state except Wait, and an empty list for Wait or a
		/// null node.
		/// </summary>
		internal static List<ChartActionInfo> GetActionDetailsOfCompleted(ChartActivityInfo info)
		{
			if (info != null && info.ActivityStateType != MapStateResult.Wait) {
				return info.ActionDetails.Where(t => t.IsCompleted).ToList();
			}

			return new List<ChartActionInfo>();
		}

		/// <summary>
		/// Returns null rather than an empty list when no receiver was collected. Callers pass that
		/// null on to the photo and signature lookups.
		/// </summary>
		internal List<int> GetAllApprovalReceiverIds()
		{
			if (AllApprovalReceiverIds == null || AllApprovalReceiverIds.Count <= 0) {
				return null;
			}

			return AllApprovalReceiverIds.Distinct().ToList();
		}

		/// <summary>
		/// True only when the node's activity id equals a key in UseEsignatureActIdFowrad. Missing
		/// data on either side gives false.
		/// </summary>
		internal static bool IsUseEsignature(NotePrintEsignatureValidation esignatures, ChartActivityInfo info)
		{
			if (info == null || esignatures == null
				|| ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.ActivityId)
				|| esignatures.UseEsignatureActIdFowrad == null || esignatures.UseEsignatureActIdFowrad.Count < 1) {
				return false;
			}

			return esignatures.UseEsignatureActIdFowrad.Any(item => item.Key.Equals(info.ActivityId));
		}

		/// <summary>
		/// Stores the esignature flag on the receiver at the given position, and does nothing when
		/// the position is beyond the list's count.
		/// </summary>
		internal static void SetReceiverEsignature(List<JSONObject> receivers, int index, bool useEsignature)
		{
			if (receivers.Count < index) {
				return;
			}

			receivers[index]["esignature"] = useEsignature;
		}

		/// <summary>
		/// True when the history table holds a row for the instance. GetRouteJsonData passes this
		/// flag on so attachments are read for a finished or a live instance accordingly.
		/// </summary>
		private bool IsHistory(string procInstId)
		{
			var sql = "SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID";
			return DBServiceHelper.ExecuteScalar<long>(View.Context, sql, 0,
				new SqlParam("FPROCINSTID", KDDbType.AnsiString, procInstId)) == 1;
		}


		/// <summary>
		/// Produces one JSON object per route node, with receivers, result, opinion, date and
		/// attachments. It then loads photos for every collected receiver and e-signature paths. It
		/// needs _procInstAssign from a prior GetRouterPath call.
		/// </summary>
		internal IList<JSONObject> GetRouteJsonData(string formId, string keyValue, IList<ChartActivityInfo> approvalRoutePath)
		{
			var result = new List<JSONObject>();
			if (approvalRoutePath == null || approvalRoutePath.Count == 0 || _procInstAssign == null) {
				return result;
			}

			// Combined with the backward loop below, a path [A,B,C] is emitted as A,B,C under the
			// Desc setting and as C,B,A otherwise.
			if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc) {
				approvalRoutePath = approvalRoutePath.Reverse().ToList();
			}

			var index = 0;

			// Fetched once per build and reused for every node's e-signature check and for the
			// final signature paths.
			var esignatures = ProcManageServiceHelper.GetEsignatureValidationByBillId(View.Context, formId, keyValue);
			var isHistory = IsHistory(_procInstAssign.ProcInstId);
			var attachments = ProcManageServiceHelper.GetFlowAttachment(View.Context, _procInstAssign.ProcInstId, isHistory);
			for (var i = approvalRoutePath.Count - 1; i > -1; i--) {
				var item = approvalRoutePath[i];
				var json = new JSONObject();
				List<JSONObject> receivers = new List<JSONObject>();
				var opinion = "";
				string actionResultId = "";
				string actionResult = "";
				string flowDate = "";
				string flowTime = "";
				var receiverCount = 0;

				DateTime? completeTimeChart = null;

				bool useEsignature = false;
				if (esignatures != null) {
					useEsignature = IsUseEsignature(esignatures, item);
				}

				// Running or finished nodes show their completed actions. Every other state takes
				// the else branch, which lists unfinished receivers first.
				if (item.ActivityStateType == MapStateResult.Run ||
					item.ActivityStateType == MapStateResult.TempRun ||
					item.ActivityStateType == MapStateResult.TempFinish ||
					item.ActivityStateType == MapStateResult.Finish) {
					ChartActionInfo actionInfo = null;
					// Activity id 0 is handled as the submit node: its first action is its only
					// receiver, and the node result is the fixed submitted text.
					if (item.ActivityId == 0) {
						actionInfo = item.ActionDetails[0];
						actionResult = ResManager.LoadKDString("已提交", "002406000001939", SubSystemType.MOB);
						ApprovalReceiverDict[index] = new List<string>() { actionInfo.Receivers };
						AddToAllApprovalReceiver(actionInfo.Receivers);
						var receiver = new JSONObject {
							{ "name", actionInfo.ReceiverName },
							{ "id", actionInfo.Receivers },
							{ "actionResultId", actionInfo.ActionResultId },
							{ "actionResult", actionInfo.ActionResult },
							{ "disPosition", actionInfo.DisPosition },
							{ "consignNames",
								!StringUtils.IsEmpty(actionInfo.ConsignNames)
									? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.MOB), actionInfo.ConsignNames)
									: string.Empty},
							{ "completeTime", GetCompleteTimeStr(actionInfo.CompleteTime) },
							{ "isEsignature", useEsignature },
							{ "mobileEsignature", actionInfo.MobileEsignature != null? Convert.ToBase64String(actionInfo.MobileEsignature) : string.Empty}
						};
						receivers.Add(receiver);

						opinion = actionInfo.DisPosition; // 提交节点只有审批说明可能会有
						actionResultId = actionInfo.ActionResultId;
						receiverCount = receivers.Count;
					}
					else {
						// The main action is the last completed one in original order. Under Desc
						// the list is reversed and firstIndex becomes 0, and because the loop runs
						// backwards it still lands on that same action, only visited last instead
						// of first.
						var actionDetails = GetActionDetailsOfCompleted(item);
						var firstIndex = actionDetails.Count - 1;
						if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc) {
							actionDetails.Reverse();
							firstIndex = 0;
						}

						for (var index1 = actionDetails.Count - 1; index1 >= 0; index1--) {
							if (index1 == firstIndex) {
								actionInfo = actionDetails[index1];
								if (actionInfo == null ||
									(string.IsNullOrWhiteSpace(actionInfo.ActionResult) &&
										string.IsNullOrWhiteSpace(actionInfo.ActionResultId))) {
									// A main action with neither result text nor result id is
									// skipped, so the node keeps an empty result and opinion.
									continue;
								}

								// receivers
								ApprovalReceiverDict[index] = new List<string>() { actionInfo.Receivers };
								AddToAllApprovalReceiver(actionInfo.Receivers);
								var receiver = new JSONObject {
									{ "name", actionInfo.ReceiverName },
									{ "id", actionInfo.Receivers },
									{ "actionResultId", actionInfo.ActionResultId },
									{ "actionResult", actionInfo.ActionResult },
									{ "disPosition", actionInfo.DisPosition },
									{ "consignNames",
										!StringUtils.IsEmpty(actionInfo.ConsignNames)
											? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.MOB), actionInfo.ConsignNames)
											: string.Empty},
									{ "completeTime", GetCompleteTimeStr(actionInfo.CompleteTime) },
									{ "isEsignature", useEsignature },
									{ "mobileEsignature", actionInfo.MobileEsignature != null? Convert.ToBase64String(actionInfo.MobileEsignature) : string.Empty}
								};

								//审批人上传附件
								WfProvider.GetReceiverAttachment(View.Context, actionInfo.AssignId, actionInfo.Receivers,
									attachments,
									receiver, AttachmentDict);

								receivers.Add(receiver);

								// item
								actionResult = !string.IsNullOrWhiteSpace(actionInfo.ActionResult) ? actionInfo.ActionResult : actionInfo.ActionResultId;
								opinion = actionInfo.DisPosition;
								actionResultId = actionInfo.ActionResultId;
								receiverCount = receivers.Count;
							}
							else {
								// The receiver appended by the call sits at this earlier count, so
								// the flag is written onto that entry.
								var preCount = receiverCount;
								receiverCount = AddApprovalRouteNodeInfo(receivers, receiverCount, actionDetails[index1], useEsignature, attachments);
								SetReceiverEsignature(receivers, preCount, useEsignature);
							}
						}
					}

					if (actionInfo != null) {
						completeTimeChart = actionInfo.CompleteTime;
					}
				}
				else {
					// The two filters split the actions completely: an action with no completion
					// and no disposition is unfinished, and every other action is finished.
					var unfinished = item.ActionDetails.Where(t => !t.IsCompleted && ObjectUtils.IsNullOrEmptyOrWhiteSpace(t.DisPosition));
					var finished = item.ActionDetails.Where(t => t.IsCompleted || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(t.DisPosition)).ToArray();
					if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc) {
						finished = finished.Reverse().ToArray();
					}

					var unfinishedList = unfinished as IList<ChartActionInfo> ?? unfinished.ToList();
					if (unfinishedList != null) {
						if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc) {
							unfinishedList = unfinishedList.Reverse().ToList();
						}

						// Stores the raw receiver strings of all unfinished actions for this node
						// position.
						ApprovalReceiverDict[index] = unfinishedList.Select(t => t.Receivers).ToList();
						receivers.AddRange(unfinishedList.Select(t => {
							AddToAllApprovalReceiver(t.Receivers);
							JSONObject receiver = new JSONObject {
								{ "name", t.ReceiverName },
								{ "id", t.Receivers },
								{ "actionResultId", t.ActionResultId },
								{ "actionResult", t.ActionResult },
								{ "disPosition", t.DisPosition },
								{ "consignNames",
									!StringUtils.IsEmpty(t.ConsignNames)
										? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.MOB), t.ConsignNames)
										: string.Empty},
								{ "completeTime", GetCompleteTimeStr(t.CompleteTime) },
								{ "isEsignature", useEsignature },
								{ "mobileEsignature", t.MobileEsignature != null? Convert.ToBase64String(t.MobileEsignature) : string.Empty}
							};
							//审批人上传附件
							WfProvider.GetReceiverAttachment(View.Context, t.AssignId, t.Receivers, attachments,
								receiver, AttachmentDict);
							return receiver;
						}));
						// The count restarts at the number of unfinished receivers, and each
						// finished action appended below adds one.
						receiverCount = unfinishedList.Count;
					}

					for (var index1 = finished.Length - 1; index1 >= 0; index1--) {
						var preCount = receiverCount;
						receiverCount = AddApprovalRouteNodeInfo(receivers, receiverCount, finished[index1], useEsignature, attachments);
						SetReceiverEsignature(receivers, preCount, useEsignature);
					}
				}

				// Finished and waiting nodes that ended with no result get the pending label;
				// running and temporary states keep theirs empty.
				if (item.ActivityStateType != MapStateResult.Run &&
					item.ActivityStateType != MapStateResult.TempRun &&
					item.ActivityStateType != MapStateResult.TempFinish &&
					string.IsNullOrWhiteSpace(actionResult)) {
					actionResult = ResManager.LoadKDString("待处理", "002406030037428", SubSystemType.MOB);
				}

				// When no action supplied a completion time, the node's creation time is used
				// instead, except in running and temporary states.
				if (item.ActivityStateType != MapStateResult.Run &&
					item.ActivityStateType != MapStateResult.TempRun &&
					item.ActivityStateType != MapStateResult.TempFinish &&
					!completeTimeChart.HasValue) {
					completeTimeChart = item.CreateTime;
				}

				if (completeTimeChart.HasValue) {
					flowDate = completeTimeChart.Value.ToString("yyyy-MM-dd");
					flowTime = completeTimeChart.Value.ToString("HH:mm");
				}

				// A count of 0 falls back to the actual receiver list size.
				receiverCount = receiverCount == 0 ? receivers.Count : receiverCount;
				json["receivers"] = receivers;

				json["activityName"] = item.ActivityName;
				json["opinion"] = opinion;
				json["actionResultId"] = actionResultId;
				json["actionResult"] = actionResult;
				json["flowDate"] = flowDate;
				json["flowTime"] = flowTime;
				json["activityState"] = item.ActivityStateType;
				json["receiverCount"] = receiverCount;
				json["activityId"] = item.ActivityId;
				// 节点上传附件
				WfProvider.GetFlowItemAttachment(View.Context, item, attachments, json, AttachmentDict);
				result.Add(json);
				index++;
			}

			// Runs after all nodes, so the photo and signature lookups cover every receiver on the
			// route at once.
			var receiverList = GetAllApprovalReceiverIds();
			_approvalReceiverPhotos = GetReceiverPhotos(receiverList);
			FlowInfoJson["eSignature"] = GetESignatures(View.Context, esignatures, receiverList);
			return result;
		}

		/// <summary>
		/// Returns null when no activity uses e-signature, or when the lookup throws, in which case
		/// the exception is logged. Otherwise it returns image paths keyed by user id.
		/// </summary>
		internal static Dictionary<long, string> GetESignatures(Context ctx, NotePrintEsignatureValidation esignatures, List<int> userIds)
		{
			if (esignatures == null || esignatures.UseEsignatureActIdFowrad == null || esignatures.UseEsignatureActIdFowrad.Count <= 0) {
				return null;
			}
			try {
				return ProcManageServiceHelper.GetESignatureImageRelativePaths(ctx, userIds.Select(Convert.ToInt64).ToList());
			}
			catch (Exception e) {
				LoggerWithContext.Error(ctx, "BOS MOBILE", e.Message, e);
			}
			return null;
		}

		/// <summary>
		/// Adds the route template to the page first, then sends the localized texts it uses.
		/// </summary>
		public void LoadHtmlTemplate()
		{
			View.AddHtmlFragments("../mobile/template/wf/approvalRouteTpl.html", "");

			LoadLanguageInPage();
		}

		/// <summary>
		/// The three texts are format templates whose placeholders are filled on the client.
		/// </summary>
		public JSONObject GetLanguage()
		{
			var json = new JSONObject();
			json.Add("totalUser", ResManager.LoadKDString("共{0}人", "002406030031803", SubSystemType.MOB));
			json.Add("waitAuditer", ResManager.LoadKDString("待{0}处理", "00215424030043965", SubSystemType.MOB));
			json.Add("waitAuditers", ResManager.LoadKDString("待{0}等{1}人处理", "00215424030043966", SubSystemType.MOB));
			return json;
		}

		/// <summary>
		/// Keys match case-insensitively, and each key is checked on its own.
		/// </summary>
		public void AfterMobileClientRequest(MobileClientRequestEventArgs e)
		{
			if (e == null) {
				return;
			}

			if (StringUtils.EqualsIgnoreCase("showPersonInfo", e.Key)) {
				ShowPersonInfo(e);
			}

			if (StringUtils.EqualsIgnoreCase("attachmentFlowClick", e.Key)) {
				ExecAttachmentClick(e, true);
			}
		}

		/// <summary>
		/// Only files registered in AttachmentDict by an earlier route build can be opened.
		/// </summary>
		protected void ExecAttachmentClick(MobileClientRequestEventArgs e, bool isFlowFile = false)
		{
			if (e.Value == null) {
				return;
			}

			var fileId = e.Value.ToString();
			if (string.IsNullOrWhiteSpace(fileId)) {
				return;
			}

			if (!AttachmentDict.TryGetValue(fileId, out var attachdDict)) {
				return;
			}

			// A file without an extension shows a message and is not opened.
			if (!attachdDict.TryGetValue("type", string.Empty, out string ext) ||
				ObjectUtils.IsNullOrEmptyOrWhiteSpace(ext)) {
				var title = ResManager.LoadKDString("无法打开没有后缀名的文件", "002406030032973", SubSystemType.MOB);
				View.ShowMessage(title);
				return;
			}

			var list = new Dictionary<string, JSONObject>();
			// 判断是否外部平台及下载
			if (MobWorkflowBillDetailProvider.IsFileServerOrDbFileDownload(View, attachdDict, ext, list)) {
				return;
			}

			var wrapper = new AttachmentWrapper(View);
			wrapper.GetAttachment(fileId, isFlowFile);
		}

		internal void ShowPersonInfo(MobileClientRequestEventArgs e)
		{
			// Needs the person data gathered during the photo lookup. Without it, or for an id not
			// found there, the request is ignored.
			if (e.Value == null || UserXtPersonDict == null || UserXtPersonDict.Count == 0) {
				return;
			}
			
			// A failed parse leaves 0, which is rejected below.
			int.TryParse(e.Value.ToString(), out var userId);
			if (userId == 0 || !UserXtPersonDict.ContainsKey(userId)) {
				return;
			}
			var personData = UserXtPersonDict[userId];
			if (!personData.Contains("fopenid")) {
				return;
			}

			var openid = personData["fopenid"].ToString();
			if (string.IsNullOrWhiteSpace(openid)) {
				return;
			}
			ShowPersonInfo(openid);
		}

		/// <summary>
		/// Asks the client to run its personInfo action for this open id.
		/// </summary>
		internal void ShowPersonInfo(string openId)
		{
			View.AddAction("personInfo", openId);
		}


		public void LoadRouteBykeyValue(string kdid, string formId, string keyValue)
		{
			this.ApprovalRoutePath = GetRouterPathByKeyValue(formId, keyValue);

			LoadRoutePath(kdid, formId, keyValue);
		}

		public void LoadRouteByAssignId(string kdid, string formId, string keyValue, string assignId)
		{
			this.ApprovalRoutePath = GetRouterPathByAssignId(assignId);

			LoadRoutePath(kdid, formId, keyValue);
		}

		public void LoadRoutePathByInstId(string kdid, string formId, string keyValue, string instId)
		{
			this.ApprovalRoutePath = GetRouterPathByInstId(instId);

			LoadRoutePath(kdid, formId, keyValue);
		}

		/// <summary>
		/// Stops quietly when there is no path or no node JSON, so the page is not updated.
		/// </summary>
		internal void LoadRoutePath(string kdid, string formId, string keyValue)
		{
			if (ApprovalRoutePath == null || ApprovalRoutePath.Count < 1) {
				return;
			}

			this.ApprovalRouteList = GetRouteJsonData(formId, keyValue, ApprovalRoutePath);
			if (ApprovalRouteList == null || ApprovalRouteList.Count < 1) {
				return;
			}
			LoadRoutePathInPage(kdid);
		}

		public void LoadLanguageInPage()
		{
			View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setApprovalRouteLanguage", Language);
		}

		/// <summary>
		/// The kdid is required and is sent in upper case. The instance status, number and sort
		/// order are added only when an instance status was loaded.
		/// </summary>
		public void LoadRoutePathInPage(string kdid)
		{
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid)) {
				return;
			}
			FlowInfoJson["userPhotos"] = _approvalReceiverPhotos;
			FlowInfoJson["kdid"] = kdid.ToUpper();
			FlowInfoJson["count"] = ApprovalRouteList.Count;
			FlowInfoJson["flowList"] = ApprovalRouteList;
			FlowInfoJson["lcid"] = this.View.Context.UserLocale.LCID;
			if (_procInstAssign != null) {
				FlowInfoJson["procInstStatus"] = _procInstAssign.State.ToString();
				FlowInfoJson["procInstNumber"] = _procInstAssign.Number;
				// The sort setting is read through a newly created provider rather than the cached
				// WfProvider.
				FlowInfoJson["routeSort"] = new MobileWFProvider(View.Context, View).WfUserSettingModel.ApprovalRouteSort.ToString();
			}
			View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillFlowList", FlowInfoJson);
		}
		
	}
}
