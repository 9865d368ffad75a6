using System;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息清理插件
    /// </summary>
    [Obsolete("replace with Kingdee.BOS.Core.MessageCenter.Plugin.IMessageChannelCleanupPlugin")]
    public interface IMessageChannelCleanupPlugin
    {
        /// <summary>
        /// 执行清理
        /// </summary>
        ResultInfo ExecuteCleanup(CleanupContext cleanupContext);
    }
}
