/*
 * Named list type for WarnMsgAmountModel items; it adds no members to List.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    public class WarnMsgAmountModelCollection : List<WarnMsgAmountModel>
    {
    }
}
