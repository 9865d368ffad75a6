/*
 * Expression context that adds a business object type id and a bill key value to the base context.
 * Both are fixed at construction and are read-only from outside.
 */
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 按业务单据展开参与人时用的表达式上下文：成员包装器从中取单据（业务对象 + 内码）
    /// </summary>
    public class WorkflowMemberContext : BOSExpressionContext
    {
        public WorkflowMemberContext(Context ctx, string objectTypeId, string keyValue)
            : base(ctx)
        {
            ObjectTypeId = objectTypeId;
            KeyValue = keyValue;
        }

        public Context Context
        {
            // Exposes the base class's BosContext under the name Context.
            get { return BosContext; }
        }

        public string ObjectTypeId { get; private set; }

        public string KeyValue { get; private set; }
    }
}
