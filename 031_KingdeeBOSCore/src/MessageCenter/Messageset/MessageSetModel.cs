using System;

namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 消息配置模型
    /// </summary>
    public class MessageSetModel
    {
        public string Id { get; set; }

        public string MsgSetNumber { get; set; }

        public string MsgSetName { get; set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// 发送条件
        /// </summary>
        public string SendConditionId { get; set; }

        /// <summary>
        /// 消息模板
        /// </summary>
        public string MsgModelId { get; set; }

        /// <summary>
        /// 接收人设置
        /// </summary>
        public string MsgReceiverId { get; set; }

        /// <summary>
        /// 消息级别
        /// </summary>
        public int Level { get; set; }

        public int MsgType { get; set; }

        public DateTime SendTime { get; set; }

        public bool IsSendCenterMsg { get; set; }

        public bool IsSendMobileMsg { get; set; }

        public bool IsSendMailMsg { get; set; }

        public bool IsSendLightAppMsg { get; set; }

        /// <summary>
        /// 只发送一次
        /// </summary>
        public bool IsSendOnce { get; set; }

        /// <summary>
        /// 消息查看设置
        /// </summary>
        public MessageViewSet MsgViewSet { get; set; }

        /// <summary>
        /// 接收人（用户）
        /// </summary>
        public long[] ReceiverIds { get; set; }
    }
}
