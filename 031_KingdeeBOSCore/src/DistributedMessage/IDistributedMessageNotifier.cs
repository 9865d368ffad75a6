namespace Kingdee.BOS.Core.DistributedMessage
{
    /// <summary>
    /// <remarks>
    /// BOS分布式消息通讯提供程序，一个缓存一个实例
    /// BOS消息处理，还时通过缓存通讯依次进行处理
    /// </remarks>
    /// </summary>
    public interface IDistributedMessageNotifier
    {
        /// <summary>
        /// 消息发布
        /// </summary>
        /// <param name="dMessageItem"></param>
        void PublishMessage(DistributedMessageItem dMessageItem);
        
        /// <summary>
        /// 收到一个消息,用于处理已经下来的消息
        /// </summary>
        /// <param name="dMessageItem"></param>
        void ReceiveMessage(DistributedMessageItem dMessageItem);
    }
}
