using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// Builds a data rule (detail data rule or base-data rule) as a condition over the form's primary
    /// key: "pk IN (SELECT pk FROM ... WHERE rule)", so the joins the rule needs stay inside the
    /// subquery and do not enter the outer query's FROM clause. The parameter selects only the key.
    /// </summary>
    public class DataRuleSqlBuilder : DynamicSqlBuilder
    {
        /// <param name="parentSelectTables">the outer builder's tables; the subquery resolves its own</param>
        public DataRuleSqlBuilder(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter, List<EntityTable> parentSelectTables)
            : base(context, queryInfo, sqlbuilderparameter)
        {
        }

        /// <summary>
        /// The rule itself is translated here; the base-data rule filter comes already as SQL
        /// (as in DynamicSqlBuilder) and is joined to it.
        /// </summary>
        protected override void SetDataRuleRealExpress(SqlBuilderParameter sqlbuilderparameter)
        {
            string dataRuleStr = GetRealExpress(sqlbuilderparameter.DataRuleFilterString);
            if (sqlbuilderparameter.BaseDataRuleFilterObject != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.BaseDataRuleFilterObject.Filter))
            {
                dataRuleStr = StringUtils.JoinFilterString(dataRuleStr, sqlbuilderparameter.BaseDataRuleFilterObject.Filter);
            }
            DataRuleFilterString = dataRuleStr;
        }

        /// <summary>The key condition, or "" when there is no rule or no table to select from.</summary>
        public string BuildSubSqlForQuery()
        {
            if (string.IsNullOrWhiteSpace(DataRuleFilterString))
            {
                return string.Empty;
            }
            BuildSQLFROM();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(SQLFrom) || string.IsNullOrWhiteSpace(pkFullname))
            {
                return string.Empty;
            }
            return string.Format("{0} IN (SELECT {0} FROM {1} WHERE {2})", pkFullname, SQLFrom, DataRuleFilterString);
        }
    }
}
