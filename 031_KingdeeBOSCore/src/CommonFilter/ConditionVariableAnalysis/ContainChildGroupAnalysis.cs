/*
 * Turns a group filter condition into a SQL fragment that matches a group together with all of its
 * child groups, and adds a hashed-equality comparer. ContainChildGroupAnalysis builds a subquery
 * that selects each group whose FFULLPARENTID path contains the FID of a group matching the value,
 * plus the matching groups themselves. EqualChildGroupAnalysis reuses that subquery and swaps only
 * the match test. Sha256HashEqualShaPropAnalysis compares a SHA-256 hex digest of the value with a
 * companion _SHA column.
 */
using Kingdee.BOS;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    [Description("包含子分组过滤比较符（模糊匹配）")]
    public class ContainChildGroupAnalysis : AbstractVariableAnalysisPlugin
    {
        /// <summary>过滤的分组表名</summary>
        private string _tableName = string.Empty;
        /// <summary>
        /// 获取过滤比较符
        /// </summary>
        protected virtual string GetCompareExpress(ConditionVariableContext ctx)
        {
            // Wraps the escaped value in % wildcards, so a value 01 yields LIKE '%01%' and matches
            // any number or name containing it; the result is spliced into both places of the
            // subquery that test the value.
            return string.Format("LIKE '%{0}%'", EscapeSqlText(ctx.CompareValue)); ;
        }

        /// <summary>
        /// 转义文本中的单引号
        /// </summary>
        protected static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value stays inside its SQL literal: O'Neil becomes
            // O''Neil. A null value stays null, which string.Format renders as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <returns>The script filter.</returns>
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            string tableName = ctx.DbTableName;
            // Without a table name no subquery can be built, so an empty string is returned and no
            // condition is added.
            if (string.IsNullOrEmpty(tableName))
            {
                return string.Empty;
            }
            bool isFNumber = false;
            // The field counts as a number field when a two-part dotted name ends in FNumber in
            // any case, or when any other name ends in FNumber; a two-part name such as x.FName is
            // not checked further and goes to the name branch.
            if (ctx.FieldName.Split('.').Length == 2)
            {
                if (StringUtils.EqualsIgnoreCase(ctx.FieldName.Split('.')[1], "FNumber"))
                {
                    isFNumber = true;
                }
            }
            else if (ctx.FieldName.EndsWith("FNumber", StringComparison.OrdinalIgnoreCase))
            {
                isFNumber = true;
            }

            string condition;
            if (isFNumber)
            {
                // Selects the numbers of groups whose full parent path contains, with % on each
                // side, the FID of any group whose number matches, plus the matching groups
                // themselves.
                condition = string.Format(
                    @"SELECT FNUMBER
                                              FROM {0}
                                             WHERE EXISTS (SELECT TOP 1 1 FROM (
                                                   SELECT CONCAT(CONCAT('%', LTRIM(FID)), '%') AS FID2 FROM {0} WHERE FNUMBER {1} )tpids WHERE FFULLPARENTID LIKE FID2)
                                                OR FNUMBER {1} "
                    , tableName, GetCompareExpress(ctx));

            }
            else
            {
                // Same idea by localized name: groups are joined to the {0}_L table on the user's
                // locale LCID, so only names in that language are matched and returned, and
                // DISTINCT removes repeats.
                condition = string.Format(
                     @"SELECT DISTINCT GL.FNAME
                                              FROM {0} G INNER JOIN {0}_L GL ON G.FID = GL.FID AND GL.FLOCALEID = {2} 
                                             WHERE EXISTS (SELECT TOP 1 1 FROM (
                                                   SELECT CONCAT(CONCAT('%', LTRIM(FID)), '%') AS FID2 FROM {0}_L WHERE FLOCALEID ={2} AND FNAME {1} )tpids WHERE G.FFULLPARENTID LIKE FID2)
                                                OR GL.FNAME {1}  "
                    , tableName, GetCompareExpress(ctx), ctx.Context.UserLocale.LCID);

            }

            // Example: field FGroup.FNumber, operator IN and value 01 give FGroup.FNumber IN
            // (SELECT FNUMBER ... OR FNUMBER LIKE '%01%'); the operator text is used as given.
            return string.Format("{0} {1} ({2})", ctx.FieldName, ctx.Operater, condition);
        }
    }

    [Description("包含子分组过滤比较符（精确匹配）")]
    public class EqualChildGroupAnalysis : ContainChildGroupAnalysis
    {
        /// <summary>
        /// 获取过滤比较符
        /// </summary>
        protected override string GetCompareExpress(ConditionVariableContext ctx)
        {
            // Exact test that replaces the LIKE pattern in the inherited subquery, so value 01
            // gives FNUMBER = '01' and selects that group and the groups under it.
            return string.Format(" = '{0}' ", EscapeSqlText(ctx.CompareValue)); 
        }
    }

    [Description("SHA 256 Hash过滤比较符")]
    public class Sha256HashEqualShaPropAnalysis : AbstractVariableAnalysisPlugin
    {
        /// <returns>The script filter.</returns>
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            string compareValue = ctx.CompareValue;
            if (!string.IsNullOrWhiteSpace(compareValue))
            {
                // Only non-blank values are hashed; a null or whitespace value is compared as it
                // is.
                compareValue = KDSHA256.Sha256Hex(compareValue);
            }
            // Compares against a column named after the field with _SHA appended, so a field
            // FPhone is tested on FPhone_SHA.
            return string.Format("{0}_SHA = '{1}'", ctx.FieldName, compareValue);
        }
    }
}
