/*
 * A plain list of card messages with nothing beyond List.
 */
using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class SendWarnCardMessageCollection:List<SendWarnCardMessage>
    {
        public SendWarnCardMessageCollection()
        {
        }
    }
}
