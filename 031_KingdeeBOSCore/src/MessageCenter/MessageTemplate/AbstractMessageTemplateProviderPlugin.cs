/*
 * Base class for message-template provider plugins. Unless a subclass overrides it, its only
 * method returns a new, empty MessageTemplateChannelInfo for any context, template id and channel.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 消息模板提供者插件抽象类
    /// </summary>
    public abstract class AbstractMessageTemplateProviderPlugin : IMessageTemplateProviderPlugin
    {
        public virtual MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx, string msgTemplateId, int msgChannel)
        {
            MessageTemplateChannelInfo channelInfo = new MessageTemplateChannelInfo();
            return channelInfo;
        }
    }
}
