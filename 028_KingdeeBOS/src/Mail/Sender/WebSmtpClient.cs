/*
 * Sends one mail through the System.Web.Mail API. That API configures the SMTP session through CDO
 * fields on the message plus a process-wide static server setting. Send joins the recipient lists
 * into semicolon-separated strings, or merges them all into Bcc when IsMailBCC is set. It then
 * attaches files and adds the authentication, SSL and port fields under the schema base URL from
 * KDConfiguration. Finally it sends under a lock, and errors come back through the error argument
 * and the shared Logger.
 */
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mail;

namespace Kingdee.BOS.Mail.Sender
{
    /// <summary>
    /// SmtpClient
    /// </summary>
    public class WebSmtpClient : AbstractSmtpClient
    {
        /// <summary>
        /// SmtpMail.SmtpServer is static, so all WebSmtpClient instances share this lock to make
        /// setting the server and sending a single step.
        /// </summary>
        internal static readonly object smtpServerLock = new object();

        /// <summary>
        ///  SmtpClient邮件客户端
        /// </summary>
        /// <param name="smtpHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        public WebSmtpClient(string smtpHost, int port, bool enableSSL, string userName, string pd)
            : base(smtpHost, port, enableSSL, userName, pd)
        {
        }

        /// <summary>
        /// Send
        /// </summary>
        /// <param name="from"></param>
        /// <param name="displayName"></param>
        /// <param name="toList"></param>
        /// <param name="ccList"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachments"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public override bool Send(string from, string displayName, List<string> toList, List<string> ccList, string subject, string body, List<string> attachments, ref string error)
        {
            MailMessage message = new MailMessage();
            // The display name and the address are combined into one string of the form
            // name<address>, with no space between them.
            message.From = string.Format("{0}<{1}>", displayName, from);
            if (!this.IsMailBCC)
            {
                #region 非密件抄送方式
                // A null or empty list leaves its header unset instead of writing an empty string.
                if (toList != null && toList.Count > 0)
                {
                    message.To = string.Join(";", toList);
                }
                if (ccList != null && ccList.Count > 0)
                {
                    message.Cc = string.Join(";", ccList);
                }
                //暗抄人员
                if (BCC != null && BCC.Count > 0)
                {
                    message.Bcc = string.Join(";", BCC);
                }
                #endregion
            }
            else
            {
                #region 密件抄送方式
                //所有收件人转为暗抄方式
                //所有抄送人转为暗抄方式
                List<string> newBcc = new List<string>();
                // Recipients are gathered in the order To, CC, then BCC, and duplicates are kept.
                if (toList != null && toList.Count > 0)
                {
                    newBcc.AddRange(toList);
                }
                if (ccList != null && ccList.Count > 0)
                {
                    newBcc.AddRange(ccList);
                }
                //暗抄人员
                if (BCC != null && BCC.Count > 0)
                {
                    newBcc.AddRange(BCC);
                }

                // In this mode Bcc is always assigned, as an empty string when all three lists are
                // null or empty.
                message.Bcc = string.Join(";", newBcc);
                #endregion
            }
            message.Subject = subject;
            message.Body = body;
            message.BodyEncoding = Encoding.UTF8;
            //邮件内容使用HTML格式 true为HTML false为TEXT
            message.BodyFormat = MailFormat.Html;

            if (attachments != null && attachments.Count > 0)
            {
                foreach (var attachment in attachments)
                {
                    MailAttachment mailAttachment = new MailAttachment(attachment);
                    message.Attachments.Add(mailAttachment);
                }
            }

            // Each CDO field name is the configured schema base plus a fixed path.
            // smtpauthenticate is set on every message, while the user name and password fields
            // are added only when a user name is present.
            message.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/smtpauthenticate", "1");
            if (!string.IsNullOrWhiteSpace(this.UserName))
            {
                message.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/sendusername", this.UserName);
                message.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/sendpassword", this.Password);
            }
            //邮件优先级 
            message.Priority = System.Web.Mail.MailPriority.Normal;
            // The SSL flag and the port travel as message fields, because the static SmtpServer
            // setting holds only the host.
            message.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/smtpusessl", this.EnableSSL);
            message.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/smtpserverport", this.Port);
            try
            {
                // The host is set and the mail is sent under one lock, so a concurrent send cannot
                // replace SmtpServer in between.
                lock (smtpServerLock)
                {
                    SmtpMail.SmtpServer = this.SmtpHost;
                    SmtpMail.Send(message);
                }
                return true;
            }
            catch (Exception ex)
            {
                // The lock statement has already released the lock by the time a failure from
                // inside it reaches this handler.
                error = ex.Message;
                Logger.Error("WebSmtpClient", error, ex);
                return false;
            } 
        }
    }
}
