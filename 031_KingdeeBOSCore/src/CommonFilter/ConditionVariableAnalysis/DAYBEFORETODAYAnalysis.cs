/*
 * Builds a filter for a condition variable whose constant N picks a one-day span. Both methods
 * pass the dates at offsets -N and -N+1 to GetCompareDateTimeString, together with the row's field
 * name and operator. For fields that TimeZoneUtils reports as long dates the bounds come from
 * GetSystemDate, otherwise from GetDate. GetVariableFilter builds them with DateTimeFunctions and
 * GetScriptFilter with DateTimeScriptFunctions, both seeded with the context and ctx.NowTime.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class DAYBEFORETODAYAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            DateTimeFunctions function = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                // With N = 3 the two bounds are offsets -3 and -2, one unit apart.
                return function.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, new DateTime[] { function.GetSystemDate(-ctx.ConstantValue), function.GetSystemDate(-ctx.ConstantValue + 1) });
            }
            else
            {
                return function.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, new DateTime[] { function.GetDate(-ctx.ConstantValue), function.GetDate(-ctx.ConstantValue + 1) });
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            DateTimeScriptFunctions function = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return function.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, new DateTime[] { function.GetSystemDate(-ctx.ConstantValue), function.GetSystemDate(-ctx.ConstantValue + 1) });
            }
            else
            {
                return function.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, new DateTime[] { function.GetDate(-ctx.ConstantValue), function.GetDate(-ctx.ConstantValue + 1) });
            }
        }
    }
}
