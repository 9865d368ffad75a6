using Kingdee.BOS.BusinessEntity.Lic;
using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// Describes one site. Every field is optional text with no validation here.
    /// </summary>
    [Serializable]
    public class KDSite
    {
        /// <summary>
        /// 站点机器名
        /// </summary>
        public string Computer { get; set; }

        /// <summary>
        /// 站点Ip
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 站点链接地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 站点名
        /// </summary>
        public string SiteName { get; set; }

        /// <summary>
        /// 虚拟目录名
        /// </summary>
        public string VDName { get; set; }
    }
}
