namespace Kingdee.BOS.Core.DistributedMessage
{
    /// <summary>
    /// 分布式消息处理Provider
    /// </summary>
    public interface IDistributedMessageHandlerProvider
    {
        /// <summary>
        /// 获取指定的名称的处理器
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IDistributedMessageHandler GetHandler(string name);
    }
}
