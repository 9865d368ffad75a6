/*
 * Results returned after sending: a success flag and a message, plus one SendMessageItemResult per
 * sent item with its Id, receiver, message type and channel.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter
{
    public class SendMessageItemResult
    {
        public string Id { get; set; }
        public long ReceiverId { get; set; }
        public int MessageType { get; set; }
        public int MessageChannel { get; set; }
    }

    /// <summary>
    /// 发送后的返回结果
    /// </summary>
    [Serializable]
    public class SendMessageResult
    {
        public SendMessageResult()
        {
            // The list starts empty rather than null, so callers can add to it or enumerate it
            // without a null check.
            this.SendMessageItemResults =
                new List<SendMessageItemResult>();
        }
        /// <summary>
        /// 返回成功状态
        /// </summary>
        public bool IsSuccessed { get; set; }
        /// <summary>
        /// 返回的消息信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 文本消息类型发送后的返回消息（轻应用发送INSERT语句会用到）
        /// </summary>
        public List<SendMessageItemResult> SendMessageItemResults { get; set; }
    }
}
