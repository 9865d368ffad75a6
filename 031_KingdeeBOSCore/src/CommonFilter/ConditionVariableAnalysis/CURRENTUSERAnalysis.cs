/*
 * Builds a filter that compares the field with the current user's name, and uses the same text for
 * both the SQL and the script form of the filter.
 */
using System;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
// ReSharper disable CheckNamespace

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    internal class CURRENTUSERAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            // Single quotes are doubled so the name stays one N'...' literal, e.g. O'Neil becomes
            // N'O''Neil'; a null user name yields N''.
            return string.Format("{0} {1} N'{2}'", ctx.FieldName, ctx.Operater, (ctx.Context.UserName ?? string.Empty).Replace("'", "''"));
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            return GetVariableFilter(ctx);
        }
    }
}
