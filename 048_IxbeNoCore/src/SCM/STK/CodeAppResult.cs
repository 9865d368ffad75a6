using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 包装码出入库分配结果
    /// </summary>
    public class CodeAppResult
    {
        /// <summary>
        /// 所有数据全部匹配
        /// </summary>
        public bool AllDataRight { get; set; }

        /// <summary>
        /// 单据行数与匹配到数据之间的映射关系
        /// </summary>
        public List<KeyValuePair<int, DynamicObject[]>> CodeResults { get; set; }

        /// <summary>
        /// 单据行与包装码编码之间的映射关系
        /// </summary>
        public List<KeyValuePair<int, string[]>> CodeNumbers { get; set; }
    }
}
