using System.Linq;
using System.Text;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.SqlBuilder
{
    public static class QueryUtilExtend
    {
        /// <summary>
        /// 构造SQL查询语句
        /// </summary>
        /// <param name="oQuery"></param>
        /// <returns>完整的查询字符串</returns>
        public static string ToSqlQueryString(this QueryObject oQuery)
        {
            if (oQuery == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            // Clauses are appended in SQL order. SQLSelect follows DISTINCT or TOP directly, so it
            // must bring its own leading space.
            sb.Append(" SELECT ").Append(oQuery.IsDistincted ? " DISTINCT " : "");
            sb.Append(oQuery.TopRowCount > 0 ? " TOP " + oQuery.TopRowCount : "");
            sb.Append(oQuery.SQLSelect);
            sb.Append(" FROM " + oQuery.SQLFrom);
            // A WHERE, GROUP BY or ORDER BY that is null or whitespace is left out rather than
            // written as an empty clause.
            if (!string.IsNullOrWhiteSpace(oQuery.SQLWhere))
            {
                sb.Append(" WHERE " + oQuery.SQLWhere);
            }
            if (!string.IsNullOrWhiteSpace(oQuery.SQLGroupBy))
            {
                sb.Append(" GROUP BY " + oQuery.SQLGroupBy);
            }
            if (!string.IsNullOrWhiteSpace(oQuery.SQLOrderBy))
            {
                sb.Append(" ORDER BY " + oQuery.SQLOrderBy);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a page query: an inner query numbers the rows, and an outer query keeps one range
        /// of numbers. A Limit of 0 or less returns the plain, unpaged query.
        /// </summary>
        public static string ToSplitPageSqlQueryString(this QueryObject oQuery)
        {
            if (oQuery == null)
            {
                return string.Empty;
            }
            //等于0情况,表示获取查询的全数据
            if (oQuery.Limit <= 0)
            {
                return oQuery.ToSqlQueryString();
            }
            // ROW_NUMBER needs an ordering, so without SQLOrderBy this returns an empty string
            // instead of SQL.
            if (ObjectUtils.IsNullOrEmpty(oQuery.SQLOrderBy))
            {
                return string.Empty;
            }
            StringBuilder withRowNumberSql = new StringBuilder();
            withRowNumberSql.Append(" SELECT ").Append(oQuery.IsDistincted ? " DISTINCT " : "");
            withRowNumberSql.Append(oQuery.TopRowCount > 0 ? " TOP " + oQuery.TopRowCount : "");
            withRowNumberSql.Append(oQuery.SQLSelect);
            // The outer filter reads the row number through the alias FIDENTITYID, so no selected
            // column may use that name. SQLOrderBy is used only inside OVER; the inner query
            // itself has no ORDER BY.
            // With DISTINCT each row gets the rank of its ordering instead, which equal rows share.
            withRowNumberSql.AppendFormat(oQuery.IsDistincted ? ",DENSE_RANK() OVER(ORDER BY {0} ) FORDERRANK " : ",ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID ", oQuery.SQLOrderBy);
            withRowNumberSql.Append(" FROM " + oQuery.SQLFrom);
            if (!string.IsNullOrWhiteSpace(oQuery.SQLWhere))
            {
                withRowNumberSql.Append(" WHERE " + oQuery.SQLWhere);
            }
            if (!string.IsNullOrWhiteSpace(oQuery.SQLGroupBy))
            {
                withRowNumberSql.Append(" GROUP BY " + oQuery.SQLGroupBy);
            }
            // With DISTINCT the rows are numbered after duplicates are removed, in an outer select
            // ordered by that rank (SQLOrderBy names the inner tables, unknown outside).
            if (oQuery.IsDistincted)
            {
                string distinctSql = withRowNumberSql.ToString();
                withRowNumberSql.Clear().AppendFormat(" SELECT distinctlist.*,ROW_NUMBER() OVER(ORDER BY FORDERRANK ) FIDENTITYID FROM ({0}) distinctlist", distinctSql);
            }

            StringBuilder splitPageSql = new StringBuilder();
            splitPageSql.Append(" SELECT ");
            // SQLFields is the outer column list. It can only name columns that the inner query
            // exposes through the alias splist.
            splitPageSql.Append(oQuery.SQLFields);
            splitPageSql.Append(" FROM ");
            // StartRow is zero-based and the row number is one-based. For example, StartRow 20
            // with Limit 10 keeps rows 21 to 30.
            splitPageSql.AppendFormat("({0}) splist WHERE FIDENTITYID >= {1} AND FIDENTITYID <= {2}", withRowNumberSql.ToString(), oQuery.StartRow + 1, oQuery.StartRow + oQuery.Limit);
            return splitPageSql.ToString();
        }
    }
}
