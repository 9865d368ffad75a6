/*
 * Stores a mail server's connection settings and checks them by running one full validator session
 * against that server. The constructor passes the password through
 * ConfidentialDataSecurityUtil.DoProclaimText and keeps the result. Validate asks
 * EmailValidatorFactory for a validator that matches the SSL and STARTTLS flags, runs it once and
 * disposes it. It returns the validator's result and error text.
 */
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mail
{
    /// <summary>
    /// 发邮件前先验证配置的有效性
    /// <remarks>已废弃，请使用MailUtils.Sendmail(EmailMessageInfo info)</remarks>
    /// </summary>
    [Obsolete("已废弃，请使用MailUtils.Sendmail(EmailMessageInfo info)")]
    public class MailChecker
    {
        private string _emailHost;
        private int _port;
        private bool _enableSSL;
        private bool _enableSTARTTLS;
        private string _userName;
        private string _pd;
        private string _receiver;
        /// <summary>
        /// 邮件服务器验证器
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="enableSTARTTLS">启用STARTTLS加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="password">账户密码</param>
        [Obsolete("建议使用重载方法，支持指定接收人")]
        public MailChecker(string emailHost, int port, bool enableSSL, bool enableSTARTTLS, string userName, string password)
        {
            _emailHost = emailHost;
            _port = port;
            _enableSSL = enableSSL;
            _enableSTARTTLS = enableSTARTTLS;
            _userName = userName;
            // Only the value returned by DoProclaimText is kept; the password argument itself is
            // not stored.
            _pd = ConfidentialDataSecurityUtil.DoProclaimText(password);
        }

        /// <summary>
        /// 邮件服务器验证器
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="enableSTARTTLS">启用STARTTLS加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        /// <param name="receiver">接收人</param>
        public MailChecker(string emailHost, int port, bool enableSSL, bool enableSTARTTLS, string userName, string pd, string receiver)
            : this(emailHost, port, enableSSL, enableSTARTTLS, userName, pd)
        {
            // The six-argument constructor runs first, so every other field is set before the
            // receiver. Built through that constructor alone, _receiver stays null.
            _receiver = receiver;
        }

        /// <summary>
        /// 执行邮件验证
        /// </summary>
        /// <param name="error">验证错误信息</param>
        /// <returns></returns>
        public bool Validate(ref string error)
        {
            // The receiver overload is always used. A null _receiver makes the validator send its
            // test mail to the user name.
            using (IEmailValidator validator = EmailValidatorFactory.CreateEmailValidator(_emailHost, _port, _enableSSL, _enableSTARTTLS, _userName, _pd, _receiver))
            {
                // The using block closes the stream and the TCP connection even when Validate
                // fails part-way or returns false.
                return validator.Validate(ref error);
            }
        }
    }
}
