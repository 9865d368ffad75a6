namespace Kingdee.BOS.Core.DistributedMessage
{
    /// <summary>
    /// 分布式消息处理器
    /// </summary>
    public interface IDistributedMessageHandler
    {
        /// <summary>
        /// 执行消息
        /// </summary>
        /// <param name="messageItem">消息</param>
        void Execute(DistributedMessageItem messageItem);
    }
}
