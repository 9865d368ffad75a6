/*
 * Workflow expression type that passes the expression text and kind to BOSExpression, with null
 * and false for its remaining arguments.
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 工作流表达式
    /// </summary>
    public class WorkflowExpression : BOSExpression
    {

        public WorkflowExpression(string exp, ExpressionKind kind)
            : base(exp, kind, null, false)
        {
        }
    }
}
