/*
 * Login request data for plugin logins. It extends the shared login base with an account name and
 * a login type, and it keeps both of those members out of the base's exclusion list.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 插件登录请求参数信息，登录服务器时传入此参数
    /// </summary>
    [Serializable()]
    [DataContract]
    public class PluginLoginInfo : LoginInfoBase
    {
        /// <summary>
        /// 静态构造
        /// </summary>
        static PluginLoginInfo()
        {
            // These names are added once, when the type is first used, before any instance is
            // built.
            ExcludeFromLogininfo.Add("LoginType");
            ExcludeFromLogininfo.Add("AcctName");
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PluginLoginInfo()
            : base()
        {
            // The account name starts empty rather than null, and the login type starts as the
            // common type.
            this.AcctName = "";
            this.LoginType = PluginLoginType.Common;
        }

        /// <summary>
        /// 登录账套号
        /// </summary>
        [DataMember]
        public string AcctName { get; set; }

        [DataMember]
        public PluginLoginType LoginType { get; set; }

    }
}
