using System.Collections.Generic;
using System.IO;
using Kingdee.BOS.Mail.OAuth;

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 邮件信息
    /// </summary>
    public class EmailMessageInfo
    {
        /// <summary>
        /// All recipient and attachment lists and OAuthInfo start non-null and empty, so
        /// EmailOAuthUtils.SendEmail can read To, Cc and BCC directly unless a caller replaces them
        /// with null. The body defaults to HTML and the SMTP port to 25. Streams in
        /// AttachmentStream are disposed by EmailOAuthUtils.SendEmail after they are read.
        /// </summary>
        public EmailMessageInfo()
        {
            this.SendType = EmailSendType.Default;
            this.SmtpPort = 25;
            this.IsBodyHtml = true;
            To = new List<string>();
            Cc = new List<string>();
            BCC = new List<string>();
            Attachments = new List<string>();
            this.AttachmentStream = new List<KeyValuePair<string, Stream>>();
            OAuthInfo = new EmailOAuth();
        }
        /// <summary>
        /// 邮箱服务器发送类型
        /// </summary>
        public EmailSendType SendType { get; set; }
        /// <summary>
        /// 协议
        /// </summary>
        public EmailProtocol Protocol { get; set; }
        /// <summary>
        /// SMTP服务器地址
        /// </summary>
        public string SmtpHost { get; set; }
        /// <summary>
        /// SMTP服务器端口号
        /// </summary>
        public int SmtpPort { get; set; }
        /// <summary>
        /// 是否启用SSL
        /// </summary>
        public bool EnableSSL { get; set; }
        /// <summary>
        /// SMTP服务器验证帐号
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// SMTP服务器验证密码
        /// </summary>
        public string Password { get; set; }

        public bool PwdDecode { get; set; }
        /// <summary>
        /// 发件人地址
        /// </summary>
        public string From { get; set; }
        /// <summary>
        /// 发件人姓名
        /// </summary>
        public string FromName { get; set; }
        /// <summary>
        /// 收件人地址列表
        /// </summary>
        public List<string> To { get; set; }
        /// <summary>
        /// 抄送人地址列表
        /// </summary>
        public List<string> Cc { get; set; }
        /// <summary>
        /// 密送人地址列表
        /// </summary>
        public List<string> BCC { get; set; }
        /// <summary>
        /// 邮件主题
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// 邮件正文
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// 体是否为html格式
        /// </summary>
        public bool IsBodyHtml { get; set; }
        /// <summary>
        /// 附件路径列表
        /// </summary>
        public List<string> Attachments { get; set; }
        /// <summary>
        /// 附件流列表
        /// </summary>
        public List<KeyValuePair<string, Stream>> AttachmentStream { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string Parameters { get; set; }
        /// <summary>
        /// 是否密送
        /// </summary>
        public bool IsMailBCC { get; set; }
        /// <summary>
        /// OAuth验证方式信息
        /// </summary>
        public EmailOAuth OAuthInfo { get; set; }
    }
}
