using System;
using System.Runtime.Serialization;
using Kingdee.BOS.Authentication;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 单点登录协议类型 
    /// </summary>
    [DataContract, Serializable]
    public class AuthenticationMethod
    {
        /// <summary>
        /// 单点登录协议类型 
        /// </summary>
        [DataMember]
        public AuthenticationType AuthenticationMethodType { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 本地多语言名称
        /// </summary>
        [DataMember]
        public LocaleValue MultiLangName { get; set; }

        /// <summary>
        ///  重写ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Lists and combo boxes show the Name; this returns null when Name is unset.
            return Name;
        }
    }
}
