using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// One monitoring scheme for a host. MonitorInfos is null until assigned. MonitorInfo must stay
    /// [Serializable] too, or binary serialization of a scheme fails.
    /// </summary>
    [Serializable]
    public class MonitoringSchemeInfo
    {
        /// <summary>
        /// 监控方案ID
        /// </summary>
        public string SchemeID { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 主机
        /// </summary>
        public string HostId { get; set; }

        /// <summary>
        /// 监控项
        /// </summary>
        public List<MonitorInfo> MonitorInfos { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int EnableStatus { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifyTime { get; set; }
    }
}
