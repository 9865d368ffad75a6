/*
 * Converts the send-info request objects used by the senders into their SendMessageInfo
 * counterparts. Each Convert overload creates the target and lets Map copy the fields all request
 * types share. It then adds the field specific to that type: Content for simple text, PkId for
 * business objects, and nothing extra for notices.
 */
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;

namespace Kingdee.BOS.App.MessageCenter.Message.Sender
{
    internal static class SendMessageInfoUtils {
        public static SimpleTextSendMessageInfo Convert(SimpleTextMessageSendInfo simpleTextMessageSendInfo)
        {
            var simpleTextSendMessageInfo = new SimpleTextSendMessageInfo();
            Map(simpleTextMessageSendInfo, simpleTextSendMessageInfo);
            simpleTextSendMessageInfo.Content = simpleTextMessageSendInfo.Content;
            return simpleTextSendMessageInfo;
        }

        public static ObjectSendMessageInfo Convert(ObjectMessageSendInfo objectMessageSendInfo)
        {
            var objectSendMessageInfo = new ObjectSendMessageInfo();
            Map(objectMessageSendInfo, objectSendMessageInfo);
            objectSendMessageInfo.PkId = objectMessageSendInfo.PkId;
            return objectSendMessageInfo;
        }
        public static NoticeSendMessageInfo Convert(NoticeMessageSendInfo noticeMessageSendInfo)
        {
            var info = new NoticeSendMessageInfo();
            Map(noticeMessageSendInfo, info);
            return info;
        }
        /// <summary>
        /// Assigns each shared property across. Collections such as Channels and ReceiverIds are
        /// assigned by reference, so the target shares them with the source rather than holding
        /// copies.
        /// </summary>
        public static void Map(AbstractMessageSendInfo abstractMessageSendInfo, SendMessageInfo sendMessageInfo) {
            sendMessageInfo.Channels = abstractMessageSendInfo.Channels;
            sendMessageInfo.HandleTag = abstractMessageSendInfo.HandleTag;
            sendMessageInfo.Level = abstractMessageSendInfo.Level;
            sendMessageInfo.LinkPKId = abstractMessageSendInfo.LinkPKId;
            sendMessageInfo.MessageChannel = abstractMessageSendInfo.MessageChannel;
            sendMessageInfo.MessageTemplateId = abstractMessageSendInfo.MessageTemplateId;
            sendMessageInfo.MsgSettingId = abstractMessageSendInfo.MsgSettingId;
            sendMessageInfo.MsgType = abstractMessageSendInfo.MsgType;
            sendMessageInfo.ObjectTypeId = abstractMessageSendInfo.ObjectTypeId;
            sendMessageInfo.ReceiverIds = abstractMessageSendInfo.ReceiverIds;
            sendMessageInfo.ReceiverTemplateId = abstractMessageSendInfo.ReceiverTemplateId;
            sendMessageInfo.SenderId = abstractMessageSendInfo.SenderId;
            sendMessageInfo.SerialNum = abstractMessageSendInfo.SerialNum;

            sendMessageInfo.SubSystem = abstractMessageSendInfo.SubSystem;
            sendMessageInfo.TopClass = abstractMessageSendInfo.TopClass;
        }


    }
}
