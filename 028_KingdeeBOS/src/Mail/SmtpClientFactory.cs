/*
 * Chooses the client that will send mail. A type named in KDConfiguration.Current.EmailSmtpClient
 * is tried first and, if it can be created, is returned. Otherwise SSL selects WebSmtpClient, and
 * every other case gets NetSmtpClient, which receives the STARTTLS flag in place of SSL.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Mail.Sender;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mail
{
    /// <summary>
    /// 邮件发送客户端工厂，由该工厂创建IMailSender。
    /// </summary>
    public class SmtpClientFactory
    {
        /// <summary>
        /// IMailSender创建工厂方法
        /// </summary>
        /// <param name="smtpHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="enableSSL">启用SSL加密传输</param>
        /// <param name="enableSTARTTLS">启用STARTTLS加密传输</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        /// <returns>IMailSender实现实例</returns>
        public static ISmtpClient CreateSmtpClient(string smtpHost, int port, bool enableSSL, bool enableSTARTTLS, string userName, string pd)
        {
            // A custom client receives enableSSL but never enableSTARTTLS, because it is built
            // with the five-argument constructor shape.
            ISmtpClient client = CustomSmtpClient(smtpHost, port, enableSSL, userName, pd);
            if (client != null)
            {
                return client;
            }
            if (enableSSL)
            {
                return new WebSmtpClient(smtpHost, port, enableSSL, userName, pd);
            }
            // With SSL off, NetSmtpClient's EnableSSL carries the STARTTLS flag.
            return new NetSmtpClient(smtpHost, port, enableSTARTTLS, userName, pd);
        }

        private static ISmtpClient CustomSmtpClient(string smtpHost, int port, bool enableSSL, string userName, string pd)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(KDConfiguration.Current.EmailSmtpClient))
            {
                return null;
            }
            try
            {
                // Type.GetType needs an assembly-qualified name unless the type is in the calling
                // assembly or mscorlib. An unresolved name returns null, and the built-in clients
                // are used instead.
                Type type = Type.GetType(KDConfiguration.Current.EmailSmtpClient);
                if (type == null)
                {
                    return null;
                }
                // The type must have a public constructor taking (string, int, bool, string,
                // string) and must implement ISmtpClient. Otherwise the exception is logged and
                // the null result falls back to the built-in clients.
                ISmtpClient client = (ISmtpClient)Activator.CreateInstance(type, smtpHost, port, enableSSL, userName, pd);
                return client;
            }
            catch (Exception ex)
            {
                Logger.Error("SmtpClient", "创建第三方邮件客户端失败。", ex);
                return null;
            }
        }
    }
}
