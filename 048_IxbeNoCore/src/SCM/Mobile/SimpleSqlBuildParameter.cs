using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 采购订单查询条件所需参数
    /// </summary>
    public class SimpleSqlBuildParameter
    {
        /// <summary>
        /// 动态筛选器
        /// </summary>
        public string DynamicFilterExpression { get; set; }

        /// <summary>
        /// 包含了前缀的数据库过滤字段
        /// </summary>
        public string FilterClauseWihtKey { get; set; }

        /// <summary>
        /// 包含了前缀的数据库排序字段
        /// </summary>
        public string OrderByClauseWihtKey { get; set; }

        /// <summary>
        /// Parameters for the filter and order clauses above; their names must match those used in
        /// the clauses.
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }
    }
}
