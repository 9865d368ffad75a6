/*
 * Names a site that uses a data center, by ID and display name. Both members are marked
 * DataMember, so data contract serialization includes them.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 引用站点的信息
    /// </summary>
    [Serializable]
    [DataContract]
    public class DCRefSiteInfo
    {
        /// <summary>
        /// 站点ID
        /// </summary>
        [DataMember]
        public string Id
        {
            // Serves as the key that ties a site to a data center in the Sites lists.
            get;
            set;
        }
        /// <summary>
        /// 引用站点名称
        /// </summary>
        [DataMember]
        public string DisplayName
        {
            get;
            set;
        }
    }
}
