/*
 * Builds a date filter whose bound comes from the date builders with ctx.ConstantValue + 1 as the
 * offset, once as a variable filter through DateTimeFunctions and once as a script filter through
 * DateTimeScriptFunctions, both built on the context and ctx.NowTime.
 */
namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TODAYAFTERDAYSBEFOREAnalysis : AbstractVariableAnalysisPlugin
    {
        /// <returns>The variable filter.</returns>
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            DateTimeFunctions func = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Fields that TimeZoneUtils.IsLongDateField reports as long date fields take their
            // bound from GetSystemDate, all others from GetDate. With ConstantValue 3 the offset
            // passed is 4 in either case.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {           
                return func.GetUnaryString(ctx.FieldName, ctx.Operater, func.GetSystemDate(ctx.ConstantValue+1));
            }
            return func.GetUnaryString(ctx.FieldName, ctx.Operater, func.GetDate(ctx.ConstantValue + 1));
        }

        /// <returns>The script filter.</returns>
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Same branching and offset as GetVariableFilter, producing script text instead; the
            // two methods must change together to stay consistent.
            DateTimeScriptFunctions func = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return func.GetUnaryString(ctx.FieldName, ctx.Operater, func.GetSystemDate(ctx.ConstantValue + 1));
            }
            return func.GetUnaryString(ctx.FieldName, ctx.Operater, func.GetDate(ctx.ConstantValue + 1));
        }
    }
}
