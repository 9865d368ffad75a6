namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息发送器接口
    /// </summary>
    public interface IMessageSender
    {
        /// <summary>
        /// 发送消息至消息队列
        /// </summary>
        /// <param name="messageItem">消息实体</param>
        void Send(MQMessageItem messageItem);
    }
}
