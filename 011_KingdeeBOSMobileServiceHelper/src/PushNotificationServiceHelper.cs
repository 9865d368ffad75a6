/*
 * Static pass-throughs to IPushNotificationService for registration and for sending push messages.
 * Each call gets a service for the context, forwards its arguments with that context, and closes
 * the service in a finally block. Both methods return nothing.
 */
using Kingdee.BOS.Mobile.Push;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Mobile.Contract;
namespace Kingdee.BOS.Mobile.ServiceHelper
{
    public static class PushNotificationServiceHelper
    {
        /// <summary>
        /// 企业版注册
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataObject"></param>
        public static void RegisterEnterPrice(Context ctx, DynamicObject dataObject)
        {
            IPushNotificationService service = ServiceFactory.GetService<IPushNotificationService>(ctx);
            try
            {
                // With no return value, a failure can reach the caller only as an exception, which
                // is raised after the service is closed.
                service.RegisterEnterPrice(ctx, dataObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送推送消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messages"></param>
        public static void Send(Context ctx, PushMessage[] messages)
        {
            IPushNotificationService service = ServiceFactory.GetService<IPushNotificationService>(ctx);
            try
            {
                // The whole messages array goes to the service in one call; a null or empty array
                // is not checked here.
                service.Send(ctx, messages);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
