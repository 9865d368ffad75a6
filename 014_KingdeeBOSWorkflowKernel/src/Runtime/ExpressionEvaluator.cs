/*
 * Runs scripting expressions through one evaluator, created once from ExpressionFactory and shared
 * by every call. EvaluateToBool accepts only a bool result and throws WorkflowKernelException
 * otherwise, while Execute returns the raw value.
 */
using Kingdee.BOS;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal static class ExpressionEvaluator
    {
        private static readonly IExpressionEvaluator m_expressionEvaluator = ExpressionFactory.Create();



        public static bool EvaluateToBool(Scripting.Expression exp, ExpressionContext ctx)
        {
            var obj = m_expressionEvaluator.Run(exp, ctx);
            if (obj is bool)
            {
                return (bool)obj;
            }

            // A null result and a result of another type get separate messages; the latter appends
            // the runtime type name, for example Int32 for an integer result.
            if (obj == null)
            {
                throw new WorkflowKernelException(ResManager.LoadKDString("MAP表达式计算结果为空", "002530030017206", SubSystemType.WF, new object[0]));
            }

            throw new WorkflowKernelException(ResManager.LoadKDString("MAP表达式计算结果的类型不正确，期望的类型为Bollean，实际类型为：", "002530030017209", SubSystemType.WF, new object[0]) + obj.GetType().Name);
        }



        public static object Execute(Scripting.Expression exp, ExpressionContext ctx)
        {
            return m_expressionEvaluator.Run(exp, ctx);
        }
    }
}
