using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 基本查询条件
    /// </summary>
    public class QueryOption
    {
        /// <summary>
        /// Only ShowFields is created, empty. FilterString, SortString, EntityDynamicObjectType and
        /// TransferResult stay null, so a new instance carries no filter or sort.
        /// </summary>
        public QueryOption()
        {
            this.ShowFields = new List<string>();
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 排序条件
        /// </summary>
        public string SortString { get; set; }

        /// <summary>
        /// 需要显示的字段
        /// </summary>
        public List<string> ShowFields { get; set; }

        /// <summary>
        /// 实体数据类型
        /// </summary>
        public DynamicObjectType EntityDynamicObjectType { get; set; }

        /// <summary>
        /// 转换结果
        /// </summary>
        public IEnumerable<DynamicObject> TransferResult { get; set; }
    }
}
