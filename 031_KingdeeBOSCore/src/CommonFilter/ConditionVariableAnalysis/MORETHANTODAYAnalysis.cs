/*
 * Builds a filter on the condition's field and operator, comparing it against the date the helper
 * returns for the argument 1. GetVariableFilter uses DateTimeFunctions and GetScriptFilter uses
 * DateTimeScriptFunctions. Both helpers are built from the context and its NowTime, and both
 * methods branch the same way.
 */
namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    /// <summary>
    /// 大于今天
    /// </summary>
    public class MORETHANTODAYAnalysis : AbstractVariableAnalysisPlugin
    {

        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            DateTimeFunctions dtFuns = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Fields that TimeZoneUtils reports as long-date fields take GetSystemDate. All other
            // fields take GetDate.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return dtFuns.GetUnaryString(ctx.FieldName, ctx.Operater, dtFuns.GetSystemDate(1));
            }
            return dtFuns.GetUnaryString(ctx.FieldName, ctx.Operater, dtFuns.GetDate(1));
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            DateTimeScriptFunctions dtFuns = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return dtFuns.GetUnaryString(ctx.FieldName, ctx.Operater, dtFuns.GetSystemDate(1));
            }
            return dtFuns.GetUnaryString(ctx.FieldName, ctx.Operater, dtFuns.GetDate(1));
        }
    }
}
