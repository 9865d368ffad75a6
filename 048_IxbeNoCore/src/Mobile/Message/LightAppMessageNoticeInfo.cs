using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Message
{
    /// <summary>
    /// 消息通知实体
    /// </summary>
    public class LightAppMessageNoticeInfo
    {
        /// <summary>
        /// 构造消息通知实体
        /// </summary>
        /// <param name="msgId">消息Id</param>
        /// <param name="receiverIds">接收者Id</param>
        /// <param name="title">标题</param>
        /// <param name="content">内容</param>
        public LightAppMessageNoticeInfo(long msgId, List<string> receiverIds, string title, string content)
        {
            // The receiver list is stored as the caller's reference with no check, so a null or
            // empty list passes through and later changes to it show here.
            MsgId = msgId;
            ReceiverIds = receiverIds;
            Title = title;
            Content = content;
        }

        /// <summary>
        /// 消息Id
        /// </summary>
        public long MsgId { get; set; }

        /// <summary>
        /// 接收者Id
        /// </summary>
        public List<string> ReceiverIds { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }
}
