/*
 * Builds primary-key filters for platform queries from a list of long or string ids. The form
 * depends on how many distinct ids there are: one id gives an equality test, up to 100 give an
 * inline IN list, and more give an array-valued SqlParam named "@FID" (or "@FID2") used through
 * StringUtils.GetSqlWithCardinality. GetFilterByPkName and GetNoFilterByPkName produce the
 * condition and an optional parameter. AddFilter attaches that pair to a QueryBuilderParemeter,
 * BuilderQueryParam adds select fields before calling it, and GetSqlWithPKFilter splices the pair
 * into a raw SQL string. A null or empty id list means no filter everywhere except
 * GetSqlWithPKFilter, which turns it into "1 = 0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 基础数据查询辅助类
    /// </summary>
    public class QueryUtil
    {
        
        /// <summary>
        /// 构造基础数据查询参数
        /// </summary>
        public static QueryBuilderParemeter BuilderQueryParam(string pkFieldName, List<string> lstPkIds, List<string> lstFieldKey = null)
        {
            // Builds a fresh parameter object; with lstFieldKey null no select items are added,
            // and keys ["FNumber","FName"] give two SelectorItemInfo entries in that order.
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
            if (lstFieldKey != null)
            {
                SelectorItemInfo s;
                foreach (string key in lstFieldKey)
                {
                    s = new SelectorItemInfo(key);
                    paremeter.SelectItems.Add(s);
                }
            }
            // The key filter is added after the select items; with a null or empty lstPkIds
            // AddFilter returns early and no key filter is attached.
            QueryUtil.AddFilter(paremeter, pkFieldName, lstPkIds);
            return paremeter;
        }

        /// <summary>
        /// 构造基础数据查询参数
        /// </summary>
        public static QueryBuilderParemeter BuilderQueryParam(string pkFieldName, List<long> lstPkIds, List<string> lstFieldKey = null)
        {
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
            if (lstFieldKey != null)
            {
                SelectorItemInfo s;
                foreach (string key in lstFieldKey)
                {
                    s = new SelectorItemInfo(key);
                    paremeter.SelectItems.Add(s);
                }
            }
            // Same as the string overload, but with long ids the single-id and short-list filters
            // carry bare numbers instead of quoted text.
            QueryUtil.AddFilter(paremeter, pkFieldName, lstPkIds);
            return paremeter;
        }



        /// <summary>
        /// 构造基础数据查询参数
        /// </summary>
        public static void AddFilter(QueryBuilderParemeter queryParam, string pkFieldName, List<string> lstPkIds)
        {
            // Always asks for the temp-table form: with more than 100 distinct ids Item1 is a
            // table source and Item2 the array parameter; otherwise Item1 is a plain condition and
            // Item2 is null.
            var filter = GetFilterByPkName(pkFieldName, lstPkIds, true);
            if (filter == null)
            {
                return;
            }
            if (filter.Item2 == null)
            {
                // Short lists become the key filter clause directly, and this assignment replaces
                // whatever clause the object already held.
                queryParam.FilterClauseWihtKey = filter.Item1;
            }
            else
            {
                var tempTableName = filter.Item1;
                // The id table is joined under alias tempTb on its FID column against pkFieldName;
                // Item1 was built from the parameter name "@FID", so the matching SqlParam is
                // added alongside.
                ExtJoinTableDescription joinDes = new ExtJoinTableDescription()
                {
                    TableName = tempTableName,
                    TableNameAs = "tempTb",
                    FieldName = "FID",
                    ScourceKey = pkFieldName
                };
                queryParam.ExtJoinTables.Add(joinDes);
                queryParam.SqlParams.Add(filter.Item2);
            }
        }

        /// <summary>
        /// 构造基础数据查询参数
        /// </summary>
        public static void AddFilter(QueryBuilderParemeter queryParam, string pkFieldName, List<long> lstPkIds)
        {
            // Mirrors the string overload; only the formatting and typing of the ids inside
            // GetFilterByPkName differ.
            var filter = GetFilterByPkName(pkFieldName, lstPkIds, true);
            if (filter == null)
            {
                return;
            }
            if (filter.Item2 == null)
            {
                queryParam.FilterClauseWihtKey = filter.Item1;
            }
            else
            {
                var tempTableName = filter.Item1;
                ExtJoinTableDescription joinDes = new ExtJoinTableDescription()
                {
                    TableName = tempTableName,
                    TableNameAs = "tempTb",
                    FieldName = "FID",
                    ScourceKey = pkFieldName
                };
                queryParam.ExtJoinTables.Add(joinDes);
                queryParam.SqlParams.Add(filter.Item2);
            }
        }

        /// <summary>
        /// 根据实体获取构建数据集合过滤条件
        /// </summary>
        /// <param name="entity">实例</param>
        /// <param name="lstPkIds">数据集合</param>
        /// <param name="isTempTb">是否使用临时表</param>
        /// <returns>Item1 条件，Item2参数</returns>
        public static Tuple<string, SqlParam> GetFilterByEntity(Entity entity, List<long> lstPkIds, bool isTempTb = true) 
        {
            // Header entities filter on EntryPkFieldName as is; entry and sub-entry entities
            // prefix it with the entity key and an underscore, e.g. Key "FEntity" and
            // EntryPkFieldName "FEntryID" give "FEntity_FEntryID".
            string pkFieldName = entity.EntryPkFieldName;
            if (entity is EntryEntity || entity is SubEntryEntity)
            {
                pkFieldName = entity.Key + "_" + entity.EntryPkFieldName;
            }
            return GetFilterByPkName(pkFieldName, lstPkIds, isTempTb);
        }

        /// <summary>
        /// 根据PK构建数据集合过滤条件
        /// </summary>
        /// <param name="pkFieldName">PK字段名（带表名）</param>
        /// <param name="lstPkIds">数据集合</param>
        /// <param name="isTempTb">是否使用临时表</param>
        /// <returns>Item1 条件，Item2参数</returns>
        public static Tuple<string, SqlParam> GetFilterByPkName(string pkFieldName, List<long> lstPkIds, bool isTempTb = true)
        {
            // Null and empty lists return null rather than a condition, so callers must check
            // before reading Item1.
            if (lstPkIds == null || lstPkIds.Count == 0)
            {
                return null;
            }
            string filter = "1 = 0";
            SqlParam param = null;
            // Duplicates are dropped first, so the thresholds count distinct ids: [5, 5, 7] has
            // two and yields "  X IN (5,7) " for field X.
            var lstIds = lstPkIds.Distinct().ToArray();
            if (lstIds.Length == 1)
			{
				// One id gives an equality test with the long formatted straight into the text,
				// e.g. " FID = 42 ".
				filter = string.Format(" {0} = {1} ", pkFieldName, lstIds[0]);
			}
            else
			{
				// Up to 100 distinct ids stay inline in an IN list; from 101 on they move into an
				// Int64Array parameter, so the SQL text no longer grows with the list.
				if (lstIds.Length <= 100)
				{
					filter = string.Format("  {0} IN ({1}) ", pkFieldName, string.Join(",", lstIds));
				}
				else
				{
					string arrayParaName = "@FID";
                    if (isTempTb)
                    {
                        // With isTempTb the result is a table source from GetSqlWithCardinality,
                        // not a boolean condition; callers join it, as AddFilter and
                        // GetSqlWithPKFilter do.
                        filter = StringUtils.GetSqlWithCardinality(lstIds.Length, arrayParaName, 1, true);
                    }
                    else
                    {
                        string sqlExists = StringUtils.GetSqlWithCardinality(lstIds.Length, arrayParaName, 1, false);
                        // Without a temp table the same source is wrapped in an EXISTS subquery
                        // correlated on b.FID = pkFieldName, which yields a condition usable in
                        // WHERE.
                        filter = string.Format(" EXISTS ( {0} WHERE b.FID = {1} ) ", sqlExists, pkFieldName);
                    }
                    // The parameter is created only on this branch, so a non-null Item2 signals
                    // that Item1 depends on "@FID" and the two must be used together.
                    param = new SqlParam(arrayParaName, KDDbType.Int64Array, lstIds);
				}
			}
            return Tuple.Create(filter, param);
        }

        /// <summary>
        /// 根据PK构建数据集合过滤条件
        /// </summary>
        /// <param name="pkFieldName">PK字段名（带表名）</param>
        /// <param name="lstPkIds">数据集合</param>
        /// <param name="isTempTb">是否使用临时表</param>
        /// <returns>Item1 条件，Item2参数</returns>
        public static Tuple<string, SqlParam> GetFilterByPkName(string pkFieldName, List<string> lstPkIds, bool isTempTb = true)
        {
            if (lstPkIds == null || lstPkIds.Count == 0)
            {
                return null;
            }
            string filter = "1 = 0";
            SqlParam param = null;
            var lstIds = lstPkIds.Distinct().ToArray();
            if (lstIds.Length == 1)
            {
                    // String ids are quoted and their single quotes doubled by EscapeSqlValue,
                    // e.g. id O'Neil on FNumber gives " FNumber = 'O''Neil' ".
                    filter = string.Format(" {0} = '{1}' ", pkFieldName, EscapeSqlValue(lstIds[0]));
            }
            else
			{
				if (lstIds.Length <= 100)
				{
					// Joining with "','" inside the outer quotes turns ids a, b, c into
					// 'a','b','c'.
					filter = string.Format("  {0} IN ('{1}') ", pkFieldName, string.Join("','", lstIds.Select(EscapeSqlValue)));
				}
				else
				{
					string arrayParaName = "@FID";
                    if (isTempTb)
                    {
                        filter = StringUtils.GetSqlWithCardinality(lstIds.Length, arrayParaName, 2, true);
                    }
                    else
                    {
                        string sqlExists = StringUtils.GetSqlWithCardinality(lstIds.Length, arrayParaName, 2, false);
                        filter = string.Format(" EXISTS ( {0} WHERE b.FID = {1} ) ", sqlExists, pkFieldName);
                    }
					// Same 100-id threshold as the long overload, but the array is typed
					// StringArray.
					param = new SqlParam(arrayParaName, KDDbType.StringArray, lstIds);
				}
			}
			return Tuple.Create(filter, param);
        }

        /// <summary>
        /// 根据PK构建数据集合过滤条件
        /// </summary>
        /// <param name="pkFieldName">PK字段名（带表名）</param>
        /// <param name="lstPkIds">数据集合</param>
        /// <param name="isTempTb">是否使用临时表</param>
        /// <returns>Item1 条件，Item2参数</returns>
        public static Tuple<string, SqlParam> GetNoFilterByPkName(string pkFieldName, List<string> lstPkIds, bool isTempTb = true)
        {
            // An empty list returns null here too, not a condition that matches everything, so
            // callers must read null as no exclusion.
            if (lstPkIds == null || lstPkIds.Count == 0)
            {
                return null;
            }
            string filter = "1 = 0";
            SqlParam param = null;
            var lstIds = lstPkIds.Distinct().ToArray();
            if (lstIds.Length == 1)
            {
                filter = string.Format(" {0} != '{1}' ", pkFieldName, EscapeSqlValue(lstIds[0]));
            }
            else
            {
                if (lstIds.Length <= 100)
                {
                    // Negated inline form, e.g. ids x and y on field F give "  F NOT IN ('x','y')
                    // ".
                    filter = string.Format("  {0} NOT IN ('{1}') ", pkFieldName, string.Join("','", lstIds.Select(EscapeSqlValue)));
                }
                else
                {
                    // The name "@FID2" differs from the "@FID" of the positive filters, so both
                    // parameters can sit in one parameter list without a name clash.
                    string arrayParaName = "@FID2";
                    if (isTempTb)
                    {
                        filter = StringUtils.GetSqlWithCardinality(lstIds.Length, arrayParaName, 2, true);
                    }
                    else
                    {
                        string sqlExists = StringUtils.GetSqlWithCardinality(lstIds.Length, arrayParaName, 2, false);
                        filter = string.Format(" NOT EXISTS ( {0} WHERE b.FID = {1} ) ", sqlExists, pkFieldName);
                    }
                    param = new SqlParam(arrayParaName, KDDbType.StringArray, lstIds);
                }
            }
            return Tuple.Create(filter, param);
        }


        /// <summary>
        /// 根据主键过滤SQL
        /// </summary>
        /// <param name="sql">{0}:inner join后期需要动态添加的部分，替换为空串</param>
        /// <param name="pkFieldName">PK字段名（带表名）</param>
        /// <param name="lstPkIds">数据集合</param>
        /// <param name="isTempTbJoin">是否使用临时表,true：inner join临时表。fale：使用in/exists</param>
        /// <returns>Item1 sql，Item2参数</returns>
        public static Tuple<string, List<SqlParam>> GetSqlWithPKFilter(string sql, string pkFieldName, List<long> lstPkIds,
            bool isTempTbJoin = true)
        {
            List<SqlParam> parames = new List<SqlParam>();
            var filter = GetFilterByPkName(pkFieldName, lstPkIds, isTempTbJoin);
            // A null filter (no ids) becomes "1 = 0", so the returned SQL selects no rows instead
            // of all rows.
            filter = filter ?? Tuple.Create("1 = 0", (SqlParam)null);
            // The join is used only when a temp table was requested and more than 100 distinct ids
            // produced a parameter; shorter lists fall through to the inline condition below.
            if (isTempTbJoin && filter.Item2 != null)
            {
                string joinSql = string.Format(" inner join {0} tempTb on tempTb.FID = {1}", filter.Item1, pkFieldName);
                // If sql holds a "{0}" placeholder after its first character, the join is
                // formatted into that spot, e.g. ahead of an existing WHERE; otherwise it is
                // appended at the end.
                if (sql.IndexOf("{0}") > 0)
                {
                    sql = string.Format(sql, joinSql);
                }
                else
                {
                    sql += joinSql;
                }
            }
            else
            {
                // The placeholder is cleared with an empty string so no format item is left in the
                // SQL.
                if (sql.IndexOf("{0}") > 0)
                {
                    sql = string.Format(sql, "");
                }
                // The search for " WHERE " ignores case: "select * from T where A=1" becomes "...
                // where A=1 AND  FID IN (1,2) ", while SQL without it gets " WHERE " added.
                if (sql.ToUpperInvariant().IndexOf(" WHERE ") > 0)
                {
                    sql = sql + " AND " + filter.Item1;
                }
                else
                {
                    sql = sql + " WHERE " + filter.Item1;
                }
            }
            // The list holds the array parameter only when more than 100 distinct ids were given;
            // otherwise it is returned empty.
            if (filter.Item2 != null)
            {
                parames.Add(filter.Item2);
            }
            return Tuple.Create(sql, parames);
        }

        /// <summary>
        /// 根据主键过滤SQL
        /// </summary>
        /// <param name="sql">{0}:inner join后期需要动态添加的部分，替换为空串</param>
        /// <param name="pkFieldName">PK字段名（带表名）</param>
        /// <param name="lstPkIds">数据集合</param>
        /// <param name="isTempTbJoin">是否使用临时表,true：inner join临时表。fale：使用in/exists</param>
        /// <returns>Item1 sql，Item2参数</returns>
        public static Tuple<string, List<SqlParam>> GetSqlWithPKFilter(string sql, string pkFieldName, List<string> lstPkIds,bool isTempTbJoin = true)
        {
            // Same flow as the long overload, with the string ids quoted and escaped by
            // GetFilterByPkName.
            List<SqlParam> parames = new List<SqlParam>();
            var filter = GetFilterByPkName(pkFieldName, lstPkIds, isTempTbJoin);
            filter = filter ?? Tuple.Create("1 = 0", (SqlParam)null);
            if (isTempTbJoin && filter.Item2 != null)
            {
                string joinSql = string.Format(" inner join {0} tempTb on tempTb.FID = {1}", filter.Item1, pkFieldName);
                if (sql.IndexOf("{0}") > 0)
                {
                    sql = string.Format(sql, joinSql);
                }
                else
                {
                    sql += joinSql;
                }
            }
            else
            {
                if (sql.IndexOf("{0}") > 0)
                {
                    sql = string.Format(sql, "");
                }
                if (sql.ToUpperInvariant().IndexOf(" WHERE ") > 0)
                {
                    sql = sql + " AND " + filter.Item1;
                }
                else
                {
                    sql = sql + " WHERE " + filter.Item1;
                }
            }
            if (filter.Item2 != null)
            {
                parames.Add(filter.Item2);
            }
            return Tuple.Create(sql, parames);
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; null
            // passes through and then formats as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
