/*
 * Static pass-throughs to IDingDingService for asynchronous message sending, send-progress and
 * send-result lookup, and app-info lookup. Each method gets a service from ServiceFactory for the
 * given context, passes that context and its arguments on, returns the result unchanged, and
 * closes the service in a finally block. No state is kept between calls, so a progress or result
 * lookup depends only on the agentId and taskId passed in.
 */
using Kingdee.BOS.Mobile.DataEnties;
using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.Mobile.Contract;
namespace Kingdee.BOS.Mobile.ServiceHelper
{
    public static class DingDingServiceHelper
    {
        /// <summary>
        /// 异步发送消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static MobileResponse AsyncSend(Context ctx, MobileMessage message)
        {
            // Each method gets its own service here and closes it before returning, so no service
            // object is held by this class.
            IDingDingService service = ServiceFactory.GetService<IDingDingService>(ctx);
            try
            {
                // The MobileResponse is returned as the service gives it; nothing here checks it
                // for success.
                return service.AsyncSend(ctx, message);
            }
            finally
            {
                // Closing happens even when AsyncSend throws; the exception still reaches the
                // caller afterwards.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取消息发送进度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="agentId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetSendProgress(Context ctx, string agentId, long taskId)
        {
            IDingDingService service = ServiceFactory.GetService<IDingDingService>(ctx);
            try
            {
                // The progress string is returned unparsed; what it holds is up to the service.
                return service.GetSendProgress(ctx, agentId, taskId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取消息发送结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="agentId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetSendResult(Context ctx, string agentId, long taskId)
        {
            IDingDingService service = ServiceFactory.GetService<IDingDingService>(ctx);
            try
            {
                // Same pattern as the progress lookup, and the result string is not parsed or
                // checked here.
                return service.GetSendResult(ctx, agentId, taskId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取钉钉应用信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cloudAppId"></param>
        /// <returns></returns>
        public static DynamicObject GetDingDingAppInfo(Context ctx, int cloudAppId)
        {
            IDingDingService service = ServiceFactory.GetService<IDingDingService>(ctx);
            try
            {
                // The app record is returned as a DynamicObject without checking for null or empty
                // data.
                return service.GetDingDingAppInfo(ctx, cloudAppId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
