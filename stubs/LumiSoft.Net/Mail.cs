// Replacement for LumiSoft.Net.Mail (not served by a registry): a mail message (header fields and a
// MIME body) and its address lists, written from the callers in Kingdee.BOS's MailUtils.
using System;
using System.Collections.Generic;
using LumiSoft.Net.MIME;

namespace LumiSoft.Net.Mail
{
    /// <summary>An address of a message header.</summary>
    public abstract class Mail_t_Address
    {
    }

    /// <summary>A mailbox: display name and address.</summary>
    public class Mail_t_Mailbox : Mail_t_Address
    {
        public Mail_t_Mailbox(string displayName, string address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            this.DisplayName = displayName;
            this.Address = address;
        }

        public string DisplayName { get; private set; }

        public string Address { get; private set; }
    }

    /// <summary>Mailbox list (From, Disposition-Notification-To).</summary>
    public class Mail_t_MailboxList : List<Mail_t_Mailbox>
    {
    }

    /// <summary>Address list (To, Cc, Bcc).</summary>
    public class Mail_t_AddressList : List<Mail_t_Address>
    {
    }

    /// <summary>A mail message.</summary>
    public class Mail_Message : MIME_Entity
    {
        public string MimeVersion { get; set; }

        public string MessageID { get; set; }

        public DateTime Date { get; set; }

        public Mail_t_MailboxList From { get; set; }

        public Mail_t_AddressList To { get; set; }

        public Mail_t_AddressList Cc { get; set; }

        public Mail_t_AddressList Bcc { get; set; }

        public string Subject { get; set; }

        public Mail_t_MailboxList DispositionNotificationTo { get; set; }
    }
}
