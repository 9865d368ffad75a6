/*
 * Sends an email described by an EmailMessageInfo through one of several transports: the .NET
 * SmtpClient, a MailSender, LumiSoft SMTP, Exchange Web Services, the OAuth path in
 * EmailOAuthUtils, or a plug-in class named in the message's JSON parameters. The public Sendmail
 * overloads fill in defaults and build the info object. Sendmail(info) then checks recipients,
 * parses the Parameters JSON, stores the password cipher text in it and writes it back, and hands
 * off to either the plug-in or the private dispatcher. The dispatcher picks a transport from
 * SendType, host and port. Every transport maps To, Cc and BCC the same way and moves everyone
 * into Bcc when IsMailBCC is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Text;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;
using LumiSoft.Net.SMTP.Client;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mail;
using Kingdee.BOS.Mail.OAuth;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Resource;
 
namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 邮件工具类
    /// </summary>
    public class MailUtils
    {
        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">发件箱地址</param>
        /// <param name="displayName">发件箱显示名称</param>
        /// <param name="toList">收件箱列表</param>
        /// <param name="subject">主题</param>
        /// <param name="body">正文</param>
        /// <param name="SMTPHost">SMTP服务器</param>
        /// <param name="userName">服务器用户名</param>
        /// <param name="pass">服务器 用户名 密码</param>
        public static void Sendmail(string from, string displayName, List<String> toList,
            string subject, string body, string SMTPHost, string userName, string pass)
        {
            // Convenience form with no attachments: port 25, SSL off and an empty attachment
            // dictionary, so the full overload never sees a null attachment list from this path.
            Sendmail(from, displayName, toList, subject, body, SMTPHost, 25, false, new Dictionary<string, Stream>(),userName,pass);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">发件箱地址</param>
        /// <param name="displayName">发件箱显示名称</param>
        /// <param name="toList">收件箱列表</param>
        /// <param name="subject">主题</param>
        /// <param name="body">正文</param>
        /// <param name="SMTPHost">SMTP服务器</param>
        /// <param name="dictStream">附件列表。Key为文件名，包含扩展名。Value为文件数据流</param>
        /// <param name="userName">服务器用户名</param>
        /// <param name="pass">服务器 用户名 密码</param>
        public static void Sendmail(string from, string displayName, List<String> toList,
           string subject, string body, string SMTPHost, Dictionary<string, Stream> dictStream ,string userName, string pass)
        {
            // Same defaults as above (port 25, no SSL), but the caller's attachment streams are
            // passed through.
            Sendmail(from, displayName, toList, subject, body, SMTPHost, 25, false, dictStream,userName,pass);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">发件箱地址</param>
        /// <param name="displayName">发件箱显示名称</param>
        /// <param name="toList">收件箱列表</param>
        /// <param name="subject">主题</param>
        /// <param name="body">正文</param>
        /// <param name="SMTPHost">SMTP服务器</param>
        /// <param name="port">SMTP端口号</param>
        /// <param name="userName">服务器用户名</param>
        /// <param name="pass">服务器 用户名 密码</param>
        public static void Sendmail(string from, string displayName, List<String> toList,
            string subject, string body, string SMTPHost, int port, string userName, string pass)
        {
            // Caller chooses the port but SSL stays off. A server that needs TLS on 465 or 587 has
            // to be reached through the overload that takes enableSSL.
            Sendmail(from, displayName, toList, subject, body, SMTPHost, port, false, new Dictionary<string, Stream>(), userName, pass);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">发件箱地址</param>
        /// <param name="displayName">发件箱显示名称</param>
        /// <param name="toList">收件箱列表</param>
        /// <param name="subject">主题</param>
        /// <param name="body">正文</param>
        /// <param name="SMTPHost">SMTP服务器</param>
        /// <param name="port">SMTP端口号</param>
        /// <param name="enableSSL">SMTP SSL是否启用</param>
        /// <param name="dictStream">附件列表。Key为文件名，包含扩展名。Value为文件数据流</param>
        /// <param name="userName">服务器用户名</param>
        /// <param name="pass">服务器 用户名 密码</param>
        public static void Sendmail(string from, string displayName, List<String> toList,
            string subject, string body, string SMTPHost, int port, bool enableSSL, Dictionary<string, Stream> dictStream, string userName, string pass)
        {
            // PwdDecode = true makes GetPasswordCipherText keep pass as the login password and
            // only derive a cipher text from it. IsBodyHtml is forced on for these overloads.
            // SendType Default routes through DefaultSendmail.
            Msg.EmailMessageInfo info = new EmailMessageInfo()
            {
                From = from,
                FromName = displayName,
                To = toList,
                Subject = subject,
                Body = body,
                SmtpHost = SMTPHost,
                SmtpPort = port,
                EnableSSL = enableSSL,
                AttachmentStream = (dictStream ?? new Dictionary<string, Stream>()).ToList(),
                UserName = userName,
                Password = pass,
                IsBodyHtml = true,
                PwdDecode = true,
                SendType = EmailSendType.Default
            };
            // All public overloads converge on the info-based Sendmail, so recipient checks,
            // parameter handling and plug-in dispatch happen in one place.
            Sendmail(info);
        }

        /// <summary>
        /// 发送邮件消息
        /// </summary>
        public static void Sendmail(Msg.EmailMessageInfo info)
        {
            // Only rejects the message when To, Cc and BCC are all empty. A message with, say,
            // just one BCC address is allowed through.
            if (ListUtils.IsEmpty(info.To) && ListUtils.IsEmpty(info.Cc) && ListUtils.IsEmpty(info.BCC))
            {
                throw new KDException("Recipients_Empty", "Recipients is empty.");
            }

            // Malformed or blank Parameters yield an empty JSONObject rather than an exception, so
            // every later lookup falls back to its default.
            JSONObject parametersJson = GetParametersJson(info.Parameters);

            // 获取加密后的邮箱密码
            parametersJson["PasswordCipherText"] = GetPasswordCipherText(info);
            // The cipher text is written back into info.Parameters before the plug-in branch. This
            // lets a custom ISendMessagePlugIn read PasswordCipherText from the serialized
            // parameters, and it is why the cipher must be computed first.
            info.Parameters = parametersJson.ToString();

            // 获取自定义发送消息插件
            string plugInClass = GetSendMessagePlugIn(parametersJson);

            // 未设置自定义发送消息插件，直接发送
            if (plugInClass.IsNullOrEmptyOrWhiteSpace())
            {
                // 发送邮件
                Sendmail(info, parametersJson);
            }
            else
            {
                // 发送邮件插件
                FireSendMailPlugIn(info, plugInClass);
            }
        }

        /// <summary>
        /// 开始发送邮件
        /// </summary>
        private static void Sendmail(EmailMessageInfo info, JSONObject parametersJson)
        {
            // 设置安全协议
            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so enabling SSL here
                // changes the allowed protocols for every later HTTPS and SMTP connection in the
                // process, not just this message. A failure to set it is logged and sending
                // continues.
                if (info.EnableSSL)
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls
                                                           | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("MailUtils", "set SecurityProtocol raise exception", ex);
            }

            #region OAuth邮件请求

            // OAuth is used only when the host contains office365 after its first character (for
            // example smtp.office365.com, index 5) and the OAuth settings are present and enabled.
            // That path returns without touching the SMTP transports below.
            if (info.SmtpHost.IndexOf("office365") > 0 && info.OAuthInfo != null && info.OAuthInfo.IsEnable)
            {
                EmailOAuthUtils.SendEmail(info);

                return;
            }

            #endregion

            #region （既有）自定义帐号密码登录邮箱，以 SMTP 发送邮件

            // SendType selects a fixed transport. Any value other than the four listed falls to
            // DefaultSendmail, which picks one by protocol and port.
            switch (info.SendType)
            {
                // 仅.Net Framework Mail Smtp 发送
                case EmailSendType.NetSmtp:
                    NetSmtpClientSendmail(info, parametersJson);
                    break;

                // 仅Web Smtp 发送
                case EmailSendType.WebSmtp:
                    // Unlike the other transports, MailSender is given the PasswordCipherText
                    // value stored in the parameters rather than info.Password.
                    string pwd = GetPasswordCipherText(parametersJson);
                    MailSender mailSender = new MailSender(info.SmtpHost, info.SmtpPort, true, info.EnableSSL,
                                                           info.UserName, pwd);
                    string error = string.Empty;
                    // MailSender.Send takes only To and Cc, so BCC handling is passed through
                    // properties set before the call.
                    mailSender.IsMailBCC = info.IsMailBCC;
                    mailSender.BCC = info.BCC;
                    mailSender.Send(info.From, info.FromName, info.To, info.Cc, info.Subject, info.Body,
                                    info.Attachments, ref error);
                    // MailSender reports failure through the ref error string instead of throwing.
                    // Any non-blank text is turned into a KDException so callers see the same
                    // failure style as the other transports.
                    if (!error.IsNullOrEmptyOrWhiteSpace())
                    {
                        throw new KDException("MailSender_Error", error);
                    }
                    break;

                // 仅LumiSoft Smtp 发送
                case EmailSendType.LumiSoft:
                    LumiSoftSendMail(info);
                    break;

                // 由 Exchange 发送
                case EmailSendType.Exchange:
                    SendExchangeSendMail(info, parametersJson);
                    break;

                // 系统默认发送
                default:
                    DefaultSendmail(info, parametersJson);
                    break;
            }

            #endregion
        }

        /// <summary>
        /// Chooses between the .NET SmtpClient and LumiSoft. IMAP-configured accounts and port 587
        /// go to .NET; everything else (for example port 25 or 465 with POP) goes to LumiSoft
        /// first.
        /// </summary>
        private static void DefaultSendmail(EmailMessageInfo info, JSONObject parametersJson)
        {
            try
            {
                if (info.Protocol == EmailProtocol.IMAP || info.SmtpPort == 587)
                {
                    NetSmtpClientSendmail(info, parametersJson);
                }
                else
                {
                    LumiSoftSendMail(info);
                }
            }
            catch (Exception ex)
            {
                // Fallback: if the failure message names an .office365. or .outlook. host, the
                // send is retried once on the .NET SmtpClient. The comparison is case-insensitive.
                // Any other error, or an error from the retry itself, propagates to the caller.
                if (ex.Message.IndexOf(".office365.", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    ex.Message.IndexOf(".outlook.", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    NetSmtpClientSendmail(info, parametersJson);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Microsoft.NET 发送邮件
        /// </summary>
        private static void NetSmtpClientSendmail(EmailMessageInfo info, JSONObject parametersJson)
        {
            // 定义MailMessage类，构造方法里面依次添加发件人的邮箱，收件人的邮箱，邮件的标题
            using (MailMessage mailMsg = new MailMessage())
            {
                // 发送人显示名称
                mailMsg.From = new MailAddress(info.From, info.FromName);
                // Normal mode keeps To, Cc and BCC in their own header fields. With IsMailBCC
                // every recipient goes to Bcc, so no recipient sees the others' addresses.
                if (!info.IsMailBCC)
                {
                    if (!ListUtils.IsEmpty(info.To))
                    {
                        info.To.ForEach(m => mailMsg.To.Add(m));
                    }
                    if (!ListUtils.IsEmpty(info.Cc))
                    {
                        info.Cc.ForEach(m => mailMsg.CC.Add(m));
                    }
                    if (!ListUtils.IsEmpty(info.BCC))
                    {
                        info.BCC.ForEach(m => mailMsg.Bcc.Add(m));
                    }
                }
                else
                {
                    if (!ListUtils.IsEmpty(info.To))
                    {
                        info.To.ForEach(m => mailMsg.Bcc.Add(m));
                    }
                    if (!ListUtils.IsEmpty(info.Cc))
                    {
                        info.Cc.ForEach(m => mailMsg.Bcc.Add(m));
                    }
                    if (!ListUtils.IsEmpty(info.BCC))
                    {
                        info.BCC.ForEach(m => mailMsg.Bcc.Add(m));
                    }
                }
                // 邮件主题
                mailMsg.Subject = info.Subject;
                // 邮件主题编码
                mailMsg.SubjectEncoding = Encoding.UTF8;
                // 邮件正文
                mailMsg.Body = info.Body;
                // 邮件正文编码
                mailMsg.BodyEncoding = Encoding.UTF8;
                // 是不是HTML格式邮件     
                mailMsg.IsBodyHtml = info.IsBodyHtml;
                // 普通优先级
                mailMsg.Priority = MailPriority.Normal;
                //发送后回执
                mailMsg.DeliveryNotificationOptions = GetDeliveryNotificationOptions(parametersJson);
                // 添加附件：通过文件流
                if (!ListUtils.IsEmpty(info.AttachmentStream))
                {
                    // MailMessage disposal at the end of the using block also disposes its
                    // attachments and the streams they wrap. Callers should not reuse these
                    // streams after sending.
                    info.AttachmentStream.ToList().ForEach(m =>
                        {
                            mailMsg.Attachments.Add(new System.Net.Mail.Attachment(m.Value, m.Key));
                        });
                }
                // 添加附件：通过文件路径
                if (!ListUtils.IsEmpty(info.Attachments))
                {
                    // File-path attachments are opened by Attachment from disk. A missing path
                    // makes the constructor throw before anything is sent.
                    info.Attachments.ToList().ForEach(m =>
                    {
                        mailMsg.Attachments.Add(new System.Net.Mail.Attachment(m));
                    });
                }

                // Disposing the SmtpClient closes its connection after a single send.
                using (SmtpClient smtp = new SmtpClient(info.SmtpHost, info.SmtpPort))
                {
                    // 是否信任连接
                    smtp.UseDefaultCredentials = true;
                    // 是否支持SSL
                    smtp.EnableSsl = info.EnableSSL;
                    // Network delivery means the message goes straight to the given host and port,
                    // not to a pickup directory.
                    smtp.DeliveryMethod = SmtpDeliveryMethod.Network;

                    // Credentials is assigned after UseDefaultCredentials, so the account from
                    // info is what the client holds when Send runs. info.Password is plain at this
                    // point because GetPasswordCipherText has already run.
                    smtp.Credentials = new NetworkCredential(info.UserName, info.Password);
                    // 发送邮件
                    smtp.Send(mailMsg);
                }
            }
        }
        
        /// <summary>
        /// Web邮件 发送邮件
        /// </summary>
        private static void WebSmtpClientSendmail(EmailMessageInfo info)
        {

            // Legacy System.Web.Mail sender. It configures host, port, SSL and login through CDO
            // configuration fields added to the message rather than through a client object.
            System.Web.Mail.MailMessage mailMsg = new System.Web.Mail.MailMessage();

            // From is formatted as display name followed by the address in angle brackets, with no
            // space between them.
            mailMsg.From = string.Format("{0}<{1}>", info.FromName, info.From);

            if (!ListUtils.IsEmpty(info.To))
            {
                // System.Web.Mail takes recipients as one semicolon-separated string. An empty
                // list leaves the field unset.
                mailMsg.To = string.Join(";", info.To);
            }
            if (!ListUtils.IsEmpty(info.Cc))
            {
                mailMsg.Cc = string.Join(";", info.Cc);
            }
            mailMsg.Subject = info.Subject;
            mailMsg.Body = info.Body;
            mailMsg.BodyEncoding = Encoding.UTF8;
            // Html or Text format follows IsBodyHtml, matching the other transports.
            mailMsg.BodyFormat = info.IsBodyHtml ? System.Web.Mail.MailFormat.Html : System.Web.Mail.MailFormat.Text;

            // 添加附件：通过文件路径
            if (!ListUtils.IsEmpty(info.Attachments))
            {
                // Attachments are added only by file path here. AttachmentStream entries are not
                // mapped by this sender.
                info.Attachments.ForEach(m =>
                {
                    mailMsg.Attachments.Add(new System.Web.Mail.MailAttachment(m));
                });
            }

            // sendusing方式
            // (This example uses CDO to send a secure (using SSL) message.)
            mailMsg.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/smtpauthenticate", "1");
            // The username and password travel as CDO fields, paired with the smtpauthenticate
            // value set on the line above.
            mailMsg.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/sendusername", info.UserName);
            mailMsg.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/sendpassword", info.Password);
            mailMsg.Priority = System.Web.Mail.MailPriority.Normal;
            // SSL and port are set as CDO fields too, because SmtpMail itself only has a server
            // name setting.
            mailMsg.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/smtpusessl", info.EnableSSL);
            mailMsg.Fields.Add(KDConfiguration.Current.MicrosoftSchemasUrl + "cdo/configuration/smtpserverport", info.SmtpPort);

            // SmtpMail是CDONTS 1.21的组件 
            // 所以可以通过指定SmtpMail.SmtpServer来指定发送邮件的服务器。  
            lock (Kingdee.BOS.Mail.Sender.WebSmtpClient.smtpServerLock)
            {
                // SmtpMail.SmtpServer is a static setting shared by the whole process. Setting it
                // and sending inside one lock on the shared smtpServerLock keeps another thread
                // from switching the server between the two steps.
                System.Web.Mail.SmtpMail.SmtpServer = info.SmtpHost;
                // 发送邮件.  
                System.Web.Mail.SmtpMail.Send(mailMsg);
            }
        }

        /// <summary>
        /// LumiSoft 发送邮件
        /// </summary>
        private static void LumiSoftSendMail(EmailMessageInfo info)
        {
            // Builds the full MIME message first. The using block disposes it once
            // QuickSendSmartHost has finished.
            using (LumiSoft.Net.Mail.Mail_Message message = Creat_PlainText_Html_Attachment_Image(info))
            {
                string serverName = info.SmtpHost;
                int serverPort = info.SmtpPort;
                string userName = info.UserName;
                string pwd = info.Password;
                bool enableSSL = info.EnableSSL;

                // QuickSendSmartHost connects to the given host and port, authenticates with the
                // supplied account and SSL flag, then sends the prebuilt message in a single call.
                SMTP_Client.QuickSendSmartHost(null, serverName, serverPort, enableSSL, userName, pwd, message);
            }
        }

        /// <summary>
        /// Builds a MIME tree of multipart/mixed containing one multipart/alternative (text/plain
        /// then text/html, both carrying info.Body) followed by one part per attachment.
        /// </summary>
        private static Mail_Message Creat_PlainText_Html_Attachment_Image(EmailMessageInfo info)
        {
            DateTime now = DateTime.Now;
            // isNotification is fixed to false, so the DispositionNotificationTo block at the end
            // does not run.
            bool isNotification = false;

            // 构造邮件头信息
            Mail_Message m = new Mail_Message();
            m.MimeVersion = "1.0";
            // Each message gets a newly created Message-ID, and its Date is taken from the local
            // clock.
            m.MessageID = MIME_Utils.CreateMessageID();
            m.Date = now;
            // 填充发件人
            Mail_Message mailMessage = m;
            Mail_t_MailboxList from = new Mail_t_MailboxList();
            from.Add(new Mail_t_Mailbox(info.FromName, info.From));
            mailMessage.From = from;
            // 填充收件人
            m.To = new Mail_t_AddressList();
            // To and Cc lists are always created, even when empty. Bcc is created only when there
            // is something to put in it.
            m.Cc = new Mail_t_AddressList();
            if (!info.IsMailBCC)
            {
                if (!ListUtils.IsEmpty(info.To))
                {
                    info.To.ForEach(mm => m.To.Add(new Mail_t_Mailbox("", mm)));
                }
                if (!ListUtils.IsEmpty(info.Cc))
                {
                    info.Cc.ForEach(mm => m.Cc.Add(new Mail_t_Mailbox("", mm)));
                }
                if (!ListUtils.IsEmpty(info.BCC))
                {
                    // Bcc starts as null on a new message, so it is created on first use before
                    // any address is added.
                    if (m.Bcc == null)
                    {
                        m.Bcc = new Mail_t_AddressList();
                    }
                    info.BCC.ForEach(mm => m.Bcc.Add(new Mail_t_Mailbox("", mm)));
                }
            }
            else
            {
                // BCC mode: every To, Cc and BCC address goes into the Bcc list, and To and Cc
                // remain empty lists.
                m.Bcc = new Mail_t_AddressList();
                if (!ListUtils.IsEmpty(info.To))
                {
                    info.To.ForEach(mm => m.Bcc.Add(new Mail_t_Mailbox("", mm)));
                }
                if (!ListUtils.IsEmpty(info.Cc))
                {
                    info.Cc.ForEach(mm => m.Bcc.Add(new Mail_t_Mailbox("", mm)));
                }
                if (!ListUtils.IsEmpty(info.BCC))
                {
                    info.BCC.ForEach(mm => m.Bcc.Add(new Mail_t_Mailbox("", mm)));
                }
            }
            // 主题
            m.Subject =info.Subject;
            // 创建 MIME 结构  这段如果没有你就会发现所有的正文都显示成附件了 切记要有这个操作~不然会显示不出正文
            MIME_b_MultipartMixed mixed = new MIME_b_MultipartMixed(
                new MIME_h_ContentType(MIME_MediaTypes.Multipart.mixed) { Param_Boundary = System.Guid.NewGuid().ToString().Replace('-', '.') });
            // Without the mixed container as the root body, the text parts would be presented as
            // attachments instead of the message body.
            m.Body = mixed;

            // 正文内容，带格式文本和纯文本的替代(指的是如果对方邮箱不支持html标签，则显示纯文本)
            MIME_Entity entity_text_alternative = new MIME_Entity();
            // Each multipart gets its own boundary from a new GUID with dashes replaced by dots,
            // so the boundaries never collide with each other.
            MIME_b_MultipartAlternative body_text_alternative = new MIME_b_MultipartAlternative(
                new MIME_h_ContentType(MIME_MediaTypes.Multipart.alternative) { Param_Boundary = System.Guid.NewGuid().ToString().Replace('-', '.') });
            entity_text_alternative.Body = body_text_alternative;
            // 应用纯文本
            mixed.BodyParts.Add(entity_text_alternative);

            // 说明：如果附件的内容类型能用浏览器显示，那么它就可以显示在信件内容中，否则就作为附件显示
            //       可以在smtp消息对象通过ContentType属性来控制显示方式。

            // 纯文本正文
            MIME_Entity entity_text_plain = new MIME_Entity();
            // The plain-text alternative receives the same info.Body string as the HTML part,
            // encoded as quoted-printable UTF-8.
            MIME_b_Text body_text_plain = new MIME_b_Text(MIME_MediaTypes.Text.plain);
            entity_text_plain.Body = body_text_plain;
            body_text_plain.SetText(MIME_TransferEncodings.QuotedPrintable, Encoding.UTF8, info.Body);
            // 应用文本格式
            body_text_alternative.BodyParts.Add(entity_text_plain);

            // html格式的正文
            MIME_Entity entity_text_html = new MIME_Entity();
            // The HTML part is added after the plain part. Mail clients that support both normally
            // prefer the last alternative.
            MIME_b_Text body_text_html = new MIME_b_Text(MIME_MediaTypes.Text.html);
            entity_text_html.Body = body_text_html;
            body_text_html.SetText(MIME_TransferEncodings.QuotedPrintable, Encoding.UTF8, info.Body);
            // 应用html格式
            body_text_alternative.BodyParts.Add(entity_text_html);

            // File-path attachments are read fully into memory with File.ReadAllBytes. The file
            // name without its directory becomes the display name.
            if (!ListUtils.IsEmpty(info.Attachments))
            {
                foreach (string fpath in info.Attachments)
                {
                    // 初始化附件
                    FileInfo fileinfo_attachment = new FileInfo(fpath);
                    string displayname = fileinfo_attachment.Name;
                    MIME_Entity entity_attachment = new MIME_Entity();

                    using (MemoryStream stremAttachment = new MemoryStream(File.ReadAllBytes(fpath)))
                    {
                        // The entity returned by CreateEntity_Attachment replaces the empty one
                        // created just above.
                        entity_attachment = MIME_Entity.CreateEntity_Attachment(displayname, stremAttachment);
                    }
                    // 保持附件名字正常显示
                    entity_attachment.ContentDisposition = new MIME_h_ContentDisposition(MIME_DispositionTypes.Attachment);
                    // Name and filename parameters are both set explicitly so clients that read
                    // either one show the original name.
                    entity_attachment.ContentDisposition.Param_FileName = displayname;
                    entity_attachment.ContentType.Param_Name = displayname;
                    // 统一编码
                    entity_attachment.ContentDisposition.Parameters.EncodeRfc2047 = true;
                    // RFC 2047 encoding on both headers keeps non-ASCII names, such as Chinese
                    // file names, readable in clients.
                    entity_attachment.ContentType.Parameters.EncodeRfc2047 = true;

                    // 给正文添加附件
                    mixed.BodyParts.Add(entity_attachment);
                }
            }

            // 添加附件：通过文件流
            if (!ListUtils.IsEmpty(info.AttachmentStream))
            {
                // Stream attachments use the dictionary key as the file name and read directly
                // from the caller's stream.
                foreach (var item in info.AttachmentStream)
                {
                    // 流名字
                    string displayname = item.Key;

                    // The stream is read from its current position, so a stream the caller has
                    // already consumed yields empty content.
                    MIME_Entity attachment = MIME_Entity.CreateEntity_Attachment(displayname, item.Value);

                    // 保持附件名字正常显示
                    attachment.ContentDisposition = new MIME_h_ContentDisposition(MIME_DispositionTypes.Attachment);
                    attachment.ContentDisposition.Param_FileName = displayname;
                    attachment.ContentType.Param_Name = displayname;
                    // 统一编码
                    attachment.ContentDisposition.Parameters.EncodeRfc2047 = true;
                    attachment.ContentType.Parameters.EncodeRfc2047 = true;

                    // 给正文添加附件
                    mixed.BodyParts.Add(attachment);
                }
            }

            // When enabled, this would ask the recipient's client to send a read receipt to the
            // sender address.
            if (isNotification)
            {
                m.DispositionNotificationTo = new Mail_t_MailboxList();
                m.DispositionNotificationTo.Add(new Mail_t_Mailbox(info.FromName, info.From));
            }

            // The caller owns the returned message and must dispose it, as LumiSoftSendMail does
            // with its using block.
            return m;
        }

        /// <summary>
        /// 使用 Exchange 实现邮件发送
        /// </summary>
        private static void SendExchangeSendMail(Msg.EmailMessageInfo info, JSONObject parametersJson)
        {
            // Requests the Exchange 2007 SP1 schema, which is the oldest the EWS managed API
            // supports and so works with newer servers too.
            ExchangeService service = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
            if (GetExchangeTrace(parametersJson))
            {
                service.TraceEnabled = true;
                // Casting long.MaxValue sets every trace flag bit, so all request and response
                // categories are logged.
                service.TraceFlags = (TraceFlags)long.MaxValue;
                service.TraceListener = new TraceListenerDemo();
            }
            // EWS authenticates with info.Password, which GetPasswordCipherText has already made
            // plain.
            service.Credentials = new WebCredentials(info.UserName, info.Password);

            // An explicit ExchangeServiceUrl in the parameters skips Autodiscover. When it is
            // absent or blank, the endpoint is discovered from the sender address.
            string exchangeServiceUrl = GetExchangeServiceUrl(parametersJson);
            if (exchangeServiceUrl.IsNullOrEmptyOrWhiteSpace())
            {
                // 自动选择邮箱地址
                service.AutodiscoverUrl(info.From, RedirectionUrlValidationCallback);

                // http 请求自动连接需要走 https，需加入rediect
                // 当访问邮箱或管理中心时，URL 为 https://<Exchange 服务器名称>/EWS/Exchange.asmx。
                // 尝试自动查找失败时需要指定 EWS URL
            }
            else
            {
                // The Uri constructor throws on a malformed URL before any request is made.
                service.Url = new Uri(exchangeServiceUrl);
            }

            // Recipient mapping follows the same normal and BCC-only rules as the SMTP transports.
            EmailMessage email = new EmailMessage(service);
            if (!info.IsMailBCC)
            {
                if (!ListUtils.IsEmpty(info.To))
                {
                    info.To.ForEach(m => email.ToRecipients.Add(m));
                }
                if (!ListUtils.IsEmpty(info.Cc))
                {
                    info.Cc.ForEach(m => email.CcRecipients.Add(m));
                }
                if (!ListUtils.IsEmpty(info.BCC))
                {
                    info.BCC.ForEach(m => email.BccRecipients.Add(m));
                }
            }
            else
            {
                if (!ListUtils.IsEmpty(info.To))
                {
                    info.To.ForEach(mm => email.BccRecipients.Add(mm));
                }
                if (!ListUtils.IsEmpty(info.Cc))
                {
                    info.Cc.ForEach(mm => email.BccRecipients.Add(mm));
                }
                if (!ListUtils.IsEmpty(info.BCC))
                {
                    info.BCC.ForEach(mm => email.BccRecipients.Add(mm));
                }
            }

            email.Subject = info.Subject;
            // Body type follows IsBodyHtml, so plain text is sent as Text rather than wrapped as
            // HTML.
            email.Body = new MessageBody(info.IsBodyHtml ? BodyType.HTML : BodyType.Text, info.Body);

            // 添加附件：通过文件路径
            if (!ListUtils.IsEmpty(info.Attachments))
            {
                // AddFileAttachment with a path reads the file from disk. The stream overload
                // below takes the dictionary key as the attachment name.
                info.Attachments.ForEach(m => email.Attachments.AddFileAttachment(m));
            }
            // 添加附件：通过流
            if (!ListUtils.IsEmpty(info.AttachmentStream))
            {
                info.AttachmentStream.ToList().ForEach(m => email.Attachments.AddFileAttachment(m.Key, m.Value));
            }

            // Send submits the message without saving a copy to Sent Items.
            email.Send();
        }

        /// <summary>
        /// Autodiscover consults this for each redirection. Only https targets are accepted, so
        /// http redirections are refused. A string that is not a valid absolute URI makes the Uri
        /// constructor throw.
        /// </summary>
        private static bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            bool result = false;
            Uri redirectionUri = new Uri(redirectionUrl);

            // HTTPS 链接才可用
            if (redirectionUri.Scheme == "https")
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 实例化自定义发送消息类
        /// </summary>
        private static void FireSendMailPlugIn(Msg.EmailMessageInfo info, string plugInClass)
        {
            // Type.GetType needs an assembly-qualified name unless the class lives in the calling
            // assembly or the core library. A name it cannot resolve returns null and raises the
            // KDException below.
            Type type = Type.GetType(plugInClass);
            if (type == null)
            {
                throw new KDException("SendMailPlugIn", ResManager.LoadKDString("获取发送消息插件类失败。", "00215190030039886", SubSystemType.MC));
            }

            // The class needs a public parameterless constructor. A type that does not implement
            // ISendMessagePlugIn fails with InvalidCastException at this cast rather than with a
            // KDException.
            ISendMessagePlugIn obj = (ISendMessagePlugIn)Activator.CreateInstance(type);
            if (obj == null)
            {
                throw new KDException("SendMailPlugIn", ResManager.LoadKDString("创建发送消息插件实例失败。", "00215190030039887", SubSystemType.MC));
            }

            // The plug-in receives the full info, including Parameters with PasswordCipherText
            // already filled in. Built-in transports are not used on this path.
            obj.SendMail(info);
        }

        /// <summary>
        /// Forwards every EWS trace line to the log at error level, with the trace type appended to
        /// the category name.
        /// </summary>
        private class TraceListenerDemo : ITraceListener
        {
            public void Trace(string traceType, string traceMessage)
            {
                Logger.Error("ExchangeClientTraceListener_" + traceType, traceMessage.ToString());
            }
        }

        /// <summary>
        /// 邮箱密码加密
        /// </summary>
        private static string GetPasswordCipherText(Msg.EmailMessageInfo info)
        {
            // Two cases. When PwdDecode is true the stored password is used as the login and its
            // CipherText result is returned. Otherwise the stored value is returned unchanged,
            // info.Password is replaced by the DoProclaimText result, and PwdDecode is set to
            // true. So every later step sees PwdDecode true and uses info.Password as the login.
            if (info.PwdDecode)
            {
                return ConfidentialDataSecurityUtil.CipherText(info.Password);
            }

            string originalPassword = info.Password;
            info.Password = ConfidentialDataSecurityUtil.DoProclaimText(info.Password);
            info.PwdDecode = true;

            return originalPassword;
        }

        /// <summary>
        /// 获取扩展参数
        /// </summary>
        private static string GetPasswordCipherText(JSONObject parametersJson)
        {
            // Reads back the value that Sendmail(info) stored under PasswordCipherText. It is
            // empty when the key is missing.
            string pwdCipherText;
            if (!parametersJson.TryGetValue<string>("PasswordCipherText", string.Empty, out pwdCipherText))
            {
                return string.Empty;
            }

            return pwdCipherText;
        }

        #region 私有

        /// <summary>
        /// 获取扩展的JSON参数
        /// </summary>
        private static JSONObject GetParametersJson(string parameters)
        {
            // Blank input and unparsable JSON both return an empty object. Parse errors are
            // swallowed, so a typo in Parameters silently disables every option read from it.
            if (parameters.IsNullOrEmptyOrWhiteSpace())
            {
                return new JSONObject();
            }
            try
            {
                return JSONObject.Parse(parameters);
            }
            catch (Exception)
            {
                return new JSONObject();
            }
        }

        /// <summary>
        /// 发送后回执 可选值None
        /// </summary>
        /// <returns>回执类型：OnSuccess、OnFailure、Delay、Never，未设置或无法识别时为None</returns>
        private static DeliveryNotificationOptions GetDeliveryNotificationOptions(JSONObject parametersJson)
        {
            string value = String.Empty;
            // Matching ignores case, so "onfailure" gives OnFailure. An unknown value such as
            // "Success", or a missing key, gives None. Only one option can be chosen; combinations
            // are not parsed.
            if (parametersJson.TryGetValue("DeliveryNotificationOptions", String.Empty, out value))
            {
                if (StringUtils.EqualsIgnoreCase(value , "OnSuccess"))
                {
                    return DeliveryNotificationOptions.OnSuccess;
                }
                if (StringUtils.EqualsIgnoreCase(value,"OnFailure"))
                {
                    return DeliveryNotificationOptions.OnFailure;
                }
                if (StringUtils.EqualsIgnoreCase(value,"Delay"))
                {
                    return DeliveryNotificationOptions.Delay;
                }
                if (StringUtils.EqualsIgnoreCase(value,"Never"))
                {
                    return DeliveryNotificationOptions.Never;
                }
            }
            return DeliveryNotificationOptions.None;
        }

        /// <summary>
        /// 获取扩展的Exchange服务地址
        /// </summary>
        private static string GetExchangeServiceUrl(JSONObject parametersJson)
        {
            string exchangeServiceUrl;
            // A missing key gives an empty string, which SendExchangeSendMail treats as a request
            // to use Autodiscover.
            if (!parametersJson.TryGetValue("ExchangeServiceUrl", string.Empty, out exchangeServiceUrl))
            {
                return string.Empty;
            }

            return exchangeServiceUrl;
        }

        /// <summary>
        /// 获取扩展的跟踪配置
        /// </summary>
        private static bool GetExchangeTrace(JSONObject parametersJson)
        {
            bool isTrace;
            // Tracing stays off unless ExchangeTrace is present and true.
            if (!parametersJson.TryGetValue("ExchangeTrace", false, out isTrace))
            {
                return false;
            }

            return isTrace;
        }

        /// <summary>
        /// 获取扩展的发送消息插件
        /// </summary>
        private static string GetSendMessagePlugIn(JSONObject parametersJson)
        {
            string sendMessagePlugIn;
            // An empty result means no plug-in is configured, so Sendmail(info) goes to the
            // built-in transports.
            if (!parametersJson.TryGetValue("SendMessagePlugIn", string.Empty, out sendMessagePlugIn))
            {
                return string.Empty;
            }

            return sendMessagePlugIn;
        }

        #endregion
    }
}
