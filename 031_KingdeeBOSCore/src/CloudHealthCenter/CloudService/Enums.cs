/*
 * Enums for cloud-service messaging: a flags set of message channels and a subscription status.
 */
using System;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 云服务消息通道
    /// </summary>
    [Flags]
    public enum CloudServiceMessageChannel
    {
        /// <summary>
        /// Zero means no channel bits are set, as a flags enum needs.
        /// </summary>
        None = 0,
        Notice = 1
    }

    /// <summary>
    /// 云服务订阅状态
    /// </summary>
    public enum CloudServiceSubscribeStatus
    {
        UnKnow = 0,
        Subscribed = 1,
        Cancel = 2
    }
}
