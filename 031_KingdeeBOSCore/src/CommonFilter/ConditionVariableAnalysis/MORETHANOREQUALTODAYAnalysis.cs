/*
 * Builds an "from today onward" filter. The filter's operator is applied to a single bound,
 * today's midnight, which is converted to system time for long-date fields. E.g. now 2024-05-15
 * with >= gives F1>={ts'2024-05-15 00:00:00'}.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class MORETHANOREQUALTODAYAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            DateTimeFunctions fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Long-date fields compare against midnight converted into the system time zone.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(0));
            }
            else
            {
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetDate(0));
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant; the unary text keeps the {ts'...'} escape because only the BETWEEN
            // output is overridden.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(0));
            }
            else
            {
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetDate(0));
            }
        }
    }
}
