using System;
using System.Net.Security;
using LumiSoft.Net.MIME;

namespace Kingdee.BOS.Mail.Validator
{
    /// <summary>
    /// 客户端:启用SSL email
    /// </summary>
    public class StartTLSEmailValidator:AbstractEmailValidator
    {
        /// <param name="emailHost">smtp发件服务器</param>
        /// <param name="port">smtp发件服务器端口</param>
        /// <param name="userName">发件人地址</param>
        /// <param name="pd">发件人密码</param>
        [Obsolete("建议使用重载方法，支持指定接收人")]
        public StartTLSEmailValidator(string emailHost, int port, string userName,string pd)
            : base(emailHost,port,userName,pd)
        {
            
        }

        /// <summary>
        /// This overload passes receiver on to the base class; the obsolete one above does not take
        /// a receiver.
        /// </summary>
        public StartTLSEmailValidator(string emailHost, int port, string userName, string pd,string receiver)
            : base(emailHost, port, userName, pd,receiver)
        {

        }

        /// <summary>
        /// 使用SSL连接到STMP
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        protected override bool BeforeAuthLogin(ref string error)
        {
            //SMTP  TLS需要在协商的时候使用
            //STARTTLS
            //220 Service ready
            //客户端发送下面的命令给服务端
            //EHLO[id of sender]
            //服务端响应
            //250 AUTH LOGIN CRAP PLAIN GSSAPI DIGEST-MD5 MD5
            WriteMessage("STARTTLS");
            // Only the start of the reply is checked. 220 means the server is ready to begin TLS;
            // any other reply leaves the stream as plain text.
            string recvStr = ReadMessage();
            if (recvStr.StartsWith("" + 220))
            {

                // Wraps the existing connection. The handshake checks the certificate against
                // EmailHost, and a failed handshake throws out of this method instead of setting
                // error.
                var sslStream = new SslStream(this.EmailStream);
                //SSL握手
                sslStream.AuthenticateAsClient(this.EmailHost);
                // Later commands, including the login, read and write through the TLS stream.
                this.EmailStream = sslStream;
                return true;
            }
            else
            {
                // The server's reply is copied into error unchanged.
                error = recvStr;
                return false;
            }
           
           
        }
    }
}
