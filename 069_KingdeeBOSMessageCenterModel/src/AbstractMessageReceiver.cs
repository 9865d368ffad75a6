/*
 * Base type for one message receiver; it holds a settable Id, and its virtual members return user
 * id 0 and "not sent" for every channel unless a subclass overrides them.
 */
namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 抽象消息接收
    /// </summary>
    public abstract class AbstractMessageReceiver
    {
        /// <summary>
        /// 消息Id
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// 获取用户id
        /// </summary>
        public virtual long GetUserId()
        {
            return 0;
        }

        public virtual bool IsSendedOnMessageChannel(int messageChannel)
        {
            return false;
        }
    }
}
