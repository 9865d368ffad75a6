/*
 * Sample template provider plugin that reads nothing from ctx or storage and returns a fixed
 * information-center channel in Merge style with test texts, echoing back the requested template
 * id and channel.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate.Plugin
{
    public class InformationCenterMsgTempPluginDemo : IMessageTemplateProviderPlugin
    {
        public MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx, string msgTemplateId, int msgChannel)
        {
            // 2052 is the Windows locale ID for Simplified Chinese. Id is always the fixed text
            // "test", whatever template is asked for.
            return new InformationCenterMsgTempChannelInfo()
            {
                StyleType = (int)InformationCenterMsgStyleType.Merge,
                Content_Format = new LocaleValue("测试内容", 2052),
                Title_Format = new LocaleValue("测试合并标题", 2052),
                TempId = msgTemplateId,
                MessageChannel = msgChannel,
                Id = "test"
            };
        }

        /// <summary>
        /// Builds the same fixed channel as GetMessageTemplateChannelInfo. Because it is protected
        /// virtual, a subclass can replace it.
        /// </summary>
        protected virtual MessageTemplateChannelInfo GetFromDB(Context ctx, string msgTemplateId, int msgChannel)
        {
            return new InformationCenterMsgTempChannelInfo()
            {
                StyleType = (int)InformationCenterMsgStyleType.Merge,
                Content_Format = new LocaleValue("测试内容", 2052),
                Title_Format = new LocaleValue("测试合并标题", 2052),
                TempId = msgTemplateId,
                MessageChannel = msgChannel,
                Id = "test"
            };
        }
    }
}
