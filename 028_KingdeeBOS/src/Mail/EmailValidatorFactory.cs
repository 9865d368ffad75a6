/*
 * Picks the SMTP validator class that matches the requested transport security and returns it
 * ready for a Validate call. Both overloads follow the same order: SSL wins over STARTTLS, and
 * plain text is used only when neither flag is set. The second overload also passes a receiver
 * address to the validator.
 */
using Kingdee.BOS.Mail.Validator;
using System;

namespace Kingdee.BOS.Mail
{
    /// <summary>
    /// 邮件验证工厂，由该工厂创建EmailValidator。
    /// </summary>
    public class EmailValidatorFactory
    {
        /// <summary>
        /// EmailValidator创建工厂方法
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="enableSTARTTLS">启用STARTTLS加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        /// <returns>IEmailValidator实现实例</returns>
        [Obsolete("建议使用重载方法，支持指定接收人")]
        public static IEmailValidator CreateEmailValidator(string emailHost, int port, bool enableSSL, bool enableSTARTTLS, string userName, string pd)
        {
            // If both flags are true, SSL is chosen and enableSTARTTLS is ignored.
            if (enableSSL)
            {
                return new SslEmailValidator(emailHost, port, userName, pd);
            }
            // Reached only when SSL is off.
            if (enableSTARTTLS)
            {
                return new StartTLSEmailValidator(emailHost, port, userName, pd);
            }
            // With neither flag set, the validator talks to the server over the unencrypted TCP
            // stream.
            return new NormalEmailValidator(emailHost, port, userName, pd);
        }

        /// <summary>
        /// EmailValidator创建工厂方法
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="enableSTARTTLS">启用STARTTLS加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        /// <param name="receiver">接收人</param>
        /// <returns>IEmailValidator实现实例</returns>
        public static IEmailValidator CreateEmailValidator(string emailHost, int port, bool enableSSL, bool enableSTARTTLS, string userName, string pd, string receiver)
        {
            // Same order as the obsolete overload: SSL first, then STARTTLS, then plain, with the
            // receiver passed through.
            if (enableSSL)
            {
                return new SslEmailValidator(emailHost, port, userName, pd, receiver);
            }
            if (enableSTARTTLS)
            {
                return new StartTLSEmailValidator(emailHost, port, userName, pd, receiver);
            }
            return new NormalEmailValidator(emailHost, port, userName, pd, receiver);
        }
    }
}
