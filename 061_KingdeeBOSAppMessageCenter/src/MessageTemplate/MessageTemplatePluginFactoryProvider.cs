/*
 * Holds a process-wide provider, created once by the static constructor, whose Get hands out
 * message-template plugin factories.
 */
using System.Collections.Concurrent;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    public class MessageTemplatePluginFactoryProvider
    {
        
        public static MessageTemplatePluginFactoryProvider Instance { get; set; }

        static MessageTemplatePluginFactoryProvider()
        {
            Instance = new MessageTemplatePluginFactoryProvider();
        }
        
        /// <summary>
        /// Returns a new MsgTempProviderPluginFactory on every call; ctx is not read.
        /// </summary>
        public IMsgTempProviderPluginFactory Get(Context ctx)
        {
            return new MsgTempProviderPluginFactory();
        }
    }
}
