using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录请求参数的公共部分
    /// </summary>
    [Serializable]
    [DataContract]
    public class LoginInfoBase
    {
        /// <summary>
        /// 派生类登记的、不属于通用登录信息的属性名
        /// </summary>
        protected static readonly HashSet<string> ExcludeFromLogininfo = new HashSet<string>();

        public LoginInfoBase()
        {
            this.Lcid = 2052;
        }

        /// <summary>
        /// 数据中心ID
        /// </summary>
        [DataMember]
        public string AcctID { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        [DataMember]
        public string Username { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// 密码是否已加密
        /// </summary>
        [DataMember]
        public bool PasswordIsEncrypted { get; set; }

        /// <summary>
        /// 语言
        /// </summary>
        [DataMember]
        public int Lcid { get; set; }

        /// <summary>
        /// 认证方式
        /// </summary>
        [DataMember]
        public AuthenticationType AuthenticateType { get; set; }

        /// <summary>
        /// 客户端信息
        /// </summary>
        [DataMember]
        public ClientInfo ClientInfo { get; set; }

        /// <summary>
        /// 会话Id
        /// </summary>
        [DataMember]
        public string SessionId { get; set; }

        /// <summary>
        /// 登录方式
        /// </summary>
        [DataMember]
        public LoginMethod LoginMethod { get; set; }
    }
}
