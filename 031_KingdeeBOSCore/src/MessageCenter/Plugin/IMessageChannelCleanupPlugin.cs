using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.MessageCenter.Plugin
{
    /// <summary>
    /// 消息清理插件
    /// </summary>
    public interface IMessageChannelCleanupPlugin
    {
        /// <summary>
        /// 执行清理
        /// </summary>
        ResultInfo ExecuteCleanup(CleanupContext cleanupContext);
    }
}
