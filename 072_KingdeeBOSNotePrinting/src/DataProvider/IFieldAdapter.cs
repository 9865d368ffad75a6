using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// Adapts a field value of a data row for printing.
    /// </summary>
    public interface IFieldAdapter
    {
        object GetValue(DynamicObject dataObj);
    }
}
