/*
 * Implements the notice message service contract with lookups by notice id and by message id; both
 * return null for any context and id, so callers receive no item from them.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.NoticeMessage
{
    /// <summary>
    /// 通知消息的设置、获取，
    /// 查询操作
    /// </summary>
    public class NoticeMessageService: Contracts.MessageCenter.INoticeMessageService
    {
        /// <summary>
        /// 获取通知消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public NoticeMessageItem GetNoticeMessageItem(Context ctx, long id)
        {
            return null;
        }

        public NoticeMessageItem GetNoticeMessageItemByMessageId(Context ctx, long msgId)
        {
            return null;
        }
    }
}
