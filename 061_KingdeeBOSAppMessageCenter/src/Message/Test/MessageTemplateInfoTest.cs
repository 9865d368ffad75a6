/*
 * Test template whose channel list holds a single MessageTemplateChannelInfoTest, so it exposes
 * one channel and that channel's two fixed variables.
 */
using Kingdee.BOS.Core.MessageCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Message.Test
{
    public class MessageTemplateInfoTest : MessageTemplateInfo
    {
        public MessageTemplateInfoTest()
        {
            this.ChannelInfos = new List<MessageTemplateChannelInfo>() { 
               new MessageTemplateChannelInfoTest()
            };
        }
    }
}
