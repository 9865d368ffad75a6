// Replacement for LumiSoft.Net.SMTP.Client (not served by a registry): sends a Mail_Message to a
// smart host. The MIME tree is mapped onto a System.Net.Mail message (text parts become the body and
// alternate views, data parts attachments) and System.Net.Mail's SmtpClient does the SMTP dialogue.
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;

namespace LumiSoft.Net.SMTP.Client
{
    public class SMTP_Client
    {
        /// <summary>Sends the message through the given SMTP server, logging in when a user name is given.</summary>
        public static void QuickSendSmartHost(string localHost, string host, int port, bool ssl, string userName, string password, Mail_Message message)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            using (MailMessage mail = ToMailMessage(message))
            using (SmtpClient smtp = new SmtpClient(host, port))
            {
                smtp.EnableSsl = ssl;
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                if (!string.IsNullOrEmpty(userName))
                {
                    smtp.UseDefaultCredentials = false;
                    smtp.Credentials = new NetworkCredential(userName, password);
                }
                smtp.Send(mail);
            }
        }

        private static MailMessage ToMailMessage(Mail_Message message)
        {
            MailMessage mail = new MailMessage();
            if (message.From != null && message.From.Count > 0)
            {
                mail.From = ToAddress(message.From[0]);
            }
            AddAll(mail.To, message.To);
            AddAll(mail.CC, message.Cc);
            AddAll(mail.Bcc, message.Bcc);
            mail.Subject = message.Subject;
            mail.SubjectEncoding = System.Text.Encoding.UTF8;
            if (!string.IsNullOrEmpty(message.MessageID))
            {
                mail.Headers["Message-ID"] = message.MessageID;
            }
            if (message.DispositionNotificationTo != null && message.DispositionNotificationTo.Count > 0)
            {
                mail.Headers["Disposition-Notification-To"] = message.DispositionNotificationTo[0].Address;
            }
            AddEntity(mail, message);
            return mail;
        }

        private static void AddAll(MailAddressCollection target, Mail_t_AddressList list)
        {
            if (list == null)
            {
                return;
            }
            foreach (Mail_t_Address address in list)
            {
                Mail_t_Mailbox mailbox = address as Mail_t_Mailbox;
                if (mailbox != null)
                {
                    target.Add(ToAddress(mailbox));
                }
            }
        }

        private static MailAddress ToAddress(Mail_t_Mailbox mailbox)
        {
            return string.IsNullOrEmpty(mailbox.DisplayName) ? new MailAddress(mailbox.Address) : new MailAddress(mailbox.Address, mailbox.DisplayName);
        }

        private static void AddEntity(MailMessage mail, MIME_Entity entity)
        {
            MIME_b_Multipart multipart = entity.Body as MIME_b_Multipart;
            if (multipart != null)
            {
                foreach (MIME_Entity part in multipart.BodyParts)
                {
                    AddEntity(mail, part);
                }
                return;
            }
            MIME_b_Text text = entity.Body as MIME_b_Text;
            bool isAttachment = entity.ContentDisposition != null
                && string.Equals(entity.ContentDisposition.DispositionType, MIME_DispositionTypes.Attachment, StringComparison.OrdinalIgnoreCase);
            if (text != null && !isAttachment)
            {
                bool isHtml = string.Equals(text.ContentType.TypeWithSubtype, MIME_MediaTypes.Text.html, StringComparison.OrdinalIgnoreCase);
                if (mail.Body == null || mail.Body.Length == 0)
                {
                    // The first text part is the body; later forms of it become alternate views.
                    mail.Body = text.Text;
                    mail.BodyEncoding = text.Charset;
                    mail.IsBodyHtml = isHtml;
                }
                else
                {
                    AlternateView view = AlternateView.CreateAlternateViewFromString(text.Text, text.Charset, text.ContentType.TypeWithSubtype);
                    view.TransferEncoding = string.Equals(text.TransferEncoding, MIME_TransferEncodings.Base64, StringComparison.OrdinalIgnoreCase)
                        ? TransferEncoding.Base64 : TransferEncoding.QuotedPrintable;
                    mail.AlternateViews.Add(view);
                }
                return;
            }
            MIME_b_Data data = entity.Body as MIME_b_Data;
            if (data != null)
            {
                string name = entity.ContentDisposition != null ? entity.ContentDisposition.Param_FileName : null;
                if (string.IsNullOrEmpty(name))
                {
                    name = entity.ContentType != null ? entity.ContentType.Param_Name : null;
                }
                Attachment attachment = new Attachment(new MemoryStream(data.Data), name ?? "attachment", data.ContentType.TypeWithSubtype);
                attachment.NameEncoding = System.Text.Encoding.UTF8;
                mail.Attachments.Add(attachment);
            }
        }
    }
}
