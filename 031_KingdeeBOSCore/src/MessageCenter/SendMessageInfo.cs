namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 发送消息的参数抽象类
    /// </summary>
    public abstract class SendMessageInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SendMessageInfo()
        {
            // Level starts at 1, not 0, for every derived send parameter. NormalTextMessageInfo
            // does not derive from this class, so its Level starts at 0.
            Level = 1;
        }

        /// <summary>
        /// 接收者
        /// </summary>
        public long[] ReceiverIds { get; set; }
        /// <summary>
        /// 接收者模板ID，发送时如果没有传入接收者ID，则根据此模板ID取出接收者ID
        /// </summary>
        public string ReceiverTemplateId { get; set; }
        /// <summary>
        /// 消息发送渠道，暂时没用
        /// </summary>
        public int[] Channels { get; set; }
        /// <summary>
        /// 消息设置的模板ID
        /// </summary>
        public string MessageTemplateId { get; set; }
        /// <summary>
        /// 消息发送设置Id
        /// </summary>
        public string MsgSettingId { get; set; }
        /// <summary>
        /// 消息类型,传入MessageTypeFilter，或者自己定义消息类型，下面的渠道，一般取决于渠道类型
        /// 主要作用就是，消息中心会拿到模板中设置的渠道消息模板，一般渠道消息都是根据消息类型分组显示
        /// </summary>
        public int MsgType { get; set; }
        /// <summary>
        /// 消息等级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 消息渠道，1：短信，2：邮件，4：系统消息
        /// </summary>
        public int MessageChannel { get; set; }
        /// <summary>
        /// 短信、邮件、系统消息需要这个ID来记录发送者
        /// </summary>
        public long SenderId { get; set; }
        /// <summary>
        /// 顶层分类
        /// </summary>
        public string TopClass { get; set; }
        /// <summary>
        /// 子系统
        /// </summary>
        public string SubSystem { get; set; }
        /// <summary>
        /// 业务对象类型Id
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 序列号，此类消息发送后，序列号会带到消息里，在消息中可以接收到
        /// </summary>
        public string SerialNum { get; set; }
        /// <summary>
        /// 处理标记
        /// </summary>
        public string HandleTag { get; set; }
        /// <summary>
        /// 消息关联的主键ID
        /// </summary>
        public string LinkPKId { get; set; }
        
    }
}
