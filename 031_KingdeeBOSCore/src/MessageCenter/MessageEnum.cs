namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息插件的类型
    /// </summary>
    public enum MessagePluginType
    {
        /// <summary>
        /// Zero value means no plug-in type, so an uninitialized value matches no plug-in.
        /// </summary>
        None = 0,

        /// <summary>
        /// 消息发送管道
        /// </summary>
        SendMesageChannel = 1,

        /// <summary>
        /// 消息显示插件
        /// </summary>
        MessageItemShow = 2,

        /// <summary>
        /// 消息模板插件
        /// </summary>
        MessageTemplatePlugin = 3,

        /// <summary>
        /// 消息清理插件
        /// </summary>
        MessageChannelCleanupPlugin = 4,

        /// <summary>
        /// 消息动态服务插件
        /// </summary>
        MessageServicePlugin = 5
    }

    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MesssageItemStyle
    {
        /// <summary>
        /// 优尚教消息栏目
        /// </summary>
        YouShangJiao = 1,

        /// <summary>
        /// 横幅消息栏目
        /// </summary>
        Hengfu = 2,

        /// <summary>
        /// 弹窗消息（就是原来的预警消息）
        /// </summary>
        popu = 3,

        /// <summary>
        /// 顶部菜单按钮栏
        /// </summary>
        MenuMainBarItem = 4,

        /// <summary>
        /// 卡片式
        /// </summary>
        Card = 5,

        /// <summary>
        /// 文本提示
        /// </summary>
        TextWindow = 6,

        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,

        /// <summary>
        /// 广告内容
        /// </summary>
        AdContet = 7,

        /// <summary>
        /// 链接内容
        /// </summary>
        LinkContet = 8,

        /// <summary>
        /// 新报表
        /// </summary>
        ReportNew = 9,

        /// <summary>
        /// 新报表模板
        /// </summary>
        ReportNewTemplate = 10
    }

    /// <summary>
    /// 消息级别
    /// </summary>
    public enum MessageLevel
    {
        /// <summary>
        /// 未定义
        /// </summary>
        None = 0,

        /// <summary>
        /// 普通
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 警告
        /// </summary>
        Waring = 2,

        /// <summary>
        /// 紧急
        /// </summary>
        Urgent = 3
    }

    /// <summary>
    /// 消息中心消息类型    /读取消息时会使用，所有此值需要保持不变
    /// </summary>
    public enum MsgCenterMessageType
    {
        /// <summary>
        /// Values are read back when messages are loaded, so they must never change. Numbering
        /// starts at 1: BusinessMsg = 1, WarnMsg = 2 and so on up to OpsMsg = 6.
        /// </summary>
        BusinessMsg = 1,

        /// <summary>
        /// Implicitly 2. Add new members only at the end so existing numbers stay the same.
        /// </summary>
        WarnMsg,

        YunYingMsg,

        AdMsg,

        YunYingKingdeeMsg,

        /// <summary>
        /// Implicitly 6, the last value.
        /// </summary>
        OpsMsg
    }
}
