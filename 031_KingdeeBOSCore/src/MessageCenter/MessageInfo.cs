/*
 * A serializable message record holding the receiver, type, level, channel, content, source,
 * title, creation and view details, plus the variable values in Data that the grouping helpers key
 * on.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.Core.MessageCenter.Variable;
    using System;

    [Serializable]
    public class MessageInfo
    {
        public string Id { get; set; }

        public long ReceiverId { get; set; }

        public int MessageType { get; set; }

        public int Level { get; set; }

        public int Channel { get; set; }

        public string Content { get; set; }

        public string SourceId { get; set; }

        public string Title { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime ViewTime { get; set; }

        public string ViewStatus { get; set; }

        public MessageVariableValueCollection Data { get; set; }
    }
}
