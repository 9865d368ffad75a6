/*
 * Automatic test action that evaluates a compiled rule expression and puts the action context to
 * sleep when the rule does not pass. Execute runs the evaluation, which stores the expression text
 * and a localized outcome message in fields. GetExecuteLog later reads those fields into three
 * exportable log properties, so it reflects the most recent evaluation.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Engine;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.WFTest
{
    [ActionEventType(ActionEventType.Automatic, false)]
    public class WFTestRuleAction : WFTestActionEvent
    {
        private string _ruleString = "";
        private string _logMessage = "";
        private RuleExpression _ruleCondition;

        public RuleExpression RuleCondition
        {
            get { return this._ruleCondition; }
            set { this._ruleCondition = value; }
        }   

        protected override void Execute(ActionEventContext ctx)
        {
            bool matched = EvaluateRuleCondition(ctx);
            if (!matched)
            {
                ctx.Sleep(); 
            }
        }

        protected override JSONObject GetExecuteLog(ActionEventContext ctx)
        {
            WFTestActionEventLog log = new WFTestActionEventLog();
            log.ActionName = (this.DisplayName == null ? string.Empty : this.DisplayName.ToString());
            // A null Description becomes an empty string, so AddCustomerProperty, which rejects
            // null values, still records the entry.
            log.AddCustomerProperty("linename", ResManager.LoadKDString("名称", "002524030016000", SubSystemType.WF), (this.Description == null ? string.Empty : this.Description.ToString()), true);
            log.AddCustomerProperty("rule", ResManager.LoadKDString("条件", "002524030016231", SubSystemType.WF), _ruleString, true);
            log.AddCustomerProperty("result", ResManager.LoadKDString("条件解析结果", "002524030016234", SubSystemType.WF), _logMessage, true);
            return log.ToJSONObject();
        }

        private bool EvaluateRuleCondition(ActionEventContext ctx)
        {
            // A missing or blank compiled expression counts as a pass with empty rule text.
            if (_ruleCondition == null || string.IsNullOrWhiteSpace(_ruleCondition.CompiledExpression))
            {
                _ruleString = "";
                _logMessage = ResManager.LoadKDString("通过，流程继续...", "002524030016237", SubSystemType.WF);
                return true;
            }

            _ruleString = _ruleCondition.CompiledExpression;
            BOSExpression oCondition = new BOSExpression(_ruleCondition.CompiledExpression, ExpressionKind.Expression);

            try
            {
                // The expression is evaluated against a test dynamic context whose "WF" entry is a
                // text wrapper for this action context.
                WFTestDynamicContext context = new WFTestDynamicContext(ctx);
                context.Set("WF", new WFTestWrapperForText(ctx));
                if ((oCondition == null) || ctx.MapStateContext.EvaluateToBool(oCondition, context))
                {
                    _logMessage = ResManager.LoadKDString("通过，流程继续...", "002524030016237", SubSystemType.WF);
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception from building the context or evaluating the expression fails the
                // rule, and the exception message is appended to the log text.
                _logMessage = ResManager.LoadKDString("中断，流程挂起：", "002524030026138", SubSystemType.WF);
                _logMessage += e.Message;
                return false;
            }

            _logMessage = ResManager.LoadKDString("不通过, 流程挂起", "002524030016243", SubSystemType.WF);
            return false;
        }
    }
}
