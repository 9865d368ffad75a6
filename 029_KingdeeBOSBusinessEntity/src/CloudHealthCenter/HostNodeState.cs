using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 主机节点运行状态
    /// </summary>
    [Serializable]
    public class HostNodeState
    {
        /// <summary>
        /// 在线用户数
        /// </summary>
        public int OnlineUserCount { get; set; }

        /// <summary>
        /// 许可用户数
        /// </summary>
        public int LicUserCount { get; set; }

        /// <summary>
        /// 主机状态
        /// </summary>
        public HostStatus HostStatus { get; set; }
    }
}
