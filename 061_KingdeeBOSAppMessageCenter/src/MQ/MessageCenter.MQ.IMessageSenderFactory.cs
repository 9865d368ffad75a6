using Kingdee.BOS.App.MessageCenter.MQ;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息发送器的工厂接口
    /// </summary>
    public interface IMessageSenderFactory
    {
        /// <summary>
        /// 获取消息发送器的工厂接口
        /// </summary>
        /// <param name="ctx">环境</param>
        /// <returns>消息发送器的工厂接口</returns>
        IMessageSender Create(Context ctx);
    }
}
