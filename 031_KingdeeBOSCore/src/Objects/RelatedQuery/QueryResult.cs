using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    /// <summary>
    /// 查询结果
    /// </summary>
    [Serializable]
    public abstract class QueryResult
    {
        /// <summary>
        /// 查询表单编码
        /// </summary>
        public string FormId;

        /// <summary>
        /// 关联查询到的单据的实体标识
        /// </summary>
        public string EntityKey;
    }

    /// <summary>
    /// Result form that carries a filter string plus its parameters and any temporary tables the
    /// filter refers to.
    /// </summary>
    [Serializable]
    public class QueryFilterStringResult : QueryResult
    {
        /// <summary>
        /// CommonFilterParams.FilterString
        /// </summary>
        public string FilterString;

        /// <summary>
        /// 带参数过滤条件
        /// </summary>
        public List<SqlParam> SqlParams;
        
        /// <summary>
        /// 有过滤条件因为权限或者数据规则导致过滤时要用的额外临时表
        /// </summary>
        public List<string> TmpTableList;

    }
    
    /// <summary>
    /// Result form that carries the matched record ids directly instead of a filter.
    /// </summary>
    [Serializable]
    public class QueryIdsResult : QueryResult
    {
        /// <summary>
        /// 关联查询到的单据数据id
        /// </summary>
        public List<Object> IdList;
    }
}
