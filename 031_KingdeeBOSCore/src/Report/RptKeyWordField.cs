using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// SQL报表关键字: a keyword of the SQL text (like #name# or @name@) that a filter value or a
    /// report head value replaces.
    /// </summary>
    [Serializable]
    public class RptKeyWordField
    {
        [SimpleProperty]
        public string KeyWord { get; set; }
    }
}
