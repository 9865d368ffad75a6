using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Web站点集合
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class WebSiteItem
    {
        /// <summary>
        /// 标识
        /// </summary>
        [DataMember]
        public string ID { get; set; }

        /// <summary>
        /// 域名
        /// </summary>
        [DataMember]
        public string HostName { get; set; }

        /// <summary>
        /// 站点ID
        /// </summary>
        [DataMember]
        public string SiteId { get; set; }
    }
}
