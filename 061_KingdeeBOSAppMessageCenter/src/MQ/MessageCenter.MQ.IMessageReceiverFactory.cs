namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息接收器的工厂接口
    /// </summary>
    public interface IMessageReceiverFactory
    {
        /// <summary>
        /// 获取消息接收器的工厂接口
        /// </summary>
        /// <param name="itemType">消息类型</param>
        /// <returns>消息接收器</returns>
        IMessageReceiver Create(int itemType);
    }
}
