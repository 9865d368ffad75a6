/*
 * Serves the mobile approval HTTP endpoints. ProcessRequest takes the action from the last segment
 * of the request path, reads the signed-in Context from the "mobilecontext" session entry and the
 * UTF-8 JSON body, and dispatches to the list, document, path or deal calls, writing each string
 * result back as the response. DealDocument completes one approval item: it resolves the post,
 * loads the business object, checks the item may be processed, and submits it through either the
 * multiple-approval-center service or the plain assignment service. Interaction prompts raised by
 * a submit are remembered per form in the "_SetGetInteractionFlag_" session entry, so a later call
 * with IgnoreFlag true answers them as confirmed, while a call without IgnoreFlag clears that
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ApprovalFlow.Elements;
namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// Implementing IRequiresSessionState gives the handler read/write session access, which it
    /// needs both for the login context and for storing interaction flags between calls.
    /// </summary>
    public class ServiceHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Key names looked up in the JSON request body (WorkID, From, To, DealID, DealComment,
        /// DocTypeID) and in the request headers (DeviceType, UID).
        /// </summary>
        private const string WORKID = "WorkID";
        private const string FROM = "From";
        private const string TO = "To";
        private const string DEVICETYPE = "DeviceType";
        private const string UID = "UID";
        private const string DEALID = "DealID";
        private const string DEALCOMMENT = "DealComment";
        private const string DOCTYPEID = "DocTypeID";

        /// <summary>
        /// _context is set at the start of ProcessRequest and read by SetInteractionFlagSession and
        /// SetInteractionFlagContext; _request is set by GetRequest and GetRequestQuery.
        /// </summary>
        private HttpContext _context;
        private HttpRequest _request;

        /// <summary>
        /// Returning false gives each request its own instance, because ProcessRequest
        /// stores the current context in the _context and _request fields, so those fields
        /// must hold per-request state.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        public void ProcessRequest(HttpContext context)
        {
            string resultMessage = "";
            try
            {
                _context = context;
                var request = context.Request;
                // For a path such as /a/b/DealDocument the split gives "", "a", "b",
                // "DealDocument", so actionStr is "DealDocument"; the switch upper-cases it, so
                // the action name is matched without regard to case.
                string currentName = request.FilePath;
                string[] pathSplit = currentName.Split(new char[] { '/' });
                string actionStr = pathSplit.Length > 0 ? pathSplit[pathSplit.Length - 1].Trim() : "";

                // From and To stay 0 when the body lacks them or they do not parse as integers;
                // they are passed unchanged as the range arguments of the list and detail calls.
                long lUserID = 0;
                int iFrom = 0;
                int iTo = 0;
               
                // A missing session entry, or one that is not a Context, takes the else branch,
                // which answers with success false and errorCode 4 instead of throwing.
                Context userContext = context.Session["mobilecontext"] as Context;
                if (userContext != null)
                {
                    lUserID = userContext.UserId;
                    string strBody = GetRequest(context);
                    JSONObject jsonObject = KDObjectConverter.DeserializeObject<JSONObject>(strBody);
                    if (jsonObject != null)
                    {
                        object objFrom, objTo;
                        if (jsonObject.TryGetValue(FROM, out objFrom))
                        {
                            int.TryParse(objFrom.ToString(), out iFrom);
                        }
                        if (jsonObject.TryGetValue(TO, out objTo))
                        {
                            int.TryParse(objTo.ToString(), out iTo);
                        }
                    }

                    string osType = request.Headers[DEVICETYPE]; // Android or IOS
                    string clientID = request.Headers[UID]; // 终端唯一标识
                    

                    // An action name not listed here leaves resultMessage as the empty string, so
                    // the response body is empty.
                    switch (actionStr.ToUpperInvariant())
                    {
                        case "TODOLIST":
                            string docTypeId = "";
                            docTypeId = jsonObject[DOCTYPEID].ToString();
                            resultMessage = MobileServiceHelper.GetUserToDoList(userContext, lUserID, iFrom, iTo,docTypeId);
                            break;
                        case "DONELIST":
                            resultMessage = MobileServiceHelper.GetUserDoneList(userContext, lUserID, iFrom, iTo);
                            break;
                        case "GETDOCUMENT":
                            resultMessage = GetDocument(lUserID, iFrom, iTo, userContext, jsonObject);
                            break;
                        case "GETDOCUMENTPATH":
                            resultMessage = GetDocumentPath(userContext, jsonObject);
                            break;
                        case "DEALDOCUMENT":
                            // WorkID, DealID and DealComment are read unconditionally, while
                            // PostId, IgnoreFlag and Target are optional and default to -1, false
                            // and -1; DealDocument treats -1 as "not supplied" for the post and
                            // the target.
                            string workId = jsonObject[WORKID].ToString();
                            string dealId = jsonObject[DEALID].ToString();
                            string dealComment = jsonObject[DEALCOMMENT].ToString();
                            int postId = -1;
                            if (jsonObject.ContainsKey("PostId") && jsonObject["PostId"] != null)
                            {
                                postId = Convert.ToInt32(jsonObject["PostId"]);
                            }
                            bool ignoreFlag = false;
                            if (jsonObject.ContainsKey("IgnoreFlag") && jsonObject["IgnoreFlag"] != null)
                            {
                                ignoreFlag = Convert.ToBoolean(jsonObject["IgnoreFlag"]);
                            }
                            int target = -1;

                            if (jsonObject.ContainsKey("Target") && jsonObject["Target"] != null)
                            {
                                target = Convert.ToInt32(jsonObject["Target"]);
                            }
                            resultMessage = DealDocument(userContext, workId, dealId, dealComment, postId, ignoreFlag, target);
                            break;
                        case "TODODOCTYPELIST":
                            resultMessage = MobileServiceHelper.GetUserToDoListCountByType(userContext, lUserID);
                            break;
                        case "GETDOCUMENTPATHBYINSTID":
                            // For this action WorkID carries a process instance id, not an
                            // assignment id.
                            string instId = jsonObject[WORKID].ToString();
                            resultMessage = MobileServiceHelper.GetDocumentPathByInstId(userContext, instId);
                            break;

                    }
                }
                else
                {
                    JSONObject result = new JSONObject();
                    result.Put("success", false);
                    result.Put("error", ResManager.LoadKDString("未登录系统", "002406030017953", SubSystemType.WF, new Object[] { }));
                    result.Put("errorCode", 4);
                    resultMessage = result.ToJSONString();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a required key missing in the body, becomes
                // {Result: -1, Message}, a different shape from the not-logged-in reply; the stack
                // trace is logged under wf_mobile, with the user context when the session still
                // has one.
                JSONObject jsonResult = new JSONObject();
                jsonResult.Add("Result", -1);
                jsonResult.Add("Message", ex.Message);
                resultMessage = jsonResult.ToJSONString();
                var userContext = context.Session["mobilecontext"] as Context;
                if (userContext != null)
                {
                    LoggerWithContext.Info(userContext, "wf_mobile", ex.StackTrace);
                }
                else
                {
                    Logger.Info("wf_mobile", ex.StackTrace);
                }
                    
            }
            // Written after the try/catch, so both the normal path and the catch path produce a
            // response body.
            context.Response.Write(resultMessage);
        }

        /// <summary>
        /// A ListType of "Running" (any case) treats WorkID as a process instance id, for the
        /// initiator's view; an absent, null or other ListType treats it as an assignment id.
        /// </summary>
        private static string GetDocumentPath(Context userContext, JSONObject jsonObject)
        {
            string listType = "";
            string Id = jsonObject[WORKID].ToString();
            if (jsonObject.Keys.Contains("ListType") && jsonObject["ListType"] != null)
            {
                listType = jsonObject["ListType"].ToString();
            }
            if (listType.EqualsIgnoreCase("Running"))
            {
                //发起人流程状态
                return MobileServiceHelper.GetDocumentPathByInstId(userContext, Id);
            }
            else
            {
                return MobileServiceHelper.GetDocumentPath(userContext, Id);
            }

            
        }

        /// <summary>
        /// Uses the same ListType switch as GetDocumentPath to pick between work detail by process
        /// instance and by assignment, passing the From/To range through.
        /// </summary>
        private static string GetDocument(long lUserID, int iFrom, int iTo, Context userContext, JSONObject jsonObject)
        {
            string listType = "";
            string Id = jsonObject[WORKID].ToString();
            if (jsonObject.Keys.Contains("ListType") && jsonObject["ListType"] != null)
            {
                listType = jsonObject["ListType"].ToString();
            }
            if (listType.EqualsIgnoreCase("Running"))
            {
                //发起人流程状态
                return MobileServiceHelper.GetUserWorkDetailByProcInstId(userContext, lUserID, Id, iFrom, iTo);
            }
            else
            {
                return MobileServiceHelper.GetUserWorkDetail(userContext, lUserID, Id, iFrom, iTo);
            }
        }

        /// <summary>
        /// 获取Post的Function方式
        /// </summary>
        /// <param name="ctx">HttpContext</param>
        /// <returns>字符型的请求数据</returns>
        public string GetRequest(HttpContext ctx)
        {
            _request = ctx.Request;
            string result = string.Empty;
            //请求POST
            using (Stream streamObj = _request.InputStream)
            {
                // The whole body is read into one buffer sized from the stream length and decoded
                // as UTF-8; Convert.ToInt32 throws OverflowException for a body longer than
                // int.MaxValue bytes.
                int streamLen = Convert.ToInt32(streamObj.Length);
                byte[] streamArray = new byte[streamLen];
                streamObj.Read(streamArray, 0, streamLen);
                streamObj.Close();
                result = System.Text.Encoding.UTF8.GetString(streamArray);
            }
            return result;
        }
        /// <summary>
        /// 获取GET或POST方式指定的KEY的值，Request[skey]
        /// </summary>
        /// <param name="ctx">HttpContext</param>
        /// <param name="skey">指定的KEY</param>
        /// <returns>请求结果</returns>
        public String GetRequestQuery(HttpContext ctx, String skey)
        {
            _request = ctx.Request;
            GetRequest(ctx);

            String requestVal = "";
            // A GET reads only the query string; any other method uses HttpRequest's indexer,
            // which searches query string, form, cookies and server variables. The value is
            // trimmed, and a missing or empty one yields "".
            if (_request.RequestType == "GET")
            {
                if (_request.QueryString[skey] != null && !String.IsNullOrEmpty(ctx.Request.QueryString[skey]))
                {
                    requestVal = _request.QueryString[skey].ToString().Trim();
                }
            }
            else
            {
                if (_request[skey] != null && !String.IsNullOrEmpty(_request[skey]))
                {
                    requestVal = _request[skey].ToString().Trim();
                }
            }
            return requestVal;
        }

        /// <summary>
        ///  从Session里获取用户信息Context
        /// </summary>
        /// <param name="userToken">用户凭证</param>
        /// <returns>根据token获取Kingdee.BOS.Context</returns>
        public Context GetContext(string userToken)
        {
            string sSessionName = "S_BOSWeb_Session_Context";
            if (string.IsNullOrEmpty(userToken))
            {
                return null;
            }
            // The session holds a token-to-Context dictionary under this name; an empty token, an
            // absent dictionary or an unknown token all give null.
            Dictionary<string, Context> contTokenDic = HttpContext.Current.Session[sSessionName] as Dictionary<string, Context>;
            if (contTokenDic != null && contTokenDic.ContainsKey(userToken))
            {
                return contTokenDic[userToken] as Context;
            }
            return null;
        }
        /// <summary>
        /// Early exits return a DealBillResult JSON with code -1, except a missing mobile config,
        /// which returns the empty string. Final codes are 1 for success, -1 for failure, 2 for a
        /// mobile-supported interaction that awaits confirmation, and -2 for a non-interactive
        /// message.
        /// </summary>
        public string DealDocument(Context ctx, string workId, string dealID, string dealComment, int selpostId = -1, bool ignoreFlag = false, int target = -1)
        {
            DealBillResult dealResult = null;
            string json = "";
            // workId is the assignment id; OpenApprovalItem returns the id of the approval item
            // that is filled in and submitted below, and the assignment gives the object type and
            // key of the business data.
            string assignId = AssignmentServiceHelper.OpenApprovalItem(ctx, ctx.UserId, workId, false);
            var assign = AssignmentServiceHelper.GetApprovalAssignByAssignId(ctx, workId);
            int? postId = null;
            // With no PostId from the client, TryGetPost uses the user's single valid post or
            // none, and fails only when the user holds several posts.
            if (selpostId == -1)
            {
                //PostID 若客户端没有传那么判断，传入 查不到任职资格会报错
                string msg = "";
                if (!TryGetPost(ctx, workId, out postId, out msg))
                {
                    dealResult = new DealBillResult(-1, msg);
                    json = dealResult.ConvertDataToJson();
                    return json;
                }
            }
            else
            {
                postId = selpostId;
            }
            // The bill's mobile config supplies the form metadata used both to load the business
            // object by assign.KeyValue and as context.Info for the submit.
            BillMobileDataConfig dataConfig = MobileServiceHelper.TryGetBillMobileConfig(ctx, assign.ObjectTypeId);
            if (dataConfig == null)
            {
                return json;
            }
            DynamicObject dataEntity = BusinessDataServiceHelper.LoadSingle(ctx, assign.KeyValue, dataConfig.Info.GetDynamicObjectType());
            ApprovalItem approvalItem = AssignmentServiceHelper.GetApprovalItemById(ctx, assignId);
            approvalItem.ReceiverPostId = postId;
            approvalItem.ObjData = dataEntity;
            approvalItem.Disposition = dealComment;
            // A non-null OperateResult means the item may not be processed and its message is
            // returned; the action result, server completion time and Completed status are set
            // only after this check passes.
            OperateResult result = AssignmentServiceHelper.IsAllowProecss(ctx, ctx.UserId, workId, false);
            if (result != null)
            {
                dealResult = new DealBillResult(-1, result.Message);
                json = dealResult.ConvertDataToJson();
                return json;
            }
            approvalItem.ActionResult = dealID;
            var dateNow = TimeServiceHelper.GetSystemDateTime(ctx);
            approvalItem.CompletedTime = dateNow;
            approvalItem.Status = ApprovalItemStatus.Completed;

            var processType = AssignmentServiceHelper.GetProcessTypeByAssginId(ctx, workId);

            IOperationResult resOP = null;
            if (processType == ProcessType.MultipleApprovalCenter)
            {
                ApprovalAssignmentContext context = new ApprovalAssignmentContext();
                // DealID must be the name of an ApprovalAssignResult member, otherwise Enum.Parse
                // throws and ProcessRequest's catch reports the error.
                var action = (ApprovalAssignResult)Enum.Parse(typeof(ApprovalAssignResult), approvalItem.ActionResult);
                // A reject with no target from the client (0 or less) takes the first activity in
                // the back list that has an approval action; a branch activity, or no such
                // activity, returns the error from CanReject.
                if (action == ApprovalAssignResult.Reject && target <= 0)
                {
                    if (!CanReject(ctx, workId, out var msg, out target))
                    {
                        var rejResult = new DealBillResult(-1, msg);
                        json = rejResult.ConvertDataToJson();
                        return json;
                    }
                }
                
                context.ApprovalItems = new List<ApprovalItem>() { approvalItem };
                context.Info = dataConfig.Info;
                // For an approval with a target, the target activity is added to NextActHandler
                // with a null member list; Target itself is set for approval and reject alike.
                if (target > 0)
                {
                    if (action == ApprovalAssignResult.Approval)
                    {
                        if(context.NextActHandler == null)
                            context.NextActHandler = new Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>>();
                        context.NextActHandler.Add(target,null);
                    }
                    context.Target = target;
                }
                // The interaction options must be on the context before the submit, because they
                // decide whether earlier prompts count as answered.
                SetInteractionFlagContext(context, ignoreFlag);
                resOP = ApprovalAssignmentServiceHelper.SubmitApprovalItem(ctx, context);
            }
            else
            {
                AssignmentContext context = new AssignmentContext();
                context.ApprovalItems = new List<ApprovalItem>() { approvalItem };
                context.Info = dataConfig.Info;
                SetInteractionFlagContext(context, ignoreFlag);
                resOP = AssignmentServiceHelper.SubmitApprovalItem(ctx, context);
            }
            #region 交互处理
            // GetOpResult gives 1 or -1 with a message; the interaction handling below may replace
            // this result.
            string resMsg = GetOpResult(resOP, out var resCode);
            dealResult = new DealBillResult(resCode, resMsg);
            // An empty SimpleMessage asks the user to finish on PC; an interactive,
            // mobile-supported prompt flags the form in session and returns 2, so the client can
            // resend with IgnoreFlag true; an interactive prompt without mobile support returns
            // -1; anything else returns -2 with the message.
            if (resOP.InteractionContext != null)
            {
                string interactionFormId = resOP.InteractionContext.InteractionFormId;
                string interactionMsg = resOP.InteractionContext.SimpleMessage;
                if (string.IsNullOrWhiteSpace(interactionMsg))
                {
                    dealResult = new DealBillResult(-1, ResManager.LoadKDString("存在移动端不支持的交互处理，请到PC端处理。", "002406030028103", SubSystemType.WF));
                }
                else if (resOP.InteractionContext.IsInteractive)
                {
                    if (resOP.InteractionContext.SupportMobile)
                    {
                        SetInteractionFlagSession(interactionFormId);
                        dealResult = new DealBillResult(2, interactionMsg);
                    }
                    else
                    {
                        dealResult = new DealBillResult(-1, string.Format(ResManager.LoadKDString("存在移动端不支持的交互处理，请到PC端处理。({0})", "002406030028502", SubSystemType.WF), interactionMsg));
                    }
                }
                else
                { 
                    dealResult = new DealBillResult(-2, interactionMsg);
                }
            }
            #endregion
            json = dealResult.ConvertDataToJson();
            return json;
        }
        /// <summary>
        /// Creates the session dictionary on first use; a form id already present is simply set to
        /// true again.
        /// </summary>
        private void SetInteractionFlagSession(string formId)
        {
            Dictionary<string, bool> dicInters = _context.Session["_SetGetInteractionFlag_"] as Dictionary<string, bool>;
            if (dicInters == null)
            {
                dicInters = new Dictionary<string, bool>();
            }
            dicInters[formId] = true;
            _context.Session["_SetGetInteractionFlag_"] = dicInters;
        }
        /// <summary>
        /// Builds a fresh OperateOption on each call, so no option from an earlier submit carries
        /// over.
        /// </summary>
        private void SetInteractionFlagContext(AssignmentContext assignCtx,bool ignoreFlag)
        {
            assignCtx.Option = OperateOption.Create();
            assignCtx.Option.SetIgnoreInteractionFlag(ignoreFlag);
            assignCtx.Option.SetIgnoreWarning(ignoreFlag);
            // With ignoreFlag true, warnings and interactions are ignored and every form id stored
            // by earlier calls is answered with InteractionFormResult(true, true); with it false,
            // the stored flags are dropped so the next prompt starts clean.
            if (ignoreFlag)
            {
                Dictionary<string, bool> dicInters = _context.Session["_SetGetInteractionFlag_"] as Dictionary<string, bool>;
                if (dicInters != null && dicInters.Count > 0)
                {
                    Dictionary<string, RespondDataContext> flags = new Dictionary<string, RespondDataContext>();
                    foreach (var item in dicInters)
                    {
                        var res = new RespondDataContext();
                        res.FormResult = new InteractionFormResult(true, true);
                        flags.Add(item.Key, res);
                    }
                    assignCtx.Option.SetInteractionFlag(flags);
                }
            }
            else
            {
                _context.Session["_SetGetInteractionFlag_"] = null;
                _context.Session.Remove("_SetGetInteractionFlag_");
            }
        }
        /// <summary>
        /// assignId receives the workId. Rejection is refused when the current activity is not on
        /// the main flow; otherwise targetId becomes the ActivityId of the first back-list entry
        /// whose definition has an ApprovalAction.
        /// </summary>
        private bool CanReject(Context ctx, string assignId, out string msg, out int targetId)
        {
            targetId = -1;
            msg = "";
            string instId = AssignmentServiceHelper.GetActInstIdByAssignId(ctx, assignId);
            bool isMain;
            var actDefine = (ApprovalActivity)AssignmentServiceHelper.GetActDefineByAssignId(ctx, assignId, out isMain);
            if (!isMain)
            {
                msg = ResManager.LoadKDString("分支流程不允许驳回！", "002406030017959", SubSystemType.WF);
                return false;
            }
            List<RejectActModel> actList = ProcManageServiceHelper.GetBackActInstList(ctx, instId);
            RejectActModel preApprovalAct = actList.FirstOrDefault(p => p.ActivityDefine.ActionEvents.Any(a => a is Kingdee.BOS.Workflow.ActionEvents.ApprovalAction));
            if (preApprovalAct == null)
            {
                msg = ResManager.LoadKDString("当前节点为第一个审批节点，没有可驳回的节点！", "002406030017350", SubSystemType.WF);
                return false;
            }
            targetId = preApprovalAct.ActivityId;
            return true;
        }

        /// <summary>
        /// Success gives code 1 and a fixed message; failure gives -1 and one line for each failed
        /// OperateResult followed by one for each validation error, which is empty if both lists
        /// are empty.
        /// </summary>
        private string GetOpResult(IOperationResult result, out int resultCode)
        {
            resultCode = result.IsSuccess ? 1 : -1;
            StringBuilder sbMsg = new StringBuilder();
            if (result.IsSuccess)
            {
                sbMsg.AppendLine(ResManager.LoadKDString("待办任务处理成功！", "002406030017962", SubSystemType.WF));
            }
            else
            {
                foreach (OperateResult opResult in result.OperateResult)
                {
                    if (!opResult.SuccessStatus)
                    {
                        sbMsg.AppendLine(opResult.Message);
                    }
                }
                foreach (ValidationErrorInfo errResult in result.ValidationErrors)
                {
                    sbMsg.AppendLine(errResult.Message);
                }
            }
            return sbMsg.ToString();
        }
        /// <summary>
        /// 尝试获取 任职资格
        /// </summary>
        /// <returns>true 代表查询成功（即使无符合条件的Post） false 表示查询出错</returns>
        /// <remarks>兼职了多个岗位时 返回false 错误信息为您兼职了多个岗位，移动审批暂时不支持岗位的选择</remarks>
        private bool TryGetPost(Context ctx, string assignId,out int? postId,out string errMessage)
        {
            postId = null;
            errMessage = "";
            var posts = ParticipantHelper.GetValidPosts(ctx, assignId);
            if (posts.Count > 1)
            {
                errMessage = ResManager.LoadKDString("您兼职了多个岗位，移动审批暂时不支持岗位的选择", "002406030017965", SubSystemType.WF);
                return false;
            }
            // Zero valid posts still succeed with postId null; exactly one post uses its Key.
            if (posts.Count == 1)
            {
                postId = posts[0].Key;
            }
            return true;
        }

    }
}
