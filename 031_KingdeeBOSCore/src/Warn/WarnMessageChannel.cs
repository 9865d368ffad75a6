using System;
namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 预警消息渠道
    /// </summary>
    [Flags]
    public enum WarnMessageChannel
    {
        /// <summary>
        /// 普通方式
        /// </summary>
        Nomal = 0x0001,
        /// <summary>
        /// 轻应用
        /// </summary>
        LightApp = 0x0002,
        /// <summary>
        /// 迅通
        /// </summary>
        XunTong = 0x0004,
        /// <summary>
        /// 移动端弹窗
        /// </summary>
        Mobile = 0x0008,
        /// <summary>
        /// 邮件
        /// </summary>
        Email = 0x0010,
        /// <summary>
        /// 展示
        /// </summary>
        Display = 0x0020,

        /// <summary>
        /// 卡片
        /// </summary>
        Card = 0x0040,

        /// <summary>
        /// 企业微信/钉钉
        /// </summary>
        QywxDd = 0x0080

    }
}
