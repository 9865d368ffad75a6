/*
 * Serves mobile workflow requests: each handler reads fields from the request JSON given to the
 * constructor, calls workflow, assignment or business-data service helpers under the caller's
 * context, and writes a JSON string or raw bytes to the HTTP response. The batch handlers
 * (aborting processes and cancelling or forwarding assignments) parse the "Data" array through
 * GetRequest_Data. They process each entry in turn, collect per-item results into a "Data" array
 * and report an overall Result of 1 or -1. The handlers share the three fields set in the
 * constructor, so one instance is bound to one request. A successful process abort is followed by
 * saving a draft record built from the process instance.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.JSON;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using System.Web;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// None of the handlers takes parameters, so all of their input comes from the HttpContext,
    /// user Context and request JSON captured at construction.
    /// </summary>
    public class HandlerProvider
    {
        /// <summary>
        /// Request JSON keys shared by several handlers; other keys such as "Data", "ListType" or
        /// "QueryStr" are written inline where they are read.
        /// </summary>
        private const string WORKID = "WorkID";
        private const string FROM = "From";
        private const string TO = "To";
        private const string DEVICETYPE = "DeviceType";
        private const string UID = "UID";
        private const string DEALID = "DealID";
        private const string DEALCOMMENT = "DealComment";
        private const string DOCTYPEID = "DocTypeID";

        private HttpContext _httpContext;
        private Context _userContext;
        private JSONObject _requestJSON;

        /// <summary>
        /// Holds the references as given; nothing here parses or checks the request.
        /// </summary>
        internal HandlerProvider(HttpContext httpContext, Context userContext, JSONObject requestJSON)
        {
            _httpContext = httpContext;
            _userContext = userContext;
            _requestJSON = requestJSON;
        }

        /// <summary>
        /// 获取附件列表
        /// </summary>
        internal void AttachmentList()
        {
            // The same WorkID value goes to an instance-based lookup when ListType is "Running",
            // compared without case, and to the other lookup for any other ListType.
            string listJson = "";
            string workId = _requestJSON[HandlerProvider.WORKID].ToString();
            string listType = "";
            listType = _requestJSON["ListType"].ToString();
            if (StringUtils.EqualsIgnoreCase(listType, "Running"))
                listJson = MobileServiceHelper.AttachmentListByInstId(_userContext, workId);
            else
                listJson = MobileServiceHelper.AttachmentList(_userContext, workId);

            // The service's string is written unchanged, with no extra wrapper.
            _httpContext.Response.Write(listJson);
        }

        /// <summary>
        /// 获取附件
        /// </summary>
        internal void GetAttachment()
        {
            string attID = _requestJSON["AttID"].ToString();
            long attachmentId;
            // A non-numeric or missing-digit AttID leaves attachmentId at 0, so the filter becomes
            // "FID=0"; because the id is a long, the formatted filter only ever holds digits.
            long.TryParse(attID, out attachmentId);
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FID={0}", attachmentId));
            List<SelectorItemInfo> selector = new List<SelectorItemInfo> { new SelectorItemInfo("FAttachment") };
            // Only the attachment content column is loaded, and FirstOrDefault yields null when no
            // row matches the id.
            DynamicObject attachmentObject = BusinessDataServiceHelper.Load(_userContext, "BOS_Attachment", selector, filter).FirstOrDefault();
            if (attachmentObject != null)
            {
                // The content goes out as raw bytes, not JSON, unlike the other handlers.
                byte[] content = (byte[])attachmentObject["Attachment"];
                _httpContext.Response.BinaryWrite(content);
            }
            else
            {
                // With no matching row an exception carrying a localized message is thrown and
                // nothing is written to the response.
                throw new Exception(ResManager.LoadKDString("数据错误", "002011010000514", SubSystemType.BOS));
            }
        }

        internal void RunningList()
        {
            // Paging bounds stay 0 when From or To is absent or not an integer; the list is always
            // fetched for the logged-in user, not for an id taken from the request.
            int from = 0;
            int to = 0;
            if (_requestJSON.TryGetValue(HandlerProvider.FROM, out object fromJson))
                int.TryParse(fromJson.ToString(), out from);
            if (_requestJSON.TryGetValue(HandlerProvider.TO, out object toJson))
                int.TryParse(toJson.ToString(), out to);
            long userId = _userContext.UserId;
            var runningJson = MobileServiceHelper.GetUserRunningList(_userContext, userId, from, to);

            _httpContext.Response.Write(runningJson);
        }

        /// <summary>
        /// 撤销流程
        /// </summary>
        internal void AbortProcess()
        {
            JSONObject abortProJson = new JSONObject();
            JSONArray data = new JSONArray();
            // DealComment is read once and applied to every process in the batch as the
            // "canceldisposition" option variable.
            string disposition = Convert.ToString(_requestJSON[DEALCOMMENT]);
            JSONArray datas = GetRequest_Data(_requestJSON["Data"].ToString());
            // Starts at -1 and turns to 1 once any item returns 1, so results [-1, 1, -1] give an
            // overall 1; only a batch with no success, or an empty batch, reports -1.
            int resultStatus = -1;
            foreach (JSONObject jsonObject in datas)
            {
                string processId = Convert.ToString(jsonObject["ProcessId"]);
                // A fresh option per process keeps each abort call's settings separate.
                OperateOption option = OperateOption.Create();
                option.SetVariableValue("canceldisposition", disposition);
                JSONObject abortAPIResult = AbortProcess(processId, option);

                if (abortAPIResult.GetInt("Result") == 1 && resultStatus == -1)
                    resultStatus = 1;

                // Item results carry no ProcessId, so a client matches them to its request entries
                // by position.
                data.Add(abortAPIResult);
            }

            abortProJson.Add("Result", resultStatus);
            // Message is always empty here; failure texts are only in the per-item entries.
            abortProJson.Add("Message", "");
            abortProJson.Add("Data", data);
            string json = abortProJson.ToJSONString();

            _httpContext.Response.Write(json);
        }

        internal void CancelAssign()
        {
            // 1.获取可撤销的节点信息
            // 2.执行撤销
            // 3.返回结果
            JSONObject cancelAssignJson = new JSONObject();

            JSONArray data = new JSONArray();
            // One disposition is applied to every assignment in the batch.
            string disposition = Convert.ToString(_requestJSON[DEALCOMMENT]);
            JSONArray datas = GetRequest_Data(_requestJSON["Data"].ToString());
            // Same rule as the abort batch: 1 if at least one item returned 1, otherwise -1.
            int resultStatus = -1;
            foreach (JSONObject jsonObject in datas)
            {
                string assignId = Convert.ToString(jsonObject["AssignId"]);
                JSONObject abortAPIResult = CancelAssign(assignId, disposition);

                if (abortAPIResult.GetInt("Result") == 1 && resultStatus == -1)
                    resultStatus = 1;

                // Results are appended in request order without the AssignId, so they line up with
                // the request only by position.
                data.Add(abortAPIResult);
            }

            cancelAssignJson.Add("Result", resultStatus);
            cancelAssignJson.Add("Message", "");
            cancelAssignJson.Add("Data", data);
            string json = cancelAssignJson.ToJSONString();

            _httpContext.Response.Write(json);
        }

        internal void ForwardAssign()
        {
            long newReceiverId = Convert.ToInt64(_requestJSON["NewReceiverId"]);
            // Forwarding to oneself is rejected before the Data array is even parsed.
            if (newReceiverId == _userContext.UserId)
            {
                JSONObject cancelAssignJson = new JSONObject();
                cancelAssignJson.Add("Result", -1);
                cancelAssignJson.Add("Message", ResManager.LoadKDString("无需转发任务给自己!","002406030017323",SubSystemType.BOS));
                string json = cancelAssignJson.ToJSONString();
                _httpContext.Response.Write(json);
                return;

            }
            // Only a nonzero receiver id goes through validation and forwarding.
            if (newReceiverId != 0)
            {
                //1.获取转发的集合和相应api操作
                JSONArray datas = GetRequest_Data(_requestJSON["Data"].ToString());
                IList<string> assignIds = new List<string>();
                foreach (JSONObject jsonObject in datas)
                {
                    assignIds.Add(jsonObject["AssignId"].ToString());
                }
                JSONObject cancelAssignJson = new JSONObject();
                JSONArray data = new JSONArray();
                int resultStatus = -1;
                //2.验证转发任务是否可以操作
                OperateResultCollection allowForwardResultCol = AssignmentServiceHelper.IsAllowForward(_userContext, _userContext.UserId, assignIds);
                //2.1.如果返回的结果记录数和请求的任务数相等，则都操作失败
                if (allowForwardResultCol.Count == assignIds.Count)
                {
                    GetAllForwordOperationResult(data, allowForwardResultCol);
                }
                else
                {
                    //2.2.移除转发失败的任合
                    foreach (OperateResult operateResult in allowForwardResultCol)
                    {
                        // Remove drops the first matching string, so the refused ids no longer
                        // reach the forwarding call.
                        assignIds.Remove(operateResult.PKValue.ToString());
                    }
                    //2.2.1如果返回的结果记录数大于0，则返回失败文本
                    if (allowForwardResultCol.Count > 0)
                    {
                        GetAllForwordOperationResult(data, allowForwardResultCol);
                    }
                    //2.2.2 执行剩余任务的转发
                    OperateResultCollection forworResultCol = AssignmentServiceHelper.ForwardAssignment(_userContext, assignIds, _userContext.UserId, newReceiverId);
                    foreach (OperateResult operateResult in forworResultCol)
                    {
                        // The overall Result becomes 1 only if no assignment was refused and at
                        // least one forward succeeded; with 3 ids and 1 refused it stays -1 even
                        // when the other 2 forward.
                        if (operateResult.SuccessStatus && resultStatus == -1 && allowForwardResultCol.Count == 0)
                            resultStatus = 1;
                        JSONObject itemResult = new JSONObject();
                        itemResult.Add("AssignId", operateResult.PKValue);
                        itemResult.Add("Result", operateResult.SuccessStatus ? 1 : -1);
                        itemResult.Add("Message", operateResult.Message);
                        data.Add(itemResult);
                    }
                }
                // Unlike the abort and cancel batches, this response has no top-level Message key.
                cancelAssignJson.Add("Result", resultStatus);
                cancelAssignJson.Add("Data", data);
                string json = cancelAssignJson.ToJSONString();
                _httpContext.Response.Write(json);
            }
        }

        /// <summary>
        /// Adds one failure entry (Result -1) per operation result, carrying its PKValue as
        /// AssignId and the service's message.
        /// </summary>
        private void GetAllForwordOperationResult(JSONArray resultData, OperateResultCollection _resultCol)
        {
            JSONObject itemResult;
            foreach (OperateResult operateResult in _resultCol)
            {
                itemResult = new JSONObject();
                itemResult.Add("AssignId", operateResult.PKValue);
                itemResult.Add("Result", -1);
                itemResult.Add("Message", operateResult.Message);
                resultData.Add(itemResult);
            }
        }

        internal void GetUserList()
        {
            int from = 0;
            int to = 0;
            // Paging bounds default to 0 when From or To is absent or not an integer.
            if (_requestJSON.TryGetValue(HandlerProvider.FROM, out object fromJson))
                int.TryParse(fromJson.ToString(), out from);
            if (_requestJSON.TryGetValue(HandlerProvider.TO, out object toJson))
                int.TryParse(toJson.ToString(), out to);
            string queryStr = _requestJSON["QueryStr"].ToString();
            // Single quotes are doubled before the text is placed in a quoted LIKE pattern, for
            // example O'Neil becomes O''Neil.
            string safeQueryStr = queryStr.Replace("'", "''");

            OQLFilter filter = new OQLFilter();
            // The filter excludes one fixed user id, keeps only rows with FFORBIDSTATUS 'A' and
            // FUserType '1', and matches the text anywhere in the account or name; an empty
            // QueryStr gives '%%' and matches every such user.
            string url = string.Format("FUserID <> 16394  AND FFORBIDSTATUS = 'A'  AND FUserType = '1' AND (FUserAccount like '%{0}%' OR FName like '%{0}%')", safeQueryStr);
            filter.Add(new OQLFilterHeadEntityItem()
            {
                EntityKey = "FBillHead",
                FilterString = url
            });
            var columns = new List<SelectorItemInfo>();
            columns.Add(new SelectorItemInfo("FId"));
            columns.Add(new SelectorItemInfo("FUserAccount"));
            columns.Add(new SelectorItemInfo("FName"));
            var users = BusinessDataServiceHelper.Load(_userContext, "SEC_User", columns, filter);
            // The count passed to the model is the number of loaded users, together with the From
            // and To values.
            UserListModel result = new UserListModel(users.Length, " ", 1, from, to, users);
            _httpContext.Response.Write(result.ConvertDataToJson());
        }

        internal void GetPostList()
        {
            // The WorkID value is used here as an assignment id.
            string assignId = _requestJSON[WORKID].ToString();
            var postList = GetPostList(this._userContext, assignId);
            if (postList != null)
            {
                PostListModel result = new PostListModel(" ", 1, postList);
                _httpContext.Response.Write(result.ConvertDataToJson());
            }
            else
            {
                // When no valid posts exist, a fixed success response with a single PostId of "0"
                // is returned instead of an empty list.
                string result = "{\"Message\":\" \",\"Result\":1,\"Data\":[{\"PostId\":\"0\"}]}";
                _httpContext.Response.Write(result);
            }
        }

        /// <summary>
        /// 获取节点最近一个审批记录的审批状态
        /// </summary>
        internal void GetAssignStatus()
        {
            string assignId = _requestJSON[WORKID].ToString();
            JSONObject jsonObject = new JSONObject();
            JSONObject jsonResult = new JSONObject();
            // The status is nested in a Data object, and the response has no top-level Result.
            jsonResult.Add("Result", MobileServiceHelper.GetAssignStatus(this._userContext, this._userContext.UserId, assignId));
            jsonObject.Add("Data", jsonResult);
            _httpContext.Response.Write(jsonObject.ToJSONString());
        }

        /// <summary>
        /// 获取后续处理节点
        /// </summary>
        internal void GetNextHandleNode()
        {
            string assignId = _requestJSON[WORKID].ToString();
            // DealID is passed on as the chosen action result used to work out the next nodes.
            string result = _requestJSON[DEALID].ToString();
            var next = GetNextHandleNode(this._userContext, assignId, result);
            IdNameListModel resultModel = new IdNameListModel(" ", 1, next);
            string json = resultModel.ConvertDataToJson();
            // The JSON is logged at info level before it is written.
            LoggerWithContext.Info(this._userContext, "GetNextHandleNode", json);
            _httpContext.Response.Write(resultModel.ConvertDataToJson());
        }

        #region public_method

        /// <summary>
        /// 移动端撤销
        /// </summary>
        /// <param name="processInstanceId"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        private JSONObject AbortProcess(string processInstanceId, OperateOption option)
        {
            JSONObject abortProJson = new JSONObject();
            //获取流程实例可撤销的任务ID、任务状态、任务审批人、任务下一执行人等信息
            var args = new GetCancelAssignsArgs();
            // The lookup is keyed by the process instance id, so the result describes that one
            // instance.
            args.GetByProcessInstance(processInstanceId);

            AssignmentServiceHelper.GetCancelAssigns(_userContext, args);
            // When nothing in the instance can be cancelled, the service's own message is returned
            // with Result -1.
            if (args.ProcInstCanCancelAssigns.Count() == 0)
            {
                abortProJson.Add("Result", -1);
                abortProJson.Add("Message", args.Message);
                return abortProJson;
            }

            // Only the first entry is examined, as the lookup was for a single instance.
            var currProcInst = args.ProcInstCanCancelAssigns[0];
            if (currProcInst.CanAbortInstance)
            {
                // Aborts only this instance; a successful abort then leads to a draft being saved
                // below.
                var abortResult = ProcManageServiceHelper.AbortProcInst(_userContext, new string[] { processInstanceId }, null);

                //交互出错目前提示“存在交互出错，请查阅日志”，
                if (abortResult.InteractionContext != null
                    && abortResult.InteractionContext.IsInteractive)
                {
                    //移动端绝大部分情况下习惯了不弹交互。唯一的交互超额按钮，目前也是测试在移动端不需要超额，但是功能上没走完流程。现在只对交互弹提示
                    string interactResult = ResManager.LoadKDString("存在移动端不支持的交互，请登录示例云平台PC端处理。", "002498000008613", SubSystemType.BOS);
                    abortProJson.Add("Result", -1);
                    abortProJson.Add("Message", interactResult);
                    return abortProJson;
                }
                //小结：这里撤销只会同时存在 “交互为空” 和 “允许超额”这2种情况。
                if (abortResult.IsSuccess)
                {
                    // The draft is saved only after a successful abort; an exception thrown while
                    // saving propagates to the caller.
                    CreateDraft(currProcInst);
                }
                else
                {
                    WorkflowPlugInHelper.GetFormatValidationInfo(abortResult);
                    abortProJson.Add("Result", -1);
                    // The per-item message joins the operation results with ";".
                    abortProJson.Add("Message", string.Join(";", abortResult.OperateResult));
                }
            }
            else if (currProcInst.ActivityInstances.Count > 0)
            {

                abortProJson.Add("Result", -1);
                abortProJson.Add("Message", ResManager.LoadKDString("流程实例已经执行，不允许撤销！", "002523030015880", SubSystemType.BOS));
            }
            else
            {
                abortProJson.Add("Result", -1);
                // In the remaining case the instance's own message explains why it cannot be
                // aborted.
                abortProJson.Add("Message", string.Join(";", new string[] { currProcInst.Message }));
            }
            // Result 1 is added only when no branch above set -1, that is after a successful abort
            // and draft save.
            if (!abortProJson.ContainsKey("Result"))
                abortProJson.Add("Result", 1);
            return abortProJson;
        }
        private void CreateDraft(CancelAssignsProcessInstance currProcInst)
        {
            // The Save result is not checked here.
            DynamicObject draftDOj = CreatDraftDataObj(currProcInst);
            BusinessDataServiceHelper.Save(this._userContext, draftDOj);
        }

        /// <summary>
		/// 创建单据暂存数据
		/// </summary>
		/// <param name="currProcInst">流程实例</param>
		/// <returns></returns>
		private DynamicObject CreatDraftDataObj(CancelAssignsProcessInstance currProcInst)
        {
            // Property keys on the draft form's dynamic type; each must exist there or the indexer
            // lookups below fail.
            string templateIdFieldKey = "Template_Id";
            string userIdFieldKey = "UserId_Id";
            string orgIdFieldKey = "OrgId_Id";
            string createdTimeFieldKey = "CreatedTime";
            string pkIdFileldKey = "PkValue";
            //拷贝对象到Draft元数据上
            FormMetadata draftMetadata = (FormMetadata)MetaDataServiceHelper.Load(this._userContext, WFBillConst.Draft, true);

            DateTime curDateTime = TimeServiceHelper.GetSystemDateTime(this._userContext);
            BusinessInfo businessInfo = draftMetadata.BusinessInfo;
            DynamicObject draftDataObj = new DynamicObject(businessInfo.GetDynamicObjectType());
            // The draft records the process template, organization, current user, current system
            // time and the business object's key value.
            businessInfo.GetDynamicObjectType().Properties[templateIdFieldKey].SetValue(draftDataObj, currProcInst.TemplateId);
            businessInfo.GetDynamicObjectType().Properties[orgIdFieldKey].SetValue(draftDataObj, currProcInst.OrgId);
            businessInfo.GetDynamicObjectType().Properties[userIdFieldKey].SetValue(draftDataObj, this._userContext.UserId);
            businessInfo.GetDynamicObjectType().Properties[createdTimeFieldKey].SetValue(draftDataObj, curDateTime);
            businessInfo.GetDynamicObjectType().Properties[pkIdFileldKey].SetValue(draftDataObj, currProcInst.KeyValue);

            return draftDataObj;
        }
        private JSONObject CancelAssign(string assignId, string disposition)
        {
            JSONObject jsonObject = new JSONObject();
            ProcessType processType = AssignmentServiceHelper.GetProcessTypeByAssginId(_userContext, assignId);
            // Only approval-flow assignments can be cancelled; any other process type returns -1
            // with a localized message.
            if (processType != ProcessType.Approvalflow)
            {
                jsonObject.Add("Result", -1);
                jsonObject.Add("Message", ResManager.LoadKDString("撤销已办任务，仅支持审批流！", "002406030017317", SubSystemType.BOS));
                return jsonObject;
            }
            //获取流程实例可撤销的任务ID、任务状态、任务审批人、任务下一执行人等信息
            var args = new GetCancelAssignsArgs();
            // The cancellable-assignment lookup is keyed by the assignment rather than the process
            // instance.
            args.GetByAssign(assignId);

            AssignmentServiceHelper.GetCancelAssigns(_userContext, args);
            if (args.ProcInstCanCancelAssigns.Count == 0)
            {
                jsonObject.Add("Result", -1);
                jsonObject.Add("Message", args.Message);
                return jsonObject;
            }
            var currProcInst = args.ProcInstCanCancelAssigns[0];
            CancelAssignsActivityInstance currActInst = null;
            // The activity instance is matched by exact string equality on AssignId.
            currActInst = currProcInst.ActivityInstances.FirstOrDefault(p => p.AssignId.Equals(assignId));
            if (currActInst == null)
            {
                jsonObject.Add("Result", -1);
                jsonObject.Add("Message", ResManager.LoadKDString("请选择需要撤销的节点！", "002523030015883", SubSystemType.BOS));
                return jsonObject;
            }

            // The activity instance's own flag and message decide whether cancelling is allowed.
            if (!currActInst.CanCancel)
            {
                jsonObject.Add("Result", -1);
                jsonObject.Add("Message", currActInst.Message);
                return jsonObject;
            }

            // The approval items of the activity instances that would be discarded are loaded and
            // each is marked as cancelled with the shared disposition.
            List<string> actInstIds = currActInst.DiscardedActivityInstanceIds;
            List<ApprovalItem> appItemArgs = AssignmentServiceHelper.GetApprovalItemByActInstIds(_userContext, actInstIds);
            foreach (var approvalItem in appItemArgs)
            {
                SetApprovalItemProp(approvalItem);
                approvalItem.Disposition = disposition;
            }

            // The context targets the activity of the cancelled assignment and lists the same
            // discarded activity instance ids whose items were prepared above.
            var cancelAssignContext = new CancelAssignmentContext()
            {
                ApprovalItems = appItemArgs,
                Info = null,
                Option = null,
                DiscardedActivityInstanceIds = currActInst.DiscardedActivityInstanceIds,
                Target = currActInst.ActivityId
            };

            var result = ApprovalAssignmentServiceHelper.CancelAssign(_userContext, cancelAssignContext);
            if (result.IsSuccess)
            {
                jsonObject.Add("Result", 1);
                return jsonObject;
            }
            // A failed cancel returns -1 with no Message.
            jsonObject.Add("Result", -1);
            return jsonObject;
        }

        private void SetApprovalItemProp(ApprovalItem approvalItem)
        {
            // Clears the receiver post and, further down, the object data, so neither is sent with
            // the cancellation.
            approvalItem.ReceiverPostId = null;

            ApprovalAssignResult approvalResult = ApprovalAssignResult.Cancel;
            // An existing Cancel action is found by comparing ids without case; when none exists
            // one is added with a localized name in the user's locale, so ActionResult always
            // names an action present in the list.
            AssignResult assignResult = approvalItem.Actions.FirstOrDefault(action => StringUtils.EqualsIgnoreCase(action.Id, approvalResult.ToString()));
            if (assignResult == null)
            {
                assignResult = new AssignResult
                {
                    Id = approvalResult.ToString(),
                    Name = new LocaleValue(ResManager.LoadKDString("撤销", "002523030015895", SubSystemType.BOS), _userContext.UserLocale.LCID)
                };
                approvalItem.Actions.Add(assignResult);
            }
            approvalItem.ActionResult = approvalResult.ToString();
            // The item is closed as completed at the server's current time.
            approvalItem.Status = ApprovalItemStatus.Completed;
            DateTime cancelTime = TimeServiceHelper.GetSystemDateTime(_userContext);
            approvalItem.CompletedTime = cancelTime;
            approvalItem.ObjData = null;
        }

        private JSONArray GetRequest_Data(string data)
        {
            JSONArray datas = new JSONArray();
            // Each array element is serialized back to text and parsed again into a JSONObject; an
            // empty array yields an empty result, and the batch handlers then report Result -1
            // with an empty Data.
            JSONArray list = KDObjectConverter.DeserializeObject<JSONArray>(data);
            foreach (var item in list)
            {
                var jsonObject = KDObjectConverter.DeserializeObject<JSONObject>(item.ToString());
                datas.Add(jsonObject);
            }
            return datas;
        }
        #endregion

        #region private_method
        private static DynamicObjectCollection GetPostList(Context context, string assignId)
        {
            // The valid posts are resolved from the assignment, and their keys are used to filter
            // the HR post query.
            var posts = ParticipantHelper.GetValidPosts(context, assignId);
            QueryBuilderParemeter queryParameter = new QueryBuilderParemeter()
            {
                FormId = "HR_ORG_HRPOST",
                SelectItems = SelectorItemInfo.CreateItems(
                    "FPostId,FName,FUseOrgId.FName,FDept.FName"
                )
            };
            // With keys 101 and 205 the filter becomes " FPostId in (101,205)"; with no keys no
            // query is run and null is returned, which the caller turns into its fixed response.
            if (posts.Count > 0)
            {
                queryParameter.FilterClauseWihtKey = string.Format(" FPostId in ({0})", string.Join(",", posts.Select(p => p.Key)));
                var postList = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(context, queryParameter);
                return postList;
            }
            return null;
        }

        private static List<IdNameData> GetNextHandleNode(Context context, string assignId, string result)
        {
            LoggerWithContext.Info(context, "GetNextHandleNode", assignId + result);
            MobileNextHandleNodeWrapper wrapper = new MobileNextHandleNodeWrapper(context, assignId, result);
            List<Activity> activitys = new List<Activity>();
            // Next activities are computed only for approval flows; for any other process type the
            // list stays empty.
            var processType = AssignmentServiceHelper.GetProcessTypeByAssginId(context, assignId);
            if (processType == ProcessType.Approvalflow)
            {
                activitys = wrapper.GetApprovalFlowNextActivities();
            }
            List<IdNameData> list = new List<IdNameData>();
            foreach (var activity in activitys)
            {
                list.Add(new IdNameData()
                {
                    Id = activity.ActivityId.ToString(),
                    Name = (string)activity.DisplayName
                });
            }
            // The log line records the activity count and the list count, separated by "/".
            LoggerWithContext.Info(context, "GetNextHandleNode", activitys.Count + "/" + list.Count);
            return list;
        }

        private static IOperationResult Approval(Context ctx, string assignId, string actionResult, string disposition, int selpostId = -1, int target = -1, bool ignoreFlag = false)
        {
            // Opens the current user's approval item for the assignment and then loads the
            // business object through the bill's mobile configuration type.
            string curApprovaltemId = AssignmentServiceHelper.OpenApprovalItem(ctx, ctx.UserId, assignId, false);
            var assign = AssignmentServiceHelper.GetApprovalAssignByAssignId(ctx, assignId);
            int? selectedPostId = null;
            // A selpostId of -1 means no post was chosen, and ReceiverPostId is then set to null.
            if (selpostId != -1)
                selectedPostId = selpostId;
            var mobileConfig = MobileServiceHelper.TryGetBillMobileConfig(ctx, assign.ObjectTypeId);
            DynamicObject objData = BusinessDataServiceHelper.LoadSingle(ctx, assign.KeyValue, mobileConfig.Info.GetDynamicObjectType());
            var appItemArgs = AssignmentServiceHelper.GetApprovalItemById(ctx, curApprovaltemId);
            var appItemArgsClone = appItemArgs;
            appItemArgsClone.ReceiverPostId = selectedPostId;
            appItemArgs.ObjData = objData;

            // Disposition, action result, completion time and Completed status are set on the item
            // before submitting.
            appItemArgs.Disposition = disposition;
            OperateResult opResult = AssignmentServiceHelper.IsAllowProecss(ctx, ctx.UserId, assignId, false);

            appItemArgs.ActionResult = actionResult;
            DateTime approvalTime = TimeServiceHelper.GetSystemDateTime(ctx);

            appItemArgs.CompletedTime = approvalTime;
            appItemArgs.Status = ApprovalItemStatus.Completed;

            ProcessType processType = AssignmentServiceHelper.GetProcessTypeByAssginId(ctx, assignId);
            //审批
            IOperationResult submitItem = null;
            if (processType == ProcessType.Approvalflow)
            {
                ApprovalAssignmentContext args = new ApprovalAssignmentContext();

                // Enum.Parse requires ActionResult to be a member name of ApprovalAssignResult,
                // matched with case.
                var _approvalResult = (ApprovalAssignResult)Enum.Parse(typeof(ApprovalAssignResult), appItemArgs.ActionResult);
                // A rejection without an explicit target asks CanReject for one; if CanReject
                // fails, target stays -1 and its message is discarded.
                if (_approvalResult == ApprovalAssignResult.Reject && target <= 0)
                {
                    string msg;
                    CanReject(ctx, assignId, out msg, out target);
                }

                args.ApprovalItems = new List<ApprovalItem> { appItemArgs };
                args.Info = mobileConfig.Info;
                // Target is set only when positive; for reassign the target id is also added to
                // NextActHandler with a null handler list.
                if (target > 0)
                {
                    if (_approvalResult == ApprovalAssignResult.reassign)
                    {
                        if (args.NextActHandler == null)
                        {
                            args.NextActHandler = new Dictionary<int, List<UserMember>>();
                        }
                        args.NextActHandler.Add(target, null);
                    }
                    args.Target = target;
                }

                submitItem = ApprovalAssignmentServiceHelper.SubmitApprovalItem(ctx, args);
            }
            else
            {
                // Other process types are submitted through the general assignment service with
                // only the item and form info.
                AssignmentContext args = new AssignmentContext();
                args.ApprovalItems = new List<ApprovalItem> { appItemArgs };
                args.Info = mobileConfig.Info;
                submitItem = AssignmentServiceHelper.SubmitApprovalItem(ctx, args);
            }
            return submitItem;
        }

        private static bool CanReject(Context ctx, string assignId, out string msg, out int targetId)
        {
            // Outputs start at -1 and empty, and they keep those values on either failure path.
            targetId = -1;
            msg = "";
            var actInstId = AssignmentServiceHelper.GetActInstIdByAssignId(ctx, assignId);

            bool isBackResuming;
            var curActInst = (Kingdee.BOS.ApprovalFlow.Elements.ApprovalActivity)AssignmentServiceHelper.GetActDefineByAssignId(ctx, assignId, out isBackResuming);
            // When isBackResuming is false, the call refuses with the branch-flow message.
            if (!isBackResuming)
            {
                msg = ResManager.LoadKDString("分支流程不允许驳回！", "002406030017959", SubSystemType.BOS);
                return false;
            }
            var backActs = ProcManageServiceHelper.GetBackActInstList(ctx, actInstId);

            //排除通知节点
            var backAct = backActs.FirstOrDefault(p => p.ActivityDefine.ActionEvents.Any(a => a is ApprovalAction));

            //一般情况不会存在这种异常情况，除非流程图定义错误
            if (backAct == null)
            {
                msg = ResManager.LoadKDString("当前节点为第一个审批节点，没有可驳回的节点！", "002406030017350", SubSystemType.BOS);
                return false;
            }

            // The target is an activity id, which Approval then uses as the submission target.
            targetId = backAct.ActivityId;

            return true;
        }
        #endregion

    }
}
