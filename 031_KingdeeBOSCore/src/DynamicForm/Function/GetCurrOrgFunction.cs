/*
 * Implements GetOrgUnit(@CurrentOrgUnit), returning the ID of the current organization from the
 * evaluator's model context; any other parameter list returns null. The provider must be an
 * ExpressionEvaluator, or the cast throws.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.Expression;

namespace Kingdee.BOS.Core.DynamicForm.Function
{
    /// <summary>
    /// 当前业务组织函数
    /// Name：GetOrgUnit
    /// Parameter1:
    /// </summary>
    public class GetCurrOrgFunction : AbstractFunction
    {
        /// <summary>
        /// 根据表达式函数进行数据的解析
        /// </summary>
        /// <returns></returns>
        public override object Eval()
        {
            //用户函数对象
            ExpressionEvaluator evaluator=(ExpressionEvaluator)this.ParamValueProvider;
            //用户上下文
            Context ctx = evaluator.Model.Context;
            //返回当前组织ID
            if (Parameters.Length == 1
                && StringUtils.EqualsIgnoreCase(Parameters[0], "@CurrentOrgUnit"))
            {
                // Exactly one parameter is required, and the keyword match ignores case.
                return ctx.CurrentOrganizationInfo.ID;
            }
            return null;
        }
    }
}
