/*
 * Pairs a message send log record with the message item it came from. The collection class groups
 * such pairs with the variable data, message type, channel, template, object type, primary key and
 * formatted title and content they share.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 日志扩展类
    /// </summary>
    public class MessageLogInfoExtend
    {
        /// <summary>
        /// 消息发送记录
        /// </summary>
        public MessageLogInfo MessageLogInfo { get; set; }
        /// <summary>
        /// 消息项
        /// </summary>
        public MessageItemInfo MessageItemInfo { get; set; }
    }
    public class MessageLogInfoExtendCollection
    {
        /// <summary>
        /// Only the pair list and Data are created here; the string and LocaleValue properties
        /// start null and the integers start at zero until a caller sets them.
        /// </summary>
        public MessageLogInfoExtendCollection()
        {
            MessageLogInfoExtends = new List<MessageLogInfoExtend>();
            this.Data = new MessageVariableValueCollection();
        }
        public List<MessageLogInfoExtend> MessageLogInfoExtends { get; set; }
        public MessageVariableValueCollection Data { get; set; }
        public int MessageType { get; set; }
        public int MessageChannel { get; set; }
        public string MsgTemplateId { get; set; }
        public string ObjectTypeId { get; set; }
        public string PKId { get; set; }
        public LocaleValue Format_Title { get; set; }
        public LocaleValue Format_Content { get; set; }
    }
}
