/*
 * Carries one warning mail: sender and receiver ids, names and addresses, subject and content,
 * plus a ReceiverMails list that is not created here, so it starts null.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    public class MailWarnMessageInfo
    {
        public long SenderId { set; get; }

        public string SenderName { set; get; }

        public string SenderMail { set; get; }

        public long ReceiverId { set; get; }

        public string ReceiverName { set; get; }

        public string ReceiverMail { set; get; }

        public string MailWarnSubject { set; get; }

        public string MailWarnContent { set; get; }

        public List<string> ReceiverMails { set; get; }
    }
}
