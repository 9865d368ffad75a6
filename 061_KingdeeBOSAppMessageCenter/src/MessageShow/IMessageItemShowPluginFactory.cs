using Kingdee.BOS.Core.MessageCenter.Plugin;

namespace Kingdee.BOS.App.MessageCenter.MessageShow
{
    /// <summary>
    /// 消息显示插件工厂
    /// </summary>
    public interface IMessageItemShowPluginFactory
    {
        /// <summary>
        /// 获取消息显示插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgType">消息类型</param>
        /// <returns>消息显示插件</returns>
        IMessageItemShowPlugin Create(Context ctx, int msgType);
    }
}
