/*
 * Sends one mail through System.Net.Mail's SmtpClient, using the host, port, credentials and SSL
 * flag held by the base class. Send builds a MailMessage with a UTF-8 HTML body. Recipients go
 * into To, CC and Bcc as given, or all into Bcc when IsMailBCC is set, so that no recipient sees
 * the others. Attachments are added by file path. The client and the message are disposed whatever
 * the outcome. Failures are reported through the error argument and the shared Logger instead of
 * being thrown.
 */
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace Kingdee.BOS.Mail.Sender
{
    /// <summary>
    /// .Net自带方式发送
    /// </summary>
    public class NetSmtpClient : AbstractSmtpClient
    {
        /// <summary>
        ///  Net发邮件客户端
        /// </summary>
        /// <param name="smtpHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        public NetSmtpClient(string smtpHost, int port, bool enableSSL, string userName, string pd)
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
            // MailAddress parses the sender here, before the try block, so an invalid from address
            // throws to the caller instead of coming back in error.
            message.From = new MailAddress(from, displayName);
            // By default each list keeps its own header, and a null list is skipped.
            if (!this.IsMailBCC)
            {
                #region 非密件抄送方式
                if (toList != null)
                {
                    foreach (var to in toList)
                    {
                        message.To.Add(to);
                    }
                }
                if (ccList != null)
                {
                    foreach (var cc in ccList)
                    {
                        message.CC.Add(cc);
                    }
                }
                //暗抄人员
                if (BCC != null && message.Bcc != null)
                {
                    foreach (string bcc in BCC)
                    {
                        message.Bcc.Add(bcc);
                    }
                }
                #endregion
            }
            else
            {
                #region 密件抄送方式
                // In BCC mode toList, ccList and the BCC property all end up in Bcc, so recipients
                // cannot see one another.
                if (toList != null)
                {
                    foreach (var to in toList)
                    {
                        //所有收件人转为暗抄方式
                        message.Bcc.Add(to);
                    }
                }
                if (ccList != null)
                {
                    foreach (var cc in ccList)
                    {
                        //所有抄送人转为暗抄方式
                        message.Bcc.Add(cc);
                    }
                }
                //暗抄人员
                if (BCC != null)
                {
                    foreach (string bcc in BCC)
                    {
                        message.Bcc.Add(bcc);
                    }
                }
                #endregion
            }
            message.Subject = subject;
            message.SubjectEncoding = Encoding.UTF8;
            message.Body = body;
            message.BodyEncoding = Encoding.UTF8;
            //邮件内容使用HTML格式 true为HTML false为TEXT
            message.IsBodyHtml = true;

            // Each entry is a file path that is handed to Attachment.
            if (attachments != null && attachments.Count > 0)
            {
                foreach (var attachment in attachments)
                {
                    message.Attachments.Add(new Attachment(attachment));
                }
            }
            //邮件优先级 
            message.Priority = System.Net.Mail.MailPriority.Normal;
            SmtpClient client = new SmtpClient(this.SmtpHost, this.Port);
            // Default credentials are turned on first and replaced by explicit ones only when a
            // user name is given. A blank user name therefore sends with the process's default
            // network credentials.
            client.UseDefaultCredentials = true;
            if (!string.IsNullOrWhiteSpace(this.UserName))
            {
                client.Credentials = new NetworkCredential(this.UserName, this.Password);
            }
            // SmtpClientFactory passes its enableSTARTTLS value here. System.Net.Mail applies
            // EnableSsl by sending STARTTLS over the plain connection.
            client.EnableSsl = this.EnableSSL;
            try
            {
                client.Send(message);
                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message goes back to the caller; the full exception goes to
                // the log.
                error = ex.Message;
                Logger.Error("NetSmtpClient", error, ex);
                return false;
            }
            finally
            {
                // Runs on success and on failure, releasing the connection and any attachment
                // streams the message holds.
                client.Dispose();
                message.Dispose();
            }
        }
    }
}
