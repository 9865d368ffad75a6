using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// The row or column dimensions of a report scheme (RptSchemeInfo), in order.
    /// </summary>
    [Serializable]
    public class DimensionItemGroup : List<DimensionItem>
    {
    }
}
