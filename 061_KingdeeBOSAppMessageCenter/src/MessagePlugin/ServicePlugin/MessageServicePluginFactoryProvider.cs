/*
 * Exposes a settable static Instance, created once by the static constructor. Its Get ignores the
 * context and returns a new MessageServicePluginFactory on every call.
 */
using Kingdee.BOS.Util;

using Kingdee.BOS.App.MessageCenter.Setting;
using Kingdee.BOS.App.MessageCenter.MessagePlugin;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin.ServicePlugin
{
    public class MessageServicePluginFactoryProvider
    {
        public static MessageServicePluginFactoryProvider Instance { get; set; }

        static MessageServicePluginFactoryProvider()
        {
            Instance = new MessageServicePluginFactoryProvider();
        }

        public IMessageServicePluginFactory Get(Context ctx)
        {
            return new MessageServicePluginFactory();
        }
    }
}
