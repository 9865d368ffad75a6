/*
 * The list of grouped notice messages returned by MessageItemUtils.GroupByData.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class NoticeMessageInfoCollection : List<NoticeMessageInfo>
    {

    }
}
