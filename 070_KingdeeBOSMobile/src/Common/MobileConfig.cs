namespace Kingdee.BOS.Mobile.Common
{
    /// <summary>
    /// Settings for the mobile service host, page behaviour, and switches for sending messages to
    /// each chat platform.
    /// </summary>
    public class MobileConfig
    {
        /// <summary>
        /// 移动应用访问服务器的主机名
        /// </summary>
        public string ServiceHost { get; set; }

        /// <summary>
        /// 是否开启新微服务方式关闭默认动态表单页面
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// 备份移动端页面开关
        /// </summary>
        public bool IsBak { get; set; }

        /// <summary>
        /// 发送云之家消息开关
        /// </summary>
        public bool SendQuavovanMsg { get; set; }

        /// <summary>
        /// 发送微信消息开关
        /// </summary>
        public bool SendWXMsg { get; set; }

        /// <summary>
        /// 发送钉钉消息开关
        /// </summary>
        public bool SendDDMsg { get; set; }

        /// <summary>
        /// 发送OO消息开关
        /// </summary>
        public bool SendOOMsg { get; set; }

        /// <summary>
        /// 发送小程序消息开关
        /// </summary>
        public bool SendLightAppMsg { get; set; }

    }
}
