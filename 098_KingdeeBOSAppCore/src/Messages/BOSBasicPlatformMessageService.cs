using System.Collections.Generic;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.App.Core.Messages
{
    // STAND-IN: the basic platform's message API (an outside message server, not in the tree). Sending is
    // logged and nothing is delivered.
    public static class BOSBasicPlatformMessageService
    {
        public static void SendSimpleMessage(Context ctx, BPMsgSourceNumber sourceNumber, List<MessageSend> msgSends)
        {
            Logger.Info("BOS", string.Format("Basic platform message server is not part of this build: {0} message(s) of source {1} not sent.",
                msgSends == null ? 0 : msgSends.Count, sourceNumber));
        }
    }
}
