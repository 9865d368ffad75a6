/*
 * Runs cleanup for every message channel. After checking the context, it gets the cleanup plugin
 * factory and asks it for one plugin per channel id from MessageHelper.GetAllMessageChannels. It
 * then calls each plugin's ExecuteCleanup. A missing plugin is logged at debug level. A plugin
 * that throws is logged as an error without stopping the other channels.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.App.MessageCenter.Cleanup
{
    /// <summary>
    /// 消息的备份和清除处理
    /// </summary>
    public class MessageChannelCleanupPluginHanlder
    {
        public void Execute(CleanupContext cleanupContext)
        {
            // Both null checks throw ArgumentException before any work starts.
            if (cleanupContext == null)
            {
                throw new ArgumentException("the parameter cleanupContext is null.");
            }
            if (cleanupContext.Context == null)
            {
                throw new ArgumentException("the parameter cleanupContext.Context is null.");
            }
            int[] allMessageChannels = MessageHelper.GetAllMessageChannels();
            IMsgChannelCleanupPluginFactory factory = MessageCleanupPluginFactoryProvider.Instance.Get(cleanupContext.Context);
            // A null or empty channel list ends the run quietly.
            if (ListUtils.IsEmpty(allMessageChannels))
            {
                return;
            }
            foreach (var messageChannel in allMessageChannels)
            {
                // The factory caches results per context and channel, a null result included. So a
                // channel without a plugin is only resolved once per context.
                var messageChannelCleanupPlugin = factory.Create(cleanupContext.Context, messageChannel);
                if (messageChannelCleanupPlugin == null)
                {
                    LogHelper.Debug("the message channle cleanup plugin is null.because plugin is not exists or create plugin is error.channel:{0}", messageChannel);
                    
                }
                else
                {
                    try
                    {
                        messageChannelCleanupPlugin.ExecuteCleanup(cleanupContext);
                    }
                    catch (Exception e)
                    {
                        LogHelper.Error(e, "the messagee channle cleanup plugin execute clear is error.channel:{0}", messageChannel);
                    }
                }
            }
        }
    }
}
