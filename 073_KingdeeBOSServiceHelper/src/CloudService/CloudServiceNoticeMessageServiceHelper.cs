/*
 * Forwards notice-message calls to an ICloudServiceNoticeMessageService: it marks one message read
 * by id and fetches a user's top unread message as a DynamicObject. Each call opens and closes its
 * own service instance.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.CloudService;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper.CloudService
{
    public class CloudServiceNoticeMessageServiceHelper
    {
        public static void SetMesageIsReaded(Context ctx, long messageId)
        {
            ICloudServiceNoticeMessageService casm = ServiceFactory.GetService<ICloudServiceNoticeMessageService>(ctx);
            try
            {
                // Nothing is returned, so a failure reaches the caller only as an exception, and
                // finally closes the service before it leaves.
                casm.SetMesageIsReaded(ctx, messageId);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        public static DynamicObject GetTopUnReadedMessage(Context ctx, long userId)
        {
            ICloudServiceNoticeMessageService casm = ServiceFactory.GetService<ICloudServiceNoticeMessageService>(ctx);
            try
            {
                return casm.GetTopUnReadedMessage(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }
    }
}
