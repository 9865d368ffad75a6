/*
 * Looks up system notice message items through the INoticeMessageService contract. Each static
 * method resolves a service for the context and makes a single call with the id. It closes the
 * service in a finally block and returns the item exactly as the service produced it.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    /// <summary>
    /// 系统通知消息服务辅助类
    /// </summary>
	public class NoticeMessageServiceHelper
    {
		/// <summary>
		/// 根据消息主键获取系统通知消息项
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="id">消息主键</param>
        public static NoticeMessageItem GetNoticeMessageItem(Context ctx, long id)
        {
            // Both lookups take a long, but this one uses the item's own key, while the next
            // method uses the owning message's key; passing one kind of id to the other method is
            // not caught here.
            INoticeMessageService service = ServiceFactory.GetService<INoticeMessageService>(ctx);
            try
            {
                return service.GetNoticeMessageItem(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 根据系统通知消息主键获取通知消息项
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="msgId">消息主键</param>
        public static NoticeMessageItem GetNoticeMessageItemByMessageId(Context ctx, long msgId)
        {
			INoticeMessageService service = ServiceFactory.GetService<INoticeMessageService>(ctx);
            try
            {
                return service.GetNoticeMessageItemByMessageId(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
