using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 业务流程数据集
    /// </summary>
    [DataEntityType()]
    public class BFDataSet
    {
        /// <summary>
        /// 表数据集
        /// </summary>
        [CollectionProperty]
        public List<BFDataTable> Tables { get; set; }
    }

    /// <summary>
    /// 行数据集
    /// </summary>
    [DataEntityType()]
    public class BFDataRow
    {
        /// <summary>
        /// 属性值，逗号分隔的字符串 1,2,3
        /// </summary>
        [SimpleProperty()]
        public string FldValues { get; set; }
    }

    /// <summary>
    /// 表的数据集
    /// </summary>
    [DataEntityType()]
    public class BFDataTable
    {
        /// <summary>
        /// 表名
        /// </summary>
        [SimpleProperty()]
        public string TableName { get; set; }

        /// <summary>
        /// 字段名，逗号分隔的字符串 ID,FBillNo
        /// </summary>
        [SimpleProperty()]
        public string FldNames { get; set; }

        /// <summary>
        /// 行数据集
        /// </summary>
        [CollectionProperty]
        public List<BFDataRow> Rows { get; set; }
    }
}
