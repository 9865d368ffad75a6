/*
 * Implements GetUser(@CurrentUser), returning the user ID from the context of the
 * ExpressionEvaluator that provides its parameters. The keyword is matched ignoring case, and any
 * other parameter list returns null.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.Expression;

namespace Kingdee.BOS.Core.DynamicForm.Function
{
    /// <summary>
    /// 获取系统变量函几种类型
    /// 1、获取当前用户函数：GetUser(@CurrentUser)
    /// </summary>
    public class GetUserFunction : AbstractFunction
    {
        /// <summary>
        /// 获取系统变量值
        /// </summary>
        /// <returns></returns>
        public override object Eval()
        {
            //用户函数对象
            ExpressionEvaluator evaluator = (ExpressionEvaluator)this.ParamValueProvider;
            //用户上下文
            Context ctx = evaluator.Model.Context;

            //返回用户ID
            if (Parameters.Length == 1
                && StringUtils.EqualsIgnoreCase(Parameters[0], "@CurrentUser"))
            {
                // Exactly one parameter is required; extra parameters fall through to null.
                return ctx.UserId;
            }
            return null;
        }
    }
}
