/*
 * Reads workflow chart data through a chart service: chart metadata, process names, approval
 * details for each activity, routing data, version XML, and the process instance ids linked to a
 * bill. Each static method opens the service for the context, forwards its arguments unchanged to
 * the service method of the same name, and returns the result. The finally block closes the
 * service whether the call returns or throws. The methods share no state and can be called in any
 * order.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 流程图服务接口
    /// </summary>
    public static class WorkflowChartServiceHelper
    {
        /// <summary>
        /// 获取流程图元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procDefId">流程模板DefId(首次草稿版提交图时，ProcDefId=VersionId，所以如果获取草稿的图，优先获取VersionId)</param>
        /// <returns></returns>
        public static WorkflowChartMetaData GetWorkflowChartByProcDefId(Context ctx, string procDefId)
        {
            // The service is acquired before the try block, so if opening it fails, no close is
            // attempted.
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // The three chart metadata methods differ only in which identifier they pass:
                // template def id, process instance id or version id. All three return
                // WorkflowChartMetaData.
                return service.GetWorkflowChartByProcDefId(ctx, procDefId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取流程图元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstanceId">流程实例procInstId</param>
        /// <returns></returns>
        public static WorkflowChartMetaData GetWorkflowChartByProcInstId(Context ctx, string procInstanceId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // The instance id is passed as is. Any mapping from the instance to its template
                // happens in the service.
                return service.GetWorkflowChartByProcInstId(ctx, procInstanceId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过VersionId获取流程图StagingInfos
        /// <para>如果审批流程已经发布了，那么最新的版本Id会存在StagingInfos中</para>
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="versionId">流程模板VersionId</param>
        /// <returns></returns>
        public static WorkflowChartMetaData GetWorkflowChartByVersionId(Context ctx, string versionId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // versionId goes to a separate service method from procDefId. Callers holding a
                // draft's version id should use this method rather than the def-id method above.
                return service.GetWorkflowChartByVersionId(ctx, versionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据流程模板Id获取流程名
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procDefId">流程模板Id</param>
        /// <returns></returns>
        public static string GetProcNameByProcDefId(Context ctx, string procDefId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // The three name methods mirror the three chart metadata methods and take the same
                // three kinds of identifier.
                return service.GetProcNameByProcDefId(ctx, procDefId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据流程实例ID获取流程名
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstanceId">流程实例ID</param>
        /// <returns></returns>
        public static string GetProcNameByProcInstId(Context ctx, string procInstanceId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // The name lookup is by process instance id, and the service's string is returned
                // unchanged, including null if the service returns null.
                return service.GetProcNameByProcInstId(ctx, procInstanceId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据流程版本ID获取流程名
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="versionId">流程版本ID</param>
        /// <returns></returns>
        public static string GetProcNameByVersionId(Context ctx, string versionId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // This is the version-id form of the name lookup. Like the others, it opens its
                // own service for a single call.
                return service.GetProcNameByVersionId(ctx, versionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 是否在活动节点上包含客户端自定义动作
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <param name="activityId">活动节点的数据库id</param>
        /// <returns></returns>
        public static bool IsIncludeClientActionEvent(Context ctx, string procInstId, int activityId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // activityId is an int database id. The method pairs it with a process instance id
                // string.
                return service.IsIncludeClientActionEvent(ctx, procInstId, activityId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取流程图节点审批记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <param name="activityId">活动节点的数据库id</param>
        /// <returns></returns>
        public static List<ChartActionInfo> GetCompletedAprovalDetails(Context ctx, string procInstId, int activityId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // Completed details come from this service method and pending ones from
                // GetNotCompleteApprovalDetails below. Both return ChartActionInfo lists for the
                // same inputs.
                return service.GetCompletedAprovalDetails(ctx, procInstId, activityId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取未审批的任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <param name="activityId">活动节点的数据库id</param>
        /// <returns></returns>
        public static List<ChartActionInfo> GetNotCompleteApprovalDetails(Context ctx, string procInstId, int activityId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // This takes the same inputs as GetCompletedAprovalDetails. To show a whole
                // activity, a caller makes both calls, each with its own service open and close.
                return service.GetNotCompleteApprovalDetails(ctx, procInstId, activityId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取审批过程或自定义动作详情
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <param name="activityId">活动节点的数据库id</param>
        /// <param name="actionEventId">动作Id</param>
        /// <param name="activityState">活动状态</param>
        /// <returns></returns>
        public static List<string> GetActionDetails(Context ctx, string procInstId, int activityId, int actionEventId, MapStateResult activityState)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // activityState is passed along with the activity id and the action id. The helper
                // does not branch on it, so every state value reaches the service.
                return service.GetActionDetails(ctx, procInstId, activityId, actionEventId, activityState);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取流程实例底层数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns>List ChartActivityInfo</returns>
        public static List<ChartActivityInfo> GetProcessRouter(Context ctx, string procInstId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // This returns the ChartActivityInfo list as the service builds it. Its elements
                // are not copied or reordered here.
                return service.GetProcessRouter(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取流程实例Xml内容，用以生成图片
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns></returns>
        public static string GetProcessVersionXml(Context ctx, string procInstId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // The XML is returned as a raw string, with no parsing or validation in this
                // helper.
                return service.GetProcessVersionXml(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过单据获取对应流程实例ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="pkValue">单据ID</param>
        /// <returns></returns>
        public static string GetProcInstIdByBillInst(Context ctx, string formId, string pkValue)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // This returns a single id string. GetCurrentProcInstIdByBill below also reports
                // earlier instance ids through an out parameter.
                return service.GetProcInstIdByBillInst(ctx, formId, pkValue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据ProcInstId获取多个流程实例ID的列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns>流程实例ID的数组</returns>
        public static string[] GetProcInstIds(Context ctx, string procInstId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // A single instance id goes in and an array of ids comes back. The helper does not
                // deduplicate or sort them.
                return service.GetProcInstIds(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断单据是否存在启用状态的流程模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static bool HasTemplate(Context ctx, string formId)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // formId is the only key. The service's bool result is returned unchanged.
                return service.HasTemplate(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断在模板发布后是否存在流程实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="processID"></param>
        /// <returns></returns>
        public static bool HasHisProcInst(Context ctx, string processID)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // processID is forwarded to the service without checking its format.
                return service.HasHisProcInst(ctx, processID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过业务单据获取最新的流程实例,并且返回历史的历史的流程实例ID
        /// </summary>
        public static string GetCurrentProcInstIdByBill(Context ctx, string formId, string pkValue, out string[] hisProcInstIds)
        {
            var service = ServiceFactory.GetWorkflowChartService(ctx);
            try
            {
                // hisProcInstIds is passed straight through as the service's out parameter. It is
                // set only when the call returns normally; if the call throws, the exception
                // reaches the caller after the service closes.
                return service.GetCurrentProcInstIdByBill(ctx, formId, pkValue, out hisProcInstIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


    }
}
