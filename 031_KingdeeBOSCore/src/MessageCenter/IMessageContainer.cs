using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息容器
    /// </summary>
    public interface IMessageContainer
    {
        /// <summary>
        /// 获取接口消息
        /// </summary>
        /// <param name="count">获取数量</param>
        /// <returns>消息列表</returns>
        List<MessageItem> Get(int count = -1);

        /// <summary>
        /// 获取并且移除消息
        /// </summary>
        /// <param name="count">获取数量</param>
        /// <returns>消息列表</returns>
        List<MessageItem> GetAndRemove(int count);

        /// <summary>
        /// 获取并且移除消息
        /// </summary>
        /// <returns>消息列表</returns>
        List<MessageItem> GetAndRemove();
    }
}
