/*
 * Looks up, for a given message channel, the plugin info registered for message templates, so that
 * the base factory can build an IMessageTemplateProviderPlugin for it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.App.MessageCenter.MessagePlugin;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 消息模板提供插件工厂
    /// </summary>
    public class MsgTempProviderPluginFactory : AbstractMessagePluginFactory<int, IMessageTemplateProviderPlugin>, IMsgTempProviderPluginFactory
    {
        protected override MessagePluginInfo GetMessagePluginInfo(Context ctx, int key)
        {
            MessagePluginInfoCollecttion pluginInfos = MessagePlugnInfoProvider.Instance.
                GetMessagePluginInfoCollection(ctx, MessagePluginType.MessageTemplatePlugin);
            MessagePluginInfo foundMessagePluginInfo = null;
            foreach (var pluginInfo in pluginInfos)
            {
                // The loop does not break, so when several plugins share a channel the last match
                // wins. When none match, null is returned.
                if (pluginInfo.MessageChannel == key)
                {
                    foundMessagePluginInfo = pluginInfo;
                }
            }
            return foundMessagePluginInfo;
        }
    }
}
