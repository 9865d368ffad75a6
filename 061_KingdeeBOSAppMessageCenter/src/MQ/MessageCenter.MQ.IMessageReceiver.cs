namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息接收器接口
    /// </summary>
    public interface IMessageReceiver
    {
        /// <summary>
        /// 当接收到消息
        /// </summary>
        /// <param name="e"></param>
        void MessageReceived(MessageReceivedEventArgs e);

    }
}
