/*
 * Rule expression type, taken by InsertLine as a line's condition; it adds no members to
 * ScriptExpression.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 流程中的规则表达式
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class RuleExpression : ScriptExpression
    {
        public RuleExpression() { }
    }
}
