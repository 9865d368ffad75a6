/*
 * Named list type for WarnCardModel items; it adds no members to List.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    public class WarnCardModelCollection : List<WarnCardModel>
    {
    }
}
