using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mail
{
    /// <summary>
    /// 发邮件客户端（<remarks>已废弃，请使用MailUtils.Sendmail(EmailMessageInfo info)</remarks>）
    /// </summary>
    [Obsolete("已废弃，请使用MailUtils.Sendmail(EmailMessageInfo info)")]
    public class MailSender
    {
        private string _emailHost;
        private int _port;
        private bool _enableSSL;
        private bool _enableSTARTTLS;
        private string _userName;
        private string _pd;

        /// <summary>
        /// 是否使用密件抄送，如果值为true，所有收件人和抄送人均以密件抄送方式发送。
        /// </summary>
        public bool IsMailBCC { get; set; }

        /// <summary>
        /// 可以指定暗抄人员列表。
        /// </summary>
        public List<string> BCC { get; set; }

        /// <summary>
        /// 发邮件客户端
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="enableSTARTTLS">启用STARTTLS加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        public MailSender(string emailHost, int port, bool enableSSL, bool enableSTARTTLS, string userName, string pd)
        {
            _emailHost = emailHost;
            _port = port;
            _enableSSL = enableSSL;
            _enableSTARTTLS = enableSTARTTLS;
            _userName = userName;
            // The password is converted once here, and the converted value is what every created
            // SMTP client receives.
            _pd = ConfidentialDataSecurityUtil.DoProclaimText(pd);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">账户邮箱地址</param>
        /// <param name="displayName">账户真实姓名</param>
        /// <param name="toList">主要收件人列表</param>
        /// <param name="ccList">抄送人列表</param>
        /// <param name="subject">邮件主题</param>
        /// <param name="body">邮件内容</param>
        /// <param name="attachments">附件列表</param>
        /// <param name="error">发送失败的原因描述</param>
        /// <returns>true 发送成功；false 发送失败</returns>
        public bool Send(string from, string displayName, List<string> toList, List<string> ccList, string subject, string body, List<string> attachments, ref string error)
        {
            // A new client is created for each send, so changes to IsMailBCC or BCC apply from the
            // next Send. A custom client type configured in the factory takes precedence here.
            ISmtpClient smtpClient = SmtpClientFactory.CreateSmtpClient(_emailHost, _port, _enableSSL, _enableSTARTTLS, _userName, _pd);
            smtpClient.IsMailBCC = this.IsMailBCC;
            smtpClient.BCC = this.BCC;
            return smtpClient.Send(from, displayName, toList, ccList, subject, body, attachments, ref error);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">账户邮箱地址</param>
        /// <param name="displayName">账户真实姓名</param>
        /// <param name="to">主要收件人地址</param>
        /// <param name="subject">邮件主题</param>
        /// <param name="body">邮件内容</param>
        /// <param name="error">发送失败的原因描述</param>
        /// <returns>true 发送成功；false 发送失败</returns>
        public bool Send(string from, string displayName, string to, string subject, string body, ref string error)
        {
            // There are no CC or attachments, and a null to becomes a list holding one null entry.
            return Send(from, displayName, new List<string>() { to }, null, subject, body, null, ref error);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="from">账户邮箱地址</param>
        /// <param name="displayName">账户真实姓名</param>
        /// <param name="to">主要收件人地址</param>
        /// <param name="subject">邮件主题</param>
        /// <param name="body">邮件内容</param>
        /// <param name="attachment">附件全路径</param>
        /// <param name="error">发送失败的原因描述</param>
        /// <returns>true 发送成功；false 发送失败</returns>
        public bool Send(string from, string displayName, string to, string subject, string body, string attachment, ref string error)
        {
            // The single attachment path is wrapped in a one-item list, next to a one-item
            // recipient list.
            return Send(from, displayName, new List<string>() { to }, null, subject, body, new List<string>() { attachment }, ref error);
        }
    }
}
