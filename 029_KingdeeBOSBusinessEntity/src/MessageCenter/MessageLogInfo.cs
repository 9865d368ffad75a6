/*
 * A log record for one sent message. It holds the ids of the message, receiver, sender and
 * content, plus the type, level and channel codes, the template and setting ids, the source
 * references, and the send and resend status with their times.
 */
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageLogInfo
    {
        /// <summary>
        /// A new record starts in the normal send and resend states, with both its creation time
        /// and its resend time set to the moment of construction.
        /// </summary>
        public MessageLogInfo()
        {
            this.ResendStatus = ResendStatus.Normal;
            this.SendStatus = SendStatus.Nomal;
            this.CreateTime = DateTime.Now;
            this.ReSendTime = DateTime.Now;
        }

        public long Id { get; set; }

        public long MsgId { get; set; }

        public long ReceiverId { get; set; }

        public int MsgType { get; set; }

        public int MsgLevel { get; set; }

        public int Channel { get; set; }

        public long MsgDataId { get; set; }

        public string Content { get; set; }

        public string MessageTemplateId { get; set; }

        public string MsgSettingId { get; set; }

        public string ObjecttypeId { get; set; }

        public long SenderId { get; set; }

        public DateTime CreateTime { get; set; }

        public SendStatus SendStatus { get; set; }

        public ResendStatus ResendStatus { get; set; }

        public DateTime ReSendTime { get; set; }

        public string SourceId { get; set; }

        public string SourceNumber { get; set; }
    }
}
