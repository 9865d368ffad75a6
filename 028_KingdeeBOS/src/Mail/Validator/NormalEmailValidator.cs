using System;

namespace Kingdee.BOS.Mail.Validator
{
    /// <summary>
    /// 基于明文传输的验证
    /// </summary>
    public class NormalEmailValidator:AbstractEmailValidator
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>

        [Obsolete("建议使用重载方法，支持指定接收人")]
        public NormalEmailValidator(string emailHost, int port, string userName, string pd)
            : base(emailHost, port, userName, pd)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="emailHost">邮件服务器网址</param>
        /// <param name="port">端口号</param>
        /// <param name="userName">账户名称</param>
        /// <param name="pd">账户密码</param>
        /// <param name="receiver">接收人</param>
        public NormalEmailValidator(string emailHost, int port, string userName, string pd, string receiver)
            : base(emailHost, port, userName, pd, receiver)
        {
        }
    }
}
