/*
 * Declares the services an expression evaluator can call. Most members take a Context plus ids or
 * numbers. Apart from the two bool checks and the acronym string, results come back as untyped
 * objects that callers must cast.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.Expression
{
    /// <summary>
    /// 表达式函数服务接口
    /// </summary>
    public interface IExprFuncService
    {
        bool IsPush(IDynamicFormModel model, BusinessInfo info, IBOSDynamicRow activeRow);

        object GetParamter(Context ctx, long orgId, long acctBookId, string parameterObjId, string parameterName);

        object GetBillTypeParameter(Context ctx, BusinessInfo businessInfo, string billtypeid);

        /// <summary>
        /// Overload of the previous member that takes the parameter form id as a string instead of
        /// a BusinessInfo.
        /// </summary>
        object GetBillTypeParameter(Context ctx, string paramFormId, string billtypeid);

        bool IsFloadUnitConvert(Context ctx, long materialId, long sourceUnitId, long targetUnitId);

        string GetAcronym(Context ctx, string inputStr);

        object GetBaseDataPKValue(Context ctx, string formId, string number, long orgId, string assistantPid);
    }
}
