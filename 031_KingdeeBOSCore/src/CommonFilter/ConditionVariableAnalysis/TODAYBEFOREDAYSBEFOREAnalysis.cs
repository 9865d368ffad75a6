/*
 * Builds a single-date filter for a condition variable, passing the date at offset 1 - N, where N
 * is the constant, to GetUnaryString with the row's field name and operator. Long-date fields take
 * it from GetSystemDate, others from GetDate. The variable form uses DateTimeFunctions and the
 * script form uses DateTimeScriptFunctions.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TODAYBEFOREDAYSBEFOREAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            DateTimeFunctions function = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                // N = 1 gives offset 0 and N = 3 gives offset -2, so the date moves back by one
                // for each step of N.
                return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetSystemDate(1 - ctx.ConstantValue));
            }
            else
            {
                return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetDate(1 - ctx.ConstantValue));
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            DateTimeScriptFunctions function = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetSystemDate(1 - ctx.ConstantValue));
            }
            else
            {
                return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetDate(1 - ctx.ConstantValue));
            }
        }
    }
}
