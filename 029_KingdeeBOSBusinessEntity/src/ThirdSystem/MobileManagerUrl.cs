/*
 * Holds the endpoint URLs for a mobile manager service: a host plus message, app and web port
 * URLs, and a per-platform list of message port URLs.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    public class MobileManagerUrl
    {
        public string HostUrl { get; set; }

        public string MsgPortUrl { get; set; }

        public string AppPortUrl { get; set; }

        public string WebPortUrl { get; set; }

        /// <summary>
        /// The list has one MsgPortUrl per PlatformType, but nothing here checks that platform
        /// types are unique. The list is null until it is assigned.
        /// </summary>
        public List<MsgPortUrl> MsgPortUrlList { get; set; }

    }

    public class MsgPortUrl
    {
        /// <summary>
        /// 钉钉：DingDing，企业微信：WorkWeiXin，飞书：FeiShu
        /// </summary>
        public string PlatformType { get; set; }
        /// <summary>
        /// 云端第三方消息平台统一路径地址
        /// </summary>
        public string PlatMsgPortUrl { get; set; }
    }

}
