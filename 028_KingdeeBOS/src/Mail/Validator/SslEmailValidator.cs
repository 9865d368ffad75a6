using System;
using System.IO;
using System.Net.Security;

namespace Kingdee.BOS.Mail.Validator
{
    /// <summary>
    /// 基于SSL加密传输的验证
    /// </summary>
    public class SslEmailValidator : AbstractEmailValidator
    {
        ///<summary>
        ///构造函数
        ///</summary>
        ///<param name="emailHost">邮件服务器网址</param>
        ///<param name="port">端口号</param>
        ///<param name="userName">账户名称</param>
        ///<param name="pd">账户密码</param>

        [Obsolete("建议使用重载方法，支持指定接收人")]
        public SslEmailValidator(string emailHost, int port, string userName, string pd)
            : base(emailHost, port, userName, pd)
        {
        }

        ///<summary>
        ///构造函数
        ///</summary>
        ///<param name="emailHost">邮件服务器网址</param>
        ///<param name="port">端口号</param>
        ///<param name="userName">账户名称</param>
        ///<param name="pd">账户密码</param>
        ///<param name="receiver">接收人</param>
        public SslEmailValidator(string emailHost, int port, string userName, string pd, string receiver)
            : base(emailHost, port, userName, pd, receiver)
        {
        }

        /// <summary>
        /// 创建EmailStream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <returns>EmailStream</returns>
        protected override Stream CreateEmailStream(Stream stream)
        {
            // With no validation callback, SslStream applies the default certificate checks. The
            // host name passed in BeforeCheckIsReady must match the server certificate.
            return new SslStream(stream);
        }

        /// <summary>
        /// 在客户端检查服务器是否可用之前的前置操作
        /// </summary>
        /// <param name="error">失败原因</param>
        /// <returns>true表成功，否则为失败。</returns>
        protected override bool BeforeCheckIsReady(ref string error)
        {
            ((SslStream)this.EmailStream).AuthenticateAsClient(this.EmailHost);
            // The handshake has finished before the 220 greeting is read, because with implicit
            // SSL the server sends the greeting only over TLS. Handshake failures throw rather
            // than return false.
            return true;
        }
    }
}
