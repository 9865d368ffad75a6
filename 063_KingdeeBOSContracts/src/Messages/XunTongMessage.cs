// Own type of Kingdee.BOS.Contracts, written from its callers (IXunTongService, XunTongServiceHelper):
// the message handed to the XunTong send service. Callers only carry it, so it adds no members.
using System;
using Kingdee.BOS.Msg;

namespace Kingdee.BOS.Contracts.Messages
{
    [Serializable]
    public class XunTongMessage : AbstractXTMessage
    {
    }
}
