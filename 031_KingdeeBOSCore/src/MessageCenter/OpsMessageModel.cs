using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// Plain holder with no defaults: Id and MessageId start at 0, and CallBackContent stays null
    /// until set.
    /// </summary>
    public class OpsMessageLink
    {
        /// <summary>
        /// No check ties Id or MessageId to an existing row; callers must set both.
        /// </summary>
        public long Id { get; set; }
        public long MessageId { get; set; }
        public JSONObject CallBackContent { get; set; }
    }
    /// <summary>
    /// 运维消息实体
    /// </summary>
    public class OpsMessageModel
    {
        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 消息等级
        /// </summary>
        public Single Level { get; set; }
        /// <summary>
        /// 消息发布时间
        /// </summary>
        public DateTime PublishTime { get; set; }
        /// <summary>
        /// 消息截止时间
        /// </summary>
        public DateTime AvailableTime { get; set; }
        /// <summary>
        /// 是否发送给所有人
        /// </summary>
        public Boolean IsBroadcast { get; set; }

        /// <summary>
        /// 消息序列号
        /// </summary>
        public string SerialNum { get; set; }
        /// <summary>
        /// 消息的回调内容
        /// </summary>
        public JSONObject CallBackContent { get; set; }
    }
}
