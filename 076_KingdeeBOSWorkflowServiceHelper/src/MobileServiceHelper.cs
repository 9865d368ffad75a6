/*
 * Exposes the mobile workflow service as a set of static calls. Each call opens a service proxy
 * for the given Context, passes its arguments unchanged to the proxy method of the same name, and
 * closes the proxy before returning. No state is kept between calls, because every method gets its
 * own proxy, so the methods are independent and can be called in any order. Results come back
 * exactly as the proxy returns them: JSON text, JSONObject or JSONArray values, typed models, a
 * bool, or out parameters. The same ctx goes to the factory and to the forwarded call, so the
 * service sees the Context the caller supplied.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Msg;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 统一封装工作流移动服务的调用流程，通过服务代理模式来创建服务提供类
    /// </summary>
    /// <remarks>开发一个作业只有四步，如果这四步都写在service层，虽然看上去很简单，
    /// 但出现问题跟踪代码时却非常不方便，特别是对新手来说，因为上下文已经丢失，
    /// 所以通过这种方式将上下文完整地从Form层逐步传递到Service层，以保持上下文的连贯性。
    /// 一个Service至少需要关注四步，第一步获取Service代理类，第二步调用Service的方法，
    /// 第三步关闭Service服务，最后将结果返回至Form的Run方法中。
    /// 
    /// 该类适用于与移动端对接完成业务处理的功能使用
    /// </remarks>
    public class MobileServiceHelper
    {
        /// <summary>
        /// 待办列表
        /// </summary>
        public static string GetUserToDoList(Context ctx,
            long userID,
            int iFrom,
            int iTo,
            string sBillType = "")
        {
            // The proxy is fetched before the try block. If the factory call throws, nothing has
            // been opened, so nothing needs closing, and the exception goes straight to the
            // caller. Every method below follows this same fetch, call, close shape.
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // iFrom and iTo are forwarded with no range check here, so the service alone
                // interprets the paging bounds. When the caller omits sBillType, its declared
                // default is forwarded as the filter.
                return WorkFlowMobileService.GetUserToDoList(ctx, userID, iFrom, iTo,sBillType);
            }
            finally
            {
                // The finally block runs whether the call returns or throws, so the proxy is
                // released on both paths. The value from the return statement is computed first
                // and handed back after the close completes.
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }
        /// <summary>
        /// 待办数量
        /// </summary>
        public static string GetUserToDoListCountByType(Context ctx, long userID)
        {
            // A new proxy is opened for this call even though it takes only a user id. Proxies are
            // never shared between the helper methods.
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The count comes back as a string, so the caller must parse it into numbers if it
                // needs them.
                return WorkFlowMobileService.GetUserToDoListCountByType(ctx, userID);
            }
            finally
            {
                // Closing here keeps the proxy owned by this method alone. The caller never
                // receives the service object, so it cannot leave it open.
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 已办列表
        /// </summary>
        public static string GetUserDoneList(Context ctx,
            long userID,
            int iFrom,
            int iTo)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This takes the same iFrom and iTo paging pair as GetUserToDoList but no bill
                // type filter. The done list and the to-do list are separate service calls, so a
                // screen that needs both opens two proxies one after the other.
                return WorkFlowMobileService.GetUserDoneList(ctx, userID, iFrom, iTo);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 工作详情
        /// </summary>
        public static string GetUserWorkDetail(Context ctx,
            long userID,
            string sWorkID,
            int from, int to)
        {
            // The work item is identified only by the sWorkID string. Any parsing or lookup of
            // that id happens on the service side.
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The from and to pair is passed through without validation, just like the paging
                // bounds of the list methods.
                return WorkFlowMobileService.GetUserWorkDetail(ctx, userID,
                    sWorkID, from, to);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 工作详情(通过实例Id)
        /// </summary>
        public static string GetUserWorkDetailByProcInstId(Context ctx,
            long userID,
            string instId,
            int from, int to)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This mirrors GetUserWorkDetail but keys the lookup by process instance id
                // instead of work id. Choose whichever variant matches the id the caller holds.
                return WorkFlowMobileService.GetUserWorkDetailByProcInstId(ctx, userID,
                    instId, from, to);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }
        /// <summary>
        /// 获取内容(带权限和脱密)
        /// </summary>
        public static string GetDocumentPath(Context ctx, string workId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This helper does not inspect or filter the returned string. Whatever checks
                // apply to the content are done by the service before it returns.
                return WorkFlowMobileService.GetDocumentPath(ctx, workId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取内容(带权限和脱敏-流程实例Id) 
        /// </summary>
        public static string GetDocumentPathByInstId(Context ctx, string prcInstId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This is the instance-id form of GetDocumentPath. prcInstId goes in the same
                // argument position that workId takes there.
                return WorkFlowMobileService.GetDocumentPathByInstId(ctx, prcInstId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取单据移动端配置
        /// </summary>
        public static BillMobileDataConfig TryGetBillMobileConfig(Context ctx, string formId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // "Try" appears only in the name. This helper adds no fallback: it returns
                // whatever the service hands back, null included, so callers must handle a missing
                // configuration themselves.
                return WorkFlowMobileService.TryGetBillMobileConfig(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 附件列表
        /// </summary>
        public static string AttachmentList(Context ctx, string workId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The attachment list is returned as a string. Callers that want a parsed object
                // can use GetAttachmentList, GetAttachmentListByFormId or
                // GetAttachmentListByInstId below, which return JSONObject.
                return WorkFlowMobileService.AttachmentList(ctx, workId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 附件列表（使用实例Id）
        /// </summary>
        public static string AttachmentListByInstId(Context ctx, string prcInstId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This is the instance-id variant of AttachmentList. Like the other ById and
                // ByInstId pairs in this class, it differs only in which key the service receives.
                return WorkFlowMobileService.AttachmentListByInstId(ctx, prcInstId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 我的申请列表
        /// </summary>
        public static string GetUserRunningList(Context ctx,
            long userID,
            int iFrom,
            int iTo)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This takes the same iFrom and iTo paging arguments as the to-do and done lists.
                // The three lists are separate service calls with separate proxies.
                return WorkFlowMobileService.GetUserRunningList(ctx, userID, iFrom, iTo);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }
        /// <summary>
        /// 获取分配状态
        /// </summary>
        public static string GetAssignStatus(Context ctx, long userID, string sWorkID)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // Both the user id and the work id are needed here, so the service can report the
                // assignment status as it applies to that user.
                return WorkFlowMobileService.GetAssignStatus(ctx, userID, sWorkID);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取流程单据 
        /// </summary>
        public static JSONObject GetBillDetail(Context ctx, string id, int flag = 1)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // When omitted, flag is forwarded as the declared default of 1, with no meaning
                // attached to it in this helper. GetRouterPath takes the same id and flag pair, so
                // a screen showing a bill and its route makes two calls, each with its own proxy.
                return WorkFlowMobileService.GetBillDetail(ctx, id, flag);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }
        /// <summary>
        /// 获取审批流走向
        /// </summary>
        public static List<ChartActivityInfo> GetRouterPath(Context ctx, string id, int flag = 1)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The list of chart activities is returned as the service built it. This helper
                // neither sorts nor copies it.
                return WorkFlowMobileService.GetRouterPath(ctx, id, flag);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取正式单据类型列表
        /// </summary>
        public static string GetMobileBillTypeList(Context ctx)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This returns text, while GetMobileBillType below returns a JSONArray. They are
                // different service calls, not two formats of one result.
                return WorkFlowMobileService.GetMobileBillTypeList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取移动审批的单据类型（每行 DocTypeID, DocTypeName）
        /// </summary>
        public static JSONArray GetMobileBillType(Context ctx)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The JSONArray comes straight from the service. Its row shape is whatever the
                // service produces.
                return WorkFlowMobileService.GetMobileBillType(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取单据类型
        /// </summary>
        public static string GetBillTypeList(Context ctx, long userID, string listFormID)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // listFormID is forwarded alongside the user id. The same pairing appears in
                // GetObjectTypeByUser.
                return WorkFlowMobileService.GetBillTypeList(ctx, userID, listFormID);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取单据附件
        /// </summary>
        public static JSONObject GetAttachmentList(Context ctx, string AssignId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This variant is keyed by the assignment id. The two methods that follow return
                // the same JSONObject kind, keyed instead by form id plus fid or by process
                // instance id.
                return WorkFlowMobileService.GetAttachmentList(ctx, AssignId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取单据附件(formId和fid)
        /// </summary>
        public static JSONObject GetAttachmentListByFormId(Context ctx,
             string formId, string fid)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // Both formId and fid are needed to pick the bill. Neither is checked here before
                // forwarding.
                return WorkFlowMobileService.GetAttachmentListByFormId(ctx, formId, fid);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取单据附件(流程实例Id)
        /// </summary>
        public static JSONObject GetAttachmentListByInstId(Context ctx, string prcInstId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This is the process-instance key for the attachment lookup. Callers holding only
                // an assignment id should use GetAttachmentList instead.
                return WorkFlowMobileService.GetAttachmentListByInstId(ctx, prcInstId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取移动端当前用户待办列表的待办单据类型列表,为了显示未操作待办的前面三个红点
        /// </summary>
        public static JSONArray GetObjectTypeByUser(Context ctx, long userId, string listFormId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This overload carries no extra filter. The service decides which objects to list
                // for this user and list form.
                return WorkFlowMobileService.GetObjectTypeByUser(ctx, userId, listFormId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取移动端当前用户待办列表的待办单据类型列表,为了显示未操作待办的前面三个红点（带where条件）
        /// </summary>
        public static JSONArray GetObjectTypeByUser(Context ctx, long userId, string listFormId, IList<string> whereSqls, IList<SqlParam> whereParams)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The whereSqls and whereParams lists go through unchanged, and this helper
                // neither checks nor pairs their entries. Building matching fragments and
                // parameters is left entirely to the caller.
                return WorkFlowMobileService.GetObjectTypeByUser(ctx, userId, listFormId, whereSqls, whereParams);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取移动端我的申请列表的流程模板类型列表
        /// </summary>
        public static JSONArray GetProcdefNameByUser(Context ctx, long userId, string status = "1")
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // When omitted, status is forwarded as its declared default string. Callers that
                // need another status must pass it explicitly.
                return WorkFlowMobileService.GetProcdefNameByUser(ctx, userId, status);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 更新分配表BOS_Assignment，TaskType任务类转发
        /// 操作步骤：人员A把当前待办任务转发给人员B进行处理，转发后B的待办任务创建一条新的任务数据，并设置为“转发的任务”，人员A的原来任务状态更改为“已转发”。
        /// </summary>
        public static bool AssignForwarded(Context ctx, long userId, string assignId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The bool from the service is returned as is. This helper adds no retry and does
                // not reread the assignment afterwards.
                return WorkFlowMobileService.AssignForwarded(ctx, userId, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取流程实例当前发起人的用户Id
        /// </summary>
        public static void GetProcOriginator(Context ctx, string procInstId, out long originatorId, out int? orginatorPostId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // C# requires both out values to be assigned on a normal return, and forwarding
                // them as out arguments to the service meets that requirement. If the service
                // throws, the finally still closes the proxy and the exception propagates to the
                // caller.
                WorkFlowMobileService.GetProcOriginator(ctx, procInstId, out originatorId, out orginatorPostId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 更改任务单从“未审核”状态变为由当前人员“审批完成”
        /// </summary>
        public static void ChangeTodoAssignToCompleted(Context ctx, string assignId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This returns nothing, so success is signalled only by the absence of an
                // exception. A failure inside the service reaches the caller after the proxy is
                // closed.
                WorkFlowMobileService.ChangeTodoAssignToCompleted(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取异常信息首页信息
        /// </summary>
        public static List<WFExceptionMessage> GetExceptionMessageList(Context ctx, XTLogMsgParam param)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The query object param is forwarded whole. Any filtering it describes is applied
                // by the service.
                return WorkFlowMobileService.GetExceptionMessageList(ctx, param);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 重新发送异常信息
        /// </summary>
        public static XTSendResult RepeatSendExceptionMessage(Context ctx, ErrorLogMessage message)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The message to resend is passed through unchanged. The send result object from
                // the service is returned for the caller to inspect.
                return WorkFlowMobileService.RepeatSendExceptionMessage(ctx, message);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取满足过滤条件的主键Id列表
        /// </summary>
        public static IList<string> GetTodoBillIdListByFilter(Context ctx,
            string formId,
            IList<MobileSeachSqlParamModel> billSqlModels,
            IList<MobileSeachSqlParamModel> wfSqlModels,
            IList<MobileSeachSqlParamModel> orderBySqlModels,
            int? pageIndex = default(int?),
            int? limit = default(int?))
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // pageIndex and limit default to null, and null is forwarded rather than replaced
                // with a page size here. The service therefore decides how a request without
                // paging is handled.
                return WorkFlowMobileService.GetTodoBillIdListByFilter(ctx, formId, billSqlModels, 
                wfSqlModels, orderBySqlModels, pageIndex, limit);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取满足过滤条件的主键Id列表
        /// </summary>
        public static IList<string> GetDoneBillIdListByFilter(Context ctx,
            string formId,
            IList<MobileSeachSqlParamModel> billSqlModels,
            IList<MobileSeachSqlParamModel> wfSqlModels,
            IList<MobileSeachSqlParamModel> orderBySqlModels,
            int? pageIndex = default(int?),
            int? limit = default(int?))
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This is the done-list counterpart of GetTodoBillIdListByFilter. It has the same
                // three model lists and optional paging, forwarded in the same order.
                return WorkFlowMobileService.GetDoneBillIdListByFilter(ctx, formId, billSqlModels, 
                wfSqlModels, orderBySqlModels, pageIndex, limit);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 保存工作流用户设置
        /// </summary>
        public static bool SaveWorkflowUserSettings(Context ctx, long userId, MobileWfUserSettingModel settingModel)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // Saving and loading use separate proxies. A LoadWorkflowUserSettings call made
                // right after this one opens its own connection to the service.
                return WorkFlowMobileService.SaveWorkflowUserSettings(ctx, userId, settingModel);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 获取工作流用户设置
        /// </summary>
        public static MobileWfUserSettingModel LoadWorkflowUserSettings(Context ctx, long userId)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The settings model returned here is of the type that SaveWorkflowUserSettings
                // accepts, so a caller can load it, change it, and save it back.
                return WorkFlowMobileService.LoadWorkflowUserSettings(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>
        /// 判断是否允许下载附件
        /// </summary>
        public static bool EnableFileDownload(Context ctx)
        {
            IWorkFlowMobileService WorkFlowMobileService = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The context is the only input. This helper caches nothing, so every call asks
                // the service again.
                return WorkFlowMobileService.EnableFileDownload(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(WorkFlowMobileService);
            }
        }

        /// <summary>流程实例单据的分录附件</summary>
        public static JSONObject GetEntryAttachmentListByInstId(Context ctx, string prcInstId)
        {
            // The variable is named differently from the methods above, but the pattern is the
            // same: fetch, call, then close in finally.
            IWorkFlowMobileService service = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                return service.GetEntryAttachmentListByInstId(ctx, prcInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>任务单据的分录附件</summary>
        public static JSONObject GetEntryAttachmentList(Context ctx, string assignId)
        {
            IWorkFlowMobileService service = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This is the assignment-id key for entry attachments. It matches
                // GetAttachmentList, which returns attachments at bill level.
                return service.GetEntryAttachmentList(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>单据的分录附件</summary>
        public static JSONObject GetEntryAttachmentListByFormId(Context ctx, string formId, string fid)
        {
            IWorkFlowMobileService service = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // This is the form id plus fid key for entry attachments. It matches the
                // bill-level GetAttachmentListByFormId.
                return service.GetEntryAttachmentListByFormId(ctx, formId, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>按单据与流程条件过滤的我的委托单据内码</summary>
        public static IList<string> GetConsignBillIdListByFilter(Context ctx, string billType, IList<Kingdee.BOS.Workflow.Models.Mobile.MobileSeachSqlParamModel> billFilterModels, IList<Kingdee.BOS.Workflow.Models.Mobile.MobileSeachSqlParamModel> wfFilterModels, IList<Kingdee.BOS.Workflow.Models.Mobile.MobileSeachSqlParamModel> wfOrderByModels, string searchFilter, string sortFilter)
        {
            IWorkFlowMobileService service = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // Besides the three model lists, searchFilter and sortFilter are passed as plain
                // strings. None of these inputs is combined or checked before the call.
                return service.GetConsignBillIdListByFilter(ctx, billType, billFilterModels, wfFilterModels, wfOrderByModels, searchFilter, sortFilter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>单据各分录的附件数（按分录标识）</summary>
        public static JSONObject GetBillEntryAttachmentCount(Context ctx, string formId, string keyValue)
        {
            IWorkFlowMobileService service = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // keyValue identifies the bill within formId. The per-entry counts come back
                // inside the JSONObject exactly as the service shaped them.
                return service.GetBillEntryAttachmentCount(ctx, formId, keyValue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>附件是否合并显示</summary>
        public static bool IsFileMergeDisplay(Context ctx)
        {
            IWorkFlowMobileService service = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // Like EnableFileDownload, this depends only on the context and is fetched anew on
                // every call.
                return service.IsFileMergeDisplay(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>用户名称</summary>
        public static string GetUserName(Context ctx, long userId)
        {
            IWorkFlowMobileService service = ServiceFactory.GetWorkFlowMobileService(ctx);
            try
            {
                // The user name is looked up through the service each time. Repeated calls for the
                // same user open a new proxy every time.
                return service.GetUserName(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
