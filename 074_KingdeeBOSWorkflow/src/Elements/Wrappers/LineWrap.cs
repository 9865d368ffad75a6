/*
 * Adapts a workflow Line into the engine's ITransition, giving its source and target activity ids,
 * whether it is the default path, and an optional rule compiled from its transition condition.
 * Every property is filled once in the constructor. Afterwards only GetLineId and GetName read the
 * wrapped line.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Condition;
using Kingdee.BOS.Workflow.Enums;

namespace Kingdee.BOS.Workflow.Elements.Wrappers
{
    /// <summary>
    /// 包装LINE成参与者执行引擎的条件
    /// </summary>
    public class LineWrap : ITransition
    {
        private Line _line;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="li">Line </param>
        public LineWrap(Line li)
        {
            this._line = li;
            // Value is read from the line's nullable ids, so a line without a target or source id
            // throws InvalidOperationException here.
            this.Destination = this._line.TargetId.Value;
            this.Origination = this._line.SourceId.Value;
            this.IsDefalut = this._line.IsDefault;
            // Without a transition condition both Rule and CustomizeConditionRows stay null; with
            // a condition whose compiled text is blank the rows are set but Rule stays null.
            if (this._line.TransitionCondition != null)
            {
                this.CustomizeConditionRows = this._line.TransitionCondition.CustomizeConditionRows;
                if (!string.IsNullOrWhiteSpace(this._line.TransitionCondition.CompiledExpression))
                {
                    this.Rule = new BOSExpression(this._line.TransitionCondition.CompiledExpression, ExpressionKind.Expression, null, false);
                }
            }
        }

        /// <summary>
        /// 获取规则表达式
        /// </summary>
        public Kingdee.BOS.Scripting.Expression Rule { get; private set; }
        /// <summary>
        /// 移动条件值
        /// </summary>
        public List<CustomizeConditionRow> CustomizeConditionRows { get; private set; }
        /// <summary>
        /// 获取目标节点
        /// </summary>
        public int Destination { get; private set; }
        /// <summary>
        /// 获取来源节点
        /// </summary>
        public int Origination { get; private set; }
        /// <summary>
        /// 获取是否为默认路径的transition
        /// </summary>
        public bool IsDefalut
        {
            get;
            private set;
        }
        /// <summary>
        ///获取txt存储的id标记
        /// </summary>
        /// <returns></returns>
        public int GetLineId()
        {
            // The line's own id, the same kind of value that ActivityWrap collects through
            // AddPreLineId.
            return this._line.LineId;
        }

        /// <summary>
        /// 获取显示名称
        /// </summary>
        /// <returns></returns>
        public LocaleValue GetName()
        {
            return this._line.DisplayName;
        }
       
    }
}
