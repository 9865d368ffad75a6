/*
 * Turns a condition on the current organization into a SQL fragment of field, operator and value,
 * taking the value from the session's current organization.
 */
using System;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    class CURRENTORGAnalysis : AbstractVariableAnalysisPlugin
    {
        //根据参数和运算符解析需要解析的表达式
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            // A field ending in FNAME compares against the name as an N'' literal with single
            // quotes doubled, so A'B becomes N'A''B' and a null name gives N''. A field ending in
            // FNUMBER compares against a number subquery; any other compares against the quoted
            // ID.
            if(ctx.FieldName.Trim().EndsWith("FNAME",StringComparison.InvariantCultureIgnoreCase))
            {
                string orgName = ctx.Context.CurrentOrganizationInfo.Name;
                return string.Format("{0} {1} N'{2}'", ctx.FieldName, ctx.Operater, orgName == null ? null : orgName.Replace("'", "''"));
            }
            else if(ctx.FieldName.Trim().EndsWith("FNUMBER", StringComparison.InvariantCultureIgnoreCase))
            {
                return string.Format("{0} {1} (SELECT FNUMBER FROM T_ORG_ORGANIZATIONS WHERE FORGID = {2})", ctx.FieldName, ctx.Operater, ctx.Context.CurrentOrganizationInfo.ID);
            }
            return string.Format("{0} {1} '{2}'", ctx.FieldName, ctx.Operater, ctx.Context.CurrentOrganizationInfo.ID);
        }

        //根据数值比较表达式和比较符号解析需要解析的表达式
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            return string.Format("{0} {1} '{2}'", ctx.FieldName, ctx.Operater, ctx.Context.CurrentOrganizationInfo.ID);
        }
    }
}
