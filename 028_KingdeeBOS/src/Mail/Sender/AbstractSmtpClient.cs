using System.Collections.Generic;

namespace Kingdee.BOS.Mail.Sender
{
    /// <summary>
    /// 发邮件客户端抽象类
    /// </summary>
    public abstract class AbstractSmtpClient : ISmtpClient
    {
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
        public abstract bool Send(string from, string displayName, List<string> toList, List<string> ccList, string subject, string body, List<string> attachments, ref string error);

        /// <summary>
        /// 邮件服务器网址
        /// </summary>
        protected string SmtpHost { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        protected int Port { get; set; }

        /// <summary>
        /// 启用SSL加密传输
        /// </summary>
        protected bool EnableSSL { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        protected string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        protected string Password { get; set; }

        /// <summary>
        /// 是否使用密件抄送
        /// </summary>
        public bool IsMailBCC { get; set; }

        /// <summary>
        /// 暗抄人员列表
        /// </summary>
        public List<string> BCC { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="smtpHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        protected AbstractSmtpClient(string smtpHost, int port, bool enableSSL, string userName, string pd)
        {
            // Only one encryption flag is stored, and the factory decides whether it carries the
            // SSL or the STARTTLS setting. The derived clients pass it to their own transport.
            SmtpHost = smtpHost;
            Port = port;
            EnableSSL = enableSSL;
            UserName = userName;
            // The password is kept as received and sent unchanged by the derived clients.
            Password = pd;
        }
    }
}
