/*
 * Builds a filter fragment comparing the field with the current user name as an N-prefixed
 * literal, doubling single quotes (O'Neil becomes N'O''Neil'); a null name yields N''; script
 * filters reuse it.
 */
using System;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    /// <summary>
    /// 当前用户名称变量解析
    /// </summary>
    internal class CURRENTUSERNAMEAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            string userName = ctx.Context.UserName;
            if (userName != null)
            {
                userName = userName.Replace("'", "''");
            }
            return string.Format("{0} {1} N'{2}'", ctx.FieldName, ctx.Operater, userName);
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            return GetVariableFilter(ctx);
        }
    }
}
