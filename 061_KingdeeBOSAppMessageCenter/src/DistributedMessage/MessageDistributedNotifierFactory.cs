/*
 * Chooses the notifier implementation. The empty notifier is returned only when
 * "_isMessageDistribute" is exactly "false". Any other value, including an unset one, gives the
 * real notifier, which runs its own checks.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;


namespace Kingdee.BOS.App.MessageCenter.DistributedMessage
{
    /// <summary>
    /// 消息分布式通知者工厂。
    /// </summary>
    public class MessageDistributedNotifierFactory
    {
        /// <summary>
        /// Creates the specified ctx.
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <returns>IMessageDistributedNotifier.</returns>
        public IMessageDistributedNotifier Create(Context ctx)
        {
            if (KDConfiguration.Current.GetAppSettingItemValue("_isMessageDistribute") == "false")
            {
                return new MessageDistributedEmptyNotifier();
            }
            return new MessageDistributedNotifier();
        }
    }
}
