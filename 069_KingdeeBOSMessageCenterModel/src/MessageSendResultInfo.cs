using System;
using System.Collections.Generic;

namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// Result for one sent message item on one channel for one receiver.
    /// </summary>
    [Serializable]
    public class MessageItemSendResultInfo
    {
        /// <summary>
        /// 消息明细ID
        /// </summary>
        public string Id { get; set; }


        /// <summary>
        /// 消息类型
        /// </summary>
        public int MessageType { get; set; }

        /// <summary>
        /// 消息渠道
        /// </summary>
        public int MessageChannel { get; set; }

        /// <summary>
        /// 消息接收者
        /// </summary>
        public long ReceiverId { get; set; }
    }

    /// <summary>
    /// 消息发送结果实体
    /// </summary>
    [Serializable]
    public class MessageSendResultInfo
    {
        /// <summary>
        /// The result list is never null on construction, so callers can add items right away.
        /// </summary>
        public MessageSendResultInfo()
        {
            this.MessageItemSendResults = new List<MessageItemSendResultInfo>();
        }

        /// <summary>
        /// 是否操作成功
        /// </summary>
        public bool IsSuccessed { get; set; }

        /// <summary>
        /// 结果描述
        /// </summary>
        public string Message { get; set; }


        /// <summary>
        /// 消息发送结果
        /// </summary>
        public List<MessageItemSendResultInfo> MessageItemSendResults { get; set; }
    }
}
