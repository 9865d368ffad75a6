/*
 * Reads message-center reminder settings for a user and triggers a settings update by delegating
 * each call to a service obtained from ServiceFactory for the given context. Each method opens its
 * own service, forwards its arguments unchanged to the same-named service method and returns that
 * result. The service is closed in a finally block, so it is released even when the call throws,
 * and the exception still reaches the caller. No state is kept between calls.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Workflow.Contracts;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 消息中心相关的服务辅助类
    /// </summary>
    public static class InfoCenterServiceHelper
    {
        public static bool GetIsAssignWindowRemind(Kingdee.BOS.Context ctx, long userId = 0L)
        {
            // The service is obtained before the try, so if obtaining it throws, CloseService is
            // never reached for it.
            var service = ServiceFactory.GetInfCenterService(ctx);
            try
            {
                return service.GetIsAssignWindowRemind(ctx, userId);
            }
            finally
            {
                // The return value is computed before this runs, so the caller receives it only
                // after the service is closed.
                ServiceFactory.CloseService(service);
            }
        }

        public static bool GetIsAssignSoundRemind(Kingdee.BOS.Context ctx, long userId = 0L)
        {
            var service = ServiceFactory.GetInfCenterService(ctx);
            try
            {
                return service.GetIsAssignSoundRemind(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool GetIsProMsgWindowRemind(Kingdee.BOS.Context ctx, long userId = 0L)
        {
            var service = ServiceFactory.GetInfCenterService(ctx);
            try
            {
                return service.GetIsProMsgWindowRemind(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool GetIsCommonMsgWindowRemind(Kingdee.BOS.Context ctx, long userId = 0L)
        {
            var service = ServiceFactory.GetInfCenterService(ctx);
            try
            {
                return service.GetIsCommonMsgWindowRemind(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool GetIsScheduleExceptionMsgWindowRemind(Kingdee.BOS.Context ctx, long userId = 0L)
        {
            var service = ServiceFactory.GetInfCenterService(ctx);
            try
            {
                return service.GetIsScheduleExceptionMsgWindowRemind(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike the other methods, this one takes no user id and returns nothing; a failure shows
        /// only as an exception.
        /// </summary>
        public static void UpdateAllHisSetingFromAdmin(Kingdee.BOS.Context ctx)
        {
            var service = ServiceFactory.GetInfCenterService(ctx);
            try
            {
                service.UpdateAllHisSetingFromAdmin(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// As in the reminder queries, userId defaults to 0, and the service decides how 0 is
        /// handled.
        /// </summary>
        public static bool IsExistUserSetting(Context ctx, long userId = 0)
        {
            var service = ServiceFactory.GetInfCenterService(ctx);
            try
            {
                return service.IsExistUserSetting(ctx, userId);
            }
            finally
            {
                // Same cleanup as the other methods, so no service stays open after this call.
                ServiceFactory.CloseService(service);
            }
        }
    }
}
