/*
 * Test variant of the send handler factory: every request gets MessageSendHandlerTest, except
 * notice requests, which still use the real NoticeMessageSendHandler.
 */
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Message.Test
{
    public class MessageSendHandlerFactoryTest : MessageSendHandlerFactory
    {
        public override IMessageSendHandler Create(Context ctx, SendMessageInfo sendMesageInfo)
        {
            IMessageSendHandler messageSendHandler = new MessageSendHandlerTest();
            if (sendMesageInfo is NoticeSendMessageInfo)
            {
                messageSendHandler = new NoticeMessageSendHandler();
            }
            return messageSendHandler;
        }
    }
}
