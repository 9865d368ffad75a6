/*
 * Cleanup plugin for the message center channel. Through MessageWriter it first copies messages in
 * the StartTime–EndTime range to history, then clears history in its own separate range. It
 * returns an empty ResultInfo.
 */
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Plugin;
using Kingdee.BOS.Util;
using IMessageChannelCleanupPlugin = Kingdee.BOS.Core.MessageCenter.Plugin.IMessageChannelCleanupPlugin;

namespace Kingdee.BOS.App.MessageCenter.Cleanup
{
    /// <summary>
    /// 消息备份和清除
    /// </summary>
    public class MessageCenterChannelCleanupPlugin : IMessageChannelCleanupPlugin
	{
		/// <summary>
		/// 执行备份和清理
		/// </summary>
		public ResultInfo ExecuteCleanup(CleanupContext cleanupContext)
		{
			Kingdee.BOS.Context context = cleanupContext.Context;
			ResultInfo result = new ResultInfo();
			MessageWriter messageWriter = new MessageWriter(context);
			// Backup runs before the history clear. If either call throws, the exception leaves
			// this method and the handler logs it for this channel.
			messageWriter.BackDataToHistroy(cleanupContext.StartTime, cleanupContext.EndTime);
			// History in the history start-to-end range is cleared.
			messageWriter.ClearHistroy(cleanupContext.HistoryStartTime, cleanupContext.HistoryEndTime);
			return result;
		}
    }
}
