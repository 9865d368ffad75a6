/*
 * Carries the outcome of a message match: a show flag, a message level, the display entries, and
 * the message, key, object type and operation identifiers.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageMatchResult
    {
        public bool IsShowMssage { get; set; }

        public int MessageLevel { get; set; }

        public List<MessageDisplayInfo> MessageDisplayInfos
        {
            get;set;
        }

        public string MessageId { get; set; }

        public string PkId { get; set; }

        public string ObjectTypeId { get; set; }

        public string OperationCode { get; set; }
    }
}
