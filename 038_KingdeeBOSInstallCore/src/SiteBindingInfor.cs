/*
 * Serializable description of one site binding: protocol, port, channel and host name. WebSiteInfo
 * keeps a list of these for each site. The Channnel property is a data member under its own name,
 * so renaming it changes the serialized form.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    [Serializable]
    [DataContract]
    public class SiteBindingInfor
    {
        /// <summary>
        /// 绑定协议
        /// </summary>
        [DataMember]
        public string Protocol { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        [DataMember]
        public int Port { get; set; }

        /// <summary>
        /// 通道
        /// </summary>
        [DataMember]
        public string Channnel { get; set; }

        /// <summary>
        /// 域名
        /// </summary>
        [DataMember]
        public string HostName { get; set; }
    }
}
