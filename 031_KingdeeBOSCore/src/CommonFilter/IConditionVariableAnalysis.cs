/*
 * Produces filter strings from a condition-variable context, one from variables and one from
 * script.
 */
namespace Kingdee.BOS.Core.CommonFilter
{
    public interface IConditionVariableAnalysis
    {
        string GetVariableFilter(ConditionVariableContext ctx);
        string GetScriptFilter(ConditionVariableContext ctx);

    }
}
