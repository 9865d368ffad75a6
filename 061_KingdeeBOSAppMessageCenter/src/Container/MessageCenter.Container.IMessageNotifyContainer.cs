using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Container
{
    /// <summary>
    /// 消息通知集装箱接口
    /// </summary>
    public interface IMessageNotifyContainer
    {
        /// <summary>
        /// 获取最后一次存储的时间
        /// </summary>
        /// <returns>时间</returns>
        DateTime GetValueLastTime();

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="messageItem"></param>
        void Add(MessageItem messageItem);

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="messageItems"></param>
        void Add(List<MessageItem> messageItems);
    }
}
