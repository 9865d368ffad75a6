/*
 * Builds a single-date filter for a condition variable. The date at offset N, where N is the
 * constant, goes to GetUnaryString with the row's field name and operator. Fields that
 * TimeZoneUtils reports as long dates take the date from GetSystemDate, others from GetDate.
 * GetVariableFilter uses DateTimeFunctions and GetScriptFilter uses DateTimeScriptFunctions, each
 * built from the context and ctx.NowTime.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TODAYAFTERDAYSAFTERAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            DateTimeFunctions function = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // A zero constant passes offset 0; any other N passes N itself, so N = 5 gives offset
            // 5 and N = -2 gives offset -2.
            if (ctx.ConstantValue == 0)
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetSystemDate(0));
                }
                else
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetDate(0));
                }
            }
            else
            {
                // Same choice between system date and plain date as in the zero branch, now with
                // the constant as the offset.
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetSystemDate(ctx.ConstantValue));
                }
                else
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetDate(ctx.ConstantValue));
                }
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            DateTimeScriptFunctions function = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            // Same offset rule as GetVariableFilter: 0 when the constant is zero, otherwise the
            // constant itself.
            if (ctx.ConstantValue == 0)
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetSystemDate(0));
                }
                else
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetDate(0));
                }
            }
            else
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetSystemDate(ctx.ConstantValue));
                }
                else
                {
                    return function.GetUnaryString(ctx.FieldName, ctx.Operater, function.GetDate(ctx.ConstantValue));
                }
            }
        }
    }
}
