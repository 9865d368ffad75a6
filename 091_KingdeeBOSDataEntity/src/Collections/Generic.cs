using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Collections.Generic
{
    /// <summary>A list that is filled once and then only read (collects the rows an operation writes).</summary>
    [Serializable]
    public class ForWriteList<T> : List<T>
    {
        public ForWriteList()
        {
        }

        public ForWriteList(IEnumerable<T> items)
            : base(items)
        {
        }

        public ForWriteList(int capacity)
            : base(capacity)
        {
        }
    }
}
