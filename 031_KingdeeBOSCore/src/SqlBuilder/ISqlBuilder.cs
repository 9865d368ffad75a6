using Kingdee.BOS.Core.Permission;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// Sql构建器
    /// </summary>
    public interface ISqlBuilder
    {
        /// <summary>
        /// 隔离组织ID
        /// </summary>
        long IsolationOrgId { get; set; }
        /// <summary>
        /// 隔离组织ID
        /// </summary>
        List<Int64> IsolationOrgList { get; set; }
        /// <summary>
        /// 是否隔离组织隔离
        /// </summary>
        bool IsIsolationOrg { get; set; }
        /// <summary>
        /// 动态无需数据权限过滤
        /// </summary>
        string DynamicFilterPermissionString { get; set; }
        /// <summary>
        /// FROM part of the statement, kept apart from SQLSelect so callers can recombine them with
        /// the keywords in SqlConst.
        /// </summary>
        string SQLFrom { get; }
        /// <summary>
        /// Column list of the statement; parameter values for its placeholders travel separately in
        /// SqlParams.
        /// </summary>
        string SQLSelect { get; }
        /// <summary>
        /// select from where
        /// </summary>
        /// <returns></returns>
        string BuildSqlForQuery();
        /// <summary>
        /// sqltype
        /// </summary>
        int SQLType { get; set; }
        /// <summary>
        /// Parameters bound to the built SQL; data-rule filter parameters are held apart in
        /// SqlParams4DataRule.
        /// </summary>
        List<SqlParam> SqlParams { get; set; }
        /// <summary>
        /// 数据规则过滤条件参数集
        /// </summary>
        List<SqlParam> SqlParams4DataRule { get; set; }
    }
}
