/*
 * Checks mail server settings by holding a raw SMTP conversation over TCP and sending a short test
 * mail. Validate runs the steps in a fixed order: connect, wrap the stream, the pre-check hook,
 * the 220 greeting, HELO, the pre-auth hook, AUTH LOGIN, then MAIL FROM, RCPT TO and DATA. It
 * stops at the first step that returns false, leaving the server's reply or a localized message in
 * error. Subclasses change the transport by overriding CreateEmailStream and the hooks;
 * SslEmailValidator wraps the stream in SslStream and authenticates before the greeting is read.
 * Each instance owns one TcpClient, which Validate opens and Dispose closes.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mail.Validator
{
    /// <summary>
    /// 邮件验证实现抽象类
    /// </summary>
    public abstract class AbstractEmailValidator : IEmailValidator, IDisposable
    {
        /// <summary>
        /// Created in the constructor, connected only by Validate and closed by Dispose.
        /// </summary>
        private TcpClient _client;

        /// <summary>
        /// 用于客户端和服务器交互流的EmailStream，继承类通过该属性获取对象
        /// </summary>
        protected Stream EmailStream { get; set; }
        /// <summary>
        /// 邮件服务器网址
        /// </summary>
        protected string EmailHost { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        protected int Port { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        protected string UserName { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        protected string Password { get; set; }
        /// <summary>
        /// 接收人
        /// </summary>
        protected string Receiver { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        protected AbstractEmailValidator(string emailHost, int port, string userName, string pd)
        {
            _client = new TcpClient();
            // Make sure it gets flushed/sent out right away
            _client.NoDelay = true;
            // Make sure it does not take too long
            _client.ReceiveTimeout = 10000;
            // Both timeouts are 10,000 ms. When one expires the stream throws, and Validate turns
            // that into an error message instead of letting the exception escape.
            _client.SendTimeout = 10000;
            EmailHost = emailHost;
            Port = port;
            UserName = userName;
            Password = pd;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        /// <param name="receiver">接收人</param>
        protected AbstractEmailValidator(string emailHost, int port, string userName, string pd, string receiver)
            : this(emailHost, port, userName, pd)
        {
            // Only this constructor sets Receiver. The other leaves it null, so SendTestMail falls
            // back to UserName.
            Receiver = receiver;
        }

        /// <summary>
        /// 邮件验证，返回bool行为成功，否则为失败。
        /// </summary>
        /// <param name="error">错误提示信息</param>
        /// <returns>验证结果</returns>
        public virtual bool Validate(ref string error)
        {
            try
            {
                //1. 连接
                _client.Connect(EmailHost, Port);
                // CreateEmailStream runs before any read or write, so every later step uses the
                // wrapped stream. The base class returns the network stream unchanged.
                EmailStream = CreateEmailStream(_client.GetStream());
                //2.1 服务器可用检查 or ssl时先加密
                if (!BeforeCheckIsReady(ref error))
                {
                    // Each step sets error itself before returning false, so Validate just stops.
                    // No QUIT is sent, and the connection stays open until Dispose.
                    return false;
                }
                //2.2 服务器可用检查
                if (!IsServiceReady(ref error))
                {
                    return false;
                }
                //3. 国际惯例
                if (!SayHello(ref error))
                {
                    return false;
                }
                //3.1 在身份验证前要做的操作
                if (!BeforeAuthLogin(ref error))
                {
                    return false;
                }
                //4. 身份验证
                if (!AuthLogin(ref error))
                {
                    return false;
                }
                //5. 发送测试邮件
                if (!SendTestMail(ref error))
                {
                    return false;
                }
                // true means the server accepted a test message, not just the login.
                return true;
            }
            catch (SocketException ex)
            {
                // A SocketException, such as one from Connect, is reported with the localized
                // host-or-port message plus the exception text.
                error = string.Format(ResManager.LoadKDString("发送服务器或端口号设置不正确。错误消息：{0}", "002014030024535", SubSystemType.BOTP), ex.Message);
                return false;
            }
            catch (IOException ex)
            {
                // An IOException from the stream is reported with the SSL-configuration message.
                error = string.Format(ResManager.LoadKDString("请确认SSL配置是否正确！错误消息：{0}", "00215190030033218", SubSystemType.BOTP), ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                // Every other exception gets the generic communication message, so no exception
                // escapes Validate.
                error = string.Format(ResManager.LoadKDString("通讯异常，请稍候再试！错误消息：{0}", "00215190030033219", SubSystemType.BOTP), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 读取消息
        /// </summary>
        /// <returns>消息</returns>
        protected virtual string ReadMessage()
        {
            byte[] response = new byte[2048];
            // One Read of up to 2048 bytes is treated as the whole server reply, and callers only
            // test its leading status code. If nothing is read, the result is an empty string,
            // which fails every StartsWith check.
            int count = EmailStream.Read(response, 0, response.Length);
            return Encoding.UTF8.GetString(response, 0, count);
        }

        /// <summary>
        /// 写消息
        /// </summary>
        /// <param name="message">消息</param>
        protected virtual void WriteMessage(string message)
        {
            // Every command ends in CRLF as SMTP requires; for example, "HELO host" is sent as
            // "HELO host\r\n".
            byte[] request = Encoding.UTF8.GetBytes(message + "\r\n");
            EmailStream.Write(request, 0, request.Length);
        }

        /// <summary>
        /// 创建EmailStream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <returns>EmailStream</returns>
        protected virtual Stream CreateEmailStream(Stream stream)
        {
            // The base transport is the raw network stream, that is, plain text.
            return stream;
        }

        /// <summary>
        /// 在客户端检查服务器是否可用之前的前置操作
        /// </summary>
        /// <param name="error">失败原因</param>
        /// <returns>true表成功，否则为失败。</returns>
        protected virtual bool BeforeCheckIsReady(ref string error)
        {
            // Does nothing in the base class. SslEmailValidator performs the TLS handshake here,
            // so the greeting is read over the encrypted stream.
            return true;
        }

        /// <summary>
        /// 在客户端检查服务器是否可用
        /// </summary>
        /// <param name="error">失败原因</param>
        /// <returns>true表成功，否则为失败。</returns>
        protected virtual bool IsServiceReady(ref string error)
        {
            // The greeting must begin with 220; any other reply text becomes the error exactly as
            // received.
            string response = ReadMessage();
            //220:服务就绪 good
            if (response.StartsWith("220"))
            {
                return true;
            }
            else
            {
                error = response;
                return false;
            }
        }

        /// <summary>
        /// 国际惯例 SayHello
        /// </summary>
        /// <param name="error">失败原因</param>
        /// <returns>true表成功，否则为失败。</returns>
        protected virtual bool SayHello(ref string error)
        {
            // HELO sends the configured server host name as the client's identity, and a reply
            // starting with 250 counts as success.
            WriteMessage("HELO " + EmailHost);
            string response = ReadMessage();
            //250 服务请求完成
            if (response.StartsWith("250"))
            {
                return true;
            }
            else
            {
                error = response;
                return false;
            }
        }

        /// <summary>
        /// 在身份验证前的前置操作
        /// </summary>
        /// <param name="error">失败原因</param>
        /// <returns>true表成功，否则为失败。</returns>
        protected virtual bool BeforeAuthLogin(ref string error)
        {
            // Empty in the base class; a subclass can add a step here, between HELO and AUTH
            // LOGIN.
            return true;
        }

        /// <summary>
        /// 身份验证
        /// </summary>
        /// <param name="error">失败原因</param>
        /// <returns>true表成功，否则为失败。</returns>
        protected virtual bool AuthLogin(ref string error)
        {
            // AUTH LOGIN takes three round trips: the command, the Base64 user name and the Base64
            // password. The first two must be answered with 334 and the last with 235.
            WriteMessage("AUTH LOGIN");
            string response = ReadMessage();
            //334 服务器提供补充身份验证的响应信息
            if (response.StartsWith("334"))
            {
                WriteMessage(ToBase64(UserName));
                response = ReadMessage();
                if (response.StartsWith("334"))
                {
                    WriteMessage(ToBase64(Password));
                    response = ReadMessage();
                    //235 身份验证成功
                    if (response.StartsWith("235"))
                    {
                        return true;
                    }
                    else
                    {
                        // Only the final rejection is replaced with a localized wrong-credentials
                        // message; earlier failures keep the server's reply.
                        error = ResManager.LoadKDString("用户名或密码不正确", "00215190030033220", SubSystemType.BOTP);
                    }
                }
                else
                {
                    error = response;
                }
            }
            else
            {
                error = response;
            }
            return false;
        }
        /// <summary>
        /// 发送测试邮件
        /// </summary>
        /// <returns>验证结果</returns>
        protected bool SendTestMail(ref string error)
        {
            //mail from
            WriteMessage(string.Format("MAIL FROM:<{0}>", this.UserName));
            // The login user name serves as the sender address for the test mail.
            string response = ReadMessage();
            if (!response.StartsWith("250"))
            {
                error = string.Format("指定发件人失败，发件人:{0},收到回复信息:{1}", this.UserName, response);
                return false;
            }
            // 指定收件人
            var to = ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Receiver) ? this.UserName : this.Receiver;
            // The recipient is Receiver, or UserName when Receiver is null, empty or whitespace.
            // Without a receiver, the test mail goes to the sender's own address.
            WriteMessage(string.Format("RCPT TO:<{0}>", to));
            response = ReadMessage();
            if (!response.StartsWith("250"))
            {
                error = string.Format("指定收件人失败，收件人:{0},收到回复信息:{1}", to, response);
                return false;
            }

            //发送邮件数据
            WriteMessage("DATA");
            response = ReadMessage();
            // A reply starting with 354 means the server is ready to receive the message body.
            if (!response.StartsWith("354"))
            {
                error = string.Format("请示发送邮件失败，收到回复信息:{0}", response);
                return false;
            }
            // The header block names UserName as both To and From, a blank line separates the
            // headers from the one-line body, and the final line holding only "." ends the DATA
            // section. WriteMessage adds the trailing CRLF.
            WriteMessage(string.Format("Subject:=?utf-8?B?5rWL6K+V?=\r\nTo: {0}\r\nFrom: {0} <{0}>\r\nContent-Type: text/plain; charset=UTF8;\r\nContent-Transfer-Encoding: 7BIT\r\n\r\n测试邮件发送。\r\n.", this.UserName));
            response = ReadMessage();
            if (!response.StartsWith("250"))
            {
                error = string.Format("发送邮件失败，收到回复信息:{0}", response);
                return false;
            }
            // Success requires a 250 reply after the data terminator. The connection is left open
            // for Dispose to close.
            return true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // EmailStream is null if Connect failed, so it is closed only when it was created, and
            // the TcpClient is closed only while it is still connected.
            if (EmailStream != null)
            {
                EmailStream.Close();
            }
            if (_client.Connected)
            {
                _client.Close();
            }
        }

        private string ToBase64(string source)
        {
            // ASCII encoding turns any non-ASCII character into '?' before the Base64 step; for
            // example, "ab" becomes "YWI=". A null source throws.
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(source));
        }
    }
}
