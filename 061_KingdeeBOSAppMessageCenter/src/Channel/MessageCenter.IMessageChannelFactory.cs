using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Channel
{
    /// <summary>
    /// 获取消息业务的工厂接口
    /// </summary>
    public interface IMessageChannelFactory
    {
        /// <summary>
        /// 获取消息业务的工厂接口
        /// </summary>
        /// <param name="ctx">环境</param>
        /// <param name="msgChannel">消息渠道类型</param>
        /// <returns>消息业务的工厂接口</returns>
        IMessageChannel Create(Context ctx, int msgChannel);
    }
}
