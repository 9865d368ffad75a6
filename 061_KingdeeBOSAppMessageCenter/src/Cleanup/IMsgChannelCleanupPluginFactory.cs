using Kingdee.BOS.Core.MessageCenter.Plugin;

namespace Kingdee.BOS.App.MessageCenter.Cleanup
{
    /// <summary>
    /// 消息渠道清理插件工厂
    /// </summary>
    public interface IMsgChannelCleanupPluginFactory
    {
        /// <summary>
        /// 消息渠道清理插件工厂
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgChannel">渠道类型</param>
        /// <returns></returns>
        IMessageChannelCleanupPlugin Create(Context ctx, int msgChannel);
    }
}
