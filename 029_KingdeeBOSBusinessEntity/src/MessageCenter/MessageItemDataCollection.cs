/*
 * A plain list of message data records with no members of its own.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageItemDataCollection : List<MessageItemData>
    {
      
    }
}
