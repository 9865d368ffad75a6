/*
 * Plain data holder for one message as read back for a receiver. It has no logic and no
 * validation; every property is set by whoever loads the message.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.JSON;
    using System;

    /// <summary>
    /// 消息实体: a stored message as read back for a receiver.
    /// </summary>
    public class MessageItemEntityInfo
    {
        public long Id { get; set; }

        public long ReceiverId { get; set; }

        public long SenderId { get; set; }

        /// <summary>
        /// Type, channel, level and view status are plain ints, not enums, so any value can be
        /// stored.
        /// </summary>
        public int MessageType { get; set; }

        public int MessageChannel { get; set; }

        public int Level { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string HandleTag { get; set; }

        public string LinkId { get; set; }

        public DateTime SendTime { get; set; }

        public string TemplateId { get; set; }

        public string Guid { get; set; }

        public int ViewStatus { get; set; }

        /// <summary>
        /// Link ids of the message content and template result records, kept as longs like the
        /// other ids.
        /// </summary>
        public long MsgConentId { get; set; }

        public long MsgTempResultId { get; set; }

        /// <summary>
        /// 消息参数 (the stored key values)
        /// </summary>
        public JSONObject Parametes { get; set; }

        /// <summary>
        /// Source id, number and name are strings, unlike the numeric ids above.
        /// </summary>
        public string SourceId { get; set; }

        public string SourceNumber { get; set; }

        public string SourceName { get; set; }
    }
}
