/*
 * Rewrites a query with optimizer hints for the current database type, and strips a trailing
 * semicolon from SQL text. Both optimize methods read the thread limit from
 * KDConfiguration.Current.DbQueryParallelMaxThreads and use IsOracleDb and IsSqlServerDb to pick a
 * dialect. Oracle gets a parallel hint inside the SELECT, and SQL Server gets an OPTION clause at
 * the end. Any other database type gets the text back unchanged. The quick variant can also turn
 * off the SQL Server row goal without asking for parallelism.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.Util
{

    /// <summary>
    /// Data Query util methods.
    /// </summary>
    public class DbQueryUtils
    {
        /// <summary>
        /// 是否是oracle数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsOracleDb(Context ctx)
        {
            // The three Oracle enum values are treated alike, so the hint logic does not tell
            // Oracle versions apart.
            return ctx.DatabaseType == DatabaseType.Oracle
                || ctx.DatabaseType == DatabaseType.Oracle9
                || ctx.DatabaseType == DatabaseType.Oracle10;
        }

        /// <summary>
        /// 是否是sql server数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsSqlServerDb(Context ctx)
        {
            return ctx.DatabaseType == DatabaseType.MS_SQL_Server;
        }

        /// <summary>
        /// 优化select sql
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sql">原始查询sql</param>
        /// <param name="isParallelQeury">是否是并行查询</param>
        /// <returns>优化后的sql</returns>
        public static string OptimizeSelectSQL(Context ctx, string sql, bool isParallelQeury = false)
        {
            // Parallelism is requested per call; with the flag off, the text is returned untouched
            // and not even trimmed.
            if (!isParallelQeury)
            {
                return sql;
            }

            // A limit of zero or less turns the feature off for every caller, whatever the flag
            // says.
            if (KDConfiguration.Current.DbQueryParallelMaxThreads <= 0)
            {
                return sql;
            }

            if (IsOracleDb(ctx))
            {
                // oracle并行查询，加注释 /*+ */
                sql = sql.TrimStart(new char[] { ' ', '\r', '\n', '\t' });
                // The test needs a space after the keyword, so text starting with "select"
                // followed by a line break or "*" comes back trimmed but without a hint.
                if (!sql.StartsWith("select ", StringComparison.OrdinalIgnoreCase))
                {
                    return sql;
                }

                StringBuilder sqlBuilder = new StringBuilder(sql);
                string hintedParallel = $" /*+ parallel({KDConfiguration.Current.DbQueryParallelMaxThreads}) */ ";
                //在开头的select之后插入
                sqlBuilder.Insert(7, hintedParallel);
                return sqlBuilder.ToString();
            }

            // The clause is appended after the last character, so with a limit of 4 "select a from
            // t" becomes "select a from t option(maxdop 4) ".
            if (IsSqlServerDb(ctx))
            {
                //SqlServer并行查询，加 option(maxdop n) 
                string optimizedSQL = sql + $" option(maxdop {KDConfiguration.Current.DbQueryParallelMaxThreads}) ";
                return optimizedSQL;
            }

            // 非oracle，非sql server，直接执行；如：mysql不支持并行查询
            return sql;
        }

        /// <summary>
        /// 优化Quick select sql
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sql">原始查询sql</param>
        /// <param name="isDiableRowGoal">取消行目标</param>
        /// <param name="isParallelQeury">是否是并行查询</param>
        /// <returns>优化后的sql</returns>
        public static string OptimizeQuickSelectSQL(Context ctx, string sql, bool isDiableRowGoal = false, bool isParallelQeury = false)
        {
            // The method returns early only when both flags are false; disabling the row goal
            // alone still reaches the SQL Server branch.
            if (!isParallelQeury)
            {
                if (!isDiableRowGoal)
                {
                    return sql;
                }
            }

            // With no thread limit configured, this return applies only when row-goal disabling
            // was not requested either.
            if (KDConfiguration.Current.DbQueryParallelMaxThreads <= 0)
            {
                if (!isDiableRowGoal)
                {
                    return sql;
                }
            }

            // Oracle has only the parallel hint, so a row-goal request alone falls through and the
            // text is returned unchanged.
            if (IsOracleDb(ctx))
            {
                if (isParallelQeury)
                {
                    // oracle并行查询，加注释 /*+ */
                    sql = sql.TrimStart(new char[] { ' ', '\r', '\n', '\t' });
                    if (!sql.StartsWith("select ", StringComparison.OrdinalIgnoreCase))
                    {
                        return sql;
                    }

                    StringBuilder sqlBuilder = new StringBuilder(sql);
                    string hintedParallel = $" /*+ parallel({KDConfiguration.Current.DbQueryParallelMaxThreads}) */ ";
                    //在开头的select之后插入
                    sqlBuilder.Insert(7, hintedParallel);
                    return sqlBuilder.ToString();
                }
            }

            if (IsSqlServerDb(ctx))
            {
                string optimizeHint = "";
                if (isParallelQeury)
                {
                    //SqlServer并行查询
                    optimizeHint += $"maxdop {KDConfiguration.Current.DbQueryParallelMaxThreads},";
                }

                int ver;
                // The row-goal hint is added only when DataBaseMajorVersion parses as an integer
                // of at least 13; a non-numeric version skips it.
                if (isDiableRowGoal && int.TryParse(ctx.DataBaseMajorVersion, out ver) && ver >= 13)
                {
                    optimizeHint += $"USE HINT('DISABLE_OPTIMIZER_ROWGOAL')";
                }

                // With a limit of 4, parallel alone gives "maxdop 4,", which is trimmed to "maxdop
                // 4"; both flags on version 13 give "maxdop 4,USE
                // HINT('DISABLE_OPTIMIZER_ROWGOAL')".
                if (optimizeHint.EndsWith(","))
                {
                    //trim掉结尾的逗号
                    optimizeHint = optimizeHint.TrimEnd(new char[] { ',' });
                }

                // When no hint applies, for example row goal alone on version 12, no OPTION clause
                // is appended.
                string optimizedSQL = sql + (!optimizeHint.IsNullOrEmptyOrWhiteSpace() ? $" option({optimizeHint}) " : "");
                return optimizedSQL;
            }

            // 非oracle，非sql server，直接执行；如：mysql不支持并行查询
            return sql;
        }


        /// <summary>
        /// 移除Sql尾部分号
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static string RemoveSqlEndSemicolon(string sql)
        {
            // The pattern is anchored to the end, so only a semicolon followed by whitespace or a trailing comment is matched.
            const string endSemicolonPattern = @";\s*((--|/\*)[\s\S]*)?$";
            // Regex.Match returns the leftmost match, so "select 1; -- done" loses the semicolon
            // at index 8 and becomes "select 1 -- done".
            var match = Regex.Match(sql, endSemicolonPattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                // Only the one semicolon character is removed; trailing whitespace and comment
                // text are kept, and text without a match is returned as given.
                var idx = match.Index;
                sql = sql.Remove(idx, 1);
            }
            return sql;
        }
    }
}
