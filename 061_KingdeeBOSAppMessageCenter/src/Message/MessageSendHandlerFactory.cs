/*
 * Chooses which IMessageSendHandler sends a given SendMessageInfo, and lets configuration swap in
 * test behaviour at two points.
 */
using Kingdee.BOS.App.MessageCenter.Message.Test;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    public class MessageSendHandlerFactory
    {
        /// <summary>
        /// Returns the base factory unless KDConfiguration is present and
        /// _messageCenterSendHanlderModel equals "test", in which case the
        /// MessageSendHandlerFactoryTest subclass and its Create override are used.
        /// </summary>
        public static MessageSendHandlerFactory GetMessageSendHandlerFactory()
        {
            MessageSendHandlerFactory result = new MessageSendHandlerFactory();
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendHanlderModel") == "test")
            {
                result = new MessageSendHandlerFactoryTest();
            }      
            return result;
        }
        public virtual IMessageSendHandler Create(Context ctx, SendMessageInfo sendMesageInfo)
        {
            IMessageSendHandler messageSendHandler = null;
            // Type checks run in order and the first match wins; a type that matches none leaves
            // the handler null, and null is returned.
            if (sendMesageInfo is ObjectSendMessageInfo)
            {
                messageSendHandler = new ObjectMessageSendHandler();
            }
            else if (sendMesageInfo is SimpleTextSendMessageInfo)
            {
                messageSendHandler = new TestMessageSendHandler();
            }
            else if (sendMesageInfo is NoticeSendMessageInfo)
            {
                messageSendHandler = new NoticeMessageSendHandler();
            }
            else if (sendMesageInfo is NormalTextSendMessageInfo)
            {
                messageSendHandler = new NormalTextMessageSendHandler();
            }
            // The setting _messageSendHandle equal to "debug" overrides every choice above, the
            // null case included, with TestMessageSendHandler.
            if (Kingdee.BOS.KDConfiguration.Current != null && Kingdee.BOS.KDConfiguration.Current.GetAppSettingItemValue("_messageSendHandle") == "debug")
            {
                messageSendHandler = new TestMessageSendHandler();
            }
            return messageSendHandler;
        }
    }
}
