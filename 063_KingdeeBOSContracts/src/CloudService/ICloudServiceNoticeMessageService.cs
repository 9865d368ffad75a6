/*
 * Declares marking one message id as read and fetching a user's top unread message as a
 * DynamicObject.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts.CloudService
{
    public interface ICloudServiceNoticeMessageService
    {
        void SetMesageIsReaded(Context ctx, long messageId);

        DynamicObject GetTopUnReadedMessage(Context ctx, long userId);
    }
}
