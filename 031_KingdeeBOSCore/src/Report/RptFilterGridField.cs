using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 报表列字段 of a SQL report: the result column name and the field that describes it.
    /// </summary>
    [Serializable]
    public class RptFilterGridField
    {
        /// <summary>
        /// Column of the report data.
        /// </summary>
        [SimpleProperty]
        public string FieldName { get; set; }

        [ComplexProperty]
        public Field Field { get; set; }
    }
}
