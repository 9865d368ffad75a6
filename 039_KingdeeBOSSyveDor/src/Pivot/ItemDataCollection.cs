using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// The item data types of a report scheme (RptSchemeInfo).
    /// </summary>
    [Serializable]
    public class ItemDataCollection : List<ItemData>
    {
    }
}
