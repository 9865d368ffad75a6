/*
 * Reads figures for a personal workflow center through an ICenterService: center info, message
 * counts, assignment counts and lists, forward, add-sign and consign counts, and the running
 * process-instance count. It also initializes a user's personal settings. Every method obtains the
 * service from ServiceFactory with the Context, forwards its arguments, returns the result
 * unchanged and closes the service in a finally block even when the call throws. Some methods take
 * an explicit userId, while others pass only the Context, so for those the Context is the only
 * input the service receives. Nothing is cached: each count costs a separate get, call and close.
 */
using Kingdee.BOS.Workflow.Contracts;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Models.Assignment;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class CenterServiceHelper
    {
        public static CenterInfo GetPersonalCenterInfo(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetPersonalCenterInfo(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Same input as GetPersonalCenterInfo but calls the service's grouping-by-bill-type
        /// method. Both return a CenterInfo as received.
        /// </summary>
        public static CenterInfo GetPersonalCenterInfoGroupByBillType(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetPersonalCenterInfoGroupByBillType(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns nothing, so a failure reaches the caller only as an exception, after the finally
        /// block has closed the service.
        /// </summary>
        public static void InitPersonalSetting(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);

            try
            {
                service.InitPersonalSetting(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This and the other parameterless count methods send only ctx. The int they return is
        /// whatever the service gives, with no range check here.
        /// </summary>
        public static int GetCommonMessageCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetCommonMessageCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetWFMessageCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetWFMessageCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetSchduleMsgCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetSchduleMsgCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetWarnMergeMessage(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetWarnMergeMessage(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetUnCompletedAssignCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetUnCompletedAssignCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Sends all userIds in one call and returns a dictionary keyed by long. Duplicates or
        /// empty input are forwarded unchanged, so which ids appear in the result is decided by the
        /// service.
        /// </summary>
        public static Dictionary<long, int> GetUserUnCompletedAssignCount(Context ctx, List<long> userIds)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetUserUnCompletedAssignCount(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The completed and uncompleted variants share AssignCountInfo as element type and differ
        /// only in the service method called. The List is returned as received, not copied here.
        /// </summary>
        public static List<AssignCountInfo> GetCompletedAssignCountInfos(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetCompletedAssignCountInfos(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<AssignCountInfo> GetUnCompletedAssignCountInfos(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetUnCompletedAssignCountInfos(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// GetMyForwardCount and GetMyAddsignCount take userId explicitly, unlike the Context-only
        /// counts above.
        /// </summary>
        public static int GetMyForwardCount(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetMyForwardCount(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetMyAddsignCount(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetMyAddsignCount(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetCompletedAssignCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetCompletedAssignCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetCommonSendMessageCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetCommonSendMessageCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetDelMessageCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetDelMessageCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Sends only ctx, so any filtering of running instances comes from the Context or the
        /// service.
        /// </summary>
        public static int GetProcInstRunningCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetProcInstRunningCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>我的委托数</summary>
        public static int GetMyConsignCount(Context ctx, long userId)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                return service.GetMyConsignCount(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>工作流已发消息数</summary>
        public static int GetWFSendMessageCount(Context ctx)
        {
            ICenterService service = ServiceFactory.GetCenterService(ctx);
            try
            {
                // Context-only like GetCommonSendMessageCount, but calls the workflow-specific
                // service method.
                return service.GetWFSendMessageCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
