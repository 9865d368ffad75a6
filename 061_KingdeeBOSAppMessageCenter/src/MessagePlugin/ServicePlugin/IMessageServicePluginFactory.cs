using Kingdee.BOS.Core.MessageCenter.Plugin;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin.ServicePlugin
{
    /// <summary>
    /// 消息服务插件工厂
    /// </summary>
    public interface IMessageServicePluginFactory
    {
        /// <summary>
        /// 消息服务插件工厂
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgHandle">消息处理标识</param>
        /// <returns></returns>
        IMessageServicePlugin Create(Context ctx, string msgHandle);
    }
}
